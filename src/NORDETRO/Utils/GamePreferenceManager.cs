/*
 * Wraps PlayerPrefs for persistent counters, the high score and a currency balance. Every write is
 * followed at once by PlayerPrefs.Save. A missing key reads as 0 through PlayerPrefs.GetInt, so
 * each counter starts at 0. The session score and the new-high-score flag are kept only in static
 * memory.
 */
using UnityEngine;

namespace NORDETRO.Utils
{
    public static class GamePreferenceManager
    {
        /// <summary>
        /// These strings are the stored key names; renaming one leaves the old stored value unread.
        /// </summary>
        private const string PREF_SHARE_BUTTON_CLICK_COUNT_KEY = "shareButtonClickCount";
        private const string PREF_INTERSTITIAL_SHOWN_COUNT = "interstitialShownCount";
        private const string PREF_REWARDED_VIDEO_SHOWN_COUNT_KEY = "rewardedVideoShownCount";
        private const string PREF_REWARDED_VIDEO_FINISHED_COUNT_KEY = "rewardedVideoFinishedCount";
        private const string PREF_TOTAL_SESSION_COUNT_KEY = "totalSessionCount";
        private const string PREF_HIGHSCORE_KEY = "highScore";
        private const string PREF_CURRENCY_KEY = "consumableCurrency";

        /// <summary>
        /// Not written to PlayerPrefs, so both values return to their defaults when static state is
        /// reset.
        /// </summary>
        private static int sessionScore = 0;
        private static bool isHighScoreNew = false;

        public static void Init()
        {
        }

        public static void DeleteAll()
        {
            // Removes every PlayerPrefs key for the app, including the mute flags SoundManager
            // keeps there.
            PlayerPrefs.DeleteAll();
        }

        public static int GetShareButtonClickCount()
        {
            return PlayerPrefs.GetInt(PREF_SHARE_BUTTON_CLICK_COUNT_KEY);
        }

        public static void IncreaseShareButtonClickCount()
        {
            // Each increment reads the stored value, adds one and writes the result back.
            PlayerPrefs.SetInt(PREF_SHARE_BUTTON_CLICK_COUNT_KEY, GetShareButtonClickCount() + 1);
            PlayerPrefs.Save();
        }

        public static int GetInterstitialShownCount()
        {
            return PlayerPrefs.GetInt(PREF_INTERSTITIAL_SHOWN_COUNT);
        }

        public static void IncreaseInterstitialShownCount()
        {
            PlayerPrefs.SetInt(PREF_INTERSTITIAL_SHOWN_COUNT, GetInterstitialShownCount() + 1);
            PlayerPrefs.Save();
        }

        public static int GetRewardedVideoShownCount()
        {
            return PlayerPrefs.GetInt(PREF_REWARDED_VIDEO_SHOWN_COUNT_KEY);
        }

        public static void IncreaseRewardedVideoShownCount()
        {
            PlayerPrefs.SetInt(PREF_REWARDED_VIDEO_SHOWN_COUNT_KEY, GetRewardedVideoShownCount() + 1);
            PlayerPrefs.Save();
        }

        public static int GetRewardedVideoFinishedCount()
        {
            return PlayerPrefs.GetInt(PREF_REWARDED_VIDEO_FINISHED_COUNT_KEY);
        }

        public static void IncreaseRewardedVideoFinishedCount()
        {
            PlayerPrefs.SetInt(PREF_REWARDED_VIDEO_FINISHED_COUNT_KEY, GetRewardedVideoFinishedCount() + 1);
            PlayerPrefs.Save();
        }

        public static int GetTotalSessionCount()
        {
            return PlayerPrefs.GetInt(PREF_TOTAL_SESSION_COUNT_KEY);
        }

        public static void IncreaseTotalSessionCount()
        {
            PlayerPrefs.SetInt(PREF_TOTAL_SESSION_COUNT_KEY, GetTotalSessionCount() + 1);
            PlayerPrefs.Save();
        }

        public static int GetSessionScore()
        {
            return sessionScore;
        }

        /// <summary>
        /// Also updates the high score and the flag. Example: with a stored high of 50, a score of
        /// 60 stores 60 and sets the flag to true; calling again with 60 sets the flag to false,
        /// because 60 is not greater than 60.
        /// </summary>
        public static void SetSessionScore(int score)
        {
            sessionScore = score;
            SetHighScore(score);
        }

        public static bool GetIsHighScoreNew()
        {
            return isHighScoreNew;
        }

        public static int GetHighScore()
        {
            return PlayerPrefs.GetInt(PREF_HIGHSCORE_KEY);
        }

        public static void SetHighScore(int score)
        {
            // A strictly greater score is needed, so tying the high score does not count as new.
            if (score > PlayerPrefs.GetInt(PREF_HIGHSCORE_KEY))
            {
                PlayerPrefs.SetInt(PREF_HIGHSCORE_KEY, score);
                PlayerPrefs.Save();
                isHighScoreNew = true;
            }
            else
            {
                isHighScoreNew = false;
            }
        }

        public static int GetCurrencyAmount()
        {
            return PlayerPrefs.GetInt(PREF_CURRENCY_KEY);
        }

        /// <summary>
        /// A negative amount subtracts, and nothing stops the balance from going below zero.
        /// </summary>
        public static void IncreaseCurrencyAmountBy(int increaseAmount)
        {
            PlayerPrefs.SetInt(PREF_CURRENCY_KEY, GetCurrencyAmount() + increaseAmount);
            PlayerPrefs.Save();
        }

        public static void SetCurrencyAmount(int newAmount)
        {
            PlayerPrefs.SetInt(PREF_CURRENCY_KEY, newAmount);
            PlayerPrefs.Save();
        }
    }
}

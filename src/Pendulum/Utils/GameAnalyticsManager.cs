/*
 * Sends one named event to three analytics services: Facebook app events, Unity Analytics and
 * GameAnalytics. The first two also receive a snapshot of the player counters held by
 * GamePreferenceManager.
 */
using UnityEngine;
using System.Collections.Generic;
using NORDETRO.Utils;

namespace Pendulum.Utils
{
    public class GameAnalyticsManager
    {

        public static void SendEvent(string eventName)
        {

            // The value 1 makes each call add one to the event's count. The parameter dictionary
            // is rebuilt for each service, so every counter is read twice per call.
            Facebook.Unity.FB.LogAppEvent(eventName, 1, new Dictionary<string, object>{
                { "sessionScore", GamePreferenceManager.GetSessionScore() },
                { "highScore", GamePreferenceManager.GetHighScore() },
                { "totalSessionCount", GamePreferenceManager.GetTotalSessionCount() },
                { "rewardedVideoShownCount", GamePreferenceManager.GetRewardedVideoShownCount() },
                { "rewardedVideoFinishedCount", GamePreferenceManager.GetRewardedVideoFinishedCount() },
                { "interstitialShownCount", GamePreferenceManager.GetInterstitialShownCount() },
                { "shareButtonClickCount", GamePreferenceManager.GetShareButtonClickCount() },
                { "currencyAmount", GamePreferenceManager.GetCurrencyAmount() }
            });
            UnityEngine.Analytics.Analytics.CustomEvent( eventName , new Dictionary<string, object> { 
            { "sessionScore", GamePreferenceManager.GetSessionScore() }, 
                {"highScore",  GamePreferenceManager.GetHighScore()  } ,
                {"totalSessionCount", GamePreferenceManager.GetTotalSessionCount() },
                { "rewardedVideoShownCount", GamePreferenceManager.GetRewardedVideoShownCount() },
                {"rewardedVideoFinishedCount", GamePreferenceManager.GetRewardedVideoFinishedCount() },
                { "interstitialShownCount", GamePreferenceManager.GetInterstitialShownCount() },
                { "shareButtonClickCount", GamePreferenceManager.GetShareButtonClickCount() },
                { "currencyAmount", GamePreferenceManager.GetCurrencyAmount() }
            });
            // The GameAnalytics design event carries only the name and the value 1, without the
            // counter parameters.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, 1);

        }
    }

}

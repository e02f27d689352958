/*
 * Runs the game-over screen. When enabled, it shows a banner and fills the score, high-score and
 * crystal texts from GamePreferenceManager. Show starts the entrance tween and wires the button
 * handlers only once that tween completes. Hide clears the restart handler, removes exploded
 * fragments and tweens the UI out. Every UI element is found by name through GameObjectManager, so
 * the scene object names must match these strings.
 */
using UnityEngine;

namespace Pendulum.Screens
{
    using NORDETRO.Screens;
    using NORDETRO.Utils;
    using DG.Tweening;
    using SA.Common.Pattern;
    using Pendulum.Animations;
    using Pendulum.Utils;

    public class GameOverScreen : BaseScreen
    {
        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Runs each time the object is enabled and reads preference values at that moment, so the
        /// session score and currency must already be saved. The banner shown here is hidden again
        /// in OnDisable.
        /// </summary>
        void OnEnable()
        {
            GameAdsManager.ShowBanner();
            GameAnalyticsManager.SendEvent("New GamePlay Session");

            GameObjectManager.GetObjectByName("gameOverCurrentScoreText").GetComponent<UnityEngine.UI.Text>().text = GamePreferenceManager.GetSessionScore().ToString();
            GameObjectManager.GetObjectByName("gameOverHighScoreText").GetComponent<UnityEngine.UI.Text>().text = GamePreferenceManager.GetHighScore().ToString();
            GameObjectManager.GetObjectByName("gameOverCrystalCountText").GetComponent<UnityEngine.UI.Text>().text = GamePreferenceManager.GetCurrencyAmount().ToString();
        }

        void OnDisable()
        {
            GameAdsManager.HideBanner();
        }

        void Update()
        {
        }

        public override void Show(GameManager.GameScreenType prevScreenType)
        {
            base.Show(prevScreenType);

            // The particles start 0.1 s after Show through a DOTween delayed call that has no
            // target, so the call still fires if the screen is hidden before then.
            if (GamePreferenceManager.GetIsHighScoreNew())
            {
                DOVirtual.DelayedCall(0.1f, () =>
                {
                    GameObjectManager.GetObjectByName("gameOverNewHighScoreParticles").GetComponent<ParticleSystem>().Play();
                });
            }

            // The purchase offer slides in only when the store is ready and the no-ads/all-skins
            // product is not purchased.
            if (GameIAPManager.GetIAPReady() && GameIAPManager.Get_NoAds_AllSkins_Status() == GameIAPManager.IAP_STATUS_NOT_PURCHASED)
            {
                TweenManager.SlideIn("gameOverPurchaseButton", 0.5f, 0.2f, 200f);
            }

            if (GameAdsManager.IsRewardedVideoReady())
            {
                TweenManager.SlideIn("gameOverRewardedVideoButton", 0.5f, 0.2f, 200f);
            }

            // Resets the tilt to -5 degrees before the loop added in the completion handler
            // rotates by +10 degrees in LocalAxisAdd yoyo mode, so the button swings between -5
            // and +5.
            GameObjectManager.GetObjectByName("gameOverShareButton").transform.localEulerAngles = new Vector3(0f, 0f, -5f);

            // Button handlers are attached only after the show tween completes, so taps during the
            // entrance do not trigger the handlers set up below.
            ScreenTweenPresets.ShowGameOverScreenUI().OnComplete(() =>
            {
                // Each button's listeners are cleared before a new one is added, so repeated Show
                // calls leave one handler rather than stacking duplicates.
                GameObjectManager.GetObjectByName("gameOverPurchaseButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                GameObjectManager.GetObjectByName("gameOverPurchaseButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    // The button fades out as soon as the purchase call is made, whatever the
                    // purchase result.
                    GameIAPManager.Purchase_NoAds_AllSkins();
                    TweenManager.FadeOut("gameOverPurchaseButton", 0f, 0f);
                });

                GameObjectManager.GetObjectByName("gameOverRewardedVideoButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                GameObjectManager.GetObjectByName("gameOverRewardedVideoButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    // The shown count and event are recorded before the video plays. The
                    // 20-crystal reward and the finished count are recorded only in the completion
                    // callback. The crystal text is set here because OnEnable does not run again.
                    TweenManager.FadeOut("gameOverRewardedVideoButton", 0f, 0f);
                    GamePreferenceManager.IncreaseRewardedVideoShownCount();
                    GameAnalyticsManager.SendEvent("Rewarded Video Shown");

                    GameAdsManager.ShowRewardedVideo(() =>
                    {
                        GamePreferenceManager.IncreaseCurrencyAmountBy(20);
                        GameObjectManager.GetObjectByName("gameOverCrystalCountText").GetComponent<UnityEngine.UI.Text>().text = GamePreferenceManager.GetCurrencyAmount().ToString();

                        GamePreferenceManager.IncreaseRewardedVideoFinishedCount();
                        GameAnalyticsManager.SendEvent("Rewarded Video Finished");
                    });
                });

                GameObjectManager.GetObjectByName("gameOverRestartButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                GameObjectManager.GetObjectByName("gameOverRestartButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    // Removes both additive screens, gameplay and game-over, then changes to the
                    // home screen, each over 0.25 s.
                    gameManager.UnloadScreenAdditive(GameManager.GameScreenType.GamePlayScreen, 0.25f);
                    gameManager.UnloadScreenAdditive(GameManager.GameScreenType.GameOverScreen, 0.25f);
                    gameManager.ChangeScreen(GameManager.GameScreenType.HomeScreen, 0.25f);
                });

                GameObjectManager.GetObjectByName("gameOverAchievementsButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                GameObjectManager.GetObjectByName("gameOverAchievementsButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
                });

                GameObjectManager.GetObjectByName("gameOverLeaderboardsButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                GameObjectManager.GetObjectByName("gameOverLeaderboardsButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI("MainLeaderboard");
                });

                TweenManager.MoveYLoop("gameOverShareButton", 0.75f, 0.25f, 20f);
                // SetTarget ties this endless (-1) yoyo rotation to the share button object, so
                // tweens can be looked up or killed by that target.
                GameObjectManager.GetObjectByName("gameOverShareButton").transform.DOLocalRotate(new Vector3(0f, 0f, 10f), 0.75f, RotateMode.LocalAxisAdd)
                    .SetTarget(GameObjectManager.GetObjectByName("gameOverShareButton")).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

                GameObjectManager.GetObjectByName("gameOverShareButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                GameObjectManager.GetObjectByName("gameOverShareButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    GamePreferenceManager.IncreaseShareButtonClickCount();
                    GameAnalyticsManager.SendEvent("Share Button Click");

                    // Builds the share image, then shares the file at
                    // persistentDataPath/screenShot.png 0.25 s later, expecting it to exist by
                    // then.
                    GameObject.Find("screenshotCamera").GetComponent<ScreenShotCamera>().CreateShareImage();

                    DOVirtual.DelayedCall(0.25f, () =>
                    {
                        NativeShare ns = new NativeShare();
                        ns.Share(string.Empty, Application.persistentDataPath + "/screenShot.png", string.Empty, string.Empty);
                    });
                });

                // The interstitial needs an ad ready, a high score of at least 51, and a total
                // session count divisible by 10. For example, session 20 qualifies and session 25
                // does not. A count of 0 also passes the modulo test.
                if (GameAdsManager.IsInterstitialReady() && GamePreferenceManager.GetHighScore() > 50 && (GamePreferenceManager.GetTotalSessionCount() % 10) == 0)
                {
                    GameAdsManager.ShowInterstitial();
                    GamePreferenceManager.IncreaseInterstitialShownCount();
                    GameAnalyticsManager.SendEvent("Interstitial Shown");
                }
            });
        }

        public override void Hide(GameManager.GameScreenType nextScreenType, float duration = 0.5f)
        {
            base.Hide(nextScreenType, duration);
            // Only the restart handler is removed here; the other buttons keep their handlers
            // until the next Show replaces them.
            GameObjectManager.GetObjectByName("gameOverRestartButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();

            if (GameObjectManager.GetObjectByName("explodedFragments") != null)
            {
                Pendulum.Objects.CustomExplodableFragment[] fragments = GameObjectManager.GetObjectByName("explodedFragments").transform.GetComponentsInChildren<Pendulum.Objects.CustomExplodableFragment>();
                foreach (Pendulum.Objects.CustomExplodableFragment fragment in fragments)
                {
                    // Each fragment is destroyed over the same duration as the hide, with no
                    // delay.
                    fragment.DestroyFragment(duration, 0f);
                }
            }

            if (nextScreenType == GameManager.GameScreenType.HomeScreen)
            {
                // Core and pendulum objects are tweened out only when going to the home screen.
                // For other screens they stay visible.
                ScreenTweenPresets.HideCoreObjects(duration);
                ScreenTweenPresets.HidePendulumObjects(duration);
            }

            ScreenTweenPresets.HideGameOverScreenUI(duration);
        }
    }
}

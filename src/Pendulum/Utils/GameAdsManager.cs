/*
 * Wraps two ad SDKs behind static methods: Unity Ads for rewarded video, and GoogleMobileAd for
 * banners and interstitials. Every public show or check method calls Init first. Init reads the
 * stored purchase status from GameIAPManager and resets adsEnabled from it, so a saved purchase
 * turns ads back off even after EnableAds was called. adsEnabled and the single lazily created
 * bannerAd are the state these methods share, and each show path checks adsEnabled before touching
 * an SDK.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

namespace Pendulum.Utils
{
    public class GameAdsManager
    {
        static bool adsEnabled = true;
        static GoogleMobileAdBanner bannerAd;

        public static void Init()
        {
            // The status comes from PlayerPrefs and defaults to not purchased, so a fresh install
            // starts with ads on.
            if (GameIAPManager.Get_NoAds_AllSkins_Status() == GameIAPManager.IAP_STATUS_PURCHASED)
                DisableAds();
            else
                EnableAds();

            // When ads are off, neither SDK is initialized.
            if (!adsEnabled)
                return;

            // Only Android and iPhone builds initialize Unity Ads. The isInitialized check stops
            // the repeated Init calls from initializing it again.
            if (!Advertisement.isInitialized && Application.platform == RuntimePlatform.Android)
                Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
            else if (!Advertisement.isInitialized && Application.platform == RuntimePlatform.IPhonePlayer)
                Advertisement.Initialize("YOUR_IOS_GAME_ID", false);

            if (!GoogleMobileAd.IsInited)
                GoogleMobileAd.Init();

        }

        #region EnablingAndDisabling
        public static void EnableAds()
        {
            adsEnabled = true;
        }

        public static void DisableAds()
        {
            adsEnabled = false;
            // The banner object is hidden but kept, so a later ShowBanner reuses it.
            HideBanner();
        }
        #endregion

        #region BannerAds

        public static void ShowBanner()
        {
            Init();

            if (!adsEnabled)
                return;

            // The banner is created only once. ShowOnLoad is false, so it never appears by itself
            // when loading finishes.
            if (bannerAd == null)
            {
                bannerAd = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
                bannerAd.ShowOnLoad = false;
            }

            // Show is called only on a banner that has already loaded. The first ShowBanner call
            // may therefore display nothing, and a later call shows it.
            if (bannerAd != null && bannerAd.IsLoaded) 
                bannerAd.Show();
        }

        public static void HideBanner()
        {
            if (bannerAd != null)
                bannerAd.Hide();
        }
        #endregion

        #region InterstitialAds

        public static void LoadInterstitial()
        {
			Init ();

            if (!adsEnabled)
                return;

            // Avoids requesting a second interstitial while one is already loaded.
            if (GoogleMobileAd.IsInterstitialReady)
                return;

            GoogleMobileAd.LoadInterstitialAd();
        }

        public static bool IsInterstitialReady()
        {
			Init ();

            if (adsEnabled && GoogleMobileAd.IsInterstitialReady)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public static void ShowInterstitial()
        {
			Init ();

            // Goes through IsInterstitialReady so that adsEnabled is checked as well as SDK
            // readiness.
            if (!IsInterstitialReady()) return;

            GoogleMobileAd.ShowInterstitialAd();
        }

        #endregion

        #region RewardedVideoAds

        public static bool IsRewardedVideoReady()
        {
			Init ();

            if (adsEnabled && Advertisement.IsReady("rewardedVideo"))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public static void ShowRewardedVideo(Action onFinished)
        {
            Init();

            if (!IsRewardedVideoReady())
                return;

            ShowOptions options = new ShowOptions();
            // onFinished runs only for a fully watched video, and a null callback is allowed.
            // Failed and Skipped results only send an analytics event.
            options.resultCallback = (showResult) =>
            {
                if (showResult == ShowResult.Finished)
                {
                    if (onFinished != null)
                        onFinished();
                }
                else if (showResult == ShowResult.Failed)
                {
                    GameAnalyticsManager.SendEvent("Rewarded Video Failed");
                }
                else if (showResult == ShowResult.Skipped)
                {
                    GameAnalyticsManager.SendEvent("Rewarded Video Skipped");
                }
            };
            // The placement id here must match the one checked in IsRewardedVideoReady.
            Advertisement.Show("rewardedVideo", options);
        }
        #endregion
    }
}

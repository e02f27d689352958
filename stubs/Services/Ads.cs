// Stand-in for the ad plug-ins: the Google Mobile Ads wrapper (GoogleMobileAd) and Unity Ads
// (UnityEngine.Advertisements). No ad is fetched: banners load at once, an interstitial is
// ready once loaded, and what a device would show is written as a line.
using System;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER }

public class GoogleMobileAdBanner
{
    public bool ShowOnLoad = true;

    public bool IsLoaded => true;

    public void Show() => Console.WriteLine("[ads] banner shown");

    public void Hide() => Console.WriteLine("[ads] banner hidden");
}

public static class GoogleMobileAd
{
    public static bool IsInited { get; private set; }

    public static bool IsInterstitialReady { get; private set; }

    public static void Init() => IsInited = true;

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) => new GoogleMobileAdBanner();

    public static void LoadInterstitialAd() => IsInterstitialReady = true;

    public static void ShowInterstitialAd()
    {
        Console.WriteLine("[ads] interstitial shown");
        IsInterstitialReady = false;
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Stand-in only: how the next videos end; a video watched to its end unless a test says otherwise.</summary>
        public static ShowResult resultForTests = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ads] video " + placementId + " shown: " + resultForTests);
            options.resultCallback?.Invoke(resultForTests);
        }
    }
}

// Stand-ins for the phone plug-ins: the store rating pages (AndroidNativeUtility,
// IOSNativeUtility), the Facebook SDK, Unity Analytics, the GameAnalytics SDK's event call and
// NativeShare. Each writes a line with what the device or service would receive.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AndroidNativeUtility
{
    public static void RedirectToGooglePlayRatingPage(string url) => Console.WriteLine("[store] opens " + url);
}

public static class IOSNativeUtility
{
    public static void RedirectToAppStoreRatingPage(string appId) => Console.WriteLine("[store] opens App Store app " + appId);
}

public class NativeShare
{
    public void Share(string body, string filePath, string url, string subject) => Console.WriteLine("[share] " + filePath);
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// This stub calls onInitComplete at once and never calls onHideUnity; the Facebook SDK
        /// initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("[facebook] initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("[facebook] app activated");

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) =>
            Console.WriteLine($"[facebook] {logEvent} {valueToSum}");
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)));
    }
}

namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue) => Console.WriteLine($"[gameanalytics] {eventName} {eventValue}");
    }
}

// Stand-in for Stan's Assets Ultimate Mobile: game services (leaderboards, achievements) and
// billing. Nothing is rebuilt: they keep in memory what the game told them and write a line
// for what a device would show. Billing answers unpaid: only a test's own call marks a product
// bought.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnionAssets.FLE;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>One instance on its own object, made on first use and made again once destroyed.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if ((UnityEngine.Object)instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }
}

namespace UnionAssets.FLE
{
    public class UM_BaseResult
    {
        public bool IsSucceeded { get; internal set; }
    }

    public class UM_BillingConnectionResult
    {
        public bool isSuccess { get; internal set; }
    }

    public class UM_PurchaseResult
    {
        public bool isSuccess { get; internal set; }
    }
}

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public enum UM_TimeSpan { Today, Week, AllTime }

public enum UM_CollectionType { Public, Social }

public class UM_Score
{
    public long LongScore { get; internal set; }
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
    readonly Dictionary<string, float> achievementProgress = new Dictionary<string, float>();

    public static event Action<UM_ConnectionState> OnConnectionStateChnaged;

    public bool IsConnected { get; private set; }

    /// <summary>
    /// This stub connects at once and raises the event before returning, whereas a real game
    /// service connects asynchronously and can fail.
    /// </summary>
    public void Connect()
    {
        IsConnected = true;
        Console.WriteLine("[game services] connected");
        OnConnectionStateChnaged?.Invoke(UM_ConnectionState.CONNECTED);
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        Console.WriteLine($"[game services] score {score} submitted to {leaderboardId}");
        if (!bestScores.TryGetValue(leaderboardId, out long best) || score > best) bestScores[leaderboardId] = score;
    }

    public UM_Score GetCurrentPlayerScore(string leaderboardId, UM_TimeSpan timeSpan, UM_CollectionType collection) =>
        new UM_Score { LongScore = bestScores.TryGetValue(leaderboardId, out long best) ? best : 0 };

    public void UnlockAchievement(string achievementId)
    {
        Console.WriteLine("[game services] achievement unlocked: " + achievementId);
        achievementProgress[achievementId] = 100f;
    }

    public float GetAchievementProgress(string achievementId) => achievementProgress.TryGetValue(achievementId, out float progress) ? progress : 0f;

    public void ShowLeaderBoardUI(string leaderboardId) =>
        Console.WriteLine($"[game services] leaderboard {leaderboardId}: best {GetCurrentPlayerScore(leaderboardId, UM_TimeSpan.AllTime, UM_CollectionType.Public).LongScore}");

    public void ShowAchievementsUI() =>
        Console.WriteLine("[game services] achievements: " + (achievementProgress.Count == 0 ? "none" : string.Join(", ", achievementProgress.Select(a => $"{a.Key} {a.Value}%"))));
}

public class UM_InAppPurchaseManager : Singleton<UM_InAppPurchaseManager>
{
    readonly HashSet<string> purchased = new HashSet<string>();

    public static UM_InAppPurchaseManager Client => Instance;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public event Action<UM_BaseResult> OnRestoreFinished;

    public bool IsConnected { get; private set; }

    /// <summary>
    /// This stub connects at once and always reports success, whereas real billing connects
    /// asynchronously.
    /// </summary>
    public void Connect()
    {
        IsConnected = true;
        Console.WriteLine("[billing] connected");
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public bool IsProductPurchased(string productId) => purchased.Contains(productId);

    /// <summary>There is no store here: every purchase goes unpaid.</summary>
    public void Purchase(string productId)
    {
        Console.WriteLine("[billing] purchase of " + productId + " not paid");
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = false });
    }

    public void RestorePurchases()
    {
        Console.WriteLine("[billing] restored: " + (purchased.Count == 0 ? "nothing" : string.Join(", ", purchased)));
        OnRestoreFinished?.Invoke(new UM_BaseResult { IsSucceeded = true });
    }

    /// <summary>Stand-in only, for tests: the store's record of a product the player owns.</summary>
    public void MarkProductPurchasedForTest(string productId) => purchased.Add(productId);
}

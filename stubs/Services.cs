// Stand-ins for outside services that can't be had here: billing (InAppManager), the
// achievements/leaderboard sign-in service (FeaturesManager and its alManager), analytics
// (CustomEventsManager) and the phone's share sheet (ShareManager). Each prints one line when used.
// Not the services' code.
using UnityEngine;

public class InAppManager : MonoBehaviour
{
    /// <summary>Billing answers unpaid; only a test's own call may set it.</summary>
    public static bool HAS_SUBSCRIPTION { get; private set; }

    internal static void SetSubscriptionForTest(bool value) { HAS_SUBSCRIPTION = value; }

    public void RestorePurchases() { print("billing: restore asked, nothing to restore"); }
}

public class AchievementsLeaderboards : MonoBehaviour
{
    public void Begin() { print("leaderboard: sign-in begun"); }
    public void Synchronize() { print("leaderboard: synchronized"); }
}

public class FeaturesManager : MonoBehaviour
{
    public AchievementsLeaderboards alManager;
}

public static class CustomEventsManager
{
    public static void Send_LevelWon(string level) { Debug.Log("analytics: level won " + level); }
    public static void Send_LevelLost(string level) { Debug.Log("analytics: level lost " + level); }
}

public class ShareManager : MonoBehaviour
{
    public void Share(string message) { print("share: " + message); }
}

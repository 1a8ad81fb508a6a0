/*
 * Stand-in for the ad service (ManagerGoogle), not rebuilt: a rewarded ad is always ready, none is
 * shown, and the reward event is raised at once so the game's reward code runs.
 */
using System;

public static class ManagerGoogle
{
    public static event Action OnRewardedComplete;

    public static bool IsRewardedReady() => true;

    public static void ShowRewardedVideoAd(bool a, bool b)
    {
        Console.WriteLine("ad: rewarded video (stand-in, nothing shown)");
        OnRewardedComplete?.Invoke();
    }
}

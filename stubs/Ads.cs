// Stand-ins for the ad networks (AdMob, Unity Ads and the Android-side ad bridge), which can't be
// reached here. They load, report and "show" ads by printing one line; a rewarded video that shows
// raises eventRewarded at once. Not the networks' code.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class Admob_Manager : MonoBehaviour
{
    public static event Action eventRewarded;

    bool interstitialLoaded;
    bool rewardedLoaded;

    public bool HasInterstitial() { return interstitialLoaded; }
    public bool HasRewardBasedVideo() { return rewardedLoaded; }

    public void RequestInterstitial()
    {
        print("ads: admob interstitial loaded");
        interstitialLoaded = true;
    }

    public void RequestRewardBasedVideo()
    {
        print("ads: admob rewarded video loaded");
        rewardedLoaded = true;
    }

    public void ShowInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        print("ads: admob interstitial shown");
    }

    public void ShowRewardBasedVideo()
    {
        if (!rewardedLoaded) return;
        rewardedLoaded = false;
        print("ads: admob rewarded video shown");
        eventRewarded?.Invoke();
    }
}

public class UnityAds_Manager : MonoBehaviour
{
    public static event Action eventRewarded;

    public bool HasRewardedVideo() { return Advertisement.IsReady("rewardedVideo"); }
    public bool HasInterstitial() { return Advertisement.IsReady("video"); }

    public void ShowRewardAds()
    {
        print("ads: unity rewarded video shown");
        eventRewarded?.Invoke();
    }

    public void ShowInterstitial() { print("ads: unity interstitial shown"); }
}

public static class JavaInf
{
    public static void showInterAd(string from) { Debug.Log("ads: android interstitial asked by " + from); }
    public static void showVidewAd(string from) { Debug.Log("ads: android video asked by " + from); }
}

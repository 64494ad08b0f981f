// Stand-in for the AppLovin SDK (the static class AppLovin): interstitials and rewarded videos that load at
// once (none under STUBS_OFFLINE=1); its events reach the listener object by SendMessage on the next frame.
using System;
using UnityEngine;

public static class AppLovin
{
    static string listener;
    static bool interstitialLoaded;
    static bool rewardedLoaded;

    internal static void Reset()
    {
        listener = null;
        interstitialLoaded = rewardedLoaded = false;
    }

    static void Send(string appLovinEvent)
    {
        OutsideServices.Later(() =>
        {
            GameObject target = listener == null ? null : GameObject.Find(listener);
            if (target != null)
                target.SendMessage("onAppLovinEventReceived", appLovinEvent);
        });
    }

    /// <summary>
    /// Both setup calls do nothing in this stub, while the real SDK stores the key and starts its
    /// initialization.
    /// </summary>
    public static void SetSdkKey(string key) { }

    public static void InitializeSdk() { }

    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

    public static void PreloadInterstitial()
    {
        interstitialLoaded = !OutsideServices.Offline;
        Send(interstitialLoaded ? "LOADEDINTER" : "LOADINTERFAILED");
    }

    public static bool HasPreloadedInterstitial() => interstitialLoaded;

    public static void ShowInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        Console.WriteLine("[ads] AppLovin interstitial shown");
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedLoaded = !OutsideServices.Offline;
        Send(rewardedLoaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
    }

    public static bool IsIncentInterstitialReady() => rewardedLoaded;

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedLoaded) return;
        rewardedLoaded = false;
        Console.WriteLine("[ads] AppLovin reward video shown");
        Send("DISPLAYEDREWARDED");
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }
}

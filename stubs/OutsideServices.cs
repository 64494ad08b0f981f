// Stand-in for the device's network and callback timing, shared by the outside-service stand-ins: the STUBS_OFFLINE setting, callbacks that a
// device delivers on a later frame, and a reset for EngineHost.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class OutsideServices
{
    static readonly Queue<Action> later = new Queue<Action>();
    static bool hooked;

    // STUBS_OFFLINE=1: no network for Facebook, Play Games and the ad networks.
    internal static bool Offline => Environment.GetEnvironmentVariable("STUBS_OFFLINE") == "1";

    // Runs the action at the end of the frame (after Update and coroutines), as a device's callback arrives later.
    internal static void Later(Action action)
    {
        later.Enqueue(action);
        if (!hooked)
        {
            hooked = true;
            EngineHost.FrameTick += Run;
        }
    }

    // Runs what was due by this frame; if one throws (the engine logs it), the rest wait a frame.
    static void Run()
    {
        EngineHost.FrameTick -= Run;
        hooked = false;
        int due = later.Count;
        try
        {
            while (due-- > 0)
                later.Dequeue()();
        }
        finally
        {
            if (later.Count > 0 && !hooked)
            {
                hooked = true;
                EngineHost.FrameTick += Run;
            }
        }
    }

    // Forgets every service's state (a fresh device): for EngineHost.Reset.
    internal static void Reset()
    {
        later.Clear();
        if (hooked) { EngineHost.FrameTick -= Run; hooked = false; }
        Soomla.Store.SoomlaStore.Reset();
        Facebook.Unity.FB.Reset();
        GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        AppLovin.Reset();
        GooglePlayGames.PlayGamesPlatform.Reset();
    }
}

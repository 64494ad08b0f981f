// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): banner, interstitial and reward video ads that load
// at once (none under STUBS_OFFLINE=1) and raise the SDK's events on the next frame, as the SDK does.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        /// <summary>
        /// Width and height are dropped here, so these sizes carry no dimensions, unlike the SDK's
        /// AdSize, which keeps them.
        /// </summary>
        public AdSize(int width, int height) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    // What every ad format shares: loading, and its events raised a frame later.
    public abstract class AdBase
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        protected void Load()
        {
            loaded = !OutsideServices.Offline;
            if (loaded)
                OutsideServices.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
            else
                OutsideServices.Later(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" }));
        }

        public bool IsLoaded() => loaded;

        protected void Opening() => OutsideServices.Later(() => OnAdOpening?.Invoke(this, EventArgs.Empty));
        protected void Closed() => OutsideServices.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
    }

    public class BannerView : AdBase
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) => Load();

        public void Show()
        {
            if (loaded) Console.WriteLine("[ads] AdMob banner shown");
        }

        public void Hide()
        {
            if (loaded) Console.WriteLine("[ads] AdMob banner hidden");
        }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Load();

        public void Destroy() => loaded = false;

        /// <summary>
        /// Opening and closed are queued together, so the close comes on the same later frame with
        /// no time on screen, where the SDK raises OnAdClosed only when the user dismisses the ad.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ads] AdMob interstitial shown");
            Opening();
            Closed();
        }
    }

    public class RewardBasedVideoAd : AdBase
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        internal static void Reset() { instance = null; }

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[ads] AdMob reward video shown");
            Opening();
            OutsideServices.Later(() => OnAdRewarded?.Invoke(this, new Reward()));
            Closed();
        }
    }
}

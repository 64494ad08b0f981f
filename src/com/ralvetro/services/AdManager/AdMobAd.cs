/*
 * Wraps the Google Mobile Ads SDK as an AdNetwork that supplies banner, interstitial and rewarded
 * video ads. AdNetworks calls InitializeBanner, FetchInterstitial and InitializeRewardVideo for
 * the ad types this network is listed under, then calls RegisterEvents. The Show methods check
 * availability first. Those availability getters start a new load whenever an ad is not ready. SDK
 * callbacks are forwarded to the static AdManager events, and closing an interstitial or rewarded
 * video loads the next one. The enable flag gates every load and show.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class AdMobAd : AdNetwork, IBannerAd, IInterstitialAd, IRewardVideoAd
    {
        /// <summary>
        /// When false, the availability getters short-circuit before touching the SDK objects and
        /// return false, and every load method does nothing.
        /// </summary>
        [SerializeField] private bool enable = true;
        [SerializeField] private AdNetworkName networkName;

        /// <summary>
        /// Each Id is resolved to its Android or iOS value by GetPlatformBasedId when an ad is
        /// created or loaded.
        /// </summary>
        [SerializeField] private Id bannerAdId;
        [SerializeField] private Id interstitialAdId;
        [SerializeField] private Id rewardAdId;
        [SerializeField] private float _interstitialRequestDelay;
        [SerializeField] private float _rewardVideoRequestDelay;

        /// <summary>
        /// Converted by GetAdSize. Custom takes its dimensions from customAdSize.
        /// </summary>
        [SerializeField] AdMobAdSize adSize = AdMobAdSize.SmartBanner;
        [SerializeField] AdPosition adPosition = AdPosition.Bottom;
        [SerializeField] CustomAdMobAdSize customAdSize;

        BannerView bannerView;
        InterstitialAd interstitial;
        RewardBasedVideoAd rewardBasedVideoAd;
        
        AdSize _adSize;

        /// <summary>
        /// Limits OnWatchedEntireVideo to one report per shown video. ShowRewardVideo clears it,
        /// and the first report sets it.
        /// </summary>
        bool rewardBasedEventHandlersSet;
        /// <summary>
        /// Set by OnAdRewarded, then read and cleared when the video closes.
        /// </summary>
        bool isRewarded;
        /// <summary>
        /// Once true, FetchInterstitial wires the handlers onto each new InterstitialAd, because
        /// every fetch replaces that object.
        /// </summary>
        bool isRegisteredEvents;

        public override AdNetworkName NetworkName
        {
            get
            {
                return networkName;
            }
        }

        /// <summary>
        /// This getter has a side effect: when no video is loaded it requests one, so that call
        /// returns false while the load is still pending.
        /// </summary>
        public bool IsAvailableRewardVideo
        {
            get
            {
                if (enable && rewardBasedVideoAd.IsLoaded())
                {
                    DebugLog.Print("AdManager AdMob reward available");
                    return true;
                }

                DebugLog.Print("AdManager AdMob reward not available");
                InitializeRewardVideo();
                return false;
            }
        }

        /// <summary>
        /// Like the reward getter, this triggers FetchInterstitial when nothing is loaded,
        /// replacing the current interstitial object.
        /// </summary>
        public bool IsAvailableInterstitial
        {
            get
            {
                if (enable && interstitial.IsLoaded())
                {
                    DebugLog.Print("AdManager AdMob interstitial available");
                    return true;
                }

                DebugLog.Print("AdManager AdMob interstitial not available");
                FetchInterstitial();
                return false;
            }
        }

        public enum AdMobAdSize
        {
            Banner,
            MediumRectangle,
            IABBanner,
            Leaderboard,
            SmartBanner,
            Custom
        }

        [Serializable]
        public class CustomAdMobAdSize
        {
            [SerializeField] int width;
            [SerializeField] int height;

            public int Width
            {
                get
                {
                    return width;
                }
            }

            public int Height
            {
                get
                {
                    return height;
                }
            }
        }

        /// <summary>
        /// The SDK needs no separate start-up step here. Ads are requested directly in the
        /// Initialize and Fetch methods.
        /// </summary>
        public override void InitializeSdk()
        {
            //Do nothing
        }

        /// <summary>
        /// Creates and loads the banner but does not show it. Showing is left to ShowBanner, which
        /// AdManager.Initialize reaches through Show(AdType.Banner).
        /// </summary>
        public void InitializeBanner()
        {
            if (enable)
            {
                _adSize = GetAdSize(adSize);
                bannerView = new BannerView(bannerAdId.GetPlatformBasedId(), _adSize, adPosition);
                AdRequest request = new AdRequest.Builder().Build();
                bannerView.LoadAd(request);
            }
        }

        /// <summary>
        /// Each fetch builds a fresh InterstitialAd and destroys the old one first. Before
        /// RegisterEvents has run, handlers are left for RegisterEvents to attach to whichever
        /// instance exists then.
        /// </summary>
        public void FetchInterstitial()
        {
            if (enable)
            {
                if (interstitial != null)
                    interstitial.Destroy();
                interstitial = new InterstitialAd(interstitialAdId.GetPlatformBasedId());
                if (isRegisteredEvents)
                {
                    interstitial.OnAdClosed += OnInterstitialAdClosed;
                    interstitial.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                    interstitial.OnAdOpening += OnInterstitialAdOpening;
                }
                AdRequest request = new AdRequest.Builder().Build();
                interstitial.LoadAd(request);
                DebugLog.Print("AdMob interstitial requesting..");
            }
        }

        /// <summary>
        /// Succeeds whenever a banner object exists, whether or not its load has finished.
        /// </summary>
        public bool ShowBanner()
        {
            if (enable && bannerView != null)
            {
                bannerView.Show();
                DebugLog.Print(networkName, AdType.Banner, DebugLog.BANNER_SHOWN);
                return true;
            }
            else
            {
                DebugLog.Print(networkName, AdType.Banner, DebugLog.BANNER_NOT_AVAILABLE);
                return false;
            }
        }

        public void HideBanner()
        {
            if (bannerView != null)
            {
                DebugLog.Print("AdMob banner going to hide..");
                bannerView.Hide();
            }
        }

        /// <summary>
        /// Going through IsAvailableInterstitial means an unsuccessful show also starts a new
        /// fetch.
        /// </summary>
        public bool ShowInterstitial()
        {
            if (IsAvailableInterstitial)
            {
                interstitial.Show();
                DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_SHOWN);
                return true;
            }
            else
            {
                DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_NOT_AVAILABLE);
                return false;
            }
        }

        /// <summary>
        /// The same RewardBasedVideoAd.Instance is reused across loads. So, unlike interstitials,
        /// handlers attached once in RegisterEvents stay in place after each reload.
        /// </summary>
        public void InitializeRewardVideo()
        {
            if (enable)
            {
                rewardBasedVideoAd = RewardBasedVideoAd.Instance;
                AdRequest request = new AdRequest.Builder().Build();

                rewardBasedVideoAd.LoadAd(request, rewardAdId.GetPlatformBasedId());
                DebugLog.Print("AdMob reward video requesting..");
            }
        }

        /// <summary>
        /// Clearing rewardBasedEventHandlersSet arms the once-per-video OnWatchedEntireVideo report
        /// for this showing.
        /// </summary>
        public bool ShowRewardVideo()
        {
            if (IsAvailableRewardVideo)
            {
                rewardBasedVideoAd.Show();
                rewardBasedEventHandlersSet = false;
                DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_SHOWN);
                return true;
            }
            else
            {
                DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_NOT_AVAILABLE);
                return false;
            }
        }

        /// <summary>
        /// Maps the inspector choice to an SDK size. For example, Custom with width 320 and height
        /// 50 yields new AdSize(320, 50). Null is returned only for values outside the enum.
        /// </summary>
        AdSize GetAdSize(AdMobAdSize adSize)
        {
            switch (adSize)
            {
                case AdMobAdSize.Banner:
                    return AdSize.Banner;
                case AdMobAdSize.IABBanner:
                    return AdSize.IABBanner;
                case AdMobAdSize.Leaderboard:
                    return AdSize.Leaderboard;
                case AdMobAdSize.MediumRectangle:
                    return AdSize.MediumRectangle;
                case AdMobAdSize.SmartBanner:
                    return AdSize.SmartBanner;
                case AdMobAdSize.Custom:
                    return new AdSize(customAdSize.Width, customAdSize.Height);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Attaches handlers only to ad objects that already exist. AdNetworks.Initialize calls
        /// this after the loads, so both objects exist when the network is enabled and listed for
        /// both types. Repeated calls are ignored.
        /// </summary>
        public override void RegisterEvents()
        {
            if (!isRegisteredEvents)
            {
                isRegisteredEvents = true;
                
                DebugLog.Print("AdMob registering events..");
                DebugLog.Print("AdMob interstitial events registering.. " + interstitial);
                //Interstitial Events
                if (interstitial != null)
                {
                    interstitial.OnAdClosed += OnInterstitialAdClosed;
                    interstitial.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                    interstitial.OnAdOpening += OnInterstitialAdOpening;
                }

                DebugLog.Print("AdMob reward events registering.. " + rewardBasedVideoAd);
                //Reward Based Video Ad Events
                if (rewardBasedVideoAd != null)
                {
                    rewardBasedVideoAd.OnAdClosed += OnRewardAdClosed;
                    rewardBasedVideoAd.OnAdOpening += OnRewardAdOpening;
                    rewardBasedVideoAd.OnAdFailedToLoad += OnRewardAdFailedToLoad;
                    rewardBasedVideoAd.OnAdRewarded += OnAdRewarded;
                    rewardBasedVideoAd.OnAdLoaded += OnAdLoaded;
                }
            }
            else
            {
                DebugLog.Print("Duplicate event register call for AdMob. Ignoring..");
            }
        }

        void OnRewardAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            AdManager.OnAdFailedToLoad(this, AdType.RewardVideo);
            DebugLog.Print("AdMob reward video failed to load.");
        }

        void OnRewardAdOpening(object sender, EventArgs e)
        {
            DebugLog.Print("AdMob reward video opening..");
            AdManager.OnShowAd(this, AdType.RewardVideo);
        }

        /// <summary>
        /// Close handling runs in order: it reports the close, then reports whether the whole video
        /// was watched, resets the flag for the next video, and finally requests the next video.
        /// For example, a rewarded viewing raises OnRewarded first and then
        /// OnWatchedEntireVideo(true) here.
        /// </summary>
        void OnRewardAdClosed(object sender, EventArgs e)
        {
            AdManager.OnCloseAd(this, AdType.RewardVideo);
            DebugLog.Print("AdMob reward video closing..");
            OnUserWatchedEntireVideo(isRewarded);
            isRewarded = false;
            InitializeRewardVideo();
        }

        /// <summary>
        /// Fires before the close callback, which is why OnRewardAdClosed can read isRewarded.
        /// </summary>
        void OnAdRewarded(object sender, Reward e)
        {
            DebugLog.Print("AdMob reward video rewarded.");
            isRewarded = true;
            AdManager.OnRewarded(this, AdManager.videoType);
        }

        /// <summary>
        /// Only the first call after ShowRewardVideo raises the event. Later calls are dropped
        /// until the next show.
        /// </summary>
        void OnUserWatchedEntireVideo(bool value)
        {
            if (!rewardBasedEventHandlersSet)
            {
                rewardBasedEventHandlersSet = true;
                AdManager.OnWatchedEntireVideo(value, AdManager.videoType);
            }
        }

        void OnInterstitialAdOpening(object sender, EventArgs e)
        {
            AdManager.OnShowAd(this, AdType.Interstitial);
            DebugLog.Print("AdMob interstitial opening..");
        }

        /// <summary>
        /// Fetching here also rewires the handlers onto the replacement interstitial, because
        /// isRegisteredEvents is true by now.
        /// </summary>
        void OnInterstitialAdClosed(object sender, EventArgs e)
        {
            AdManager.OnCloseAd(this, AdType.Interstitial);
            DebugLog.Print("AdMob interstitial closing..");
            FetchInterstitial();
        }

        void OnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            AdManager.OnAdFailedToLoad(this, AdType.Interstitial);
            DebugLog.Print("AdMob interstitial failed to load..");
        }

        void OnAdLoaded(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes handlers from whichever ad objects exist now. In C#, removing a handler that was
        /// never added has no effect.
        /// </summary>
        public override void DeregisterEvents()
        {
            if (interstitial != null)
            {
                interstitial.OnAdClosed -= OnInterstitialAdClosed;
                interstitial.OnAdFailedToLoad -= OnInterstitialAdFailedToLoad;
                interstitial.OnAdOpening -= OnInterstitialAdOpening;
            }

            if (rewardBasedVideoAd != null)
            {
                rewardBasedVideoAd.OnAdClosed -= OnRewardAdClosed;
                rewardBasedVideoAd.OnAdOpening -= OnRewardAdOpening;
                rewardBasedVideoAd.OnAdFailedToLoad -= OnRewardAdFailedToLoad;
                rewardBasedVideoAd.OnAdRewarded -= OnAdRewarded;
                rewardBasedVideoAd.OnAdLoaded -= OnAdLoaded;
            }
        }
    }
}

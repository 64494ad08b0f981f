/*
 * Drives the AppLovin plugin's static API as an AdNetwork for interstitial and rewarded video; no
 * banner is offered. InitializeSdk sets the SDK key once, and RegisterEvents names this GameObject
 * as the listener. The plugin then delivers string events to onAppLovinEventReceived, which maps
 * them onto AdManager's static events and reloads ads after they close. As with AdMob, the
 * availability getters request a load whenever an ad is not ready.
 */
using System;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class AppLovinAd : AdNetwork, IInterstitialAd, IRewardVideoAd
    {
        [SerializeField] Id id;

        [SerializeField] bool enable = true;

        [SerializeField] private AdNetworkName networkName = AdNetworkName.Applovin;
        [SerializeField] private float _interstitialRequestDelay;
        [SerializeField] private float _rewardVideoRequestDelay;

        bool isRegisteredEvents = false;
        /// <summary>
        /// Ensures the SDK key is set and the SDK started only once per component.
        /// </summary>
        bool isInitialized = false;

        public override AdNetworkName NetworkName
        {
            get
            {
                return networkName;
            }
        }

        /// <summary>
        /// When not ready, this starts a load and returns false on this call.
        /// </summary>
        public bool IsAvailableRewardVideo
        {
            get
            {
                if (enable && AppLovin.IsIncentInterstitialReady())
                {
                    return true;
                }

                InitializeRewardVideo();
                return false;
            }
        }

        public bool IsAvailableInterstitial
        {
            get
            {
                if (enable && AppLovin.HasPreloadedInterstitial())
                {
                    return true;
                }

                FetchInterstitial();
                return false;
            }
        }

        public override void InitializeSdk()
        {
            if (enable)
            {
                if (!isInitialized)
                {
                    isInitialized = true;

                    string appLovinId = id.GetPlatformBasedId();
                    AppLovin.SetSdkKey(appLovinId);
                    AppLovin.InitializeSdk();
                }
            }
        }

        public void InitializeRewardVideo()
        {
            if (enable)
            {
                AppLovin.LoadRewardedInterstitial();
            }
        }

        public bool ShowRewardVideo()
        {
            if (IsAvailableRewardVideo)
            {
                AppLovin.ShowRewardedInterstitial();
                return true;
            }
            else
            {
                return false;
            }
        }

        public void FetchInterstitial()
        {
            if (enable)
            {
                AppLovin.PreloadInterstitial();
            }
        }

        public bool ShowInterstitial()
        {
            if (IsAvailableInterstitial)
            {
                AppLovin.ShowInterstitial();
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void RegisterEvents()
        {
            if (!isRegisteredEvents)
            {
                isRegisteredEvents = true;
                // The listener is given by this object's name, so onAppLovinEventReceived must
                // live on this same GameObject.
                AppLovin.SetUnityAdListener(gameObject.name);
            }
        }

        public override void DeregisterEvents()
        {
        }

        /// <summary>
        /// The first matching branch wins, so the order of checks matters. DISPLAYED carries no ad
        /// type, so the type comes from AdManager.currentRequestedAd. Note that LOADINTERFAILED
        /// needs an exact match, while the other checks use substrings.
        /// </summary>
        private void onAppLovinEventReceived(string events)
        {
            if (events.Contains("DISPLAYED"))
            {
                AdManager.OnShowAd(this, AdManager.currentRequestedAd);
            }
            else if (events.Contains("HIDDENINTER"))
            {
                AdManager.OnCloseAd(this, AdType.Interstitial);
                FetchInterstitial();
            }
            else if (events.Equals("LOADINTERFAILED"))
            {
                AdManager.OnAdFailedToLoad(this, AdType.Interstitial);
            }
            else if (events.Contains("REWARDREJECTED"))
            {
                // A rejected reward and an early close both report an incomplete viewing, without
                // OnRewarded.
                AdManager.OnWatchedEntireVideo(false, AdManager.videoType);
            }
            else if (events.Contains("USERCLOSEDEARLY"))
            {
                AdManager.OnWatchedEntireVideo(false, AdManager.videoType);
            }
            else if (events.Contains("REWARDAPPROVEDINFO"))
            {
                // An approved reward raises OnRewarded and then reports the full viewing, matching
                // the order AdMob produces.
                AdManager.OnRewarded(this, AdManager.videoType);
                AdManager.OnWatchedEntireVideo(true, AdManager.videoType);
            }
            else if (events.Contains("LOADREWARDEDFAILED"))
            {
                AdManager.OnAdFailedToLoad(this, AdType.RewardVideo);
            }
            else if (events.Contains("HIDDENREWARDED"))
            {
                // Closing a rewarded video starts loading the next one.
                AdManager.OnCloseAd(this, AdType.RewardVideo);
                InitializeRewardVideo();
            }
        }
    }
}

/*
 * A static front end for showing ads, backed by the one AdManager component in the scene, which is
 * found lazily. Initialize passes the inspector-assigned priorities to AdNetworks, which sets up
 * each listed network. It then raises OnInitializedAd and shows a banner unless ads are removed.
 * Initialize must run before any Show call, because AdNetworks only receives its priorities there.
 * Each Show records the requested ad type and video type. Network callbacks read these back
 * through currentRequestedAd and videoType when they raise the static events below.
 */
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class AdManager : MonoBehaviour
    {
        [SerializeField] private bool _debugMode;
        [SerializeField] private AdNetworks adNetworks;
        [SerializeField] private AdPriorities adPriorities;

        private static bool _isAdRemoved;

        /// <summary>
        /// Each event starts as a no-op delegate, so networks can invoke it directly without a null
        /// check. Subscribers should use += so the default is kept.
        /// </summary>
        public static System.Action OnInitializedAd = () => { };

        public static System.Action<AdNetwork, AdType> OnShowAd = (AdNetwork a, AdType b) => { };

        public static System.Action<AdNetwork, AdType> OnCloseAd = (AdNetwork a, AdType b) => { };

        public static System.Action<AdNetwork, AdType> OnAdFailedToLoad = (AdNetwork a, AdType b) => { };

        public static System.Action<AdNetwork, VideoType> OnRewarded = (AdNetwork a, VideoType b) => { };
        public static System.Action<bool, VideoType> OnWatchedEntireVideo = (bool a, VideoType b) => { };

        /// <summary>
        /// Together with _lastViewedAd, this forms a two-step history that Show advances on every
        /// call.
        /// </summary>
        private static AdType _requestedAd = AdType.None;
        private static AdType _lastViewedAd = AdType.None;
        private static bool _isInitialized = false;

        static VideoType viewedVideoType = VideoType.NONE;

        static AdManager _self;
        public static GameObject GameObject { get { return self.gameObject; } }
        public static bool debugMode { get { return self._debugMode; } }
        public static bool isInitialized { get { return _isInitialized; } }
        public static string GetVersion() { return "0.0.7"; }
        public static AdType currentRequestedAd { get { return _requestedAd; } }
        public static AdType lastViewedAd { get { return _lastViewedAd; } }
        public static VideoType videoType { get { return viewedVideoType; } }

        /// <summary>
        /// Looks up the first AdManager in the scene and caches it. Every static member that reads
        /// self needs such a component to exist.
        /// </summary>
        static AdManager self
        {
            get
            {
                if (_self == null)
                {
                    _self = FindObjectOfType<AdManager>();
                }
                return _self;
            }
        }      

        /// <summary>
        /// _isAdRemoved is overwritten on every call, but network setup runs only on the first
        /// call. A later call with a different flag does not re-initialize or unload anything.
        /// </summary>
        public static void Initialize(bool adRemoved = false)
        {
            _isAdRemoved = adRemoved;

            if (!_isInitialized)
            {
                _isInitialized = true;
                self.adNetworks.Initialize(self.adPriorities, adRemoved);
                OnInitializedAd();

                if(!adRemoved)
                    Show(AdType.Banner);
            }
        }

        public static void RemoveAd(bool value)
        {
            _isAdRemoved = value;
        }

        public static bool ShowBannerAd()
        {
            return Show(AdType.Banner);
        }

        public static void HideBannerAd()
        {
            self.adNetworks.HideBannerAd();
        }

        public static bool ShowInterstitialAd()
        {
            return Show(AdType.Interstitial);
        }

        public static void ShowRewardVideoAd(VideoType videoType)
        {
            Show(AdType.RewardVideo, videoType);
        }

        /// <summary>
        /// Shifts the previous request into lastViewedAd. For example, calling Show(Banner) and
        /// then Show(Interstitial) leaves current = Interstitial and last = Banner. The video type
        /// is reset to NONE so that reward callbacks are not tagged with a stale type.
        /// </summary>
        public static bool Show(AdType adType)
        {
            _lastViewedAd = _requestedAd;
            _requestedAd = adType;
            viewedVideoType = VideoType.NONE;
            return self.adNetworks.ShowAds(adType);
        }

        /// <summary>
        /// Stores videoType, which the AdMob and AppLovin handlers pass on to OnRewarded and
        /// OnWatchedEntireVideo for this request.
        /// </summary>
        public static bool Show(AdType adType, VideoType videoType)
        {
            _lastViewedAd = _requestedAd;
            _requestedAd = adType;
            viewedVideoType = videoType;
            return self.adNetworks.ShowAds(adType);
        }

        /// <summary>
        /// Returns false before Initialize, since AdNetworks has no priorities to consult until
        /// then.
        /// </summary>
        public static bool IsAvailableRewardVideo()
        {
            if (isInitialized)
            {
                bool isAvailable = self.adNetworks.IsAvailableRewardVideo;

                return isAvailable;
            }
            return false;
        }

        public static bool IsAvailableInterstitial()
        {
            if (isInitialized)
            {
                bool isAvailable = self.adNetworks.IsAvailableInterstitial;

                return isAvailable;
            }
            return false;
        }

        /// <summary>
        /// Deregisters only after Initialize, because network events are registered only during it.
        /// </summary>
        private void OnDestroy()
        {
            if (_isInitialized)
            {
                adNetworks.DeregisterEvents();
            }
        }
    }
}

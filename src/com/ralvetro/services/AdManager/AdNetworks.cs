/*
 * Holds the inspector list of network components and routes requests to them in the order given by
 * the platform's AdPriority. Initialize must run first, because it stores the priorities that
 * every other query reads. For each network, Initialize starts only the ad types that priorities
 * list it under, then registers its events. ShowAds and the availability properties walk the
 * priority names in order and stop at the first network that succeeds.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class AdNetworks : MonoBehaviour
    {
        [SerializeField]
        private List<AdNetwork> adNetworks = new List<AdNetwork>();

        private AdPriorities adPriorities;

        bool adRemoved;
        /// <summary>
        /// Makes the removal of duplicate list entries happen only once, on the first lookup or
        /// initialization.
        /// </summary>
        bool isRemovedDuplicate;

        /// <summary>
        /// Checks networks in priority order and returns true at the first available one. Because
        /// the network getters start loads when not ready, one query can trigger requests on
        /// several networks. For example, with [AdMob, Applovin] and AdMob not loaded, AdMob starts
        /// a load and then AppLovin is checked.
        /// </summary>
        public bool IsAvailableRewardVideo
        {
            get
            {

                AdNetworkName[] detectedNames = adPriorities.GetNetworkNamesByAdType(AdType.RewardVideo);

                if (detectedNames.Length > 0)
                {
                    for (int i = 0; i < detectedNames.Length; i++)
                    {
                        AdNetwork adNetwork = GetAdNetworkByName(detectedNames[i]);
                        if (adNetwork != null)
                        {
                            if (adNetwork is IRewardVideoAd)
                            {
                                if (((IRewardVideoAd)adNetwork).IsAvailableRewardVideo)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }
                return false;

            }
        }

        public bool IsAvailableInterstitial
        {
            get
            {

                AdNetworkName[] detectedNames = adPriorities.GetNetworkNamesByAdType(AdType.Interstitial);

                if (detectedNames.Length > 0)
                {
                    for (int i = 0; i < detectedNames.Length; i++)
                    {
                        AdNetwork adNetwork = GetAdNetworkByName(detectedNames[i]);
                        if (adNetwork != null)
                        {
                            if (adNetwork is IInterstitialAd)
                            {
                                if (((IInterstitialAd)adNetwork).IsAvailableInterstitial)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the first component whose NetworkName matches. It returns null when a name in
        /// the priorities has no component in the list.
        /// </summary>
        private AdNetwork GetAdNetworkByName(AdNetworkName name)
        {
            RemoveDuplicateNetworks();

            for (int i = 0; i < adNetworks.Count; i++)
            {
                if (adNetworks[i].NetworkName.Equals(name))
                {
                    return adNetworks[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Rewarded video is prepared even when ads are removed. Banner and interstitial loading
        /// are skipped in that case.
        /// </summary>
        public void Initialize(AdPriorities adPrioriries, bool adRemoved)
        {
            RemoveDuplicateNetworks();

            this.adPriorities = adPrioriries;
            this.adRemoved = adRemoved;

            for (int i = 0; i < adNetworks.Count; i++)
            {
                bool isBannerNetworkAvailable = false, isInterstitialNetworkAvailable = false, isRewardNetworkAvailable = false;
                // For example, a network listed only under interstitial gets InitializeSdk,
                // FetchInterstitial and RegisterEvents, but no banner.
                adPrioriries.GetAdPriority().CheckNetworkAvailability(out isBannerNetworkAvailable,
                                                                              out isInterstitialNetworkAvailable,
                                                                              out isRewardNetworkAvailable,
                                                                              adNetworks[i].NetworkName);

                bool isNetworkUsing = isBannerNetworkAvailable || isInterstitialNetworkAvailable || isRewardNetworkAvailable;

                if (isNetworkUsing)
                {
                    adNetworks[i].InitializeSdk();

                    if (!adRemoved && adNetworks[i] is IBannerAd && isBannerNetworkAvailable)
                        ((IBannerAd)adNetworks[i]).InitializeBanner();

                    if (!adRemoved && adNetworks[i] is IInterstitialAd && isInterstitialNetworkAvailable)
                        ((IInterstitialAd)adNetworks[i]).FetchInterstitial();

                    if (adNetworks[i] is IRewardVideoAd && isRewardNetworkAvailable)
                        ((IRewardVideoAd)adNetworks[i]).InitializeRewardVideo();

                    // Registering after the loads lets AdMob attach handlers to the ad objects it
                    // has just created.
                    adNetworks[i].RegisterEvents();
                }
            }
        }

        /// <summary>
        /// Fallback loop: a network that cannot show, or a name with no matching component, gives
        /// false, and the next name is tried. The method returns false only when every listed name
        /// fails.
        /// </summary>
        public bool ShowAds(AdType type)
        {
            AdNetworkName[] names = adPriorities.GetNetworkNamesByAdType(type);

            if (names.Length > 0)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    AdNetwork network = GetAdNetworkByName(names[i]);

                    if (Show(type, network))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null network fails every is check, so it returns false instead of being dereferenced.
        /// </summary>
        private bool Show(AdType type, AdNetwork adsNetwork)
        {
            switch (type)
            {
                case AdType.Banner:
                    if (adsNetwork is IBannerAd)
                    {
                        return ((IBannerAd)adsNetwork).ShowBanner();
                    }
                    else
                    {
                        return false;
                    }
                case AdType.Interstitial:
                    if (adsNetwork is IInterstitialAd)
                    {
                        return ((IInterstitialAd)adsNetwork).ShowInterstitial();
                    }
                    else
                    {
                        return false;
                    }
                case AdType.RewardVideo:
                    if (adsNetwork is IRewardVideoAd)
                    {
                        return ((IRewardVideoAd)adsNetwork).ShowRewardVideo();
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Hides the banner on every banner-capable network in the list, not just the ones listed
        /// under banner priorities.
        /// </summary>
        public void HideBannerAd()
        {
            for (int i = 0; i < adNetworks.Count; i++)
            {
                if (adNetworks[i] is IBannerAd)
                    ((IBannerAd)adNetworks[i]).HideBanner();
            }
        }

        /// <summary>
        /// Removes duplicate entries from the network list once.
        /// </summary>
        /// <returns>The network list without duplicates.</returns>
        public List<AdNetwork> RemoveDuplicateNetworks()
        {
            if (!isRemovedDuplicate)
            {
                isRemovedDuplicate = true;
                // Drops repeated entries of the same component. Two separate components reporting
                // the same NetworkName both remain, and GetAdNetworkByName picks the first.
                adNetworks = adNetworks.Distinct().ToList<AdNetwork>();
            }
            return adNetworks;
        }

        /// <summary>
        /// Called on every listed network, including ones Initialize skipped, so each network's
        /// DeregisterEvents must tolerate having registered nothing.
        /// </summary>
        public void DeregisterEvents()
        {
            for (int i = 0; i < adNetworks.Count; i++)
            {
                adNetworks[i].DeregisterEvents();
            }
        }
    }
}

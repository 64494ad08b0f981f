/*
 * Per-platform, inspector-set lists of network names for each ad type. The order of each list is
 * the fallback order AdNetworks uses when showing or checking ads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    [System.Serializable]

    public class AdPriority
    {
        [SerializeField]
        AdNetworkName[] banner;

        [SerializeField]
        AdNetworkName[] interstitial;

        [SerializeField]
        AdNetworkName[] rewardVideo;

        List<AdNetworkName> _allNetworkNames = new List<AdNetworkName>();

        /// <summary>
        /// Returns the array as stored, so callers see the inspector order. Types other than the
        /// three listed give null.
        /// </summary>
        public AdNetworkName[] GetNetworksByAdType(AdType type)
        {
            switch (type)
            {
                case AdType.Banner:
                    return banner;
                case AdType.Interstitial:
                    return interstitial;
                case AdType.RewardVideo:
                    return rewardVideo;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the combined list on the first call and caches it. A name listed under several
        /// types appears once per list. For example, banner [A] and interstitial [A, B] give [A, A,
        /// B].
        /// </summary>
        public List<AdNetworkName> GetAllNetworks()
        {
            if (_allNetworkNames == null || _allNetworkNames.Count <= 0)
            {
                _allNetworkNames.AddRange(banner);
                _allNetworkNames.AddRange(interstitial);
                _allNetworkNames.AddRange(rewardVideo);
            }

            return _allNetworkNames;
        }

        /// <summary>
        /// Scans all three lists completely. A name that appears more than once in a list just sets
        /// the same flag again.
        /// </summary>
        public void CheckNetworkAvailability(out bool isBannerNetworkAvailable,
                                            out bool isInterstitialNetworkAvailable,
                                            out bool isRewardNetworkAvailable,
                                            AdNetworkName networkName)
        {
            isBannerNetworkAvailable = false;
            isInterstitialNetworkAvailable = false;
            isRewardNetworkAvailable = false;

            for (int i = 0; i < banner.Length; i++)
            {
                if (banner[i] == networkName)
                {
                    isBannerNetworkAvailable = true;
                }
            }

            for (int i = 0; i < interstitial.Length; i++)
            {
                if (interstitial[i] == networkName)
                {
                    isInterstitialNetworkAvailable = true;
                }
            }

            for (int i = 0; i < rewardVideo.Length; i++)
            {
                if (rewardVideo[i] == networkName)
                {
                    isRewardNetworkAvailable = true;
                }
            }
        }

        /// <summary>
        /// Returns true when the name appears anywhere in that type's list.
        /// </summary>
        public bool IsNetworkAvailable(AdType type, AdNetworkName name)
        {
            AdNetworkName[] networksByAdType = GetNetworksByAdType(type);

            for (int i = 0; i < networksByAdType.Length; i++)
            {
                if (networksByAdType[i] == name)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

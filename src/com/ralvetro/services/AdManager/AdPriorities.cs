using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public sealed class AdPriorities : MonoBehaviour
    {
        [SerializeField]
        private AdPriority android;
        [SerializeField]
        private AdPriority ios;

        static List<AdNetworkName> _allNetworkNames = new List<AdNetworkName>();
        static bool _init = false;

        public AdNetworkName[] GetNetworkNamesByAdType(AdType type)
        {
            return GetAdPriority().GetNetworksByAdType(type);
        }

        public AdPriority GetAdPriority()
        {
#if UNITY_IOS
            return ios;
#else
            return android;
#endif
        }

        public List<AdNetworkName> GetAllAdNetworkNames()
        {
            return GetAdPriority().GetAllNetworks();
        }

        public bool IsNetworkNameAvailable(AdNetworkName adNetworkName)
        {
            List<AdNetworkName> networkNames = GetAllAdNetworkNames();

            for (int i = 0; i < networkNames.Count; i++)
            {
                if (networkNames[i].Equals(adNetworkName))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

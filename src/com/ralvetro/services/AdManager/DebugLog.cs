/*
 * Prefixed logging that prints only while AdManager's debug mode is on. Reading that flag requires
 * an AdManager in the scene. For example, Print(name, AdType.Banner, BANNER_SHOWN) logs "AdManager
 * : " followed by the network name, " Banner : " and "Banner Ad Shown.".
 */
using UnityEngine;

namespace com.ralvetro.services.AdManager
{
    public class DebugLog
    {
        private const string adsManager = "AdManager : ";
        public const string VIDEO_SHOWN             = "Video Ad Shown.";
        public const string VIDEO_NOT_AVAILABLE     = "Video Ad Not Available.";
        public const string BANNER_SHOWN            = "Banner Ad Shown.";
        public const string BANNER_NOT_AVAILABLE    = "Banner Ad Not Available.";
        public const string INTERSTITIAL_SHOWN      = "Interstitial Ad Shown.";
        public const string INTERSTITIAL_NOT_AVAILABLE = "Interstitial Ad Not Available.";
        public const string REVIVAL_ACCEPTED        = "Revival accepted.";
        public const string REVIVAL_ACCEPT_ACTION = "Revival accept action.";
        public const string REVIVAL_DENY_ACTION = "Revival deny action.";

        public static void Print(AdNetworkName adsNetworkName, AdType adType, string logMsg)
        {
            if (AdManager.debugMode)
            {
                Debug.Log(adsManager + adsNetworkName + " " + adType + " : " + logMsg);
            }
        }

        public static void Print(string logMsg)
        {
            if (AdManager.debugMode)
            {
                Debug.Log(adsManager + logMsg);
            }
        }
    }
}

/*
 * Contract for interstitials: an availability check, fetch, and show with a bool result.
 */
namespace com.ralvetro.services.AdManager
{
    public interface IInterstitialAd
    {
        bool IsAvailableInterstitial { get; }
        void FetchInterstitial();
        bool ShowInterstitial();
    }
}

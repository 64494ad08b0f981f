/*
 * Ad formats: banner, interstitial and reward video, with None meaning no ad.
 */
namespace com.ralvetro.services.AdManager
{
    public enum AdType
    {
        None,
        Banner,
        Interstitial,
        RewardVideo
    }
}

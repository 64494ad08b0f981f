/*
 * Contract for a banner ad: set it up, show it with a bool result, and hide it.
 */
namespace com.ralvetro.services.AdManager
{
    public interface IBannerAd
    {
        void InitializeBanner();
        bool ShowBanner();
        void HideBanner();
    }
}

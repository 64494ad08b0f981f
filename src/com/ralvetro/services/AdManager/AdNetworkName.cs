/*
 * Names the two ad networks, AdMob and Applovin.
 */
namespace com.ralvetro.services.AdManager
{
    public enum AdNetworkName
    {
        AdMob,
        Applovin
    }
}

/*
 * Ad formats with explicit numeric values, so reordering members keeps stored values meaning the
 * same.
 */
namespace Cyvatix.AdvertisingCore
{
    public enum AdsType
    {
        Banner = 0,
        Interstitial = 1,
        Video = 2
    }
}

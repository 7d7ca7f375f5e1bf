/*
 * Banner contract: show or hide by alias, with the outcome reported through BannerShowResult.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
    public interface IBanner
    {
        event EventHandler<ActionResultEventArgs> BannerShowResult;

        void ShowBanner(string alias);

        void HideBanner(string alias);
    }
}

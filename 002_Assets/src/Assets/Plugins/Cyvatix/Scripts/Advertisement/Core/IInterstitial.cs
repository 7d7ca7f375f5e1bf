/*
 * Interstitial ads by alias. Loading and showing are separate calls, each reporting through its
 * own result event.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
    public interface IInterstitial
    {
        event EventHandler<ActionResultEventArgs> InterstitialShowResult;

        event EventHandler<ActionResultEventArgs> InterstitialLoadResult;

        void LoadInterstitial(string alias);

        void ShowInterstitial(string alias);
    }
}

// Stand-in for the Google Mobile Ads Unity plug-in (namespace GoogleMobileAds.Api): only the members 002_Assets calls.
// Ads answer through their own events on the next frame: an empty ad unit id fails to load;
// a loaded interstitial can be shown once, and closes on the frame after it is shown; an interstitial object is
// single-use (as on iOS): once shown, it fails every later load and a new one must be made (Destroy releases it).
using System;
using AdsSdkStandIn;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize("Banner");
        public static readonly AdSize IABBanner = new AdSize("IABBanner");
        public static readonly AdSize Leaderboard = new AdSize("Leaderboard");
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        readonly string name;
        AdSize(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            /// <summary>
            /// This builder has no options and builds an empty request, which LoadAd ignores.
            /// </summary>
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize size;
        readonly AdPosition position;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Later.NextFrame(() =>
            {
                if (string.IsNullOrEmpty(adUnitId)) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Empty ad unit id." });
                else OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Show only writes to the log; the plug-in draws the banner on screen.
        /// </summary>
        public void Show() { Debug.Log("[AdMob] banner " + adUnitId + " (" + size + ") shown at " + position); }
        public void Hide() { Debug.Log("[AdMob] banner " + adUnitId + " hidden"); }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        bool used;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public bool IsLoaded() { return loaded; }

        public void LoadAd(AdRequest request)
        {
            Later.NextFrame(() =>
            {
                loaded = !used && !string.IsNullOrEmpty(adUnitId);
                if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
                else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = used ? "Will not send request because interstitial object has been used." : "Empty ad unit id." });
            });
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.LogWarning("[AdMob] interstitial " + adUnitId + " is not loaded");
                return;
            }
            loaded = false;
            used = true;
            Debug.Log("[AdMob] interstitial " + adUnitId + " shown");
            Later.NextFrame(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() { loaded = false; used = true; }
    }
}

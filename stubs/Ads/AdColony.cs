// Stand-in for the AdColony Unity SDK (namespace AdColony): only the members 002_Assets calls.
// Answers through the static Ads events on the next frame: Configure completes with one zone per non-empty
// zone id when the app id is given (none otherwise); a request for a configured zone gives an ad, any other fails
// (OnRequestInterstitialFailed, then OnRequestInterstitialFailedWithZone with the zone id);
// an ad can be shown once (then it is expired). Whether a zone is rewarded is set on the vendor's side, not in
// any argument, so each finished view raises OnRewardGranted (success, no name, amount 0) and then OnClosed;
// a view the user closes with the back key (Escape) on its frame raises only OnClosed.
using System;
using System.Collections.Generic;
using System.Linq;
using AdsSdkStandIn;
using UnityEngine;

namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationPortrait }

    public class AppOptions
    {
        public AdOrientationType AdOrientation { get; set; }
    }

    public class AdOptions
    {
        public bool ShowPrePopup { get; set; }
        public bool ShowPostPopup { get; set; }
    }

    public class Zone
    {
        internal readonly string id;
        internal Zone(string id) { this.id = id; }
    }

    public class InterstitialAd
    {
        internal readonly string zoneId;
        internal InterstitialAd(string zoneId) { this.zoneId = zoneId; }
        public string ZoneId { get { return zoneId; } }
        public bool Expired { get; internal set; }
    }

    public static class Ads
    {
        static readonly List<Zone> zones = new List<Zone>();

        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action OnRequestInterstitialFailed;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions appOptions, string[] zoneIds)
        {
            Later.NextFrame(() =>
            {
                zones.Clear();
                if (!string.IsNullOrEmpty(appId)) zones.AddRange(zoneIds.Where(id => !string.IsNullOrEmpty(id)).Select(id => new Zone(id)));
                OnConfigurationCompleted?.Invoke(new List<Zone>(zones));
            });
        }

        /// <summary>
        /// adOptions is ignored here, so the pre- and post-popups AdColony offers never appear.
        /// Configure likewise ignores appOptions.
        /// </summary>
        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            Later.NextFrame(() =>
            {
                if (zones.Any(zone => zone.id == zoneId)) OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId));
                else
                {
                    OnRequestInterstitialFailed?.Invoke();
                    OnRequestInterstitialFailedWithZone?.Invoke(zoneId);
                }
            });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired)
            {
                Debug.LogWarning("[AdColony] the ad is expired or missing");
                return;
            }
            ad.Expired = true;
            Debug.Log("[AdColony] video in zone " + ad.zoneId + " shown");
            Later.NextFrame(() =>
            {
                if (!Input.GetKeyDown(KeyCode.Escape)) OnRewardGranted?.Invoke(ad.zoneId, true, string.Empty, 0);
                OnClosed?.Invoke(ad);
            });
        }
    }
}

// Stand-in for the Chartboost Unity SDK (namespace ChartboostSDK): only the members 002_Assets calls.
// Answers through the static did* events on the next frame: CreateWithAppId initialises when the app id and
// signature are given (with no network it never answers); a location caches after initialisation when its name
// is not empty; a cached ad can be shown once, else the show is dismissed.
using System;
using System.Collections.Generic;
using AdsSdkStandIn;
using UnityEngine;

namespace ChartboostSDK
{
    /// <summary>
    /// This stub has only two errors. Chartboost's CBImpressionError has many more, network and
    /// internal ones among them.
    /// </summary>
    public enum CBImpressionError { NotInitialized, EmptyLocation }

    public sealed class CBLocation
    {
        static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();
        internal readonly string name;

        CBLocation(string name) { this.name = name; }

        /// One location object per name, so that locations compare with ==.
        public static CBLocation locationFromName(string name)
        {
            name = name ?? string.Empty;
            if (!locations.TryGetValue(name, out CBLocation location)) locations[name] = location = new CBLocation(name);
            return location;
        }

        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        static bool initialized;
        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;

        public static void CreateWithAppId(string appId, string appSignature)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;
            Later.NextFrame(() =>
            {
                initialized = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appSignature);
                didInitialize?.Invoke(initialized);
            });
        }

        public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location); }
        public static bool hasRewardedVideo(CBLocation location) { return rewardedVideos.Contains(location); }

        public static void cacheInterstitial(CBLocation location)
        {
            Later.NextFrame(() =>
            {
                CBImpressionError? error = Check(location);
                if (error != null) didFailToLoadInterstitial?.Invoke(location, error.Value);
                else { interstitials.Add(location); didCacheInterstitial?.Invoke(location); }
            });
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            Later.NextFrame(() =>
            {
                CBImpressionError? error = Check(location);
                if (error != null) didFailToLoadRewardedVideo?.Invoke(location, error.Value);
                else { rewardedVideos.Add(location); didCacheRewardedVideo?.Invoke(location); }
            });
        }

        public static void showInterstitial(CBLocation location)
        {
            bool shown = interstitials.Remove(location);
            if (shown) Debug.Log("[Chartboost] interstitial at " + location + " shown");
            Later.NextFrame(() =>
            {
                if (shown) didCloseInterstitial?.Invoke(location);
                else didDismissInterstitial?.Invoke(location);
            });
        }

        /// The reward amount is set on the vendor's side, not in any argument, so a completed view reports 0.
        public static void showRewardedVideo(CBLocation location)
        {
            bool shown = rewardedVideos.Remove(location);
            if (shown) Debug.Log("[Chartboost] rewarded video at " + location + " shown");
            Later.NextFrame(() =>
            {
                if (shown) didCompleteRewardedVideo?.Invoke(location, 0);
                else didDismissRewardedVideo?.Invoke(location);
            });
        }

        static CBImpressionError? Check(CBLocation location)
        {
            if (!initialized) return CBImpressionError.NotInitialized;
            if (location == null || location.name.Length == 0) return CBImpressionError.EmptyLocation;
            return null;
        }
    }
}

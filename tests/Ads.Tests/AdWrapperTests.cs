/*
 * Drives each ad wrapper through connect, load, show and hide calls against the simulated runtime
 * and checks the results it raises. The wrappers are built from settings assets whose private
 * fields are filled by reflection. Each result event is recorded as one line of text in the shared
 * results list, and each test compares the whole list in order, so a missing, extra or reordered
 * event fails it. Runtime.Run and Runtime.Step are called between steps so that results still
 * pending can arrive.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyvatix.AdColonyWrapper;
using Cyvatix.AdMobWrapper;
using Cyvatix.AdvertisingCore;
using Cyvatix.ChartboostWrapper;
using Cyvatix.UnityAdsWrapper;
using UnityEngine;
using Xunit;

// The Unity stand-in and the SDK stand-ins are static: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AdsTests
{
    public class AdWrapperTests
    {
        /// <summary>
        /// Holds the recorded event lines in the order they were raised. xUnit builds a new
        /// instance for each test, so each test starts with an empty list.
        /// </summary>
        readonly List<string> results = new List<string>();

        /// <summary>
        /// Returns a handler that writes the event name, then the alias for action results, then
        /// Success as bool text. Example: Record("banner") on an alias "menu" success gives "banner
        /// menu True", while a plain ResultEventArgs from "connect" gives "connect True".
        /// </summary>
        EventHandler<T> Record<T>(string name) where T : ResultEventArgs
        {
            return (sender, e) => results.Add(name + " " + (e is ActionResultEventArgs a ? a.Alias + " " : "") + e.Success);
        }

        /// <summary>
        /// Writes the alias text into the private m_value field, since the test sets it only by
        /// reflection.
        /// </summary>
        static AdsAlias Alias(AdsType type, string value) { return Set(new AdsAlias(type), "m_value", value); }

        /// <summary>
        /// Takes name and value pairs, for example ("m_alias", alias, "m_adUnitID", "banner-unit").
        /// It sets each non-public instance field found on the target's runtime type and returns
        /// the target, so the call can sit inside Add. A name not found makes GetField return null,
        /// and the SetValue call on it throws. An odd count of arguments runs past the array's end.
        /// </summary>
        static T Set<T>(T target, params object[] fieldsAndValues)
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
            return target;
        }

        [Fact]
        public void AdMob_ShowsBannerAndInterstitialByAlias_FailsOnUnknownAliasOrShowBeforeLoad()
        {
            var settings = ScriptableObject.CreateInstance<AdMobSettings>();
            settings.Banners.Add(Set(new AdMobSettings.Banner(), "m_alias", Alias(AdsType.Banner, "menu"), "m_adUnitID", "banner-unit"));
            settings.Interstitials.Add(Set(new AdMobSettings.Interstitial(), "m_alias", Alias(AdsType.Interstitial, "end"), "m_adUnitID", "end-unit"));
            var adMob = new AdMobWrapper(settings);
            adMob.BannerShowResult += Record<ActionResultEventArgs>("banner");
            adMob.InterstitialLoadResult += Record<ActionResultEventArgs>("load");
            adMob.InterstitialShowResult += Record<ActionResultEventArgs>("show");

            adMob.ShowBanner("shop");
            adMob.ShowInterstitial("end");
            adMob.ShowBanner("menu");
            adMob.LoadInterstitial("end");
            Runtime.Run(1f);
            adMob.HideBanner("menu");
            adMob.ShowBanner("menu");
            adMob.HideBanner("menu");   // hidden while it loads: it stays hidden
            adMob.ShowInterstitial("end");
            Runtime.Run(1f);
            adMob.ShowInterstitial("end");
            adMob.LoadInterstitial("end");
            Runtime.Run(1f);
            adMob.ShowInterstitial("end");
            Runtime.Run(1f);

            Assert.Equal(new[] { "banner shop False", "show end False", "banner menu True", "load end True", "show end True", "show end False",
                "load end True", "show end True" }, results);
        }

        [Fact]
        public void Chartboost_RefusesWithoutIdOrSignature_ConnectsLoadsAndShowsInterstitialAndVideos()
        {
            var settings = ScriptableObject.CreateInstance<ChartboostSettings>();
            // The constructor throws while the app id is missing, then again while only the
            // signature is missing.
            Assert.Throws<ArgumentNullException>(() => new ChartboostWrapper(settings));
            Set(settings, "m_appId", "app");
            Assert.Throws<ArgumentNullException>(() => new ChartboostWrapper(settings));
            Set(settings, "m_appSignature", "signature");
            settings.Interstitials.Add(Set(new Interstitial(), "m_alias", Alias(AdsType.Interstitial, "pause"), "m_location", "Pause"));
            settings.Videos.Add(Set(new Video(), "m_alias", Alias(AdsType.Video, "bonus"), "m_location", "Bonus", "m_rewarded", true));
            settings.Videos.Add(Set(new Video(), "m_alias", Alias(AdsType.Video, "break"), "m_location", "Break"));
            var chartboost = new ChartboostWrapper(settings);
            chartboost.ConnectResult += Record<ResultEventArgs>("connect");
            chartboost.InterstitialLoadResult += Record<ActionResultEventArgs>("load");
            chartboost.InterstitialShowResult += Record<ActionResultEventArgs>("show");
            chartboost.VideoLoadResult += Record<ActionResultEventArgs>("loadVideo");
            chartboost.VideoShowResult += Record<ActionResultEventArgs>("showVideo");

            chartboost.Connect();
            Runtime.Run(1f);
            chartboost.LoadInterstitial("pause");
            chartboost.LoadVideo("bonus");
            chartboost.LoadVideo("break");
            Runtime.Run(1f);
            chartboost.ShowInterstitial("pause");
            chartboost.ShowVideo("bonus");
            chartboost.ShowVideo("break");
            Runtime.Run(1f);
            // The rewarded "bonus" video was used by the previous show, so showing it again
            // without loading gives "showVideo bonus False".
            chartboost.ShowVideo("bonus");

            Assert.Equal(new[] { "connect True", "load pause True", "loadVideo bonus True", "loadVideo break True",
                "show pause True", "showVideo bonus True", "showVideo break True", "showVideo bonus False" }, results);
        }

        [Fact]
        public void Chartboost_ConnectTimeout_RaisesConnectResultWithResultArgsAndMessage()
        {
            var settings = ScriptableObject.CreateInstance<ChartboostSettings>();
            Set(settings, "m_appId", "app", "m_appSignature", "signature");
            var chartboost = new ChartboostWrapper(settings);
            var args = new List<ResultEventArgs>();
            chartboost.ConnectResult += (sender, e) => args.Add(e);

            // With no reachability the connect cannot finish, and running one second past
            // AdvertisingManager.TIMEOUT lets the timeout fire. The finally restores the static
            // reachability that the other tests rely on.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                chartboost.Connect();
                Runtime.Run(AdvertisingManager.TIMEOUT + 1);
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

            var result = Assert.Single(args);
            // Checks the exact type, so a derived ActionResultEventArgs would fail: the timeout
            // must be reported as a plain ResultEventArgs.
            Assert.Equal(typeof(ResultEventArgs), result.GetType());
            Assert.False(result.Success);
            Assert.Contains("timeouted", result.Message);
        }

        [Fact]
        public void AdColony_ConnectsLoadsAndShowsVideoByAlias()
        {
            var settings = ScriptableObject.CreateInstance<AdColonySettings>();
            Set(settings, "m_appID", "app");
            settings.Videos.Add(Set(new AdColonySettings.Video(), "m_alias", Alias(AdsType.Video, "reward"), "m_zoneId", "zone", "m_rewarded", true));
            settings.Videos.Add(Set(new AdColonySettings.Video(), "m_alias", Alias(AdsType.Video, "break"), "m_zoneId", "zone-break"));
            var adColony = new AdColonyWrapper(settings);
            adColony.ConnectResult += Record<ResultEventArgs>("connect");
            adColony.VideoLoadResult += Record<ActionResultEventArgs>("load");
            adColony.VideoShowResult += Record<ActionResultEventArgs>("show");

            // Showing before Connect records "show reward False" first.
            adColony.ShowVideo("reward");
            adColony.Connect();
            Runtime.Run(1f);
            adColony.LoadVideo("reward");
            adColony.LoadVideo("break");
            Runtime.Run(1f);
            adColony.ShowVideo("break");
            Runtime.Run(1f);
            adColony.ShowVideo("reward");
            Runtime.Run(1f);
            // The reward video was used by the show just before, so this show fails until
            // LoadVideo runs again.
            adColony.ShowVideo("reward");
            adColony.LoadVideo("reward");
            Runtime.Run(1f);
            adColony.ShowVideo("reward");
            Input.KeysDown.Add(KeyCode.Escape);   // closed before its end: no reward
            // The Escape key is held for exactly one frame and then cleared, so the later Run does
            // not see it again.
            Runtime.Step();
            Input.KeysDown.Clear();
            Runtime.Run(1f);

            Assert.Equal(new[] { "show reward False", "connect True", "load reward True", "load break True", "show break True", "show reward True",
                "show reward False", "load reward True", "show reward False" }, results);
        }

        [Fact]
        public void Initialisers_RemoveThemselves_UnityAdsSettingsFindsVideoByAlias()
        {
            var services = new GameObject("Services");
            services.AddComponent<AdMobInitialiser>();
            services.AddComponent<UnityAdsInitialiser>();
            // The comparison goes through Object's == operator, which treats a destroyed component
            // as null as well as a missing one, so the initialisers count as removed whichever
            // holds.
            Assert.True(services.GetComponent<AdMobInitialiser>() == null);
            Assert.True(services.GetComponent<UnityAdsInitialiser>() == null);

            var settings = ScriptableObject.CreateInstance<UnityAdsSettings>();
            settings.Videos.Add(Set(new UnityAdsSettings.Video(), "m_alias", Alias(AdsType.Video, "skip"), "m_zoneId", "video"));
            settings.Videos.Add(Set(new UnityAdsSettings.Video(), "m_alias", Alias(AdsType.Video, "reward"), "m_zoneId", "rewardedVideo"));
            // Picks the video whose alias matches "reward" out of two entries and expects the zone
            // id set for that one, not the first entry's "video".
            Assert.Equal("rewardedVideo", settings.Videos.Find(video => video.Alias == "reward").ZoneId);
        }
    }
}

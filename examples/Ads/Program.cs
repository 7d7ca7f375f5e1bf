// Example caller of the ad library (002_Assets): makes each wrapper with its settings, calls its public
// methods and prints the result events, running frames of the Unity stand-in while the coroutines work.
using System;
using System.Reflection;
using Cyvatix.AdColonyWrapper;
using Cyvatix.AdMobWrapper;
using Cyvatix.AdvertisingCore;
using Cyvatix.ChartboostWrapper;
using Cyvatix.UnityAdsWrapper;
using UnityEngine;

namespace AdsExample
{
    static class Program
    {
        /// <summary>
        /// Each Runtime.Run(1f) separates steps, so the results of one group of calls print before
        /// the next group starts.
        /// </summary>
        static void Main()
        {
            Console.WriteLine("== AdMob");
            var adMobSettings = ScriptableObject.CreateInstance<AdMobSettings>();
            // Set fills private fields from name and value pairs; the banner gets an alias, an ad
            // unit ID and a top layout, then joins the Banners list of the settings.
            adMobSettings.Banners.Add(Set(new AdMobSettings.Banner(), "m_alias", Alias(AdsType.Banner, "menu"), "m_adUnitID", "banner-unit", "m_layout", AdMobWrapper.BannerLayout.TOP));
            adMobSettings.Interstitials.Add(Set(new AdMobSettings.Interstitial(), "m_alias", Alias(AdsType.Interstitial, "level_end"), "m_adUnitID", "interstitial-unit"));
            var adMob = new AdMobWrapper(adMobSettings);
            // Handlers go on before any call, so results raised later are all printed.
            adMob.BannerShowResult += Print<ActionResultEventArgs>("AdMob BannerShowResult");
            adMob.InterstitialLoadResult += Print<ActionResultEventArgs>("AdMob InterstitialLoadResult");
            adMob.InterstitialShowResult += Print<ActionResultEventArgs>("AdMob InterstitialShowResult");
            adMob.ShowBanner("menu");
            // The handler prints whatever result the wrapper reports for an alias that no banner
            // has.
            adMob.ShowBanner("shop");                // mistake: no banner has this alias
            Runtime.Run(1f);
            adMob.HideBanner("menu");
            // Show, load, then show again after a pass, so the two show results can be compared.
            adMob.ShowInterstitial("level_end");     // mistake: shown before it is loaded
            adMob.LoadInterstitial("level_end");
            Runtime.Run(1f);
            adMob.ShowInterstitial("level_end");
            Runtime.Run(1f);

            Console.WriteLine("== Chartboost");
            var chartboostSettings = ScriptableObject.CreateInstance<ChartboostSettings>();
            Set(chartboostSettings, "m_appId", "example-app");
            // Only the app ID is set here; the ArgumentException is caught and printed, and the
            // same asset then gets its signature for the later construction.
            try { new ChartboostWrapper(chartboostSettings); }   // mistake: no app signature
            catch (ArgumentException ex) { Console.WriteLine("Chartboost refused: " + ex.Message); }
            Set(chartboostSettings, "m_appSignature", "example-signature");
            chartboostSettings.Interstitials.Add(Set(new Interstitial(), "m_alias", Alias(AdsType.Interstitial, "pause"), "m_location", "Pause"));
            // "bonus" is rewarded and "break" keeps the default false, so both kinds are loaded
            // and shown.
            chartboostSettings.Videos.Add(Set(new Video(), "m_alias", Alias(AdsType.Video, "bonus"), "m_location", "Bonus", "m_rewarded", true));
            chartboostSettings.Videos.Add(Set(new Video(), "m_alias", Alias(AdsType.Video, "break"), "m_location", "Break"));
            var chartboost = new ChartboostWrapper(chartboostSettings);
            chartboost.ConnectResult += Print<ResultEventArgs>("Chartboost ConnectResult");
            chartboost.InterstitialLoadResult += Print<ActionResultEventArgs>("Chartboost InterstitialLoadResult");
            chartboost.InterstitialShowResult += Print<ActionResultEventArgs>("Chartboost InterstitialShowResult");
            chartboost.VideoLoadResult += Print<ActionResultEventArgs>("Chartboost VideoLoadResult");
            chartboost.VideoShowResult += Print<ActionResultEventArgs>("Chartboost VideoShowResult");
            // Connect comes first, with a pass before any load.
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

            Console.WriteLine("== AdColony");
            var adColonySettings = ScriptableObject.CreateInstance<AdColonySettings>();
            Set(adColonySettings, "m_appID", "example-app");
            // AdColony videos name a zone ID instead of a location.
            adColonySettings.Videos.Add(Set(new AdColonySettings.Video(), "m_alias", Alias(AdsType.Video, "reward"), "m_zoneId", "zone-reward", "m_rewarded", true));
            var adColony = new AdColonyWrapper(adColonySettings);
            adColony.ConnectResult += Print<ResultEventArgs>("AdColony ConnectResult");
            adColony.VideoLoadResult += Print<ActionResultEventArgs>("AdColony VideoLoadResult");
            adColony.VideoShowResult += Print<ActionResultEventArgs>("AdColony VideoShowResult");
            adColony.Connect();
            Runtime.Run(1f);
            adColony.LoadVideo("reward");
            Runtime.Run(1f);
            adColony.ShowVideo("reward");
            Runtime.Run(1f);

            Console.WriteLine("== Initialisers and Unity Ads settings");
            var services = new GameObject("Services");
            services.AddComponent<AdMobInitialiser>();
            services.AddComponent<UnityAdsInitialiser>();
            // Prints true if either initialiser is still on the object after being added.
            Console.WriteLine("initialisers left on Services: " + (services.GetComponent<AdMobInitialiser>() != null || services.GetComponent<UnityAdsInitialiser>() != null));
            var unityAdsSettings = ScriptableObject.CreateInstance<UnityAdsSettings>();
            unityAdsSettings.Videos.Add(Set(new UnityAdsSettings.Video(), "m_alias", Alias(AdsType.Video, "rewardedVideo"), "m_zoneId", "rewardedVideoZone"));
            // Find returns null when no alias matches, and ZoneId on null would throw; here the
            // alias was just added.
            Console.WriteLine("Unity Ads zone of 'rewardedVideo': " + unityAdsSettings.Videos.Find(video => video.Alias == "rewardedVideo").ZoneId);
        }

        static EventHandler<T> Print<T>(string name) where T : ResultEventArgs
        {
            // Example line: "AdMob InterstitialLoadResult: success alias=level_end"; the alias
            // appears only for ActionResultEventArgs and the message only when not empty.
            return (sender, e) => Console.WriteLine(name + ": " + (e.Success ? "success" : "failure")
                + (e is ActionResultEventArgs a ? " alias=" + a.Alias : "") + (string.IsNullOrEmpty(e.Message) ? "" : " message=" + e.Message));
        }

        static AdsAlias Alias(AdsType type, string value)
        {
            // Builds an alias of the given type and writes its private m_value.
            return Set(new AdsAlias(type), "m_value", value);
        }

        // The settings keep their values in private serialized fields (set in Unity's inspector); set them by name.
        static T Set<T>(T target, params object[] fieldsAndValues)
        {
            // Reads pairs of field name and value; fields are looked up among non-public instance
            // fields of the runtime type, so private fields of a base class are not found. An
            // unknown name makes GetField return null and SetValue throw, and an odd count runs
            // past the array.
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
            // Returns the target so calls can be nested or passed straight to Add.
            return target;
        }
    }
}

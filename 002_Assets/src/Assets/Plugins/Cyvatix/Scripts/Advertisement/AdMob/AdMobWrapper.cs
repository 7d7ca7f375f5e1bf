/*
 * Shows and hides AdMob banners and loads and shows interstitials by alias, reporting results
 * through events rather than return values. Each public call only enqueues a coroutine on one
 * CoroutineQueue. The routines look up, or lazily create and cache, one nested wrapper per alias
 * from AdMobSettings. Each nested wrapper owns one SDK ad object, attaches its handlers before
 * requesting an ad and detaches them in whichever callback answers, so one request gives one
 * result. Interstitials must be loaded before they can be shown, and they must be loaded again
 * after each close.
 */
using GoogleMobileAds.Api;
using Cyvatix.AdvertisingCore;
using Cyvatix.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvatix.Tools;
using UnityEngine;

namespace Cyvatix.AdMobWrapper
{
    /// <summary>
    /// Библиотека для работы с AdMob.
    /// </summary>
    public class AdMobWrapper : IBanner, IInterstitial
    {
        #region Enums

        public enum BannerSize
        {
            BANNER = 0,
            IAB_BANNER = 1,
            LEADERBOARD = 2,
            MEDIUM_RECTANGLE = 3,
            SMART_BANNER = 4
        }

        public enum BannerLayout
        {
            TOP = 0,
            BOTTOM = 1
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with true when a banner is shown or is already showing. Raised with false for a
        /// null alias, missing settings, or a load failure, which carries the SDK's message.
        /// </summary>
        public event EventHandler<ActionResultEventArgs> BannerShowResult;

        public event EventHandler<ActionResultEventArgs> InterstitialShowResult;

        /// <summary>
        /// Raised with true when an ad loads or is already loaded, and with false for a null alias,
        /// missing settings or a load failure.
        /// </summary>
        public event EventHandler<ActionResultEventArgs> InterstitialLoadResult;

        public event EventHandler<ActionResultEventArgs> VideoShowResult;

        public event EventHandler<ActionResultEventArgs> VideoLoadResult;

        #endregion

        #region Fields

        private AdMobSettings _settings;
        private bool _connected;
        /// <summary>
        /// Every public method passes its work through this queue instead of running it directly.
        /// </summary>
        private CoroutineQueue m_coroutineQueue = new CoroutineQueue();
        /// <summary>
        /// Created on the first ShowBanner for an alias and kept, so later shows and hides reuse
        /// the same BannerView.
        /// </summary>
        private Dictionary<string, BannerWrapper> m_bannerWrappers = new Dictionary<string, BannerWrapper>();
        /// <summary>
        /// Created on the first LoadInterstitial for an alias; ShowInterstitial fails for aliases
        /// that have no entry here.
        /// </summary>
        private Dictionary<string, InterstitialWrapper> m_interstitialWrappers = new Dictionary<string, InterstitialWrapper>();
       
        #endregion

        #region Constructors

        /// <summary>
        /// Инициализация библиотеки для работы с AdMob.
        /// </summary>
        public AdMobWrapper(AdMobSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings), $"Параметр '{nameof(settings)}' равен 'null'.");
            }
            Settings = settings;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Настройки.
        /// </summary> 
        public AdMobSettings Settings { get; private set; }

        private Dictionary<string, BannerWrapper> BannerWrappers => m_bannerWrappers;

        private Dictionary<string, InterstitialWrapper> InterstitialWrappers => m_interstitialWrappers;

        #endregion

        #region Methods

        /// <summary>
        /// Показать баннер.
        /// </summary>
        /// <param name="alias">Псевдоним.</param>
        public void ShowBanner(string alias)
        {
            // Returns before any work runs; the outcome arrives later through BannerShowResult.
            m_coroutineQueue.Enqueue(ShowBannerRoutine(alias));
        }

        /// <summary>
        /// Скрыть баннер.
        /// </summary>
        /// <param name="alias">Псевдоним.</param>
        public void HideBanner(string alias)
        {
            // No event is raised on any path of hiding.
            m_coroutineQueue.Enqueue(HideBannerRoutine(alias));
        }

        /// <summary>
        /// Загрузить межстраничную рекламу.
        /// </summary>
        /// <param name="alias">Псевдоним.</param>
        public void LoadInterstitial(string alias)
        {
            m_coroutineQueue.Enqueue(LoadInterstitialRoutine(alias));
        }

        /// <summary>
        /// Показать межстраничную рекламу.
        /// </summary>
        /// <param name="alias">Псевдоним.</param>
        public void ShowInterstitial(string alias)
        {
            m_coroutineQueue.Enqueue(ShowInterstitialRoutine(alias));
        }

        IEnumerator ShowBannerRoutine(string alias)
        {
            // Only null is rejected; an empty alias goes on to the settings search and fails there
            // unless an entry has an empty alias.
            if (alias == null)
            {
                Debug.LogError($"Параметр '{nameof(alias)}' равен 'null'.");
                BannerShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                yield break;
            }
            // Settings are searched only when no wrapper is cached. A missing entry fails without
            // caching anything, so a later call searches again.
            if (BannerWrappers.ContainsKey(alias) == false)
            {
                var bannerSettings = Settings.Banners.Find(banner => banner.Alias == alias);
                if (bannerSettings == null)
                {
                    Debug.LogWarning($"Настройки баннера с псевдонимом '{alias}' не найдены.");
                    BannerShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                    yield break;
                }
                var bannerWrapper = new BannerWrapper(this, bannerSettings);
                BannerWrappers.Add(alias, bannerWrapper);
            }
            BannerWrappers[alias].Show();
        }

        IEnumerator HideBannerRoutine(string alias)
        {
            // A null alias is only logged, and an alias that was never shown is ignored without
            // any message.
            if (alias == null)
            {
                Debug.LogError($"Параметр '{nameof(alias)}' равен 'null'.");
                yield break;
            }
            if (BannerWrappers.ContainsKey(alias) == true)
            {
                BannerWrappers[alias].Hide();
            }
        }

        IEnumerator LoadInterstitialRoutine(string alias)
        {
            if (alias == null)
            {
                Debug.LogError($"Параметр '{nameof(alias)}' равен 'null'.");
                InterstitialLoadResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                yield break;
            }
            // The same lazy creation as for banners. A cached wrapper whose ad is already loaded
            // reports success without a new request.
            if (InterstitialWrappers.ContainsKey(alias) == false)
            {
                var interstitiaSettings = Settings.Interstitials.Find(interstitial => interstitial.Alias == alias);
                if (interstitiaSettings == null)
                {
                    Debug.LogWarning($"Настройки полноэкранной рекламы с псевдонимом '{alias}' не найдены.");
                    InterstitialLoadResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                    yield break;
                }
                var interstitialWrapper = new InterstitialWrapper(this, interstitiaSettings);
                InterstitialWrappers.Add(alias, interstitialWrapper);
            }
            InterstitialWrappers[alias].Load();
        }

        IEnumerator ShowInterstitialRoutine(string alias)
        {
            if (alias == null)
            {
                Debug.LogError($"Параметр '{nameof(alias)}' равен 'null'.");
                InterstitialShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                yield break;
            }
            // Only the existence of a wrapper is checked here; the wrapper itself checks whether
            // an ad is loaded.
            if (InterstitialWrappers.ContainsKey(alias) == false)
            {
                Debug.LogWarning($"Полноэкранная реклама с псевдонимом '{alias}' не загружена.");
                InterstitialShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                yield break;
            }
            InterstitialWrappers[alias].Show();
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Owns one BannerView, built in the constructor from the configured unit id, size and
        /// position and reused for every show and hide of the alias.
        /// </summary>
        private class BannerWrapper
        {
            #region Fields

            private AdMobWrapper m_parent;
            /// <summary>
            /// True from a successful load until the next Hide; it lets Show skip requesting again
            /// for a banner already on screen.
            /// </summary>
            private bool m_isShowed;
            private AdMobSettings.Banner m_settings;
            private BannerView m_banner;

            #endregion

            #region Constructors

            public BannerWrapper(AdMobWrapper parent, AdMobSettings.Banner bannerSettings)
            {
                m_parent = parent;
                m_settings = bannerSettings;
                var size = ConvertBannerSize(m_settings.Size);
                var position = ConvertBannerPosition(m_settings.Layout);

                m_banner = new BannerView(m_settings.AdUnitID, size, position);
            }

            #endregion

            #region Methods

            public void Show()
            {
                // Already showing: success is reported again without a new request.
                if (m_isShowed == true)
                {
                    m_parent.BannerShowResult?.SafeInvoke(m_parent, new ActionResultEventArgs(true, m_settings.Alias, string.Empty));
                    return;
                }
                // Handlers are attached before LoadAd and removed by whichever callback fires, so
                // each request gives exactly one result.
                m_banner.OnAdLoaded += new EventHandler<EventArgs>(OnAdLoaded);
                m_banner.OnAdFailedToLoad += new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                var request = new AdRequest.Builder().Build();
                m_banner.LoadAd(request);
            }

            public void Hide()
            {
                // Handlers are removed even when the banner is not shown yet, so a load still
                // pending at this point neither shows the banner nor reports.
                m_banner.OnAdLoaded -= new EventHandler<EventArgs>(OnAdLoaded);
                m_banner.OnAdFailedToLoad -= new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                if (m_isShowed == false)
                {
                    return;
                }
                m_banner.Hide();
                m_isShowed = false;
            }

            private void OnAdLoaded(object sender, EventArgs args)
            {
                m_banner.OnAdLoaded -= new EventHandler<EventArgs>(OnAdLoaded);
                m_banner.OnAdFailedToLoad -= new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                // The banner is shown only after its ad has loaded, and the flag is set so that
                // Hide will act.
                m_banner.Show();
                m_isShowed = true;
                m_parent.BannerShowResult?.SafeInvoke(m_parent, new ActionResultEventArgs(true, m_settings.Alias, string.Empty));
            }

            private void OnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
            {
                m_banner.OnAdLoaded -= new EventHandler<EventArgs>(OnAdLoaded);
                m_banner.OnAdFailedToLoad -= new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                m_isShowed = false;
                // The SDK's failure message is passed on as the event's message.
                m_parent.BannerShowResult?.SafeInvoke(m_parent, new ActionResultEventArgs(false, m_settings.Alias, args.Message));
            }

            /// <summary>
            /// Maps the settings enum to SDK sizes; for example, LEADERBOARD gives
            /// AdSize.Leaderboard. A value outside the enum falls back to SmartBanner.
            /// </summary>
            private AdSize ConvertBannerSize(BannerSize size)
            {
                switch (m_settings.Size)
                {
                    case BannerSize.BANNER:
                        return AdSize.Banner;
                    case BannerSize.IAB_BANNER:
                        return AdSize.IABBanner;
                    case BannerSize.LEADERBOARD:
                        return AdSize.Leaderboard;
                    case BannerSize.MEDIUM_RECTANGLE:
                        return AdSize.MediumRectangle;
                    case BannerSize.SMART_BANNER:
                        return AdSize.SmartBanner;
                    default:
                        return AdSize.SmartBanner;
                }
            }

            /// <summary>
            /// TOP maps to the top position; BOTTOM and any value outside the enum map to the
            /// bottom.
            /// </summary>
            private AdPosition ConvertBannerPosition(BannerLayout position)
            {
                switch (m_settings.Layout)
                {
                    case BannerLayout.BOTTOM:
                        return AdPosition.Bottom;
                    case BannerLayout.TOP:
                        return AdPosition.Top;
                    default:
                        return AdPosition.Bottom;
                }
            }

            #endregion
        }

        /// <summary>
        /// Holds one InterstitialAd for the alias. After each close it destroys the ad and creates
        /// a new one that is not loaded, so each show needs a fresh load first.
        /// </summary>
        private class InterstitialWrapper
        {
            #region Fields

            private AdMobWrapper m_parent;
            private AdMobSettings.Interstitial m_settings;
            private InterstitialAd m_interstitial;

            #endregion

            #region Constructors

            public InterstitialWrapper(AdMobWrapper parent, AdMobSettings.Interstitial interstitialSettings)
            {
                m_parent = parent;
                m_settings = interstitialSettings;
                m_interstitial = new InterstitialAd(m_settings.AdUnitID);
            }

            #endregion

            #region Methods

            bool IsLoaded()
            {
                return m_interstitial.IsLoaded();
            }

            public void Load()
            {
                // An ad that is already loaded is reported as loaded without a new request.
                if (IsLoaded() == true)
                {
                    m_parent.InterstitialLoadResult?.SafeInvoke(m_parent, new ActionResultEventArgs(true, m_settings.Alias, string.Empty));
                    return;
                }
                m_interstitial.OnAdFailedToLoad += new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                m_interstitial.OnAdLoaded += new EventHandler<EventArgs>(OnAdLoaded);
                var request = new AdRequest.Builder().Build();
                m_interstitial.LoadAd(request);
            }

            public void Show()
            {
                // Fails when no ad is loaded, which includes the time right after a previous show,
                // because OnAdClosed replaces the ad.
                if (IsLoaded() == false)
                {
                    Debug.LogWarning($"Полноэкранная реклама с псевдонимом '{m_settings.Alias}' не загружена.");
                    m_parent.InterstitialShowResult?.SafeInvoke(m_parent, new ActionResultEventArgs(false, m_settings.Alias, string.Empty));
                    return;
                }
                // The close handler is attached just before showing; closing is the only show
                // outcome reported as success.
                m_interstitial.OnAdClosed += new EventHandler<EventArgs>(OnAdClosed);
                m_interstitial.Show();
            }

            void OnAdClosed(object sender, EventArgs e)
            {
                m_interstitial.OnAdClosed -= new EventHandler<EventArgs>(OnAdClosed);
                // The old ad is destroyed and a new one is built, so IsLoaded is false until
                // LoadInterstitial is called again. The new object gets load handlers only when
                // Load runs.
                m_interstitial.Destroy();
                m_interstitial = new InterstitialAd(m_settings.AdUnitID);
                m_parent.InterstitialShowResult?.SafeInvoke(m_parent, new ActionResultEventArgs(true, m_settings.Alias, string.Empty));
            }

            void OnAdLoaded(object sender, EventArgs e)
            {
                // Both handlers are removed so that the next Load attaches them again without
                // duplicates.
                m_interstitial.OnAdFailedToLoad -= new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                m_interstitial.OnAdLoaded -= new EventHandler<EventArgs>(OnAdLoaded);
                m_parent.InterstitialLoadResult?.SafeInvoke(m_parent, new ActionResultEventArgs(true, m_settings.Alias, string.Empty));
            }

            void OnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
            {
                m_interstitial.OnAdFailedToLoad -= new EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs>(OnAdFailedToLoad);
                m_interstitial.OnAdLoaded -= new EventHandler<EventArgs>(OnAdLoaded);
                m_parent.InterstitialLoadResult?.SafeInvoke(m_parent, new ActionResultEventArgs(false, m_settings.Alias, string.Empty));
            }

            #endregion
        }

        #endregion
    }
}

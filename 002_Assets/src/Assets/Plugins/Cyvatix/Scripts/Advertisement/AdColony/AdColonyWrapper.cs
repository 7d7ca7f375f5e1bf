/*
 * Connects to AdColony, then loads and shows its interstitial video ads by alias. Results come
 * back through the ConnectResult, VideoLoadResult and VideoShowResult events, not through return
 * values. Connect has to succeed first: it configures the SDK with the zone of each configured
 * video and sets the flag that LoadVideo and ShowVideo check. LoadVideo creates one nested wrapper
 * per alias on first use and caches it, so ShowVideo works only for an alias that has gone through
 * LoadVideo. Each wrapper subscribes to the SDK's shared static events, ignores other zones, and
 * unsubscribes once its answer arrives; coroutines that count seconds report failure if no answer
 * comes in time.
 */
using AdColony;
using Cyvatix.Core;
using Cyvatix.AdvertisingCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyvatix.Tools;
using UnityEngine;

namespace Cyvatix.AdColonyWrapper
{
    /// <summary>Библиотека для работы с AdColony.</summary>
    public class AdColonyWrapper : IConnection, IVideo
    {
        #region Events

        /// <summary>
        /// Raised with true when configuration returns at least one zone or when already connected.
        /// Raised with false when the network is unreachable, when no zones come back, or on
        /// timeout, which carries the message "Timeout.".
        /// </summary>
        public event EventHandler<ResultEventArgs> ConnectResult;
        /// <summary>
        /// Raised with the alias; for rewarded zones the reward callback usually decides the
        /// result, for plain zones the close callback does.
        /// </summary>
        public event EventHandler<ActionResultEventArgs> VideoShowResult;
        public event EventHandler<ActionResultEventArgs> VideoLoadResult;

        #endregion

        #region Fields

        /// <summary>
        /// Supplies the app id and the video entries, which are searched by alias and mapped to
        /// zone ids.
        /// </summary>
        private AdColonySettings m_settings;
        private CoroutineQueue _coroutineQueue = new CoroutineQueue();
        /// <summary>
        /// One wrapper per alias, added on the first successful settings lookup in LoadVideo and
        /// never removed, so its received ad is kept across calls.
        /// </summary>
        private Dictionary<string, VideoWrapper> m_videoWrappers = new Dictionary<string, VideoWrapper>();
        /// <summary>
        /// Set by the configuration callback; Timer polls it each second and raises nothing once it
        /// is true. It is reset at the start of each connection attempt.
        /// </summary>
        private bool _connectResponse;
        /// <summary>
        /// Set true only by a configuration that returned zones; it gates LoadVideo and ShowVideo
        /// and makes a repeated Connect report success at once.
        /// </summary>
        private bool m_isConnected;

        #endregion

        #region Constructors

        /// <summary>Инициализация библиотеки для работы с AdColony.</summary>
        /// <param name="settings">Настройки.</param>
        public AdColonyWrapper(AdColonySettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings), $"Параметр '{nameof(settings)}' равен 'null'.");
            }
            m_settings = settings;
        }

        #endregion

        #region Methods

        /// <summary>Подключиться к сервису.</summary>
        public void Connect()
        {
            // Already connected: success is reported again and the SDK is not reconfigured.
            if (m_isConnected)
            {
                Debug.LogWarning("Подключение уже было выполнено.");
                ConnectResult.SafeInvoke(this, new ResultEventArgs(true, string.Empty));
                return;
            }
            // Checked before touching the SDK, so an offline device fails at once without waiting
            // for the timeout.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.LogError("Сеть не доступна.");
                ConnectResult.SafeInvoke(this, new ResultEventArgs(false, string.Empty));
                return;
            }
            // Reset so that a response from an earlier attempt does not stop this attempt's timer.
            _connectResponse = false;
            // The zone id of each configured video is passed to the SDK, so the configuration
            // covers all zones the wrappers will later request.
            var zoneArray = m_settings.Videos.Select(video => video.ZoneId).ToArray();
            var appOptions = new AppOptions();
            appOptions.AdOrientation = AdOrientationType.AdColonyOrientationPortrait;
            // Declared as null first so the lambda can refer to itself to unsubscribe; C# does not
            // allow a local to be used in its own initializer.
            Action<List<Zone>> onConfigurationCompleted = null;
            onConfigurationCompleted = (zones_) =>
            {
                // Unsubscribing first makes the handler one-shot, so later configuration events on
                // the shared static event do not run it again.
                Ads.OnConfigurationCompleted -= onConfigurationCompleted;
                _connectResponse = true;
                // A null or empty zone list counts as failure; for example, 0 zones leaves
                // m_isConnected false and reports false.
                if (zones_ == null || zones_.Count <= 0)
                {
                    m_isConnected = false;
                    ConnectResult?.SafeInvoke(this, new ResultEventArgs(false, string.Empty));
                    return;
                }
                m_isConnected = true;
                ConnectResult?.SafeInvoke(this, new ResultEventArgs(true, string.Empty));
            };
            Ads.OnConfigurationCompleted += onConfigurationCompleted;
            // The timer polls _connectResponse once a second for up to AdvertisingManager.TIMEOUT
            // seconds. If the callback has not fired by then, the timer detaches the handler and
            // reports a timeout, and m_isConnected stays false.
            _coroutineQueue.Enqueue(Timer(AdvertisingManager.TIMEOUT, () =>
            {
                Ads.OnConfigurationCompleted -= onConfigurationCompleted;
                ConnectResult?.SafeInvoke(this, new ResultEventArgs(false, "Timeout."));
            }));
            // Called last, after the handler and timer are in place, so an immediate configuration
            // callback is not missed.
            Ads.Configure(m_settings.AppID, appOptions, zoneArray);
        }

        /// <summary>Загрузить видео.</summary>
        /// <param name="alias">Псевдоним</param>
        public void LoadVideo(string alias)
        {
            // Null and empty aliases both fail here, with a false VideoLoadResult.
            if (string.IsNullOrEmpty(alias))
            {
                Debug.LogError($"Параметр '{nameof(alias)}' равен 'null'.");
                VideoLoadResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                return;
            }
            if (m_isConnected == false)
            {
                Debug.LogError("Подключение не было выполнено.");
                VideoLoadResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                return;
            }
            // Settings are searched only when no wrapper is cached. An alias with no entry fails
            // without creating a wrapper, so the next call searches again.
            if (m_videoWrappers.ContainsKey(alias) == false)
            {
                var videoSettings = m_settings.Videos.Find(video => video.Alias == alias);
                if (videoSettings == null)
                {
                    Debug.LogWarning($"Настройки видео рекламы с псевдонимом '{alias}' не найдены.");
                    VideoLoadResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                    return;
                }
                var videoWrapper = new VideoWrapper(this, videoSettings);
                m_videoWrappers.Add(alias, videoWrapper);
            }
            // A cached wrapper sends a new request on every call, even if it already holds an ad.
            m_videoWrappers[alias].Load();
        }

        /// <summary>Показать видео.</summary>
        /// <param name="alias">Псевдоним</param>
        public void ShowVideo(string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                Debug.LogError($"Параметр '{nameof(alias)}' равен 'null'.");
                VideoShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                return;
            }
            if (m_isConnected == false)
            {
                Debug.LogError("Подключение не было выполнено.");
                VideoShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                return;
            }
            // A wrapper exists once LoadVideo has found settings for the alias, even if that load
            // failed; Show then checks whether the ad is actually usable.
            if (m_videoWrappers.ContainsKey(alias) == false)
            {
                Debug.LogWarning($"Полноэкранная реклама с псевдонимом '{alias}' не загружена.");
                VideoShowResult?.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));
                return;
            }
            m_videoWrappers[alias].Show();
        }

        /// <summary>
        /// Waits in one-second steps, so a delay of 3 allows at most 3 checks, about 3 seconds. It
        /// exits early once _connectResponse is true and calls timeoutAction only if the flag never
        /// became true.
        /// </summary>
        private IEnumerator Timer(int delay, Action timeoutAction)
        {
            var timeCounter = 0;
            while (timeCounter < delay && _connectResponse == false)
            {
                timeCounter++;
                yield return new WaitForSeconds(1);
            }
            if (_connectResponse == false)
            {
                timeoutAction();
            }
        }

        #endregion

        /// <summary>
        /// Loads and shows the ad of one zone and reports through the parent's events. The SDK
        /// events are static and shared by every wrapper, which is why each handler first compares
        /// zone ids.
        /// </summary>
        private class VideoWrapper
        {
            #region Fields

            private AdColonyWrapper _parent;
            private AdColonySettings.Video _settings;
            /// <summary>
            /// Runs this wrapper's load-timeout coroutine.
            /// </summary>
            private CoroutineQueue _coroutineQueue = new CoroutineQueue();
            /// <summary>
            /// The last ad received for this zone; a failed request sets it back to null.
            /// </summary>
            private AdColony.InterstitialAd _ad;
            /// <summary>
            /// Set by either request callback; LoadingTimer polls it to decide whether to report a
            /// timeout.
            /// </summary>
            private bool _isResponsed;

            #endregion

            #region Constructors

            public VideoWrapper(AdColonyWrapper parent, AdColonySettings.Video settings)
            {
                _parent = parent;
                _settings = settings;
            }

            #endregion

            #region Properties

            /// <summary>
            /// An ad counts as loaded only while it exists and the SDK has not marked it expired,
            /// so a kept ad can stop being usable between calls.
            /// </summary>
            public bool IsLoaded => _ad != null && _ad.Expired == false;

            #endregion

            #region Methods

            public void Load()
            {
                // The handlers are built from method groups. Removing them later with new
                // delegates works because delegate equality compares target and method.
                Ads.OnRequestInterstitial += new Action<AdColony.InterstitialAd>(OnRequestInterstitial);
                Ads.OnRequestInterstitialFailedWithZone += new Action<string>(OnRequestInterstitialFailed);
                _coroutineQueue.Enqueue(LoadingTimer(AdvertisingManager.TIMEOUT, () =>
                {
                    Ads.OnRequestInterstitial -= new Action<AdColony.InterstitialAd>(OnRequestInterstitial);
                    Ads.OnRequestInterstitialFailedWithZone -= new Action<string>(OnRequestInterstitialFailed);
                    _parent.VideoLoadResult?.SafeInvoke(_parent, new ActionResultEventArgs(false, _settings.Alias, string.Empty));
                    Debug.LogWarning($"Истекло время ожидания загрузки видео рекламы с псевдонимом '{_settings.Alias}'.");
                }));
                // Reset before the request so that only an answer after this point counts as a
                // response.
                _isResponsed = false;
                var adOptions = new AdOptions() { ShowPrePopup = false, ShowPostPopup = false };
                AdColony.Ads.RequestInterstitialAd(_settings.ZoneId, adOptions);
            }

            private void OnRequestInterstitialFailed(string zoneId)
            {
                // Failures for other zones belong to other wrappers and are ignored.
                if (zoneId != _settings.ZoneId)
                {
                    return;
                }
                // Clearing the ad makes IsLoaded false, so Show fails until a later load succeeds.
                _ad = null;
                _isResponsed = true;
                Ads.OnRequestInterstitial -= new Action<AdColony.InterstitialAd>(OnRequestInterstitial);
                Ads.OnRequestInterstitialFailedWithZone -= new Action<string>(OnRequestInterstitialFailed);
                _parent.VideoLoadResult?.SafeInvoke(_parent, new ActionResultEventArgs(false, _settings.Alias, string.Empty));
            }

            private void OnRequestInterstitial(InterstitialAd ad)
            {
                if (ad.ZoneId != _settings.ZoneId)
                {
                    return;
                }
                _ad = ad;
                _isResponsed = true;
                Ads.OnRequestInterstitial -= new Action<AdColony.InterstitialAd>(OnRequestInterstitial);
                Ads.OnRequestInterstitialFailedWithZone -= new Action<string>(OnRequestInterstitialFailed);
                _parent.VideoLoadResult?.SafeInvoke(_parent, new ActionResultEventArgs(true, _settings.Alias, string.Empty));
            }

            public void Show()
            {
                if (IsLoaded == false)
                {
                    Debug.LogWarning($"Видео реклама с псевдонимом '{_settings.Alias}' не загружена.");
                    _parent.VideoShowResult?.SafeInvoke(_parent, new ActionResultEventArgs(false, _settings.Alias, string.Empty));
                    return;
                }
                // Rewarded zones also listen for the reward callback, whose success flag then
                // becomes the reported result.
                if (_settings.Rewarded == true)
                {
                    Ads.OnRewardGranted += new Action<string, bool, string, int>(OnRewardGranted);
                }
                Ads.OnClosed += new Action<InterstitialAd>(OnClosed);
                Ads.ShowAd(_ad);
            }

            /// <summary>
            /// Closing reports success for a plain zone. For a rewarded zone, a close that arrives
            /// before any reward reports false and removes the reward handler, so a reward arriving
            /// later raises nothing.
            /// </summary>
            private void OnClosed(InterstitialAd ad)
            {
                if (ad.ZoneId == _settings.ZoneId)
                {
                    Ads.OnClosed -= new Action<AdColony.InterstitialAd>(OnClosed);
                    Ads.OnRewardGranted -= new Action<string, bool, string, int>(OnRewardGranted);
                    _parent.VideoShowResult?.SafeInvoke(_parent, new ActionResultEventArgs(_settings.Rewarded == false, _settings.Alias, string.Empty));
                }
            }

            /// <summary>
            /// Reports the SDK's success flag and removes the close handler, so the later close of
            /// the same ad raises no second result.
            /// </summary>
            private void OnRewardGranted(string zoneId, bool isSuccess, string name, int amount)
            {
                if (zoneId != _settings.ZoneId)
                {
                    return;
                }
                Ads.OnRewardGranted -= new Action<string, bool, string, int>(OnRewardGranted);
                Ads.OnClosed -= new Action<AdColony.InterstitialAd>(OnClosed);
                _parent.VideoShowResult?.SafeInvoke(_parent, new ActionResultEventArgs(isSuccess, _settings.Alias, string.Empty));
            }

            /// <summary>
            /// Uses the same one-second polling as Timer, but on _isResponsed. When time runs out,
            /// the timeout action detaches both request handlers and reports a failed load.
            /// </summary>
            private IEnumerator LoadingTimer(int delay, Action timeoutAction)
            {
                var timeCounter = 0;
                while (timeCounter < delay && _isResponsed == false)
                {
                    timeCounter++;
                    yield return new WaitForSeconds(1);
                }
                if (_isResponsed == false)
                {
                    timeoutAction();
                }
            }

            #endregion
        }
    }
}

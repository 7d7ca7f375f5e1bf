/*
 * Adapts the Chartboost SDK to the connection, interstitial and video interfaces, turning its
 * static callbacks into result events keyed by alias. Connect starts the SDK, and it must succeed
 * before any load or show call; until then those calls report failure at once. Load and show calls
 * look the alias up in the settings and hand off to one nested wrapper per alias, kept in a
 * dictionary. A show call needs a wrapper made by an earlier load call, and the content must
 * already be cached. Each wrapper subscribes to Chartboost's static events only for one operation,
 * ignores callbacks for other locations and unsubscribes on the first matching outcome. Connecting
 * and loading each set a flag and queue a timer coroutine that reports a timeout if the flag is
 * still set after AdvertisingManager.TIMEOUT one-second ticks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Cyvatix.Core;
using Cyvatix.AdvertisingCore;
using Cyvatix.Tools;

using ChartboostSDK;

using CB = ChartboostSDK.Chartboost;

namespace Cyvatix.ChartboostWrapper
{
	public class ChartboostWrapper : IConnection, IInterstitial, IVideo
	{
		/// <summary>
		/// Handles one video alias; Settings.Rewarded chooses between Chartboost's rewarded-video
		/// calls and its interstitial calls for the same location.
		/// </summary>
		private class VideoWrapper
		{
			private	ChartboostWrapper	_parent;
			private	CBLocation			_location;

			/// <summary>
			/// True from the start of a cache request until a matching cache or fail callback, the
			/// timeout or an exception. It stops a second Load from sending a parallel request, and
			/// it is what LoadingTimer polls.
			/// </summary>
			private	bool				_isLoading;

			public readonly Video			Settings;

			public VideoWrapper(ChartboostWrapper parent, Video settings)
			{
				Settings	= settings;

				_parent		= parent;
				_location	= ConvertLocation(Settings.Location);
			}

			public bool IsLoaded()
			{
				return Settings.Rewarded ? CB.hasRewardedVideo(_location) : CB.hasInterstitial(_location);
			}

			public void Load()
			{
				try
				{
					// A load already in progress returns without raising any event; the caller
					// gets the result of that pending request.
					if (_isLoading)
					{
						return;
					}

					// Content that is already cached is reported as loaded at once, with no new
					// request.
					if (IsLoaded())
					{
						_parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));

						return;
					}

					// Set before the timer is queued so that its first check sees a load in
					// progress; if it were false, the timer would exit without waiting and never
					// report a timeout.
					_isLoading = true;

					_parent._coroutineQueue.Enqueue
					(
						LoadingTimer
						(
							AdvertisingManager.TIMEOUT,
							(() =>
									{
										// All four handlers are removed so that a cache result
										// arriving after the timeout raises no second result.
										// Removing a handler that was never added does nothing in
										// C#, so both pairs can be removed whatever the type.
										_isLoading = false;

										CB.didCacheInterstitial			-= this.OnLoadedVideo;
										CB.didFailToLoadInterstitial	-= this.OnFailLoadedVideo;

										CB.didCacheRewardedVideo		-= this.OnLoadedVideo;
										CB.didFailToLoadRewardedVideo	-= this.OnFailLoadedVideo;

										_parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, string.Format("Loading for alias {0} has been timeouted.", Settings.Alias)));
									}
							)
						)
					);

					if (Settings.Rewarded)
					{
						CB.didCacheRewardedVideo		+= this.OnLoadedVideo;
						CB.didFailToLoadRewardedVideo	+= this.OnFailLoadedVideo;

						CB.cacheRewardedVideo(_location);
					}
					else
					{
						CB.didCacheInterstitial			+= this.OnLoadedVideo;
						CB.didFailToLoadInterstitial	+= this.OnFailLoadedVideo;

						CB.cacheInterstitial(_location);
					}
				}
				catch (Exception ex)
				{
					// Clearing the flag lets a later Load try again; otherwise the guard at the
					// top would return on every call.
					_isLoading = false;

					Debug.LogError(ex.Message);

					_parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, ex.Message));
				}
			}

			public void Show()
			{
				try
				{
					// Handlers are added on each Show and removed by whichever matching outcome
					// arrives first.
					if (Settings.Rewarded)
					{
						CB.didCompleteRewardedVideo	+= this.OnCompleteRewardedVideo;
						CB.didDismissRewardedVideo	+= this.OnDismissRewardedVideo;

						CB.showRewardedVideo(_location);
					}
					else
					{
						CB.didCloseInterstitial		+= this.OnCloseInterstitial;
						CB.didDismissInterstitial	+= this.OnDismissInterstitial;

						CB.showInterstitial(_location);
					}
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.Message);

					_parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, ex.Message));
				}
			}

			private void OnDismissInterstitial(CBLocation location)
			{
				// Chartboost's events are static and carry the location, so this check keeps the
				// wrapper from reacting to ads cached or shown for other aliases.
				if (location == _location)
				{
					CB.didCloseInterstitial		-= this.OnCloseInterstitial;
					CB.didDismissInterstitial	-= this.OnDismissInterstitial;

					// A dismissed interstitial counts as not shown (false), while a close counts
					// as shown (true).
					_parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, string.Empty));
				}
			}

			private void OnCloseInterstitial(CBLocation location)
			{
				if (location == _location)
				{
					CB.didCloseInterstitial		-= this.OnCloseInterstitial;
					CB.didDismissInterstitial	-= this.OnDismissInterstitial;

					_parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));
				}
			}

			private void OnDismissRewardedVideo(CBLocation location)
			{
				if (location == _location)
				{
					CB.didCompleteRewardedVideo	-= this.OnCompleteRewardedVideo;
					CB.didDismissRewardedVideo	-= this.OnDismissRewardedVideo;
					
					_parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, string.Empty));
				}
			}

			private void OnCompleteRewardedVideo(CBLocation location, int rewardCount)
			{
				if (location == _location)
				{
					// Both rewarded handlers go once either outcome arrives, so a dismiss that
					// follows a completion raises no second, failing result.
					CB.didCompleteRewardedVideo	-= this.OnCompleteRewardedVideo;
					CB.didDismissRewardedVideo	-= this.OnDismissRewardedVideo;

					_parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));
				}
			}

			private void OnLoadedVideo(CBLocation location)
			{
				if (location == _location)
				{
					// Clearing the flag also ends the timer loop, so no timeout is reported after
					// this success.
					_isLoading = false;
					
					CB.didCacheInterstitial			-= this.OnLoadedVideo;
					CB.didFailToLoadInterstitial	-= this.OnFailLoadedVideo;

					CB.didCacheRewardedVideo		-= this.OnLoadedVideo;
					CB.didFailToLoadRewardedVideo	-= this.OnFailLoadedVideo;

					_parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));
				}
			}

			private void OnFailLoadedVideo(CBLocation location, CBImpressionError error)
			{
				if (location == _location)
				{
					_isLoading = false;

					CB.didCacheInterstitial			-= this.OnLoadedVideo;
					CB.didFailToLoadInterstitial	-= this.OnFailLoadedVideo;

					CB.didCacheRewardedVideo		-= this.OnLoadedVideo;
					CB.didFailToLoadRewardedVideo	-= this.OnFailLoadedVideo;

					_parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, error.ToString()));
				}
			}

			/// <summary>
			/// Polls the loading flag once per second for at most delay ticks. Example: with delay
			/// 3 and the flag still set, it waits three times until index reaches 3, then runs
			/// timeoutAction; if a callback clears the flag after the first wait, the loop exits
			/// and nothing is reported.
			/// </summary>
			private IEnumerator LoadingTimer(int delay, Action timeoutAction)
			{
				int	index = 0;

				while (index < delay && _isLoading)
				{
					++index;
					yield return new WaitForSeconds(1.0f);
				}

				if (_isLoading)
				{
					timeoutAction();
				}
			}
		}

		/// <summary>
		/// Follows the same load and show pattern as VideoWrapper, but always uses Chartboost's
		/// interstitial calls and reports through the parent's Interstitial events.
		/// </summary>
		private class InterstitialWrapper
		{
			private	ChartboostWrapper	_parent;
			private	CBLocation			_location;
			
			private bool				_isLoading;
			
			public readonly Interstitial	Settings;

			public InterstitialWrapper(ChartboostWrapper parent, Interstitial interstitialSettings)
			{
				Settings	= interstitialSettings;

				_parent		= parent;
				_location	= ConvertLocation(Settings.Location);
			}

			public bool IsLoaded()
			{
				return CB.hasInterstitial(_location);
			}

			public void Load()
			{
				try
				{
					if (_isLoading)
					{
						return;
					}

					if (IsLoaded())
					{
						_parent.InterstitialLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));

						return;
					}

					// Must be true before the timer first checks it, for the same reason as in
					// VideoWrapper.
					_isLoading = true;

					_parent._coroutineQueue.Enqueue
					(
						LoadingTimer
						(
							AdvertisingManager.TIMEOUT,
							(() =>
									{
										// Removing the handlers here means a cache callback that
										// arrives after the timeout is ignored.
										_isLoading = false;

										CB.didCacheInterstitial			-= this.OnLoadedInterstitial;
										CB.didFailToLoadInterstitial	-= this.OnFailLoadedInterstitial;

										_parent.InterstitialLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, string.Format("Loading for alias {0} has been timeouted.", Settings.Alias)));
									}
							)
						)
					);

					CB.didCacheInterstitial			+= this.OnLoadedInterstitial;
					CB.didFailToLoadInterstitial	+= this.OnFailLoadedInterstitial;

					CB.cacheInterstitial(_location);
				}
				catch (Exception ex)
				{
					// Resetting the flag lets a later Load send a new request.
					_isLoading = false;

					Debug.LogError(ex.Message);

					_parent.InterstitialLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, ex.Message));
				}
			}

			public void Show()
			{
				try
				{
					CB.didCloseInterstitial		+= this.OnCloseInterstitial;
					CB.didDismissInterstitial	+= this.OnDismissInterstitial;

					CB.showInterstitial(_location);
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.Message);

					_parent.InterstitialShowResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, ex.Message));
				}
			}

			private void OnFailLoadedInterstitial(CBLocation location, CBImpressionError error)
			{
				// Only callbacks for this wrapper's location are handled; the rest belong to other
				// aliases.
				if (_location == location)
				{
					_isLoading = false;

					CB.didCacheInterstitial			-= this.OnLoadedInterstitial;
					CB.didFailToLoadInterstitial	-= this.OnFailLoadedInterstitial;
					
					_parent.InterstitialLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, error.ToString()));
				}
			}

			private void OnLoadedInterstitial(CBLocation location)
			{
				if (_location == location)
				{
					_isLoading = false;

					CB.didCacheInterstitial			-= this.OnLoadedInterstitial;
					CB.didFailToLoadInterstitial	-= this.OnFailLoadedInterstitial;

					_parent.InterstitialLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));
				}
			}

			private void OnDismissInterstitial(CBLocation location)
			{
				if (_location == location)
				{
					CB.didDismissInterstitial	-= this.OnDismissInterstitial;
					CB.didCloseInterstitial		-= this.OnCloseInterstitial;

					// Dismiss reports false and close reports true; both remove both handlers, so
					// only the first of the two raises a result.
					_parent.InterstitialShowResult.SafeInvoke(_parent, new ActionResultEventArgs(false, Settings.Alias, string.Empty));
				}
			}

			private void OnCloseInterstitial(CBLocation location)
			{
				if (_location == location)
				{
					CB.didDismissInterstitial	-= this.OnDismissInterstitial;
					CB.didCloseInterstitial		-= this.OnCloseInterstitial;

					_parent.InterstitialShowResult.SafeInvoke(_parent, new ActionResultEventArgs(true, Settings.Alias, string.Empty));
				}
			}

			/// <summary>
			/// Same one-second polling as VideoWrapper.LoadingTimer, but reads this wrapper's flag.
			/// </summary>
			private IEnumerator LoadingTimer(int delay, Action timeoutAction)
			{
				int	index = 0;

				while (index < delay && _isLoading)
				{
					++index;
					yield return new WaitForSeconds(1.0f);
				}

				if (_isLoading)
				{
					timeoutAction();
				}
			}
		}

		/// <summary>
		/// Checked in the constructor, so AppID and AppSignature are never empty here.
		/// </summary>
		private		ChartboostSettings					_settings;

		/// <summary>
		/// Set only by OnConnect, from the result the SDK reports.
		/// </summary>
		private		bool								_connected;
		/// <summary>
		/// True from a Connect call until OnConnect, the timeout or an exception.
		/// </summary>
		private		bool								_connecting;

		/// <summary>
		/// Keyed by alias, created lazily by the load calls and never removed; the show calls fail
		/// for an alias that has no entry.
		/// </summary>
		private	Dictionary<string, VideoWrapper>		_videoWrapers			= new Dictionary<string, VideoWrapper>();
		private Dictionary<string, InterstitialWrapper>	_interstitialWrappers	= new Dictionary<string, InterstitialWrapper>();

		/// <summary>
		/// Every timer coroutine of this object and its nested wrappers is queued here.
		/// </summary>
		private		CoroutineQueue						_coroutineQueue			= new CoroutineQueue();

		/// <summary>
		/// Throws ArgumentNullException for null settings or an empty AppID or AppSignature, so
		/// later code relies on them being set.
		/// </summary>
		public ChartboostWrapper(ChartboostSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings", "Settings can not be null.");
			}
			
			if (string.IsNullOrEmpty(settings.AppID))
			{
				throw new ArgumentNullException("settings.AppID", "AppID can not be empty.");
			}
			
			if (string.IsNullOrEmpty(settings.AppSignature))
			{
				throw new ArgumentNullException("settings.AppSignature", "AppSignature can not be empty.");
			}

			_settings = settings;
		}

		public event EventHandler<ActionResultEventArgs>	VideoShowResult;
		public event EventHandler<ActionResultEventArgs>	VideoLoadResult;
		public event EventHandler<ResultEventArgs>			ConnectResult;

		public event EventHandler<ActionResultEventArgs>	InterstitialShowResult;
		public event EventHandler<ActionResultEventArgs>	InterstitialLoadResult;

		/// <summary>
		/// Maps a location name from the settings to the SDK's CBLocation through locationFromName.
		/// </summary>
		public static CBLocation ConvertLocation(string location)
		{
			return CBLocation.locationFromName(location);
		}

		// IConnection
		public void Connect()
		{
			// An existing connection is reported as success again, with no new SDK call.
			if (_connected)
			{
				ConnectResult.SafeInvoke(this, new ResultEventArgs(true, string.Empty));
			}
			else if (!_connecting)
			{
				try
				{
					_connecting = true;

					_coroutineQueue.Enqueue
					(
						ConnectingTimer
						(
							AdvertisingManager.TIMEOUT,
							(() =>
							{
								// The handler is removed so that a didInitialize arriving after
								// the timeout changes no state.
								_connecting = false;

								Chartboost.didInitialize -= this.OnConnect;

								ConnectResult.SafeInvoke(this, new ResultEventArgs(false, "Connecting to Chartboost has been timeouted."));
							}
							)
						)
					);

					// Subscribed before CreateWithAppId so that the initialise callback is not
					// missed.
					Chartboost.didInitialize += this.OnConnect;

					Chartboost.CreateWithAppId(_settings.AppID, _settings.AppSignature);
				}
				catch (Exception ex)
				{
					// Resetting the flag allows Connect to be called again after a failure.
					_connecting = false;

					Debug.LogError(ex.Message);

					ConnectResult.SafeInvoke(this, new ResultEventArgs(false, ex.Message));
				}
			}
		}

		/// <summary>
		/// Ticks once per second while connecting, up to delay ticks, then runs timeoutAction if
		/// the SDK still has not answered.
		/// </summary>
		private IEnumerator ConnectingTimer(int delay, Action timeoutAction)
		{
			int	index	= 0;

			while (index < delay && _connecting)
			{
				++index;
				yield return new WaitForSeconds(1.0f);
			}

			if (_connecting)
			{
				timeoutAction();
			}
		}

		private void OnConnect(bool result)
		{
			Chartboost.didInitialize -= this.OnConnect;

			// A false result leaves _connected false and clears _connecting, so a later Connect
			// starts a fresh attempt.
			_connected	= result;
			_connecting	= false;
			
			ConnectResult.SafeInvoke(this, new ResultEventArgs(result, string.Empty));
		}

		// IInterstitial
		public void LoadInterstitial(string alias)
		{
			// Every interstitial and video call fails fast with an event until Connect has
			// succeeded.
			if (!_connected)
			{
				string	message = "Connection has not been executed.";

				Debug.LogWarning(message);

				InterstitialLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			// The static string.Equals is an ordinal, case-sensitive match, and Find returns the
			// first entry with that alias.
			Interstitial interstitialSettings = _settings.Interstitials.Find(x => string.Equals(x.Alias, alias));

			if (interstitialSettings == null)
			{
				string	message = string.Format("Settings for video ads with alias {0} not found", alias);

				Debug.LogWarning(message);

				InterstitialLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			InterstitialWrapper wrapper;

			// The wrapper is made on the first load for an alias and reused after that, which
			// keeps its loading flag across calls.
			if (!_interstitialWrappers.TryGetValue(alias, out wrapper))
			{
				wrapper = new InterstitialWrapper(this, interstitialSettings);

				_interstitialWrappers.Add(alias, wrapper);
			}

			// Cached content is reported here without calling the wrapper.
			if (!wrapper.IsLoaded())
			{
				wrapper.Load();
			}
			else
			{
				InterstitialLoadResult.SafeInvoke(this, new ActionResultEventArgs(true, alias, string.Empty));
			}
		}

		public void ShowInterstitial(string alias)
		{
			if (!_connected)
			{
				string message = "Connection has not been executed.";

				Debug.LogWarning(message);

				InterstitialShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			Interstitial interstitialSettings = _settings.Interstitials.Find(x => string.Equals(x.Alias, alias));

			if (interstitialSettings == null)
			{
				string	message = string.Format("Settings for interstitial ads with alais {0} not found", alias);

				Debug.LogWarning(message);

				InterstitialShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			InterstitialWrapper wrapper;

			// No wrapper means no load was ever requested for this alias.
			if (!_interstitialWrappers.TryGetValue(alias, out wrapper))
			{
				string	message = string.Format("Interstitial with alias {0} has not been loaded chartboost", alias);

				Debug.LogWarning(message);

				InterstitialShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			// A wrapper can exist while nothing is cached, for example after a failed or timed-out
			// load.
			if (!wrapper.IsLoaded())
			{
				string	message = string.Format("Interstitial with alias {0} has not been loaded chartboost", alias);

				Debug.LogWarning(message);

				InterstitialShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			wrapper.Show();
		}

		// IVideo
		public void LoadVideo(string alias)
		{
			if (!_connected)
			{
				string message = "Connection has not been executed.";

				Debug.LogWarning(message);

				VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			// Mirrors LoadInterstitial, but searches the Videos list and uses VideoWrapper.
			Video videoSettings = _settings.Videos.Find(x => string.Equals(x.Alias, alias));

			if (videoSettings == null)
			{
				string message = string.Format("Settings for video ads with alias {0} not found", alias);

				Debug.LogWarning(message);

				VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			VideoWrapper wrapper;

			if (!_videoWrapers.TryGetValue(alias, out wrapper))
			{
				wrapper = new VideoWrapper(this, videoSettings);

				_videoWrapers.Add(alias, wrapper);
			}

			if (wrapper.IsLoaded())
			{
				VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(true, alias, string.Empty));
			}
			else
			{
				wrapper.Load();
			}
		}

		public void ShowVideo(string alias)
		{
			if (!_connected)
			{
				string message = "Connection has not been executed.";

				Debug.LogWarning(message);

				VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			Video videoSettings = _settings.Videos.Find(x => string.Equals(x.Alias, alias));

			if (videoSettings == null)
			{
				string	message = string.Format("Settings for video ads with alais {0} not found", alias);

				Debug.LogWarning(message);

				VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			VideoWrapper wrapper;

			// Show needs an earlier LoadVideo for this alias to have created the wrapper.
			if (!_videoWrapers.TryGetValue(alias, out wrapper))
			{
				string	message = string.Format("Video with alias {0} has not been loaded", alias);

				Debug.LogWarning(message);

				VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			if (!wrapper.IsLoaded())
			{
				string	message = string.Format("Video with alias {0} has not been loaded", alias);

				Debug.LogWarning(message);

				VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

				return;
			}

			wrapper.Show();
		}
	}
}

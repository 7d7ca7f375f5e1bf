/*
 * Window that plays one of several clips, each paired by index with a player view, and pauses the
 * game music while a clip plays. Hiding stops playback, resumes the music and reactivates three
 * scene objects.
 */
using System.Collections.Generic;

using UnityEngine;

namespace GnomesGarden.GUI
{
	public sealed class MusicWindow : BaseViewer
	{
		[SerializeField]
		private AudioSource audioSource;

		[SerializeField]
		private List<AudioClip> audioClips = new List<AudioClip>();

		[SerializeField]
		private List<AudioPlayerView> audioViews = new List<AudioPlayerView>();

        [SerializeField]
        public GameObject showObject1;
        [SerializeField]
        public GameObject showObject2;
        [SerializeField]
        public GameObject showObject3;

		public override void Show()
		{
			base.Show();

			for (int i = 0; i < audioViews.Count; i++)
			{
				var isAudioReady = i < audioClips.Count;
				if (isAudioReady)
				{
					var view = audioViews[i];
					view.Show(audioClips[i]);
					// Handlers are removed before being added so showing the window again does not
					// subscribe them twice.
					view.Resumed -= OnClipResumed;
                    view.Paused -= OnClipPaused;
                    view.Resumed += OnClipResumed;
					view.Paused += OnClipPaused;
				}
				else
				{
					audioViews[i].Hide();
				}
			}
		}

		public override void Hide()
		{
            audioSource.Stop();
            TimeManagerEngine.wqGlobalSingletonBehaviour<TimeManagerEngine.AudioManager>.I.ResumeMusic();
			base.Hide();
            showObject1.SetActive(true);
            showObject2.SetActive(true);
            showObject3.SetActive(true);
		}

		private void OnClipResumed(AudioClip audioClip)
		{
			// Resets the view of the clip that played before, so only one view shows as playing;
			// the clip stays on the source after a pause, so this also runs then.
			if (audioSource.clip != null)
			{
				var playingClipIndex = audioClips.IndexOf(audioSource.clip);
				var hasPlayingClip = playingClipIndex >= 0 && playingClipIndex < audioViews.Count;
				if (hasPlayingClip)
				{
					audioViews[playingClipIndex].Reset();
				}
			}

			audioSource.clip = audioClip;
			audioSource.Play();
            TimeManagerEngine.wqGlobalSingletonBehaviour<TimeManagerEngine.AudioManager>.I.PauseMusic();
        }

		private void OnClipPaused(AudioClip audioClip)
		{
			// The clip argument is not read: whatever the source holds is stopped.
			audioSource.Stop();
            TimeManagerEngine.wqGlobalSingletonBehaviour<TimeManagerEngine.AudioManager>.I.ResumeMusic();
        }
	}
}

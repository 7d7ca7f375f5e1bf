/*
 * Play/pause control for one audio clip. Show binds the clip and displays its name. The two
 * buttons raise Resumed or Paused with that clip and swap which button is visible. Playback itself
 * is left to the event subscribers.
 */
using System;
using UnityEngine;

namespace GnomesGarden.GUI
{
    public sealed class AudioPlayerView : BaseViewer
    {
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event Action<AudioClip> Resumed = a => { };
        public event Action<AudioClip> Paused = a => { };

        [SerializeField]
        tk2dTextMesh audioClipName;

        [SerializeField]
        GameObject playButton;

        [SerializeField]
        GameObject pauseButton;

        AudioClip target;

        /// <summary>
        /// Each new clip resets the view to the play state.
        /// </summary>
        public void Show(AudioClip audioClip)
        {
            this.Show();
            this.target = audioClip;
            this.Reset();

            audioClipName.text = audioClip.name;
        }

        public void Reset()
        {
            this.playButton.SetActive(true);
            this.pauseButton.SetActive(false);
        }

        public void OnPlayButtonClicked()
        {
            // Without a bound clip no event fires, but the buttons still swap.
            if (this.target != null)
            {
                this.Resumed(this.target);
            }

            this.playButton.SetActive(false);
            this.pauseButton.SetActive(true);
        }

        public void OnPauseButtonClicked()
        {
            if (this.target != null)
            {
                this.Paused(this.target);
            }

            this.playButton.SetActive(true);
            this.pauseButton.SetActive(false);
        }
    }
}

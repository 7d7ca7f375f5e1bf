/*
 * Plays the click sound through the audio manager whenever the tk2dUIItem on the same object is
 * clicked.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class ButtonSound : MonoBehaviour
    {
        private tk2dUIItem item;

        void Awake()
        {
            this.item = this.GetComponent<tk2dUIItem>();
            this.item.OnClick += OnClick;
        }

        private void OnClick()
        {
            AudioManager.I.PlaySound(AudioClipId.sound_btn_click);
        }
    }
}

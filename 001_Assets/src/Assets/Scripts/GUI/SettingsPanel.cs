/*
 * Settings window for sound, music, window and cursor options and the difficulty mode. Each time
 * it is shown, it reads the current values from the player into the toggles and sliders and caches
 * the volume, fullscreen and cursor values. Sliders, toggles and mute buttons write straight to
 * the player as they change. Decline writes the cached values back and saves, while Ok only saves;
 * both then hide the window on map and menu scenes or switch back to the pause panel inside a
 * level. A separate mode window sets Easy or Standart on the player and updates both mode toggles.
 */
using System;
using UnityEngine;
using GnomesGarden.GUI;
using UnityEngine.Events;
namespace TimeManagerEngine
{
    public class SettingsPanel : wqWindowCustomClip
    {
        public tk2dSpriteButton soundButton;
        public tk2dSpriteButton musicButton;
        
        public tk2dUIScrollbar soundSlider;
        public tk2dUIScrollbar musicSlider;
        public tk2dUIToggleButton fullScreenToggle;
        public tk2dUIToggleButton systemCursorToggle;

        public tk2dUIToggleButton standartModeToggle;
        public tk2dUIToggleButton easyModeToggle;

        public UnityEvent m_ShowCreditsEvent;

        [SerializeField]
        GameObject modeWindow;
        /// <summary>
        /// Values taken on show that Decline restores; volumes are on a 0 to 100 scale.
        /// </summary>
        int soundVolumeCachedValue;
        int musicVolumeCachedValue;
        bool fullscreenCachedValue;
        bool systemCursorCachedValue;


        #region panel overrides
        protected override void OnStartShow()
        {

            base.OnStartShow();

            Mode currentMode = Player.I.CurrentMode;
            easyModeToggle.IsOn = currentMode == Mode.Easy;
            standartModeToggle.IsOn = currentMode == Mode.Standart;


            // The fullscreen and cursor toggles are hidden on Android and iOS, so their cached
            // values are not refreshed there.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                fullScreenToggle.gameObject.SetActive(false);
                systemCursorToggle.gameObject.SetActive(false);
            }
            else
            {
                fullscreenCachedValue = Player.Instance.Fullscreen;
                fullScreenToggle.IsOn = fullscreenCachedValue;

                systemCursorCachedValue = Player.Instance.SystemCursor;
                systemCursorToggle.IsOn = systemCursorCachedValue;
            }

            soundVolumeCachedValue = Player.Instance.SoundVolume;
            musicVolumeCachedValue = Player.Instance.MusicVolume;
            // Icons and sliders are refreshed after caching, so they show the stored values and
            // not the sliders' previous positions.
            UpdateIcons();
            UpdateScrollbars();

        }
        #endregion panel overrides

        #region slider listeners
        public void OnSliderSound_ValueChanged(tk2dUIScrollbar soundScrollbar)
        {
            // The 0 to 1 slider value becomes a whole percentage by truncation, so 0.457 stores
            // 45.
            Player.Instance.SoundVolume = (int)(soundScrollbar.Value * 100f);
            UpdateIcons();
        }

        public void OnSliderMusic_ValueChanged(tk2dUIScrollbar musicScrollbar)
        {
            Player.Instance.MusicVolume = (int)(musicScrollbar.Value * 100f);
            UpdateIcons();
        }
        #endregion slider listeners

        public void OnToggleFullscreen_Toggle(tk2dUIToggleButton fullscreenToggleButton)
        {
            Player.Instance.Fullscreen = fullscreenToggleButton.IsOn;
        }

        public void OnToggleSystemCursor_Changed(tk2dUIToggleButton systemCursorToggleButton)
        {
            Player.Instance.SystemCursor = systemCursorToggleButton.IsOn;
            if (Player.Instance.SystemCursor)
            {
                // A null texture restores the system cursor; otherwise the project's cursor
                // texture is applied with its hotspot at the top-left corner.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(ProjectSettings.I.cursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }

        public void OnButtonSound_Clicked()
        {
            Player.Instance.IsMuteSound = !Player.Instance.IsMuteSound;
            UpdateIcons();
            UpdateScrollbars();
        }

        public void OnButtonMusic_Clicked()
        {
            Player.Instance.IsMuteMusic = !Player.Instance.IsMuteMusic;
            UpdateIcons();
            UpdateScrollbars();
        }

        public void OnModeButtonClicked()
        {
            modeWindow.SetActive(true);
        }

        public void OnModeWindowClosed()
        {
            modeWindow.SetActive(false);
        }


        public void OnModeStandartChosen()
        {
            // Writing the mode to the player and then setting both toggles keeps exactly one of
            // them on.
            Player.Instance.CurrentMode = Mode.Standart;
            modeWindow.SetActive(false);
            easyModeToggle.IsOn = false;
            standartModeToggle.IsOn = true;

        }

        public void OnModeEasyChosen()
        {
            Player.Instance.CurrentMode = Mode.Easy;
            modeWindow.SetActive(false);
            easyModeToggle.IsOn = true;
            standartModeToggle.IsOn = false;
        }
        #region main buttons
        public void OnButtonDecline_Clicked()
        {
            // Restores the values cached in OnStartShow; the cursor option is reset through its
            // toggle.
            Player.Instance.SoundVolume = soundVolumeCachedValue;
            Player.Instance.MusicVolume = musicVolumeCachedValue;
            Player.Instance.Fullscreen = fullscreenCachedValue;
            systemCursorToggle.IsOn = systemCursorCachedValue;
            Player.Instance.Save();

            // On the meta maps and the main menu the window is simply hidden; in any other scene
            // it is replaced by the pause panel.
            if (Application.loadedLevelName.Equals("MetaMap") || Application.loadedLevelName.Equals("MetaMapExtra") || Application.loadedLevelName.Equals("MainMenu"))
            {
                wqSingleWindowManager.Instance.wndManager.HideWnd(this);
                
            }
            else
            {
                wqSingleWindowManager.Instance.wndManager.ChangeWndTo("PausePanel");
            }
        }

        public void OnButtonOk_Clicked()
        {
            Player.Instance.Save();

            if (Application.loadedLevelName.Equals("MetaMap") || Application.loadedLevelName.Equals("MetaMapExtra") || Application.loadedLevelName.Equals("MainMenu"))
            {
                wqSingleWindowManager.Instance.wndManager.HideWnd(this);
                
            }
            else
            {
                wqSingleWindowManager.Instance.wndManager.ChangeWndTo("PausePanel");
            }
        }

        public void OnButtonCredits_Clicked()
        {
            m_ShowCreditsEvent.Invoke();
        }
        #endregion main buttons

        #region private methods
        private void UpdateScrollbars()
        {
            // Converts the stored 0 to 100 volumes back to the slider's 0 to 1 range, so 45 gives
            // 0.45.
            soundSlider.Value = Player.Instance.SoundVolume / 100f;
            musicSlider.Value = Player.Instance.MusicVolume / 100f;
        }

        private void UpdateIcons()
        {
            // Only the mute flags pick the icon state; the volume level does not affect it.
            soundButton.ButtonState = Player.Instance.IsMuteSound
                ? tk2dSpriteButton.eButtonState.SoundOff
                : tk2dSpriteButton.eButtonState.SoundOn;
            musicButton.ButtonState = Player.Instance.IsMuteMusic
                ? tk2dSpriteButton.eButtonState.SoundOff
                : tk2dSpriteButton.eButtonState.SoundOn;
        }
        #endregion private methods
    }
}

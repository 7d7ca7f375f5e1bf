/*
 * Runs the panel that unlocks map levels, either by buying the game or by watching a rewarded
 * video, and keeps its buttons, labels and loading overlay in step. Rewarded-video callbacks only
 * set a state value and a changed flag; Update applies the change on the next frame and clears the
 * flag. The buy flow fades in a loading overlay, hands the purchase to MetaMapManager and fades
 * the overlay out in OnGameBought. Hiding the panel saves player data.
 */
namespace TimeManagerEngine
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class UnlockLevelsPanel : wqWindowCustomClip
    {
        [Header("Panel Labels")]
        public tk2dTextMesh unlockLevelsLabel;
        public tk2dTextMesh noAdvertisementLabel;
        public tk2dTextMesh noInternetLabel;

        [Header("Panel Buttons")]
        public tk2dSpriteButton m_BuyButton;
        public tk2dSpriteAnimator m_BuyAnim;
        public tk2dTextMesh m_BuyLabel;
        public tk2dSpriteButton m_PlayButton;
        public tk2dSpriteAnimator m_PlayAnim;
        public tk2dSprite m_PlayIcon;

        [Header("Loading Animation")]
        public tk2dSprite m_ShadowBack;
        public tk2dSprite m_SpriteAnim;

        public Color m_DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1);

        /// <summary>
        /// Desired play-button state and its changed flag, set by the click and video callbacks and
        /// consumed by Update.
        /// </summary>
        private bool m_PlayButtonActive = true;
        private bool m_PlayButtonStatechanged = false;
        private bool m_ShowNoAdText = false;
        /// <summary>
        /// Whether a video is on screen and its changed flag; Update uses them to switch the
        /// AudioManager object off and back on.
        /// </summary>
        private bool m_VideoShown = false;
        private bool m_VideoStateChanged = false;


        private void Update()
        {
            if(m_VideoStateChanged)
            {
                if (m_VideoShown)
                {
                    wqGlobalSingletonBehaviour<AudioManager>.I.gameObject.SetActive(false);
                }
                else
                {
                    wqGlobalSingletonBehaviour<AudioManager>.I.gameObject.SetActive(true);
                }
                m_VideoStateChanged = false;
            }

            // Ready state shows the play icon and unlock text; not-ready runs the loading
            // animation from frame 5, disables the button and shows the no-advertisement text.
            if (m_PlayButtonStatechanged)
            {
                if (m_PlayButtonActive)
                {
                    m_PlayAnim.Stop();
                    m_PlayAnim.gameObject.SetActive(false);
                    m_PlayIcon.gameObject.SetActive(true);
                    m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
                    unlockLevelsLabel.gameObject.SetActive(true);
                    noAdvertisementLabel.gameObject.SetActive(false);
                }
                else
                {
                    m_PlayIcon.gameObject.SetActive(false);
                    m_PlayAnim.gameObject.SetActive(true);
                    m_PlayAnim.SetFrame(5);
                    m_PlayAnim.Play();
                    m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
                    unlockLevelsLabel.gameObject.SetActive(false);
                    noAdvertisementLabel.gameObject.SetActive(true);
                    noInternetLabel.gameObject.SetActive(false);
                }
                m_PlayButtonStatechanged = false;
            }
        }

        /// <summary>
        /// Resets the panel's look: play is enabled, while buy stays disabled with its loading
        /// animation until OnProductsDataResult reports success. IsLoaded re-marks play as ready
        /// one frame later so Update redraws it.
        /// </summary>
        protected override void OnStartShow()
        {
            StartCoroutine(IsLoaded());
            m_PlayIcon.gameObject.SetActive(true);
            m_BuyLabel.gameObject.SetActive(false);
            m_BuyAnim.gameObject.SetActive(true);
            m_PlayAnim.gameObject.SetActive(false);
            m_BuyAnim.SetFrame(3);
            m_BuyAnim.Play();
            m_PlayButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
            m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
            unlockLevelsLabel.gameObject.SetActive(true);
            noAdvertisementLabel.gameObject.SetActive(false);
            noInternetLabel.gameObject.SetActive(false);
            base.OnStartShow();
        }

        /// <summary>
        /// Saves the player and profile and calls the map manager's UpdateButtons, so unlocks
        /// granted here are stored and reflected once the panel closes.
        /// </summary>
        protected override void OnStartHide()
        {
            Player.I.Save();
            PlayerProfile.I.Save();
            wqLocalSingletonBehaviour<MetaMapManager>.I.UpdateButtons();
            base.OnStartHide();
        }

        IEnumerator IsLoaded()
        {
            yield return null;
            m_PlayButtonActive = true;
            m_PlayButtonStatechanged = true;
        }

        /// <summary>
        /// The product set is not read; only the success flag matters. On failure the buy button
        /// keeps its loading animation and stays disabled.
        /// </summary>
        public void OnProductsDataResult(bool _result, HashSet<string> _products)
        {
            if (_result)
            {
                m_BuyAnim.Stop();
                m_BuyAnim.gameObject.SetActive(false);
                m_BuyLabel.gameObject.SetActive(true);
                m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kNormal;
            }
            else
            {
                m_BuyLabel.gameObject.SetActive(false);
                m_BuyAnim.gameObject.SetActive(true);
                m_BuyAnim.SetFrame(3);
                m_BuyAnim.Play();
                m_BuyButton.ButtonState = tk2dSpriteButton.eButtonState.kDisabled;
            }
        }

        /// <summary>
        /// Shows the play button as loading until a video callback changes it;
        /// onRewardedVideoLoaded sets it back to ready.
        /// </summary>
        public void OnButtonVideo_Clicked()
        {
            m_PlayButtonActive = false;
            m_PlayButtonStatechanged = true;
        }

        /// <summary>
        /// The purchase result comes back through OnGameBought, which fades the overlay out.
        /// </summary>
        public void OnButtonBuy_Clicked()
        {
            StartCoroutine(ShowLoading());
            wqLocalSingletonBehaviour<MetaMapManager>.I.OnButtonBuy_Clicked();
        }

        public void OnButtonClose_Clicked()
        {
            wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this, true, false);
        }

        /// <summary>
        /// On success levelUnlock entries 0 to 48 are set to 1 and the panel closes. Either way
        /// StopAllCoroutines halts a fade-in still running before HideLoading fades out from full
        /// alpha; on failure the panel stays open.
        /// </summary>
        public void OnGameBought(bool _result)
        {
            if (_result)
            {
                for (int i = 0; i < 49; i++)
                {
                    Player.I.levelUnlock[i] = 1;
                }
                Player.I.isGameBought = true;
                wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this, true, false);
            }
            StopAllCoroutines();
            StartCoroutine(HideLoading());
        }

        /// <summary>
        /// Unlocks the level at MaxAvailableLevel, a one-based number stored at that number minus
        /// one, so 12 sets levelUnlock[11]; numbers above 49 get no unlock. That level becomes
        /// current, its map button is refreshed and the panel closes.
        /// </summary>
        public void OnVideoWatched()
        {
            if (Player.I.MaxAvailableLevel <= 49)
            {
                Player.I.levelUnlock[Player.I.MaxAvailableLevel - 1] = 1;
            }

            Player.I.CurrentLevel = Player.I.MaxAvailableLevel;

            var Levels = GameObject.FindObjectsOfType<MapLevelButton>();
            if (Levels != null && Levels.Length > 0)
            {
                for (int i = 0; i < Levels.Length; i++)
                {
                    if (Player.I.CurrentLevel == Levels[i].levelNum)
                    {
                        Levels[i].HandleOnMapButtonUpdate();
                    }
                }
            }

            wqLocalSingletonBehaviour<wqSingleWindowManager>.Instance.wndManager.HideWnd(this, true, false);
        }

        /// <summary>
        /// Fades the overlay in at 2 alpha units per second, about half a second; the shadow gets
        /// half of the spinner's alpha.
        /// </summary>
        IEnumerator ShowLoading()
        {
            float col = 0;
            m_ShadowBack.gameObject.SetActive(true);
            m_SpriteAnim.gameObject.SetActive(true);
            while (col < 1)
            {
                m_ShadowBack.alpha = col / 2;
                m_SpriteAnim.alpha = col;
                col = Mathf.Min(1, col + 2 * Time.deltaTime);
                yield return 0;
            }
        }

        /// <summary>
        /// Fades out at 1.5 per second, about two thirds of a second, then deactivates both overlay
        /// sprites.
        /// </summary>
        IEnumerator HideLoading()
        {
            float col = 1;
            while (col > 0)
            {
                m_ShadowBack.alpha = col / 2;
                m_SpriteAnim.alpha = col;
                col = Mathf.Max(0, col - 1.5f * Time.deltaTime);
                yield return 0;
            }
            m_ShadowBack.gameObject.SetActive(false);
            m_SpriteAnim.gameObject.SetActive(false);
        }

        public void onRewardedVideoLoaded()
        {
            m_PlayButtonActive = true;
            m_PlayButtonStatechanged = true;
        }

        public void onRewardedVideoFailedToLoad()
        {
            m_PlayButtonActive = false;
            m_PlayButtonStatechanged = true;
        }

        public void onRewardedVideoShown()
        {
            m_VideoShown = true;
            m_VideoStateChanged = true;
        }

        /// <summary>
        /// Clears the video flag and grants the unlock right away; amount and name are not read.
        /// </summary>
        public void onRewardedVideoFinished(int amount, string name)
        {
            m_VideoShown = false;
            m_VideoStateChanged = true;
            OnVideoWatched();
        }

        /// <summary>
        /// Closing only restores audio; unlike onRewardedVideoFinished it grants no unlock.
        /// </summary>
        public void onRewardedVideoClosed()
        {
            m_VideoShown = false;
            m_VideoStateChanged = true;
        }
    }
}

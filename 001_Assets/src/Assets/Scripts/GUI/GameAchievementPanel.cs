/*
 * Pops up an achievement banner. Show plays a sound, sets the trophy icon and runs a coroutine
 * that plays the show clip, then waits for it to end plus 2 seconds, and then waits while the
 * achievement description panel is open. After that it plays the hide clip and pauses 0.5 seconds.
 * IsAnimate stays true for the whole sequence, and players who have not bought the game get the
 * banner variants of both clips.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class GameAchievementPanel : MonoBehaviour
    {
        public AchievementElement trophieIcon;
        public Animation anim;

        bool isAnimate = false;
        public bool IsAnimate
        {
            get
            {
                return isAnimate;
            }
        }


        public void Show(AchievementType type)
        {
            AudioManager.I.PlaySound(AudioClipId.sound_achievement_earn, 0f);

            trophieIcon.Init(type);
            StartCoroutine(IE_Showing());
        }

        IEnumerator IE_Showing() {
            isAnimate = true;

            if (!Player.I.isGameBought)
            {
                anim.Play("game_achievement_show_banner");
            }
            else {
                anim.Play("game_achievement_show");
            }

            while (anim.isPlaying)
            {
                yield return 0;
            }

            yield return new WaitForSeconds(2f);

            while (AchievementDescription.I.panel.activeSelf)
            {
                yield return 0;
            }

            if (!Player.I.isGameBought)
            {
                anim.Play("game_achievement_hide_banner");
            }
            else {
                anim.Play("game_achievement_hide");
            }

            while (anim.isPlaying)
            {
                yield return 0;
            }
            yield return new WaitForSeconds(0.5f);

            isAnimate = false;
        }

    }
}

/*
 * End-of-level window. When it starts showing, it picks the normal or expert button group by star
 * count, fills trophy slots from the earned achievements, re-centres the trophy row and saves
 * level data. Once it is fully shown, it reports the stars to analytics and reveals them one by
 * one. Its buttons hide the window, fade back into the game, and then move to the next level or
 * restart.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class FinishPanel : wqWindowCustomClip
    {

        public GameObject buttonGroupNormal;
        public GameObject buttonGroupExpert;
        public GameObject trophiesGroup;
        public GameObject[] stars;
        public AchievementElement[] trophies;

        int i;
        int counter;
        float trophiesOffsetX = 160;
        Vector3 pos = Vector3.zero;

        #region panel overrides
        protected override void OnStartShow()
        {
            base.OnStartShow();
           

			buttonGroupNormal.SetActive(Player.I.currStarsAmount < 3);
			buttonGroupExpert.SetActive(Player.I.currStarsAmount >= 3);

              // The spacing used for re-centring is taken from the first slot's x distance from
              // the group origin.
              trophiesOffsetX = Mathf.Abs(trophies[0].transform.localPosition.x);
            counter = 0;
            for (i = 0; i < trophies.Length; i++) {
                if (i < AchievementManager.I.earnedList.Count) {
                    trophies[i].Init(AchievementManager.I.earnedList[i]);
                    trophies[i].gameObject.SetActive(true);
                    counter += 1;
                } else {
                    trophies[i].gameObject.SetActive(false);
                }
            }

            pos = trophiesGroup.transform.localPosition;
            // Re-centres the row when fewer trophies are shown: with the first slot at x -160, one
            // trophy shifts the group right by 160 and two shift it by 80; three or more leave it
            // unchanged.
            if (counter == 1)
            {
                pos.x += trophiesOffsetX;
            }
            else if (counter == 2)
            {
                pos.x += trophiesOffsetX / 2;
            }

            trophiesGroup.transform.localPosition = pos;

            Player.I.SaveLevelData();
            
        }

        protected override void OnFinishShow()
        {
            base.OnFinishShow();
            AnalyticsEvents.SendEvent(AnalyticsEvents.m_LevelStars + Player.I.CurrentLevel + " - " + Player.I.currStarsAmount);

            StartCoroutine(IE_ShowStars());
        }
        #endregion panel overrides

        #region buttons
        public void OnButtonContinue_Click()
        {
            GameGUIManager.I.windowManager.HideWnd(this, true);
            // false means no scene reload; GameGUIManager then picks a comic or map scene from the
            // level it reads at this moment.
            GameGUIManager.I.MoveToGame(false);
            LevelDataManager.Instance.NextLevel();
        }

        public void OnButtonRestart_Click()
        {
            AnalyticsEvents.SendEvent(AnalyticsEvents.m_RestartLevel + Player.I.CurrentLevel);
            GameGUIManager.I.windowManager.HideWnd(this, true);
            GameGUIManager.I.MoveToGame();
            LevelDataManager.Instance.RestartLevel();
        }
        #endregion buttons

        #region private methods
        IEnumerator IE_ShowStars()
        {
            // Each star appears 0.2 seconds after the previous one, so three stars take 0.6
            // seconds.
            for (i = 0; i < Player.Instance.currStarsAmount; i++)
            {
                yield return new WaitForSeconds(0.2f);
                stars[i].SetActive(true);
            }
        }
        #endregion private methods
    }
}

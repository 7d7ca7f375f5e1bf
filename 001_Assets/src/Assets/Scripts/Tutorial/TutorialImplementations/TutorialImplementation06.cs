/*
 * Tutorial that holds at step pauseAfterStep until a fireman house is built at
 * firemanHousePosition. While it holds, the step is hidden and the UI blocker is off so the player
 * can build. A matching build event sets the flag and calls Next again.
 */
using TimeManagerEngine;
using UnityEngine;

namespace Assets.Scripts.Tutorial.TutorialImplementations
{
    class TutorialImplementation06 : TutorialImplementation
    {
        private bool firemanHouseBuild;

        [SerializeField]
        private int pauseAfterStep = 1;

        [SerializeField]
        private Vector2 firemanHousePosition = new Vector2(-539, -430);

        private void OnEnable()
        {
            GameLogicManager.Instance.fireman_house_build += OnFiremanHouseBuiled;
        }

        private void OnDisable()
        {
            if (GameLogicManager.Inited)
                GameLogicManager.Instance.fireman_house_build -= OnFiremanHouseBuiled;
        }

        protected override void Next()
        {
            if (pauseAfterStep == curTutorialIndex && !firemanHouseBuild)
            {
                GameGUIManager.I.UIBlockerSetActive(false);
                HideCurrent();
                return;
            }

            base.Next();
        }

        private void OnFiremanHouseBuiled(Vector3 position)
        {
            // Matches on integer-truncated x and y. A house at (-539.7, -430.2) counts; one at
            // (-538.9, -430) truncates to -538 and does not.
            if ((int)firemanHousePosition.x == (int)position.x && (int)firemanHousePosition.y == (int)position.y)
            {
                firemanHouseBuild = true;
                Next();
            }
        }

        public void OnRepairFarm_Clicked(tk2dUIItem item)
        {
            ObjButton_Clicked(item);
            Next();
        }
    }
}

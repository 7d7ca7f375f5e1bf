/*
 * Tutorial for working a hall. The first click on the hall button keeps the button shown. Later
 * clicks hide the step and wait for the hall's work to finish before advancing. The hall is found
 * by a raycast from the button and cached. workFinishedEventAssociated records whether the handler
 * is attached, so OnDisable and the handler detach it only when needed.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class TutorialImplementation10 : TutorialImplementation
    {
        #region FIELDS: PRIVATE (CACHED)

        private Hall cachedHall;
        private bool workFinishedEventAssociated;
        private int counter;

        #endregion FIELDS: PRIVATE (CACHED)

        #region METHODS: PROTECTED (MonoBehaviour)

        /// <inheritdoc />
        private void Start()
        {
            workFinishedEventAssociated = false;
        }

        /// <inheritdoc />
        private void OnDisable()
        {
            if(cachedHall != null && workFinishedEventAssociated)
            {
                workFinishedEventAssociated = false;
                cachedHall.workFinished_event -= WorkFinished_handler;
            }
        }

        #endregion METHODS: PROTECTED (MonoBehaviour)

        #region METHODS: INTERSECTIONS (MonoBehaviour)

        /// <summary>   Executes the 'hall button clicked' action. </summary>
        private void OnHallBtn_clicked(tk2dUIItem btn)
        {
            // Takes the first Hall among the hits. If hits exist but none carries a Hall,
            // cachedHall ends up null; with no hits at all it keeps its earlier value.
            var objs = Physics.RaycastAll(btn.transform.position, btn.transform.forward);
            for (var i = 0; i < objs.Length; i++)
            {
                cachedHall = objs[i].collider.GetComponent<Hall>();
                if (cachedHall != null)
                {
                    break;
                }
            }

            ObjButton_Clicked(btn);
            // The first click only counts and re-shows the button, so the player presses it again.
            if (counter == 0)
            {
                counter++;
                btn.gameObject.SetActive(true);
            }
            else
            {
                HideCurrent();
                workFinishedEventAssociated = true;
                cachedHall.workFinished_event += WorkFinished_handler;
            }

            GameGUIManager.I.UIBlockerSetActive(false);
        }

        #endregion METHODS: INTERSECTIONS (MonoBehaviour)

        #region METHODS: PRIVATE

        /// <summary> Handler, called when the work finished. </summary>
        private void WorkFinished_handler()
        {
            // Detaches before advancing, so a later finish of the same hall does not call Next
            // again.
            workFinishedEventAssociated = false;
            cachedHall.workFinished_event -= WorkFinished_handler;
            Next();
        }

        #endregion METHODS: PRIVATE
    }
}

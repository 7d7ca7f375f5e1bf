/*
 * Base for tutorials in which a hidden button clicks a map object of type T lying behind it. At
 * step waitOnStep the normal advance is held. That step is left only when OnHiddenButtonClick
 * finds a T by raycast, simulates its click and advances through the base Next, which skips the
 * hold.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using TimeManagerEngine.Objects.MapObjects;

namespace TimeManagerEngine
{
    /// <summary>   A tutorial implementation hidden button. </summary>
    public abstract class TutorialImplementationHiddenButton<T> : TutorialImplementation where T : IClickableObject
    {
        #region FIELDS: PUBLIC (SERIALIZED)

        [SerializeField]
        private Transform hiddenButton;

        [SerializeField]
        private int waitOnStep;

        #endregion FIELDS: PUBLIC (SERIALIZED)

        #region METHODS: PROTECTED (TutorialImplementation)

        protected override void Next()
        {
            // While on the waiting step, keeps the UI blocker on and stays on the step.
            if(waitOnStep == curTutorialIndex)
            {
                GameGUIManager.I.UIBlockerSetActive(true);
                return;
            }

            base.Next();
        }

        #endregion METHODS: PROTECTED (TutorialImplementation)

        #region METHODS: PUBLIC (Events/Handleres)

        /// <summary> Executes the hidden button click action. </summary>
        public void OnHiddenButtonClick()
        {
            // Casts up to 10000 units along the button's forward direction and clicks the first
            // hit in the returned array that carries a T. If no hit carries one, the step does not
            // advance.
            foreach(var hit in Physics.RaycastAll(hiddenButton.position, hiddenButton.forward, 10000))
            {
                var clickable = hit.transform.GetComponent<T>();
                if(clickable != null)
                {
                    clickable.SimulateClick();
                    base.Next();
                    break;
                }
            }
        }

        /// <summary>   Executes the 'repair farm clicked' action. </summary>
        public void OnRepairFarm_Clicked(tk2dUIItem item)
        {
            ObjButton_Clicked(item);
            // Goes through the overridden Next, so the hold on waitOnStep still applies.
            Next();
        }

        #endregion METHODS: PUBLIC (Events/Handleres)
    }
}

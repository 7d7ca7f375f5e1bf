/*
 * Tutorial that freezes game time once a Worker appears after an action is queued. Time is
 * unfrozen when the action is dequeued or when this component is disabled. The queue click starts
 * Waiter only while m_IsNeedToRunWaiter is true, and Waiter clears that flag when it stops time.
 */
using System.Collections;
using TimeManagerEngine;
using UnityEngine;

namespace Tutorial.TutorialImplementations
{
    public sealed class TutorialImplementation04 : TutorialImplementation
    {
        #region FIELDS: PRIVATE

        /// <summary>   True if need to run waiter. </summary>
        private bool m_IsNeedToRunWaiter = true;


        #endregion FIELDS: PRIVATE
        
        #region METHODS: PRIVATE (MonoBehaviour)

        /// <summary>   Hidden (switched off) while the demo holds the time: the time runs again. </summary>
        private void OnDisable()
        {
            // The flag is false only after Waiter has set the time scale to 0, so this restores
            // normal time rather than leaving the game stopped.
            if (!m_IsNeedToRunWaiter)
                AppTimer.I.gameTimeScale = 1f;
        }

        #endregion METHODS: PRIVATE (MonoBehaviour)

        #region METHODS: PUBLIC

        public void OnActionQueueButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();

            if(m_IsNeedToRunWaiter)
                StartCoroutine(Waiter());
        }

        public void OnActionDequeuButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();

            AppTimer.I.gameTimeScale = 1f;
        }

        #endregion METHODS: PUBLIC

        #region
        
        /// <summary> Waiter. </summary>
        /// <returns>   An IEnumerator. </returns> 
        private IEnumerator Waiter()
        {
            // Polls once per frame until a Worker exists, then waits 0.1 s before setting the game
            // time scale to 0.
            while (FindObjectOfType<Worker>() == null)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);
            m_IsNeedToRunWaiter = false;

            AppTimer.I.gameTimeScale = 0f;
        }

        #endregion
    }
}

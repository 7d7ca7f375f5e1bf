/*
 * Tutorial step driven by the movement speed boost. Awake leaves the boost almost off cooldown,
 * and Update advances the tutorial on the first frame in which the speed coefficient differs from
 * 1.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class TutorialImplementation07 : TutorialImplementation
    {
        #region FIELDS: PRIVATE (CACHED)

        private bool firstStep = true;

        #endregion FIELDS: PRIVATE (CACHED)
        
        #region METHODS: PROTECTED (MonoBehaviour)

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();

            // Sets the remaining cooldown to 0.1 so the boost can be used almost at once.
            BoostsManager.I.boosts[BoostsManager.BoostType.MovementSpeed].RemainingCooldownTime = 0.1f;
        }
        
        #endregion METHODS: PROTECTED (MonoBehaviour)

        #region METHODS: INTERSECTIONS (MonoBehaviour)

        /// <summary>   Executes the 'tutorial button clicked' action. </summary>
        private void OnTutorialButton_Clicked(tk2dUIItem btn)
        {
            ObjButton_Clicked(btn);
            Next();
        }

        /// <inheritdoc />
        private void Update()
        {
            if (firstStep && BoostsManager.I.MovementSpeedCoeff != 1)
            {
                HideCurrent();
                Next();
                // Cleared so the hide and advance happen only once.
                firstStep = false;
            }
        }

        #endregion METHODS: INTERSECTIONS (MonoBehaviour)
    }
}

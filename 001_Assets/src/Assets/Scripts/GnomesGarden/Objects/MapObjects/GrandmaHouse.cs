/*
 * Sends the grandma task notification at the highest grade, and turns off all child particle
 * systems after the first upgrade so the starting effect stops showing.
 */
#pragma warning disable 108,114

namespace GnomesGarden.Objects.MapObjects {
    using System.Linq;
    using TimeManagerEngine;
    using UnityEngine;

    public sealed class GrandmaHouse : HighGradableObject
    {
        protected override void HighStateReached()
        {
            TaskManager.I.OnGrandmaHighGrade();
        }

        public override void Upgrade()
        {
            base.Upgrade();
            if (CurrentStep == 1)
            {
                base.GetComponentsInChildren<ParticleSystem>().ToList<ParticleSystem>().ForEach(p => p.gameObject.SetActive(false));
            }
        }
    }
}

/*
 * Forwards cast animation events to the linked Wizard, playing the druid cast sound when the
 * effect spawns.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class WizardAnimationEvents : MonoBehaviour
	{
		public Wizard target;

		public void SpawnCastEffect()
		{
			target.SpawnCastEffect();
			AudioManager.I.PlaySound(AudioClipId.sound_druid_cast, 0f);
		}

		public void CastEffectEnded()
		{
			target.CastEffectEnded();
		}
	}
}

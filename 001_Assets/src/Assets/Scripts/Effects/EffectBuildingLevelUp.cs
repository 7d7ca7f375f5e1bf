/*
 * Plays one particle system, hides it after two seconds and then stops, so EffectManager can
 * destroy the effect.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	public class EffectBuildingLevelUp : EffectBase
	{

		public ParticleSystem particleSys;	


		public override void Play()
		{
			base.Play();
			particleSys.Play();
			StartCoroutine(EI_Playing());
		}

		IEnumerator EI_Playing()
		{
			yield return new WaitForSeconds(2);
			
			particleSys.gameObject.SetActive(false);
	
			Stop();
		}
	}
}

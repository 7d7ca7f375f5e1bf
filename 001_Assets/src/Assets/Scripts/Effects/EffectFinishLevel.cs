/*
 * Plays its particle systems and polls each frame until none is playing. It then waits three more
 * seconds and stops, which lets EffectManager remove it.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	public class EffectFinishLevel : EffectBase
	{

		public ParticleSystem[] particleSystems;


		public override void Play()
		{
			base.Play();
			foreach (ParticleSystem ps in particleSystems)
			{
				ps.Play();
			}
			StartCoroutine(EI_Playing());
		}

		IEnumerator EI_Playing()
		{
			bool isFinish = false;

			while (!isFinish)
			{
				isFinish = true;
				foreach (ParticleSystem ps in particleSystems)
				{
					if (ps.isPlaying)
					{
						isFinish = false;
						break;
					}
				}
				yield return 0;
			}

			yield return new WaitForSeconds(3);

			Stop();
		}
	}
}

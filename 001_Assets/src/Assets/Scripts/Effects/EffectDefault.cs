/*
 * Starts every particle system and animation, then checks once per frame until none of them is
 * playing and calls Stop, after which EffectManager destroys the object. With both arrays empty it
 * stops after one frame.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	public class EffectDefault : EffectBase
	{

		public ParticleSystem[] particleSystems;
		public Animation[] animations;


		public override void Play()
		{
			base.Play();
			foreach (ParticleSystem ps in particleSystems)
			{
				ps.Play();
			}
			foreach (Animation an in animations)
			{
				an.Play();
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
				foreach (Animation an in animations)
				{
					if (an.isPlaying)
					{
						isFinish = false;
						break;
					}
				}
				yield return 0;
			}

			Stop();
		}
	}
}

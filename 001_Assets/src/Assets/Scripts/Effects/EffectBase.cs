/*
 * Base class for visual effects. Play raises OnStartEffect and marks the effect as playing; Stop
 * raises OnFinishEffect and clears the flag. EffectManager destroys any effect whose IsPlaying is
 * false.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class EffectBase : MonoBehaviour
	{

		public delegate void EffectAction();
		public event EffectAction OnStartEffect;
		public event EffectAction OnFinishEffect;

		private bool isPlaying = false;
		private bool isCanFinishLevel = true;

		public bool IsPlaying
		{
			get { return isPlaying; }
		}

		public bool IsCanFinishLevel
		{
			get { return isCanFinishLevel; }
		}

		public virtual void Play()
		{
			if (OnStartEffect != null) OnStartEffect();
			isPlaying = true;
		}

		public virtual void Stop()
		{
			if (OnFinishEffect != null) OnFinishEffect();
			isPlaying = false;
		}
	}
}

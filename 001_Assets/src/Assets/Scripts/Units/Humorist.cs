/*
 * Defines a unit whose work lasts a fixed time set by its house level. Its model is hidden while
 * it works at the object and shown again when it heads home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class Humorist : Unit
	{
		/// <summary>
		/// A missing house or house level 1 gives 20 seconds of game time, level 2 gives 30 and
		/// level 3 gives 40. Any other level falls back to 20.
		/// </summary>
		private float SpeedUpTime
		{
			get
			{
				if (objectHouse == null)
					return 20f;

				if (objectHouse.level == 1)
					return 20f;
				else if (objectHouse.level == 2)
					return 30f;
				else if (objectHouse.level == 3)
					return 40f;

				return 20f;
			}
		}

		/// <summary>
		/// Counts game delta time up to SpeedUpTime, not the duration argument. There is no
		/// work-speed boost and no stun wait. The work panel updates each frame until the callback
		/// runs.
		/// </summary>
		protected override System.Collections.IEnumerator AnimateWork(float duration, System.Action callback)
		{
			PlayAnimation(ActionType.Act_None, "idle");
			
			float currentTime = 0;
			float maxTime = SpeedUpTime;
			
			PlayAnimation (currentAction, "Work");
			CallSoundAccordingToAction (currentAction);
			
			while (currentTime < maxTime)
			{
				currentTime += AppTimer.I.gameDTime;
				
				if (currWorkPanel != null)
				{
					currWorkPanel.UpdateTimer(TimeSpan.FromSeconds(maxTime - currentTime));
				}
				
				yield return null;
			}
			
			if (callback != null)
				callback.Invoke();
		}

		protected override void OnWorkObjectReached ()
		{
			this.SetVisibleCharacterModel (false);
			base.OnWorkObjectReached ();
		}

		protected override void RunToHouse ()
		{
			SetVisibleCharacterModel (true);
			base.RunToHouse ();
		}
	}
}

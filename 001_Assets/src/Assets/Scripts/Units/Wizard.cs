/*
 * Defines a unit that casts at its target. Its work is always animated and it always returns home
 * after work. Animation events spawn a particle effect at the target and schedule death animations
 * for Sleepyhead and Troll targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class Wizard : Unit
	{
		public ParticleSystem effect_cast;
		
		public AnimationClip castClip;

		protected override void OnWorkComplete()
		{
			// Makes the base take its immediate return-home path with the unit already marked
			// free.
			needToReturnHomeAfterWork = true;
			isFree = true;
			base.OnWorkComplete();
		}

		protected override System.Collections.IEnumerator AnimateWork(float duration, Action callback)
		{
			// Forces the animated loop, which ends only on duration, or on needToStopWork set by
			// SpawnCastEffect.
			objectToWorkHaveAnimation = true;
			return base.AnimateWork(duration, callback);
		}

		public void SpawnCastEffect()
		{
			ParticleSystem obj = GameObject.Instantiate(effect_cast.gameObject).GetComponent<ParticleSystem>();
			// A missing target stops the work loop and discards the freshly made effect.
			if (target == null)
			{
				needToStopWork = true;
				GameObject.Destroy(obj.gameObject);
				return;
			}

			// Places the effect slightly in front of the target in z and destroys it after 4
			// seconds.
			obj.transform.position = target.transform.position + new Vector3(0,0,-10);
			obj.gameObject.SetActive(true);
			obj.Clear();
			obj.Play();
			GameObject.Destroy(obj.gameObject, 4);

			if (target is Sleepyhead)
			{
				Schedule.Action(() => 
				{
					Sleepyhead sh = target as Sleepyhead;
					if (sh != null)
					{
						sh.PlayDeathAnim();
					}
				}, 1.0f, true);
			}
			// A troll is hidden 0.1 seconds after the cast with a butterflies effect, and its
			// death animation is scheduled 5 seconds later.
			if (target is Troll)
			{
				var troll = target as Troll;

				Schedule.Action(() => 
				{
					if (troll != null)
					{
						troll.PlayDeathAnim();
					}
				}, 5f, true);
				StartCoroutine(DeathEffect(0.1f, troll));
			}
		}

		public void CastEffectEnded()
		{
		}

		IEnumerator DeathEffect(float delay, Troll troll)
		{
			yield return new WaitForSeconds(delay);
			EffectBase eff = EffectManager.I.CreateEffect(EffectType.kEffect_Butterflies, troll.transform.position);
			troll.render.enabled = false;
		}

		public override float GetAnimationSpeed(int animNameHash)
		{
			// Stretches the cast clip over the boosted action time. A 2-second clip with an
			// 8-second action and coefficient 2 gives 2 / 4 = 0.5 speed.
			if (animNameHash == Animator.StringToHash("Base Layer.druidCast"))
			{
				float duration = ObjectsDataManager.I.GetActionTime (target.ObjectType, currentAction);
				if (Mathf.Approximately(duration, 0f))
					duration = GameConsts.GetActionTime(currentAction);
				duration /= BoostsManager.I.WorkSpeedCoeff;
				return castClip.length / duration;
			}

			return base.GetAnimationSpeed(animNameHash);
		}

		protected override string GetAnimationNameAndEnableObjects(ActionType act, string animName = null)
		{
			string critterAnimName = null;
			// Build, upgrade, obstacle removal and work all use the cast animation; other actions
			// fall back to the base choice.
			if (act == ActionType.Act_Obj_Build
			    || act == ActionType.Act_Obj_Upgrade
			    || act == ActionType.Act_Obst_Remove
			    || act == ActionType.Act_Obj_Work
			   )
				critterAnimName = "cast";

			if (string.IsNullOrEmpty(critterAnimName))
			{
				critterAnimName = base.GetAnimationNameAndEnableObjects(act, animName);
			}
			return critterAnimName;
		}

		protected override void CallSoundAccordingToAction(ActionType action)
		{

		}
	}
}

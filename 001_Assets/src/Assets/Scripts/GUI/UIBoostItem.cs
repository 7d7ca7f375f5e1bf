/*
 * Drives one boost button each frame from the matching BoostsManager boost. It shows an active
 * overlay and a remaining-work bar while the boost works, and a filling foreground with a moving
 * line while it cools down. Once the boost is unavailable, the button turns grey and stays
 * disabled. Clicking asks BoostsManager to use the boost.
 */
using UniRx;
using UnityEngine;

namespace TimeManagerEngine
{
	[RequireComponent(typeof(tk2dUIItem))]
	public class UIBoostItem : MonoBehaviour
	{
		public BoostsManager.BoostType boostType;

		public tk2dFilledSprite sprite_foreground;
		public tk2dBaseSprite   sprite_background;
		public tk2dBaseSprite   sprite_active;
		public tk2dUIProgressBar workTimeProgressBar;

		public tk2dBaseSprite   sprite_coolDownLine;
		public Vector3			coolDownLine_minPos = new Vector3(0.0f, -69.6f, -0.7f);
		public Vector3			coolDownLine_maxPos = new Vector3(0.0f, 19.0f, -0.7f);

		public float fill_minVal = 0.092f;
		public float fill_maxVal = 0.94f;

		Vector3 effectSpawnLocalPos = new Vector3(0f, 30.0f, -5.0f);

		/// <summary>
		/// Returns null until BoostsManager has its boost table, which makes Update skip the frame.
		/// </summary>
		public BoostsManager.Boost boost
		{
			get
			{
				if (BoostsManager.I.boosts == null)
				{
					return null;
				}
				return BoostsManager.I.boosts[boostType];
			}
		}

		void Update()
		{
			if (boost == null) return;

			if (!boost.isAvailable)
			{
				workTimeProgressBar.gameObject.SetActive(false);
				sprite_active.gameObject.SetActive(false);
				sprite_coolDownLine.gameObject.SetActive(false);
				sprite_background.gameObject.SetActive(true);
				sprite_background.color = new Color(0.5f, 0.5f, 0.5f);
				sprite_foreground.gameObject.SetActive(false);
				// Disabling the component stops Update, so the greyed state is not reverted if the
				// boost becomes available later.
				this.enabled = false;
				return;
			}


			// The cooldown line is still visible from the previous frame only while a cooldown was
			// running, so this fires once, when the cooldown ends.
			if (sprite_coolDownLine.gameObject.activeSelf && boost.isReadyToUse)
			{
				OnBoostCooldownComplete();
			}

			sprite_active    		    .gameObject.SetActive(boost.isWorking);
			workTimeProgressBar    		.gameObject.SetActive(boost.isWorking);
			sprite_background        	.gameObject.SetActive(!boost.isWorking);
			sprite_foreground        	.gameObject.SetActive(!boost.isWorking);
			sprite_coolDownLine     	.gameObject.SetActive(!boost.isReadyToUse && !boost.isWorking);

			if (!boost.isReadyToUse && !boost.isWorking)
			{
				// t runs from 0 to 1 over the cooldown and is mapped into the sprite's usable fill
				// range. For example, half the cooldown left gives 0.5*(0.94-0.092)+0.092 = 0.516.
				float t = 1 - (boost.RemainingCooldownTime / BoostsManager.BoostCooldownTime[boostType]);
				sprite_foreground.fillValue = t * (fill_maxVal - fill_minVal) + fill_minVal;

				if(Mathf.Approximately(t, 1)){
					sprite_foreground.fillValue = 1.0f;
				}

				sprite_foreground.Build();

				sprite_coolDownLine.transform.localPosition = t * (coolDownLine_maxPos - coolDownLine_minPos) + coolDownLine_minPos;
			}


			if (boost.isWorking)
			{
				float t = boost.remainingWorkTime / BoostsManager.BoostWorkTime[boostType];
				workTimeProgressBar.Value = t;
			}

		}

		void OnBoostCooldownComplete()
		{
			EffectManager.I.CreateEffect(EffectType.kEffect_BoostAvailable, transform.position + effectSpawnLocalPos);
			AudioManager.I.PlaySound(AudioClipId.sound_bonus_ready);
		}



		void OnClick()
		{
			BoostsManager.I.UseBoost(boostType);
		}
	}

}

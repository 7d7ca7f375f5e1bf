/*
 * Runs the level clock in Standard mode, removing one of three stars as elapsed time passes each
 * threshold and drawing a progress bar that falls through fixed segments. IE_UpdateTimer ticks
 * every 0.2 seconds, plays warning animations and sounds shortly before each threshold, and writes
 * the star count to Player.Instance. RevertTime winds the clock back and restarts it; StopTimer or
 * OnDestroy disposes it. endCodtitionAmount03 removes the first star, 02 the second and 01 the
 * last, so the thresholds are expected to increase in that order.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace TimeManagerEngine
{
	public class TimerPanel : wqLocalSingletonBehaviour<TimerPanel>
	{
        public tk2dTextMesh levelNumber;
        public ParticleSystem hideEffect;    
        
        public GameObject[] stars;
        public Animation[] starsAnims;
        public tk2dUIProgressBar timeProgress;
        public GameObject timeProgressFiller;

        public bool PauseTimer;

        /// <summary>
        /// Bar value at each threshold: the full bar falls to 0.5 at the first, 0.2 at the second
        /// and 0 at the third.
        /// </summary>
        float[] progressValue = new float[] { 0.5f, 0.2f, 0.0f };

        /// <summary>
        /// One-shot flags per threshold, index 0 for the first, so each animation, sound and star
        /// removal fires once per run.
        /// </summary>
        bool[] isNeedHidding   = new bool[] { true, true, true };
		bool[] isNeedAnimating = new bool[] { true, true, true};
		bool[] isNeedAlert 	   = new bool[] { true, true, true};

		Vector3 hideEffectPos  = Vector3.zero;

		float levelTime        = 0.0f;
		/// <summary>
		/// Star animations start when less than 5 seconds remain before a threshold, and the alert
		/// sound plays when 5 seconds or fewer remain.
		/// </summary>
		float offLevelTimeToAnim = 5.0f;
		int   currIndex        = 0;
		float alertDelaySeconds = 5.0f / 1.0f;

		IDisposable disposable;

		void Start()
		{
			Player.Instance.currStarsAmount = 3;

			levelNumber.text = string.Format(LocalizationManager.GetLocalizedString("game_txt_level"), Player.Instance.CurrentLevel);
			levelNumber.Commit();
			
			if (Player.Instance.CurrentMode == Mode.Standart)
			{
				disposable = Observable.FromCoroutine(IE_UpdateTimer).Subscribe();
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}

		public override void OnDestroy()
		{
			StopTimer();

			base.OnDestroy();
		}

		public void StopTimer()
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		IEnumerator IE_UpdateTimer()
		{
			while (currIndex<3)
			{
				yield return new WaitForSeconds(0.2f);

				// Each tick adds 0.2 seconds scaled by gameTimeScale, or nothing while the freeze
				// boost works or PauseTimer is set.
				float curDTime = 0.2f * AppTimer.Instance.gameTimeScale;

				if (BoostsManager.I.boosts[BoostsManager.BoostType.FreezeTime] != null && BoostsManager.I.boosts[BoostsManager.BoostType.FreezeTime].isWorking)
				{
					curDTime = 0.0f;
				}

				if(PauseTimer)
				{
					curDTime = 0.0f;
				}

				levelTime += curDTime;

				if(isNeedAnimating[0] && offLevelTimeToAnim>TaskManager.Instance.endCodtitionAmount03-levelTime)
				{
					starsAnims[0].Play();
					isNeedAnimating[0] = false;
				}
				else if(isNeedAnimating[1] && offLevelTimeToAnim>TaskManager.Instance.endCodtitionAmount02-levelTime)
				{
					starsAnims[1].Play();
					isNeedAnimating[1] = false;
				}
				else if(isNeedAnimating[2] && offLevelTimeToAnim>TaskManager.Instance.endCodtitionAmount01-levelTime)
				{
					starsAnims[2].Play();
					isNeedAnimating[2] = false;
				}

				if(isNeedAlert[0] && levelTime+alertDelaySeconds>=TaskManager.I.endCodtitionAmount03)
				{
					isNeedAlert[0] = false;

					AudioManager.I.PlaySound(AudioClipId.sound_clocking);
				}

				if(isNeedAlert[1] && levelTime+alertDelaySeconds>=TaskManager.I.endCodtitionAmount02)
				{
					isNeedAlert[1] = false;

					AudioManager.I.PlaySound(AudioClipId.sound_clocking);
				}

				if(isNeedAlert[2] && levelTime+alertDelaySeconds>=TaskManager.I.endCodtitionAmount01)
				{
					isNeedAlert[2] = false;

					AudioManager.I.PlaySound(AudioClipId.sound_clocking);
				}


				// Only one star can go per tick, so a jump past two thresholds removes the second
				// star on the next tick. currIndex selects the bar segment, and reaching 3 ends
				// the loop.
				if(isNeedHidding[0] && levelTime >= TaskManager.Instance.endCodtitionAmount03)
				{
					Player.Instance.currStarsAmount = 2;
					isNeedHidding[0]        = false;

					StartCoroutine(IE_HideStar(0));

					currIndex               = 1;
				}
				else if(isNeedHidding[1] && levelTime >= TaskManager.Instance.endCodtitionAmount02)
				{
					Player.Instance.currStarsAmount = 1;
					isNeedHidding[1]        = false;

					StartCoroutine(IE_HideStar(1));

					currIndex               = 2;
				}
				else if(isNeedHidding[2] && levelTime >= TaskManager.Instance.endCodtitionAmount01)
				{
					Player.Instance.currStarsAmount = 0;
					isNeedHidding[2]        = false;

					StartCoroutine(IE_HideStar(2));

					currIndex               = 3;
				}

				// The bar moves linearly within each segment. For example, with thresholds 60 and
				// 90 and levelTime 75, the value is 0.5 - 0.3 * 15/30 = 0.35.
				if(currIndex == 0)
				{
					timeProgress.Value = 1.0f - (1.0f - progressValue[0]) * (levelTime / TaskManager.Instance.endCodtitionAmount03);
				}
				else if(currIndex == 1)
				{
					timeProgress.Value = progressValue[0] - (progressValue[0] - progressValue[1]) * (levelTime - TaskManager.Instance.endCodtitionAmount03) / (TaskManager.Instance.endCodtitionAmount02 - TaskManager.Instance.endCodtitionAmount03);
				}
				else if (currIndex == 2)
				{
					timeProgress.Value = progressValue[1] - (progressValue[1] - progressValue[2]) * (levelTime - TaskManager.Instance.endCodtitionAmount02) / (TaskManager.Instance.endCodtitionAmount01 - TaskManager.Instance.endCodtitionAmount02);
				}
				else if (currIndex == 3)
				{
					timeProgress.Value = 0.0f;
				}
			
			}
		}

		/// <summary>
		/// Clamps the time at zero, then resets every flag and shows all stars as at the start. Any
		/// threshold that is still passed removes its star again on the following ticks. The
		/// coroutine restarts only if one was started before, so it stays off outside Standard
		/// mode.
		/// </summary>
		public void RevertTime(float revTime)
		{
			levelTime -= revTime;

			if (levelTime < 0.0f) {
				levelTime = 0.0f;
			}
				
			progressValue = new float[] { 0.5f, 0.2f, 0.0f };

			isNeedHidding   = new bool[] { true, true, true };
			isNeedAnimating = new bool[] { true, true, true};
			isNeedAlert     = new bool[] { true, true, true};

			hideEffectPos      = Vector3.zero;

			offLevelTimeToAnim = 5.0f;
			currIndex          = 0;
			alertDelaySeconds  = 5.0f / 1.0f;

			Player.Instance.currStarsAmount = 3;
			foreach (GameObject star in stars) {
				star.SetActive(true);
			}
			timeProgressFiller.SetActive(true);
			timeProgress.gameObject.SetActive(true);

			if (disposable != null) {
				disposable.Dispose();
				disposable = Observable.FromCoroutine(IE_UpdateTimer).Subscribe();
			}
		}
			
        /// <summary>
        /// Hides the star at once and plays the shared effect at its position. For the last star,
        /// the filler goes at once and the bar goes after the effect ends and a further 0.2 second
        /// pause.
        /// </summary>
        IEnumerator IE_HideStar(int index)
		{ 
			stars[index].SetActive(false);

			hideEffectPos = stars[index].transform.localPosition;
			hideEffectPos.z = hideEffect.transform.localPosition.z;
			hideEffect.transform.localPosition = hideEffectPos;
			
			hideEffect.gameObject.SetActive(true);

			hideEffect.Play();

			if(index == 2)
			{
				timeProgressFiller.SetActive(false);
			}

			while (hideEffect.isPlaying)
			{
	            yield return 0;
			}

			yield return new WaitForSeconds(0.2f);

	        hideEffect.gameObject.SetActive(false);

			if(index == 2)
			{
				timeProgress.gameObject.SetActive(false);
			}
        }
	}
}

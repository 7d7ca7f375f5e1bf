/*
 * Shows a mm:ss countdown label and hides its own object once the shown time runs out.
 */
using UnityEngine;
using UniRx;
using System;

namespace TimeManagerEngine
{
	public class WorkPanel : MonoBehaviour {
		[SerializeField]
		private tk2dTextMesh timerLabel = null;

		IDisposable disposable;

        void OnDisable()
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

		public void UpdateTimer(TimeSpan t)
		{
			// One second is added for display, carrying into minutes, so 0:59 shows "01:00".
			timerLabel.text = string.Format("{0:D2}:{1:D2}",
				t.Minutes + (t.Seconds + 1) / 60,
				(t.Seconds + 1) % 60);

			// With under two seconds left, a main-thread timer that ignores time scale hides the
			// panel after t.
			if(t.Minutes == 0 && t.Seconds <= 1)
			{
				if (disposable != null)
				{
					disposable.Dispose();
				}
				disposable = Scheduler.Schedule(Scheduler.MainThreadIgnoreTimeScale, t, _ => 
				{
					gameObject.SetActive(false);
				});
			}
		}
	} 
}

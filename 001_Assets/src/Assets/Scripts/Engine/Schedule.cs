using System;

namespace TimeManagerEngine
{
	// Отложенные вызовы; их отсчитывает ScheduleHelper (объект сцены уровня) в своём Update.
	// gameTime = true: задержка в игровом времени (AppTimer.gameDTime, стоит на паузе и при gameTimeScale = 0);
	// false: во времени интерфейса (AppTimer.guiDTime).
	public static class Schedule
	{
		/// <summary>
		/// Defaults to interface time; pass true to make the delay freeze while game time is paused
		/// or scaled to zero.
		/// </summary>
		public static void Action(Action action, float delay, bool gameTime = false)
		{
			ScheduleHelper.I.AddTask(action, delay, gameTime);
		}

		// снимает все ещё не сработавшие вызовы этого делегата (метод того же объекта)
		public static void RemoveAction(Action action)
		{
			ScheduleHelper.I.RemoveTask(action);
		}
	}
}

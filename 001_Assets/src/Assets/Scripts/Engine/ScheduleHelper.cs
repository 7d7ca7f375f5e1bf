/*
 * Runs delayed one-shot actions: each frame every task counts down by AppTimer's game or GUI
 * delta, and those at zero or below are removed and invoked.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	// Список отложенных вызовов Schedule; живёт в сцене уровня, каждый кадр вызывает наступившие.
	public class ScheduleHelper : wqLocalSingletonBehaviour<ScheduleHelper>
	{
		private class Task
		{
			public Action action;
			public float timeLeft;
			public bool gameTime;
		}

		private List<Task> tasks = new List<Task>();

		public void AddTask(Action action, float delay, bool gameTime)
		{
			Task task = new Task();
			task.action = action;
			task.timeLeft = delay;
			task.gameTime = gameTime;
			tasks.Add(task);
		}

		public void RemoveTask(Action action)
		{
			// Removes every task holding an equal delegate.
			tasks.RemoveAll(t => t.action == action);
		}

		public void ClearTaskList()
		{
			tasks.Clear();
		}

		private void Update()
		{
			float gameDTime = AppTimer.I.gameDTime;
			float guiDTime = AppTimer.I.guiDTime;
			List<Task> ready = new List<Task>();
			foreach (Task task in tasks)
			{
				task.timeLeft -= task.gameTime ? gameDTime : guiDTime;
				if (task.timeLeft <= 0)
					ready.Add(task);
			}
			// вызов может снять или добавить задачи
			foreach (Task task in ready)
			{
				// Remove fails for a task an earlier action already removed, so it is skipped;
				// tasks added meanwhile wait for the next frame.
				if (tasks.Remove(task))
					task.action();
			}
		}
	}
}

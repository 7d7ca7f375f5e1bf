using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Cyvatix.Tools
{
	/// <summary>
	/// Runs the queued coroutines one after another, each starting when the one before it has finished.
	/// </summary>
	public class CoroutineQueue
	{
		private class Runner : MonoBehaviour
		{
		}

		private	readonly Queue<IEnumerator>	_queue		= new Queue<IEnumerator>();
		private	Runner						_runner;
		private	bool						_running;

		public void Enqueue(IEnumerator routine)
		{
			_queue.Enqueue(routine);

			if (_runner == null)
			{
				GameObject	host = new GameObject("CoroutineQueue");

				Object.DontDestroyOnLoad(host);

				_runner		= host.AddComponent<Runner>();
				_running	= false;
			}

			if (!_running)
			{
				_runner.StartCoroutine(Run());
			}
		}

		private IEnumerator Run()
		{
			_running = true;

			while (_queue.Count > 0)
			{
				yield return _queue.Dequeue();
			}

			_running = false;
		}
	}
}

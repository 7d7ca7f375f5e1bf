using System;

using UnityEngine;

namespace Cyvatix.Core
{
	public static class EventHandlerExtensions
	{
		/// <summary>
		/// Raises the event if anyone listens; an exception in one listener is logged and does not stop the others.
		/// </summary>
		public static void	SafeInvoke<T>(this EventHandler<T> handler, object sender, T args)
		{
			if (handler == null)
			{
				return;
			}

			foreach (EventHandler<T> listener in handler.GetInvocationList())
			{
				try
				{
					listener(sender, args);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}
	}
}

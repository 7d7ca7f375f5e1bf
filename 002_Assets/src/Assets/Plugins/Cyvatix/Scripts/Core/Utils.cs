using UnityEngine;

namespace Cyvatix.Core
{
	public static class Utils
	{
		/// <summary>
		/// Removes a component from its GameObject, now or at the end of the frame.
		/// </summary>
		public static void	DestroyComponent(Component component, bool immediate)
		{
			if (immediate)
			{
				Object.DestroyImmediate(component);
			}
			else
			{
				Object.Destroy(component);
			}
		}
	}
}

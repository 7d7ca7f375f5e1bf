/*
 * Analytics events go only to the Unity log, prefixed "Analytics: "; the constants end in a space
 * for appending.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	// События аналитики пишутся в лог.
	public static class AnalyticsEvents
	{
		public const string m_RestartLevel = "Restart level ";
		public const string m_LevelStars = "Level stars ";

		public static void SendEvent(string eventName)
		{
			Debug.Log("Analytics: " + eventName);
		}
	}
}

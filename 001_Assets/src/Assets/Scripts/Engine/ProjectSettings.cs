/*
 * Build options set on a scene object that survives scene loads. If no such object exists, a new
 * one with default field values is created.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	// Настройки сборки, заданные в сцене.
	public class ProjectSettings : wqGlobalSingletonBehaviour<ProjectSettings>
	{
		public bool isTrophiesEnabled = true;
		public bool showLocalizedGameName = true;
		public bool isCheatEnabled;
		public Texture2D cursorTexture;
		public string copyright = string.Empty;
	}
}

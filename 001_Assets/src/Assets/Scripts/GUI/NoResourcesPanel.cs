/*
 * Holds public arrays of resource icons and value labels; it has no logic of its own.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class NoResourcesPanel : UnityEngine.MonoBehaviour
	{

		public GameIconView[] icon;

		public tk2dTextMesh[] textValue;

	}
}

/*
 * Shows a static environment object as a sprite chosen from the name of its EnvironmentType.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class BaseEnvObject : MonoBehaviour
	{
		public tk2dSpriteCollectionData objectsEnvAtlas;
		public tk2dSpriteCollectionData objectsEnvAtlasWorld5;

		public tk2dBaseSprite spriteEnvObject;

		protected int objectID;
		public int ObjectID { get { return objectID; } set { objectID = value; } }

		protected EnvironmentType objectType;
		public EnvironmentType ObjectType { get { return objectType; } set { objectType = value; } }

		/// <summary>
		/// The hide type only disables the renderer and never sets a sprite. For other types, the
		/// world 5 atlas is used when the current level is at least EXTRA_LEVEL_INDEX and the type
		/// name contains world5.
		/// </summary>
		public virtual void Init(EnvironmentType objType)
		{
			objectType = objType;
			if (objType == EnvironmentType.kEnvObject_hide)
			{
				GetComponent<Renderer>().enabled = false;
			}
			else
			{
				spriteEnvObject.SetSprite(Player.Instance.CurrentLevel >= GameLogicManager.EXTRA_LEVEL_INDEX && objectType.ToString().Contains("world5") ? objectsEnvAtlasWorld5 : objectsEnvAtlas, GetSpriteName(objType));
				GetComponent<Renderer>().enabled = true;
			}
		}

		/// <summary>
		/// Strips the enum prefix, so kEnvObject_StatueModern maps to the sprite StatueModern.
		/// </summary>
		private string GetSpriteName(EnvironmentType objType)
		{
			return objType.ToString().Replace("kEnvObject_", string.Empty);
		}
	}
}

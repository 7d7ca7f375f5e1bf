/*
 * A serializable database record that pairs an environment type with its prefab and exposes both
 * read-only, plus a typed table of these records.
 */
using UnityEngine;

namespace GnomesGarden.Data
{
	[System.Serializable]
	public sealed class AnimatedEnvObjectRecord : ValviLix.UnityDatabase.Records.BaseRecord
	{
		[SerializeField]
		private TimeManagerEngine.EnvironmentType objectType;
		[SerializeField]
		private GameObject prefab;

		public TimeManagerEngine.EnvironmentType ObjectType
		{
			get { return objectType; }
		}

		public GameObject Prefab
		{
			get { return prefab; }
		}
	}

	public sealed class AnimatedEnvObjectsTable : ValviLix.UnityDatabase.Tables.BaseTable<AnimatedEnvObjectRecord>
	{
	}
}

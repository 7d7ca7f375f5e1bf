/*
 * Starts a gremlin's resource grab when its 2D trigger touches an obstacle of type food, wood,
 * stone or gem that is not queued as a task. The touch is ignored while the gremlin already
 * carries something.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	/// <summary>
	/// Гремлин коллайдер.
	/// </summary>
	public class GremlinCollider : MonoBehaviour
	{
		public Gremlin m_TargetUnit;

		private ObjectType[] m_AllowedTypes = new ObjectType[]
		{
			ObjectType.Res_Food,
			ObjectType.Res_Wood,
			ObjectType.Res_Stone,
			ObjectType.Res_Gem
		};

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (m_TargetUnit.IsHaveResource)
			{
				return;
			}

			Obstacle resource = other.gameObject.GetComponentInParent<Obstacle>();
			if (resource == null)
			{
				return;
			}

			for (int i = 0; i < m_AllowedTypes.Length; i++)
			{
				if (resource.ObjectType == m_AllowedTypes[i] && !resource.IsInTaskQueue)
				{
					m_TargetUnit.TakeResource(resource);
					break;
				}
			}
		}
	}
}

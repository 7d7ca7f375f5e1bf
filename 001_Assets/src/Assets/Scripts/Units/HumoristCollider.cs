/*
 * Claims a production building for its humorist while their 3D triggers overlap. Entering claims
 * the building only if it is unclaimed, and leaving frees it only if this humorist holds it, so
 * one humorist never clears another's claim.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class HumoristCollider : MonoBehaviour
	{
		public Humorist m_UnitReference;

		void OnTriggerEnter(Collider _productionBuilding)
		{
			ProductionBuilding house = _productionBuilding.gameObject.GetComponent<ProductionBuilding>();
			if (house == null)
			{
				return;
			}
			if (house.CurrentHumorist == null)
			{
				house.CurrentHumorist = m_UnitReference;
			}
		}

		void OnTriggerExit(Collider _productionBuilding)
		{
			ProductionBuilding house = _productionBuilding.gameObject.GetComponent<ProductionBuilding>();
			if (house == null)
			{
				return;
			}
			if (house.CurrentHumorist == null)
			{
				return;
			}
			if (house.CurrentHumorist == m_UnitReference)
			{
				house.CurrentHumorist = null;
			}
		}
	}
}

/*
 * Map decoration tied to levelNum. On start and on every OnMapButtonUpdate, if that level is
 * unlocked, its animation is stopped and replayed after a random delay of 0 to 2 s, so objects do
 * not animate in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class MapEnvironmentObject : MonoBehaviour
	{
		public int levelNum;
		public GameObject envObject;
		
		public Animation anim;

		void Start()
		{
			MetaMapManager.Instance.OnMapButtonUpdate += HandleOnMapButtonUpdate;
			HandleOnMapButtonUpdate();
			// The object is activated whether or not the level is unlocked.
			envObject.SetActive( true );
		}

		void HandleOnMapButtonUpdate()
		{
			if (Player.Instance.MaxAvailableLevel >= levelNum)
			{
				if (anim != null)
				{
					StartCoroutine(EI_AnimDelay());
				}
			}
		}

		IEnumerator EI_AnimDelay()
		{
			anim.Stop();
			yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));
			anim.Play();
		}
	}
}

/*
 * Receives humorist animation events; both handlers do nothing.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class HumoristAnimationEvents : MonoBehaviour
	{
		public Humorist target;

		public void StunObject()
		{
		}
		
		public void StunAnimFinished()
		{
		}
	}
}

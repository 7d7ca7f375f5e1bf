/*
 * Component whose Awake runs an empty Initialize and then removes the component at once.
 */
using UnityEngine;

using Cyvatix.Core;
using Cyvatix.AdvertisingCore;

namespace Cyvatix.UnityAdsWrapper
{
	[AddComponentMenu("Cyvatix/WebServices/UnityAdsWrapperInitialiser")]
	public class UnityAdsInitialiser : MonoBehaviour
	{
		private void	Awake()
		{
			Initialize();

			Utils.DestroyComponent(this, /* immediate = */ true);
		}

		private void	Initialize()
		{
		}
	}
}

/*
 * Scene component whose Awake calls Initialize and then hands this component to
 * Utils.DestroyComponent with the flag true.
 */
using GoogleMobileAds.Api;
using Cyvatix.Core;
using UnityEngine;

#region AdmobInitialiser class

namespace Cyvatix.AdMobWrapper
{
    /// <summary>
    /// Инициализация библиотеки для работы с AdMob.
    /// </summary>
    [AddComponentMenu("Cyvatix/WebServices/AdMobInitialiser")]
    public class AdMobInitialiser : MonoBehaviour
    {
        #region Methods

        private void Awake()
        {
            Initialize();

            // Called after Initialize so that the setup step runs first.
            Utils.DestroyComponent(this, true);
        }

        private void Initialize()
        {
        }

        #endregion
    }
}

#endregion // AdmobInitialser class

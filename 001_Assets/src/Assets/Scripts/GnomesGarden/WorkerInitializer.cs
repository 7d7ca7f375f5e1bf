/*
 * On Awake, puts the Animator found on the assigned worker or its children into the "idle" state;
 * the worker must be assigned.
 */
using TimeManagerEngine;
using UnityEngine;

namespace GnomesGarden
{
    public sealed class WorkerInitializer : MonoBehaviour
    {
        #region Private Fields

        [SerializeField]
        private Worker worker = null;
        
        #endregion

        #region MonoBehaviour Methods

        private void Awake()
        {
            worker.GetComponentInChildren<Animator>().Play("idle");
        }

        #endregion
    }
}

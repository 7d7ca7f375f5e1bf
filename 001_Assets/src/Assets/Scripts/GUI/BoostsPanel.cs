/*
 * Waits frame by frame until BoostsManager holds at least one boost, then shows each boost item
 * only if its boost is available.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    public class BoostsPanel : MonoBehaviour
    {
        [SerializeField] List<UIBoostItem> boostItems;

        private IEnumerator Start() {
 
           while (BoostsManager.I.boosts == null || BoostsManager.I.boosts.Count == 0) {
                yield return null;
            }

            foreach (var item in boostItems) {
                item.gameObject.SetActive(item.boost.isAvailable);
            };

        } 
    }

}

/*
 * Turns a sheep obstacle on the map into a moving Sheep. When some restored sheepfold exists, it
 * spawns a Sheep from the prefab with its own local position, scale and path point and starts the
 * sheep's run. It then removes itself from every path point and is torn down.
 */
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;

namespace Assets.Scripts.Objects.MapObjects
{
    public class SheepObstacle : BaseMapObject
    {
        [SerializeField]
        public Sheep sheep;

        [SerializeField]
        private GameObject infoPanel;

        [SerializeField]
        private Vector3 rotation;

        private void Start()
        {
            this.transform.rotation = Quaternion.Euler(rotation);
        }

        public Sheep RunToSheepfold()
        {
            // Only checks that a restored fold exists; the sheep picks the nearest one itself. If
            // there is none, nothing is spawned and null is returned.
            var sheepFold = ObjectsManager.I.sheepFolds.Find(p => p.isRestored);

            if (sheepFold != null)
            {
                var newSheep = Sheep.Instantiate<Sheep>(sheep);
                newSheep.transform.parent = this.transform.parent;
                newSheep.transform.localScale = this.transform.localScale;
                newSheep.transform.localPosition = this.transform.localPosition;

                var _sheep = newSheep.GetComponent<Sheep>();
                _sheep.ObjectPathPoint = ObjectPathPoint;
                _sheep.RunToSheepfold();

                // Removes this obstacle from the object list of every path point.
                foreach (var point in PathGraph.I.pathPoints)
                {
                    if (point.PointObjects.Remove(this))
                    {
                        UnityEngine.Debug.LogError("sheep obstacle removed from index");
                    }
                }

                DeInit(true);

                return _sheep;
            }

            return null;
        }
    }
}

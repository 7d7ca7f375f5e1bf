/*
 * Sheepfold building that registers itself in ObjectsManager.sheepFolds on Awake and collects the
 * sheep sent to it; it counts as restored only when its type is Obj_Sheepfold02.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

namespace Assets.Scripts.Objects.MapObjects
{
    public class Sheepfold : BaseBuilding
    {
        public List<Sheep> sheps = new List<Sheep>();

        void Awake()
        {
            ObjectsManager.I.sheepFolds.Add(this);
        }

        public void AddSheep(Sheep sheep)
        {
            sheps.Add(sheep);
        }

        public bool isRestored
        {
            get { return ObjectType == ObjectType.Obj_Sheepfold02; }
        }
    }
}

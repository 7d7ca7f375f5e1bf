/*
 * Builds the level's environment objects from level data and tears them down again. LoadData
 * creates one object per record from the plain or the animated prefab and parents it to the
 * manager. It tags the object with the record id, calls its Init and keeps it in objectsList,
 * which ClearAll destroys and empties. The temp fields are scratch values reused for each record.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    public class EnvironmentManager : wqLocalSingletonBehaviour<EnvironmentManager>
    {
        public GameObject baseEnvObjectPrefab;
        public GameObject animatedEnvObjectPrefab;
        [SerializeField]
        private GameObject _background;

        private GameObject tempGameObj;
        private BaseEnvObject tempEnvObj;

        private const string ANIMATED_OBJECT_ATTRIBUTE = "animated";

        private List<BaseEnvObject> objectsList = new List<BaseEnvObject>();

        private Vector3 tempPos = Vector3.zero;

        public void ClearAll()
        {
            foreach (BaseEnvObject obj in objectsList)
            {
                DestroyImmediate(obj.gameObject);
            }

            objectsList.Clear();
        }

        /// <summary>
        /// Earlier objects are not removed here, so call ClearAll first when reloading.
        /// </summary>
        public void LoadData(List<LDEnvObject> env_objects)
        {
            foreach (LDEnvObject obj in env_objects)
            {
                tempPos.x = obj.pos_x;
                tempPos.y = obj.pos_y;
                // Depth follows height: z grows by 0.0001 per unit of y, so an object at y = 500
                // gets a z 0.05 larger than one at y = 0.
                tempPos.z = this.transform.position.z + tempPos.y * 0.0001f;

                // Both modern statue types are instead pushed a fixed 1 unit past the manager's z.
                if (obj.type == (int)EnvironmentType.kEnvObject_StatueModern || obj.type == (int)EnvironmentType.kEnvObject_StatueModern2)
                {
                    tempPos.z = this.transform.position.z + 1f;
                }


                // An enum name containing "animated" selects the animated prefab. An undefined
                // type number prints as digits and so falls back to the plain prefab.
                if (((EnvironmentType)obj.type).ToString().Contains(ANIMATED_OBJECT_ATTRIBUTE))
                {
                    tempGameObj = Instantiate(animatedEnvObjectPrefab, tempPos, Quaternion.identity);
                }
                else
                {
                    tempGameObj = Instantiate(baseEnvObjectPrefab, tempPos, Quaternion.identity);
                }

                tempGameObj.transform.parent = this.transform;
                tempEnvObj = tempGameObj.GetComponent<BaseEnvObject>();
                tempEnvObj.ObjectID = obj.id;
                tempEnvObj.Init((EnvironmentType)obj.type);

                objectsList.Add(tempEnvObj);
            }
            // The background is enabled only after all objects have been placed.
            if(_background != null) _background.SetActive(true);
        }
    }
}

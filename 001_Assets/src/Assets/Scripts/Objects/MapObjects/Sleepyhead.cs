/*
 * Places a sleeping map object on its path point, turns its model toward spawnPoint and plays a
 * death animation before a delayed removal.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Sleepyhead : BaseMapObject
    {
        public Animator animator;
        public Transform modelPivot;
        public Renderer renderer_pathBlocker;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            transform.position = objectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
            transform.localEulerAngles = new Vector3(-30, 0, 0);

            // Turns the model about Y to face spawnPoint. The pivot's z is replaced with
            // spawnPoint.z so the direction lies in the XY plane, and the angle measured from +Y
            // takes its sign from x. Example: spawnPoint at (1,0) from the pivot gives 90 degrees,
            // and at (-1,0) it gives -90.
            var localPosition = modelPivot.localPosition;
            var spawnPointModified = spawnPoint;
            localPosition.z = spawnPoint.z;
            spawnPointModified -= localPosition;
            spawnPointModified.Normalize();
            float angle = Mathf.Acos(Vector3.Dot(spawnPointModified, Vector3.up)) * Mathf.Rad2Deg;
            if (spawnPointModified.x < 0)
                angle *= -1;
            modelPivot.localEulerAngles = new Vector3(0, angle, 0);
        }

        public void PlayDeathAnim()
        {
            GetComponent<Collider>().enabled = false;
            this.uiItem.enabled = false;
            animator.Play("sleepDead");
        }

        public override bool DeInit(bool destroy, float destroyDelay)
        {
            // Any passed delay is replaced with 10 seconds.
            destroyDelay = 10f;
            return base.DeInit(destroy, destroyDelay);
        }
    }
}

/*
 * Places an animated prefab under an environment object in place of a sprite.
 */
using UnityEngine;
using TimeManagerEngine;
using GnomesGarden.Data;
using ValviLix.UnityDatabase;
using System.Linq;

namespace G.Environment {
    public sealed class AnimatedEnvObject : BaseEnvObject {
        GameObject animatedObject;

        public override void Init(EnvironmentType objType)
        {
            this.objectType = objType;
            // Takes the first AnimatedEnvObjectRecord whose type matches. With no matching record
            // or no prefab, nothing is created. Unlike the base Init, this never touches the
            // sprite or the renderer.
            AnimatedEnvObjectRecord record = UDB.RuntimeInstance.GetTable<AnimatedEnvObjectRecord>().Records.FirstOrDefault(animatedObject => animatedObject.ObjectType == this.objectType);
            if (record != null && record.Prefab != null)
            {
                this.animatedObject = GameObject.Instantiate(record.Prefab);
                this.animatedObject.transform.SetParent(this.transform);
                this.animatedObject.transform.localPosition = Vector3.zero;
                // The child is reset to the parent's origin and unit scale, while its rotation is
                // set in world space.
                this.animatedObject.transform.localScale = Vector3.one;
                this.animatedObject.transform.rotation = Quaternion.identity;
            }
        }
    }
}

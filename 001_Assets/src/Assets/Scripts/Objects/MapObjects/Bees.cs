/*
 * Bee swarm map object. Init picks the sprite by additionalInfo_2 and moves the bees object onto
 * the object's path point at z 300. HideBees plays a magic effect 60 units below the object and
 * stops the particle emission.
 */
namespace TimeManagerEngine {
	public class Bees : TimeManagerEngine.BaseMapObject {
		
		public UnityEngine.GameObject bees;
		
		public UnityEngine.ParticleSystem beesParticles;
		
		public override void Init(TimeManagerEngine.ObjectType objType) {
			base.Init(objType);
			spriteObject.SetSprite(objectsAtlas, "bees_" + additionalInfo_2.ToString());
			UnityEngine.Vector3 beesPosition = ObjectPathPoint.PointPosition;
			beesPosition.z = 300f;
			bees.transform.position = beesPosition;
		}
		
		public void HideBees() {
			UnityEngine.Vector3 effectPosition = transform.position;
			effectPosition.y -= 60f;
			effectPosition.z -= 10f;
			wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_CommonMagic, effectPosition, null, true);
			beesParticles.Stop();
		}
	}
}

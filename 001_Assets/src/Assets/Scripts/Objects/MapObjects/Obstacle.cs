/*
 * Sets up blocking map objects. Ferns get a rotated fern child with an animator and a path-blocker
 * renderer. FernOpened opens a fern and clears it from its path point, and FernIdle closes it
 * again after 30 seconds of game time. Waterlilies get a sprite animator, and with a kraken they
 * show a kraken child in place of their own mesh.
 */
#pragma warning disable 108,114

namespace TimeManagerEngine {
    using System;
    using System.Collections;
    using UnityEngine;

    public class Obstacle : BaseMapObject
    {
        [HideInInspector]
        public ObjectType creator;
        private Animator fernAnimator;
        public Renderer renderer_pathBlocker;
        private const string kIsOpenedBoolName = "IsOpened";

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            this.spriteObject.ForceCreateCollider();
            // The object's own renderer is hidden and the fern child is drawn in its place.
            if (this.IsFern)
            {
                this.renderer_pathBlocker.gameObject.SetActive(true);
                Transform fern = UnityEngine.Object.Instantiate<GameObject>(ObjectsManager.I.prefab_fern).transform;
                fern.parent = base.transform;
                fern.localPosition = new Vector3(0f, 0f, 20f);
                fern.name = "fern";
                Renderer component = base.GetComponent<Renderer>();
                component.enabled = false;
                // additionalInfo_1 values 1, 2 and 3 rotate the fern 60°, 0° and 120°; other
                // values leave the prefab's rotation.
                if (base.additionalInfo_1 == 1)
                {
                    fern.localEulerAngles = new Vector3(0f, 0f, 60f);
                }
                else if (base.additionalInfo_1 == 2)
                {
                    fern.localEulerAngles = new Vector3(0f, 0f, 0f);
                }
                else if (base.additionalInfo_1 == 3)
                {
                    fern.localEulerAngles = new Vector3(0f, 0f, 120f);
                }
                this.fernAnimator = fern.gameObject.GetComponent<Animator>();
                Transform child = fern.Find("IdleParticles");
                if (child)
                {
                    ParticleSystem idleParticles = child.GetComponent<ParticleSystem>();
                    if (idleParticles)
                    {
                        // Particle start rotations are in radians: −30°, 0° and 15° for the same
                        // three variants.
                        switch (base.additionalInfo_1)
                        {
                            case 1:
                                idleParticles.startRotation = -0.5235988f;
                                break;

                            case 2:
                                idleParticles.startRotation = 0f;
                                break;

                            case 3:
                                idleParticles.startRotation = 0.2617994f;
                                break;
                        }
                    }
                }
            }
            if (this.IsWaterlily)
            {
                tk2dSpriteAnimator animator = base.gameObject.AddComponent<tk2dSpriteAnimator>();
                animator.Library = AnimationsLibsManager.I.GetSpriteAnimationForObj(this);
                animator.playAutomatically = false;
                // A waterlily with additionalInfo_1 equal to 1 hides its own mesh and shows the
                // kraken child.
                bool hasKraken = base.additionalInfo_1 == 1;
                base.GetComponent<MeshRenderer>().enabled = !hasKraken;
                if (hasKraken)
                {
                    Transform kraken = UnityEngine.Object.Instantiate<GameObject>(ObjectsManager.I.prefab_kraken).transform;
                    kraken.parent = base.transform;
                    kraken.name = "kraken";
                    kraken.localPosition = new Vector3(-8.5f, 12.8f, 25.3f);
                    kraken.localEulerAngles = new Vector3(315f, 0f, 0f);
                }
            }
        }

        /// <summary>
        /// Opening the fern turns off its collider and path blocker and removes it from its point's
        /// objects, so the point becomes passable.
        /// </summary>
        public void FernOpened()
        {
            AudioManager.I.PlaySound(AudioClipId.sound_fern_opened, 0f);
            this.fernAnimator.SetBool(kIsOpenedBoolName, true);
            base.objectPathPoint.PointObjects.Remove(this);
            base.GetComponent<MeshCollider>().enabled = false;
            if (base.objectPathPoint != null)
            {
                base.objectPathPoint.PointObjects.Remove(this);
            }
            this.renderer_pathBlocker.gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes FernOpened after 30 seconds of game time: closes the animator, turns the collider
        /// back on and puts the fern back on its path point.
        /// </summary>
        private IEnumerator FernIdle()
        {
            float maxTime = 30f;
            float currentTime = 0f;
            while (currentTime < maxTime)
            {
                currentTime += AppTimer.I.gameDTime;
                yield return null;
            }
            this.fernAnimator.SetBool(kIsOpenedBoolName, false);
            this.GetComponent<MeshCollider>().enabled = true;
            if (base.objectPathPoint != null)
            {
                base.objectPathPoint.PointObjects.Add(this);
            }
        }

        public bool IsOpened
        {
            get
            {
                // Objects that are not ferns have no fern animator and always report closed.
                if (this.fernAnimator == null)
                {
                    return false;
                }
                return this.fernAnimator.GetBool(kIsOpenedBoolName);
            }
        }
    }
}

/*
 * Receives animation events by method name and forwards them to the referenced Worker, pairing
 * each effect spawn with a sound; Spawn_TakeEffect only plays a sound. Unity animation events call
 * these methods on components of the animated GameObject, so the names must match the events.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class WorkerAnimationEvents : MonoBehaviour
    {
        public Worker target;

        public void Spawn_PickEffect()
        {
            target.Spawn_PickEffect();
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_worker_mine);
        }

        public void Spawn_HummerEffect()
        {
            target.Spawn_HummerEffect();

            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_worker_build);
        }

        public void Spawn_AxeEffect()
        {
            target.Spawn_AxeEffect();

            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_worker_cut);
        }

        public void Spawn_TakeEffect()
        {
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_farming_resources);
        }
    }
}

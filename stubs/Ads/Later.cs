// Stand-in plumbing shared by the ad SDK stand-ins: an SDK's native side answers on a later frame,
// so callbacks are raised from a coroutine one frame after the call.
using System;
using System.Collections;
using UnityEngine;

namespace AdsSdkStandIn
{
    internal static class Later
    {
        sealed class Host : MonoBehaviour { }

        static Host host;

        /// Runs the action on the next frame of UnityEngine.Runtime.
        public static void NextFrame(Action action)
        {
            if (host == null)
            {
                var go = new GameObject("AdsSdkCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<Host>();
            }
            host.StartCoroutine(Run(action));
        }

        static IEnumerator Run(Action action)
        {
            yield return null;
            action();
        }
    }
}

using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// Prefabs of the special objects and enemies of the level scene.
        static void SpecialPrefabs(ObjectsManager objects)
        {
        }
    }
}

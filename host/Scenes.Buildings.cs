using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// Prefabs of the buildings, farms, trees and landmarks of the level scene.
        static void BuildingPrefabs(ObjectsManager objects)
        {
        }
    }
}

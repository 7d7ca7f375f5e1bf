using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// Loader, MetaMap, MetaMapExtra and Comics01..Comics11.
        static void RegisterMapScenes()
        {
        }
    }
}

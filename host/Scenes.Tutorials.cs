using TimeManagerEngine;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// The tutorial of each level it is for, as TutorialsManager's list in the level scene.
        static void TutorialPrefabs(TutorialsManager tutorials)
        {
        }
    }
}

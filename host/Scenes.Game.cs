using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// Game_temp: the level scene.
        static void RegisterGameScene()
        {
            Runtime.RegisterScene("Game_temp", () => { });
        }
    }
}

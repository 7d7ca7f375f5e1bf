namespace TimeManagerEngine
{
    // Менеджер окон текущей сцены, доступный из окон.
    public class wqSingleWindowManager : wqLocalSingletonBehaviour<wqSingleWindowManager>
    {
        /// <summary>
        /// As a scene singleton, this is forgotten when its scene unloads.
        /// </summary>
        public wqWindowManager wndManager;
    }
}

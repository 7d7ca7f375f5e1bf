/*
 * Credits window whose OK button switches the single window manager back to the settings panel.
 */
namespace TimeManagerEngine
{
    public class CreditsPanel: wqWindowCustomClip
    {
        public void OnButtonOk_Clicked()
        {
            wqLocalSingletonBehaviour<wqSingleWindowManager>.I.wndManager.ChangeWndTo("SettingsPanel", true, true, true);
        }
    }
}

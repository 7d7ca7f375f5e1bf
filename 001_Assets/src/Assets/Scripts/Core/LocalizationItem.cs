/*
 * Once, in Start, sets this object's text to LocalizationManager's string for stringId. A
 * tk2dTextMesh takes priority; failing that, a Unity UI Text is used, and with neither component
 * nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TimeManagerEngine
{
    public class LocalizationItem : MonoBehaviour
    {
        public string stringId;

        void Start()
        {
            tk2dTextMesh tk2d = GetComponent<tk2dTextMesh>();

            if (tk2d != null)
            {
                tk2d.text = LocalizationManager.GetLocalizedString(stringId);
                // A tk2d text mesh only shows the new text after Commit rebuilds it.
                tk2d.Commit();
            }
            else
            {
                Text uText = GetComponent<Text>();
                if (uText)
                {
                    uText.text = LocalizationManager.GetLocalizedString(stringId);
                }
            }
        }
    }
}

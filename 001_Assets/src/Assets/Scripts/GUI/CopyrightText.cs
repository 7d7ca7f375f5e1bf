using UnityEngine;
using UnityEngine.UI;

namespace TimeManagerEngine
{
    public class CopyrightText : MonoBehaviour
    {
        public tk2dTextMesh copyrightText;
        public Text m_CopyrightText;

        private void Start()
        {
            // Prefers the assigned tk2d text. Without it, the serialized UI Text is replaced by a
            // Text found on this object, and if neither exists nothing is written.
            if (copyrightText)
            {
                copyrightText.text = ProjectSettings.I.copyright;
                copyrightText.Commit();
            }
            else
            {
                m_CopyrightText = GetComponent<Text>();
                if (m_CopyrightText)
                {
                    m_CopyrightText.text = ProjectSettings.I.copyright;
                }
            }
        }
    }
}

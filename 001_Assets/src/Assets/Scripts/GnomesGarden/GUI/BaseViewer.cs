/*
 * Base for views that show and hide a chosen GameObject, by default their own.
 */
using UnityEngine;

namespace GnomesGarden.GUI
{
    public abstract class BaseViewer : MonoBehaviour
    {
        [SerializeField]
        GameObject objectsToHide = null;

        [SerializeField]
        bool hideOnAwake = false;

        /// <summary>
        /// Subclasses that override Awake must call this, since Show and Hide rely on objectsToHide
        /// being filled here. With hideOnAwake set, the target starts inactive.
        /// </summary>
        protected virtual void Awake()
        {
            if (this.objectsToHide == null)
            {
                this.objectsToHide = this.gameObject;
            }

            this.objectsToHide.SetActive(!this.hideOnAwake);
        }

        public virtual void Show()
        {
            this.objectsToHide.SetActive(true);
        }

        public virtual void Hide()
        {
            this.objectsToHide.SetActive(false);
        }
    }
}

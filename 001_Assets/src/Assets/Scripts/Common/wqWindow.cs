/*
 * Window base class that keeps show and hide state flags. Show and Hide put the window in a
 * transitional state: both flags are false and IsAnimatePlaying is true. Without IsAnimated the
 * window passes straight through the start and finish hooks. Otherwise it stays transitional until
 * OnFinishShow or OnFinishHide is called. Awake records the initial local transform and marks the
 * window hidden.
 */
using UnityEngine;
namespace TimeManagerEngine
{
    // Базовое окно: состояния показа/скрытия, которыми управляет wqWindowManager.
    public class wqWindow : MonoBehaviour
    {
        #region fields
        [SerializeField]
        private string windowName;
        [SerializeField]
        private bool isAlternateAnims;
        protected Vector3 defaultPos;
        /// <summary>
        /// Vector3.one only holds until Awake replaces it with the actual local scale.
        /// </summary>
        protected Vector3 defaultScale = Vector3.one;
        protected Vector3 defaultRotation;
        #endregion

        #region properties
        public string WindowName
        {
            get { return windowName; }
            set { windowName = value; }
        }
        public bool IsShowed { get; private set; }
        public bool IsHidden { get; private set; }
        public bool IsAnimatePlaying { get; private set; }
        public bool IsAnimated { get; set; }
        public bool IsReverse { get; set; }
        public bool IsAlternateAnims
        {
            get { return isAlternateAnims; }
            set { isAlternateAnims = value; }
        }
        #endregion

        #region methods
        protected virtual void Awake()
        {
            // The local position, scale and rotation at Awake are stored so subclasses can restore
            // the initial placement.
            defaultPos = transform.localPosition;
            defaultScale = transform.localScale;
            defaultRotation = transform.localEulerAngles;
            IsHidden = true;
        }

        public virtual void SetLayer(float layer)
        {
        }

        public virtual void Show()
        {
            // IsShowed and IsHidden are both false between start and finish, which lets callers
            // detect a transition in progress.
            IsShowed = false;
            IsHidden = false;
            IsAnimatePlaying = true;
            // Nothing here calls the hooks for animated windows. A subclass overriding a finish
            // hook must call the base, or IsShowed or IsHidden never becomes true.
            if (!IsAnimated)
            {
                OnStartShow();
                OnFinishShow();
            }
        }

        public virtual void Hide()
        {
            IsShowed = false;
            IsHidden = false;
            IsAnimatePlaying = true;
            if (!IsAnimated)
            {
                OnStartHide();
                OnFinishHide();
            }
        }

        protected virtual void OnStartShow()
        {
        }

        protected virtual void OnFinishShow()
        {
            IsShowed = true;
            IsAnimatePlaying = false;
        }

        protected virtual void OnStartHide()
        {
        }

        protected virtual void OnFinishHide()
        {
            IsHidden = true;
            IsAnimatePlaying = false;
        }
        #endregion
    }
}

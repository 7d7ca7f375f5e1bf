using UnityEngine;
namespace TimeManagerEngine
{
    // Одиночка на время сцены: экземпляр регистрируется в Awake и забывается в OnDestroy.
    public class wqLocalSingletonBehaviour<T> : MonoBehaviour where T : wqLocalSingletonBehaviour<T>
    {
        private static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        public static T Instance
        {
            get { return I; }
        }

        public static bool Inited
        {
            get { return instance != null; }
        }

        protected virtual void Awake()
        {
            // Each Awake overwrites the slot, so the newest instance wins.
            instance = (T)this;
            DoAwake();
        }

        public virtual void DoAwake()
        {
        }

        public virtual void OnDestroy()
        {
            // When an older, replaced instance is destroyed, it neither calls DoDestroy nor clears
            // the newer registration.
            if (ReferenceEquals(instance, this))
            {
                DoDestroy();
                instance = null;
            }
        }

        public virtual void DoDestroy()
        {
        }
    }
}

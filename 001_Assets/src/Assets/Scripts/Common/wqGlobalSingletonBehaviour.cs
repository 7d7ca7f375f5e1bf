using UnityEngine;
namespace TimeManagerEngine
{
    // Одиночка на всё время игры: переживает загрузку сцен, второй экземпляр уничтожается.
    public class wqGlobalSingletonBehaviour<T> : MonoBehaviour where T : wqGlobalSingletonBehaviour<T>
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
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }

        public static T Instance
        {
            get { return I; }
        }

        protected virtual void Awake()
        {
            // A second copy, such as one that came back with a reloaded scene, destroys its whole
            // GameObject and skips DoAwake.
            if (instance != null && !ReferenceEquals(instance, this))
            {
                Destroy(gameObject);
                return;
            }
            instance = (T)this;
            DontDestroyOnLoad(gameObject);
            DoAwake();
        }

        public virtual void DoAwake()
        {
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }
    }
}

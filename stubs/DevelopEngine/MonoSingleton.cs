// Stands in for DevelopEngine's MonoSingleton<T>: the scene's one T, else a new GameObject carrying a T.
using UnityEngine;

namespace DevelopEngine
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}

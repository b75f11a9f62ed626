using UnityEngine;

namespace external
{
    /// <summary>
    /// One kept instance of T: getInstance returns the live one, or makes a new object named after
    /// T that lasts through scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T getInstance()
        {
            if (s_Instance == null)
            {
                GameObject instanceObject = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(instanceObject);
                s_Instance = instanceObject.AddComponent<T>();
            }
            return s_Instance;
        }
    }
}

using UnityEngine;

/// <summary>
/// One instance of T per scene, reached as Singleton<T>.Get. The instance is found in the scene the
/// first time it is asked for, and again after the scene that held it is gone.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Get
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
            }
            return instance;
        }
    }
}

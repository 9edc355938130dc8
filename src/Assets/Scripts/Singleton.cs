using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind managers. Instance is the scene's object of T, created when
/// the scene has none; IsNull tells that there is none, as while the scene shuts down.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    public static bool IsNull
    {
        get { return _instance == null && FindObjectOfType<T>() == null; }
    }
}

using UnityEngine;

/// <summary>
/// One shared component of type T. Each subclass calls InitInstance from its Awake; Instance finds
/// or creates the component when none has registered yet.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // A found component is not stored here: its own Awake registers it, so
                // AfterInitInstance still runs for it.
                T found = FindObjectOfType<T>();
                if (found != null)
                {
                    return found;
                }
                // AddComponent runs Awake, which calls InitInstance.
                return new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected void InitInstance()
    {
        if (instance == this)
        {
            return;
        }
        instance = this as T;
        AfterInitInstance();
    }

    public virtual void AfterInitInstance() { }
}

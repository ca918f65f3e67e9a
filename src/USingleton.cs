using UnityEngine;

/// <summary>
/// 组件单例: the component registers itself when the engine wakes it.
/// </summary>
public class USingleton<T> : MonoBehaviour where T : USingleton<T>
{
    private static T s_instance;

    public static T Instance()
    {
        return s_instance;
    }

    protected virtual void Awake()
    {
        s_instance = (T)this;
    }
}

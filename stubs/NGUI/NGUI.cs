// Stand-in for the NGUI user-interface plug-in: a plain replacement written from the project's calls. Nothing is
// drawn; each label text that is set is printed with the label's object path (this stand-in's screen).
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    private string _text;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;
            Console.WriteLine("[screen] " + PathOf(transform) + ": " + value);
        }
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UITexture : MonoBehaviour
{
    public Texture2D mainTexture;
    public int width;
    public int height;
}

public class UIButton : MonoBehaviour
{
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

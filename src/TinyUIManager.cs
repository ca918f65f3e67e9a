/*
 * Builds a loading view and a message box under the given root as named child paths. The
 * TLoadingUI and TMessageBox components are attached only after their children exist, and then
 * initialised. The rest of the methods forward show, hide and progress calls to those two
 * components. Setup must run first, since every other method uses the fields it fills. The box
 * starts hidden, and each show decides afresh whether the cancel button appears.
 */
using UnityEngine;

/// <summary>
/// 启动界面管理: builds the loading view and the message box in code, with the children that TLoadingUI
/// and TMessageBox look up, and drives them during the update.
/// </summary>
public class TinyUIManager
{
    private static TinyUIManager s_instance;
    public static TinyUIManager Instance
    {
        get {
            if (null == s_instance) {
                s_instance = new TinyUIManager();
            }
            return s_instance;
        }
    }

    private TLoadingUI _loadingUI;
    private TMessageBox _messageBox;
    private GameObject _cancelButton;

    public bool Startup { get; private set; }

    public void Setup(GameObject root)
    {
        GameObject loading = AddChild(root, "LoadingUI");
        AddChild(loading, "LoadPanel/progressbar").AddComponent<UIProgressBar>();
        AddChild(loading, "LoadPanel/progress").AddComponent<UILabel>();
        AddChild(loading, "LoadPanel/bg");
        AddChild(loading, "Loadbg/loadscenebg").AddComponent<UITexture>();
        _loadingUI = loading.AddComponent<TLoadingUI>();
        // Init runs after the LoadPanel and Loadbg children are added, so it can find them.
        _loadingUI.Init();

        GameObject box = AddChild(root, "MessageBox");
        AddChild(box, "panel/tipslab").AddComponent<UILabel>();
        AddChild(box, "panel/title/Label").AddComponent<UILabel>();
        AddChild(box, "panel/confirmbtn").AddComponent<UIButton>();
        AddChild(box, "panel/confirmbtn/Label").AddComponent<UILabel>();
        // Kept so that ShowBox can switch the cancel button on or off per call.
        _cancelButton = AddChild(box, "panel/cancelbtn");
        _cancelButton.AddComponent<UIButton>();
        AddChild(box, "panel/cancelbtn/Label").AddComponent<UILabel>();
        _messageBox = box.AddComponent<TMessageBox>();
        _messageBox.Init();
        // Hidden straight away; it appears only through ShowMessageBox or ShowMessageBoxNoCancel.
        _messageBox.Hide();

        Startup = true;
    }

    /// <summary>
    /// Creates the objects of the path that do not stand yet and returns the last one.
    /// </summary>
    private static GameObject AddChild(GameObject parent, string path)
    {
        // Walks the path one name at a time, reusing existing objects. For example,
        // "LoadPanel/progressbar" creates LoadPanel and progressbar. A later "LoadPanel/progress"
        // finds LoadPanel and only adds progress.
        Transform current = parent.transform;
        foreach (string name in path.Split('/'))
        {
            // Looks up one name under the current object, since the path was split at '/' above.
            Transform child = current.FindChild(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.parent = current;
            }
            current = child;
        }
        return current.gameObject;
    }

    public void EnableProgress(bool enable)
    {
        _loadingUI.EnableProgress(enable);
    }

    public void SetLoadingProgress(float progress, string tips)
    {
        _loadingUI.SetProgress(progress, tips);
    }

    public void ShowMessageBox(UIEventListener.VoidDelegate onOK, UIEventListener.VoidDelegate onCancel, string text)
    {
        ShowBox(onOK, onCancel, text, true);
    }

    public void ShowMessageBoxNoCancel(UIEventListener.VoidDelegate onOK, UIEventListener.VoidDelegate onCancel, string text)
    {
        // onCancel is still handed to the box although its cancel button is hidden.
        ShowBox(onOK, onCancel, text, false);
    }

    private void ShowBox(UIEventListener.VoidDelegate onOK, UIEventListener.VoidDelegate onCancel, string text, bool withCancel)
    {
        // Set on every show, so a box shown without cancel does not leave the button hidden for
        // the next ShowMessageBox.
        _cancelButton.SetActive(withCancel);
        _messageBox.MessageBox(onOK, onCancel, text);
        _messageBox.Show();
    }

    public void HideMessageBox()
    {
        _messageBox.Hide();
    }

    public void ShowLoadingUI(bool show)
    {
        if (show)
        {
            _loadingUI.Show();
        }
        else
        {
            _loadingUI.Hide();
        }
    }

    public void HideUpdateLoadProcess()
    {
        _loadingUI.SetLoadPanelHide();
    }
}

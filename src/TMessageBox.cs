using UnityEngine;
/// <summary>
/// 通用Panel框
/// </summary>
public class TMessageBox : MonoBehaviour
{
    public UILabel LabelContent;
    public UILabel LabelConfirm;
    public UILabel LabelCancel;
    public UILabel LabelTitle;
    public UIButton ButtonConfirm;
    public UIButton ButtonCancel;
    private object arg1 = null; 
    private object arg2 = null; 
    private object arg5 = null;
    private bool _noCancel = false;
    /// <summary>
    /// Shows the box and binds its children by fixed paths, so a missing path throws. With noCancel
    /// the cancel button is never bound, and MessageBox then skips all cancel handling.
    /// </summary>
    public bool Init(bool noCancel = false)
    {
        gameObject.SetActive(true);

        // GetComponentsInChildren(true) also finds inactive labels. The [0] throws when none
        // exists.
        LabelContent = transform.FindChild("panel/tipslab").GetComponentsInChildren<UILabel>(true)[0];
        LabelConfirm = transform.FindChild("panel/confirmbtn/Label").GetComponentsInChildren<UILabel>(true)[0];
        ButtonConfirm = transform.FindChild("panel/confirmbtn").GetComponentsInChildren<UIButton>(true)[0];
        LabelTitle = transform.FindChild("panel/title/Label").GetComponentsInChildren<UILabel>(true)[0];

        UIEventListener listen;

        listen = UIEventListener.Get(ButtonConfirm.gameObject);
        listen.onClick += OnClickConfirm;
        _noCancel = noCancel;
        if (!noCancel)
        {
            LabelCancel = transform.FindChild("panel/cancelbtn/Label").GetComponentsInChildren<UILabel>(true)[0];
            ButtonCancel = transform.FindChild("panel/cancelbtn").GetComponentsInChildren<UIButton>(true)[0];
            listen = UIEventListener.Get(ButtonCancel.gameObject);
            listen.onClick += OnClickCancel;
        }
       
        return true;
    }

    /// <summary>
    /// arg1 and arg2 are the confirm and cancel callbacks, arg3 is the text and arg4 an optional
    /// confirm caption. Callbacks that are not VoidDelegate become null through "as" and are
    /// ignored.
    /// </summary>
    public void MessageBox(object arg1, object arg2, object arg3, object arg4 = null,object arg5 = null)
    {
        UIEventListener UIEventConfirm = null;
        UIEventListener UIEventCancel = null;
        UIEventConfirm = UIEventListener.Get(ButtonConfirm.gameObject);
        // The previous call's callbacks are removed before the new ones are added, so a reused box
        // does not also fire the last call's handlers.
        if (this.arg1 != null)
        {
            UIEventListener.VoidDelegate onClickConfirm = this.arg1 as UIEventListener.VoidDelegate;
            UIEventConfirm.onClick -= onClickConfirm;
        }
        if (!_noCancel)
        {
            UIEventCancel = UIEventListener.Get(ButtonCancel.gameObject);

            LabelCancel.text = StringTable.STR_5;
        }
        if (this.arg2 != null && UIEventCancel != null)
        {
            UIEventListener.VoidDelegate onClickCancel = this.arg2 as UIEventListener.VoidDelegate;
            UIEventCancel.onClick -= onClickCancel;
        } 
        if (arg1 != null && UIEventConfirm != null)
        {
            UIEventListener.VoidDelegate onClickConfirm = arg1 as UIEventListener.VoidDelegate;
            UIEventConfirm.onClick += onClickConfirm;
        }
        if (arg2 != null && UIEventCancel != null)
        {
            UIEventListener.VoidDelegate onClickCancel = arg2 as UIEventListener.VoidDelegate;
            UIEventCancel.onClick += onClickCancel;
        }

        this.arg1 = arg1;
        this.arg2 = arg2;
        this.arg5 = arg5;
        // Throws InvalidCastException unless arg3 is a string or null.
        LabelContent.text = (string)arg3;
        if (arg4 != null) 
        {
            LabelConfirm.text = (string)arg4;
        }
        else
        {
            LabelConfirm.text = StringTable.STR_4;
        }
        if(LabelTitle)
        {
            LabelTitle.text = StringTable.STR_1004;
        }
        
    }
    /// <summary>
    /// Added in Init before any MessageBox callback, so the box hides before the caller's confirm
    /// handler runs.
    /// </summary>
    void OnClickConfirm(GameObject go)
    {

        gameObject.SetActive(false);
    }
    void OnClickCancel(GameObject go)
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

/*
 * Runs a reusable confirm/cancel dialog. Init finds the labels and buttons under fixed child paths
 * and subscribes handlers that hide the box on either click. MessageBox then swaps the caller's
 * callbacks onto the same buttons and fills in the texts. Init must run before MessageBox, and the
 * noCancel setting given to Init decides whether the cancel parts exist.
 */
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
    private object _onConfirm = null; 
    private object _onCancel = null; 
    private object arg5 = null;
    /// <summary>
    /// When true, the cancel label and button are never looked up and stay null, so every cancel
    /// step in MessageBox is skipped.
    /// </summary>
    private bool _noCancel = false;
    public bool Init(bool noCancel = false)
    {
        gameObject.SetActive(true);

        LabelContent = transform.FindChild("panel/tipslab").GetComponentsInChildren<UILabel>(true)[0];
        LabelConfirm = transform.FindChild("panel/confirmbtn/Label").GetComponentsInChildren<UILabel>(true)[0];
        ButtonConfirm = transform.FindChild("panel/confirmbtn").GetComponentsInChildren<UIButton>(true)[0];
        LabelTitle = transform.FindChild("panel/title/Label").GetComponentsInChildren<UILabel>(true)[0];

        UIEventListener listen;

        listen = UIEventListener.Get(ButtonConfirm.gameObject);
        // Subscribed before any MessageBox callback, so a click hides the box first and the
        // caller's callback may then show it again.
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
    /// onConfirm and onCancel are the confirm and cancel callbacks, text is the text and confirmText an
    /// optional confirm caption. Callbacks that are not VoidDelegate become null through "as" and are
    /// ignored.
    /// </summary>
    public void MessageBox(object onConfirm, object onCancel, object text, object confirmText = null,object arg5 = null)
    {
        UIEventListener UIEventConfirm = null;
        UIEventListener UIEventCancel = null;
        UIEventConfirm = UIEventListener.Get(ButtonConfirm.gameObject);
        // Removes the callback from the previous call, so calling with A and then B leaves only B
        // subscribed; a stored object that is not a VoidDelegate casts to null and removes
        // nothing.
        if (this._onConfirm != null)
        {
            UIEventListener.VoidDelegate onClickConfirm = this._onConfirm as UIEventListener.VoidDelegate;
            UIEventConfirm.onClick -= onClickConfirm;
        }
        if (!_noCancel)
        {
            UIEventCancel = UIEventListener.Get(ButtonCancel.gameObject);

            // Reset on each call so that the caption follows the current StringTable language.
            LabelCancel.text = StringTable.STR_5;
        }
        if (this._onCancel != null && UIEventCancel != null)
        {
            UIEventListener.VoidDelegate onClickCancel = this._onCancel as UIEventListener.VoidDelegate;
            UIEventCancel.onClick -= onClickCancel;
        } 
        if (onConfirm != null && UIEventConfirm != null)
        {
            UIEventListener.VoidDelegate onClickConfirm = onConfirm as UIEventListener.VoidDelegate;
            UIEventConfirm.onClick += onClickConfirm;
        }
        if (onCancel != null && UIEventCancel != null)
        {
            UIEventListener.VoidDelegate onClickCancel = onCancel as UIEventListener.VoidDelegate;
            UIEventCancel.onClick += onClickCancel;
        }

        this._onConfirm = onConfirm;
        this._onCancel = onCancel;
        this.arg5 = arg5;
        // Throws InvalidCastException unless text is a string or null.
        LabelContent.text = (string)text;
        // A null caption restores StringTable.STR_4, so a custom caption from an earlier call does
        // not linger.
        if (confirmText != null) 
        {
            LabelConfirm.text = (string)confirmText;
        }
        else
        {
            LabelConfirm.text = StringTable.STR_4;
        }
        // Unity's bool conversion is false for null or destroyed objects.
        if(LabelTitle)
        {
            LabelTitle.text = StringTable.STR_1004;
        }
        
    }
    /// <summary>
    /// Only hides the box; the caller's callback on the same button does the actual work.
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

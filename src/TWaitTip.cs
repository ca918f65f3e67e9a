using UnityEngine;

public class TWaitTip : MonoBehaviour
{
    public GameObject WaitView;
    private float m_startTime;
    private float m_interval;

    private DelegateWaitTip onEventReadTip;

    public void Init()
    {
        gameObject.SetActive(true);

        WaitView = transform.FindChild("loadingimage").gameObject; 
    }

    /// <summary>
    /// With interval 0 no timeout is scheduled, and only Hide stops the spin.
    /// </summary>
    public void Show(float interval = 0, DelegateWaitTip callback = null)
    {
        gameObject.SetActive(true);
        onEventReadTip = callback;

        m_startTime = Time.realtimeSinceStartup;
        CancelInvoke("PlayAnimation");
        CancelInvoke("CheckAnimTime");

        // Rotates 20 degrees about the z axis through the world origin every 0.1 s.
        InvokeRepeating("PlayAnimation", 0, 0.1f);

        if (interval > 0)
        {
            m_interval = interval;
            InvokeRepeating("CheckAnimTime", 0, 1f);
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
        CancelInvoke("PlayAnimation");
        CancelInvoke("CheckAnimTime");
    }

    private void PlayAnimation()
    {
        WaitView.transform.RotateAround(Vector3.zero, Vector3.forward, -20);
    }

    private void CheckAnimTime()
    {
        // Checked once per second, so an interval of 2.7 fires on the first check after 2.7 s.
        // Hide runs before the one-shot callback, so the callback may call Show again.
        if (Time.realtimeSinceStartup - m_startTime > m_interval){
            Hide();
            if (onEventReadTip != null)
            {
                onEventReadTip();
                onEventReadTip = null;
            }
        }
    }
}

/*
 * Drives a loading screen. Init looks up the progress bar, an optional progress label and an
 * optional background texture under fixed child paths, scales the UI, and starts a coroutine that
 * loads a background image from local assets. Callers then report progress through SetProgress,
 * which shows the bar on the first positive value and writes either a given tip or a percentage
 * built from StringTable.STR_47. Show, Hide and SetLoadPanelHide toggle the whole screen or its
 * progress parts, and AdaptiveUI reapplies full-screen fitting to the background.
 */
using System.Collections;
using UnityEngine;

public class TLoadingUI : MonoBehaviour
{
    public UILabel LabelProgress;
    public UIProgressBar SliderLoadProgress;
    private UITexture _texBG;

    private bool m_enableProgress = false;


    public bool Init(bool enableProgress = false)
    {
        // Activated first because StartCoroutine below fails on an inactive GameObject.
        gameObject.SetActive(true);

        // LoadPanel/progressbar with a UIProgressBar is required; the label and background lookups
        // below tolerate their absence.
        SliderLoadProgress = transform.FindChild("LoadPanel/progressbar").GetComponentsInChildren<UIProgressBar>(true)[0];
        Transform tf = transform.FindChild("LoadPanel/progress");
        if (tf != null)
        {
            LabelProgress = tf.GetComponentsInChildren<UILabel>(true)[0];
        }

        Transform bg = transform.FindChild("Loadbg/loadscenebg");
        if (bg != null)
        {
            _texBG = bg.GetComponent<UITexture>();
        }

        //正式平台不设置背景自适应
        if (GameEntry.Instance().AdaptiveType != AdaptiveScreenType.None && _texBG != null)
		{
			GameEntry.Instance().AdaptiveFullScreenUI(_texBG);
		}
		
		//设置UI根节点缩放比
		GameEntry.Instance().AdaptiveUI(gameObject);

        StartCoroutine(SetLoadBackground());

        SliderLoadProgress.gameObject.SetActive(enableProgress);
        
        return true;
    }

    /// <summary>
    /// 异步加载登录背景
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetLoadBackground()
    {
        string loadingPath = UpdateManager.Instance.GetLocalAssetPath("gameLoading.png");
        WWW www = new WWW(loadingPath);
        // Waits for the load; if the load succeeds but yields no texture, control falls to the
        // final Dispose without trying the fallback image.
        yield return www;
        if (string.IsNullOrEmpty(www.error) == true)
        {
            Texture2D tex = www.texture;
            if (tex != null) {
                SetLoadingBg(tex);
				www.Dispose();
				www = null;
				yield break;
            }
        }
        else
        {
            //加载替补图
            string filepath = UpdateManager.Instance.GetLocalAssetPath("Textures/Textures_2000.png");
            www = new WWW(filepath);
            yield return www;
            // A failed fallback only releases the request; the background keeps whatever texture
            // it already had.
            if (string.IsNullOrEmpty(www.error) != true)
            {
                www.Dispose();
				www = null;
				yield break;
            }

            Texture2D tex = www.texture;
            if (tex != null)
            {
                SetLoadingBg(tex);
            }
        }

		www.Dispose();
		www = null;
    }
    
    public void AdaptiveUI()
    {
        if (_texBG != null) {
            Log.Write(LogLevel.INFO, "-----LoadingUI AdaptiveFullScreenUI");
            GameEntry.Instance().AdaptiveFullScreenUI(_texBG);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
        // The label is hidden as well, and Show does not reactivate it.
        if (LabelProgress != null)
        {
            LabelProgress.gameObject.SetActive(false);
        }
    }

    public void EnableProgress(bool enable)
    {
        SliderLoadProgress.gameObject.SetActive(enable);

        m_enableProgress = enable;
    }

    public void SetProgress(float progress, string tips)
    {
        // A positive value shows the bar even when Init or EnableProgress hid it.
        if (!m_enableProgress && progress > 0) {
            m_enableProgress = true;
            SliderLoadProgress.gameObject.SetActive(true);
        }

        // Zero and negative values both show 0.0% and reset the bar to 0.
        if (progress <= 0)
        {
            if (LabelProgress != null && string.IsNullOrEmpty(tips))
            {
                LabelProgress.text = StringTable.STR_47 + (0).ToString("N1") + "%";
            }
            else if (LabelProgress != null)
            {
                LabelProgress.text = tips;
            }
            SliderLoadProgress.value = 0;
        }
        else
        {
            if (LabelProgress != null && string.IsNullOrEmpty(tips))
            {
                // For example, progress 0.456 with empty tips gives STR_47 followed by "45.6%"; N1
                // rounds to one decimal and uses the current culture's separators.
                LabelProgress.text = StringTable.STR_47 + (progress * 100).ToString("N1") + "%";
            }
            else if (LabelProgress != null)
            {
                LabelProgress.text = tips;
            }
            SliderLoadProgress.value = progress;
        }
         
        
    }
    public void SetLoadingBg(Texture2D tex)
    {
        if (_texBG != null)
        {
            _texBG.mainTexture = tex;
        }
    }

	 public void SetLoadPanelHide() {
        if( SliderLoadProgress != null)
        {
            SliderLoadProgress.gameObject.SetActive(false);
        }
        if( LabelProgress != null)
        {
            LabelProgress.gameObject.SetActive(false);
        }

        Transform tf = transform.FindChild("LoadPanel/bg");
        if (tf != null)
        {
            tf.gameObject.SetActive(false);
        }
    }
}

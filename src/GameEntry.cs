using System;
using System.Collections;
using UnityEngine;

public enum AdaptiveScreenType
{
    None,
    FullScreen,
}

/// <summary>
/// 游戏入口: the scene's start. Builds the start-up UI, loads the file bindings, runs the update check and,
/// when it finishes, loads the game's logic module.
/// </summary>
public class GameEntry : USingleton<GameEntry>
{
    // The size the UI is laid out for.
    private const float DesignWidth = 1280f;
    private const float DesignHeight = 720f;

    public bool HotUpdate = true;
    public int CheckSum = 0;
    public AdaptiveScreenType AdaptiveType = AdaptiveScreenType.None;
    public string CurrAssetVersion = string.Empty;
    public string[] DLLModules = { "Main", null, null, null, null };

    IEnumerator Start()
    {
        TinyUIManager.Instance.Setup(gameObject);
        yield return StartCoroutine(UpdateManager.Instance.LoadFileFixBindings());
        yield return StartCoroutine(UpdateManager.Instance.CheckUpdate(gameObject, OnUpdateState));
    }

    void OnUpdateState(EUpdateStatus status, int errorCode, string tips)
    {
        if (status == EUpdateStatus.eUpdateFailure && !string.IsNullOrEmpty(tips))
        {
            TinyUIManager.Instance.SetLoadingProgress(0, tips);
        }
        else if (status == EUpdateStatus.eUpdateFinish)
        {
            gameObject.AddComponent<ModuleLoader>().Load(DLLModules);
        }
    }

    /// <summary>
    /// Scales the UI root so that the design size fits the screen.
    /// </summary>
    public void AdaptiveUI(GameObject root)
    {
        float scale = Math.Min(Screen.width / DesignWidth, Screen.height / DesignHeight);
        root.transform.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>
    /// Sizes the texture, in the UI's design units, to cover the whole screen at its own aspect.
    /// </summary>
    public void AdaptiveFullScreenUI(UITexture texture)
    {
        float fit = Math.Min(Screen.width / DesignWidth, Screen.height / DesignHeight);
        float cover = Math.Max(Screen.width / DesignWidth, Screen.height / DesignHeight);
        texture.width = (int)Math.Ceiling(DesignWidth * cover / fit);
        texture.height = (int)Math.Ceiling(DesignHeight * cover / fit);
    }
}

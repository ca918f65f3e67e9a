public enum EUpdateStatus
{
    eUpdateReady,
    eCheckNetState,
    eCheckVersionInfo,
    eCheckAssetSite,
    eUpdateAPK,
    eUpdateAssets,
    eUpdateFinish,
    eUpdateFailure,
}

public enum EUpdateErrorCode
{
    eErrorNone,
    eErrorLoad,
    eErrorParse,
    eErrorConfig,
    eErrorNet,
    eErrorNoFile,
    eErrorTimeout,
}

public enum ESceneState
{
    eSceneIdle,
}

public delegate void UpdateStateCallback(EUpdateStatus status, int errorCode, string tips);

public delegate void DelegateWaitTip();

/// <summary>
/// 资源条目: one file of the resource list, by its path under the asset root.
/// </summary>
public class AssetItem
{
    public string _relaPath;
    public int _size;
    public string md5;
    public uint _checksum;

    public AssetItem(string relaPath, int size, string md5)
    {
        _relaPath = relaPath;
        _size = size;
        this.md5 = md5;
    }
}

/// <summary>
/// 更新中心条目: the newest app version of a channel and where to download it.
/// </summary>
public class UpdateItem
{
    public string version;
    public string url;
}

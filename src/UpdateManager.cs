/*
 * Runs the client's start-up update check as one Unity coroutine, CheckUpdate, which moves through
 * fixed stages. It waits for the network and unpacks any packaged zip archives into the writable
 * data path. It then reads the local and packaged version files and loads a properties config to
 * find the server. Next it fetches a version XML, optionally per language, and an update-center
 * XML. It either downloads a new app package or diffs the server asset manifest against local
 * files and downloads the changed assets through HttpLoader. The volatile flags and counters are
 * written by OnHttpLoadCallback and the dialog callbacks and polled by the coroutine's wait loops.
 * SetWebRootSite must run before WebRoot is first read, because WebRoot caches the first value it
 * builds.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security;
using Mono.Xml;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class UpdateManager
{
    /// <summary>
    /// 1024 &lt;&lt; 10 is 1,048,576 bytes. It turns byte counts into megabytes for the size and
    /// progress fields, and it scales the 70 MB new-asset limit and the 2 MB APK read size.
    /// </summary>
    private const int MB = 1024 << 10;
    private const int KB = 1024;
    /// <summary>
    /// Sizes _dllList. ParseMasterBytes fills one slot per Script asset from index 0, so the server
    /// manifest can list at most five Script assets.
    /// </summary>
    private const int MAX_MODULE_COUNT = 5;
    /// <summary>
    /// Used in seconds in two places: the auto-accept timeout of the language prompt, and the gap
    /// between CheckNetState calls while an APK downloads.
    /// </summary>
    private const float AUTOUPDATELANGTIME = 30f;
	/// <summary>
	/// Asset manifest bundle. It is loaded from the local side and from the server, and the server
	/// bytes are written to the data path only after a complete asset update.
	/// </summary>
	public static readonly string AssetMasterFile = "wwwResource.asset";

	public static readonly string VersionFile = "newVersion.txt";
	
	public static readonly string AssetExt = ".asset";

    /// <summary>
    /// Holds "count|key". The count tells how many archives named 0.zip to count-1.zip sit in
    /// StreamingAssets. The key is compared with the copy saved in the data path to decide whether
    /// to unpack again.
    /// </summary>
    public static readonly string zipTxtFile = "zip.txt";

    /// <summary>
    /// Static root set by SetWebRootSite from the AssetRoot element, always with a trailing slash.
    /// WebRoot appends a platform folder to it.
    /// </summary>
    public static string WebSite_Root = string.Empty;

    public int _sdcardLangId;

    /// <summary>
    /// Language id from the packaged version file. Compared with the sdcard id before the data path
    /// is wiped, and with the probed OS language before the language prompt.
    /// </summary>
    public int _internalLangId;

    /// <summary>
    /// Filled from the LangFlag element of the server XML. A value of 0 means no server language
    /// was given, which switches off the multi-language overrides in the asset-update decision.
    /// </summary>
    public int _serverLangId;

    public bool _multiLangVersion;

    /// <summary>
    /// Last download failure kind. OnHttpLoadCallback sets it, CheckNetState turns it into
    /// _updateError, and it is passed to the failure callbacks as an int.
    /// </summary>
    private volatile EUpdateErrorCode _errorCode;

    private string _errorTips;

    private string _updateTips;

    private string _currApkName;

    private float _currProgress;

    /// <summary>
    /// Set when the packaged asset version is 0.0.0.0. GetLocalAssetPath then returns null instead
    /// of falling back to StreamingAssets, and a missing local manifest no longer fails the update.
    /// </summary>
    private bool _isEmptyAssetApk;
    //下载速度，单位kb
    private float _downloadSpeed;
    //需要更新的总大小，单位：MB
    private float _updateTotalSize;
    //已经更新的大小，单位：MB
    private float _downloadedSize;
    //需要更新的条目总数
    private volatile int _updateTotalCount;
    //已经更新的条目个数
    private volatile int _downloadedCount;

    /// <summary>
    /// Filled by the list overload of ParseMasterBytes with the AssetItem of each Script-type
    /// entry, in manifest order.
    /// </summary>
    public AssetItem[] _dllList = new AssetItem[MAX_MODULE_COUNT];

    public UnityEngine.AssetBundle LoadingUiAb;

    /// <summary>
    /// Read from the fix_update config key. When true, UpdateListFromByte only checks manifest
    /// entries whose path matches the Script pattern and skips all others.
    /// </summary>
    private bool m_FixUpdate;

    public bool FixUpdate
    {
        get { return m_FixUpdate; }
        set { m_FixUpdate = value; }
    }

    public string _sdcardApkVersion = "0.0.0.0";

    public string _sdcardAssetVersion = "0.0.0.0";

    public string _internalApkVersion = "0.0.0.0";

    public string _internalAssetVersion = "0.0.0.0";

    public string _serverApkVersion = "0.0.0.0";

    public string _serverAssetVersion = "0.0.0.0";

    /// <summary>
    /// The assetChecksum element of the server XML. It must equal the MD5 hex of the downloaded
    /// server manifest bytes, or the asset update stops.
    /// </summary>
    public string _serverVersionMD5 = string.Empty;

    public string _apkDownloadPath = string.Empty;

    public string _serverIp = string.Empty;

    public string _tpuid = string.Empty;

    public string _spid = string.Empty;

    public string _serverXmlPath = string.Empty;

    public List<AssetItem> NeedLoadItemList
    {
        get {return m_downloadList;}
    }

    /// <summary>
    /// Set from the updateApk element. Only the value "1" makes CheckUpdate query the update-center
    /// XML for a newer app package.
    /// </summary>
    public string _updateApkFlag = "0";

    public string _updateApkXml = string.Empty;

    public string _updateApkServer = string.Empty;

    public string _updateCenter = string.Empty;

    public string KKKWAN_Platform_ChanleId = string.Empty;

    public string KKKWAN_ChanleId = string.Empty;

    /// <summary>
    /// Created lazily on first access, with no locking. The coroutine, the dialog callbacks and the
    /// HTTP callback all share this one object.
    /// </summary>
    private static UpdateManager s_instance; 
    public static UpdateManager Instance
    {
        get {
            if (null == s_instance) {
                s_instance = new UpdateManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Raised by OnHttpLoadCallback or CheckNetState. Every wait loop in CheckUpdate exits when it
    /// turns true.
    /// </summary>
    private volatile bool _updateError;

    /// <summary>
    /// Decides whether the APK branch runs. OnHttpLoadCallback clears it once the last counted
    /// download ends with the APK name, which ends the APK wait loop.
    /// </summary>
    private volatile bool _needUpdaeAPK;

    private volatile bool _needUpdateAsset;

    /// <summary>
    /// Set by OnConfirmUpdate or OnUpdateAPK. The APK prompts spin until it or _updateError becomes
    /// true.
    /// </summary>
    private volatile bool _confirmUpdate;

    private volatile bool _confirmUpdateAsset;
    public bool HaveUpdated { get; set; }

    private bool _fromInternal;

    /// <summary>
    /// Starts at 1 so the reachability loop in CheckUpdate runs. That loop ends only when it
    /// changes to 2, and it is later set to 2 or 3 from the connection type.
    /// </summary>
    private int _networkState = 1;

    /// <summary>
    /// Rebuilt by SetWebRootSite in the same "key:value\r\n" form as VersionFile. After a
    /// successful update it is written to disk as the new version file.
    /// </summary>
    private StringBuilder m_serverVersion = new StringBuilder();
    private List<AssetItem> m_downloadList = new List<AssetItem>();

    public string AppFileExt
    {
        get {
            // The result is cached after the first non-empty value. The Windows editor is treated
            // like Android, and on any platform not listed the value stays null.
            if (!string.IsNullOrEmpty(m_appFileExt)) {
                return m_appFileExt;
            }
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
            {
                m_appFileExt = ".apk";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_appFileExt = ".ipa";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                m_appFileExt = ".exe";
            }
            else if (Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                m_appFileExt = ".swf";
            }
            return m_appFileExt;
        }
        set { m_appFileExt = value; }
    }
    public string WebRoot
    {
        get {
            // Built once from WebSite_Root plus a platform folder and then cached. If it is read
            // while WebSite_Root is still empty, only the bare folder name is kept.
            if (!string.IsNullOrEmpty(m_webRoot)) {
                return m_webRoot;
            }
            m_webRoot = WebSite_Root;
			
            //Android ,IOS, Standalone
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
				m_webRoot += "Android/";
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				m_webRoot += "IOS/";
			} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
				m_webRoot += "Standalone/";
			} else if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
				m_webRoot += "WebPlayer/";
			}
            return m_webRoot;
        }
        set { m_webRoot = value; }
    }

    /// <summary>
    /// -1 while the language prompt waits, 1 on OK or timeout, 0 on cancel. Only 1 switches
    /// _serverXmlPath to the language-specific file.
    /// </summary>
    private volatile int _confirmUpLang = -1;
    private string _errorDownFileStr = string.Empty;
    /// <summary>
    /// Data-path files found stale by UpdateListFromByte. They are deleted just before the asset
    /// download starts, so every file is replaced by its fresh copy.
    /// </summary>
    private List<string> delFilePath = new List<string>();

    public string CurrVersion
    {
        get { return m_currVersion; }
    }
    /// <summary>
    /// Shared buffer reused by GetLocalAssetPath. Each call resets it before building a new path.
    /// </summary>
    private StringBuilder m_builder = new StringBuilder();
    /// <summary>
    /// Picks where a local file is read from. If hot update is off or the packaged assets are in
    /// use, the path is always StreamingAssets plus the file-fix binding. Otherwise the data path
    /// is tried first. For example, type "Script" and name "Script_0.asset" give DataPath +
    /// "Script/Script_0.asset", prefixed with a file scheme when that file exists. A missing file
    /// falls back to StreamingAssets, or to null for an empty-asset package.
    /// </summary>
    public string GetLocalAssetPath(string assetName, string assetType = null)
    {
        m_builder.Length = 0;
		if (!GameEntry.Instance().HotUpdate || _fromInternal) {
			string assetKey = string.IsNullOrEmpty(assetType) ? assetName : string.Format("{0}/{1}", assetType, assetName);
			m_builder.AppendFormat("{0}{1}", MobileUtil.StreamingAssets , GetFileFixBinding(assetKey));
			return m_builder.ToString();
		}
        if (!string.IsNullOrEmpty(assetType)) {
            m_builder.AppendFormat("{0}{1}/{2}", MobileUtil.DataPath, assetType, assetName);
        } else {
            m_builder.AppendFormat("{0}{1}", MobileUtil.DataPath, assetName);
        }
        //使用程序安装包中的文件
        if (!File.Exists(m_builder.ToString()))
        {
            if (_isEmptyAssetApk)
            {
                return null;
            }
            m_builder.Length = 0;
            string assetKey = string.IsNullOrEmpty(assetType) ? assetName : string.Format("{0}/{1}", assetType, assetName);
            m_builder.AppendFormat("{0}{1}", MobileUtil.StreamingAssets, GetFileFixBinding(assetKey));
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_builder.Insert(0,"file://");
            }
            else
            {
                m_builder.Insert(0, "file:///");
            }
        }
        return m_builder.ToString();
    }

    public string GetServerAssetPath(string assetName, string assetType = null)
    {
        string release = string.Empty;
        string releaseTime;
        if (!string.IsNullOrEmpty(_serverAssetVersion))
        {
            releaseTime = _serverAssetVersion.Replace(".", string.Empty);
			release = "?r=" + releaseTime;
        }
        StringBuilder content = new StringBuilder();
        if (!string.IsNullOrEmpty(assetType))
        {
            content.AppendFormat("{0}{1}/{2}{3}", WebRoot, assetType, assetName, release);
        }
        else
        {
            content.AppendFormat("{0}{1}{2}", WebRoot, assetName, release);
        }
        return content.ToString();
    }

    /// <summary>
    /// Returns the Unity language value directly for any language other than Chinese. For Chinese
    /// on Android it asks the current activity's getOSLanguage. "zh-Hant-CN" and "zh_TW" map to
    /// ChineseSimplified, and every other answer, including a failed call, maps to Chinese.
    /// </summary>
    private int GetOSLanguage()
    {
        if (Application.systemLanguage != SystemLanguage.Chinese)
        {
            return (int)Application.systemLanguage;
        }
        string osLang = string.Empty;
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    if (jcls != null)
                    {
                        AndroidJavaObject jo = jcls.GetStatic<AndroidJavaObject>("currentActivity");
                        osLang = jo.Call<string>("getOSLanguage");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.Write(LogLevel.ERROR, ex.Message);
        }
        return (osLang == "zh-Hant-CN" || osLang == "zh_TW") ? (int)SystemLanguage.ChineseSimplified : (int)SystemLanguage.Chinese;
    }

    /// <summary>
    /// The update state machine. Progress and failures go both to TinyUIManager and to callback.
    /// Each failure invokes eUpdateFailure and ends the coroutine with yield break, and a full pass
    /// ends with eUpdateFinish.
    /// </summary>
    public IEnumerator CheckUpdate(GameObject go, UpdateStateCallback callback)
    {
        // A random query value appended to the XML requests, so each launch asks for a URL that
        // differs from the last one.
        string strRand = "?r=" + UnityEngine.Random.Range(1, Int32.MaxValue - 1);

        while (!TinyUIManager.Instance.Startup)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        if (null != callback)
        {
            callback.Invoke(EUpdateStatus.eUpdateReady, 0, null);
        }

        MutilLanStringTable.SwitchLang();
        TinyUIManager.Instance.EnableProgress(true);
        TinyUIManager.Instance.SetLoadingProgress(0,StringTable.STR_80);

        if (null != callback)
        {
            callback.Invoke(EUpdateStatus.eCheckNetState, 0, null);
        }
        
        // Waits one second per failed reachability check and shows "n of 8" for the first seven
        // tries. At the eighth it shows the final message but keeps waiting, because the loop only
        // ends once the network is reachable.
        int checkTimes = 0;
        while (_networkState == 1)
        {
            
            if (checkTimes == 8)
            {
                Log.Write(LogLevel.ERROR, "network is not reachable.");
                _errorTips = StringTable.STR_13;
                TinyUIManager.Instance.SetLoadingProgress(0.1f, _errorTips);
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ++checkTimes;
                if (checkTimes < 8)
                {
                    _errorTips = string.Format(StringTable.STR_7, checkTimes, 8);
                    TinyUIManager.Instance.SetLoadingProgress(0.1f, _errorTips);
                }
                yield return new WaitForSeconds(1f);
            }
            else
            {
                _networkState = 2;
            }
        }
        yield return new WaitForEndOfFrame();

        //解压加密的zip文件
        string zipKey = string.Empty;
        // The text of this file, from the data path or the package, becomes the key passed to
        // ZipHelper.UnZip for every archive below.
        string keyName = "myKey.txt";
        string myKeyPath = Instance.GetLocalAssetPath(keyName);
        WWW www = new WWW(myKeyPath);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            zipKey = string.Empty;
        }
        if (string.IsNullOrEmpty(www.text))
        {
            zipKey = string.Empty;
        }
        zipKey = www.text;

        Log.Write(LogLevel.INFO, "MyKey =" + zipKey);
        yield return null;
        bool needUnzipAsset = false;
        string sdcardZipKey = string.Empty;

        // The key part of the zip.txt already saved in the data path. A missing file, or text that
        // does not split into exactly two fields, leaves it empty.
        if (File.Exists(MobileUtil.DataPath + zipTxtFile))
        {
            string txt = File.ReadAllText(MobileUtil.DataPath + zipTxtFile);

            if (!string.IsNullOrEmpty(txt))
            {
                string[] txts = txt.Split('|');
                if (txts != null && txts.Length == 2)
                {
                    sdcardZipKey = txts[1];
                }
            }           
        }
        // Reads the packaged zip.txt. Unpacking is needed only when its key field is non-empty and
        // differs from the saved one. For example, packaged "3|b" against saved "3|a" unpacks
        // 0.zip, 1.zip and 2.zip. A count that does not parse becomes 0, and then nothing is
        // unpacked or saved.
        int zipCnt = 0;
        string zipTxtPath = MobileUtil.StreamingAssets + zipTxtFile;
        string zipTxtSavePath = MobileUtil.DataPath + zipTxtFile;
        string strZipTxt = string.Empty;

        WWW zipWWW = new WWW(zipTxtPath);
        yield return zipWWW;
        if (!string.IsNullOrEmpty(zipWWW.error))
        {
            Log.Write(LogLevel.INFO, "no zip count file to read");
            needUnzipAsset = false;//读取错误，当没有.zip包

        }
        else
        {
            strZipTxt = zipWWW.text;
            if (string.IsNullOrEmpty(strZipTxt))
            {
                needUnzipAsset = false;
            }
            else
            {
                string[] txts = strZipTxt.Split('|');
                if (txts != null && txts.Length == 2)
                {
                    try
                    {
                        zipCnt = int.Parse(txts[0]);
                    }
                    catch (Exception ex)
                    {
                        zipCnt = 0;
                        Log.Write(LogLevel.ERROR, "ex:" + ex.Message);
                    }


                    if (!string.IsNullOrEmpty(txts[1]) && sdcardZipKey != txts[1])
                    {
                        needUnzipAsset = true;
                    }

                }
            }
        }

        if (needUnzipAsset)
        {

            //先将压缩包全部覆盖到plist路径下
            if (zipCnt <= 0)
            {
                // This path also skips writing zip.txt, so the same check happens again on the
                // next launch.
                Log.Write(LogLevel.INFO, "no zip count unzip");
            }
            else
            {
                string zipItemPath = string.Empty;
                string zipItemSavePath = string.Empty;
                WWW zipItemWWW = null;
                // Each archive is read from StreamingAssets, written to the data path and then
                // unzipped there with overwrite. A read, write or unzip failure reports
                // eErrorParse and stops the whole check. An archive with no bytes is skipped
                // silently.
                for (int i = 0; i < zipCnt; ++i)
                {
                    float progress = i * 1f / zipCnt;
                    string tips = string.Format(StringTable.STR_1001, i, zipCnt); 

                    TinyUIManager.Instance.SetLoadingProgress(progress, tips);
                    yield return new WaitForEndOfFrame();

                    zipItemPath = MobileUtil.StreamingAssets + i + ".zip";
                    zipItemSavePath = MobileUtil.DataPath + i + ".zip";
                    zipItemWWW = new WWW(zipItemPath);

                    yield return zipItemWWW;
                    if (!string.IsNullOrEmpty(zipItemWWW.error))
                    {
                        Log.Write(LogLevel.ERROR, "load unzip asset error ! index=" + i + " path=" + zipItemPath);

                        zipItemWWW.Dispose();
                        zipItemWWW = null;
                        _errorCode = EUpdateErrorCode.eErrorParse;
                        _errorTips = StringTable.STR_1002;
                        if (null != callback)
                        {
                            callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                        }
                        yield break;//读取错误
                    }
                    byte[] zipBytes = zipItemWWW.bytes;

                    //写文件夹
                    if (zipBytes != null && zipBytes.Length > 0)
                    {
                        if (File.Exists(zipItemSavePath))
                        {
                            File.Delete(zipItemSavePath);
                        }
                        string path = Path.GetDirectoryName(zipItemSavePath);
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }

                        try
                        {
                            using (FileStream destFile = File.Create(zipItemSavePath))
                            {
                                destFile.Write(zipBytes, 0, zipBytes.Length);
                                destFile.Flush();
                                destFile.Close();
                                destFile.Dispose();
                            }

                            //解压包
                            if (!ZipHelper.UnZip(zipItemSavePath, MobileUtil.DataPath, true, zipKey))
                            {
                                Log.Write(LogLevel.ERROR, "unzip asset error ! index=" + i + " path=" + zipItemSavePath);

                                zipItemWWW.Dispose();
                                zipItemWWW = null;
                                _errorCode = EUpdateErrorCode.eErrorParse;
                                _errorTips = StringTable.STR_1002;
                                if (null != callback)
                                {
                                    callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                                }
                                yield break;
                            }


                        }
                        catch (Exception ex)
                        {
                            Log.Write(LogLevel.ERROR, ex.Message);
                            zipItemWWW.Dispose();
                            zipItemWWW = null;
                            _errorCode = EUpdateErrorCode.eErrorParse;
                            _errorTips = StringTable.STR_1002;
                            if (null != callback)
                            {
                                callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                            }
                            yield break;
                        }

                    }
                }

                //将txt文件存储到路径下/保存zip.txt文件
                FileStream fs = null;
                // The marker is written only after every archive has unpacked. An interrupted run
                // therefore leaves the old key in place, and all archives are unpacked again on
                // the next launch.
                if (File.Exists(zipTxtSavePath))
                {
                    fs = new FileStream(zipTxtSavePath, FileMode.Truncate);
                }
                else
                {
                    fs = File.Create(zipTxtSavePath);
                }
                if (fs != null)
                {
                    StreamWriter sw = new StreamWriter(fs);
                    try
                    {
                        sw.Write(strZipTxt);
                        sw.Flush();
                    }
                    finally
                    {
                        sw.Close();
                        sw.Dispose();
                        fs.Close();
                        fs.Dispose();

                        sw = null;
                        fs = null;
                    }
                }


            }



        }

		// Keeps the raw data-path version text. It stays empty when no local version file exists.
		string versiontext = string.Empty; //当前app版本
        TinyUIManager.Instance.SetLoadingProgress(0.15f, StringTable.STR_56);
        StoreRoot = new DirectoryInfo(MobileUtil.DataPath);
        WWW versionRequest = null;

        //本地有文件则读取本地路径
        string sdcardVersionPath = MobileUtil.DataPath + VersionFile;
        // The data-path version file wins when present and sets the sdcard versions, the sdcard
        // language and CurrVersion. If the file cannot be read, the check fails with eErrorParse.
        if (StoreRoot.Exists && File.Exists(sdcardVersionPath))
        {
            string localVersionPath = GetLocalAssetPath(VersionFile);
            versionRequest = new WWW(localVersionPath);
            while (!versionRequest.isDone)
            {
                yield return null;
            }

            if (null != versionRequest.error)
            {
                Log.Write(LogLevel.ERROR, "Load local version file error:" + localVersionPath);
                versionRequest.Dispose();
                versionRequest = null;
                _errorCode = EUpdateErrorCode.eErrorParse;
                _errorTips = StringTable.STR_84;
                if (null != callback)
                {
                    callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                }
                yield break;
            }
            else
            {
                if (null != callback)
                {
                    callback.Invoke(EUpdateStatus.eCheckVersionInfo, 0, null);
                }
                versiontext = versionRequest.text;
                string[] versionSD =  ReadVersion(versionRequest.text);
                _sdcardLangId = ReadLangId(versionRequest.text);
                _sdcardApkVersion = versionSD[0];
                _sdcardAssetVersion = versionSD[1];
                m_currVersion = _sdcardApkVersion;
            } 
        }

        TinyUIManager.Instance.SetLoadingProgress(0.2f, StringTable.STR_56);
        // The packaged version file is always read and must load. Its versions are the baseline
        // for deciding whether the data path is stale and whether an APK or asset update is newer.
        string apkVersionPath = MobileUtil.StreamingAssets + GetFileFixBinding(VersionFile);
        WWW apkVersionRequest = new WWW(apkVersionPath);

        while (!apkVersionRequest.isDone)
        {
            yield return null;
        }

        if (null != apkVersionRequest.error)
        {
            Log.Write(LogLevel.ERROR, "Load apk version file error:" + apkVersionPath);
            apkVersionRequest.Dispose();
            apkVersionRequest = null;
            _errorCode = EUpdateErrorCode.eErrorParse;
            _errorTips = StringTable.STR_84;
            if (null != callback)
            {
                callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
            }
            yield break;
        }
        else
        {
            string[] version = ReadVersion(apkVersionRequest.text);
            _internalLangId = ReadLangId(apkVersionRequest.text);
            _internalApkVersion = version[0];
            _internalAssetVersion = version[1];

            if (_internalAssetVersion == "0.0.0.0")
            {
                Log.Write(LogLevel.INFO, "当前是1个空白包");
                _isEmptyAssetApk = true;
                _fromInternal = false;
            }

            if (_internalLangId == _sdcardLangId && _sdcardAssetVersion != "0.0.0.0" && CompareVersion(_internalAssetVersion, _sdcardAssetVersion) > 0 && !_isEmptyAssetApk)
            {
                if (StoreRoot.Exists)
                {
                    foreach (DirectoryInfo dir in StoreRoot.GetDirectories())
                    {
                        dir.Delete(true);
                    }

                    foreach (FileInfo file in StoreRoot.GetFiles())
                    {
                        file.Delete();
                    }
                }
                _fromInternal = true;
                _sdcardAssetVersion = "0.0.0.0";
            }
        }
        yield return new WaitForEndOfFrame();
        TinyUIManager.Instance.SetLoadingProgress(0.25f, StringTable.STR_57);

        // Recorded after the reachability wait: 2 on carrier data, 3 otherwise.
        if (UnityEngine.Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
            _networkState = 2;
		} else {
			_networkState = 3;
		}

		if (null != callback) {
			callback.Invoke(EUpdateStatus.eCheckAssetSite, 0, null);
		}

        TinyUIManager.Instance.SetLoadingProgress(0.3f, StringTable.STR_21);

		// The config is read from the data path unless packaged assets are in use or the game runs
		// in the editor. A null local path falls back to StreamingAssets. If the first file fails,
		// developer_config.properties is tried the same way, and if both fail the check stops with
		// eErrorLoad.
		string resName = "GnGame_config.properties";                                     //正式环境
		string targetURL = MobileUtil.StreamingAssets + resName; //apk 包内路径
		if (!_fromInternal && !Application.isEditor) {
			targetURL = GetLocalAssetPath(resName);
		}
		if (string.IsNullOrEmpty(targetURL)) {
			targetURL = MobileUtil.StreamingAssets + resName;
		}
        WWW cfg = new WWW(targetURL);
        while (!cfg.isDone) {
            yield return null;
        }
        bool hasProperties = true;
        if (null != cfg.error) {
            Log.Write(LogLevel.INFO, "get local config error:" + targetURL);
            cfg.Dispose();
            cfg = null;
            resName = "developer_config.properties";
            targetURL = MobileUtil.StreamingAssets + resName;
            if (!_fromInternal && !Application.isEditor) {
                targetURL = GetLocalAssetPath(resName);
            }
            if (string.IsNullOrEmpty(targetURL))
            {
                targetURL = MobileUtil.StreamingAssets + resName;
            }

            cfg = new WWW(targetURL);
            while (!cfg.isDone) {
                yield return null;
            }
            if (null != cfg.error) {
                Log.Write(LogLevel.ERROR, "get local config error:" + targetURL);
                cfg.Dispose();
                cfg = null;

                hasProperties = false;
            }
        }

        if (!hasProperties) {
            _errorCode = EUpdateErrorCode.eErrorLoad;
            _errorTips = StringTable.STR_83;
            if (null != callback) {
                callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
            }
            yield break;
        }


        // All spaces and carriage returns are removed before each line is split on '='. Only lines
        // with exactly two parts are read, so a value containing '=' is ignored. For example,
        // "fix_update = true" becomes "fix_update=true", and multi_lang enables for any non-zero
        // integer.
        string content = cfg.text;
        content = content.Replace("\r", string.Empty);
        content = content.Replace("   ", string.Empty);
        content = content.Replace(" ", string.Empty);
        string[] lines = content.Split('\n');
        int nLineCount = lines.Length;
        string testinappid = string.Empty;
        for (int i = 0; i < nLineCount; ++i)
        {
            string[] keyValue = lines[i].Split('=');
            int nKeyValue = keyValue.Length;
            
            if (nKeyValue == 2)
            {
                if (keyValue[0] == "U8_AUTH_URL")
                {
                    _serverIp = keyValue[1];
                }
                else if (keyValue[0] == "newgame_spid")
                {
                    _spid = keyValue[1];
                }
                else if (keyValue[0] == "TESTIN_KEY")
                {
                    testinappid = keyValue[1];
                }else if ("tpuid" == keyValue[0])
                {
                    _tpuid = keyValue[1];
                }else if ("fix_update" == keyValue[0])
                {
                    try
                    {
                        m_FixUpdate = bool.Parse(keyValue[1]);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevel.ERROR, "error:" + ex.Message);
                        m_FixUpdate = false;
                    }
                }
                else if ("multi_lang" == keyValue[0])
                {
                    try
                    {
                        _multiLangVersion = Convert.ToInt32(keyValue[1]) == 0 ? false : true;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevel.ERROR, "error:" + ex.Message);
                        _multiLangVersion = false;
                    }
                }
            }
        }
        // Both the server URL and the spid are required. STR_98 is shown when the URL is missing,
        // and otherwise STR_99 for the spid.
        if (string.IsNullOrEmpty(_serverIp) || string.IsNullOrEmpty(_spid)) {
            _errorCode = EUpdateErrorCode.eErrorConfig;
            if (_serverIp == string.Empty) {
                _errorTips = StringTable.STR_98;
            }
            else if (_spid == string.Empty) {
                _errorTips = StringTable.STR_99;
            }

            if (null != callback)
            {
                callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
            }
            yield break;
        }

        #region 多语言检测代码
        // The server XML path is the server URL cut after its last '/' plus "xml/new_" and the
        // spid. For example, "a/b/auth" with spid 7 becomes "a/b/xml/new_7". A URL with no '/'
        // after index 0 leaves the path empty.
        if (!string.IsNullOrEmpty(_serverIp) && !string.IsNullOrEmpty(_spid)) {
            int nLastIndex = _serverIp.LastIndexOf('/');
            if (nLastIndex > 0) {
                _serverXmlPath = _serverIp.Substring(0, nLastIndex + 1);
                _serverXmlPath += "xml/new_" + _spid;
                // The while loop runs at most once and is left with break. A saved GameLang
                // preference is appended directly. Otherwise the OS language file is probed, then
                // English, and if neither response contains "xml" the path keeps no language
                // suffix.
                while (_multiLangVersion) {
                    if (PlayerPrefs.HasKey("GameLang")) {
                        _serverXmlPath = _serverXmlPath + "_" + PlayerPrefs.GetInt("GameLang");
                    } else {
                        int langId = GetOSLanguage();
                        string checkXmlPath = _serverXmlPath + "_" + langId;
                        Log.Write(LogLevel.INFO, string.Format("1auto select lang {0} : {1}", langId, Application.systemLanguage.ToString()));
                        WWW web = new WWW(checkXmlPath + ".xml" + strRand);
                        yield return web;
                        if (null == web.text || !web.text.Contains("xml")) {
                            langId = (int)SystemLanguage.English;
                            checkXmlPath = _serverXmlPath + "_" + langId;
                            Log.Write(LogLevel.INFO, string.Format("2auto select lang {0} : {1}", langId, Application.systemLanguage.ToString()));
                            web = new WWW(checkXmlPath + ".xml" + strRand);
                            yield return web;
                            if (null == web.text || !web.text.Contains("xml")) {
                                break;
                            }
                        }
                        // select lang dialog
                        if (langId != _internalLangId) {
                            // When the probed language differs from the packaged one, it is stored
                            // for a moment so SwitchLang shows the prompt in that language. The
                            // key is then deleted, so only an accepted choice is saved below.
                            PlayerPrefs.SetInt("GameLang", langId);
                            MutilLanStringTable.SwitchLang();

                            TinyUIManager.Instance.ShowMessageBoxNoCancel(
                                (GameObject btnOK) => { _confirmUpLang = 1; },
                                (GameObject btnCancel) => { _confirmUpLang = 0; }, StringTable.STR_1003);
                            PlayerPrefs.DeleteKey("GameLang");
                            // The prompt auto-accepts after 30 seconds and hides itself, so an
                            // unattended start-up still continues.
                            float curTime = Time.time + AUTOUPDATELANGTIME;
                            while ((-1 == _confirmUpLang)) {
                                if ((Time.time >= curTime)) {
                                    _confirmUpLang = 1;
                                    TinyUIManager.Instance.HideMessageBox();
                                    break;
                                }
                                yield return new WaitForEndOfFrame();
                            }
                        } else {
                            _confirmUpLang = 1;
                        }

                        // On acceptance the language file path is used and remembered. On cancel
                        // the path stays language-neutral and no preference is stored.
                        if (_confirmUpLang == 1) {
                            _serverXmlPath = checkXmlPath;
                            PlayerPrefs.SetInt("GameLang", langId);
                        }
                    }
                    MutilLanStringTable.SwitchLang();
                    break;
                }
                // The query value is added last, so a saved-language path and a probed path end
                // the same way.
                _serverXmlPath += ".xml" + strRand;
            }
        }
        cfg.Dispose();
        cfg = null;
        #endregion

        string serverMsr = string.Empty;
        Log.Write(LogLevel.INFO, "get www xml:" + _serverXmlPath);
        string errorMsg = string.Empty;
        // Fetches the version XML up to five times, pausing 0.3 s after each failure. errorMsg is
        // filled only from the fourth failed attempt, and its text picks the message below.
        int nTrtTime = 0;
        while (nTrtTime <= 4)
        {
            ++nTrtTime;
            WWW web = new WWW(_serverXmlPath);
            yield return web;
            if (!string.IsNullOrEmpty(web.error))
            {
                Log.Write(LogLevel.ERROR, "get web site error:" + _serverXmlPath + "__web.error try time:" + nTrtTime.ToString());
                if (nTrtTime == 4)
                {
                    errorMsg = web.error;
                }
                web.Dispose();
                web = null;
                yield return new WaitForSeconds(0.3F);
            }
            else
            {
                serverMsr = web.text;
                web.Dispose();
                web = null;
                break;
            }
        }

        if (!string.IsNullOrEmpty(serverMsr))
        {
            SetWebRootSite(serverMsr);
        }
        else
        {
            _errorCode = EUpdateErrorCode.eErrorNet;
            // Maps the request error text to a tip by substring: 502, "connect to host", "resolve
            // host", and otherwise a generic tip followed by the raw error.
            if (errorMsg.Contains("502"))
            {
                _errorTips = StringTable.STR_10;
            }
            else if (errorMsg.Contains("connect to host"))
            {
                _errorTips = StringTable.STR_9;
            }
            else if (errorMsg.Contains("resolve host"))
            {
                _errorTips = StringTable.STR_8;
            }
            else
            {
                _errorTips = StringTable.STR_97 + errorMsg;
            }
            if (null != callback)
            {
                callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
            }
            yield break;
        }

        Log.Write(LogLevel.INFO, "_updateApkFlag=" + _updateApkFlag);

        // The update center is used only when the version XML set updateApk to "1". Its URL is
        // built from the same server URL prefix as the version XML.
        if (_updateApkFlag == "1") {
            if (!string.IsNullOrEmpty(_serverIp) && !string.IsNullOrEmpty(_spid)) {

                int nLastIndex = _serverIp.LastIndexOf('/');
                if (nLastIndex > 0) {
                    _updateCenter = _serverIp.Substring(0, nLastIndex + 1);
                    _updateCenter += "xml/updatecenter.xml" + strRand;
                }
            }

            Log.Write(LogLevel.INFO, "_updateCenter:" + _updateCenter);

            // The platform channel id comes from the Android manifest, and 1000 is added to it.
            // For example, "5" becomes "1005", and a value that is missing or not a number becomes
            // "1000".
            KKKWAN_Platform_ChanleId = AndroidCall<string>("getmanifest_param", "GOWAN_Platform_ChanleId");
            int tmpId;
            int.TryParse(KKKWAN_Platform_ChanleId, out tmpId);
            //NewGameClient ChanleId translate pf_chanle_id
            tmpId += 1000;
            KKKWAN_Platform_ChanleId = tmpId.ToString();
            KKKWAN_ChanleId = AndroidCall<string>("getmanifest_param", "GOWAN_ChanleId");
            Log.Write(LogLevel.INFO, "GOWAN_Platform_ChanleId:"+ KKKWAN_Platform_ChanleId);
            Log.Write(LogLevel.INFO, "GOWAN_ChanleId:" + KKKWAN_ChanleId);
            string updateCenterText = string.Empty;
            int nUpdateTryTime = 0;
            while (nUpdateTryTime <= 4) {
                ++nUpdateTryTime;
                WWW updateCenterWeb = new WWW(_updateCenter);
                yield return updateCenterWeb;
                if (null != updateCenterWeb.error) {
                    Log.Write(LogLevel.ERROR, "get web site error:" + _updateCenter + "__web.error try time:" + nUpdateTryTime.ToString());
                    if (nUpdateTryTime == 4) {
                        errorMsg = updateCenterWeb.error;
                    }
                    updateCenterWeb.Dispose();
                    updateCenterWeb = null;
                } else {
                    updateCenterText = updateCenterWeb.text;
                    updateCenterWeb.Dispose();
                    updateCenterWeb = null;
                    break;
                }
            }

            Log.Write(LogLevel.INFO, "updateCenterText:" + updateCenterText);

            // Maps each child tag of the update-center root to its version and url children. When
            // a tag repeats, the first one is kept.
            Dictionary<string, UpdateItem> dicUpdateCenter = new Dictionary<string, UpdateItem>();
            
            if (!string.IsNullOrEmpty(updateCenterText)) {
                SecurityParser pars = new SecurityParser();
                pars.LoadXml(updateCenterText);
                SecurityElement root = pars.ToXml();
                foreach (SecurityElement subNode in root.Children) {
                    if (!string.IsNullOrEmpty(subNode.Tag)) {
                        UpdateItem item = new UpdateItem();
                        foreach (SecurityElement childNode in subNode.Children) {
                            if (childNode.Tag == "version") {
                                item.version = childNode.Text;
                            } else if (childNode.Tag == "url") {
                                item.url = childNode.Text;
                            }
                        }
                        if (!dicUpdateCenter.ContainsKey(subNode.Tag)) {
                            dicUpdateCenter.Add(subNode.Tag, item);
                        }
                    }
                }
            } else {
                _errorCode = EUpdateErrorCode.eErrorNet;
                if (errorMsg.Contains("502")) {
                    _errorTips = StringTable.STR_10;
                } else if (errorMsg.Contains("connect to host")) {
                    _errorTips = StringTable.STR_9;
                } else if (errorMsg.Contains("resolve host")) {
                    _errorTips = StringTable.STR_8;
                } else {
                    _errorTips = StringTable.STR_11 + errorMsg;
                }
                Log.Write(LogLevel.ERROR, "_errorTips" + _errorTips);
                if (null != callback) {
                    callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                }
                yield break;
            }
            // The lookup key combines both channel ids. For example, "1005" and "12" give
            // "id_1005_12". When no entry matches, no APK update is offered.
            string idkey = "id_" + KKKWAN_Platform_ChanleId + "_" + KKKWAN_ChanleId;

            Log.Write(LogLevel.INFO, "idkey=" + idkey);

            if (!dicUpdateCenter.ContainsKey(idkey)) {
                _needUpdaeAPK = false;
            } else {
                UpdateItem item = dicUpdateCenter[idkey];
                _updateApkServer = item.url;
                _currApkName = item.version + AppFileExt;
                _apkDownloadPath = MobileUtil.DataPath + _currApkName;
                _needUpdaeAPK = false;
                _needUpdaeAPK = (CompareVersion(item.version, _internalApkVersion) > 0);
                if (!string.IsNullOrEmpty(_sdcardApkVersion)) {
                    if (_sdcardApkVersion != "0.0.0.0") {
                        Log.Write(LogLevel.INFO, "_sdcardApkVersion=" + _sdcardApkVersion);
                        _needUpdaeAPK = (_needUpdaeAPK && (CompareVersion(item.version, _sdcardApkVersion) > 0));
                    }
                }
                Log.Write(LogLevel.INFO, "versionLow=" + item.version + " _internalApkVersion=" + _internalApkVersion);
            }
            Log.Write(LogLevel.INFO, "_needUpdaeAPK=" + _needUpdaeAPK);
            if (_needUpdaeAPK) {

                Log.Write(LogLevel.INFO, "_updateApkServer " + _updateApkServer);

                // The url from the XML is decoded before it is used as the download address.
                _updateApkServer = WWW.UnEscapeURL(_updateApkServer);

                Log.Write(LogLevel.INFO, "UnEscapeURL _updateApkServer: " + _updateApkServer);


                if (null != callback) {
                    callback.Invoke(EUpdateStatus.eUpdateAPK, 0, null);
                }
                yield return new WaitForEndOfFrame();
                // The first prompt asks for confirmation, and cancel quits the application. On
                // Android over mobile data a second prompt starts the download through
                // OnUpdateAPK, and on Wi-Fi the download starts at once.
                UIEventListener.VoidDelegate onOK = OnConfirmUpdate;
                UIEventListener.VoidDelegate onCancel = OnCancel;
                TinyUIManager.Instance.ShowMessageBox(onOK, onCancel, StringTable.STR_39);
                while (!_confirmUpdate && !_updateError) {
                    yield return new WaitForEndOfFrame();
                }

                if (Application.platform == RuntimePlatform.Android) {
                    if (_confirmUpdate) {
                        if (!MobileUtil.IsWifi) {
                            _confirmUpdate = false;
                            onOK = OnUpdateAPK;
                            TinyUIManager.Instance.ShowMessageBox(onOK, onCancel, StringTable.STR_79);
                            while (!_confirmUpdate && !_updateError) {
                                yield return new WaitForEndOfFrame();
                            }
                        } else {
                            OnUpdateAPK(null);
                        }
                    } else {
                        _errorTips = StringTable.STR_87;
                        if (null != callback) {
                            callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                        }
                    }

					// Gives HttpLoader up to three seconds to report that its thread has started,
					// then polls every 0.1 s until the APK flag clears, an error is set or the
					// loader stops working.
					float lastTick = Time.realtimeSinceStartup;
					while (!HttpLoader.Instance.ThreadHasStart()) {
						if (Time.realtimeSinceStartup - lastTick > (3f)) {
							Log.Write(LogLevel.INFO, "HttpLoader.Instance.ThreadHasStart() ==false");
							break;
						} else {
							yield return new WaitForSeconds(0.2f);
						}
					}
					while (_needUpdaeAPK && !_updateError && HttpLoader.Instance.Working) {
						yield return new WaitForSeconds(0.1f);
                        // Every 30 seconds CheckNetState turns a recorded download error into
                        // _updateError, which ends the wait loop.
                        if (Time.realtimeSinceStartup - lastTick > AUTOUPDATELANGTIME) {
                            CheckNetState(lastTick);
                            lastTick = Time.realtimeSinceStartup;
                        }
                        if (_downloadSpeed > 0f) {
                            _updateTips = string.Format(StringTable.STR_48, _downloadedSize,_updateTotalSize, _downloadSpeed);
								
							TinyUIManager.Instance.SetLoadingProgress(_currProgress,_updateTips);
						}
                    }

                    // The Android APK path always ends the coroutine here, so the asset check
                    // below never runs after an APK download attempt.
                    if (null != callback) {
                        if (!_updateError) {
                            m_currVersion = _serverApkVersion;
                            HaveUpdated = true;
                            callback.Invoke(EUpdateStatus.eUpdateFinish, 0, null);
                        } else {
                            _errorTips = StringTable.STR_40;
                            callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                        }
                    }

                    yield break;
                } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    Log.Write(LogLevel.INFO, "iphone force update url:" + _updateApkServer);
                } else {
                    Log.Write(LogLevel.ERROR, "unkown platform force update");
                    yield break;
                }
            }
        }

        //删除更新下载文件
        if (File.Exists(_apkDownloadPath))
        {
            // The package file named from the update center is removed once the flow reaches the
            // asset stage.
            File.Delete(_apkDownloadPath);
        }

        Log.Write(LogLevel.INFO, "serverApkVersion:" + _serverApkVersion + "internalApkVersion:" + _internalApkVersion + "serverAssetVersion:" + _serverAssetVersion + "sdcardAssetVersion:" + _sdcardAssetVersion +
            " internalAssetVersion:" + _internalAssetVersion);

        _needUpdateAsset = CompareVersion(_serverAssetVersion, _sdcardAssetVersion) > 0 && CompareVersion(_serverAssetVersion, _internalAssetVersion) > 0;

        Log.Write(LogLevel.INFO, "_serverLangId:"+ _serverLangId + "_sdcardLangId:"+ _sdcardLangId+"_internalLangId:"+ _internalLangId);
        // In multi-language builds a language change forces an update. With no data-path language,
        // the server language is compared with the packaged one. Otherwise a different language or
        // a newer version is enough.
        if (_multiLangVersion && _serverLangId != 0) {
            if (_sdcardLangId == 0) {
                if (_serverLangId != _internalLangId) {
                    _needUpdateAsset = true;
                }
            } else if ((_serverLangId != _sdcardLangId) || CompareVersion(_serverAssetVersion, _sdcardAssetVersion) > 0) {
                _needUpdateAsset = true;
            }
        }

        if (_needUpdateAsset)
        {
            if (null != callback)
            {
                callback.Invoke(EUpdateStatus.eUpdateAssets, 0, null);
            }

            yield return new WaitForEndOfFrame();

            if (null != versionRequest)
            {
                localstr = ReadVersion(versionRequest.text);
            }
            else if (null != apkVersionRequest)
            {
                localstr = ReadVersion(apkVersionRequest.text);
            }

            serverstr = ReadVersion(m_serverVersion.ToString());

            byte[] localBytes = null;

            // A null path, which only an empty-asset package gives, skips the local manifest, and
            // every server entry is then judged from the files on disk.
            string localMasterPath = GetLocalAssetPath(AssetMasterFile);

            Log.Write(LogLevel.INFO, "sdcard 或者 apk 本地资源清单" + localMasterPath);


            if (!string.IsNullOrEmpty(localMasterPath))
            {
                WWW localManifestRequest = new WWW(localMasterPath);
                yield return localManifestRequest;
                if (null != localManifestRequest.error)
                {
                    localManifestRequest.Dispose();
                    localManifestRequest = null;

                    // A local manifest that fails to load is tolerated only for an empty-asset
                    // package. Any other package stops with eErrorParse.
                    if (!_isEmptyAssetApk)
                    {
                        _errorCode = EUpdateErrorCode.eErrorParse;
                        _errorTips = StringTable.STR_85;
                        if (null != callback)
                        {
                            callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                        }
                        yield break;
                    }
                }
                else
                {
					TextAsset localtxt = localManifestRequest.assetBundle.mainAsset as TextAsset;
					if (localtxt == null) {
						yield break;
					}
                    localBytes = localtxt.bytes;
                    localManifestRequest.assetBundle.Unload(true);
                    localManifestRequest.Dispose();
                    localManifestRequest = null;
                }
            }

            string serverMasterPath = GetServerAssetPath(AssetMasterFile);

            Log.Write(LogLevel.INFO, "加载服务器资源清单" + serverMasterPath);

            WWW serverManifestRequest = new WWW(serverMasterPath);
            yield return serverManifestRequest;
            if (null != serverManifestRequest.error)
            {
                serverManifestRequest.Dispose();
                serverManifestRequest = null;
                _errorCode = EUpdateErrorCode.eErrorParse;
                _errorTips = StringTable.STR_86;
                if (null != callback)
                {
                    callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
                }
                yield break;
            }

            // The MD5 of the whole server manifest bundle must match the assetChecksum from the
            // version XML. A mismatch reports failure with code 0 and stops the check.
            string md5CheckSum = MobileUtil.GenMD5(serverManifestRequest.bytes);
            if (md5CheckSum != _serverVersionMD5)
            {
                Log.Write(LogLevel.INFO, "update version checksum is error !!! " + md5CheckSum);
                callback.Invoke(EUpdateStatus.eUpdateFailure, 0, null);
                yield break;
            }

			TextAsset sertxt = serverManifestRequest.assetBundle.mainAsset as TextAsset;
			if (sertxt == null) {
				yield break;
			}
            byte[] serverBytes = sertxt.bytes;

            // The list is cleared before the diff so that only entries found in this run are
            // downloaded.
            m_downloadList.Clear();
            // The diff runs as a nested coroutine started on GameEntry, so its progress updates
            // can yield frames while this method waits.
            yield return GameEntry.Instance().StartCoroutine(UpdateListFromByte(serverBytes, localBytes));
            if (m_downloadList.Count > 0)
            {
                TinyUIManager.Instance.ShowLoadingUI(true);
                yield return new WaitForEndOfFrame();

                // One task is queued per listed asset, with its server URL, relative path and
                // checksum. Sizes are summed in bytes.
                Queue<HttpTask> taskQueue = new Queue<HttpTask>();
                
                foreach (AssetItem item in m_downloadList)
                {
                    _updateTotalSize += item._size;
                    HttpTask task = new HttpTask(GetServerAssetPath(item._relaPath), item._relaPath, item._checksum);
                    taskQueue.Enqueue(task);
                }
				// Bytes become megabytes, with a floor of 0.1. For example, 52,428 bytes gives
				// 0.05, which is raised to 0.1. This keeps the progress denominator from being
				// tiny or zero.
				_updateTotalSize /= MB;
                if (_updateTotalSize < 0.1f)
                {
                    _updateTotalSize = 0.1f;
                }
                _updateTotalCount = taskQueue.Count;
                Log.Write(LogLevel.INFO, "need update file count:" + _updateTotalCount);
                // Downloading over mobile data needs the user's consent, and cancel quits the
                // application. On Wi-Fi the download goes ahead without a prompt.
                if (!MobileUtil.IsWifi)
                {
                    UIEventListener.VoidDelegate onOK = (GameObject m_go) => {
                        _confirmUpdateAsset = true;
                    };
                    UIEventListener.VoidDelegate onCancel = OnCancel;
                    TinyUIManager.Instance.ShowMessageBox(onOK, onCancel, StringTable.STR_79);
                }
                else
                {
                    _confirmUpdateAsset = true;
                }

                while (!_confirmUpdateAsset && !_updateError)
                {
                    yield return null;
                }

				if (_confirmUpdateAsset) {
					// Stale data-path files are deleted only after consent, immediately before the
					// download. A cancelled run therefore leaves the existing files untouched.
					if (delFilePath.Count != 0) {
						foreach (string path in delFilePath) {
							if (File.Exists(path)) {
								File.Delete(path);
							}
						}
					}
					//开始下载
					HttpLoader.Instance.ResetThreadStartFlag();
					// Downloads start after the loader's start flag has been reset, so the
					// ThreadHasStart wait below only sees this run's start.
					HttpLoader.Instance.Download(taskQueue, OnHttpLoadCallback);

					yield return new WaitForSeconds(1f);
					float lastTick = Time.realtimeSinceStartup;
					TinyUIManager.Instance.SetLoadingProgress(0f, StringTable.STR_47);

					while (!HttpLoader.Instance.ThreadHasStart()) {
						if (Time.realtimeSinceStartup - lastTick >= 3f) {
							Log.Write(LogLevel.INFO, "HttpLoader.Instance.ThreadHasStart() == false 2");
							break;
						} else {
							yield return new WaitForSeconds(0.5f);
						}
					}

					// Polls every 0.2 s until all files are counted as downloaded, an error is set
					// or the asset flag clears. CheckNetState runs every 15 seconds here.
					while (_needUpdateAsset && !_updateError && (_downloadedCount < _updateTotalCount)) {
						yield return new WaitForSeconds(0.2f);
						if (Time.realtimeSinceStartup - lastTick > 15.0) {
							CheckNetState(lastTick);
							lastTick = Time.realtimeSinceStartup;
						}
						if (_downloadSpeed > 0f) {
							_updateTips = string.Format(StringTable.STR_48, _downloadedSize, _updateTotalSize,_downloadSpeed);
							TinyUIManager.Instance.SetLoadingProgress(_currProgress, _updateTips);
						}
					}
					m_downloadList.Clear();
				}
			}

            // The server manifest and version text are saved only when every queued file arrived
            // without error. An interrupted run therefore keeps the old manifest and repeats the
            // diff on the next launch. An empty download list, where 0 equals 0, also counts as
            // complete.
            if (!_updateError && _downloadedCount == _updateTotalCount)
            {
                // These files are written through MobileUtil and later read back as the data-path
                // copies by GetLocalAssetPath and the version check.
                MobileUtil.WriteByteFile(AssetMasterFile, serverManifestRequest.bytes);
                MobileUtil.WriteStringFile(VersionFile, m_serverVersion.ToString());
                _sdcardAssetVersion = _serverAssetVersion;
                GameEntry.Instance().CurrAssetVersion = _sdcardAssetVersion;
                _fromInternal = false;
                HaveUpdated = true;
            }

            serverManifestRequest.assetBundle.Unload(true);
            serverManifestRequest = null;
        }

        if (null != apkVersionRequest)
        {
            apkVersionRequest.Dispose();
            apkVersionRequest = null;
        }

        if (null != versionRequest)
        {
            versionRequest.Dispose();
            versionRequest = null;
        }

        // The final result is reported only when a callback was given. Success waits 0.2 s before
        // eUpdateFinish. Failure uses STR_82 as the tip when no other tip was set.
        if (null != callback)
        {
            Log.Write(LogLevel.INFO, "downloaded file count: " + _downloadedCount);
            if (!_updateError && _downloadedCount == _updateTotalCount)
            {
                yield return new WaitForSeconds(0.2f);
                callback.Invoke(EUpdateStatus.eUpdateFinish, 0, null);
            }
            else
            {
                if (string.IsNullOrEmpty(_errorTips))
                {
                    _errorTips = StringTable.STR_82;
                }

                callback.Invoke(EUpdateStatus.eUpdateFailure, (int)_errorCode, _errorTips);
				// When a file was missing on the server, the loading bar shows that file's URL, or
				// STR_96 if no URL was recorded.
				if (EUpdateErrorCode.eErrorNoFile == _errorCode) {
					if (_errorDownFileStr.Equals(string.Empty)) {
						_errorDownFileStr = StringTable.STR_96;
					}
					TinyUIManager.Instance.SetLoadingProgress(0f,_errorDownFileStr);
				}
            }

            // The loader is stopped at the end of every run that reaches this point with a
            // callback, whether it succeeded or failed.
            HttpLoader.Instance.Stop();
        }


    }


    private void SetWebRootSite(string item)
    {
        SecurityParser pars = new SecurityParser();
        pars.LoadXml(item);
        SecurityElement root = pars.ToXml();
        // The buffer is reset so that a second parse does not append to the previous version text.
        m_serverVersion.Length = 0;
        foreach (SecurityElement subNode in root.Children)
        {
            foreach (SecurityElement childNode in subNode.Children)
            {
                if (childNode.Tag == "AssetRoot")
                {
                    WebSite_Root = childNode.Text;
                    if (!WebSite_Root.EndsWith("/"))
                    {
                        WebSite_Root += "/";
                    }
                }
                else if (childNode.Tag == "apkVersion")
                {
                    _serverApkVersion = childNode.Text;
                    m_serverVersion.Append("apkVersion:");
                    m_serverVersion.Append(childNode.Text);
                    m_serverVersion.Append("\r\n");
                }
                else if (childNode.Tag == "assetVersion")
                {
                    _serverAssetVersion = childNode.Text;
                    m_serverVersion.Append("assetVersion:");
                    m_serverVersion.Append(childNode.Text);
                    m_serverVersion.Append("\r\n");
                }
                else if (childNode.Tag == "assetChecksum")
                {
                    _serverVersionMD5 = childNode.Text;
                    m_serverVersion.Append("assetChecksum:");
                    m_serverVersion.Append(childNode.Text);
                    m_serverVersion.Append("\r\n");
                }
                else if ("updateApk" == childNode.Tag)
                {
                    _updateApkFlag = childNode.Text;
                }
                else if ("LangFlag" == childNode.Tag)
                {
                    // A LangFlag that does not parse leaves _serverLangId at 0, which later
                    // disables the language overrides.
                    int.TryParse(childNode.Text, out _serverLangId);
                    m_serverVersion.Append("LangFlag:");
                    m_serverVersion.Append(childNode.Text);
                    m_serverVersion.Append("\r\n");
                }else if ("examine" == childNode.Tag && childNode.Text =="1")
                {
                    TinyUIManager.Instance.HideUpdateLoadProcess();
                }
            }
        }
    }

    /// <summary>
    /// Turns the error code recorded by OnHttpLoadCallback into _updateError and a tip. No-file
    /// gets STR_96, and timeout and load errors get STR_90. eErrorNone leaves the flags unchanged.
    /// </summary>
    void CheckNetState(float lastTick)
    {
        if (EUpdateErrorCode.eErrorNone == _errorCode)
        {
            lastTick = Time.realtimeSinceStartup;  //错误状态，当下载正在继续时，认为下载正常
        }
        else if (EUpdateErrorCode.eErrorNoFile == _errorCode)
        {
            _updateError = true;
            _errorTips = StringTable.STR_96;
        }
        else if (EUpdateErrorCode.eErrorTimeout == _errorCode) {
            _updateError = true;
            _errorTips = StringTable.STR_90;
        }
        else if (EUpdateErrorCode.eErrorLoad == _errorCode) {
            _updateError = true;
            _errorTips = StringTable.STR_90;
        }
    }
    /// <summary>
    /// Returns apkVersion, assetVersion and the checksum from the first three non-empty lines.
    /// Fewer than three lines returns three nulls.
    /// </summary>
    private string[] ReadVersion(string text)
    {
        char[] split = new char[2];
        split[0] = '\r';
        split[1] = '\n';
        // Removing empty entries lets "\r\n", "\n" and blank lines all work as separators.
        string[] lines = text.Split(split, StringSplitOptions.RemoveEmptyEntries);
        string[] versions = new string[3];
        if (lines.Length >= 3)
        {
            versions[0] = lines[0].Split(':')[1];
            if (string.IsNullOrEmpty(versions[0]))
            {
                versions[0] = "0.0.0.0";
            }
            versions[1] = lines[1].Split(':')[1];
            if (string.IsNullOrEmpty(versions[1]))
            {
                versions[1] = "0.0.0.0";
            }
            versions[2] = lines[2].Split(':')[1];
        }


        return versions;
    }
    /// <summary>
    /// Reads the language id from the fourth non-empty line. It returns 0 when that line is absent
    /// or not a number.
    /// </summary>
    private int ReadLangId(string text)
    {
        char[] split = new char[2];
        split[0] = '\r';
        split[1] = '\n';
        string[] lines = text.Split(split, StringSplitOptions.RemoveEmptyEntries);
        int langId = 0;
        if (lines.Length >= 4)
        {
            int.TryParse(lines[3].Split(':')[1], out langId);
        }
        return langId;
    }

    /// <summary>
    /// Compares dotted versions segment by segment as integers and returns 1, 0 or -1. For example,
    /// "1.2.10" against "1.2.9" returns 1, where a string comparison would say the opposite.
    /// </summary>
    private static int CompareVersion(string newVersion, string oldVersion)
    {
        if ((newVersion == null) || (oldVersion == null))
        {
            return -1;
        }
        string[] newVersionSplit = newVersion.Split('.');
        string[] oldVersionSplit = oldVersion.Split('.');
        // A null version or a different segment count returns -1, so "1.2" is never treated as
        // newer than "1.1.0".
        if (newVersionSplit.Length != oldVersionSplit.Length)
        {
            return -1;
        }
        int i = 0;
        for (i = 0; i < newVersionSplit.Length; i++)
        {
            // A segment that is not a number throws FormatException out of the caller.
            int iNewVersion = int.Parse(newVersionSplit[i]);
            int iOldVersion = int.Parse(oldVersionSplit[i]);
            if (iNewVersion > iOldVersion)
            {
                return 1;
            }
            else if (iNewVersion < iOldVersion)
            {
                return -1;
            }
        }
        if (i == newVersionSplit.Length)
        {
            return 0;
        }
        return -1;
    }

    /// <summary>
    /// Builds m_downloadList from the server manifest entries. An existing data-path file is
    /// checked by size and MD5. A file only in the package is checked against the local manifest
    /// MD5. A file found in neither place is new. Along the way, Shared files the server no longer
    /// lists are deleted. Nothing happens when serverBytes is null.
    /// </summary>
    IEnumerator UpdateListFromByte(byte[] serverBytes, byte[] localBytes)
    {
        Log.Write(LogLevel.INFO, "UpdateListFromByte");
        if (null != serverBytes)
        {
            if (null != localBytes)
            {
                // localFileMap holds the packaged or data-path manifest entries, keyed by relative
                // path.
                ParseMasterBytes(localBytes, localFileMap);
            }
            Dictionary<string, AssetItem> shareFileMap = new Dictionary<string, AssetItem>();

            // serverFileList receives every server entry with shared dependencies listed once.
            // Script module names go into GameEntry's DLLModules.
            ParseMasterBytes(serverBytes, this.serverFileList, GameEntry.Instance().DLLModules, shareFileMap);
            string prefix = MobileUtil.DataPath;
            string streamingAssetsPath = MobileUtil.StreamingAssets;

            List<AssetItem> newAssetList = new List<AssetItem>();
            int newAssetItemSize = 0;

			float lastProgress = 0f;
			float currProgress =0f;
			
			MD5 md5 = new MD5CryptoServiceProvider();
            StringBuilder sb = new StringBuilder();
            sb.EnsureCapacity(64);
			StringBuilder sb1 = new StringBuilder();
			sb1.EnsureCapacity(64);
			StringBuilder sb2 = new StringBuilder();
			sb2.EnsureCapacity(64);
			for (int i = 0; i < serverFileList.Count; ++i)
            {
				// The bar only advances after a step of more than 1% or at the last item. Each
				// update yields a frame, so a long manifest does not freeze the UI.
				currProgress =(float) Math.Round(i*1f / serverFileList.Count, 4);
				if(currProgress - lastProgress > 0.01f || i == serverFileList.Count-1){
					lastProgress = currProgress;
					TinyUIManager.Instance.SetLoadingProgress(lastProgress,StringTable.STR_60+lastProgress.ToString("p"));
					yield return new WaitForEndOfFrame();
				}

                AssetItem assetItem = serverFileList[i];

                // In fix-update mode every entry outside the Script pattern is skipped and is
                // neither downloaded nor counted as new.
                if (m_FixUpdate)
                {
                    //热修复中分支
                    
                    if (string.IsNullOrEmpty(assetItem._relaPath))
                    {
                        Log.Write(LogLevel.ERROR, "error path");
                    }
                    else
                    {
                        // Matches relative paths such as "Script/Script_3.asset". The '.' in the
                        // pattern matches any character.
                        if (!Regex.IsMatch(assetItem._relaPath, "Script/Script_[0-4].asset"))
                        {
                            //热修复只检查Script文件夹下的dll文件
                            continue;
                        }
                    }
                }


				sb1.Length = 0;
				sb1.Append(prefix);
				sb1.Append(assetItem._relaPath);
                string path = sb1.ToString();
                // A data-path copy takes priority. Once it exists, the packaged manifest is not
                // consulted for this entry.
                if (File.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    bool isNeedUpdate = true;
                    int length = (int)fileInfo.Length;
                    // Only a file whose size equals the manifest size is hashed. A size mismatch
                    // goes straight to download without reading the file.
                    if (length == assetItem._size)
                    {
                        // The file is read into the shared GameByteBuff. The finally block resets
                        // the buffer and closes the streams even if the read throws.
                        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                        BinaryReader reader = new BinaryReader(fileStream);
						GameByteBuff.Reset();
						GameByteBuff.SureMemory(length);
                        sb.Length = 0;
						try
						{
							int readLength = reader.Read(GameByteBuff.Data, 0, length);
							if (readLength == length)
							{
                                GameByteBuff.SeekWrite(readLength);
                                // The MD5 is written as lowercase two-digit hex, 32 characters in
                                // all, and compared with the manifest md5 string as text.
                                byte[] data = md5.ComputeHash(GameByteBuff.Data, GameByteBuff.rpos, readLength);
                                GameByteBuff.SeekRead(readLength);
								int k = 0;
                                while (k < data.Length)
                                {
                                    sb.AppendFormat("{0:x2}", data[k]);
                                    k++;
                                }
                                if (assetItem.md5 == sb.ToString())
                                {
                                    isNeedUpdate = false;
                                }
                            }
                        }
                        finally
                        {
							reader.Close();
							fileStream.Close();
							reader = null;
							fileStream = null;
							GameByteBuff.Reset();
						}
                        
                    }
                    if(isNeedUpdate){
						sb2.Length = 0;
						sb2.AppendFormat("1-downloadList {0}", sb1.ToString());
						Log.Write(LogLevel.INFO, sb2.ToString());
						m_downloadList.Add(assetItem);
                        delFilePath.Add(sb1.ToString());
                    }
                    

                }else if(localFileMap.ContainsKey(assetItem._relaPath)){
                    // No data-path copy exists, so the packaged copy is judged only by the local
                    // manifest MD5, without reading the file.
                    AssetItem localItem = localFileMap[assetItem._relaPath];
                    if(localItem.md5 != assetItem.md5){
						sb2.Length = 0;
						sb2.AppendFormat("2-downloadList {0} local={1} server={2}", assetItem._relaPath, localItem.md5, assetItem.md5);
						Log.Write(LogLevel.INFO, sb2.ToString());
						m_downloadList.Add(assetItem);
					}
				}else{
                    // Entries found in neither place are collected with their total size and
                    // queued below only when that total stays within the limit.
                    newAssetList.Add(assetItem);
                    newAssetItemSize += assetItem._size;
                }


            }

            Log.Write("newAssetItemSize : " + newAssetItemSize);
            // New assets are queued only while their combined size is below 70 MB, which is
            // 73,400,320 bytes. Above that, none of them are downloaded in this pass.
            if (newAssetItemSize < 70 * MB && null != newAssetList && newAssetList.Count > 0)
            {
                Log.Write("newAssetList.Count : " + newAssetList.Count);
                for (int i = 0; i < newAssetList.Count; ++i)
                {
                    m_downloadList.Add(newAssetList[i]);
                }
            }

            // Removes files in the data-path Shared folder whose names, without extension, are not
            // dependency ids in the server manifest. Nothing is deleted when the server listed no
            // dependencies.
            string sharePath = MobileUtil.DataPath + "Shared";
            DirectoryInfo shareFileDirectory = new DirectoryInfo(sharePath);
            if (shareFileDirectory.Exists)
            {
                Log.Write(LogLevel.INFO, "ready delete no used share files");
                string[] shareFilePath = Directory.GetFiles(sharePath);
                if (shareFilePath.Length > 0 && shareFileMap.Count > 0)
                {
                    int deleteCount = 0;
                    foreach(string path in shareFilePath)
                    {
                        string attrName = System.IO.Path.GetFileNameWithoutExtension(path);
                        if (!shareFileMap.ContainsKey(attrName))
                        {
                            File.Delete(path);
							Log.Write(LogLevel.INFO, "Delete " + path);
							deleteCount++;
                        }
                    }
                    Log.Write(LogLevel.INFO, "delete share files count: " + deleteCount);
                }
            }

            shareFileMap.Clear();
            GameByteBuff.Reset();
			sb = null;
			md5 = null;
			sb1 = null;
			sb2 = null;
            shareFileMap = null;
            newAssetList = null;
            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Reads the binary manifest into a map keyed by relative path. The layout is a file header
    /// with typeCount, then for each type a header with name and assetCount, then for each asset
    /// its header followed by depCount dependency headers. When a key repeats, the first entry
    /// wins.
    /// </summary>
    private void ParseMasterBytes(byte[] bytes, Dictionary<string, AssetItem> assetMap)
    {
		MemoryStream stream = new MemoryStream(bytes);
		FileHeader fh = new FileHeader();
		// The header readers advance the same stream in order, so each header has to be read in
		// full even when its values are not needed.
		AssetHeaderFile.LoadFileHeader(stream, ref fh);

		TypeHeader _typeHeader = new TypeHeader();
		AssetHeader _assetHeader = new AssetHeader();
		DepHeader _depHeader = new DepHeader();
		StringBuilder sb = new StringBuilder();
		sb.EnsureCapacity(64);
		// A type, asset or dependency with an empty name or id ends parsing early. Entries read
		// before it stay in the map.
		for(int i=0;i<fh.typeCount;++i){
            AssetHeaderFile.LoadTypeHeader(stream, ref _typeHeader);
			if (string.IsNullOrEmpty(_typeHeader.name)) {
				Log.Write(LogLevel.ERROR, "check assetbundle typeHeader error");
				return;
			}

			for(int j= 0;j<_typeHeader.assetCount;++j){
                AssetHeaderFile.LoadAssetHeader(stream, ref _assetHeader);
				string assetName = _assetHeader.name;
				if (string.IsNullOrEmpty(assetName)) {
					Log.Write(LogLevel.ERROR, "check assetbundle assetHeader error");
					return;
				}
				int assetId = _assetHeader.id;
				int size = _assetHeader.size;
				sb.Length = 0;
				// Relative paths follow "Type/Type_id" plus ".png" for Textures or ".asset" for
				// other types. For example, type "Script" with id 0 becomes
				// "Script/Script_0.asset".
				sb.AppendFormat("{0}/{1}_{2}", _typeHeader.name,_typeHeader.name,assetId.ToString());
                if (_typeHeader.name == "Textures")
                {
                    sb.Append(".png");
                }
                else {
                    sb.Append(AssetExt);
                }
				
				string md5 = _assetHeader.md5;
				AssetItem assetItem =new AssetItem(sb.ToString(),size,md5);
				if(!assetMap.ContainsKey(assetItem._relaPath)){
					assetMap.Add(assetItem._relaPath,assetItem);
				}

				// Dependencies become "Shared/<id>.asset" entries in the same map, so stale shared
				// files are compared like ordinary assets.
				for (int depIndex = 0; depIndex < _assetHeader.depCount; ++depIndex) {
                    AssetHeaderFile.LoadDepHeader(stream, ref _depHeader);
					if (string.IsNullOrEmpty(_depHeader.id)) {
						Log.Write(LogLevel.ERROR, "check assetbundle depHeader error");
						return;
					}
					sb.Length = 0;
					sb.AppendFormat("Shared/{0}{1}",_depHeader.id,AssetExt);
					string depMd5 = _depHeader.md5;
					if (!assetMap.ContainsKey(sb.ToString())) {
						AssetItem depItem = new AssetItem(sb.ToString(), _depHeader.size, depMd5);
						assetMap.Add(depItem._relaPath, depItem);
					}
				}
			}	
		}
		stream = null;
    }

    /// <summary>
    /// Same stream layout as the map overload. Every asset entry goes into assetList in manifest
    /// order, while each shared dependency is added once across the whole manifest, tracked by id
    /// in shareFileMap. A null byte array leaves everything unchanged.
    /// </summary>
    private void ParseMasterBytes(byte[] bytes, List<AssetItem> assetList, string[] dllModules, Dictionary<string, AssetItem> shareFileMap)
    {
        if (null == bytes)
        {
            return;
        }

        MemoryStream stream = new MemoryStream(bytes);
        FileHeader fh = new FileHeader();
        TypeHeader _typeHeader = new TypeHeader();
        AssetHeader _assetHeader = new AssetHeader();
        DepHeader _depHeader = new DepHeader();

        AssetHeaderFile.LoadFileHeader(stream, ref fh);
		StringBuilder sb = new StringBuilder();
		sb.EnsureCapacity(64);
        for (int i = 0; i < fh.typeCount; ++i)
        {
            AssetHeaderFile.LoadTypeHeader(stream, ref _typeHeader);
			if (string.IsNullOrEmpty(_typeHeader.name)) {
				Log.Write(LogLevel.ERROR, "check assetbundle typeHeader error");
				return;
			}

            // Counts Script assets within one type. It restarts for each type, so the module slots
            // fill from 0.
            int dllCount = 0;
            for (int j = 0; j < _typeHeader.assetCount; ++j)
            {
                AssetHeaderFile.LoadAssetHeader(stream, ref _assetHeader);
				if (string.IsNullOrEmpty(_assetHeader.name)) {
					Log.Write(LogLevel.ERROR, "check assetbundle assetHeader error");
					return;
				}
				int assetId = _assetHeader.id;
				int size = _assetHeader.size;
				sb.Length = 0;
				sb.AppendFormat("{0}/{1}_{2}", _typeHeader.name,_typeHeader.name,assetId.ToString());
                if (_typeHeader.name == "Textures")
                {
                    sb.Append(".png");
                }
                else
                {
                    sb.Append(AssetExt);
                }
				
				string md5 = _assetHeader.md5;
				AssetItem assetItem = new AssetItem(sb.ToString(), size, md5);
				assetList.Add(assetItem);
				// Script asset names fill dllModules and their items fill _dllList at the same
				// index. Both arrays need room for every Script asset.
				if (_typeHeader.name == "Script" && null != dllModules)
				{
					string moduleName = _assetHeader.name;
					dllModules[dllCount] = moduleName;
					_dllList[dllCount] = assetItem;
					++dllCount;
				}

				for (int depIndex = 0; depIndex < _assetHeader.depCount; ++depIndex)
				{
                    AssetHeaderFile.LoadDepHeader(stream, ref _depHeader);
					if (string.IsNullOrEmpty(_depHeader.id)) {
						Log.Write(LogLevel.ERROR, "check assetbundle depHeader error");
						return;
					}
					// A dependency shared by several assets is listed for download only the first
					// time it appears.
					if (!shareFileMap.ContainsKey(_depHeader.id))
					{
						sb.Length = 0;
						sb.AppendFormat("Shared/{0}{1}", _depHeader.id, AssetExt);
						string depMd5 = _depHeader.md5;
						AssetItem depItem = new AssetItem(sb.ToString(), _depHeader.size, depMd5);
						shareFileMap.Add(_depHeader.id, depItem);
						assetList.Add(depItem);
					}
				}	
			}	
		}
        stream = null;
        sb = null;
    }

    void OnConfirmUpdate(GameObject go)
    {
        _confirmUpdate = true;
    }
    /// <summary>
    /// Asks for consent over mobile data before setting _confirmUpdateAsset, and confirms at once
    /// on Wi-Fi. Cancel quits the application.
    /// </summary>
    void OnConfirmUpdateAsset(GameObject go)
    {
        if (!MobileUtil.IsWifi)
        {
            UIEventListener.VoidDelegate onOK = (GameObject m_go) => {
                _confirmUpdateAsset = true;
            };
            UIEventListener.VoidDelegate onCancel = OnCancel;
            TinyUIManager.Instance.ShowMessageBox(onOK, onCancel, StringTable.STR_79);
        }
        else
        {
            _confirmUpdateAsset = true;
        }
    }
    /// <summary>
    /// Starts the single APK download. The total size is zeroed so that the first progress callback
    /// sets it from the file length. The count is raised so that one completed file satisfies the
    /// wait loop.
    /// </summary>
    void OnUpdateAPK(GameObject go)
    {
        _confirmUpdate = true;
        uint checksum = 0;
        _updateTotalSize = 0;
        _updateTotalCount++;

        TinyUIManager.Instance.ShowLoadingUI(true);
        HttpTask apkTask = new HttpTask(_updateApkServer, _currApkName, checksum, EHttpFileType.HFT_APK);
		// Sets the APK task's minimum read size to 2 MB, which is 2,097,152 bytes.
		apkTask._minReadSize = 2 * MB;
        HttpLoader.Instance.ResetThreadStartFlag();
        HttpLoader.Instance.Download(apkTask, OnHttpLoadCallback);
		System.Threading.Thread.Sleep(2);
        TinyUIManager.Instance.SetLoadingProgress(0f, StringTable.STR_49);
    }
    /// <summary>
    /// Cancel on any update prompt closes the application instead of continuing without the update.
    /// </summary>
    void OnCancel(GameObject go)
    {
        Application.Quit();
    }
    void OnExit(GameObject go)
    {
        Application.Quit();
    }
    void OnResume(GameObject go)
    {

    }

    /// <summary>
    /// Progress and result handler passed to HttpLoader. It returns false on failure and on a
    /// missing file, and true for every other state. It only updates the shared counters and flags,
    /// and the CheckUpdate loops react to them.
    /// </summary>
    private bool OnHttpLoadCallback(ELoadState curState, string szUrl, string szPath, float fIncrement, float fReadSpeed, int nFilelength, uint checksum)
    {
        // Any failure sets eErrorLoad and raises _updateError at once. The logs tell a failed
        // length lookup apart from a failed open.
        if (ELoadState.HS_FAILURE == curState)
        {
            _errorCode = EUpdateErrorCode.eErrorLoad;
            _updateError = true;

			if (nFilelength <= 0) {
				Log.WriteAsync("-----get file length failure: " + szUrl);
			} else if (fIncrement <= 0) {
				Log.WriteAsync("-----webclient open file failure: " + szUrl);
			}
            return false;
        }
        else if(curState == ELoadState.HS_LOADING)
        {
            // The total only rises when one file's length in MB is larger than it, which is how
            // the APK download, starting at 0, gets its total.
            if (_updateTotalSize <= (float)nFilelength / MB)
            {
                _updateTotalSize = (float)nFilelength / MB;
            }
            _downloadedSize += fIncrement / MB;
            _currProgress = _downloadedSize / _updateTotalSize;

            // The increment is in bytes. For example, 5,120 bytes gives 10 × 5120 / 1024 = 50 for
            // the speed shown in the tips.
            _downloadSpeed = 10f * fIncrement / KB;
        }
        else if (curState == ELoadState.HS_COMPLETED)
        {
            // Counts each finished file. The last one snaps the downloaded size to the total, so
            // progress ends at exactly 1.
            _downloadedCount++;
            _downloadedSize += fIncrement / MB;
            _currProgress = _downloadedSize / _updateTotalSize;
            _downloadSpeed = 10f * fIncrement / KB;

            if (_downloadedCount == _updateTotalCount)
            {
                _downloadedSize = _updateTotalSize;
                // When the final URL ends with the APK name, the APK flag is cleared. Otherwise
                // the asset flag is cleared. Either way the matching wait loop in CheckUpdate
                // ends.
                if (string.IsNullOrEmpty(_currApkName) || !szUrl.EndsWith(_currApkName))
                {
                    _needUpdateAsset = false;
                }
                else
                {
                    _needUpdaeAPK = false;
                }
            }
            Log.Write(LogLevel.INFO, "load success : " + szUrl);
        }
        else if (ELoadState.HS_TIMEOUT == curState)
        {
            Log.Write(LogLevel.ERROR, "load timeout : " + szUrl);
        }
        else if (ELoadState.HS_NOFILE == curState)
        {
            // A missing server file records its URL for the final message and sets eErrorNoFile.
            // The update then stops through the wait-loop condition.
            Log.WriteAsync("-----无效链接404文件: " + szUrl);
            _errorTips = StringTable.STR_96;
			_errorDownFileStr = szUrl;
            _errorCode = EUpdateErrorCode.eErrorNoFile;
            _updateError = true;
            return false;
        }

        return true;
    }

    private string m_appFileExt;

    private string m_webRoot;

    private string m_currVersion;

    private string[] localstr;

    private string[] serverstr;

    public Dictionary<string, AssetItem> localFileMap = new Dictionary<string, AssetItem>();

    public List<AssetItem> serverFileList = new List<AssetItem>();

    private DirectoryInfo StoreRoot;

    private string BINDINGFILENAME = "bindings.bytes";
    private Dictionary<string, string> m_FileFixBindings;

    /// <summary>
    /// Reads the whole file, compares MobileUtil.GenCheckSum with the item's checksum and queues a
    /// mismatch. When IsDel is set, it also records the path for deletion before the download.
    /// </summary>
    void FileComple(List<AssetItem> downloadList, string path, AssetItem item, bool IsDel)
    {
        
        FileStream fileStream = File.Open(path, FileMode.Open);
        if (null != fileStream)
        {
            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, (int)fileStream.Length);
            fileStream.Close();
            uint checkSum = MobileUtil.GenCheckSum(bytes);
            if (checkSum != item._checksum)
            {
                Log.Write(LogLevel.INFO, "添加下载:" + path);
                downloadList.Add(item);
                if (IsDel)
                {
                    try
                    {
                        delFilePath.Add(path);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Loads the packaged-name remap table. Its format is an int count followed by that many source
    /// and target string pairs. If the load fails, the table keeps its previous value. A repeated
    /// source name makes Dictionary.Add throw.
    /// </summary>
    public IEnumerator LoadFileFixBindings()
    {
        string bindingPath = Instance.GetLocalAssetPath(BINDINGFILENAME);
        WWW www = new WWW(bindingPath);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            m_FileFixBindings = new Dictionary<string, string>();
            MemoryStream stream = new MemoryStream(www.bytes);
            byte[] m_Temp = new byte[KB];
            // The 1 KB scratch buffer is passed by ref so FileHelper can reuse or replace it
            // across string reads.
            int count = FileHelper.ReadInt(stream);
            for (int i = 0; i < count; i++)
            {
                string src = FileHelper.ReadString(stream, ref m_Temp);
                string fix = FileHelper.ReadString(stream, ref m_Temp);
                m_FileFixBindings.Add(src, fix);
            }
            stream.Close();
        }
    }
    /// <summary>
    /// 获得绑定映射的文件
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    public string GetFileFixBinding(string src)
    {
        string src0 = src;
        // Without a loaded table, or without an entry for src, the name is returned unchanged.
        if (null != m_FileFixBindings)
        {
            string fix;
            if (m_FileFixBindings.TryGetValue(src,out fix)){
                src0 = fix;
            }
        }
        return src0;
    }

    /// <summary>
    /// Calls the named method on the current Unity activity with the given arguments. It returns
    /// default(T) when the activity is null.
    /// </summary>
    public T AndroidCall<T>(string methodName, params object[] args)
    {
        using (AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            if (jcls != null)
            {
                AndroidJavaObject jo = jcls.GetStatic<AndroidJavaObject>("currentActivity");
                if (jo != null)
                {
                    return jo.Call<T>(methodName, args);
                }
            }
            return default(T);
        }
    }
}

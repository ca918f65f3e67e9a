/*
 * Boots the game logic by loading an assembly and attaching its LogicApp, XWeUIRoot and HUDRoot
 * components to this GameObject and to its WeUIRoot and WeUIRoot/HUDRoot children. Load picks the
 * path: with hot update on, the Loading coroutine fetches one asset bundle per listed module,
 * decodes its bytes when GameEntry supplies a non-zero checksum and loads them; otherwise
 * OnDefault uses the assembly named Main that ships with the build. If no bundle module succeeds,
 * Loading falls back to OnDefault.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ModuleLoader : MonoBehaviour {

    #region Static Methods

    private static readonly string AssetExt = ".asset";

    /// <summary>
    /// Resolves scriptName only in the assembly containing ModuleLoader; an unknown name logs an
    /// error and returns null.
    /// </summary>
    public static Component AddComponent(GameObject obj, string scriptName)
    {
        System.Type compType = Assembly.GetExecutingAssembly().GetType(scriptName);
        if (compType != null)
        {
            return obj.AddComponent(compType);
        }
        else
        {
            Log.Write(LogLevel.ERROR, "no compent: " + scriptName);
            return null;
        }
    }
    #endregion

    protected string _url = "";
    protected float  _version = 0;
    protected string[] _dllModules;

	/// <summary>
	/// The version is stored only on the hot-update path.
	/// </summary>
	public void Load(string[] dllModules, float version = 1)
	{
        _dllModules = dllModules;	    
	    if (USingleton<GameEntry>.Instance().HotUpdate)
	    {
	        _version = version;
	        StartCoroutine(Loading());
        }
        else
	    {
	        OnDefault();
        }
    }

	protected IEnumerator Loading ()
	{
	    // An empty list ends the coroutine without calling OnDefault, so nothing is attached.
	    if (_dllModules.Length < 1)
        {
            yield break;
        }
        bool allFailure = true;
        bool hasError = false;
        for (int i = 0; i < _dllModules.Length; i++)
        {
            if (string.IsNullOrEmpty(_dllModules[i]))
            {
                continue;
            }

            // Bundles are addressed by position, not module name: entry i loads Script_i.asset
            // from the Script folder, so the array order must match the bundle numbering, and an
            // empty entry leaves its index unused.
            string sName = "Script_" + i;
            _url = UpdateManager.Instance.GetLocalAssetPath(sName + AssetExt, "Script");

            WWW _www = new WWW(_url);
            yield return _www;

            // A failed download sets hasError and skips the module; a failure inside OnHotUpdate
            // only leaves allFailure unchanged.
            if (!string.IsNullOrEmpty(_www.error))
            {
                Log.Write(LogLevel.ERROR, "error = " + _www.error);
                _www.Dispose();
                _www = null;
                hasError = true;
                continue;
            }

            AssetBundle dllAB = _www.assetBundle;
            TextAsset txtAsset = dllAB.mainAsset as TextAsset;
            if (OnHotUpdate(txtAsset, _dllModules[i]))
            {
                allFailure = false;
            }

            dllAB.Unload(true);
            _www.Dispose ();
            _www = null;
            dllAB = null;
        }

        // Falls back only when no module succeeded; partial success keeps the hot-loaded code and
        // just logs.
        if (allFailure)
        {
            OnDefault();
        }
        else if (hasError)
        {
            Log.Write(LogLevel.ERROR, "load dll failure !!!");
        }
	}

    private GameObject FindChildObject(string path)
    {
        // The path is relative to this transform and may use '/' to descend, as in
        // "WeUIRoot/HUDRoot"; null means no such child.
        Transform child = gameObject.transform.FindChild(path);
        return child != null ? child.gameObject : null;
    }

    /// <summary>
    /// Modules other than Main are loaded and count as success without attaching anything. For Main
    /// it returns false when WeUIRoot, HUDRoot or their types are missing, but components added
    /// before that point stay attached.
    /// </summary>
    private bool OnHotUpdate(TextAsset txtAsset, string moduleName)
    {
        Log.Write(LogLevel.INFO, "OnHotUpdate: " + moduleName);
        Assembly ass = null;
        var content = txtAsset.bytes;
        var checksum = (uint)USingleton<GameEntry>.Instance().CheckSum;
        // A non-zero checksum doubles as the decode key; the bytes are decoded in the shared
        // buffer and copied back over content before Assembly.Load.
        if (checksum > 0)
        {
            GameByteBuff.Reset();
            GameByteBuff.SureMemory(content.Length);
            MobileUtil.NewDecode(content, checksum);
            GameByteBuff.CopyToByte(content, 0, content.Length);
            ass = Assembly.Load(content);
        }
        else
        {
            ass = Assembly.Load(content);
        }
        if (ass == null) return false;

        if (moduleName == "Main")
        {
            System.Type logicType = ass.GetType("LogicApp");
            if (logicType != null)
            {
                gameObject.AddComponent(logicType);
                GameObject root = FindChildObject("WeUIRoot");
                logicType = ass.GetType("XWeUIRoot");
                if (root == null || logicType == null) return false;
                
                root.AddComponent(logicType);
                
                root = FindChildObject("WeUIRoot/HUDRoot");
                logicType = ass.GetType("HUDRoot");
                if (root == null || logicType == null) return false;
                
                root.AddComponent(logicType);

                _loadModule = true;
                return true;
            }
            else
            {
                Log.Write(LogLevel.ERROR, "can't find LogicApp script in dll file.");
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    void OnExit(GameObject go)
    {
        Application.Quit();
    }

    /// <summary>
    /// Set only once all three components are attached, by either loading path.
    /// </summary>
    private bool _loadModule = false;

    /// <summary>
    /// count records how many of the three components were attached and is logged on failure, e.g.
    /// 1 means LogicApp was added but WeUIRoot or XWeUIRoot was not found. Assembly.Load throws if
    /// no assembly named Main can be resolved.
    /// </summary>
    void OnDefault()
    {
        string name = "Main";
        Log.Write(LogLevel.INFO, "OnDefault: " + name);

        Assembly ass = Assembly.Load(name);
        int count = 0;
        System.Type logicType = ass.GetType("LogicApp");
        if (logicType != null)
        {
            gameObject.AddComponent(logicType);
            count++;

            GameObject root = FindChildObject("WeUIRoot");
            logicType = ass.GetType("XWeUIRoot");
            if (root != null && logicType != null)
            {
                root.AddComponent(logicType);
                count++;

                root = FindChildObject("WeUIRoot/HUDRoot");
                logicType = ass.GetType("HUDRoot");
                if (root != null && logicType != null)
                {
                    root.AddComponent(logicType);
                    count++;

                    _loadModule = true;
                }
            }
        }

        if (!_loadModule)
        {
            Log.Write(LogLevel.ERROR, "can't find script in dll file." + count);
        }
        else
        {
            Log.Write(LogLevel.INFO, "dll module load ok.");
        }
    }
}

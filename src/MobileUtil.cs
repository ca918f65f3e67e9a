/*
 * Static helpers for a Unity mobile client: persistent-data and streaming-assets paths, file
 * reading, writing, sizing and deletion, UTF-8 conversion, a 31-bit sdbm checksum and hex MD5, a
 * word-wise XOR decoder for byte blobs, device and network queries, and Android activity calls.
 * DataPath and StreamingAssets are computed on first read and cached in static fields, so MyName
 * or a DataPath override must be set before first use. The Write* methods resolve their relative
 * path against DataPath and create missing folders through EnsureFolder first. Decode and
 * NewDecode share a lazily built lookup table; NewDecode writes into the shared GameByteBuff
 * buffer instead of returning a new array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// IO操作接口
/// </summary>
public class MobileUtil
{
    /// <summary>
    /// The default is the platform's persistent data folder plus "/Data/", ending in a slash
    /// because the Write* methods append relative paths directly. Assigning null or an empty string
    /// makes the next read fall back to that default again.
    /// </summary>
    public static string DataPath
    {
        get
        {
            if(!string.IsNullOrEmpty(_dataPath) )
                return _dataPath;

            _dataPath = Application.persistentDataPath + "/Data/";
            return _dataPath;
        }
        set
        {
            _dataPath = value;
        }
    }
    public static string StreamingAssets
    {
        get
        {
            if (!string.IsNullOrEmpty(_streamingassets))
                return _streamingassets;

            string strPath = string.Empty;

            if (Application.platform == RuntimePlatform.Android)
                strPath = "jar:file:///" + Application.dataPath + "/!/assets/";
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                strPath = "file://" + Application.dataPath + "/Raw/";
            else if (Application.platform == RuntimePlatform.WindowsEditor ||
                     Application.platform == RuntimePlatform.WindowsPlayer ||
                     Application.platform == RuntimePlatform.WindowsWebPlayer ||
                     Application.platform == RuntimePlatform.OSXEditor)
                strPath = "file:///" + Application.dataPath + "/StreamingAssets/";

            _streamingassets = strPath;
            if ( !string.IsNullOrEmpty(MyName) )
            {
                _streamingassets = _streamingassets + MyName + "/";
            }
            return _streamingassets;
        }
    }


    private static string _dataPath = string.Empty;
    private static string _streamingassets = null;

    /// <summary>
    /// Optional subfolder name appended by StreamingAssets; it is read only when that path is first
    /// computed.
    /// </summary>
    public static string MyName = string.Empty;

    /// <summary>
    /// Keeps the path from the first occurrence of "Assets" onward, e.g. "C:/proj/Assets/Res/a.png"
    /// gives "Assets/Res/a.png". The input must contain "Assets": IndexOf returns -1 otherwise and
    /// Substring rejects a negative start.
    /// </summary>
    public static string GetAssetPath(string strFilePath)
    {
        return strFilePath.Substring(strFilePath.IndexOf("Assets"));
    }

    /// <summary>
    /// Drops "Assets" and the single separator character after it, so "C:/proj/Assets/Res/a.png"
    /// gives "Res/a.png".
    /// </summary>
    public static string GetSubAssetPath(string strFilePath)
    {
        string strHead = "Assets";
        strFilePath = strFilePath.Substring(strFilePath.IndexOf(strHead) + strHead.Length + 1);
        return strFilePath;
    }

    // 得到应用程序已经占用内存大小
    public static uint GetAppUsedMem()
    {
        uint mem = 0;
        if(Application.platform == RuntimePlatform.Android)
        {
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        return mem;
    }
    // 得到指定存储可用空间大小(字节)
    public static long GetAvailableSize(string path)
    {
        long size = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        return size;
    }
    // 得到指定存储总空间大小(字节)
    public static long GetTotalSize(string path)
    {
        long size = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        return size;
    }

    // 场景状态
    private static ESceneState _sceneSate = ESceneState.eSceneIdle;
    public static ESceneState SceneSate
    {
        get{ return MobileUtil._sceneSate;}
        set{ MobileUtil._sceneSate = value;}
    }

    // 网络是否可用
    public static bool NetAvailable
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    // WIFI 网络可用
    public static bool IsWifi
    {
        get
        {
            // ReachableViaLocalAreaNetwork is Unity's value for Wi-Fi or cable, as opposed to a
            // carrier data network.
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static void Vibrate()
    {
    }
    // 限制设备休眠
    public static void NeverSleep(bool need)
    {
        // SystemSetting hands the sleep timeout back to the device setting rather than choosing a
        // fixed delay.
        if (need)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    /// <summary>
    /// Expects a file path, not a folder: only the parent from Path.GetDirectoryName is created,
    /// e.g. "a/b/c.txt" creates "a/b". CreateDirectory also makes any missing intermediate folders.
    /// </summary>
    public static void EnsureFolder(string path)
    {
        string folder = Path.GetDirectoryName(path);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }
    /// <summary>
    /// Returns null for a missing file instead of throwing, which GenFileMD5 relies on; otherwise
    /// reads the whole file in one call sized by the stream length. The finally block closes reader
    /// and stream even when reading throws.
    /// </summary>
    public static byte[] ReadFile(string fileName)
    {
        if(!File.Exists(fileName))
        {
            return null;
        }
        FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        BinaryReader binaryReader = new BinaryReader(fileStream);
        try
        {
            return binaryReader.ReadBytes((int)fileStream.Length);
        }
        finally
        {
            binaryReader.Close();
            fileStream.Close();

            binaryReader = null;
            fileStream = null;
        }
    }
    /// <summary>
    /// Sums sizes in kilobytes recursively through subfolders, rounding each file down on its own:
    /// three files of 1500 bytes count 1 KB each, 3 in total rather than 4. A missing folder yields
    /// 0.
    /// </summary>
    public static int GetAllFileSize(string path)
    {
        int kilObytes = 0;
        if (!Directory.Exists(path))
            return 0;

        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] fil = dir.GetFiles();
        foreach (FileInfo fi in fil)
        {
            kilObytes += Convert.ToInt32(fi.Length / 1024);
        }

        DirectoryInfo[] dii = dir.GetDirectories();
        if (dii.Length > 0)
        {
            for (int i = 0; i < dii.Length; i++)
            {
                kilObytes += GetAllFileSize(dii[i].FullName);
            }
        }

        return kilObytes;
    }

    /// <summary>
    /// Replaces the file's content: File.OpenWrite keeps existing bytes, so SetLength(0) truncates
    /// first; without it a shorter string would leave old trailing bytes. StreamWriter writes UTF-8
    /// by default.
    /// </summary>
    public static void WriteStringFile(string relaPath, string content)
    {
        string wholePath = DataPath + relaPath;
        MobileUtil.EnsureFolder(wholePath);

        using (FileStream fs = File.OpenWrite(wholePath))
        {
            fs.SetLength(0);

            StreamWriter stmWriter = new System.IO.StreamWriter(fs);
            stmWriter.Write(content);
            stmWriter.Dispose();
            fs.Dispose();
        }
    }

    /// <summary>
    /// Appends one line per entry: OpenWrite starts at position 0 without truncating, so the Seek
    /// to the end places the lines after the existing content. A missing file is created and the
    /// lines start it.
    /// </summary>
    public static void WriteStringFile(string relaPath, List<string> contentList)
    {
        string wholePath = DataPath + relaPath;
        MobileUtil.EnsureFolder(wholePath);

        using (FileStream fs = File.OpenWrite(wholePath))
        {
            fs.Seek(fs.Length, SeekOrigin.Begin);

            StreamWriter stmWriter = new StreamWriter(fs);

            foreach (var content in contentList)
                stmWriter.WriteLine(content);

            stmWriter.Dispose();
            fs.Dispose();
        }
    }

    /// <summary>
    /// Overwrites the file with exactly the given bytes, truncating first for the same reason as
    /// the string overload.
    /// </summary>
    public static void WriteByteFile(string relaPath, byte[] bytes)
    {
        string wholePath = DataPath + relaPath;
        MobileUtil.EnsureFolder(wholePath);

        using (FileStream fs = File.OpenWrite(wholePath))
        {
            fs.SetLength(0);

            fs.Write(bytes, 0, bytes.Length);

            fs.Close();
            fs.Dispose();
        }
    }

    /// <summary>
    /// Deletes only files directly inside targetDir; its subfolders and targetDir itself remain.
    /// </summary>
    public static void DeleteFiles(string targetDir)
    {
        DeleteFiles(targetDir, false);
    }
    /// <summary>
    /// Attributes are reset to Normal before each delete so read-only files can be removed. With
    /// delSubDir true, each subfolder is emptied recursively before its own non-recursive Delete,
    /// which needs an empty directory; targetDir itself is never deleted.
    /// </summary>
    public static void DeleteFiles(string targetDir, bool delSubDir)
    {
        string[] filePaths = Directory.GetFiles(targetDir);
        foreach (string path in filePaths)
        {
            File.SetAttributes(path, FileAttributes.Normal);
            File.Delete(path);
        }

        if (!delSubDir)
            return;

        DirectoryInfo di = new DirectoryInfo(targetDir);
        DirectoryInfo[] diA = di.GetDirectories();
        foreach (DirectoryInfo d in diA)
        {
            DeleteFiles(d.FullName, true);
            d.Delete();
        }
    }

    public static byte[] StringToBytes(string s)
    {
        return System.Text.Encoding.UTF8.GetBytes(s);
    }
    public static string BytesToString(byte[] b, int index, int count)
    {
        return System.Text.Encoding.UTF8.GetString(b, index, count);
    }

    /// <summary>
    /// Adding hash&lt;&lt;6 and hash&lt;&lt;16 and subtracting hash equals multiplying by 65599, so
    /// each step is hash*65599 + c with uint wraparound; e.g. bytes {1, 2} give 1, then 65599 + 2 =
    /// 65601.
    /// </summary>
    static uint sdbm_hash(uint hash, byte c)
    {
        return (c) + (hash << 6) + (hash << 16) - hash;
    }

    public static uint GenCheckSum(byte[] content)
    {
        uint hash = 0;
        for (uint i = 0; i < content.Length; ++i)
        {
            hash = sdbm_hash(hash, content[i]);
        }

        // Clearing the top bit keeps the result within a non-negative int; an empty array yields
        // 0.
        hash = hash & 0x7fffffff;
        return hash;
    }

    /// <summary>
    /// Formats each of the 16 digest bytes as two lowercase hex digits, e.g. 0x0A becomes "0a"
    /// after PadLeft, giving a 32-character string.
    /// </summary>
    public static string GenMD5(byte[] dataToHash)
    {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] hashedDataBytes;
        hashedDataBytes = md5Hasher.ComputeHash(dataToHash);
        string retStr = string.Empty;
        for(int i = 0; i < hashedDataBytes.Length; i++)
        {
            retStr += Convert.ToString(hashedDataBytes[i], 16).PadLeft(2, '0');
        }
        return retStr.PadLeft(32, '0');
    }
    /// <summary>
    /// Returns null rather than a hash when the file does not exist.
    /// </summary>
    public static string GenFileMD5(string path)
    {
        byte[] bytes = MobileUtil.ReadFile(path);
        if (bytes == null)
            return null;
        return MobileUtil.GenMD5(bytes);
    }

    /// <summary>
    /// 1280 entries laid out as five rows of 256; Decode and NewDecode read only the fifth row,
    /// starting at 0x400.
    /// </summary>
    private static uint[] s_check_table = new uint[1280];
    private static bool s_bInitCheckTable = false;

    /// <summary>
    /// Fills the table column by column: for each i in 0..255 it writes indexes i, i+0x100, up to
    /// i+0x400, each entry joining two successive steps of the same linear congruential generator
    /// into a high and a low 16-bit half. The generator state carries across all 1280 entries, so
    /// the fill order determines every value.
    /// </summary>
    static void prepare_check_table()
    {
        uint val = 0x100001;
        uint index = 0;
        uint i;
        int j;
        i = 0;
        do
        {
            index = i;
            j = 0;
            do
            {
                val = (val * 125 + 3) % 0x2AAAAB;
                uint high = (val & 0xffff) << 16;
                val = (val * 125 + 3) % 0x2AAAAB;
                uint low = val & 0xffff;
                s_check_table[index] = high | low;
                j = j + 1;
                index = index + 0x100;
            }while (j < 5);
            i = i + 1;
        }while (i < 256);
        s_bInitCheckTable = true;
    }

    /// <summary>
    /// Same algorithm as Decode, but the output goes into GameByteBuff.Data at the same offsets
    /// instead of a new array, so that buffer must hold at least data.Length bytes beforehand, as
    /// ModuleLoader arranges by calling SureMemory first, and the result must be copied out by the
    /// caller.
    /// </summary>
    public static void NewDecode(byte[] data, uint key)
    {
        if (data == null) throw new ArgumentNullException("data");
        if (!s_bInitCheckTable)
        {
            prepare_check_table();
        }

        int remain = data.Length % 4;
        int alignedLength = data.Length - remain;
        uint checkValue = 0xef05479e;
        int dataIndex = 0;
        GameByteBuff.Reset();

        for (int i = 0; i < alignedLength; i += 4)
        {
            var value = BitConverter.ToUInt32(data, i);
            // Only entries 0x400 to 0x4FF are used, picked by the low byte of the current key.
            checkValue += s_check_table[0x400 + (key & 0xff)];
            value = value ^ (key + checkValue);
            // Operator precedence makes this ((~key << 21) + 0x11111111) | (key >> 11); the key
            // changes after every word, so words must be decoded in order from the start.
            key = (~key << 21) + 0x11111111 | key >> 11;
            // checkValue is fed with the decoded word, so every later word depends on all earlier
            // output; changing one input word alters everything after it.
            checkValue = value + checkValue + (checkValue << 5) + 3;
            if (dataIndex + 4 <= alignedLength)
            {
                // BitConverter read the word in machine byte order, so writing it back in the same
                // order keeps the input's byte layout.
                if (BitConverter.IsLittleEndian)
                {
                    GameByteBuff.Data[dataIndex++] = (byte)(value & 0xff);
                    GameByteBuff.Data[dataIndex++] = (byte)((value >> 8) & 0xff);
                    GameByteBuff.Data[dataIndex++] = (byte)((value >> 16) & 0xff);
                    GameByteBuff.Data[dataIndex++] = (byte)((value >> 24) & 0xff);
                }
                else
                {
                    GameByteBuff.Data[dataIndex++] = (byte)((value >> 24) & 0xff);
                    GameByteBuff.Data[dataIndex++] = (byte)((value >> 16) & 0xff);
                    GameByteBuff.Data[dataIndex++] = (byte)((value >> 8) & 0xff);
                    GameByteBuff.Data[dataIndex++] = (byte)((value) & 0xff);
                }
            }
        }
        if (remain > 0)
        {
            Buffer.BlockCopy(data, alignedLength, GameByteBuff.Data, alignedLength, remain);
        }
    }

    /// <summary>
    /// Returns a new array of the same length and leaves the input untouched. Only whole 4-byte
    /// words are decoded and the 0 to 3 trailing bytes are copied unchanged: for 10 bytes, remain
    /// is 2, words at 0 and 4 are decoded and bytes 8 and 9 are copied. Nothing verifies the
    /// result, so a wrong key yields different bytes without an error.
    /// </summary>
    public static byte[] Decode(byte[] data, uint key)
    {
        if (data == null) throw new ArgumentNullException("data");
        if (!s_bInitCheckTable)
        {
            prepare_check_table();
        }

        int remain = data.Length % 4;
        int alignedLength = data.Length - remain;
        uint checkValue = 0xef05479e;
        byte[] dataOut = new byte[data.Length];
        int dataIndex = 0;

        for (int i = 0; i < alignedLength; i += 4)
        {
            var value = BitConverter.ToUInt32(data, i);
            checkValue += s_check_table[0x400 + (key & 0xff)];
            value = value ^ (key + checkValue);
            key = (~key << 21) + 0x11111111 | key >> 11;
            checkValue = value + checkValue + (checkValue << 5) + 3;
            if (dataIndex + 4 <= alignedLength)
            {
                if (BitConverter.IsLittleEndian)
                {
                    dataOut[dataIndex++] = (byte)(value & 0xff);
                    dataOut[dataIndex++] = (byte)((value >> 8) & 0xff);
                    dataOut[dataIndex++] = (byte)((value >> 16) & 0xff);
                    dataOut[dataIndex++] = (byte)((value >> 24) & 0xff);
                }
                else
                {
                    dataOut[dataIndex++] = (byte)((value >> 24) & 0xff);
                    dataOut[dataIndex++] = (byte)((value >> 16) & 0xff);
                    dataOut[dataIndex++] = (byte)((value >> 8) & 0xff);
                    dataOut[dataIndex++] = (byte)((value) & 0xff);
                }
            }
        }
        if (remain > 0)
        {
            Buffer.BlockCopy(data, alignedLength, dataOut, alignedLength, remain);
        }
        return dataOut;
    }

    /// <summary>
    /// Builds a multi-line diagnostic dump of application paths, screen size and hardware; it
    /// includes SystemInfo.deviceUniqueIdentifier, so the text identifies the device.
    /// </summary>
    public static String MobileInfo()
    {
        StringBuilder builder = new StringBuilder();

        builder.AppendFormat("DumpApplication\n");

        builder.AppendFormat("  platform: {0}\n", Application.platform);
        builder.AppendFormat("  dataPath: {0}\n", Application.dataPath);
        builder.AppendFormat("  persistentDataPath: {0}\n", Application.persistentDataPath);
        builder.AppendFormat("  temporaryCachePath: {0}\n", Application.temporaryCachePath);
        builder.AppendFormat("  targetFrameRate: {0}\n", Application.targetFrameRate);
        builder.AppendFormat("  screen aspect: {0}-{1}\n", Screen.width, Screen.height);
        builder.AppendFormat("  encoding: {0}\n", Encoding.Default.EncodingName);

        builder.AppendFormat("  CPU核数 : {0}\n", SystemInfo.processorCount);
        builder.AppendFormat("  CPU型号 : {0}\n", SystemInfo.processorType);
        builder.AppendFormat("  设备ID  : {0}\n", SystemInfo.deviceUniqueIdentifier);
        builder.AppendFormat("  操作系统: {0}\n", SystemInfo.operatingSystem);
        builder.AppendFormat("  内存容量: {0}\n", SystemInfo.systemMemorySize);
        builder.AppendFormat("  显存容量: {0}\n", SystemInfo.graphicsMemorySize);
        builder.AppendFormat("  显卡设备: {0}\n", SystemInfo.graphicsDeviceName);

        return builder.ToString();
    }

	/// <summary>
	/// Returns at once in the editor; otherwise calls the named Java method on the current Unity
	/// activity, passing args through as its parameters.
	/// </summary>
	public static void CallAndroidJava(string methodName, params object[] args)
	{
        if (Application.isEditor) return;

        Log.Write(LogLevel.INFO, "CallAndroidJava" + methodName);

		AndroidJavaObject activity = MobileUtil.GetCurrentActivity();
        activity.Call(methodName, args);
	}
	
	/// <summary>
	/// Reads the static currentActivity field of com.unity3d.player.UnityPlayer, the activity
	/// hosting the Unity player.
	/// </summary>
	public static AndroidJavaObject GetCurrentActivity()
	{
		AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
		return activity;
	}
}

/*
 * Tests the MobileUtil helpers for storage files, checksums, MD5, decoding and device state, and
 * the path building of UpdateManager. Most tests call Harness.Scene first, so files land under
 * start.Storage and engine values such as platform and reachability can be set directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class UtilTests
{
    [Fact]
    public void StorageFilesAreWrittenReadSizedAndDeleted()
    {
        using (Harness start = new Harness())
        {
            start.Scene();
            string file = Path.Combine(start.Storage, "a/b.txt");
            MobileUtil.WriteStringFile("a/b.txt", "a longer first text");
            // The shorter second write replaces the whole file, leaving no tail of the longer
            // first text.
            MobileUtil.WriteStringFile("a/b.txt", "second");
            Assert.Equal("second", File.ReadAllText(file));
            // The list overload appends after the existing text and ends each item with a newline.
            MobileUtil.WriteStringFile("a/b.txt", new List<string> { "x", "y" });
            Assert.Equal("second" + "x" + Environment.NewLine + "y" + Environment.NewLine, File.ReadAllText(file));
            MobileUtil.WriteByteFile("a/c/d.bin", new byte[3000]);
            // Byte files are truncated too: 3000 bytes and then 2048 leave exactly 2048 zero
            // bytes.
            MobileUtil.WriteByteFile("a/c/d.bin", new byte[2048]);
            Assert.Equal(new byte[2048], MobileUtil.ReadFile(Path.Combine(start.Storage, "a/c/d.bin")));
            Assert.Null(MobileUtil.ReadFile(Path.Combine(start.Storage, "none")));
            Assert.Equal(2, MobileUtil.GetAllFileSize(Path.Combine(start.Storage, "a")));

            // Without the flag only files directly in a are deleted, so a/c/d.bin survives; with
            // true the subfolder is removed too.
            MobileUtil.DeleteFiles(Path.Combine(start.Storage, "a"));
            Assert.False(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(start.Storage, "a/c/d.bin")));
            MobileUtil.DeleteFiles(Path.Combine(start.Storage, "a"), true);
            Assert.False(Directory.Exists(Path.Combine(start.Storage, "a/c")));
        }
    }

    [Fact]
    public void ChecksumsAndDecodingAgree()
    {
        Assert.Equal(6363201u, MobileUtil.GenCheckSum(Encoding.ASCII.GetBytes("ab")));
        // Even all-0xFF input gives a value no greater than 0x7fffffff, so it fits a non-negative
        // int.
        Assert.True(MobileUtil.GenCheckSum(new byte[] { 255, 255, 255, 255, 255, 255 }) <= 0x7fffffff);
        // The expected value is the standard MD5 of "abc" in lower-case hex.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MobileUtil.GenMD5(Encoding.ASCII.GetBytes("abc")));
        Assert.Null(MobileUtil.GenFileMD5("/no/such/file"));

        // 70003 is 4 × 17500 + 3, so bytes 70000 to 70002 lie past the last full word, and byte
        // 70001 is expected to come back unchanged.
        byte[] data = new byte[70003];
        new System.Random(5).NextBytes(data);
        byte[] decoded = MobileUtil.Decode(data, 987654321);
        // data is still compared afterwards, so Decode must not have written its result over the
        // input.
        Assert.NotEqual(data, decoded);
        Assert.Equal(data[70001], decoded[70001]);
        GameByteBuff.Reset();
        // The shared buffer is reset and sized before NewDecode, which leaves its result there;
        // the result is copied out to compare with Decode.
        GameByteBuff.SureMemory(data.Length);
        MobileUtil.NewDecode(data, 987654321);
        byte[] shared = new byte[data.Length];
        GameByteBuff.CopyToByte(shared, 0, data.Length);
        Assert.Equal(decoded, shared);
    }

    [Fact]
    public void DeviceCallsGoThroughTheEngine()
    {
        using (Harness start = new Harness())
        {
            start.Scene();
            Assert.Contains("platform: WindowsEditor", MobileUtil.MobileInfo());
            MobileUtil.NeverSleep(true);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            MobileUtil.NeverSleep(false);
            Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
            // The harness starts with Wi-Fi-like reachability; a carrier network counts as
            // available but not Wi-Fi.
            Assert.True(MobileUtil.NetAvailable && MobileUtil.IsWifi);
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Assert.True(MobileUtil.NetAvailable && !MobileUtil.IsWifi);
            Application.internetReachability = NetworkReachability.NotReachable;
            Assert.False(MobileUtil.NetAvailable);

            // Off Android the call prints nothing; once the platform is Android it is logged as
            // "[device] vibrate(50)".
            Assert.Equal("", Harness.Capture(() => MobileUtil.CallAndroidJava("vibrate", 50)));
            Application.platform = RuntimePlatform.Android;
            Assert.Contains("[device] vibrate(50)", Harness.Capture(() => MobileUtil.CallAndroidJava("vibrate", 50)));
        }
    }

    [Fact]
    public void AssetPathsPreferStorageAndFollowTheBindings()
    {
        using (Harness start = new Harness())
        {
            GameEntry entry = start.Scene();
            string app = "file:///" + Path.Combine(start.Root, "app") + "/StreamingAssets/";
            Assert.Equal(app + "Type/Type_1.asset", UpdateManager.Instance.GetLocalAssetPath("Type_1.asset", "Type"));
            start.Write("persistent/Data/Type/Type_1.asset", "stored");
            // Once the file exists under storage, the path points there; with HotUpdate false,
            // storage is ignored again.
            Assert.Equal("file:///" + start.Storage + "/Type/Type_1.asset", UpdateManager.Instance.GetLocalAssetPath("Type_1.asset", "Type"));
            entry.HotUpdate = false;
            Assert.Equal(app + "Type/Type_1.asset", UpdateManager.Instance.GetLocalAssetPath("Type_1.asset", "Type"));

            // The leading 1 is a count followed by one pair of strings that binds the asset to its
            // _fix name.
            start.Write("app/StreamingAssets/bindings.bytes", new ResourceList(1).Str("Type/Type_1.asset").Str("Type/Type_1_fix.asset").Bytes);
            entry.StartCoroutine(UpdateManager.Instance.LoadFileFixBindings());
            Harness.Frames(() => UpdateManager.Instance.GetLocalAssetPath("Type_1.asset", "Type").EndsWith("_fix.asset"));
            Assert.Equal(app + "Type/Type_1_fix.asset", UpdateManager.Instance.GetLocalAssetPath("Type_1.asset", "Type"));

            UpdateManager.WebSite_Root = "http://127.0.0.1:1/";
            UpdateManager.Instance._serverAssetVersion = "1.2.0.3";
            Assert.Equal("http://127.0.0.1:1/Android/Type/Type_1.asset?r=1203", UpdateManager.Instance.GetServerAssetPath("Type_1.asset", "Type"));
            Harness.ResetStatics();
            Application.platform = RuntimePlatform.IPhonePlayer;
            UpdateManager.WebSite_Root = "http://127.0.0.1:1/";
            // After ResetStatics, on iPhone the folder is IOS, with no server version the query is
            // r=0000, and with no type the file sits at the folder root.
            Assert.Equal("http://127.0.0.1:1/IOS/a.asset?r=0000", UpdateManager.Instance.GetServerAssetPath("a.asset"));
        }
    }
}

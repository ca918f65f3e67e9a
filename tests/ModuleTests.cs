/*
 * Tests the download and start of script modules, using the built Main.dll as module content.
 * Encode makes an encoded copy that MobileUtil.Decode turns back into the plain bytes. Serve
 * publishes a resource list together with a server xml that carries the list's md5. Each test then
 * runs the starter and checks the order of logged events and which files end up in storage.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class ModuleTests
{
    /// <summary>
    /// Read once for the whole class from the test output folder and shared by every test.
    /// </summary>
    private static readonly byte[] MainModule = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Main.dll"));

    // The inverse of MobileUtil.Decode: the key stream of word i is what Decode makes of a zero word that
    // follows the words already encoded.
    private static byte[] Encode(byte[] plain, uint key)
    {
        // Clone first, because the loop covers only full four-byte words; with a length of 10,
        // bytes 8 and 9 stay plain.
        byte[] encoded = (byte[])plain.Clone();
        for (int i = 0; i + 4 <= plain.Length; i += 4)
        {
            // The prefix is rebuilt for each word, so Decode runs once per word on ever longer
            // arrays, and the work grows with the square of the length.
            byte[] prefix = new byte[i + 4];
            Array.Copy(encoded, prefix, i);
            byte[] stream = MobileUtil.Decode(prefix, key);
            for (int b = i; b < i + 4; b++)
            {
                // Only bytes i to i+3 of the stream are used here; the earlier bytes belong to
                // words that are already encoded.
                encoded[b] = (byte)(plain[b] ^ stream[b]);
            }
        }
        return encoded;
    }

    private static void Serve(Harness start, ResourceList list)
    {
        // The bytes are taken once so the md5 in the xml describes exactly the bytes that were
        // written.
        byte[] bytes = list.Bytes;
        start.Write("server/Android/wwwResource.asset", bytes);
        start.ServerXml("xml/new_1001.xml", "1.0.0.0", "1.0.0.1", ResourceList.Md5(bytes));
    }

    [Fact]
    public void DownloadedEncodedModuleIsDecodedAndStarted()
    {
        using (Harness start = new Harness())
        {
            // The key 123456789 must equal the CheckSum argument given to each run below.
            byte[] encoded = Encode(MainModule, 123456789);
            start.Write("server/Android/Script/Script_0.asset", encoded);
            // One Script type with one asset, Main, with id 0, which matches the Script_0.asset
            // file name written above.
            Serve(start, new ResourceList(1).Type("Script", 1).Asset("Main", 0, encoded));
            string output = start.RunUntil("HUDRoot started", "CheckSum=123456789");
            Harness.InOrder(output, "OnHotUpdate: Main", "LogicApp started: Main", "XWeUIRoot started: Main", "HUDRoot started: Main");
            // The absence of OnDefault shows that the built-in module was not used in place of the
            // downloaded one.
            Assert.DoesNotContain("OnDefault", output);

            output = start.RunUntil("HUDRoot started", "CheckSum=123456789");
            // "downloaded file count: 0" on the second run shows that the stored module is reused
            // without fetching it again.
            Harness.InOrder(output, "downloaded file count: 0", "OnHotUpdate: Main", "HUDRoot started: Main");
            Assert.DoesNotContain("OnDefault", output);
        }
    }

    [Fact]
    public void FixUpdateFetchesOnlyScriptModules()
    {
        using (Harness start = new Harness())
        {
            start.Write("app/StreamingAssets/developer_config.properties", "U8_AUTH_URL=" + start.Url + "auth\nnewgame_spid=1001\nfix_update=true\n");
            byte[] texture = Encoding.UTF8.GetBytes("texture");
            start.Write("server/Android/Script/Script_0.asset", MainModule);
            start.Write("server/Android/Textures/Textures_1.png", texture);
            // The texture has id 1, so its file is Textures_1.png; under fix_update only the
            // Script entry is expected to be downloaded.
            Serve(start, new ResourceList(2).Type("Textures", 1).Asset("t", 1, texture).Type("Script", 1).Asset("Main", 0, MainModule));
            string output = start.RunUntil("HUDRoot started");
            Harness.InOrder(output, "load success", "OnHotUpdate: Main", "HUDRoot started: Main");
            Assert.True(File.Exists(Path.Combine(start.Storage, "Script/Script_0.asset")));
            Assert.False(File.Exists(Path.Combine(start.Storage, "Textures/Textures_1.png")));
        }
    }

    [Fact]
    public void AddComponentTakesTypesOfThisAssemblyByName()
    {
        GameObject go = new GameObject("go");
        Assert.IsType<SkeletonPoint>(ModuleLoader.AddComponent(go, "SkeletonPoint"));
        // An unknown script name gives null rather than an exception.
        Assert.Null(ModuleLoader.AddComponent(go, "NoSuchScript"));
    }
}

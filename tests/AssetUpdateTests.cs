/*
 * Runs the example against a server that lists newer assets, and checks which files are fetched,
 * where they are stored, and how a missing file or a bad checksum stops the update. Setup writes
 * both asset lists and the server files. Each test then runs the example until a printed marker
 * and inspects Storage.
 */
using System.IO;
using System.Text;
using Xunit;

public class AssetUpdateTests
{
    private static readonly byte[] Old = Encoding.UTF8.GetBytes("type one, first build");
    private static readonly byte[] Changed = Encoding.UTF8.GetBytes("type one, second build");
    private static readonly byte[] Same = Encoding.UTF8.GetBytes("type two");
    private static readonly byte[] Added = Encoding.UTF8.GetBytes("texture six");
    private static readonly byte[] Shared = Encoding.UTF8.GetBytes("shared part");

    // The app lists three assets at 1.0.0.0; the server at 1.0.0.1 lists one changed, one unchanged and one
    // new that depends on a shared file.
    private static byte[] Setup(Harness start, string checksum = null)
    {
        start.Write("app/StreamingAssets/wwwResource.asset", new ResourceList(2).Type("Type", 2).Asset("one", 1, Old)
            .Asset("two", 2, Same).Type("Textures", 1).Asset("five", 5, Old).Bytes);
        byte[] serverList = new ResourceList(2).Type("Type", 2).Asset("one", 1, Changed).Asset("two", 2, Same)
            .Type("Textures", 1).Asset("six", 6, Added, 1).Dep("s1", Shared).Bytes;
        start.Write("server/Android/wwwResource.asset", serverList);
        start.Write("server/Android/Type/Type_1.asset", Changed);
        start.Write("server/Android/Type/Type_2.asset", Same);
        start.Write("server/Android/Textures/Textures_6.png", Added);
        start.Write("server/Android/Shared/s1.asset", Shared);
        // This replaces the Harness default so only the asset version rises. By default the
        // checksum is the MD5 of the served list. A test that passes its own value makes the check
        // fail.
        start.ServerXml("xml/new_1001.xml", "1.0.0.0", "1.0.0.1", checksum ?? ResourceList.Md5(serverList));
        return serverList;
    }

    [Fact]
    public void NewerAssetsAreDownloadedKeptAndNotFetchedTwice()
    {
        using (Harness start = new Harness())
        {
            byte[] serverList = Setup(start);
            string output = start.RunUntil("HUDRoot started");
            Assert.Contains("progress: " + StringTable.STR_47, output);
            Harness.InOrder(output, "load success", "LogicApp started: Main");
            // Split gives one more part than there are matches, so this expects three downloads:
            // Type_1, Textures_6 and its dependency s1.
            Assert.Equal(3, output.Split("load success").Length - 1);
            Assert.Equal(Changed, File.ReadAllBytes(Path.Combine(start.Storage, "Type/Type_1.asset")));
            Assert.Equal(Added, File.ReadAllBytes(Path.Combine(start.Storage, "Textures/Textures_6.png")));
            Assert.Equal(Shared, File.ReadAllBytes(Path.Combine(start.Storage, "Shared/s1.asset")));
            // Type_2 is unchanged on the server, so it is not fetched.
            Assert.False(File.Exists(Path.Combine(start.Storage, "Type/Type_2.asset")));
            Assert.Equal(serverList, File.ReadAllBytes(Path.Combine(start.Storage, "wwwResource.asset")));
            // The app records the new asset version in newVersion.txt.
            Assert.Contains("assetVersion:1.0.0.1", File.ReadAllText(Path.Combine(start.Storage, "newVersion.txt")));

            output = start.RunUntil("HUDRoot started");
            Assert.DoesNotContain("load success", output);
            Assert.Contains("LogicApp started", output);
        }
    }

    [Fact]
    public void FileMissingOnTheServerFailsTheUpdateAndShowsItsUrl()
    {
        using (Harness start = new Harness())
        {
            Setup(start);
            File.Delete(Path.Combine(start.Root, "server/Android/Shared/s1.asset"));
            // The ?r=1001 query is part of the URL the app requests. The server ignores it, so the
            // deleted file still yields 404.
            string output = start.RunUntil("progress: " + start.Url + "Android/Shared/s1.asset?r=1001");
            Assert.Contains("progress: " + start.Url + "Android/Shared/s1.asset?r=1001", output);
            // Because a download failed, the new version is not recorded.
            Assert.False(File.Exists(Path.Combine(start.Storage, "newVersion.txt")));
            Assert.DoesNotContain("LogicApp", output);
        }
    }

    [Fact]
    public void WrongChecksumFailsBeforeAnyDownload()
    {
        using (Harness start = new Harness())
        {
            // This hex string differs from the MD5 of the served list.
            Setup(start, "0123456789abcdef0123456789abcdef");
            string output = start.RunUntil("checksum is error");
            Assert.Contains("checksum is error", output);
            // No Type folder means no asset was downloaded before the checksum failed.
            Assert.False(Directory.Exists(Path.Combine(start.Storage, "Type")));
            Assert.DoesNotContain("LogicApp", output);
        }
    }
}

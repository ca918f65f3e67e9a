/*
 * Tests unpacking of password-protected packages on first start. Zip builds a one-entry archive in
 * memory with SharpZipLib. Packages places two such archives, zip.txt and myKey.txt in the app's
 * StreamingAssets. With the right key the entries are extracted with their folders and zip.txt is
 * copied to storage. With the wrong key the start shows STR_1002 and zip.txt is not copied.
 */
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

public class ZipTests
{
    private static byte[] Zip(string password, string entry, string content)
    {
        MemoryStream bytes = new MemoryStream();
        // Disposing the zip stream finishes the archive; MemoryStream.ToArray still works after
        // the stream is closed.
        using (ZipOutputStream zip = new ZipOutputStream(bytes))
        {
            zip.Password = password;
            zip.PutNextEntry(new ZipEntry(entry));
            byte[] data = Encoding.UTF8.GetBytes(content);
            zip.Write(data, 0, data.Length);
        }
        return bytes.ToArray();
    }

    private static Harness Packages(string key)
    {
        // The harness is not disposed here; the caller's using statement owns it.
        Harness start = new Harness();
        // The leading 2 matches the two archives, 0.zip and 1.zip, and the 2 shown in the progress
        // messages.
        start.Write("app/StreamingAssets/zip.txt", "2|k1");
        start.Write("app/StreamingAssets/myKey.txt", key);
        start.Write("app/StreamingAssets/0.zip", Zip("secret", "Type/Type_1.asset", "one"));
        start.Write("app/StreamingAssets/1.zip", Zip("secret", "Textures/sub/Textures_2.png", "two"));
        return start;
    }

    [Fact]
    public void FirstStartUnpacksTheBundledPackagesOnce()
    {
        using (Harness start = Packages("secret"))
        {
            string output = start.RunUntil("HUDRoot started");
            // Progress shows 0 of 2 and then 1 of 2 before LogicApp starts.
            Harness.InOrder(output, "progress: " + string.Format(StringTable.STR_1001, 0, 2),
                "progress: " + string.Format(StringTable.STR_1001, 1, 2), "LogicApp started");
            Assert.Equal("one", File.ReadAllText(Path.Combine(start.Storage, "Type/Type_1.asset")));
            Assert.Equal("two", File.ReadAllText(Path.Combine(start.Storage, "Textures/sub/Textures_2.png")));
            Assert.Equal("2|k1", File.ReadAllText(Path.Combine(start.Storage, "zip.txt")));

            File.Delete(Path.Combine(start.Storage, "Type/Type_1.asset"));
            // Unpacking is not repeated on the second start even though an extracted file is
            // missing, so the deleted asset stays missing.
            output = start.RunUntil("HUDRoot started");
            Assert.DoesNotContain("uncompressing", output);
            Assert.False(File.Exists(Path.Combine(start.Storage, "Type/Type_1.asset")));
        }
    }

    [Fact]
    public void WrongPasswordFailsTheStart()
    {
        using (Harness start = Packages("wrong"))
        {
            string output = start.RunUntil("progress: " + StringTable.STR_1002);
            Assert.Contains("progress: " + StringTable.STR_1002, output);
            // After the failed start zip.txt is absent from storage, and LogicApp never starts.
            Assert.False(File.Exists(Path.Combine(start.Storage, "zip.txt")));
            Assert.DoesNotContain("LogicApp", output);
        }
    }
}

/*
 * Runs the example as an Android start whose server announces a newer app build. It checks that
 * the entry for the device's channel in updatecenter.xml decides whether the .apk is offered,
 * downloaded and saved. Each test packs an .apk with Android, then answers the confirm dialogs
 * through Harness.Run steps that wait for printed text.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

public class AppUpdateTests
{
    private static readonly byte[] Package = Encoding.UTF8.GetBytes("the app of version 1.0.1.0");

    // Packs the app's StreamingAssets into an .apk under assets/, and offers 1.0.1.0 to the given channel.
    private static string[] Android(Harness start, string channel)
    {
        string apk = Path.Combine(start.Root, "app.apk");
        using (ZipArchive archive = ZipFile.Open(apk, ZipArchiveMode.Create))
        {
            foreach (string file in Directory.GetFiles(start.App))
            {
                archive.CreateEntryFromFile(file, "assets/" + Path.GetFileName(file));
            }
        }
        start.ServerXml("xml/new_1001.xml", "1.0.1.0", "1.0.0.0", "", "<updateApk>1</updateApk>");
        // The download URL is stored percent-escaped inside the url element of the channel's
        // entry.
        start.Write("server/xml/updatecenter.xml", "<?xml version=\"1.0\"?><root><" + channel + "><version>1.0.1.0</version><url>"
            + System.Uri.EscapeDataString(start.Url + "apk/game-1.0.1.0.apk") + "</url></" + channel + "></root>");
        start.Write("server/apk/game-1.0.1.0.apk", Package);
        // The data= argument points at the .apk itself, so the stub WWW reads StreamingAssets
        // through jar:file URLs into the archive. The channel arguments 3 and 7 are expected to
        // match the entry id_1003_7.
        return new[] { "platform=Android", "data=" + apk, "GOWAN_Platform_ChanleId=3", "GOWAN_ChanleId=7" };
    }

    [Fact]
    public void NewerAppIsOfferedAndDownloadedOnConfirm()
    {
        using (Harness start = new Harness())
        {
            // First step: wait for the tip showing STR_39, then type confirmbtn. Second step: once
            // HUDRoot has started, end standard input.
            string output = start.Run(Android(start, "id_1003_7"), ("tipslab: " + StringTable.STR_39, "confirmbtn"), ("HUDRoot started", null));
            Assert.Contains("progress: " + StringTable.STR_49, output);
            // The download must finish after the tip was shown and before LogicApp starts.
            Harness.InOrder(output, "tipslab: " + StringTable.STR_39, "load success", "LogicApp started");
            // The package is saved under Storage, named after the offered version.
            Assert.Equal(Package, File.ReadAllBytes(Path.Combine(start.Storage, "1.0.1.0.apk")));
        }
    }

    [Fact]
    public void OffWifiTheDownloadStartsOnTheSecondConfirm()
    {
        using (Harness start = new Harness())
        {
            string[] args = Android(start, "id_1003_7");
            // On a carrier network a second tip, STR_79, must also be confirmed.
            string output = start.Run(new List<string>(args) { "network=ReachableViaCarrierDataNetwork" }.ToArray(),
                ("tipslab: " + StringTable.STR_39, "confirmbtn"), ("tipslab: " + StringTable.STR_79, "confirmbtn"), ("HUDRoot started", null));
            // The download only succeeds after the STR_79 tip, so the first confirm alone does not
            // start it.
            Harness.InOrder(output, "tipslab: " + StringTable.STR_79, "load success", "LogicApp started");
        }
    }

    [Fact]
    public void NoEntryForTheChannelOffersNothing()
    {
        using (Harness start = new Harness())
        {
            // Only the channel key changes, so no entry in updatecenter.xml fits these arguments.
            string output = start.RunUntil("HUDRoot started", Android(start, "id_1003_8"));
            // The printed flag is expected to stay False when there is no matching entry.
            Assert.Contains("_needUpdaeAPK=False", output);
            Assert.DoesNotContain("tipslab", output);
            Assert.Contains("LogicApp started", output);

            // A device whose manifest names no channel matches no entry either.
            output = start.RunUntil("HUDRoot started", "platform=Android", "data=" + Path.Combine(start.Root, "app.apk"));
            // Without the channel arguments, the key printed is expected to begin id_1000_.
            Assert.Contains("idkey=id_1000_", output);
            Assert.Contains("LogicApp started", output);
        }
    }
}

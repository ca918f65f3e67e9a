/*
 * Checks the two ends of a plain start. With the default harness files, the progress steps appear
 * in order and the built-in Main module starts through OnDefault. With a config lacking
 * U8_AUTH_URL, the run shows the STR_98 tip and no LogicApp output appears.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartFindsNoUpdateAndLoadsTheBuiltInModule()
    {
        using (Harness start = new Harness())
        {
            string output = start.RunUntil("HUDRoot started");
            Harness.InOrder(output, "progress: " + StringTable.STR_80, "progress: " + StringTable.STR_56,
                "progress: " + StringTable.STR_57, "progress: " + StringTable.STR_21, "OnDefault: Main",
                "LogicApp started: Main", "XWeUIRoot started: Main", "HUDRoot started: Main");
        }
    }

    [Fact]
    public void ConfigWithoutAuthUrlShowsItsTip()
    {
        using (Harness start = new Harness())
        {
            start.Write("app/StreamingAssets/developer_config.properties", "newgame_spid=1001\n");
            string output = start.RunUntil("progress: " + StringTable.STR_98);
            Assert.Contains("progress: " + StringTable.STR_98, output);
            Assert.DoesNotContain("LogicApp", output);
        }
    }
}

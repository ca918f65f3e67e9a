/*
 * Runs the starter through Harness to check the language prompt and the string-table switch. The
 * first test enables multi_lang, answers the prompt and starts again to see that the choice is
 * kept. The second test sets GameLang codes in PlayerPrefs, calls SwitchLang and compares
 * StringTable fields with the matching table.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LanguageTests
{
    [Fact]
    public void DeviceLanguageIsOfferedKeptAndReadOnTheNextStart()
    {
        using (Harness start = new Harness())
        {
            // The spid 1001 and the language code 23 together give the xml name new_1001_23.xml
            // that the run is expected to fetch.
            start.Write("app/StreamingAssets/developer_config.properties", "U8_AUTH_URL=" + start.Url + "auth\nnewgame_spid=1001\nmulti_lang=1\n");
            start.ServerXml("xml/new_1001_23.xml", "1.0.0.0", "1.0.0.0", "");
            // The expected prompt text is read from table23 itself, so the assertion holds
            // whatever that table contains.
            string korean = MutilLanStringTable.table23.STR_1003();
            string output = start.Run(new[] { "language=Korean" }, ("tipslab: " + korean, "cancelbtn"),
                ("no visible button", "confirmbtn"), ("HUDRoot started", null));
            // The asserted order shows the prompt with table-23 texts, the cancel button reported
            // as not visible, then the fetch of the per-language xml and the start of LogicApp.
            Harness.InOrder(output, "tipslab: " + korean, "confirmbtn/Label: " + MutilLanStringTable.table23.STR_4(),
                "title/Label: " + MutilLanStringTable.table23.STR_1004(), "no visible button: cancelbtn",
                "get www xml:" + start.Url + "xml/new_1001_23.xml", "LogicApp started");

            // The second start has no tipslab output, so the prompt is not shown again, yet it
            // still fetches the _23 xml, so the language was kept.
            output = start.RunUntil("HUDRoot started", "language=Korean");
            Assert.DoesNotContain("tipslab", output);
            Assert.Contains("get www xml:" + start.Url + "xml/new_1001_23.xml", output);
        }
    }

    [Fact]
    public void SwitchLangCopiesTheTableOfKnownCodesOnly()
    {
        using (Harness start = new Harness())
        {
            Application.persistentDataPath = Path.Combine(start.Root, "persistent");
            try
            {
                // tables and codes are parallel arrays: code 6 pairs with tableBase, 10 with
                // table10, and so on.
                StringTableBase[] tables = { MutilLanStringTable.tableBase, MutilLanStringTable.table10, MutilLanStringTable.table23, MutilLanStringTable.table40 };
                int[] codes = { 6, 10, 23, 40 };
                for (int i = 0; i < codes.Length; i++)
                {
                    PlayerPrefs.SetInt("GameLang", codes[i]);
                    MutilLanStringTable.SwitchLang();
                    Assert.Equal(tables[i].STR_4(), StringTable.STR_4);
                    Assert.Equal(tables[i].STR_1004(), StringTable.STR_1004);
                }
                // Code 7 is not among the codes, and the expected text is still table40's from the
                // last loop pass, so an unknown code leaves StringTable unchanged.
                PlayerPrefs.SetInt("GameLang", 7);
                MutilLanStringTable.SwitchLang();
                Assert.Equal(MutilLanStringTable.table40.STR_4(), StringTable.STR_4);
            }
            finally
            {
                // Runs even when an assertion throws, so the statics changed here are reset for
                // later tests.
                Harness.ResetStatics();
            }
        }
    }
}

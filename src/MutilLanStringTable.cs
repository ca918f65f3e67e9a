/// <summary>
/// Applies a saved language choice to the shared UI strings. Four table instances are created once
/// as static fields. SwitchLang reads the integer preference "GameLang", picks one of those tables
/// by that number, and copies the return value of each of its STR_ methods into the static field of
/// the same name in StringTable, which is where the UI code reads its text. Because the text is
/// copied rather than looked up, SwitchLang has to run before screens read StringTable, and text
/// already placed on a label keeps the old language until it is set again.
/// </summary>
public class MutilLanStringTable
{
    /// <summary>
    /// 英文
    /// </summary>
	public static StringTableBase tableBase = new StringTableBase();

    /// <summary>
    /// 日文
    /// </summary>
    public static StringTable10 table10 = new StringTable10();

    /// <summary>
    /// 越南
    /// </summary>
    public static StringTable23 table23 = new StringTable23();

    /// <summary>
    /// 繁中
    /// </summary>
    public static StringTable40 table40 = new StringTable40();

    public static void SwitchLang()
    {
        // Stays 0 when the preference was never saved, and no case matches 0, so StringTable keeps
        // its current strings.
        int langType = 0;
        if (UnityEngine.PlayerPrefs.HasKey("GameLang"))
        {
            langType = UnityEngine.PlayerPrefs.GetInt("GameLang");
        }
        StringTableBase tableDB = null;
        // Only 6, 10, 23 and 40 select a table; for example, a saved 40 picks table40, and
        // afterwards StringTable.STR_4 holds whatever StringTable40.STR_4 returns.
        switch (langType)
        {
            case 6: //英文
                tableDB = tableBase;
                break;
            case 10: //日文
                tableDB = table10;
                break;
            case 23://越南
                tableDB = table23;
                break;
            case 40://繁中
                tableDB = table40;
                break;
            default:
                break;
        }
        // Any other number leaves tableDB null and skips every assignment, so no field is reset to
        // a default.
        if (tableDB != null)
        {
            // Each field declared in StringTable is assigned here; a field added there needs its
            // own line here, or it keeps its earlier text after a switch.
            StringTable.STR_4 = tableDB.STR_4();
            StringTable.STR_5 = tableDB.STR_5();
            StringTable.STR_6 = tableDB.STR_6();
            StringTable.STR_7 = tableDB.STR_7();
            StringTable.STR_8 = tableDB.STR_8();
            StringTable.STR_9 = tableDB.STR_9();
            StringTable.STR_10 = tableDB.STR_10();
            StringTable.STR_11 = tableDB.STR_11();
            StringTable.STR_13 = tableDB.STR_13();
            StringTable.STR_17 = tableDB.STR_17();
            StringTable.STR_21 = tableDB.STR_21();
            StringTable.STR_26 = tableDB.STR_26();
            StringTable.STR_39 = tableDB.STR_39();
            StringTable.STR_40 = tableDB.STR_40();
            StringTable.STR_47 = tableDB.STR_47();
            StringTable.STR_48 = tableDB.STR_48();
            StringTable.STR_49 = tableDB.STR_49();
            StringTable.STR_56 = tableDB.STR_56();
            StringTable.STR_57 = tableDB.STR_57();
            StringTable.STR_60 = tableDB.STR_60();
            StringTable.STR_61 = tableDB.STR_61();
            StringTable.STR_72 = tableDB.STR_72();
            StringTable.STR_77 = tableDB.STR_77();
            StringTable.STR_79 = tableDB.STR_79();
            StringTable.STR_80 = tableDB.STR_80();
            StringTable.STR_82 = tableDB.STR_82();
            StringTable.STR_83 = tableDB.STR_83();
            StringTable.STR_84 = tableDB.STR_84();
            StringTable.STR_85 = tableDB.STR_85();
            StringTable.STR_86 = tableDB.STR_86();
            StringTable.STR_87 = tableDB.STR_87();
            StringTable.STR_90 = tableDB.STR_90();
            StringTable.STR_92 = tableDB.STR_92();
            StringTable.STR_93 = tableDB.STR_93();
            StringTable.STR_94 = tableDB.STR_94();
            StringTable.STR_96 = tableDB.STR_96();
            StringTable.STR_97 = tableDB.STR_97();
            StringTable.STR_98 = tableDB.STR_98();
            StringTable.STR_99 = tableDB.STR_99();
            StringTable.STR_100 = tableDB.STR_100();
            StringTable.STR_1000 = tableDB.STR_1000();
            StringTable.STR_1001 = tableDB.STR_1001();
            StringTable.STR_1002 = tableDB.STR_1002();
            StringTable.STR_1003 = tableDB.STR_1003();
            StringTable.STR_1004 = tableDB.STR_1004();
        }
    }
}

/// <summary>
/// Supplies one language's versions of the UI texts by overriding each STR_ method of
/// StringTableBase with a fixed literal. MutilLanStringTable keeps one instance in table40. When
/// the saved "GameLang" value is 40, it copies every return value into the StringTable field of the
/// same name. Each override has to keep the placeholders, format specifiers and line breaks of the
/// matching StringTable default, because callers use the copied string in place of that default.
/// </summary>
public class StringTable40 : StringTableBase
{
    /// <summary>
    /// Holds no state; every method returns the same literal on each call.
    /// </summary>
    public StringTable40()
    {
    }

    public override string STR_4()
    {
        return "確定";
    }

    public override string STR_5()
    {
        return "取消";
    }

    public override string STR_6()
    {
        return "網路環境檢測，請稍等...";
    }

    /// <summary>
    /// Keeps {0} and {1} in the same order as StringTable.STR_7.
    /// </summary>
    public override string STR_7()
    {
        return "檢測網路({0}/{1})";
    }

    public override string STR_8()
    {
        return "解析資源服域名失敗，請稍後再嘗試";
    }

    public override string STR_9()
    {
        return "無法連接資源服，請稍後再嘗試";
    }

    public override string STR_10()
    {
        return "資源服務器腳本運行失敗";
    }

    public override string STR_11()
    {
        return "獲取安裝包信息失敗";
    }

    public override string STR_13()
    {
        return "沒有檢測到可用網路，請檢查網路是否正常！";
    }

    public override string STR_17()
    {
        return "更新包下載完畢，即將安裝新版本！";
    }

    public override string STR_21()
    {
        return "正在連接資源伺服器...";
    }

    public override string STR_26()
    {
        return "遊戲會話關閉，請檢查您的網路！";
    }

    public override string STR_39()
    {
        return "遊戲資源有新版本，是否需要更新？";
    }

    public override string STR_40()
    {
        return "更新包下載失敗，程序即將退出！";
    }

    public override string STR_47()
    {
        return "資源更新中...";
    }

    /// <summary>
    /// Keeps {0:F1}, {1:F1} and {2:F2}, so the sizes show one decimal and the speed two, as in the
    /// default.
    /// </summary>
    public override string STR_48()
    {
        return "當前資源讀取:{0:F1} MB,   總大小:{1:F1} MB,   速度:{2:F2} KB/s ";
    }

    public override string STR_49()
    {
        return "開始下載更新包...";
    }

    public override string STR_56()
    {
        return "開始本地驗證...";
    }

    public override string STR_57()
    {
        return "開始網路驗證...";
    }

    public override string STR_60()
    {
        return "正在驗證更新文件...";
    }

    public override string STR_61()
    {
        return "正在獲取伺服器版本...";
    }

    public override string STR_72()
    {
        return "更新正在進行中，是否中斷更新？";
    }

    /// <summary>
    /// The \n line break and the {0:F1} size placeholder match StringTable.STR_77.
    /// </summary>
    public override string STR_77()
    {
        return "遊戲資源有新版本(下載大小{0:F1} MB)\n是否開始下載？";
    }

    public override string STR_79()
    {
        return "當前網路非WIFI環境，可能會產生流量費用\n是否繼續下載？";
    }

    public override string STR_80()
    {
        return "檢測網路...";
    }

    public override string STR_82()
    {
        return "更新文件出現錯誤，請稍後再試";
    }

    public override string STR_83()
    {
        return "配置文件讀取錯誤！";
    }

    public override string STR_84()
    {
        return "獲取當前應用程序版本信息失敗！";
    }

    public override string STR_85()
    {
        return "本地版本列表讀取錯誤，無法更新！";
    }

    public override string STR_86()
    {
        return "伺服器版本列表讀取錯誤，無法更新！";
    }

    public override string STR_87()
    {
        return "您取消了更新遊戲包，程序即將退出！";
    }

    public override string STR_90()
    {
        return "您的網路不給力，請稍後再試！";
    }

    public override string STR_92()
    {
        return "連結超時,請重新登入！";
    }

    public override string STR_93()
    {
        return "伺服器無法連結，請重新選服！";
    }

    public override string STR_94()
    {
        return "資料庫無法訪問";
    }

    public override string STR_96()
    {
        return "下載資源文件出錯";
    }

    public override string STR_97()
    {
        return "連結資料庫錯誤";
    }

    /// <summary>
    /// The name U8_AUTH_URL stays untranslated, matching the identifier in the default text.
    /// </summary>
    public override string STR_98()
    {
        return "打包配置文件錯誤:U8_AUTH_URL字段是空";
    }

    public override string STR_99()
    {
        return "打包配置文件錯誤:newgame_spid字段是空";
    }

    public override string STR_100()
    {
        return "遊戲版本過低,請更新後再進入遊戲!";
    }

    public override string STR_1000()
    {
        return "正在解壓資源";
    }

    /// <summary>
    /// Keeps the two placeholders {0}/{1} of StringTable.STR_1001.
    /// </summary>
    public override string STR_1001()
    {
        return "首次啟動遊戲解壓資源{0}/{1}，(不消耗流量)";
    }

    public override string STR_1002()
    {
        return "解壓資源失敗,請檢查磁盤是否有足夠空間";
    }

    /// <summary>
    /// Has a \n line break where the default has one; unlike the default, it uses no non-breaking
    /// spaces.
    /// </summary>
    public override string STR_1003()
    {
        return "檢測到您當前語言為繁體中文\n為更好體驗遊戲您需要下載繁體中文";
    }

    /// <summary>
    /// Becomes the title that TMessageBox sets on every box.
    /// </summary>
    public override string STR_1004()
    {
        return "提示";
    }
}

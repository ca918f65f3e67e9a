/*
 * Holds the UI texts that the loading screen and the message box read, as mutable static strings
 * with built-in defaults. MutilLanStringTable.SwitchLang overwrites these fields with the values
 * of a language table, so each reader sees the language that is set at the moment it reads a
 * field.
 */
using System;
using UnityEngine;

/// <summary>
/// The fields are static and not readonly so that SwitchLang can assign them; a copy taken before a
/// switch keeps the old text.
/// </summary>
public class StringTable
{
    public static string STR_4 = "Confirm";
    public static string STR_5 = "Cancel";
    public static string STR_6 = "Detecting network environment,please wait...";
    /// <summary>
    /// Composite-format placeholders {0} and {1}; a replacement in a language table has to keep the
    /// same indexes so that a caller formatting it with two arguments still matches.
    /// </summary>
    public static string STR_7 = "Detecting network({0}/{1})";
    public static string STR_8 = "DNS failure, please try again later";
    public static string STR_9 = "Server Connection failure,please try again later";
    public static string STR_10 = "Run script failure";
    public static string STR_11 = "Data acquisition failure";
    public static string STR_13 = "Network unconnected，please check it!";
    public static string STR_17 = "Update downloaded，start install!";
    public static string STR_21 = "Connect to the server...";
    public static string STR_26 = "Session closed,please check your network!";
    public static string STR_39 = "New version is available now,want to update?";
    public static string STR_40 = "Update download failure，program closed!";
    /// <summary>
    /// TLoadingUI.SetProgress appends a percentage directly to this text, so progress 0.5 shows
    /// "Resource Updating...50.0%".
    /// </summary>
    public static string STR_47 = "Resource Updating...";
    /// <summary>
    /// Takes three arguments: formatted with 1.234, 10 and 55.555 under a culture that uses a
    /// period as the decimal separator, it gives "Resource loading:1.2 MB, Size:10.0 MB,
    /// speed:55.56 KB/s ", because F1 rounds to one decimal and F2 to two.
    /// </summary>
    public static string STR_48 = "Resource loading:{0:F1} MB,   Size:{1:F1} MB,   speed:{2:F2} KB/s ";
    public static string STR_49 = "Update downloading...";
    public static string STR_56 = "Local verifying...";
    public static string STR_57 = "Network verifying...";
    public static string STR_60 = "Update files verifying...";
    public static string STR_61 = "Server version acquiring...";
    public static string STR_72 = "Update processing，confirm to interrupt?";
    public static string STR_77 = "New version is available(Size{0:F1} MB)\nDownload now?";
    public static string STR_79 = "No WIFI connected,may cost traffic\nContinue to download?";
    public static string STR_80 = "Detecting network...";
    public static string STR_82 = "Update files error,please try again later";
    public static string STR_83 = "Category error！";
    public static string STR_84 = "Version data acquisition failure";
    public static string STR_85 = "Local list error,update failure!";
    public static string STR_86 = "Server list error，update failure!";
    public static string STR_87 = "Update cancelled，program closed!";
    public static string STR_90 = "Network unconnected，please try again later!";
    public static string STR_92 = "Connect time-out,please re-login";
    public static string STR_93 = "Server unconnected，please re-login";
    public static string STR_94 = "Resource server access error";
    public static string STR_96 = "Resource files download error";
    public static string STR_97 = "Resource server connect error";
    public static string STR_98 = "Category error:U8_AUTH_URLField is empty";
    public static string STR_99 = "Category error:newgame_spidField is empty";
    public static string STR_100 = "Version is too old,please update now";
    public static string STR_1000 = "Resource uncompressing";
    public static string STR_1001 = "Resource uncompressing{0}/{1}(No traffic consumption)";
    public static string STR_1002 = "Resource uncompressing failure,please check if the disk has enough space";
    public static string STR_1003 = "Current\u00A0language:English Traditional\nFor a\u00A0better\u00A0game\u00A0experience,please\u00A0download\u00A0English\u00A0Traditional\u00A0package";
    /// <summary>
    /// TMessageBox uses this as the title of every box.
    /// </summary>
    public static string STR_1004 = "Tips";
}

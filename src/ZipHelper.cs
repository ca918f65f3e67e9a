using System;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 解压: unpacks zip packages with SharpZipLib.
/// </summary>
public class ZipHelper
{
    /// <summary>
    /// Unpacks every entry of zipFile under targetDir, keeping their folders. An empty password opens an
    /// unprotected archive. False when the archive cannot be read or the password is wrong.
    /// </summary>
    public static bool UnZip(string zipFile, string targetDir, bool overwrite, string password)
    {
        try
        {
            FastZip fastZip = new FastZip();
            if (!string.IsNullOrEmpty(password))
            {
                fastZip.Password = password;
            }
            fastZip.ExtractZip(zipFile, targetDir, overwrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never, null, null, null, true);
            return true;
        }
        catch (Exception ex)
        {
            Log.Write(LogLevel.ERROR, "unzip error: " + zipFile + " " + ex.Message);
            return false;
        }
    }
}

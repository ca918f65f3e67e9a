using System.IO;

public struct FileHeader
{
    public int typeCount;
}

public struct TypeHeader
{
    public string name;
    public int assetCount;
}

public struct AssetHeader
{
    public string name;
    public int id;
    public int size;
    public string md5;
    public int depCount;
}

public struct DepHeader
{
    public string id;
    public int size;
    public string md5;
}

/// <summary>
/// 资源清单 (wwwResource.asset): a FileHeader (typeCount), then per type a TypeHeader (name, assetCount)
/// and its AssetHeaders (name, id, size, md5, depCount), each followed by its DepHeaders (id, size, md5).
/// Numbers and strings are written as FileHelper reads them.
/// </summary>
public class AssetHeaderFile
{
    private static byte[] s_temp = new byte[256];

    public static void LoadFileHeader(Stream stream, ref FileHeader header)
    {
        header.typeCount = FileHelper.ReadInt(stream);
    }

    public static void LoadTypeHeader(Stream stream, ref TypeHeader header)
    {
        header.name = FileHelper.ReadString(stream, ref s_temp);
        header.assetCount = FileHelper.ReadInt(stream);
    }

    public static void LoadAssetHeader(Stream stream, ref AssetHeader header)
    {
        header.name = FileHelper.ReadString(stream, ref s_temp);
        header.id = FileHelper.ReadInt(stream);
        header.size = FileHelper.ReadInt(stream);
        header.md5 = FileHelper.ReadString(stream, ref s_temp);
        header.depCount = FileHelper.ReadInt(stream);
    }

    public static void LoadDepHeader(Stream stream, ref DepHeader header)
    {
        header.id = FileHelper.ReadString(stream, ref s_temp);
        header.size = FileHelper.ReadInt(stream);
        header.md5 = FileHelper.ReadString(stream, ref s_temp);
    }
}

// Test helper: writes a resource list (wwwResource.asset) in the format that AssetHeaderFile reads.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Each call appends to one stream in call order, and nothing is checked: the counts passed to the
/// constructor, Type and Asset must match the entries appended after them.
/// </summary>
public sealed class ResourceList
{
    private readonly MemoryStream _stream = new MemoryStream();

    public ResourceList(int typeCount)
    {
        Int(typeCount);
    }

    public byte[] Bytes
    {
        get { return _stream.ToArray(); }
    }

    public static string Md5(byte[] bytes)
    {
        // Lower-case hex of the 16-byte MD5, which is 32 characters.
        return Convert.ToHexStringLower(MD5.HashData(bytes));
    }

    public ResourceList Type(string name, int assetCount)
    {
        return Str(name).Int(assetCount);
    }

    public ResourceList Asset(string name, int id, byte[] content, int depCount = 0)
    {
        return Str(name).Int(id).Int(content.Length).Str(Md5(content)).Int(depCount);
    }

    public ResourceList Dep(string id, byte[] content)
    {
        return Str(id).Int(content.Length).Str(Md5(content));
    }

    private ResourceList Int(int value)
    {
        // BitConverter writes in the machine's byte order.
        _stream.Write(BitConverter.GetBytes(value), 0, 4);
        return this;
    }

    /// <summary>
    /// Str is public so tests can write raw string pairs, as for bindings.bytes. The length prefix
    /// counts UTF-8 bytes, not characters.
    /// </summary>
    public ResourceList Str(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        Int(bytes.Length);
        _stream.Write(bytes, 0, bytes.Length);
        return this;
    }
}

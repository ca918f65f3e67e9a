using System;
using System.IO;
using System.Text;

/// <summary>
/// Binary reads: an int is 4 bytes, little-endian; a string is its UTF-8 byte count as an int, then the bytes.
/// </summary>
public class FileHelper
{
    public static int ReadInt(Stream stream)
    {
        byte[] bytes = new byte[4];
        ReadFully(stream, bytes, 4);
        return BitConverter.ToInt32(bytes, 0);
    }

    /// <summary>
    /// Reads through temp, which is replaced by a larger one when the string does not fit.
    /// </summary>
    public static string ReadString(Stream stream, ref byte[] temp)
    {
        int length = ReadInt(stream);
        if (temp.Length < length)
        {
            temp = new byte[length];
        }
        ReadFully(stream, temp, length);
        return Encoding.UTF8.GetString(temp, 0, length);
    }

    private static void ReadFully(Stream stream, byte[] buffer, int count)
    {
        int offset = 0;
        while (offset < count)
        {
            int read = stream.Read(buffer, offset, count - offset);
            if (read <= 0)
            {
                throw new EndOfStreamException();
            }
            offset += read;
        }
    }
}

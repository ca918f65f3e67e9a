using System;

/// <summary>
/// 共享字节缓冲: one buffer that decoding and checksums reuse instead of new arrays. Data holds the bytes,
/// wpos and rpos are where the next write and read go.
/// </summary>
public class GameByteBuff
{
    public static byte[] Data = new byte[64 * 1024];
    public static int rpos = 0;
    public static int wpos = 0;

    public static void Reset()
    {
        rpos = 0;
        wpos = 0;
    }

    /// <summary>
    /// Grows Data so that size more bytes fit after wpos, keeping what it holds.
    /// </summary>
    public static void SureMemory(int size)
    {
        if (Data.Length < wpos + size)
        {
            Array.Resize(ref Data, Math.Max(wpos + size, Data.Length * 2));
        }
    }

    public static void SeekWrite(int count)
    {
        wpos += count;
    }

    public static void SeekRead(int count)
    {
        rpos += count;
    }

    /// <summary>
    /// Copies count bytes from rpos into dest at offset.
    /// </summary>
    public static void CopyToByte(byte[] dest, int offset, int count)
    {
        Buffer.BlockCopy(Data, rpos, dest, offset, count);
    }
}

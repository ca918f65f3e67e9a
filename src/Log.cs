using System;

public enum LogLevel
{
    INFO,
    ERROR,
}

/// <summary>
/// 日志输出
/// </summary>
public class Log
{
    public static void Write(LogLevel level, string message)
    {
        Console.WriteLine("[" + level + "] " + message);
    }

    public static void Write(string message)
    {
        Write(LogLevel.INFO, message);
    }

    /// <summary>
    /// For the download thread; the console takes lines from any thread.
    /// </summary>
    public static void WriteAsync(string message)
    {
        Write(LogLevel.INFO, message);
    }
}

// The engine's part and no more: sets the engine stand-in up from name=value arguments, builds the scene's
// object (children WeUIRoot and WeUIRoot/HUDRoot), adds GameEntry and runs frames until Application.Quit or
// the end of standard input. Each line read clicks the visible button of that name.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Written by the reader thread and polled by the frame loop, hence volatile.
    /// </summary>
    private static volatile bool s_inputEnded;

    public static int Main(string[] args)
    {
        return Run(args, Console.In);
    }

    /// <summary>
    /// Returns 2 for an argument without a name before '='. Otherwise it returns 0 once the loop
    /// ends. A bad enum, bool or int value throws from its Parse call.
    /// </summary>
    public static int Run(string[] args, TextReader input)
    {
        // These statics outlive a run, so each Run sets them back before the arguments override
        // them.
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.systemLanguage = SystemLanguage.English;
        AndroidJavaObject.ManifestParams.Clear();
        AndroidJavaObject.OSLanguage = string.Empty;
        string data = "src";
        string persistent = Path.Combine(Path.GetTempPath(), "example-persistent");
        string hotUpdate = null;
        string checkSum = null;
        foreach (string arg in args)
        {
            int split = arg.IndexOf('=');
            // Catches both a missing '=' (-1) and an empty name ("=x"). The value may be empty:
            // "data=" gives an empty data path.
            if (split <= 0)
            {
                Console.Error.WriteLine("expected name=value: " + arg);
                return 2;
            }
            string name = arg.Substring(0, split);
            string value = arg.Substring(split + 1);
            switch (name)
            {
                case "data": data = value; break;
                case "persistent": persistent = value; break;
                case "platform": Application.platform = Enum.Parse<RuntimePlatform>(value); break;
                case "network": Application.internetReachability = Enum.Parse<NetworkReachability>(value); break;
                case "language": Application.systemLanguage = Enum.Parse<SystemLanguage>(value); break;
                case "HotUpdate": hotUpdate = value; break;
                case "CheckSum": checkSum = value; break;
                case "os_language": AndroidJavaObject.OSLanguage = value; break;
                // Any other name, for example "channel=abc", becomes a manifest parameter that the
                // Java bridge answers for getmanifest_param.
                default: AndroidJavaObject.ManifestParams[name] = value; break;
            }
        }
        // Relative paths resolve against the current directory. The default "src" gives
        // "<cwd>/src".
        Application.dataPath = Path.GetFullPath(data);
        Application.persistentDataPath = Path.GetFullPath(persistent);

        GameObject scene = new GameObject("GameEntry");
        GameObject uiRoot = new GameObject("WeUIRoot");
        uiRoot.transform.parent = scene.transform;
        new GameObject("HUDRoot").transform.parent = uiRoot.transform;
        GameEntry entry = scene.AddComponent<GameEntry>();
        // Applied after AddComponent but before the first EngineLoop.Frame call, so the fields are
        // set when the first frame runs.
        if (hotUpdate != null)
        {
            entry.HotUpdate = bool.Parse(hotUpdate);
        }
        if (checkSum != null)
        {
            entry.CheckSum = int.Parse(checkSum);
        }

        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        s_inputEnded = false;
        // Reads on its own thread so that a blocking ReadLine never holds up frames. Lines are
        // trimmed and passed through the concurrent queue.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                lines.Enqueue(line.Trim());
            }
            s_inputEnded = true;
        });
        // A background thread, so a ReadLine still waiting does not keep the process alive after
        // Run returns.
        reader.IsBackground = true;
        reader.Start();

        while (!EngineLoop.QuitRequested)
        {
            EngineLoop.Frame();
            string line;
            while (lines.TryDequeue(out line))
            {
                Click(line);
            }
            // The flag is set only after the last line is queued, and the queue was just drained.
            // Input end therefore stops the loop right after the last clicks, without a further
            // frame.
            if (s_inputEnded && lines.IsEmpty)
            {
                break;
            }
            Thread.Sleep(10);
        }
        return 0;
    }

    private static void Click(string name)
    {
        // An empty line is treated as "not found" rather than looked up. A found object counts
        // only if it carries a UIButton.
        GameObject button = name.Length == 0 ? null : GameObject.Find(name);
        if (button == null || button.GetComponent<UIButton>() == null)
        {
            Console.WriteLine("[host] no visible button: " + name);
            return;
        }
        // Get adds a listener to a button that has none, so such a button is clicked with no
        // handler and nothing happens.
        UIEventListener.VoidDelegate onClick = UIEventListener.Get(button).onClick;
        if (onClick != null)
        {
            onClick(button);
        }
    }
}

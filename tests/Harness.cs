// Test helpers: a start of the example in fresh folders, against a static file server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Harness : IDisposable
{
    /// <summary>
    /// The root is found by walking up from the test binaries to the folder holding
    /// Assembly-CSharp.slnx. If there is no such folder, GetDirectoryName eventually gives null and
    /// Path.Combine throws.
    /// </summary>
    public static readonly string RepoRoot = FindRoot();
    /// <summary>
    /// Snapshot of StringTable's public fields, taken once by the static constructor. ResetStatics
    /// writes these values back, so a run that changes a text does not affect the next run.
    /// </summary>
    private static readonly Dictionary<FieldInfo, object> s_texts = new Dictionary<FieldInfo, object>();

    /// <summary>
    /// Each Harness gets a new temporary folder, which Dispose deletes with everything in it.
    /// </summary>
    public readonly string Root = Directory.CreateTempSubdirectory("start-").FullName;
    public readonly string Url;
    private readonly HttpListener _listener = new HttpListener();

    static Harness()
    {
        foreach (FieldInfo field in typeof(StringTable).GetFields())
        {
            s_texts[field] = field.GetValue(null);
        }
    }

    public Harness()
    {
        ResetStatics();
        Directory.CreateDirectory(App);
        foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot, "src", "StreamingAssets")))
        {
            File.Copy(file, Path.Combine(App, Path.GetFileName(file)));
        }
        // Binding to port 0 lets the system pick a free port. The probe is stopped so that
        // HttpListener can take the port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        // Serve answers requests in the background until Dispose closes the listener.
        Task.Run(Serve);
        // Points the auth URL at this server and sets spid 1001, the number in xml/new_1001.xml.
        Write("app/StreamingAssets/developer_config.properties", "U8_AUTH_URL=" + Url + "auth\nnewgame_spid=1001\n");
        // The baseline server file has equal versions and no checksum. Tests that need an update
        // overwrite it.
        ServerXml("xml/new_1001.xml", "1.0.0.0", "1.0.0.0", "");
    }

    public string App
    {
        get { return Path.Combine(Root, "app", "StreamingAssets"); }
    }

    public string Storage
    {
        get { return Path.Combine(Root, "persistent", "Data"); }
    }

    public void Write(string relative, string text)
    {
        Write(relative, Encoding.UTF8.GetBytes(text));
    }

    public void Write(string relative, byte[] bytes)
    {
        string path = Path.Combine(Root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    public void ServerXml(string relative, string apkVersion, string assetVersion, string checksum, string extra = "")
    {
        Write("server/" + relative, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root><site><AssetRoot>" + Url + "</AssetRoot>"
            + "<apkVersion>" + apkVersion + "</apkVersion><assetVersion>" + assetVersion + "</assetVersion>"
            + "<assetChecksum>" + checksum + "</assetChecksum>" + extra + "</site></root>");
    }

    /// <summary>
    /// Runs the example with data= and persistent= in this folder. Each step waits until the output holds its
    /// text, then types its line; a null line ends standard input. Returns what was printed.
    /// </summary>
    public string Run(string[] args, params (string waitFor, string line)[] steps)
    {
        // A Harness can run the example twice, so the singletons and texts are cleared again
        // before each run.
        ResetStatics();
        StringBuilder output = new StringBuilder();
        // Worker threads may print while Script reads the output. The synchronized writer locks on
        // itself, which is why the reader also locks the writer.
        TextWriter writer = TextWriter.Synchronized(new StringWriter(output));
        TextWriter console = Console.Out;
        Console.SetOut(writer);
        try
        {
            // These two arguments come first, and the test's arguments are appended after them.
            List<string> all = new List<string> { "data=" + Path.Combine(Root, "app"), "persistent=" + Path.Combine(Root, "persistent") };
            all.AddRange(args);
            Program.Run(all.ToArray(), new Script(steps, () => { lock (writer) { return output.ToString(); } }));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Sets the engine up for this folder and wakes a GameEntry on an inactive object, so that the start
    /// does not run; the parts under test are built by the test.
    /// </summary>
    public GameEntry Scene()
    {
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.dataPath = Path.Combine(Root, "app");
        Application.persistentDataPath = Path.Combine(Root, "persistent");
        GameObject scene = new GameObject("GameEntry");
        // The object is inactive, so EngineLoop holds back GameEntry's Start, while its Awake has
        // already run in AddComponent.
        scene.SetActive(false);
        return scene.AddComponent<GameEntry>();
    }

    /// <summary>
    /// Runs frames until the condition holds or the time is up.
    /// </summary>
    public static void Frames(Func<bool> until, double seconds = 5)
    {
        // Frames run about every 10 ms. At the deadline this returns without failing, so the
        // caller must assert the condition itself.
        DateTime deadline = DateTime.Now.AddSeconds(seconds);
        while (!until() && DateTime.Now < deadline)
        {
            EngineLoop.Frame();
            Thread.Sleep(10);
        }
    }

    public static string Capture(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console.Out is process-wide, so anything another thread prints during the action is
        // captured too.
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public string RunUntil(string marker, params string[] args)
    {
        // A single step with a null line: wait for the marker, then end standard input.
        return Run(args, (marker, null));
    }

    /// <summary>
    /// Each text stands in the output after the one before it.
    /// </summary>
    public static void InOrder(string output, params string[] texts)
    {
        // Example: InOrder("a b a", "b", "a") finds b at 2, then searches from 3 and finds a at 4,
        // so it passes.
        int at = 0;
        foreach (string text in texts)
        {
            int found = output.IndexOf(text, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "missing after " + at + ": " + text + "\n" + output);
            at = found + text.Length;
        }
    }

    public static void ResetStatics()
    {
        BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(UpdateManager).GetField("s_instance", flags).SetValue(null, null);
        // The old loader is stopped before its instance field is cleared.
        HttpLoader.Instance.Stop();
        typeof(HttpLoader).GetField("s_instance", flags).SetValue(null, null);
        typeof(MobileUtil).GetField("_streamingassets", flags).SetValue(null, null);
        MobileUtil.DataPath = string.Empty;
        UpdateManager.WebSite_Root = string.Empty;
        foreach (KeyValuePair<FieldInfo, object> text in s_texts)
        {
            text.Key.SetValue(null, text.Value);
        }
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                // Once Dispose closes the listener, this throws and ends the loop.
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            // The URL path maps to a file under Root/server. AbsolutePath leaves out the query, so
            // /Android/Shared/s1.asset?r=1001 serves server/Android/Shared/s1.asset.
            string path = Path.Combine(Root, "server", Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
            if (File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.slnx")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public void Dispose()
    {
        // The listener is closed first so Serve stops before the folder is removed.
        _listener.Close();
        Directory.Delete(Root, true);
    }

    /// <summary>
    /// Stands in for standard input: each ReadLine waits for its step's text in the printed output.
    /// </summary>
    private sealed class Script : TextReader
    {
        private readonly Queue<(string waitFor, string line)> _steps;
        private readonly Func<string> _output;

        public Script((string, string)[] steps, Func<string> output)
        {
            _steps = new Queue<(string, string)>(steps);
            _output = output;
        }

        public override string ReadLine()
        {
            if (_steps.Count == 0)
            {
                return null;
            }
            (string waitFor, string line) = _steps.Dequeue();
            // After 30 seconds the line is returned even if the text never appeared.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (!_output().Contains(waitFor) && DateTime.Now < deadline)
            {
                Thread.Sleep(20);
            }
            return line;
        }
    }
}

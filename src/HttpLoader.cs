/*
 * Queues HTTP GET downloads and runs them one after another on a single background thread, writing
 * each body to a file under MobileUtil.DataPath. Every task reports through the one shared
 * callback, on the download thread, and a false answer stops the queue. Download appends tasks and
 * starts a thread only when none is working. The thread drains the queue until it is empty, Stop
 * is called or a report answers false. The queue, _working and _stop change together under the
 * lock on _tasks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

public enum ELoadState
{
    HS_LOADING,
    HS_COMPLETED,
    HS_FAILURE,
    HS_TIMEOUT,
    HS_NOFILE,
}

public enum EHttpFileType
{
    HFT_ASSET,
    HFT_APK,
}

/// <summary>
/// Answers each step of a download; false stops the queue.
/// </summary>
public delegate bool HttpLoadCallback(ELoadState curState, string szUrl, string szPath, float fIncrement, float fReadSpeed, int nFilelength, uint checksum);

/// <summary>
/// 下载任务: the file at url goes to MobileUtil.DataPath + path.
/// </summary>
public class HttpTask
{
    public string _url;
    public string _path;
    public uint _checksum;
    public EHttpFileType _fileType;
    // Bytes asked of the connection at a time.
    public int _minReadSize = 64 * 1024;

    public HttpTask(string url, string path, uint checksum) : this(url, path, checksum, EHttpFileType.HFT_ASSET)
    {
    }

    public HttpTask(string url, string path, uint checksum, EHttpFileType fileType)
    {
        _url = url;
        _path = path;
        _checksum = checksum;
        _fileType = fileType;
    }
}

/// <summary>
/// 下载线程: downloads the queued tasks one after another on its own thread. It reports HS_LOADING with the
/// bytes read since the last report about every 0.1 s, then HS_COMPLETED with the rest; HS_NOFILE for a 404,
/// HS_TIMEOUT, and HS_FAILURE with length 0 when no length came, or with increment 0 when the file could not
/// be opened.
/// </summary>
public class HttpLoader
{
    private const double ReportInterval = 0.1;

    /// <summary>
    /// Created on first use of Instance, and shared by every caller.
    /// </summary>
    private static HttpLoader s_instance;
    public static HttpLoader Instance
    {
        get {
            if (null == s_instance) {
                s_instance = new HttpLoader();
            }
            return s_instance;
        }
    }

    private readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    private readonly Queue<HttpTask> _tasks = new Queue<HttpTask>();
    /// <summary>
    /// Each Download call replaces this, so tasks queued earlier also report to the latest
    /// callback.
    /// </summary>
    private HttpLoadCallback _callback;
    /// <summary>
    /// Set by Run when a thread begins and cleared only by ResetThreadStartFlag, so a caller can
    /// tell whether a thread has started since its reset.
    /// </summary>
    private volatile bool _threadStarted;
    private volatile bool _working;
    private volatile bool _stop;

    public bool Working
    {
        get { return _working; }
    }

    public void ResetThreadStartFlag()
    {
        _threadStarted = false;
    }

    public bool ThreadHasStart()
    {
        return _threadStarted;
    }

    public void Download(HttpTask task, HttpLoadCallback callback)
    {
        Queue<HttpTask> tasks = new Queue<HttpTask>();
        tasks.Enqueue(task);
        Download(tasks, callback);
    }

    /// <summary>
    /// Tasks are appended under the lock. If a thread is already working it will dequeue them;
    /// otherwise _stop is cleared and a new thread starts outside the lock.
    /// </summary>
    public void Download(Queue<HttpTask> tasks, HttpLoadCallback callback)
    {
        lock (_tasks)
        {
            foreach (HttpTask task in tasks)
            {
                _tasks.Enqueue(task);
            }
            _callback = callback;
            // Run clears _working under this same lock once the queue is empty. A Download
            // therefore either lands its tasks before the thread checks the queue, or starts a
            // fresh thread.
            if (_working)
            {
                return;
            }
            _working = true;
            _stop = false;
        }
        Thread thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        // A running Load sees the flag after its next chunk and returns false. The thread then
        // clears whatever is queued and ends.
        _stop = true;
        lock (_tasks)
        {
            _tasks.Clear();
        }
    }

    private void Run()
    {
        _threadStarted = true;
        while (true)
        {
            HttpTask task = null;
            lock (_tasks)
            {
                // The only exit of the thread: _working drops only here, together with clearing
                // the queue.
                if (_stop || _tasks.Count == 0)
                {
                    _tasks.Clear();
                    _working = false;
                    return;
                }
                task = _tasks.Dequeue();
            }
            // A false result means a report answered false or a stop was seen, so the remaining
            // tasks are dropped on the next pass.
            if (!Load(task))
            {
                _stop = true;
            }
        }
    }

    private bool Load(HttpTask task)
    {
        HttpResponseMessage response;
        try
        {
            // The call blocks until the headers arrive, and the body is then streamed. The
            // client's 30 s timeout surfaces as TaskCanceledException, which is reported as
            // HS_TIMEOUT.
            response = _client.Send(new HttpRequestMessage(HttpMethod.Get, task._url), HttpCompletionOption.ResponseHeadersRead);
        }
        catch (TaskCanceledException)
        {
            return Report(ELoadState.HS_TIMEOUT, task, 0, 0, 0);
        }
        catch (Exception ex)
        {
            Log.WriteAsync("download error: " + task._url + " " + ex.Message);
            return Report(ELoadState.HS_FAILURE, task, 0, 0, 0);
        }
        using (response)
        {
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return Report(ELoadState.HS_NOFILE, task, 0, 0, 0);
            }
            // A missing Content-Length becomes 0 and is reported as HS_FAILURE with length 0.
            // Every later failure passes the real length.
            int length = (int)(response.Content.Headers.ContentLength ?? 0);
            if (!response.IsSuccessStatusCode || length <= 0)
            {
                return Report(ELoadState.HS_FAILURE, task, 0, 0, 0);
            }
            int total = 0;
            int sinceReport = 0;
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                // Plain concatenation, so _path must carry any separator the DataPath value lacks.
                string path = MobileUtil.DataPath + task._path;
                MobileUtil.EnsureFolder(path);
                using (Stream input = response.Content.ReadAsStream())
                using (FileStream output = File.Create(path))
                {
                    byte[] buffer = new byte[task._minReadSize];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Checked after a read and before writing that chunk. A stopped download
                        // returns false with no report and leaves the partial file on disk.
                        if (_stop)
                        {
                            return false;
                        }
                        output.Write(buffer, 0, read);
                        total += read;
                        sinceReport += read;
                        // Increment is the number of bytes since the last report, not a fraction
                        // of the file. Example: 300000 bytes in 0.12 s are reported as 300000 with
                        // a speed of 2500000 bytes per second, and then both counters restart.
                        if (clock.Elapsed.TotalSeconds >= ReportInterval)
                        {
                            if (!Report(ELoadState.HS_LOADING, task, sinceReport, (float)(sinceReport / clock.Elapsed.TotalSeconds), length))
                            {
                                return false;
                            }
                            sinceReport = 0;
                            clock.Restart();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteAsync("download error: " + task._url + " " + ex.Message);
                return Report(ELoadState.HS_FAILURE, task, 0, 0, length);
            }
            // A body that ended early, or ran longer than Content-Length, fails even though every
            // read succeeded.
            if (total != length)
            {
                return Report(ELoadState.HS_FAILURE, task, 0, 0, length);
            }
            // Sends the bytes left since the last HS_LOADING, so all increments of a task add up
            // to its length. The 0.001 s floor stops a division by zero when the last report came
            // just before.
            return Report(ELoadState.HS_COMPLETED, task, sinceReport, (float)(sinceReport / Math.Max(clock.Elapsed.TotalSeconds, 0.001)), length);
        }
    }

    private bool Report(ELoadState state, HttpTask task, float increment, float readSpeed, int length)
    {
        return _callback(state, task._url, task._path, increment, readSpeed, length, task._checksum);
    }
}

// Stand-in for Unity's engine (UnityEngine): WWW and the assets it hands out. It reads file:// URLs,
// jar:file URLs (an entry of the zip archive named before "!", as Android's StreamingAssets inside the .apk)
// and http:// URLs by GET, on a worker task; error is null on success.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_http = new HttpClient();
        private readonly Task _request;
        private byte[] _bytes = new byte[0];
        private string _error;

        public WWW(string url)
        {
            _request = Task.Run(() => Fetch(url));
        }

        public bool isDone
        {
            get { return _request.IsCompleted; }
        }

        public string error
        {
            // Reading error, bytes or text blocks until the fetch ends. Unity's WWW does not wait
            // for the download.
            get { _request.Wait(); return _error; }
        }

        public byte[] bytes
        {
            get { _request.Wait(); return _bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            // The bundle holds the raw bytes as a TextAsset mainAsset. Unity parses the asset
            // bundle file format instead.
            get { return error == null ? new AssetBundle(new TextAsset(bytes)) : null; }
        }

        public Texture2D texture
        {
            // This returns an empty texture whatever the bytes are. Unity decodes the image data.
            get { return error == null ? new Texture2D() : null; }
        }

        /// <summary>
        /// This does nothing. Unity's Dispose aborts a running download and frees its data.
        /// </summary>
        public void Dispose()
        {
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s);
        }

        private void Fetch(string url)
        {
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    FetchHttp(url);
                }
                else if (url.StartsWith("jar:file:"))
                {
                    string inner = url.Substring("jar:file:".Length);
                    int bang = inner.IndexOf('!');
                    string entryName = inner.Substring(bang + 1).TrimStart('/');
                    using (ZipArchive archive = ZipFile.OpenRead(LocalPath(inner.Substring(0, bang).TrimEnd('/'))))
                    {
                        ZipArchiveEntry entry = archive.GetEntry(entryName);
                        if (entry == null)
                        {
                            _error = "Couldn't open file " + entryName;
                            return;
                        }
                        using (Stream stream = entry.Open())
                        using (MemoryStream copy = new MemoryStream())
                        {
                            stream.CopyTo(copy);
                            _bytes = copy.ToArray();
                        }
                    }
                }
                else
                {
                    string path = LocalPath(url.StartsWith("file:") ? url.Substring("file:".Length) : url);
                    if (!File.Exists(path))
                    {
                        _error = "Couldn't open file " + path;
                        return;
                    }
                    _bytes = File.ReadAllBytes(path);
                }
            }
            catch (Exception ex)
            {
                _error = ex.Message;
            }
        }

        private void FetchHttp(string url)
        {
            try
            {
                using (HttpResponseMessage response = s_http.GetAsync(url).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + Regex.Replace(response.StatusCode.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
                        return;
                    }
                    _bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }
            catch (HttpRequestException ex)
            {
                _error = ex.HttpRequestError == HttpRequestError.NameResolutionError ? "Couldn't resolve host" : "Failed to connect to host";
            }
        }

        // file:////abs/path and file:///abs/path both name /abs/path; a query is not part of the file.
        private static string LocalPath(string path)
        {
            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            return "/" + path.TrimStart('/');
        }
    }

    public class AssetBundle : Object
    {
        internal AssetBundle(Object mainAsset)
        {
            this.mainAsset = mainAsset;
        }

        public Object mainAsset { get; private set; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // The argument is ignored. Unity, when passed true, also destroys the objects loaded
            // from the bundle.
            mainAsset = null;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; }
    }

    // A loaded image; nothing is drawn.
    public class Texture2D : Object
    {
        internal Texture2D()
        {
        }
    }
}

// Stand-in for Unity's WWW, WWWForm and AssetBundle. file:// URLs read the file (a form posted to
// one fails, as no server answers it); http:// URLs are
// fetched on a background task (GET, or POST with a form), so isDone and progress move while the
// game's frames run. While Application.internetReachability is NotReachable, http requests fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>
    /// There is no Dispose or responseHeaders here, both of which Unity's WWW has.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task mTask;
        byte[] mBytes;
        string mError;
        long mRead, mLength = -1;

        public string url { get; private set; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://") && form != null)
                mError = "Cannot post a form to " + url;
            else if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path)) mBytes = File.ReadAllBytes(path);
                else mError = "Couldn't open file " + path;
            }
            else if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                mError = "<url> malformed";
            else if (Application.internetReachability == NetworkReachability.NotReachable)
                mError = "Cannot resolve destination host";
            else
                mTask = Task.Run(() => Fetch(form));
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (var response = await sClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    mLength = response.Content.Headers.ContentLength ?? -1;
                    var buffer = new MemoryStream();
                    var chunk = new byte[8192];
                    using (var stream = await response.Content.ReadAsStreamAsync())
                        for (int n; (n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0;)
                        {
                            buffer.Write(chunk, 0, n);
                            mRead += n;
                        }
                    mBytes = buffer.ToArray();
                }
            }
            catch (Exception ex)
            {
                mError = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
        }

        public bool isDone { get { return mTask == null || mTask.IsCompleted; } }

        public float progress
        {
            get
            {
                if (isDone) return 1f;
                return mLength > 0 ? (float)mRead / mLength : 0f;
            }
        }

        public string error { get { return isDone ? mError : null; } }

        public byte[] bytes { get { return isDone && mBytes != null ? mBytes : new byte[0]; } }

        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public AssetBundle assetBundle { get { return AssetBundle.FromText(text); } }
    }

    /// <summary>
    /// The stand-in's bundle format: a text file of assets, each one starting with a line
    /// "@asset NAME" followed by that asset's prefab lines (the format of Resources' .prefab files).
    /// </summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, List<string>> mAssets = new Dictionary<string, List<string>>();

        internal static AssetBundle FromText(string text)
        {
            var ab = new AssetBundle();
            List<string> current = null;
            foreach (var line in text.Replace("\r", "").Split('\n'))
            {
                if (line.StartsWith("@asset "))
                    ab.mAssets[line.Substring(7).Trim()] = current = new List<string>();
                else if (current != null)
                    current.Add(line);
            }
            return ab;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            List<string> lines;
            if (!mAssets.TryGetValue(name, out lines)) return null;
            // Only prefabs come back, so asking for a Texture2D or AudioClip gives null, whereas
            // Unity's LoadAsset returns assets of any type.
            return Prefab.Parse(lines, name) as T;
        }
    }
}

// Stand-in for the Unity engine, written for this project: WWW over HttpClient, with Unity's error words.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly List<WWW> s_pending = new List<WWW>();
        static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task m_task;
        readonly int m_frame = Engine.frame;
        readonly bool m_post;
        byte[] m_bytes = new byte[0];
        string m_error;
        Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public string url { get; }
        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, string postData) : this(url, postData == null ? null : Encoding.UTF8.GetBytes(postData), null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_post = postData != null;
            var req = new HttpRequestMessage(m_post ? HttpMethod.Post : HttpMethod.Get, url);
            if (m_post)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                {
                    if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            m_task = Run(req);
            lock (s_pending) s_pending.Add(this);
        }

        async Task Run(HttpRequestMessage req)
        {
            try
            {
                using var resp = await s_http.SendAsync(req).ConfigureAwait(false);
                var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                m_headers = hs;
                m_bytes = body;
                if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + (resp.ReasonPhrase ?? resp.StatusCode.ToString());
            }
            catch (Exception e) { m_error = Describe(e); }
        }
        static string Describe(Exception e)
        {
            for (var x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException s)
                {
                    if (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.NoData || s.SocketErrorCode == SocketError.TryAgain) return "Cannot resolve destination host";
                    return "Cannot connect to destination host";
                }
                if (x is TaskCanceledException || x is TimeoutException) return "Request timeout";
            }
            return e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
        }

        // Frame() waits (up to 30 s) for every WWW still under way, so that frames are deterministic; as in
        // Unity, a download is done at the earliest in the frame after the one that started it.
        internal static void WaitAll()
        {
            WWW[] all; lock (s_pending) { all = s_pending.ToArray(); s_pending.Clear(); }
            var deadline = DateTime.UtcNow.AddSeconds(30);
            foreach (var w in all)
            {
                var left = deadline - DateTime.UtcNow;
                if (left > TimeSpan.Zero) { try { w.m_task.Wait(left); } catch (AggregateException) { } }
            }
            lock (s_pending) s_pending.AddRange(all.Where(w => !w.isDone));
        }

        public override bool keepWaiting => !isDone;
        public bool isDone => m_task.IsCompleted && Engine.frame > m_frame;
        public float progress => isDone ? 1f : 0f;
        public float uploadProgress => isDone || !m_post ? 1f : 0f;
        public string error => isDone ? m_error : null;
        public byte[] bytes => isDone ? m_bytes : new byte[0];
        public string text
        {
            get
            {
                if (!isDone) return "";
                var b = m_bytes; int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public int size => bytes.Length;
        public ulong bytesDownloaded => (ulong)bytes.Length;
        public Dictionary<string, string> responseHeaders => isDone ? m_headers : new Dictionary<string, string>();
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null && isDone) tex.LoadImage(m_bytes); }
        public AssetBundle assetBundle => null;
        public void Dispose() { lock (s_pending) s_pending.Remove(this); }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace("+", " "));
    }

    public class AssetBundle : Object { }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> m_fields = new List<(string, byte[], string, string)>();
        readonly string m_boundary = "----UnityBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool Multipart => m_fields.Any(f => f.file != null);
        public void AddField(string fieldName, string value) => m_fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => m_fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded" };
        public byte[] data
        {
            get
            {
                if (!Multipart) return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in m_fields)
                {
                    W("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime : "") + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length); W("\r\n");
                }
                W("--" + m_boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}

// Stand-in for the Unity engine, written for this project: WWW over HttpClient, with Unity's error words.
using System;
using System.Collections.Generic;
using System.Linq;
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

        public string url { get; }
        public WWW(string url) : this(url, (byte[])null, null) { }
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
        /// <summary>
        /// Gives only 0 or 1, whereas Unity's WWW reports fractions while a download runs;
        /// uploadProgress is the same, and is 1 from the start for a GET.
        /// </summary>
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
        /// <summary>
        /// Only takes the request off the list WaitAll waits on, and the HTTP request keeps
        /// running, whereas Unity's Dispose aborts a download that is still in progress.
        /// </summary>
        public void Dispose() { lock (s_pending) s_pending.Remove(this); }
    }
}

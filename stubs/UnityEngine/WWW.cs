// Stand-in for Unity's UnityEngine.WWW: a real HTTP request (GET, or POST when there is post data) made in the
// background with System.Net.Http; the game polls isDone or yields the WWW in a coroutine.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable, IDone
    {
        static readonly HttpClient client_ = new HttpClient();
        readonly CancellationTokenSource cancel_ = new CancellationTokenSource();
        readonly Task task_;
        long received_, total_ = -1;
        byte[] bytes_ = new byte[0];
        string error_;

        public string url { get; private set; }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            task_ = Run(postData, headers);
        }

        async Task Run(byte[] postData, Hashtable headers)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (DictionaryEntry h in headers)
                    {
                        string k = h.Key.ToString(), v = h.Value.ToString();
                        if (req.Headers.TryAddWithoutValidation(k, v) || req.Content == null) continue;
                        req.Content.Headers.Remove(k);
                        req.Content.Headers.TryAddWithoutValidation(k, v);
                    }
                using (HttpResponseMessage res = await client_.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel_.Token))
                {
                    total_ = res.Content.Headers.ContentLength ?? -1;
                    MemoryStream m = new MemoryStream();
                    using (Stream s = await res.Content.ReadAsStreamAsync(cancel_.Token))
                    {
                        byte[] buf = new byte[8192];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel_.Token)) > 0)
                        {
                            m.Write(buf, 0, n);
                            Interlocked.Add(ref received_, n);
                        }
                    }
                    bytes_ = m.ToArray();
                    if (!res.IsSuccessStatusCode) error_ = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error_ = e.Message;
            }
        }

        public bool isDone { get { return task_.IsCompleted; } }
        public string error { get { return isDone ? error_ : null; } }
        public byte[] bytes { get { return isDone ? bytes_ : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public float progress
        {
            get
            {
                if (isDone) return 1;
                long total = Interlocked.Read(ref total_);
                return total > 0 ? (float)Interlocked.Read(ref received_) / total : 0;
            }
        }

        public void Dispose() { cancel_.Cancel(); }
    }
}

// Stand-in for the Unity engine: WWW fetches http, https and file addresses synchronously when created.
// UNITY_WWW_BASE (e.g. http://127.0.0.1:8080) replaces the scheme and host of http/https addresses.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public override bool keepWaiting => false;

        // Each read makes a new texture, as the engine does.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                string wwwBase = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
                if (!string.IsNullOrEmpty(wwwBase) && (uri.Scheme == "http" || uri.Scheme == "https"))
                    uri = new Uri(wwwBase.TrimEnd('/') + uri.PathAndQuery);
                using (HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult())
                {
                    byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode)
                        bytes = body;
                    else
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        // The engine frees the request's native memory; here it holds nothing.
        public void Dispose() { }
    }
}

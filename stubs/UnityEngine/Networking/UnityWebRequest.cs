// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine, not on this machine): a GET. GAME_URL_MAP="prefix=replacement;..." rewrites the URL by its first matching prefix;
// file:// is read from disk, http(s) goes through HttpClient. Failures set error, never throw.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        string url;
        public string error { get; private set; }
        public bool isDone => done;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        /// <summary>Holds no native buffers here, so there is nothing to release.</summary>
        public void Dispose() { }

        /// <summary>A file:// request is read at once (a local read takes no frames); http(s) runs on a Task.</summary>
        public AsyncOperation SendWebRequest()
        {
            string u = Map(url);
            if (u.StartsWith("file://"))
            {
                try { downloadHandler.text = File.ReadAllText(u.Substring("file://".Length)); }
                catch (Exception e) { error = e.Message; }
                done = true;
            }
            else Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = await http.GetAsync(u);
                    downloadHandler.text = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                finally { done = true; }
            });
            return new AsyncOperation { done = () => isDone };
        }

        static string Map(string url)
        {
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_URL_MAP") ?? "").Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && url.StartsWith(pair.Substring(0, eq))) return pair.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }
    }
}

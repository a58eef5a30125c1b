// Stand-in for UnityEngine's WWW: a real HTTP GET (or POST of a WWWForm), done at once in the
// constructor. Only hosts mapped to a loopback base URL are reachable (setting WWW_HOST_MAP,
// "host=http://127.0.0.1:port;..."; Host.MapHost at run time); any other host fails as with no network.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Unity's WWW has no timeout setting; here a request gives up after ten seconds and
        /// reports "Request timeout".
        /// </summary>
        static readonly HttpClient client =
            new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
        static Dictionary<string, string> hostMap;

        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url) { Fetch(url, null); }
        public WWW(string url, WWWForm form) { Fetch(url, form); }

        public override bool keepWaiting { get { return false; } }

        // A blank texture the size of the PNG received, else a blank 8 x 8 placeholder.
        public Texture2D texture
        {
            get
            {
                int w, h;
                return Png.TryReadSize(bytes, out w, out h) ? new Texture2D(w, h) : new Texture2D(8, 8);
            }
        }

        /// <summary>
        /// Unity's Dispose aborts a pending request and releases it; here the request is already
        /// finished in the constructor, so nothing is left to release.
        /// </summary>
        public void Dispose() { }

        static Dictionary<string, string> HostMap
        {
            get
            {
                if (hostMap != null) return hostMap;
                hostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string setting = Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "";
                foreach (string entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = entry.IndexOf('=');
                    if (eq > 0) hostMap[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
                }
                return hostMap;
            }
        }

        internal static void MapHost(string host, string baseUrl) { if (baseUrl == null) HostMap.Remove(host); else HostMap[host] = baseUrl; }

        void Fetch(string url, WWWForm form)
        {
            text = "";
            bytes = new byte[0];
            isDone = true;
            Uri target;
            string baseUrl;
            if (!Uri.TryCreate(url, UriKind.Absolute, out target) || !HostMap.TryGetValue(target.Host, out baseUrl))
            {
                error = "Cannot resolve destination host";
                return;
            }
            Uri mapped = new Uri(baseUrl);
            UriBuilder b = new UriBuilder(target) { Scheme = mapped.Scheme, Host = mapped.Host, Port = mapped.Port };

            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, b.Uri);
            if (form != null)
            {
                request.Content = new ByteArrayContent(form.data);
                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(form.headers["Content-Type"]);
            }
            try
            {
                using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult())
                {
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    text = Encoding.UTF8.GetString(bytes);
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException) { error = "Cannot connect to destination host"; }
            catch (OperationCanceledException) { error = "Request timeout"; }
        }
    }
}

// Stand-in for Unity's WWW: a real HTTP GET on a background task, redirected to StandIn.Engine.GameServer.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data = new byte[0];
        string err;

        public WWW(string url)
        {
            string server = Engine.GameServer;
            if (string.IsNullOrEmpty(server)) { err = "not reachable"; return; }
            Uri target;
            try
            {
                var s = new Uri(server);
                // Only the path and query of url are kept: the request goes to the scheme, host
                // and port of Engine.GameServer, unlike Unity's WWW, which fetches url as given.
                target = new UriBuilder(new Uri(url)) { Scheme = s.Scheme, Host = s.Host, Port = s.Port }.Uri;
            }
            catch (UriFormatException e) { err = e.Message; return; }
            task = Task.Run(async () =>
            {
                try
                {
                    using var resp = await http.GetAsync(target);
                    data = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { err = e.Message; }
            });
        }

        public bool isDone => task == null || task.IsCompleted;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => isDone ? Encoding.UTF8.GetString(data) : "";
        public string error => isDone ? err : null;
        internal void Wait() => task?.Wait(TimeSpan.FromSeconds(30));

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}

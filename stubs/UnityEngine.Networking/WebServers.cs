// Stand-in for the internet seen by UnityWebRequest: in-process servers registered by URL host (headless, no real network).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class WebRequestData
    {
        public string method;
        public string url;
        public byte[] body;

        public string text => body == null ? "" : Encoding.UTF8.GetString(body);
    }

    public class WebResponseData
    {
        public long code;
        public byte[] body;

        public WebResponseData(long code, byte[] body)
        {
            this.code = code;
            this.body = body ?? new byte[0];
        }

        public WebResponseData(long code, string text) : this(code, Encoding.UTF8.GetBytes(text ?? ""))
        {
        }
    }

    // A handler answers every request to its host.
    // Unknown hosts and Application.internetReachability == NotReachable fail as connection errors.
    public static class WebServers
    {
        private static readonly Dictionary<string, Func<WebRequestData, WebResponseData>> s_Hosts =
            new Dictionary<string, Func<WebRequestData, WebResponseData>>(StringComparer.OrdinalIgnoreCase);

        static WebServers()
        {
            Engine.Resetting += s_Hosts.Clear;
        }

        public static void Register(string host, Func<WebRequestData, WebResponseData> handler) => s_Hosts[host] = handler;

        internal static WebResponseData Answer(WebRequestData request, out string error)
        {
            error = null;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Cannot connect to destination host";
            }
            else if (!Uri.TryCreate(request.url, UriKind.Absolute, out Uri uri) || !s_Hosts.TryGetValue(uri.Host, out Func<WebRequestData, WebResponseData> handler))
            {
                error = "Cannot resolve destination host";
            }
            else
            {
                WebResponseData response = handler(request);
                if (response.code >= 400)
                {
                    // Unity's error for such a code also carries the reason phrase, as in HTTP/1.1
                    // 404 Not Found; here it ends at the code.
                    error = "HTTP/1.1 " + response.code;
                }
                return response;
            }
            return null;
        }
    }
}

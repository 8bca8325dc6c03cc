// Stand-in for Unity (UnityEngine core): the HTTP calls behind WWW and UnityWebRequest, made at once so that the
// answer is in by the next frame whatever the frame rate. UNITY_HOST_MAP ("host=127.0.0.1:port;host2=...") sends
// the named hosts to this machine; other remote hosts fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    internal class WebResult
    {
        public bool networkError;
        public long responseCode;
        public string error;
        public byte[] data = new byte[0];
    }

    internal static class WebRequests
    {
        private static readonly HttpClient client = new HttpClient();

        public static WebResult Send(string url, WWWForm form)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return Failed("Cannot resolve destination host");
            }
            if (uri.IsFile)
            {
                return File.Exists(uri.LocalPath)
                    ? new WebResult { data = File.ReadAllBytes(uri.LocalPath) }
                    : Failed("Cannot connect to destination host");
            }
            string mapped;
            if (HostMap().TryGetValue(uri.Host, out mapped))
            {
                // Unlike Unity, which would contact the named host itself, the request goes to the
                // mapped address, so the server sees that address in the Host header; the map is
                // read from the environment again on every request, and host names in it match
                // regardless of case.
                uri = new Uri(uri.Scheme + "://" + mapped + uri.PathAndQuery);
            }
            else if (!uri.IsLoopback)
            {
                return Failed("Cannot resolve destination host");
            }
            return Fetch(uri, form);
        }

        private static WebResult Fetch(Uri uri, WWWForm form)
        {
            HttpRequestMessage message = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (form != null)
            {
                message.Content = new FormUrlEncodedContent(form.fields);
            }
            try
            {
                HttpResponseMessage response = client.Send(message);
                WebResult result = new WebResult
                {
                    responseCode = (long)response.StatusCode,
                    data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult()
                };
                if (!response.IsSuccessStatusCode)
                {
                    result.error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                return result;
            }
            catch (HttpRequestException)
            {
                return Failed("Cannot connect to destination host");
            }
        }

        private static WebResult Failed(string error)
        {
            return new WebResult { networkError = true, error = error };
        }

        private static Dictionary<string, string> HostMap()
        {
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string setting = Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "";
            foreach (string entry in setting.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('=', 2);
                if (parts.Length == 2)
                {
                    map[parts[0].Trim()] = parts[1].Trim();
                }
            }
            return map;
        }
    }
}

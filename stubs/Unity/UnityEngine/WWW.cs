// Stand-in for Unity (UnityEngine core): the legacy web download, done by the time a coroutine that yields it resumes.
using System;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private readonly WebResult result;

        public WWW(string url)
        {
            // The download completes here in the constructor, unlike Unity, whose WWW starts it
            // and returns at once.
            result = WebRequests.Send(url, null);
        }

        public byte[] bytes
        {
            get { return result.data; }
        }

        public string error
        {
            get { return result.error; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(result.data); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(result.data);
                return texture;
            }
        }

        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        public void Dispose()
        {
        }
    }
}

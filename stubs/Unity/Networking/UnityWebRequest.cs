// Stand-in for Unity (UnityEngine.Networking): web requests over HTTP, answered by the time a coroutine that
// yields the sent request resumes.
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string url;
        private readonly WWWForm form;
        private WebResult result = new WebResult();

        private UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sent and answered right here, so the operation is already done; in Unity the request
            // runs in the background and finishes later.
            result = WebRequests.Send(url, form);
            downloadHandler.data = result.data;
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public string error
        {
            get { return result.error; }
        }

        public bool isHttpError
        {
            get { return result.responseCode >= 400; }
        }

        public bool isNetworkError
        {
            get { return result.networkError; }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}

// Stand-in for the Unity engine's UnityWebRequest and its handlers (headless; requests go to WebServers, never to a real network).
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    // The answer arrives on the frame after Send(): the operation is done from then on.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }

        public override bool isDone
        {
            get
            {
                if (!base.isDone && webRequest.Poll())
                {
                    base.isDone = true;
                }
                return base.isDone;
            }
        }
    }

    public class UnityWebRequest : System.IDisposable
    {
        private int m_SentFrame = -1;
        private bool m_Done;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        // No stand-in server reads a header.
        public void SetRequestHeader(string name, string value)
        {
        }

        public UnityWebRequestAsyncOperation Send()
        {
            m_SentFrame = Time.frameCount;
            return new UnityWebRequestAsyncOperation(this);
        }

        // Nothing native to free off-engine: the request lets go of its handlers, as the engine's does.
        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }

        // Called while something waits on the request; completes it once a frame has passed.
        internal bool Poll()
        {
            if (!m_Done && m_SentFrame >= 0 && Time.frameCount > m_SentFrame)
            {
                m_Done = true;
                WebRequestData request = new WebRequestData
                {
                    method = method,
                    url = url,
                    body = uploadHandler?.data,
                };
                WebResponseData response = WebServers.Answer(request, out string failure);
                error = failure;
                responseCode = response?.code ?? 0;
                if (response != null && downloadHandler != null)
                {
                    downloadHandler.data = response.body;
                }
            }
            return m_Done;
        }
    }
}

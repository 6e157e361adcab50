// Stand-in for the Unity engine's WWW (headless; a GET through UnityWebRequest to the in-process WebServers).
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };
            m_Request.Send();
        }

        public override bool keepWaiting => !m_Request.Poll();
        public string error => m_Request.Poll() ? m_Request.error : null;

        // Data that is not an image still gives a texture, as in the engine.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(m_Request.Poll() ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0]);
                return tex;
            }
        }
    }
}

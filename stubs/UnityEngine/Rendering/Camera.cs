// Stand-in for the Unity engine's Camera: an orthographic view over Screen or a RenderTexture (headless).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Enabled = new List<Camera>();

        static Camera()
        {
            Engine.Resetting += () => s_Enabled.Clear();
        }

        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        /// <summary>
        /// With no enabled camera tagged MainCamera, this falls back to the first enabled camera;
        /// Unity returns null then.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var cam in s_Enabled)
                {
                    if (cam == null)
                    {
                        continue;
                    }
                    if (cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                    first = first ?? cam;
                }
                return first;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        private void OnEnable()
        {
            s_Enabled.Add(this);
        }

        private void OnDisable()
        {
            s_Enabled.Remove(this);
        }

        /// <summary>
        /// This only clears targetTexture to backgroundColor and draws nothing, where Unity renders
        /// the scene into the target.
        /// </summary>
        public void Render()
        {
            if (targetTexture != null)
            {
                targetTexture.Fill(backgroundColor);
            }
        }

        /// <summary>
        /// This ignores the camera's rotation and the orthographic flag, unlike Unity, which
        /// applies the full projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2f;
            return new Vector3((p.x - c.x) / (h * aspect) + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        internal static bool Sees(Vector3 p, float margin)
        {
            foreach (var cam in s_Enabled)
            {
                if (cam == null)
                {
                    continue;
                }
                Vector3 c = cam.transform.position;
                float hh = cam.orthographicSize + margin, hw = cam.orthographicSize * cam.aspect + margin;
                if (Mathf.Abs(p.x - c.x) <= hw && Mathf.Abs(p.y - c.y) <= hh)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

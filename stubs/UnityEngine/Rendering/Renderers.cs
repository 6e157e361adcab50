// Stand-in for the Unity engine's renderers, materials and meshes (headless, for running the game's scripts off-engine).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        [NonSerialized] private Material m_Instance;

        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Sprites/Default"));
                    sharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set
            {
                m_Instance = sharedMaterial = value;
            }
        }

        /// <summary>
        /// Computed on demand from position alone: true when the renderer lies within some enabled
        /// camera's orthographic bounds, padded by half its larger scale axis. Unity instead
        /// reports whether any camera drew it.
        /// </summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Vector3 scale = transform.lossyScale;
                return Camera.Sees(transform.position, Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) / 2f);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void Clear()
        {
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
            colors32 = new Color32[0];
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name and never null, whereas Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }
}

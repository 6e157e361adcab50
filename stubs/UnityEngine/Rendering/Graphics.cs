// Stand-in for the Unity engine's Gizmos, GL and Graphics immediate drawing calls (headless: nothing is drawn).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class GL
    {
        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
        }

        /// <summary>
        /// clearDepth is ignored, and with no active RenderTexture nothing is cleared, where Unity
        /// clears the screen.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (clearColor && RenderTexture.active != null)
            {
                RenderTexture.active.Fill(backgroundColor);
            }
        }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture target)
        {
            RenderTexture.active = target;
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
        }
    }
}

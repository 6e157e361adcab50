// Stand-in for the Unity engine's Canvas and CanvasGroup (headless, for running the game's scripts off-engine).
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        // Screen pixels per canvas unit, as the root's CanvasScaler sets it.
        public float scaleFactor
        {
            get
            {
                var root = rootCanvas;
                var scaler = root.GetComponent<CanvasScaler>();
                // Constant pixel and constant physical size give 1 here, unlike Unity, where the
                // scaler sets its own factor for those modes.
                if (root.renderMode == RenderMode.WorldSpace || scaler == null || !scaler.enabled || scaler.uiScaleMode != CanvasScaler.ScaleMode.ScaleWithScreenSize)
                {
                    return 1f;
                }
                var r = scaler.referenceResolution;
                float w = System.MathF.Log2(Screen.width / r.x), h = System.MathF.Log2(Screen.height / r.y);
                return System.MathF.Pow(2f, w + (h - w) * scaler.matchWidthOrHeight);
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

// Stand-in for the Unity engine's event system delivery: the host's taps, drags and typing reach the UI through this (headless).
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIInput
    {
        // Active in hierarchy, let through by every enabled CanvasGroup above it, and its Selectables interactable.
        public static bool IsInteractable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !LetThrough(go.transform, true))
            {
                return false;
            }
            foreach (var s in go.GetComponents<Selectable>())
            {
                if (!s.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // Whether every enabled CanvasGroup from t upwards (up to one that ignores its parents) lets raycasts through, and is interactable if asked.
        static bool LetThrough(Transform t, bool interactable)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && (interactable && !g.interactable || !g.blocksRaycasts))
                    {
                        return false;
                    }
                    stop |= g.enabled && g.ignoreParentGroups;
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }

        // The graphic the raycast stops at instead of go: one drawn over it (root canvases by sortingOrder, then hierarchy
        // order), outside go, spanning the screen and let through by no CanvasGroup, as an open popup's backdrop.
        public static Graphic CoveredBy(GameObject go)
        {
            bool over = false;
            foreach (var t in Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy)
                .OrderBy(o => o.GetComponent<Canvas>() != null ? o.GetComponent<Canvas>().sortingOrder : 0)
                .SelectMany(o => o.GetComponentsInChildren<Transform>()))
            {
                var g = t.GetComponent<Graphic>();
                over |= t == go.transform;
                if (over && g != null && g.enabled && !Within(t, go.transform) && LetThrough(t, false) && Spans(g.rectTransform))
                {
                    return g;
                }
            }
            return null;
        }

        // Whether t is root or lies under it.
        static bool Within(Transform t, Transform root)
        {
            return t == root || t != null && Within(t.parent, root);
        }

        // Whether r, and each rect between it and its root canvas, covers its parent's rect.
        static bool Spans(RectTransform r)
        {
            for (; r.parent is RectTransform p; r = p)
            {
                Rect own = r.rect, whole = p.rect;
                Vector3 at = r.localPosition, s = r.localScale;
                if (at.x + own.xMin * s.x > whole.xMin || at.x + own.xMax * s.x < whole.xMax || at.y + own.yMin * s.y > whole.yMin || at.y + own.yMax * s.y < whole.yMax)
                {
                    return false;
                }
            }
            return true;
        }

        // A tap: pointer down, up and click, each to the nearest object from go upwards that handles it.
        public static bool Click(GameObject go)
        {
            if (!IsInteractable(go) || CoveredBy(go) != null)
            {
                return false;
            }
            var data = new PointerEventData(null);
            bool down = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data)) != null;
            bool up = Send<IPointerUpHandler>(go, h => h.OnPointerUp(data)) != null;
            return Send<IPointerClickHandler>(go, h => h.OnPointerClick(data)) != null || down || up;
        }

        // Writes text into the input field on go, raising its onValueChanged.
        public static bool Type(GameObject go, string text)
        {
            var field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !IsInteractable(go) || CoveredBy(go) != null)
            {
                return false;
            }
            field.text = text;
            return true;
        }

        // Calls every active handler of T on the nearest object from go upwards that has one; returns that object.
        public static GameObject Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                bool found = false;
                foreach (var c in t.GetComponents<Component>())
                {
                    if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        found = true;
                        try
                        {
                            call(handler);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                if (found)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}

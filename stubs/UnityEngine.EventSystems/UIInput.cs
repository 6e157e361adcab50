// Stand-in for the Unity engine's event system delivery: the host's taps, drags and typing reach the UI through this (headless).
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIInput
    {
        // Active in hierarchy, let through by every enabled CanvasGroup above it, and its Selectables interactable.
        public static bool IsInteractable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            for (var t = go.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && (!g.interactable || !g.blocksRaycasts))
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
            foreach (var s in go.GetComponents<Selectable>())
            {
                if (!s.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // A tap: pointer down, up and click, each to the nearest object from go upwards that handles it.
        public static bool Click(GameObject go)
        {
            if (!IsInteractable(go))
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
            if (field == null || !IsInteractable(go))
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

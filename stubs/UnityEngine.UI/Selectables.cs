// Stand-in for the Unity engine's UI controls: Selectable, Button, Toggle, ToggleGroup, InputField, Slider (headless, for running the game's scripts off-engine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // Interactable itself and not switched off by an enabled CanvasGroup above it.
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                    {
                        continue;
                    }
                    if (!g.interactable)
                    {
                        return false;
                    }
                    if (g.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleGroup m_Group;

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null)
                {
                    m_Group.Toggles.Remove(this);
                }
                m_Group = value;
                OnEnable();
            }
        }

        internal void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            // In an active group the last toggle on stays on unless the group allows none.
            if (m_Group != null && m_Group.IsActive() && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, notify);
            }
            if (notify)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        private void OnEnable()
        {
            if (m_Group != null && IsActive())
            {
                if (!m_Group.Toggles.Contains(this))
                {
                    m_Group.Toggles.Add(this);
                }
                if (m_IsOn)
                {
                    m_Group.NotifyToggleOn(this, true);
                }
            }
        }

        private void OnDisable()
        {
            if (m_Group != null)
            {
                m_Group.Toggles.Remove(this);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized]
        private List<Toggle> m_Toggles;

        internal List<Toggle> Toggles
        {
            get
            {
                m_Toggles ??= new List<Toggle>();
                m_Toggles.RemoveAll(t => t == null);
                return m_Toggles;
            }
        }

        // Turns every other registered toggle off.
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // Registered toggles are switched off with no check that toggle belongs to the group,
            // whereas Unity throws ArgumentException for a toggle outside it.
            foreach (var t in Toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.Set(false, sendCallback);
                }
            }
        }

        public bool AnyTogglesOn() => Toggles.Exists(t => t.isOn);
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get => m_Text;
            // Only turns null into an empty string; Unity's InputField also applies characterLimit
            // and content-type validation before storing the text.
            set
            {
                value ??= "";
                if (m_Text != value)
                {
                    m_Text = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField]
        private float m_Value;

        public float value
        {
            get => m_Value;
            // Only clamps, so 1.5 becomes 1 with the default range; Unity's Slider also rounds
            // when wholeNumbers is set and raises onValueChanged on a change.
            set => m_Value = Math.Clamp(value, minValue, maxValue);
        }
    }
}

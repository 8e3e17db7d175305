// Stand-in for the Unity engine's UI package: Text, Image, Button, Toggle and ToggleGroup, InputField, Slider.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        internal bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";

        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public Image image;

        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click counts only on an active, enabled, interactable button.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button counts, unlike Unity, which reacts only
            // to the left button; Toggle below does the same.
            if (IsActive() && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool on;
        private ToggleGroup toggleGroup;

        // A new value is stored; in an active group, turning on first turns the others off (their
        // events fire first), and the last one on stays on unless the group allows switching off.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (toggleGroup != null && toggleGroup.IsActive() && IsActive())
                {
                    if (on)
                    {
                        toggleGroup.NotifyToggleOn(this);
                    }
                    else if (!toggleGroup.allowSwitchOff && !toggleGroup.AnyTogglesOn())
                    {
                        on = true;
                    }
                }
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                if (value != null && on && IsActive())
                {
                    value.NotifyToggleOn(this);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
            {
                isOn = !isOn;
            }
        }
    }

    // Its members are the active, enabled toggles whose group is this one.
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Members())
            {
                if (!ReferenceEquals(other, toggle) && other.isOn)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyTogglesOn()
        {
            foreach (Toggle member in Members())
            {
                if (member.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        private List<Toggle> Members()
        {
            var members = new List<Toggle>();
            foreach (Component c in EngineHost.allComponents)
            {
                if (c is Toggle t && !t.destroyed && ReferenceEquals(t.group, this) && t.IsActive())
                {
                    members.Add(t);
                }
            }
            return members;
        }
    }

    public class InputField : Selectable
    {
        private string current = "";

        // Text longer than a positive limit is cut to it.
        public int characterLimit { get; set; }

        public string text
        {
            get { return current; }
            // A null value throws here, where Unity's InputField treats it as an empty string.
            set { current = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value; }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get; set; } = 0f;

        public float maxValue { get; set; } = 1f;

        // Clamped to [minValue, maxValue]; onValueChanged fires when it changes.
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current)
                {
                    return;
                }
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}

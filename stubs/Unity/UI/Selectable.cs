// Stand-in for the Unity engine's UI: Selectable and the controls (Button, Toggle, ToggleGroup, Slider, InputField, Dropdown).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        [SerializeField] private ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // In a group, one turned on turns the others off; where none may be off, the one on stays on (and
                // still sends its event, as a press on it does).
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled && (_isOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    _isOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        protected override void OnEnable() => m_Group?.RegisterToggle(this);
        protected override void OnDisable() => m_Group?.UnregisterToggle(this);
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> _toggles = new List<Toggle>();

        internal bool allowSwitchOff => m_AllowSwitchOff;
        internal void RegisterToggle(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);
        internal bool AnyTogglesOn() => _toggles.Exists(t => t.isOn);

        /// <summary>
        /// Unlike Unity, which throws when the toggle is not part of the group, this stub turns the
        /// others off regardless.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in _toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        private float _value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        /// <summary>
        /// Setting value here only clamps it; Unity's Slider also invokes onValueChanged when the
        /// value changes, and this stub has no such event.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        private string _text = "";
        private SubmitEvent _onEndEdit = new SubmitEvent();

        public string text { get => _text; set => _text = value ?? ""; }
        public SubmitEvent onEndEdit => _onEndEdit;
    }

    public class Dropdown : Selectable
    {
    }
}

// A plain stand-in for the Unity engine: the UI controls and graphics the game uses.
// Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Something drawn on a canvas, with a colour.</summary>
    public abstract class Graphic : UIBehaviour, IShown
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual string Describe() => null;
        protected string ColourNote() => m_Color == Color.white ? "" : " " + m_Color;
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public override string Describe() => "image " + (m_Sprite == null ? "-" : m_Sprite.name) + ColourNote();
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public override string Describe() => "\"" + m_Text + "\"" + ColourNote();
    }

    /// <summary>A control that can be made non-interactable.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, IShown
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is not read, so any pointer button clicks the button; Unity's Button
            // reacts only to the left button.
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }

        public string Describe() => interactable ? "[button]" : "[button, not interactable]";
    }

    public class Toggle : Selectable, IPointerClickHandler, IShown
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button flips the toggle here; Unity's Toggle reacts only to the left
            // button and also respects its toggle group.
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }

        public string Describe() => (m_IsOn ? "[x]" : "[ ]") + (interactable ? "" : " not interactable");
    }

    public class Dropdown : Selectable, IPointerClickHandler, IShown
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] string m_Caption = "";
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }

        public int value
        {
            get => m_Value;
            set
            {
                int v = m_Options.Count == 0 ? 0 : Math.Clamp(value, 0, m_Options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Shows the chosen option's text as the caption.</summary>
        public void RefreshShownValue() => m_Caption = m_Options.Count > m_Value ? m_Options[m_Value].text : "";

        /// <summary>
        /// A click does nothing in this stub, whereas Unity's Dropdown opens its option list.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }

        public string Describe()
        {
            var names = new List<string>();
            for (int i = 0; i < m_Options.Count; i++) names.Add(i + " " + m_Options[i].text);
            return "[dropdown \"" + m_Caption + "\" of " + string.Join(" / ", names) + "]" + (interactable ? "" : " not interactable");
        }
    }
}

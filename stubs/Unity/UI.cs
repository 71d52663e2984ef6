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
        public bool raycastTarget = true;
        public virtual string Describe() => null;
        protected string ColourNote() => m_Color == Color.white ? "" : " " + m_Color;
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount = 1;
        public override string Describe() => "image " + (m_Sprite == null ? "-" : m_Sprite.name) + ColourNote();
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize = 14;
        public override string Describe() => "\"" + m_Text + "\"" + ColourNote();
    }

    /// <summary>A control that can be made non-interactable.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual bool IsInteractable() => m_Interactable;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, IShown
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }

        public string Describe() => IsInteractable() ? "[button]" : "[button, not interactable]";
    }

    public class Toggle : Selectable, IPointerClickHandler, IShown
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;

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

        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        public string Describe() => (m_IsOn ? "[x]" : "[ ]") + (IsInteractable() ? "" : " not interactable");
    }

    public class Dropdown : Selectable, IPointerClickHandler, IShown
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public Text captionText;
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

        public void SetValueWithoutNotify(int v) { m_Value = v; RefreshShownValue(); }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> items) { m_Options.AddRange(items); RefreshShownValue(); }

        public void AddOptions(List<string> items) { foreach (string s in items) m_Options.Add(new OptionData(s)); RefreshShownValue(); }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Options.Count > m_Value ? m_Options[m_Value].text : "";
        }

        public virtual void OnPointerClick(PointerEventData eventData) { }

        public string Describe()
        {
            var names = new List<string>();
            for (int i = 0; i < m_Options.Count; i++) names.Add((i == m_Value ? "*" : "") + m_Options[i].text);
            return "[dropdown " + m_Value + ": " + string.Join(" / ", names) + "]" + (IsInteractable() ? "" : " not interactable");
        }
    }
}

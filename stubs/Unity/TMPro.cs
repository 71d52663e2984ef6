// A plain stand-in for the Unity engine's TextMesh Pro texts and dropdown.
// Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        public override string Describe() => "\"" + m_text + "\"" + ColourNote();
    }

    /// <summary>Text in the world, drawn in a sorting order.</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder;
    }

    /// <summary>Text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable, IPointerClickHandler, IShown
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        /// <summary>Shown while nothing is chosen; its dropdown then has the value -1.</summary>
        public Graphic placeholder;
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set
            {
                int v = Math.Clamp(value, placeholder != null ? -1 : 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(m_Value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { }

        public string Describe() => "[dropdown " + m_Value + ": " + (m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "-") + "]";
    }
}

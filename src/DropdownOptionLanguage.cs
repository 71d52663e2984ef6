using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dropdown labels for one language, picked by CardLibrary.
/// </summary>
[Serializable]
public class DropdownOptionLanguage
{
    public List<Dropdown.OptionData> options;
    public Language language;
}

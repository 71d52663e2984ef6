using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in their plainest form: panels, labels in French and English, buttons
/// wired as a scene wires them (persistent listeners), toggles, dropdowns and pictures.
/// </summary>
public static class Ui
{
    /// <summary>Every language-bound text made for the scene being built, for its SettingsMenu.</summary>
    public static List<AdaptativeText> Texts = new List<AdaptativeText>();

    public static GameObject Go(string name, GameObject parent = null, bool active = true, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    public static List<LanguageEntry> Entries(string fr, string en) => new List<LanguageEntry>
    {
        new LanguageEntry { language = Language.Français, text = fr },
        new LanguageEntry { language = Language.English, text = en },
    };

    public static LanguageDict Dict(Language language, params string[] list) => new LanguageDict { language = language, list = list.ToList() };

    /// <summary>A text that takes its words from the current language.</summary>
    public static AdaptativeText Translate(GameObject owner, Text text, string fr, string en)
    {
        AdaptativeText at = owner.AddComponent<AdaptativeText>();
        at.translatedText = Entries(fr, en);
        at.textToAdapt = text;
        if (!Engine.BuildingAsset) Texts.Add(at);
        return at;
    }

    public static Text Text(GameObject parent, string name, string text = "", bool active = true)
    {
        Text t = Go(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Text Label(GameObject parent, string name, string fr, string en, bool active = true)
    {
        Text t = Text(parent, name, "", active);
        Translate(t.gameObject, t, fr, en);
        return t;
    }

    public static Image Image(GameObject parent, string name, string sprite = null, bool active = true)
    {
        Image image = Go(name, parent, active).AddComponent<Image>();
        if (sprite != null) image.sprite = Assets.Art(sprite);
        return image;
    }

    public static SpriteRenderer Sprite(GameObject parent, string name, string sprite = null, Vector3 position = default, bool active = true)
    {
        SpriteRenderer sr = Go(name, parent, active, position).AddComponent<SpriteRenderer>();
        if (sprite != null) sr.sprite = Assets.Art(sprite);
        return sr;
    }

    public static T Tmp<T>(GameObject parent, string name, bool active = true) where T : TMP_Text => Go(name, parent, active).AddComponent<T>();

    /// <summary>A button carrying its AdaptativeText, with its label in a "Text" child.</summary>
    public static Button Button(GameObject parent, string name, string fr, string en, params UnityAction[] calls)
    {
        GameObject go = Go(name, parent);
        Button button = go.AddComponent<Button>();
        Translate(go, Text(go, "Text"), fr, en);
        On(button.onClick, calls);
        return button;
    }

    /// <summary>A toggle with its label in a "Label" child.</summary>
    public static Toggle Toggle(GameObject parent, string name, string fr, string en)
    {
        GameObject go = Go(name, parent);
        Toggle toggle = go.AddComponent<Toggle>();
        Label(go, "Label", fr, en);
        return toggle;
    }

    public static Dropdown Dropdown(GameObject parent, string name, params string[] options)
    {
        Dropdown dropdown = Go(name, parent).AddComponent<Dropdown>();
        dropdown.options = options.Select(o => new Dropdown.OptionData { text = o }).ToList();
        return dropdown;
    }

    /// <summary>Wires methods to an event as the scene saves them (taking no argument, on an event with or without one).</summary>
    public static void On(UnityEventBase e, params UnityAction[] calls)
    {
        foreach (UnityAction call in calls)
            if (e is UnityEvent plain) UnityEventTools.AddPersistentListener(plain, call);
            else UnityEventTools.AddVoidPersistentListener(e, call);
    }

    /// <summary>Wires a method with a fixed argument to an event as the scene saves it.</summary>
    public static void On(UnityEventBase e, UnityAction<bool> call, bool argument) => UnityEventTools.AddBoolPersistentListener(e, call, argument);

    /// <summary>Wires the showing or hiding of objects to an event as the scene saves it.</summary>
    public static void Show(UnityEventBase e, bool active, params GameObject[] objects)
    {
        foreach (GameObject go in objects) On(e, go.SetActive, active);
    }
}

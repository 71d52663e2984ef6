// A plain stand-in for the Unity engine: what the host needs to play the Unity player's part —
// finding objects by path, passing pointer events as Unity's event system would, and a text dump
// of what is on screen. Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Pointer
    {
        /// <summary>
        /// The object at a path of names from a root ("Canvas/ChestPanel/Gold"), inactive ones
        /// included; "name[n]" picks the n-th (from 0) sibling of that name. Null when missing.
        /// </summary>
        public static GameObject Resolve(string path)
        {
            IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
            Transform found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                string name = m.Success ? m.Groups[1].Value : part;
                int index = m.Success ? int.Parse(m.Groups[2].Value) : 0;
                found = level.Where(t => !t.destroyed && t.gameObject.name == name).Skip(index).FirstOrDefault();
                if (found == null) return null;
                level = found.children;
            }
            return found?.gameObject;
        }

        /// <summary>The path of an object as Resolve reads it.</summary>
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                IEnumerable<Transform> siblings = t.parent == null ? Engine.Roots.Select(r => r.transform) : t.parent.children;
                var same = siblings.Where(s => s.gameObject.name == t.gameObject.name).ToList();
                parts.Insert(0, same.Count > 1 ? t.gameObject.name + "[" + same.IndexOf(t) + "]" : t.gameObject.name);
            }
            return string.Join("/", parts);
        }

        /// <summary>Whether an event can reach the object: active, and not a non-interactable control.</summary>
        public static bool Reachable(GameObject go) =>
            go != null && go.activeInHierarchy && !go.GetComponents().OfType<Selectable>().Any(s => !s.interactable);

        /// <summary>The nearest object, from go up to its root, with an enabled handler of type T.</summary>
        static GameObject HandlerOf<T>(GameObject go)
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents().Any(c => c is T && (c is not Behaviour b || b.isActiveAndEnabled))) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (!Reachable(go)) return;
            foreach (T handler in go.GetComponents().OfType<T>().ToList())
            {
                try { call(handler); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        static PointerEventData At(GameObject go, Vector2? screen) => new PointerEventData { position = screen ?? ScreenPosition(go) };

        /// <summary>Where an object is seen on the screen, through the scene's enabled camera.</summary>
        public static Vector2 ScreenPosition(GameObject go)
        {
            Camera cam = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Camera>()).FirstOrDefault(c => c.enabled);
            return cam == null ? new Vector2(Screen.width / 2f, Screen.height / 2f) : (Vector2)cam.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>Press and release on the object: down bubbles to the nearest handler, then click if it is the same one.</summary>
        public static void Click(GameObject go, Vector2? screen = null)
        {
            if (!Reachable(go)) return;
            PointerEventData data = At(go, screen);
            GameObject pressed = HandlerOf<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            GameObject clicked = HandlerOf<IPointerClickHandler>(go);
            if (pressed == null || pressed == clicked) Execute<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
        }

        /// <summary>Pointer enters (every object from go up to its root) or exits.</summary>
        public static void Hover(GameObject go, bool enter)
        {
            if (go == null || !go.activeInHierarchy) return;
            PointerEventData data = At(go, null);
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (enter) Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
                else Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }
        }

        /// <summary>
        /// Press on the object, drag it in steps to a screen position and release there; between
        /// events the host runs frames (afterEach).
        /// </summary>
        public static void Drag(GameObject go, Vector2 to, Action afterEach, int steps = 4)
        {
            if (!Reachable(go)) return;
            Vector2 from = ScreenPosition(go);
            PointerEventData data = At(go, from);
            Execute<IPointerDownHandler>(HandlerOf<IPointerDownHandler>(go), h => h.OnPointerDown(data));
            afterEach();
            GameObject dragged = HandlerOf<IDragHandler>(go);
            if (dragged == null) return;
            Execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            afterEach();
            for (int i = 1; i <= steps; i++)
            {
                data.position = from + (to - from) * (i / (float)steps);
                Execute<IDragHandler>(dragged, h => h.OnDrag(data));
                afterEach();
            }
            Execute<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
        }

        /// <summary>Picks a dropdown's option, as a click on it in the open list does.</summary>
        public static void Select(GameObject go, int value)
        {
            Action pick = go.GetComponent<Dropdown>() is Dropdown d ? () => d.value = value
                : go.GetComponent<TMPro.TMP_Dropdown>() is TMPro.TMP_Dropdown t ? () => t.value = value
                : throw new ArgumentException(go.name + " is not a dropdown");
            try { pick(); }
            catch (Exception e) { Engine.LogException(e); }
        }

        /// <summary>What is shown: each active object that shows something, by path, with its texts, sprites, colours and states.</summary>
        public static List<string> Dump(GameObject root = null)
        {
            var lines = new List<string>();
            void Walk(GameObject go)
            {
                if (!go.activeInHierarchy) return;
                var shown = go.GetComponents().OfType<IShown>().Where(s => s is not Behaviour b || b.enabled).Select(s => s.Describe()).Where(d => d != null).ToList();
                if (shown.Count > 0) lines.Add(PathOf(go) + ": " + string.Join(" ", shown));
                foreach (Transform child in go.transform.children.ToList()) Walk(child.gameObject);
            }
            foreach (GameObject go in root != null ? new[] { root } : Engine.Roots.ToArray()) Walk(go);
            return lines;
        }
    }
}

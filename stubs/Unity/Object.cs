// A plain stand-in for the Unity engine: engine objects, game objects and components, as far as
// the game's scripts use them. Not Unity's code; written from what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Marks a private field as serialized, as Unity does.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public enum Space { World, Self }

    /// <summary>Base of every engine object: a name, and "fake null" once destroyed.</summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject.name : objectName;
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// The type shown is the short class name, while Unity's ToString puts the
        /// namespace-qualified type name in the brackets.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        /// <summary>Deep-copies an object and its children under the parent, keeping local values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
    }

    /// <summary>An object in a scene (or a prefab asset), holding components and a transform.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;

        public Transform transform { get; internal set; }
        public int layer;
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.BuildingAsset;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            Engine.AddRoot(this);
        }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActivationChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Asking for a Transform here hands back the object's existing transform, whereas
            // Unity refuses to add a second Transform and returns null.
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && transform is not RectTransform) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Serialization.FillDefaults(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        internal IEnumerable<Component> GetComponents() => components.Where(c => !c.destroyed);

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>Finds an active object by name anywhere in the loaded scene, or by path from a root.</summary>
        public static GameObject Find(string name) => Engine.FindActive(name);
    }

    /// <summary>Base of everything attached to a game object.</summary>
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken, started, startQueued, live;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        internal void Attach(GameObject go) => owner = go;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    /// <summary>A script: life-cycle messages and coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>Position, rotation and scale, and the place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        /// <summary>Moves this transform's place in the game object to another transform (RectTransform).</summary>
        internal void ReplaceWith(Transform other)
        {
            other.Attach(gameObject);
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
            other.parentValue = parentValue;
            if (parentValue is not null) parentValue.children[parentValue.children.IndexOf(this)] = other;
            other.children.AddRange(children);
            foreach (Transform c in children) c.parentValue = other;
            gameObject.components[gameObject.components.IndexOf(this)] = other;
            gameObject.transform = other;
        }

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            if (parentValue is not null) parentValue.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentValue = newParent;
            if (newParent is not null) newParent.children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ActivationChanged(gameObject, before);
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        /// <summary>
        /// A root transform keeps its place in this stub, whereas Unity's SetSiblingIndex also
        /// reorders root objects in the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentValue is null) return;
            var list = parentValue.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        /// <summary>Finds a child by name or by a path of names, inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>
        /// The loop runs over a copy of the child list, so children re-parented during a foreach
        /// are all still visited; Unity's enumerator walks the live children by index, where such
        /// moves make it skip some.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Hangs a copied child under this transform, keeping its local values.</summary>
        internal void AddChildRaw(Transform child)
        {
            Engine.RemoveRoot(child.gameObject);
            child.parentValue = this;
            children.Add(child);
        }

        /// <summary>
        /// Local scales are multiplied per axis, with rotation ignored; Unity's lossyScale takes
        /// parent rotation into account, so the two differ under a rotated parent with non-uniform
        /// scale.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 ps = parentValue is null ? Vector3.one : parentValue.lossyScale;
                return new Vector3(ps.x * m_LocalScale.x, ps.y * m_LocalScale.y, ps.z * m_LocalScale.z);
            }
        }

        public Quaternion rotation
        {
            get => parentValue is null ? m_LocalRotation : parentValue.rotation * m_LocalRotation;
            set => m_LocalRotation = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 position
        {
            get => parentValue is null ? m_LocalPosition : parentValue.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentValue is null ? value : parentValue.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
    }

    /// <summary>The transform of a UI element.</summary>
    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }
}

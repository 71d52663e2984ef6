// A plain stand-in for the Unity engine: which fields Unity serializes, their non-null defaults,
// the field copy done by Instantiate, and JsonUtility (handed on to Newtonsoft.Json).
// Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes on a type: public or [SerializeField], of a serializable type.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                list.InsertRange(0, t.GetFields(Fields).Where(f => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                    && !f.IsDefined(typeof(CompilerGeneratedAttribute))
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType, true)));
            return cache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t, bool allowList)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowList && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType) return allowList && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsPlainClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsGenericType;

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is ConstructorInfo c
            ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Gives null serialized fields their engine default: empty lists and strings, new events and classes.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Filling stops below depth 7, which is eight nested levels counted from 0; Unity's
            // own serialization depth limit is ten levels.
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object current = f.GetValue(target);
                if (current != null)
                {
                    if (IsPlainClass(f.FieldType)) FillDefaults(current, depth + 1);
                    else if (current is IList items && f.FieldType.IsGenericType && IsPlainClass(f.FieldType.GetGenericArguments()[0]))
                        foreach (object item in items) if (item != null) FillDefaults(item, depth + 1);
                    continue;
                }
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType || typeof(UnityEventBase).IsAssignableFrom(t)) value = Activator.CreateInstance(t);
                else if (IsPlainClass(t))
                {
                    value = New(t);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>Copies serialized fields as Instantiate does: values by value, references into the copied hierarchy remapped.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
        }

        static object Copy(object value, Type type, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o is not null && map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string s: return s;
                case UnityEventBase e: return e.CloneWith(map);
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), a.GetType().GetElementType(), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    Type element = value.GetType().GetGenericArguments()[0];
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, element, map));
                    return copy;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || vt.IsValueType) return value;
            object made = New(vt);
            CopyFields(value, made, map);
            return made;
        }

        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary>Serializes what Unity's JsonUtility does: serialized fields only, no properties; no engine objects.</summary>
        sealed class UnityContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// Fields that hold engine objects are left out of the JSON entirely, whereas Unity's
            /// JsonUtility writes such references as instance IDs.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                typeof(UnityEventBase).IsAssignableFrom(objectType) ? new List<MemberInfo>()
                    : SerializedFields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                Type t = p.PropertyType;
                if (t == typeof(string) || t.IsArray || t.IsGenericType) p.ValueProvider = new NeverNull(p.ValueProvider, t);
                return p;
            }

            /// <summary>Writes a null string or list as Unity does: empty.</summary>
            sealed class NeverNull : IValueProvider
            {
                readonly IValueProvider inner;
                readonly Type type;
                public NeverNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
                public void SetValue(object target, object value) => inner.SetValue(target, value);
                public object GetValue(object target) => inner.GetValue(target)
                    ?? (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    c.OverrideCreator = null;
                    c.DefaultCreator = () => New(objectType);
                    c.DefaultCreatorNonPublic = false;
                    c.CreatorParameters.Clear();
                }
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType)) return base.CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }
        }
    }

    /// <summary>JSON of an object's serialized fields, as Unity writes and reads it.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.Json);

        public static T FromJson<T>(string json)
        {
            // Any type is created here, engine objects included; Unity's FromJson refuses
            // MonoBehaviour and ScriptableObject types and requires FromJsonOverwrite for them.
            T made = (T)Serialization.New(typeof(T));
            JsonConvert.PopulateObject(json, made, Serialization.Json);
            Serialization.FillDefaults(made);
            return made;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, Serialization.Json);
    }
}

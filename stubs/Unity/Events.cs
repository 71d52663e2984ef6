// A plain stand-in for the Unity engine: UnityEvent with runtime and persistent listeners.
// Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners a scene wires (persistent: kept by RemoveAllListeners, copied by Instantiate) and listeners added in code.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A persistent call: a method on an engine object, with no argument, the event's own, or one fixed in the scene.</summary>
        internal sealed class PersistentCall
        {
            internal Object target;
            internal MethodInfo method;
            internal object[] arguments;
        }

        [NonSerialized] internal List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() => runtime.Clear();

        internal void AddPersistent(Delegate call, object[] arguments = null)
        {
            if (call.Target is not Object target) throw new ArgumentException("A persistent listener needs an engine object as its target");
            persistent.Add(new PersistentCall { target = target, method = call.Method, arguments = arguments });
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent.AddRange(persistent.Select(p => new PersistentCall
            {
                target = map.TryGetValue(p.target, out Object t) ? t : p.target,
                method = p.method,
                arguments = p.arguments,
            }));
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall p in persistent.ToList())
            {
                if (p.target == null) continue;
                try { p.method.Invoke(p.target, p.arguments ?? (p.method.GetParameters().Length == 0 ? null : args)); }
                catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
            }
            // As in Unity, a listener whose target is a destroyed engine object is skipped.
            foreach (Delegate d in runtime.ToList())
            {
                if (d.Target is Object owner && owner == null) continue;
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>Wires a persistent listener, as a scene saved in the editor holds it.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call);
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.AddPersistent(call);
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => unityEvent.AddPersistent(call, new object[] { argument });
    }
}

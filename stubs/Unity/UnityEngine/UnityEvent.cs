// Stand-in for UnityEngine.Events (UnityEngine core module): UnityEvent with runtime listeners
// (AddListener) and persistent ones (set up in a scene or prefab; Instantiate copies and remaps
// them, runtime listeners are not copied, as in Unity).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events hold runtime delegates and persistent (target, method name, fixed argument) entries;
    /// Invoke first calls the persistent ones by reflection, choosing the method by name and
    /// parameter count only, then the runtime listeners from a snapshot; CloneForInstantiate copies
    /// only the persistent list, with remapped targets.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object argument)> _persistent = new List<(Object, string, object)>();

        internal void AddPersistent(Object target, string method, object argument) => _persistent.Add((target, method, argument));

        internal UnityEventBase CloneForInstantiate(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy._persistent = _persistent.Select(p => ((Object)Engine.Remap(p.target, map), p.method, p.argument)).ToList();
            return copy;
        }

        // Calls the persistent listeners, with the event's arguments or their own fixed argument.
        protected void InvokePersistent(object[] args)
        {
            foreach (var (target, method, argument) in _persistent.ToArray())
            {
                if (Object.IsNull(target)) continue;
                var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == method).ToList();
                var m = argument != null ? methods.FirstOrDefault(x => x.GetParameters().Length == 1)
                    : methods.FirstOrDefault(x => x.GetParameters().Length == args.Length) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) throw new MissingMethodException(target.GetType().Name, method);
                var parameters = m.GetParameters().Length == 0 ? null : argument != null ? new[] { argument } : args;
                m.Invoke(target, parameters);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (var l in _listeners.ToArray()) l();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}

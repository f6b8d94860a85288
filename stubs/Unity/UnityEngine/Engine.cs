// Stand-in for Unity's player loop (UnityEngine core module): the scene's objects, the life cycle in
// Unity's order (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Destroy at the end of the frame and Instantiate. EngineHost is the small surface a host (the
// example, the tests) uses to drive it: build a scene, step frames, set screen and data folders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Sets the order in which a behaviour's Update runs (lower runs first).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) { this.order = order; }

        public int order { get; }
    }

    internal static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int Loading;
        internal static UnitySynchronizationContext Tasks;

        internal static void Reset()
        {
            Roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            Loading = 0;
        }

        internal static void AddRoot(Transform t) => Roots.Add(t);

        internal static int RootIndex(Transform t) => Roots.FindIndex(x => ReferenceEquals(x, t));

        // Takes a transform out of its parent's children or the roots (by reference: destroyed objects all equal null).
        internal static void Detach(Transform t)
        {
            var list = t._parent != null ? t._parent._children : Roots;
            int i = list.FindIndex(x => ReferenceEquals(x, t));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>(Roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t._destroyed) continue;
                yield return t.gameObject;
                for (int i = t._children.Count - 1; i >= 0; i--) stack.Push(t._children[i]);
            }
        }

        // Moves a transform under another one; its stored local values stay as they are.
        internal static void Reparent(Transform t, Transform p)
        {
            Detach(t);
            t._parent = p;
            if (p != null) p._children.Add(t);
            else if (!t.gameObject._isAsset) Roots.Add(t);
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            s_methods[(type, name)] = m;
            return m;
        }

        internal static object CallMessage(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static void Message(Behaviour b, string name)
        {
            var result = CallMessage(b, name);
            // Any message returning an IEnumerator starts a coroutine here, Awake and Update
            // included; Unity runs Start as a coroutine but not Awake or Update.
            if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        // ---- life cycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
                }
            }
            if (type == typeof(RectTransform) && !(go.transform is RectTransform))
            {
                var rt = new RectTransform();
                rt._go = go;
                var old = go.transform;
                rt.TakeOver(old);
                if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
                else if (Roots.Contains(old)) Roots[Roots.IndexOf(old)] = rt;
                go._components[0] = rt;
                old._destroyed = true;
                return rt;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = go;
            go._components.Add(c);
            if (c is Behaviour b)
            {
                s_behaviours.Add(b);
                if (go.activeInHierarchy && Loading == 0) Activate(b);
            }
            return c;
        }

        static void Activate(Behaviour b)
        {
            if (b._destroyed) return;
            if (!b._awoken)
            {
                b._awoken = true;
                Message(b, "Awake");
            }
            if (b.enabled && !b._enableCalled && !b._destroyed && b.gameObject.activeInHierarchy)
            {
                b._enableCalled = true;
                Message(b, "OnEnable");
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (b._enableCalled)
            {
                b._enableCalled = false;
                Message(b, "OnDisable");
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b._awoken || b._go == null || !b._go.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (Loading > 0) return;
            if (active) ActivateTree(go);
            else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go._components.ToArray())
            {
                if (c is Behaviour b) Activate(b);
            }
            foreach (var child in go.transform._children.ToArray()) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Deactivate(b);
                    if (b is MonoBehaviour mb) StopAllCoroutines(mb);
                }
            }
            foreach (var child in go.transform._children.ToArray()) DeactivateTree(child.gameObject);
        }

        /// <summary>Awake and OnEnable for every active object, as a scene load does.</summary>
        internal static void EndLoading()
        {
            if (--Loading > 0) return;
            foreach (var root in Roots.ToArray()) ActivateTree(root.gameObject);
        }

        // ---- frames ----

        internal static void Frame()
        {
            // No FixedUpdate, physics step or WaitForFixedUpdate resume runs in this loop, unlike
            // Unity's player loop.
            Input.BeginFrame();
            Time.Advance();
            RunStarts();
            foreach (var b in Ordered()) if (Runs(b)) Message(b, "Update");
            ResumeCoroutines(false);
            Tasks?.Run();
            RunStarts();
            foreach (var b in Ordered()) if (Runs(b)) Message(b, "LateUpdate");
            Canvas.ForceUpdateCanvases();
            ResumeCoroutines(true);
            ProcessDestroyQueue();
        }

        static bool Runs(Behaviour b) => !b._destroyed && b._started && b.enabled && b._go.activeInHierarchy;

        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();

        static int OrderOf(Type t)
        {
            if (!s_order.TryGetValue(t, out int o)) s_order[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        /// <summary>
        /// Orders Start, Update and LateUpdate only; Awake and OnEnable run in tree and component
        /// order, whereas Unity also applies the execution order to them when a scene loads. Types
        /// with equal order keep the order in which their behaviours were added, because OrderBy is
        /// stable.
        /// </summary>
        static List<Behaviour> Ordered() => s_behaviours.Where(b => !b._destroyed).OrderBy(b => OrderOf(b.GetType())).ToList();

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in Ordered())
                {
                    if (b._started || !b._awoken || !b.enabled || !b._go.activeInHierarchy) continue;
                    b._started = true;
                    any = true;
                    Message(b, "Start");
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            Finish(c, false);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_coroutines.Where(x => x._owner == owner && x._routine == routine).ToList()) Finish(c, false);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in s_coroutines.Where(x => x._owner == owner).ToList()) Finish(c, false);
        }

        static void Finish(Coroutine c, bool resumeWaiters)
        {
            if (c._done) return;
            c._done = true;
            s_coroutines.Remove(c);
            if (c._waitingFor != null) c._waitingFor._waiters.Remove(c);
            var waiters = c._waiters.ToList();
            c._waiters.Clear();
            foreach (var w in waiters)
            {
                w._waitingFor = null;
                if (resumeWaiters && !w._done) Advance(w);
                else if (!w._done) w._resumeFrame = Time.frameCount;
            }
        }

        static void Advance(Coroutine c)
        {
            c._resumeFrame = 0;
            c._resumeTime = -1f;
            c._endOfFrame = false;
            while (true)
            {
                if (c._done) return;
                if (c._owner._destroyed || !c._owner.gameObject.activeInHierarchy)
                {
                    Finish(c, false);
                    return;
                }
                if (c._stack.Count == 0)
                {
                    Finish(c, true);
                    return;
                }
                var top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    // As in Unity: logged, the coroutine stops, and one that waits on it never resumes.
                    Debug.LogException(e);
                    c._failed = true;
                    c._waiters.Clear();
                    Finish(c, false);
                    return;
                }
                if (!moved)
                {
                    c._stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case null:
                        c._resumeFrame = Time.frameCount + 1;
                        return;
                    case WaitForSeconds w:
                        c._resumeTime = Time.time + w._seconds;
                        c._resumeFrame = Time.frameCount + 1;
                        return;
                    case WaitForEndOfFrame _:
                        c._endOfFrame = true;
                        return;
                    case Coroutine other:
                        if (other._done && !other._failed) continue;
                        c._waitingFor = other;
                        other._waiters.Add(c);
                        return;
                    case IEnumerator nested:
                        c._stack.Push(nested);
                        continue;
                    default:
                        c._resumeFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToList())
            {
                if (c._done || c._waitingFor != null) continue;
                if (endOfFrame)
                {
                    if (c._endOfFrame) Advance(c);
                    continue;
                }
                if (c._endOfFrame || c._resumeFrame == 0 || c._resumeFrame > Time.frameCount) continue;
                if (c._resumeTime >= 0 && Time.time + 1E-5f < c._resumeTime) continue;
                Advance(c);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            s_destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            var due = s_destroyQueue.ToList();
            s_destroyQueue.Clear();
            foreach (var obj in due) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go);
                    var t = go.transform;
                    Detach(t);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour b) KillBehaviour(b);
                    c._destroyed = true;
                    c._go._components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is Behaviour b) KillBehaviour(b);
            }
            foreach (var child in go.transform._children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go._components) c._destroyed = true;
            go._destroyed = true;
        }

        static void KillBehaviour(Behaviour b)
        {
            Deactivate(b);
            if (b is MonoBehaviour mb) StopAllCoroutines(mb);
            if (b._awoken) Message(b, "OnDestroy");
            b._destroyed = true;
            s_behaviours.Remove(b);
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? placement)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original is GameObject g ? g : (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
            }
            var ct = clone.transform;
            var st = srcGo.transform;
            Loading++;
            if (parent != null)
            {
                ct._parent = parent;
                parent._children.Add(ct);
            }
            else Roots.Add(ct);
            if (placement.HasValue)
            {
                ct.rotation = placement.Value.rot;
                ct.position = placement.Value.pos;
            }
            else if (worldPositionStays && !srcGo._isAsset && (parent != null || st._parent != null))
            {
                ct.rotation = st.rotation;
                ct.position = st.position;
            }
            Loading--;
            if (Loading == 0) ActivateTree(clone);
            return (Object)map[original];
        }

        // Clones a hierarchy: objects, transforms and components; fields are copied afterwards.
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            dst._activeSelf = src._activeSelf;
            if (src.transform is RectTransform)
            {
                var rt = new RectTransform();
                rt._go = dst;
                dst._components[0] = rt;
            }
            dst.transform.CopyLocal(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src._components.Skip(1))
            {
                if (c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._go = dst;
                dst._components.Add(nc);
                if (nc is Behaviour b) s_behaviours.Add(b);
                map[c] = nc;
            }
            foreach (var child in src.transform._children)
            {
                if (child._destroyed) continue;
                var cc = CloneTree(child.gameObject, map);
                cc.transform._parent = dst.transform;
                dst.transform._children.Add(cc.transform);
            }
            return dst;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            if (f.IsInitOnly) return false;
            bool declared = f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
            return declared && IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (IsEngineType(t)) return !t.IsInterface;
            if (t.IsArray || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType) return false;
            return t.IsSerializable;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerializedField(f)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) nl.Add(CloneValue(item, map));
                    return nl;
                case Events.UnityEventBase ev:
                    return ev.CloneForInstantiate(map);
            }
            var type = value.GetType();
            if (type.IsValueType || typeof(Delegate).IsAssignableFrom(type)) return value;
            if (!type.IsSerializable && !IsEngineType(type)) return value;
            // An object reached twice through the map gives the same copy, so sharing survives in
            // the clone, and a null field stays null; Unity's serializer instead gives each field
            // its own copy and fills a null field of a serializable class with a new instance.
            if (map.TryGetValue(value, out var done)) return done;
            var copy = Activator.CreateInstance(type, true);
            map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }

        internal static object Remap(object value, Dictionary<object, object> map) =>
            value != null && map.TryGetValue(value, out var m) ? m : value;
    }

    /// <summary>
    /// What a host (the example, the tests) uses to drive the engine: the scene, the frames, the
    /// screen and the data folders. Input is fed through <see cref="Input"/>'s host methods.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Clears the scene and every engine state, for a new run.</summary>
        public static void Reset()
        {
            foreach (var root in Engine.Roots.ToArray()) Engine.DestroyNow(root.gameObject);
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Screen.SetResolution(1920, 1080, true);
            Application.ResetUrls();
            // As in Unity, the main thread's awaits come back to the player loop.
            System.Threading.SynchronizationContext.SetSynchronizationContext(Engine.Tasks = new UnitySynchronizationContext());
        }

        /// <summary>
        /// Objects built inside <paramref name="build"/> get Awake and OnEnable only when it ends, with
        /// every serialized field set, as when Unity loads a scene.
        /// </summary>
        public static void LoadScene(Action build)
        {
            Engine.Loading++;
            try
            {
                build();
            }
            finally
            {
                Engine.EndLoading();
            }
        }

        /// <summary>Turns an object into a prefab asset: out of the scene, never awake, cloned by Instantiate.</summary>
        public static T MakePrefab<T>(T obj) where T : Object
        {
            var go = obj is GameObject g ? g : ((Component)(Object)obj).gameObject;
            Engine.Detach(go.transform);
            go.transform._parent = null;
            MarkAsset(go);
            return obj;
        }

        static void MarkAsset(GameObject go)
        {
            go._isAsset = true;
            foreach (var c in go.transform._children) MarkAsset(c.gameObject);
        }

        /// <summary>Runs the player loop once: input, Start, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        public static void SetDataFolders(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
        }

        /// <summary>Every object of the scene, depth first.</summary>
        public static IEnumerable<GameObject> AllObjects() => Engine.SceneObjects();

        /// <summary>Adds a persistent listener, as the scene or a prefab holds one: cloned and remapped by Instantiate.</summary>
        public static void AddPersistentListener(Events.UnityEventBase ev, Object target, string methodName, object argument = null) =>
            ev.AddPersistent(target, methodName, argument);

        /// <summary>Where dialogs (file browsers, pickers) read the user's answer, one line each.</summary>
        public static System.IO.TextReader DialogInput { get; set; } = Console.In;

        /// <summary>Prints a dialog's prompt and reads the answer; null when the user cancels (empty line or no input).</summary>
        public static string AskDialog(string prompt)
        {
            Console.Out.WriteLine(prompt);
            string answer = DialogInput.ReadLine();
            return string.IsNullOrWhiteSpace(answer) ? null : answer.Trim();
        }
    }
}

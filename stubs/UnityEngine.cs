// Stand-in for the Unity engine's core (namespace UnityEngine): objects and their hierarchy, components,
// Instantiate, the serializer's defaults, the lifecycle, coroutines, messages, time and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Here every copy, the root included, keeps the original's name; Unity gives the root copy
        /// a "(Clone)" suffix.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
            return copy;
        }
        /// <summary>
        /// Destroys at once in this stub, so the object is already dead on the next line; Unity's
        /// Destroy waits until the current frame's update loop ends. DestroyImmediate does the same
        /// as Destroy here.
        /// </summary>
        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void DestroyImmediate(Object o) => Engine.Destroy(o);
        /// <summary>
        /// Does nothing in this stub, so Engine.Load destroys the object along with the rest of the
        /// scene; Unity keeps such a root object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset;
        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.type.IsAbstract && GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Engine.FillDefaults(c, 0);
            components.Add(c);
            Engine.Wake(c);
            return c;
        }

        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && c);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => (c as Object));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            void Walk(Transform t)
            {
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (var c in t.children) if (includeInactive || c.gameObject.active) Walk(c);
            }
            Walk(transform);
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (!value) Engine.Deactivate(this);
            active = value;
            if (value && !was && activeInHierarchy) Engine.Activate(this);
        }

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || Engine.Path(g) == name.TrimStart('/')));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal float wait;
        internal int lastFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(co);
            // The first step runs at once, as in Unity. On an inactive object the routine is only
            // marked done here, while Unity logs an error and starts nothing.
            Engine.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            Coroutine co = StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
            co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in Engine.routines.Where(c => c.owner == this && c.methodName == methodName)) co.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.routines.Where(c => c.routine == routine)) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.routines.Where(c => c.owner == this)) co.done = true;
        }

        /// <summary>
        /// Built on a coroutine here, so StopAllCoroutines also cancels it; in Unity only
        /// CancelInvoke cancels an Invoke.
        /// </summary>
        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public Transform GetChild(int i) => children[i];
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (was && p != null && !p.gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }

        public bool IsChildOf(Transform t)
        {
            for (var c = this; c != null; c = c._parent) if (c == t) return true;
            return false;
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
    }

    public static class Time
    {
        public static float timeScale = 1f, deltaTime, unscaledDeltaTime, time;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed at false here; in Unity it is true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object m) => Console.Error.WriteLine(m);
        public static void LogWarning(object m) => Console.Error.WriteLine("Warning: " + m);
        public static void LogError(object m) => Console.Error.WriteLine("Error: " + m);
    }

    /// <summary>What the host needs to run the scripts: the scene's objects, waking, frames and messages.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly HashSet<NavMeshAgent> Walkers = new HashSet<NavMeshAgent>();
        internal static bool loading;
        static int frame;
        public static string SceneName = "";

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed && !g.asset).ToList();

        public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

        /// <summary>Ends the running scene, builds the next with every inspector field set, then wakes it.</summary>
        public static void Load(string sceneName, Action build)
        {
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Destroy(g);
            objects.Clear();
            routines.Clear();
            Walkers.Clear();
            Time.timeScale = 1f;
            Time.time = 0;
            SceneName = sceneName;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var g in objects.ToList()) if (g.activeInHierarchy) Activate(g, false);
        }

        /// <summary>Makes a prefab: an asset outside the scene that Instantiate copies.</summary>
        public static GameObject Asset(GameObject g)
        {
            foreach (var t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.asset = true;
            return g;
        }

        public static void Frame()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var mb in Live().Where(m => !m.started))
                if (mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            if (Time.timeScale > 0)
            {
                Time.fixedDeltaTime = FrameTime;
                // FixedUpdate runs exactly once per frame while time runs. Unity calls it as many
                // times as whole fixed steps fit into the scaled time that passed, which can be
                // none or several.
                foreach (var mb in Live()) Call(mb, "FixedUpdate");
            }
            foreach (var mb in Live()) Call(mb, "Update");
            foreach (var a in Walkers.ToList()) if (a) a.Walk(Time.deltaTime); else Walkers.Remove(a);
            foreach (var co in routines.ToList())
            {
                if (co.done || co.lastFrame == frame) continue;
                if (co.wait > 0 && (co.wait -= Time.deltaTime) > 1e-5f) continue;
                Step(co);
            }
            routines.RemoveAll(c => c.done);
            foreach (var mb in Live()) Call(mb, "LateUpdate");
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(m => m.awoken && m._enabled && !m.destroyed).ToList();

        /// <summary>Sends a message to every script on the object, as the physics and the application do.</summary>
        public static void Send(GameObject g, string message, object arg = null)
        {
            if (!g || !g.activeInHierarchy) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (mb && mb.awoken) Call(mb, message, arg);
        }

        public static void Quit()
        {
            foreach (var g in Objects.ToList()) Send(g, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
            if (!co.routine.MoveNext()) { co.done = true; return; }
            // Only WaitForSeconds delays the routine. Any other yielded value, including a nested
            // IEnumerator or Coroutine, resumes one frame later, whereas Unity waits for a nested
            // routine to finish.
            co.wait = co.routine.Current is WaitForSeconds w ? w.seconds : 0;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogError(mb.GetType().Name + "." + name + ": " + e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (loading || !(c is MonoBehaviour mb) || mb.awoken || !c.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb._enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject g, bool onEnable = true)
        {
            foreach (var c in g.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!c.awoken) Wake(c);
                else if (onEnable && c._enabled) Call(c, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.GetComponentsInChildren<MonoBehaviour>())
            {
                if (c.awoken && c._enabled) Call(c, "OnDisable");
                foreach (var co in routines.Where(r => r.owner == c)) co.done = true;
            }
        }

        internal static void Destroy(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                Deactivate(g);
                foreach (var t in g.GetComponentsInChildren<Transform>(true)) { t.gameObject.destroyed = true; t.gameObject.components.ForEach(c => c.destroyed = true); }
                g.transform._parent?.children.Remove(g.transform);
                g.transform._parent = null;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb._enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // ---- Instantiate: the copy of a hierarchy, its references into itself pointing at the copy ----
        internal static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            bool wasLoading = loading;
            loading = true;
            GameObject Copy(GameObject s, Transform parent)
            {
                var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
                map[s] = g;
                map[s.transform] = g.transform;
                g.transform._parent = parent;
                parent?.children.Add(g.transform);
                g.transform.localPosition = s.transform.localPosition;
                g.transform.localRotation = s.transform.localRotation;
                g.transform.localScale = s.transform.localScale;
                foreach (var c in s.components.Where(c => !(c is Transform)))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = g;
                    if (n is Behaviour b) b._enabled = ((Behaviour)c)._enabled;
                    g.components.Add(n);
                    map[c] = n;
                    pairs.Add((c, n));
                }
                foreach (var child in s.transform.children) Copy(child.gameObject, g.transform);
                return g;
            }
            var root = Copy(src, null);
            foreach (var (s, n) in pairs)
                foreach (var f in Fields(s.GetType(), s.GetType().Assembly == typeof(Engine).Assembly))
                {
                    var v = CopyValue(f.GetValue(s), map);
                    if (v != Skip) f.SetValue(n, v);
                }
            if (place == null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            else place(root.transform);
            loading = wasLoading;
            if (root.activeInHierarchy) Activate(root, false);
            return (T)map[original];
        }

        static readonly object Skip = new object();

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized &&
                        (all || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a when a.Rank == 1:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map));
                    return list;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum) return v;
            if (type.IsValueType || (type.IsSerializable && !(v is Array) && !(v is IDictionary) && !(v is Delegate)))
            {
                object n = type.IsValueType ? Activator.CreateInstance(type) : New(type);
                foreach (var f in Fields(type, type.IsValueType))
                {
                    var fv = CopyValue(f.GetValue(v), map);
                    if (fv != Skip) f.SetValue(n, fv);
                }
                return n;
            }
            return Skip;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>A new inspector value of a serializable class, its fields given the serializer's defaults.</summary>
        public static T New<T>() where T : class
        {
            var n = (T)New(typeof(T));
            FillDefaults(n, 1);
            return n;
        }

        // ---- the serializer's defaults for a new script's fields ----
        internal static void FillDefaults(object target, int depth)
        {
            var type = target.GetType();
            if (depth > 7 || type.Assembly == typeof(Engine).Assembly) return;
            foreach (var f in Fields(type, false))
            {
                if (f.GetValue(target) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsArray)
                {
                    var n = New(ft);
                    FillDefaults(n, depth + 1);
                    f.SetValue(target, n);
                }
            }
        }
    }
}

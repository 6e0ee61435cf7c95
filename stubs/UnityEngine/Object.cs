// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// Unity's null semantics for destroyed objects, the life cycle messages, coroutines, Invoke and
// SendMessage by name, and Instantiate with references into the original pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string name_;

        public virtual string name { get { return name_; } set { name_ = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // A component passed here queues its whole GameObject for destruction, unlike Unity,
            // which destroys only that component and leaves its GameObject in place.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) Engine.pendingDestroy.Add(go);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This stub marks the root of the hierarchy, so calling it on a child keeps the whole
            // tree across loads; Unity applies it only to root GameObjects or components on them
            // and warns otherwise.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            // The copy keeps the original's name unchanged, unlike Unity, which appends "(Clone)"
            // to it.
            GameObject copy = Engine.Clone(go);
            if (original is GameObject) return copy;
            return copy.GetComponent(original.GetType());
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool keepOnLoad;
        internal bool isPrefab;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy { get { return activeSelf_ && !destroyed && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool before = activeInHierarchy;
            activeSelf_ = value;
            if (before != activeInHierarchy) Engine.ActivationChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            foreach (Transform t in transform.SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                result.AddRange(t.gameObject.components.OfType<T>());
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            // Nothing is logged when no component has the method, unlike Unity's default, which
            // requires a receiver and logs an error without one.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) Engine.Call(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            return Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so setting it calls neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property, which calls them when the GameObject is active.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Invocation> invocations = new List<Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName, null));
        }

        public void Invoke(string methodName, float time) { invocations.Add(new Invocation(methodName, Time.now + time, -1)); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation(methodName, Time.now + time, repeatRate));
        }

        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }
    }

    public class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        double resumeAt;
        internal int lastFrame = -1;
        internal bool done;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        internal void Step()
        {
            if (Time.now < resumeAt - 1e-6 || lastFrame == Engine.frameCount) return;
            lastFrame = Engine.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                // Any other yielded value, a Coroutine returned by StartCoroutine included, only
                // waits until the next frame in this stub, whereas Unity waits for a yielded
                // Coroutine to finish.
                if (top.Current is WaitForSeconds w) resumeAt = Time.now + w.seconds;
                else if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                return;
            }
            done = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    internal class Invocation
    {
        internal readonly string method;
        internal double at;
        internal readonly float repeat;
        internal Invocation(string method, double at, float repeat) { this.method = method; this.at = at; this.repeat = repeat; }
    }

    /// <summary>
    /// The hooks host/ uses to play Unity's part: frames, scenes, prefabs and input.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string sceneToLoad;
        internal static string activeScene = "";
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool quitRequested { get; internal set; }
        internal static int frameCount { get; private set; }

        /// <summary>Forgets every object, scene and prefab, as a fresh start of the player.</summary>
        public static void Reset(int seed)
        {
            foreach (GameObject go in AllObjects().ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            roots.Clear(); pendingDestroy.Clear(); sceneBuilders.Clear(); prefabs.Clear(); keysDown.Clear(); keysNext.Clear();
            sceneToLoad = null; activeScene = ""; quitRequested = false; frameCount = 0; Time.now = 0;
            Random.state = new System.Random(seed);
            DG.Tweening.DOTween.tweens.Clear();
            PathologicalGames.PoolManager.Pools.Clear();
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        /// <summary>Keeps an inactive hierarchy out of the scene as a prefab that Instantiate copies.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            roots.Remove(prefab);
            prefab.transform.parent = null;
            roots.Remove(prefab);
            foreach (Transform t in prefab.transform.SelfAndDescendants()) t.gameObject.isPrefab = true;
            prefabs[path] = prefab;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
            activeScene = name;
            sceneBuilders[name]();
        }

        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (Transform t in root.transform.SelfAndDescendants()) yield return t.gameObject;
        }

        public static IEnumerable<T> FindAll<T>()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }

        public static void RunFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            Time.now += Time.deltaTime;
            frameCount++;
            var behaviours = FindAll<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                if (Call(mb, "Start", null) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update", null);
            foreach (MonoBehaviour mb in FindAll<MonoBehaviour>().ToList())
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (!co.done && mb.gameObject.activeInHierarchy) co.Step();
                mb.coroutines.RemoveAll(c => c.done);
            }
            foreach (GameObject go in AllObjects().ToList())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    foreach (Invocation inv in mb.invocations.ToArray())
                    {
                        if (inv.at > Time.now + 1e-6 || mb.destroyed) continue;
                        if (inv.repeat >= 0) inv.at += Math.Max(inv.repeat, Time.deltaTime); else mb.invocations.Remove(inv);
                        Call(mb, inv.method, null);
                    }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (GameObject go in pendingDestroy.ToArray()) DestroyNow(go);
            pendingDestroy.Clear();
            PlayerPrefs.Save();
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                LoadScene(scene);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) ActivationChanged(go, false);
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Transform t in go.transform.SelfAndActiveDescendants().ToList())
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (active) Wake(mb);
                    else
                    {
                        mb.coroutines.Clear();
                        if (mb.enabled) Call(mb, "OnDisable", null);
                    }
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        /// <summary>Calls a method by name, private ones included, with or without the argument.</summary>
        internal static object Call(MonoBehaviour target, string name, object arg)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[(type, name)] = method;
            }
            if (method == null) return null;
            object[] args = method.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(original, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            // Forcing the root inactive and then calling SetActive(true) runs Awake and OnEnable
            // only after the fields are copied, but it also activates the copy of an inactive
            // original, which Unity would leave inactive.
            copy.activeSelf_ = false;
            copy.SetActive(true);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(original.name);
            go.activeSelf_ = original.activeSelf_;
            map[original] = go;
            map[original.transform] = go.transform;
            if (parent != null) { roots.Remove(go); go.transform.SetParent(parent, false); }
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            go.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineType = t.Assembly == typeof(Engine).Assembly;
                    // Only public fields of game types are copied, and UnityEvent fields never,
                    // whereas Unity copies every serialized field, including UnityEvents and
                    // private fields marked SerializeField, and skips public fields marked
                    // NonSerialized.
                    if (!engineType && !f.IsPublic) continue;
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || f.IsInitOnly && engineType) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other references, such as lists of plain data or instances of serializable classes,
            // are shared with the original here, whereas Unity's serializer gives the copy
            // instances of its own.
            return value;
        }
    }
}

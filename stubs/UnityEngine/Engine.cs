// Stand-in for the Unity engine: not the engine. The frame loop that a host or a test drives:
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// deferred Destroy, Instantiate, scene loads, and engine-side ticks (animation, sound, particles).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly List<MonoBehaviour> startPending = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneToLoad;

        /// <summary>Exceptions thrown by messages and coroutines; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Log lines (Debug.Log and the engine's own notes).</summary>
        public static event Action<string> Logged;
        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Log(string line) { Logged?.Invoke(line); }

        /// <summary>What the host builds when the game asks for a scene.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of an assembly, as Unity does at load.</summary>
        public static void RunRuntimeInitializeMethods(Assembly assembly)
        {
            foreach (Type t in assembly.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
        }

        /// <summary>Destroys every object and clears the engine's state (a new run).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); awoken.Clear(); startPending.Clear(); scenes.Clear();
            Exceptions.Clear(); sceneToLoad = null; QuitRequested = false;
            SceneManager.active = new Scene("");
            Time.Reset(); Input.Reset(); Random.Reset(); Time.timeScale = 1;
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunStarts();
            // Frames here run no FixedUpdate or physics step; Unity sends FixedUpdate ahead of
            // Update.
            foreach (MonoBehaviour b in Behaviours()) Message(b, "Update");
            foreach (Component c in Live<Component>().Where(Ticks))
                if (c is Behaviour ? ((Behaviour)c).isActiveAndEnabled : c.gameObject.activeInHierarchy) Call(c, () => c.Tick());
            ResumeCoroutines(false);
            RunStarts();
            foreach (MonoBehaviour b in Behaviours()) Message(b, "LateUpdate");
            ResumeCoroutines(true);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (sceneToLoad != null) LoadScene();
        }

        /// <summary>The live components of the objects that are active now.</summary>
        static IEnumerable<T> Live<T>() where T : Component
        {
            return objects.Where(g => g.activeInHierarchy).ToArray().SelectMany(g => g.components.ToArray()).OfType<T>().Where(c => c.Alive);
        }
        static readonly Dictionary<Type, bool> ticking = new Dictionary<Type, bool>();
        static bool Ticks(Component c)
        {
            bool t;
            Type type = c.GetType();
            if (!ticking.TryGetValue(type, out t))
                ticking[type] = t = type.GetMethod("Tick", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
            return t;
        }
        static IEnumerable<MonoBehaviour> Behaviours() { return Live<MonoBehaviour>().Where(b => b.isActiveAndEnabled && awoken.Contains(b) && !startPending.Contains(b)); }

        static void RunStarts()
        {
            while (startPending.Count > 0)
            {
                MonoBehaviour b = startPending[0];
                startPending.RemoveAt(0);
                if (b.Alive) Message(b, "Start");
            }
        }

        static void LoadScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroy && !g.parked).ToArray()) DestroyNow(go);
            SceneManager.active = new Scene(name);
            Action build;
            if (scenes.TryGetValue(name, out build)) build();
        }

        // ---- messages ----
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[key] = m;
        }
        static void Message(Component c, string name)
        {
            MethodInfo m = c is MonoBehaviour ? FindMethod(c.GetType(), name) : null;
            if (m == null) return;
            object result = Call(c, m, null);
            // Any message that returns an IEnumerator starts a coroutine here, Awake, Update and
            // LateUpdate included; Unity does this for Start but not for Awake, Update or
            // LateUpdate.
            if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
        }
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
        }
        internal static void Call(object target, Action a)
        {
            try { a(); } catch (Exception e) { Fail(e); }
        }
        static void Fail(Exception e) { Exceptions.Add(e); Log("Exception: " + e); }

        // ---- activation ----
        internal static void Wake(Component c)
        {
            if (!awoken.Add(c)) return;
            Message(c, "Awake");
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && c.Alive && c.gameObject.activeInHierarchy) Enable(b);
        }
        static void Enable(Behaviour b)
        {
            Message(b, "OnEnable");
            if (b is MonoBehaviour && !started.Contains(b)) { started.Add(b); startPending.Add((MonoBehaviour)b); }
        }
        static readonly HashSet<Component> started = new HashSet<Component>();

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!awoken.Contains(b)) return;
            if (enabled) Enable(b); else Message(b, "OnDisable");
        }

        static bool suppress;
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (suppress) return;
            foreach (Component c in Tree(go).SelectMany(g => g.components.ToArray()))
            {
                if (!c.Alive) continue;
                if (nowActive)
                {
                    if (!awoken.Contains(c)) Wake(c);
                    else if (c is Behaviour && ((Behaviour)c).enabled) Enable((Behaviour)c);
                }
                else
                {
                    if (c is Behaviour && ((Behaviour)c).enabled && awoken.Contains(c)) Message(c, "OnDisable");
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
            }
        }
        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }
        static IEnumerable<GameObject> WholeTree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => WholeTree(c.gameObject)));
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c != null) DestroyComponent(c); else obj.destroyed = true;
                return;
            }
            if (go.activeInHierarchy) ActivationChanged(go, false);
            foreach (GameObject g in WholeTree(go).ToArray())
            {
                foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                g.destroyed = true;
                objects.Remove(g);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }
        static void DestroyComponent(Component c, bool disable = true)
        {
            if (c.destroyed) return;
            if (disable && c is Behaviour && ((Behaviour)c).isActiveAndEnabled && awoken.Contains(c)) Message(c, "OnDisable");
            if (awoken.Contains(c)) Message(c, "OnDestroy");
            if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
            c.destroyed = true;
            awoken.Remove(c); started.Remove(c);
            if (c is Transform && !c.gameObject.destroyed) return;
            c.gameObject.components.Remove(c);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.Alive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Run(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner) { foreach (Coroutine c in coroutines.Where(c => c.owner == owner)) c.done = true; }

        static void Run(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.waitFrom = y is WaitForSecondsRealtime ? Time.realtimeSinceStartup : Time.time;
                co.waitFrame = Time.frameCount;
                return;
            }
            coroutines.Remove(co);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) { coroutines.Remove(co); continue; }
                if (!co.owner.Alive || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Run(co);
            }
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (co.waitFrame == Time.frameCount && !(w is WaitForSeconds || w is WaitForSecondsRealtime)) return false;
            if (w is WaitForSeconds) return Time.time - co.waitFrom >= ((WaitForSeconds)w).seconds;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup - co.waitFrom >= ((WaitForSecondsRealtime)w).seconds;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is WWW) return ((WWW)w).isDone;
            // WaitForFixedUpdate reaches this line and resumes like null on the next frame after
            // Update; Unity resumes it after the physics step.
            return true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            suppress = true;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            Transform tr = copy.transform;
            if (parent != null) tr.SetParent(parent, false);
            if (position.HasValue) { tr.position = position.Value; tr.rotation = rotation.Value; }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            suppress = false;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return map[original];
        }
        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            if (source.transform is RectTransform) { Transform.MakeRect(go); ((RectTransform)go.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta; }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            foreach (Component c in go.components.ToArray()) c.OnAttached();
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return !f.IsInitOnly && f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : v; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            IList list = v as IList;
            if (list != null && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(CloneValue(e, map, depth + 1));
                return n;
            }
            Events.UnityEventBase ev = v as Events.UnityEventBase;
            if (ev != null) return ev.Remapped(x => CloneValue(x, map, depth + 1));
            // A value of a type without [Serializable], or of a core library type such as
            // Dictionary, stays the same object in the copy and the original; Unity does not
            // serialize such fields, so its clone keeps the value its own constructor gives.
            if (!t.IsSerializable || t.Assembly == typeof(object).Assembly) return v;
            object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsNotSerialized) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitFrom;
        internal int waitFrame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
}

// Stand-in for the Unity engine: not the engine. Objects, components and Unity's null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive { get { return !destroyed; } }

        public override int GetHashCode() { return id; }
        /// <summary>
        /// Compares references only, so a destroyed object does not Equal null here even though ==
        /// treats it as null. In Unity, Equals(null) is true for a destroyed object.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        /// <summary>
        /// Uses the short type name, so a game object named "Cube" prints as "Cube (GameObject)".
        /// Unity prints the type name with its namespace.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.Alive && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>().Cast<Object>().Concat(g is T ? new Object[] { g } : new Object[0]))
                .Cast<T>().ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy, parked;
        bool active = true;
        string objectName;

        public override string name { get { return objectName; } set { objectName = value; } }
        /// <summary>
        /// Any string can be stored as a tag here. Unity throws when a tag that is not defined in
        /// the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            objectName = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        /// <summary>Stand-in's way to make a prefab: the object and its children are kept aside, get no messages and are only cloned.</summary>
        public static GameObject Prefab(string name) { GameObject go = new GameObject(name); go.parked = true; return go; }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!active) return false;
                Transform p = transform.parent;
                return p == null ? !parked : p.gameObject.activeInHierarchy;
            }
        }
        internal bool Parked { get { return transform.root.gameObject.parked; } }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        /// <summary>
        /// A plain string comparison, so a tag that is not defined simply gives false. Unity also
        /// reports the undefined tag as an error.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) { Transform.MakeRect(this); return transform; }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAttached();
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
        internal void Attach(Component c) { c.owner = this; components.Add(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => c.Alive && type.IsInstanceOfType(c)); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); Collect(this, result, includeInactive); }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.Parked) return;
            if (!includeInactive && !go.activeSelf) return;
            list.AddRange(go.components.Where(c => c.Alive).OfType<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy && !t.gameObject.Parked) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(c => c.Alive).ToArray())
            {
                MethodInfo m = Engine.FindMethod(b.GetType(), methodName);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                Engine.Call(b, m, ps.Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal override bool Alive { get { return !destroyed && owner != null && !owner.destroyed; } }
        internal virtual void OnAttached() { }
        internal virtual void Tick() { }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner == null ? null : owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        /// <summary>
        /// Same plain comparison as GameObject.CompareTag, with no check that the tag is defined,
        /// unlike Unity.
        /// </summary>
        public bool CompareTag(string t) { return owner.tag == t; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> result) { owner.GetComponentsInChildren(false, result); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { owner.GetComponentsInChildren(includeInactive, result); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (Alive && gameObject.activeInHierarchy) Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && Alive && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public static void print(object message) { Debug.Log(message); }
    }
}

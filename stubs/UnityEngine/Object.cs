// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour), attributes and exceptions the scripts use. The lifecycle itself is driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && c.go != null ? c.go.objectName : objectName; }
            set { Component c = this as Component; if (c != null && c.go != null) c.go.objectName = value; else objectName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        // Removed at the end of the frame (after the delay, if one is given).
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

        public static void DestroyObject(Object obj) { Engine.QueueDestroy(obj, 0f); }

        // Unity keeps the whole root GameObject of the object across level loads.
        public static void DontDestroyOnLoad(Object target)
        {
            ((Component)target).go.tr.root.go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Scene objects only (no prefabs), active in the hierarchy, in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        internal void CheckAlive()
        {
            if (destroyed)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }
    }

    /// <summary>
    /// Only DontRequireReceiver is defined in this stub, and the SendMessage and BroadcastMessage
    /// overloads ignore the options argument. Unity also has RequireReceiver = 0, which logs an
    /// error when no script has the method.
    /// </summary>
    public enum SendMessageOptions { DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool activeSelfField = true;
        internal bool isAsset;   // a prefab: not in the scene, no lifecycle
        internal bool keep;      // DontDestroyOnLoad (meaningful on roots)

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            objectName = name;
            isAsset = asset;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (!asset) Engine.Register(this);
        }

        public Transform transform { get { CheckAlive(); return tr; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            CheckAlive();
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.ActiveChanged(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            CheckAlive();
            foreach (RequireComponentAttribute req in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            CheckAlive();
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }

        public Component[] GetComponents(Type type)
        {
            CheckAlive();
            return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        // This object and its descendants, depth first; inactive objects only with includeInactive.
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            CheckAlive();
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in go.tr.children)
                Collect(child.go, type, includeInactive, found);
        }

        // Finds an active scene object by name (or by a path of names "A/B/C").
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                GameObject byPath = Engine.FindByPath(name.TrimStart('/'));
                return byPath != null && byPath.activeInHierarchy ? byPath : null;
            }
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.objectName == name && go.activeInHierarchy) return go;
            return null;
        }

        // Every caller passes DontRequireReceiver: a message without a receiver is no error.
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, new[] { value }, false); }

        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, new object[0], false); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Send(methodName, new[] { parameter }, true); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { Send(methodName, new object[0], true); }

        void Send(string methodName, object[] args, bool toChildren)
        {
            CheckAlive();
            Deliver(this, methodName, args, toChildren);
        }

        // Messages reach the scripts of active objects, enabled or not, private methods too.
        static void Deliver(GameObject go, string methodName, object[] args, bool toChildren)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Messages.Invoke((MonoBehaviour)c, methodName, args);
            if (toChildren)
                foreach (Transform child in go.tr.children.ToArray())
                    Deliver(child.go, methodName, args, true);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { CheckAlive(); return go; } }

        public Transform transform { get { CheckAlive(); return go.tr; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour && go != null) Engine.BehaviourChanged((MonoBehaviour)this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onState;

        // Runs the routine up to its first yield now, then once a frame (see Engine).
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;

        public Vector3 localPosition { get { return local; } set { local = value; } }

        // No rotation or scale in the chain: a child's position is its parent's plus its own.
        public Vector3 position
        {
            get { return parentTr == null ? local : parentTr.position + local; }
            set { local = parentTr == null ? value : value - parentTr.position; }
        }

        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>
        /// Gives the local rotation unchanged. In Unity, rotation is the world rotation, combined
        /// with every parent's rotation, and it can also be set.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } }

        // Setting the parent keeps the world position, as in Unity.
        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.ParentChanged(go);
        }

        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }

        /// <summary>
        /// Adds the vector to the world position and ignores rotation. Unity's one-argument
        /// Translate moves along the object's own axes (Space.Self), so a rotated object moves
        /// differently there.
        /// </summary>
        public void Translate(Vector3 translation) { position += translation; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        /// <summary>
        /// Holds a single required type. Unity's RequireComponent also has constructors for two and
        /// three types (m_Type1, m_Type2), which AddComponent here would not read.
        /// </summary>
        public Type m_Type0;

        public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    // Coroutines: what a routine may yield.
    public class YieldInstruction { }

    // Implemented by yieldable objects that wait on something else (WWW): the routine resumes once
    // KeepWaiting is false.
    internal interface IYieldInstruction
    {
        bool KeepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double resumeAt;
        internal bool done;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}

// Stand-in for the Unity engine: the player loop. Holds the scene, runs the lifecycle messages, coroutines,
// end-of-frame destroys and level loads, and is the control surface the host and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();        // scene, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // scene, creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        static readonly Dictionary<int, KeyValuePair<string, Action>> levels = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static bool building;
        internal static int pendingLevel = -1;
        static double fixedAccumulator;
        internal static bool quitRequested;

        // Invoked at the start of each Step, before input and Updates (the network handles its messages here).
        internal static System.Action BeforeFrame;

        public static bool QuitRequested { get { return quitRequested; } }

        // Application.persistentDataPath: PlayerPrefs and the log live here.
        public static string DataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");

        #region Levels and building

        public static void RegisterLevel(int index, string name, System.Action build)
        {
            levels[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static int LevelIndex(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> level in levels)
                if (level.Value.Key == name) return level.Key;
            return -1;
        }

        internal static bool HasLevel(int index) { return levels.ContainsKey(index); }

        // Objects made inside build get Awake/OnEnable once it returns, in creation order.
        static void Build(System.Action build)
        {
            building = true;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            GameObject[] made = pending.ToArray();
            pending.Clear();
            foreach (GameObject go in made) RefreshComponents(go);
        }

        // An asset object: not in the scene, no lifecycle, survives level loads.
        public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

        static void LoadPendingLevel()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            KeyValuePair<string, Action> level = levels[index];
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tr.parentTr == null && !go.keep) DestroyNow(go);
            Application.loadedLevelValue = index;
            Application.loadedLevelNameValue = level.Key;
            Build(level.Value);
            SendToAll("OnLevelWasLoaded", index);
        }

        #endregion

        #region The frame

        public static void Step(float deltaTime)
        {
            if (BeforeFrame != null)
            {
                try { BeforeFrame(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (pendingLevel >= 0) LoadPendingLevel();
            Time.Advance(deltaTime);
            Input.NextFrame();

            // Start, before a behaviour's first Update (also for those made by another Start).
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.onState && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (Input.clickedThisFrame) GUIElement.SendMouseDown();
            // Unlike Unity, where FixedUpdate runs before Update in a frame, here every
            // FixedUpdate of the frame runs after Update, the coroutines and LateUpdate.
            Each("Update");
            StepCoroutines();
            Each("LateUpdate");
            fixedAccumulator = Math.Min(fixedAccumulator + deltaTime, 1.0 / 3.0);
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedUpdate = true;
                Each("FixedUpdate");
                Time.inFixedUpdate = false;
            }
            GUIElement.CheckVisibility();
            GUI.BeginPass();
            // Unity calls OnGUI several times a frame, once for each GUI event such as layout and
            // repaint. Here it is called once per frame, inside a single pass.
            Each("OnGUI");
            GUI.EndPass();
            ProcessDestroys();
            if (pendingLevel >= 0) LoadPendingLevel();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.onState && !b.destroyed) Call(b, message);
        }

        // Calls a lifecycle message (no arguments) if the behaviour's type declares it.
        internal static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = Messages.Find(b.GetType(), message, 0);
            if (m == null) return;
            object result;
            try { result = m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (message == "Start" && result is IEnumerator) b.StartCoroutine((IEnumerator)result);
        }

        public static string ScreenText() { return TextGrid.Render(); }

        // Sends a message by name to every active scene MonoBehaviour (private methods too; no receiver is fine).
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Messages.Invoke(b, message, args);
        }

        #endregion

        #region Registration and the lifecycle state

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building) pending.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            BehaviourChanged(b);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go.isAsset) return;
            if (building) PendTree(go);
            else RefreshTree(go);
        }

        internal static void BehaviourChanged(MonoBehaviour b)
        {
            if (b.go.isAsset) return;
            // While a build runs, a behaviour that is added or switched on gets Awake and OnEnable
            // only when the build returns. Unity runs them at once when the component is added, so
            // code inside a build that relies on Awake having run sees its fields still unset.
            if (building) pending.Add(b.go);
            else Refresh(b);
        }

        // A subtree moved under a prefab becomes part of that asset; otherwise its active state may change.
        internal static void ParentChanged(GameObject go)
        {
            if (go.isAsset) return;
            if (go.tr.root.go.isAsset)
            {
                MakeAsset(go);
                return;
            }
            ActiveChanged(go);
        }

        // A freshly cloned tree enters the scene: Awake/OnEnable now, or when the running build ends.
        internal static void AddToScene(GameObject root)
        {
            Enlist(root);
            ActiveChanged(root);
        }

        static void Enlist(GameObject go)
        {
            go.isAsset = false;
            objects.Add(go);
            foreach (Component c in go.components)
                if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            foreach (Transform child in go.tr.children) Enlist(child.go);
        }

        static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
            foreach (Transform child in go.tr.children) MakeAsset(child.go);
        }

        static void PendTree(GameObject go)
        {
            pending.Add(go);
            foreach (Transform child in go.tr.children) PendTree(child.go);
        }

        internal static void RefreshTree(GameObject go)
        {
            RefreshComponents(go);
            foreach (Transform child in go.tr.children.ToArray()) RefreshTree(child.go);
        }

        static void RefreshComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's active state and enabled flag.
        static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || b.go.isAsset) return;
            if (b.go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.destroyed) return;
            bool active = b.go.activeInHierarchy;
            bool want = active && b.enabledField && b.awoken;
            if (want && !b.onState)
            {
                b.onState = true;
                Call(b, "OnEnable");
            }
            else if (!want && b.onState)
            {
                b.onState = false;
                Call(b, "OnDisable");
                if (!active) StopCoroutines(b);
            }
        }

        #endregion

        #region Destroying

        internal static void QueueDestroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeValue + delay));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 10; round++)
            {
                List<Object> due = new List<Object>();
                destroyQueue.RemoveAll(d =>
                {
                    if (d.Value > Time.timeValue) return false;
                    due.Add(d.Key);
                    return true;
                });
                if (due.Count == 0) return;
                foreach (Object obj in due) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                Teardown(go);
                MarkDestroyed(go);
                if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
                return;
            }
            Component c = obj as Component;
            // Destroying a Transform is silently ignored here, while Unity refuses it and logs an
            // error.
            if (c is Transform) return;
            if (c != null)
            {
                if (c is MonoBehaviour) Teardown((MonoBehaviour)c);
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void Teardown(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Teardown((MonoBehaviour)c);
            foreach (Transform child in go.tr.children.ToArray()) Teardown(child.go);
        }

        static void Teardown(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (b.onState)
            {
                b.onState = false;
                Call(b, "OnDisable");
            }
            if (b.awoken) Call(b, "OnDestroy");
            StopCoroutines(b);
            behaviours.Remove(b);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.tr.children.ToArray()) MarkDestroyed(child.go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        #endregion

        #region Coroutines

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == b) c.done = true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed) continue;
                if (c.lastFrame == Time.frameCount || !c.owner.go.activeInHierarchy || Waiting(c)) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        static bool Waiting(Coroutine c)
        {
            object y = c.waitingFor;
            if (y is WaitForSeconds) return Time.timeValue < c.resumeAt;
            if (y is Coroutine) return !((Coroutine)y).done;
            if (y is IYieldInstruction) return ((IYieldInstruction)y).KeepWaiting;
            return false;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested, its parent resumes when it ends.
        internal static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.waitingFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitingFor = y;
                if (y is WaitForSeconds) c.resumeAt = Time.timeValue + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        #endregion

        #region Paths (network view ids)

        // The path of names from the root, "Root/Child/Name".
        internal static string PathOf(GameObject go)
        {
            string path = go.objectName;
            for (Transform t = go.tr.parentTr; t != null; t = t.parentTr) path = t.go.objectName + "/" + path;
            return path;
        }

        // The first scene object (active or not) whose path of names is path.
        internal static GameObject FindByPath(string path)
        {
            foreach (GameObject go in objects)
                if (!go.destroyed && PathOf(go) == path) return go;
            return null;
        }

        #endregion
    }

    // Message methods are found by name, private ones too, walking up the type hierarchy: the most derived
    // declaration wins and is called once.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            MethodInfo found;
            lock (cache)
            {
                if (cache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (cache) cache[key] = found;
            return found;
        }

        // Invokes the message on one behaviour, if it has such a method. A one-argument message also
        // reaches a method without parameters, as in Unity.
        internal static void Invoke(MonoBehaviour target, string name, object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            object[] callArgs = args;
            if (m == null && args.Length == 1)
            {
                m = Find(target.GetType(), name, 0);
                callArgs = null;
            }
            if (m == null) return;
            try { m.Invoke(target, callArgs); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }
    }
}

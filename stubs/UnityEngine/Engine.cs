// Stand-in for the Unity engine's player loop (no such class in Unity): the host API that drives frames and
// loads scenes, and the scene, lifecycle, coroutine, Invoke and Destroy bookkeeping behind the engine types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Seconds a Step() without argument advances the clock by.
        public static float DefaultDeltaTime = 1f / 30f;
        // Puts a scene's root objects in place (new GameObject, AddComponent, fields); they wake up after it returns.
        public static Action<string> SceneLoader;
        // Build order of scene names, for LoadLevel(int) and loadedLevel; unknown names are appended.
        public static readonly List<string> Levels = new List<string>();
        // Application.persistentDataPath; by default a folder under the user's temp folder.
        public static string PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin", "persistent");
        // Set by Application.Quit; URLs passed to Application.OpenURL.
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        // Texts of the build's text assets by name (the art is not in the project, its data files may be).
        public static readonly Dictionary<string, string> TextAssets = new Dictionary<string, string>();

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> _loads = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        internal static int _suspend, _authoring;

        // Puts objects in place as a scene or prefab holds them (the scene hook runs inside this too): their
        // scripts' empty references get blank placeholders when they wake.
        public static void Author(Action build)
        {
            _authoring++;
            try { build(); }
            finally { _authoring--; }
        }

        private class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        public static void Step() { Step(DefaultDeltaTime); }

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._onEnabled && !mb._started) { mb._started = true; Message(mb, "Start"); }
            // FixedUpdate and the physics step run once per Step with the frame's deltaTime here,
            // whereas Unity runs them zero or more times a frame at Time.fixedDeltaTime.
            ForRunning("FixedUpdate");
            Physics.Step(Time.deltaTime);
            ForRunning("Update");
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (!_invokes.Contains(inv) || Time.time < inv.at) continue;
                if (inv.rate > 0f) inv.at += inv.rate; else _invokes.Remove(inv);
                Message(inv.owner, inv.method);
            }
            foreach (Coroutine co in _coroutines.ToArray())
                if (!co._done && Ready(co)) Advance(co);
            _coroutines.RemoveAll(c => c._done);
            ForRunning("LateUpdate");
            GUI.BeginPass();
            // OnGUI runs once per frame in this stub, whereas Unity calls it several times a
            // frame: at least once for layout and once for repaint, and again for each input
            // event.
            ForRunning("OnGUI");
            GUI.EndPass();
            for (int i; (i = _destroys.FindIndex(d => d.Value <= Time.time)) >= 0; )
            {
                Object due = _destroys[i].Key;
                _destroys.RemoveAt(i);
                DestroyNow(due);
            }
            while (_loads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = _loads[0];
                _loads.RemoveAt(0);
                Load(load.Key, load.Value);
            }
        }

        public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Step(); }

        // Destroys every object and clears the clock, schedules and application state.
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            _objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroys.Clear(); _loads.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Application.loadedLevelName = "";
            QuitRequested = false;
            OpenedUrls.Clear();
            GUI.Drawn.Clear();
            GUI.PendingClick = null;
            Resources._cache.Clear();
        }

        // Sends OnApplicationPause(paused) to every running script, as a device does on suspend/resume.
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray()) if (mb._onEnabled) Message(mb, message, arg);
        }

        private static void ForRunning(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
                if (mb._onEnabled && mb._started && !mb._dead) Message(mb, message);
        }

        internal static IEnumerable<GameObject> Alive() { return _objects.Where(g => g.InScene && g.activeInHierarchy); }

        internal static IEnumerable<Object> Find(Type type, bool all)
        {
            return _objects.Where(g => all || (g.InScene && g.activeInHierarchy))
                .SelectMany(g => new Object[] { g }.Concat(g._components)).Where(type.IsInstanceOfType);
        }

        // Wakes (Awake, OnEnable) or puts to sleep (OnDisable) the scripts of an object after a change of its
        // state; scripts under an asset (a prefab) stay asleep. Deactivation stops their coroutines, as in Unity.
        internal static void Refresh(GameObject go, bool children = true)
        {
            if (_suspend > 0) return;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb._dead) continue;
                bool alive = go.InScene && go.activeInHierarchy;
                if (alive && !mb._awoken)
                {
                    mb._awoken = true;
                    Cloner.Fill(mb, 0, mb._authored);
                    _behaviours.Add(mb);
                    Message(mb, "Awake");
                    alive = go.InScene && go.activeInHierarchy;
                }
                if (mb._alive && !alive) StopCoroutines(mb, null);
                mb._alive = alive;
                bool on = alive && mb.enabled && mb._awoken && !mb._dead;
                if (on != mb._onEnabled)
                {
                    mb._onEnabled = on;
                    Message(mb, on ? "OnEnable" : "OnDisable");
                }
            }
            if (children) foreach (Transform t in go.transform._children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null && obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (go == null && !(obj is Component)) { obj._destroyed = true; return; }
            Transform[] tree = go != null ? go.transform.GetComponentsInChildren<Transform>(true) : new Transform[0];
            Component[] parts = go != null ? tree.SelectMany(t => t.gameObject._components).ToArray() : new[] { (Component)obj };
            MonoBehaviour[] scripts = parts.OfType<MonoBehaviour>().Where(m => !m._dead).ToArray();
            foreach (MonoBehaviour mb in scripts)
            {
                mb._dead = true;
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
                if (mb._onEnabled) { mb._onEnabled = false; Message(mb, "OnDisable"); }
            }
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb._awoken) Message(mb, "OnDestroy");
                _behaviours.Remove(mb);
            }
            if (go != null && go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
            foreach (Component c in parts) { c._go._components.Remove(c); c._destroyed = true; }
            foreach (Transform t in tree) { _objects.Remove(t.gameObject); t.gameObject._destroyed = true; }
        }

        private static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return _methods[key] = m;
        }

        // Calls a script's method by name (private ones too), logging what it throws, as Unity does.
        internal static object Call(MonoBehaviour mb, string name, object arg, bool logMissing = false)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null)
            {
                if (logMissing) Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
                return null;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Message(MonoBehaviour mb, string name, object arg = null)
        {
            IEnumerator routine = Call(mb, name, arg) as IEnumerator;
            if (routine != null) StartCoroutine(mb, routine, name);
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool found = false;
            foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
                if (Method(mb.GetType(), name) != null) { found = true; Message(mb, name, arg); }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
            Coroutine co = new Coroutine { _owner = owner, _routine = routine, _method = method };
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            bool more;
            try { more = co._routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co._done) { co._done = true; return; }
            object wait = co._routine.Current;
            if (wait is IEnumerator) wait = StartCoroutine(co._owner, (IEnumerator)wait, null);
            co._wait = wait;
            co._waitFrame = Time.frameCount;
            if (wait is WaitForSeconds) co._resumeAt = Time.time + ((WaitForSeconds)wait)._seconds;
        }

        private static bool Ready(Coroutine co)
        {
            if (Time.frameCount <= co._waitFrame) return false;
            if (co._wait is WaitForSeconds) return Time.time >= co._resumeAt;
            if (co._wait is Coroutine) return ((Coroutine)co._wait)._done;
            if (co._wait is WWW) return ((WWW)co._wait).isDone;
            if (co._wait is AsyncOperation) return ((AsyncOperation)co._wait).isDone;
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in _coroutines)
                if (co._owner == (object)owner && (method == null || co._method == method)) co._done = true;
        }

        internal static void Schedule(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation { _additive = additive };
            _loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        // A non-additive load destroys every root object not kept by DontDestroyOnLoad; then the hook fills the scene.
        private static void Load(string name, AsyncOperation op)
        {
            if (!op._additive)
            {
                foreach (GameObject go in _objects.ToArray())
                    if (go.transform.parent == null && go.InScene && !go._keep) DestroyNow(go);
                Application.loadedLevelName = name;
                Time.timeSinceLevelLoad = 0f;
            }
            // Any name loads and is added to Levels here, whereas Unity refuses a scene that is
            // not in the build settings and logs an error.
            if (!Levels.Contains(name)) Levels.Add(name);
            HashSet<GameObject> old = new HashSet<GameObject>(_objects);
            _suspend++;
            try { if (SceneLoader != null) Author(() => SceneLoader(name)); }
            finally { _suspend--; }
            foreach (GameObject go in _objects.Where(g => !old.Contains(g)).ToArray()) Refresh(go, false);
            op.isDone = true;
            if (!op._additive) Broadcast("OnLevelWasLoaded", Application.loadedLevel);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): objects, hierarchy, messages and coroutines, driven
// one frame at a time by EngineHost.Frame. Only what the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other == null ? IsNull(this) : ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destruction happens at once here, messages included, while Unity delays it until after
        /// the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            var go = obj as GameObject;
            if (go != null) { EngineHost.DestroyGameObject(go); return; }
            var c = obj as Component;
            if (c != null) EngineHost.DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static Object Instantiate(Object original, Transform parent)
        {
            var c = original as Component;
            var go = EngineHost.Clone(c != null ? c.gameObject : (GameObject)original, parent);
            return c != null ? (Object)go.GetComponent(c.GetType()) : go;
        }

        public static Object FindObjectOfType(Type type)
        {
            return EngineHost.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components)
                .FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives an object made in code a
            // plain Transform.
            var t = new RectTransform();
            t.m_GameObject = this;
            m_Components.Add(t);
            EngineHost.s_Roots.Add(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return !m_Destroyed && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineHost.Register(c);
            return c;
        }

        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return EngineHost.Subtree(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.m_Components.OfType<T>()).ToArray();
        }

        /// <summary>Finds an active object by name anywhere in the scene.</summary>
        public static GameObject Find(string name)
        {
            // The whole name is compared. Unity also treats a name that holds '/' as a path
            // through the hierarchy.
            return EngineHost.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Awoken, m_EnableCalled, m_Started;
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; EngineHost.Sync(this); }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A name with no matching method throws here, where Unity logs an error and starts
            // nothing.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { EngineHost.s_Coroutines.RemoveAll(c => c.m_Owner == this); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>
        /// Neither lossyScale nor position takes rotation into account, as this Transform has none,
        /// unlike Unity's.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
        }

        public void SetParent(Transform newParent)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else EngineHost.s_Roots.Remove(gameObject);
            // The local position and scale stay as they are, so the world position can change.
            // Unity's SetParent keeps the world position by default.
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this);
            else EngineHost.s_Roots.Add(gameObject);
            EngineHost.Refresh(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            var list = m_Parent != null ? m_Parent.m_Children : null;
            // Root objects are left in place, while Unity can also reorder them among the scene's
            // roots.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
    }

    /// <summary>Every GameObject's transform; the pivot is its centre.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// With no anchors, this is just the x and y of localPosition, not an offset from an anchor
        /// point as in Unity.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal Rect ScreenRect()
        {
            var p = position;
            var s = lossyScale;
            float w = sizeDelta.x * s.x, h = sizeDelta.y * s.y;
            return new Rect(p.x - w / 2, p.y - h / 2, w, h);
        }
    }

    /// <summary>
    /// Does Unity's part of running scripts: keeps the scene, calls the messages, runs coroutines
    /// and advances frames. The player and the tests drive it through Frame.
    /// </summary>
    public static class EngineHost
    {
        internal static List<GameObject> s_Roots = new List<GameObject>();
        internal static List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_Suspend;
        static float s_FixedAccum;
        static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();

        /// <summary>Folder that holds dataPath, persistentDataPath and temporaryCachePath.</summary>
        public static string DataRoot = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT")
                                        ?? Path.Combine(Path.GetTempPath(), "unity-player");
        /// <summary>Set by Application.Quit; the host ends with it.</summary>
        public static int? QuitCode;
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>Clears the scene and the engine's state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in s_Roots.ToList()) DestroyGameObject(go);
            s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear();
            QuitCode = null; OpenedURLs.Clear();
            Time.time = 0; Time.deltaTime = 0; s_FixedAccum = 0;
            PlayerPrefs.s_Values = null;
            Input.mousePosition = Vector3.zero; Input.s_Held = Input.s_WasHeld = false;
            RenderTexture.active = null;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, end of frame.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in s_Behaviours.ToList())
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Call(b, "Start"); }
            s_FixedAccum += deltaTime;
            // Every fixed step owed is run, with no cap like Unity's maximumDeltaTime, so a large
            // deltaTime gives many FixedUpdate calls in one frame.
            while (s_FixedAccum >= Time.fixedDeltaTime)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                foreach (var b in s_Behaviours.ToList())
                    if (b.m_Started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
            }
            foreach (var b in s_Behaviours.ToList())
                if (b.m_Started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var c in s_Coroutines.ToList())
                if (!(c.m_Wait is WaitForEndOfFrame)) Step(c);
            foreach (var c in s_Coroutines.ToList())
                if (c.m_Wait is WaitForEndOfFrame) Step(c);
            Input.s_WasHeld = Input.s_Held;
        }

        /// <summary>Runs frames of deltaTime until the condition holds or the seconds of real time run out.</summary>
        public static bool RunUntil(Func<bool> condition, float deltaTime = 0.02f, double seconds = 10)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.Elapsed.TotalSeconds > seconds) return false;
                Frame(deltaTime);
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>A pointer press, move or release, as the mouse or a finger gives it.</summary>
        public static void Pointer(Vector3 position, bool held)
        {
            Input.mousePosition = position;
            Input.s_Held = held;
        }

        /// <summary>A click on an object reaches its IPointerClickHandler components.</summary>
        public static void Click(GameObject go)
        {
            var data = new EventSystems.PointerEventData(EventSystems.EventSystem.current);
            foreach (var h in go.GetComponents<EventSystems.IPointerClickHandler>()) h.OnPointerClick(data);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.m_Children.ToList())
                foreach (var g in Subtree(c.gameObject)) yield return g;
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return s_Roots.ToList().SelectMany(Subtree);
        }

        internal static void Register(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            s_Behaviours.Add(b);
            Sync(b);
        }

        internal static void Refresh(GameObject go)
        {
            if (s_Suspend > 0) return;
            foreach (var g in Subtree(go).ToList())
                foreach (var b in g.m_Components.OfType<Behaviour>().ToList()) Sync(b);
        }

        internal static void Sync(Behaviour b)
        {
            if (s_Suspend > 0 || b.m_Destroyed) return;
            if (!b.m_Awoken && b.gameObject.activeInHierarchy) { b.m_Awoken = true; Call(b, "Awake"); }
            bool on = b.m_Awoken && b.isActiveAndEnabled;
            if (on && !b.m_EnableCalled) { b.m_EnableCalled = true; Call(b, "OnEnable"); }
            else if (!on && b.m_EnableCalled) { b.m_EnableCalled = false; Call(b, "OnDisable"); }
            if (!b.gameObject.activeInHierarchy) s_Coroutines.RemoveAll(c => c.m_Owner == b);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            foreach (var c in go.transform.m_Children.ToList()) DestroyGameObject(c.gameObject);
            foreach (var c in go.m_Components.ToList()) DestroyComponent(c);
            if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            s_Roots.Remove(go);
            go.m_Destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.m_EnableCalled) { b.m_EnableCalled = false; Call(b, "OnDisable"); }
                if (b.m_Awoken) Call(b, "OnDestroy");
                s_Behaviours.Remove(b);
                s_Coroutines.RemoveAll(co => co.m_Owner == b);
            }
            c.m_Destroyed = true;
            if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
        }

        /// <summary>Calls a message such as Awake on a script, private methods of base classes included.</summary>
        internal static void Call(Behaviour b, string message)
        {
            MethodInfo m;
            var key = b.GetType().FullName + "." + message;
            if (!s_Messages.TryGetValue(key, out m))
            {
                for (var t = b.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                s_Messages[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!s_Coroutines.Contains(c)) return;
            if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { s_Coroutines.Remove(c); return; }
            var w = c.m_Wait;
            bool ready = w == null || w is WaitForEndOfFrame
                         || (w is WaitForSeconds && Time.time >= c.m_Until)
                         || (w is AsyncOperation && ((AsyncOperation)w).isDone)
                         || (w is CustomYieldInstruction && !((CustomYieldInstruction)w).keepWaiting)
                         || (w is Coroutine && ((Coroutine)w).m_Done);
            if (ready) Advance(c);
        }

        static void Advance(Coroutine c)
        {
            while (c.m_Stack.Count > 0)
            {
                bool more;
                try { more = c.m_Stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.m_Stack.Clear(); break; }
                if (!more) { c.m_Stack.Pop(); continue; }
                var cur = c.m_Stack.Peek().Current;
                if (cur is IEnumerator) { c.m_Stack.Push((IEnumerator)cur); continue; }
                c.m_Wait = cur;
                if (cur is WaitForSeconds) c.m_Until = Time.time + ((WaitForSeconds)cur).m_Seconds;
                return;
            }
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        /// <summary>
        /// Copies an object with its children and components; fields that point into the copied
        /// tree are pointed at the copies, as Unity's Instantiate does.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            s_Suspend++;
            GameObject root;
            try
            {
                root = CloneTree(original, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                root.name = original.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent);
            }
            finally { s_Suspend--; }
            foreach (var c in Subtree(root).SelectMany(g => g.m_Components).OfType<Behaviour>()) s_Behaviours.Add(c);
            Refresh(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            var engine = typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly != engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (v is Object) return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            var array = v as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Other reference values, such as instances of plain serializable classes, end up
            // shared between original and copy, where Unity's Instantiate gives the copy its own.
            return v;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_Until;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone = () => true;
        public bool isDone { get { return m_IsDone(); } }
    }

    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Counts from when this class's stopwatch starts, not from the player's start as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string message)
        {
            Console.Error.WriteLine("[" + type + "] " + message);
            Application.Raise(message, type);
        }
        public static void Log(object message) { Write(LogType.Log, Convert.ToString(message)); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, Convert.ToString(exception)); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string message, LogType type)
        {
            var handler = logMessageReceived;
            // The stack trace passed on is always empty, and LogException puts the whole exception
            // text in the message, where Unity passes the trace separately.
            if (handler != null) handler(message, "", type);
        }

        public static int targetFrameRate = -1;
        static string Folder(string name)
        {
            var path = Path.Combine(EngineHost.DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }
        public static string dataPath { get { return Folder("Assets"); } }
        public static string persistentDataPath { get { return Folder("Persistent"); } }
        public static string temporaryCachePath { get { return Folder("Cache"); } }

        /// <summary>
        /// Nothing stops here and only the exit code is recorded, unlike Unity, which closes the
        /// player.
        /// </summary>
        public static void Quit(int exitCode) { EngineHost.QuitCode = exitCode; }
        public static void OpenURL(string url)
        {
            // The link is recorded and printed but not opened, unlike Unity.
            EngineHost.OpenedURLs.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
    }

    /// <summary>Kept in a file under persistentDataPath, so values last from one start to the next.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_Values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var i = line.IndexOf('=');
                            if (i > 0) s_Values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                }
                return s_Values;
            }
        }

        static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }
        /// <summary>
        /// Each change writes the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Input
    {
        internal static bool s_Held, s_WasHeld;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is simulated, and any other button always reads as not pressed.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Held && !s_WasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Held && s_WasHeld; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed starting size, not read from a window as in Unity.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Resources
    {
        /// <summary>Nothing is packaged with this build, so every path loads null.</summary>
        public static T Load<T>(string path) where T : Object { return null; }
        /// <summary>
        /// Runs a garbage collection and returns an operation that is already done, where Unity
        /// unloads unused assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get { return EngineHost.s_Behaviours.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera"); }
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>Seconds since the system last started playing.</summary>
        public float time { get { return isPlaying ? Time.time - m_StartTime : 0; } }
        float m_StartTime;
        /// <summary>
        /// The withChildren argument is ignored and no child systems are started, unlike Unity's
        /// Play.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; m_StartTime = Time.time; }
        public void Stop() { isPlaying = false; }
    }

    public struct LayerMask
    {
        static readonly string[] s_Builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names are known, so a layer named in the project's settings
        /// gives -1 here, where Unity returns its index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Builtin, layerName); }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}

// The scripts name these namespaces but use nothing in them; a namespace with no type in it does
// not reach another assembly.
namespace UnityEngine.SceneManagement { internal static class Unused { } }
namespace UnityEngine.Animations { internal static class Unused { } }

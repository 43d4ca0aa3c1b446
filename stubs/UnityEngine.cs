// Stand-in for the Unity engine (UnityEngine), which can't run here: only the members that the
// project calls, doing the real work in plain .NET. Objects and the hierarchy, deep-copy
// Instantiate, the life cycle (Awake, OnEnable, Start, Update) found by reflection, coroutines,
// Invoke timers, scaled time, key input, PlayerPrefs kept in a file. Art and sound are names;
// a sound that plays prints one line. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        /// <summary>A deep copy of the object's hierarchy and components, references inside it remapped.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Object clone in map.Values.ToList())
            {
                if (clone is Component c) RemapFields(c, map);
            }
            SceneRunner.roots.Add(copy);
            foreach (Object clone in map.Values.ToList())
            {
                if (clone is MonoBehaviour mb) SceneRunner.Register(mb);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // RemapFields then points copied references into the clone; Unity copies only
                // serialized fields, so the rest start at their defaults there.
                var cc = (Component)c.MemberwiseCloneComponent();
                cc.gameObject = copy;
                if (cc is Transform tr)
                {
                    tr.children = new List<Transform>();
                    tr.parentTransform = null;
                }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    // As in Unity, listeners added at run time are not copied.
                    else if (value is Events.UnityEventBase e) f.SetValue(c, Activator.CreateInstance(e.GetType()));
                }
            }
        }

        internal object MemberwiseCloneComponent() { return MemberwiseClone(); }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once and calls neither OnDisable nor OnDestroy; Unity
            // defers Destroy until the end of the frame and then calls both.
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null) { ((Component)obj).gameObject.components.Remove((Component)obj); obj.destroyed = true; return; }
            go.transform.SetParent(null);
            SceneRunner.roots.Remove(go);
            foreach (GameObject each in go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList())
            {
                each.destroyed = true;
                foreach (Component c in each.components) c.destroyed = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform)
            {
                // Every new GameObject gets a RectTransform here, where Unity gives a plain
                // Transform, so RectTransform members work on any object.
                components.Add(new RectTransform { gameObject = this });
                SceneRunner.roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag changes: unlike Unity, no OnEnable or OnDisable runs on this object or its
        /// children.
        /// </summary>
        public void SetActive(bool value) { activeSelfValue = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) SceneRunner.Register(mb);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        /// <summary>
        /// Each component keeps its own tag here; in Unity, Component.tag reads and writes its
        /// GameObject's tag.
        /// </summary>
        public string tag { get; set; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>()
        {
            T own = gameObject.GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                T found = child.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only stores the value; Unity runs OnEnable or OnDisable when it changes
        /// on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return SceneRunner.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = SceneRunner.FindMethod(GetType(), methodName);
            return SceneRunner.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in SceneRunner.coroutines.Where(c => c.owner == this && c.name == methodName)) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in SceneRunner.coroutines.Where(c => c.owner == this)) c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            SceneRunner.invokes.Add(new SceneRunner.Timer { owner = this, method = methodName, at = Time.time + time });
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position
        {
            // World position is the plain sum of local positions up the parent chain; the parent
            // scale and rotation that Unity applies are ignored.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>
        /// worldPositionStays is ignored: localPosition is always kept, so the world position
        /// follows the new parent, which Unity does only when that argument is false.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else SceneRunner.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.destroyed) SceneRunner.roots.Add(gameObject);
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A path of child names separated by '/', inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToList())
                foreach (Transform t in child.SelfAndDescendants()) yield return t;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        // The stand-in keeps no separate anchor reference point: the anchored position is the
        // local position.
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

        Vector2 ParentSize
        {
            get
            {
                RectTransform p = parentTransform as RectTransform;
                return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentSize, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 d = sizeDelta;
            d[i] = size - ParentSize[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = d;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public float this[int i]
        {
            get { return i == 0 ? x : y; }
            set { if (i == 0) x = value; else y = value; }
        }
        public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        /// <summary>
        /// Compares all four channels exactly; Unity's Color equality allows a small tolerance.
        /// </summary>
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && c == this; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public const float FixedFrame = 1f / 60f;
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame advances a fixed 1/60 s scaled by timeScale; Unity's deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return FixedFrame * timeScale; } }
    }

    public enum KeyCode { None, Escape, Return, Space }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            // Nothing stops here: the flag is left for the host to read, where Unity closes the
            // player.
            SceneRunner.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Saved preferences: kept in memory; Save() and quitting write them to FilePath when the host set one.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, string> values = new SortedDictionary<string, string>(StringComparer.Ordinal);
        static string filePath;

        /// <summary>The host's setting: the file read now and written by Save().</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                }
            }
        }

        /// <summary>
        /// Unity's PlayerPrefs cannot list its keys; this one gives every pair in ordinal key
        /// order.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> All { get { return values; } }

        public static int GetInt(string key, int defaultValue)
        {
            // A stored value that is not an integer, such as one written by SetString, makes
            // int.Parse throw; Unity returns the default when the key holds another type.
            return values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }

        public static void Save()
        {
            if (filePath == null) return;
            File.WriteAllLines(filePath, values.Select(kv => kv.Key + "\t" + Uri.EscapeDataString(kv.Value)));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Camera : Behaviour { }

    public class AudioListener : Behaviour { }

    /// <summary>A sound source: playing prints one line, so a run shows it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("sound: play " + (clip != null ? clip.name : name) + (mute ? " (muted)" : string.Empty));
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) { Debug.Log("sound: " + oneShot.name); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal Coroutine waitFor;
        internal int startedFrame;
        internal bool done;
    }

    /// <summary>
    /// Runs the scene as Unity's player loop does: Awake and OnEnable of every behaviour, then
    /// Start, then each frame Update, tweens, coroutines and Invoke timers, on a fixed step of
    /// 1/60 s times Time.timeScale. The host calls Begin once and Frame per frame.
    /// </summary>
    public static class SceneRunner
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool running;
        static int frame;

        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>Forgets the scene and all engine state, so a new scene can be built.</summary>
        public static void Clear()
        {
            if (running)
            {
                foreach (MonoBehaviour mb in behaviours.ToList()) Call(mb, "OnDisable");
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            DG.Tweening.DOTween.KillAll();
            Input.keysDown.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            running = false;
            frame = 0;
            QuitRequested = false;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            return m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            // Awake and OnEnable run whether or not the object is active or the behaviour enabled;
            // Unity calls Awake only on active objects and OnEnable only when the behaviour is
            // also enabled.
            if (running)
            {
                Call(mb, "Awake");
                Call(mb, "OnEnable");
            }
        }

        public static void Begin()
        {
            running = true;
            foreach (MonoBehaviour mb in behaviours.ToList()) Call(mb, "Awake");
            foreach (MonoBehaviour mb in behaviours.ToList()) Call(mb, "OnEnable");
            StartPending();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                // Start runs on inactive objects and disabled behaviours too; Unity calls Start
                // only once the behaviour is enabled on an active object.
                if (mb.started || mb.destroyed) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            StartPending();
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            }
            // Keys are cleared before coroutines and Invoke timers run, so these never see
            // GetKeyDown true; in Unity a key stays down for the whole frame.
            Input.keysDown.Clear();
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine keeps running after its owner is destroyed or its object
                // deactivated; Unity stops it in both cases.
                if (c.done || c.startedFrame == frame || Time.time < c.resumeAt) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Timer t in invokes.Where(t => Time.time >= t.at).ToList())
            {
                invokes.Remove(t);
                // The owner is called even when it has been destroyed; Unity drops pending Invoke
                // calls of a destroyed behaviour.
                Call(t.owner, t.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, name = name, startedFrame = frame };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                if (current is Coroutine other) c.waitFor = other;
                return;
            }
            c.done = true;
        }
    }
}

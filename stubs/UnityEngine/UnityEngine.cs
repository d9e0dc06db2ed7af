// Stands in for the UnityEngine core library: in-memory objects and components, math, logging, prefs; rendering, physics, animation and input do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject go ? go.name : _name; }
            set { if (this is Component c && c.gameObject is GameObject go) go.name = value; else _name = value; }
        }

        private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object x, Object y) { return IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object CloneShallow() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, parent);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            // Awake and OnEnable of the copy already ran inside the call above, so they saw the
            // original's position; in Unity they see the given one.
            t?.SetPositionAndRotation(position, rotation);
            return copy;
        }

        private static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Non-GameObject objects are copied field by field, so list and array fields are
                // shared with the original; Unity copies serialized data.
                Object clone = original.CloneShallow();
                clone.name = original.name + "(Clone)";
                return clone;
            }
            GameObject copy = source.Copy(parent);
            copy.name = source.name + "(Clone)";
            copy.WakeHierarchy();
            return original is Component c ? copy.components[source.components.IndexOf(c)] : copy;
        }

        /// <summary>
        /// Destruction is immediate, with OnDisable and OnDestroy run before this returns; Unity
        /// defers it until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray()) Destroy(c);
                go.transform.SetParent(null);
                GameObject.all.Remove(go);
            }
            else if (obj is Component c && c.gameObject != null)
            {
                if (c is MonoBehaviour behaviour) behaviour.StopAllCoroutines();
                if (c.awakened)
                {
                    if (c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.SendMessage("OnDisable");
                    c.SendMessage("OnDestroy");
                }
                // A Transform stays listed but is marked destroyed, so it compares equal to null;
                // Unity refuses and logs an error.
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        private bool _active = true;

        private GameObject() { all.Add(this); }
        public GameObject(string name) : this() { this.name = name; AddComponent<Transform>(); }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only an exact name matches; Unity's Find also takes a '/'-separated path.
        /// </summary>
        public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.Attach(this);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            Component[] before = transform.GetComponentsInChildren<Component>(false);
            _active = value;
            if (was == activeInHierarchy) return;
            if (value) foreach (Component c in transform.GetComponentsInChildren<Component>(false)) c.Wake();
            else foreach (Component c in before) c.Sleep();
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject { _active = _active, layer = layer };
            copy.name = name;
            foreach (Component c in components)
            {
                // Fields pointing at other objects of the source hierarchy still point at the
                // originals; Unity redirects them to the copies.
                Component cc = (Component)c.CloneShallow();
                cc.awakened = false;
                cc.Attach(copy);
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent = null;
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void WakeHierarchy()
        {
            if (activeInHierarchy) foreach (Component c in transform.GetComponentsInChildren<Component>(false)) c.Wake();
        }
    }

    public class Component : Object
    {
        internal bool awakened;
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }

        internal void Attach(GameObject go) { gameObject = go; go.components.Add(this); }

        /// <summary>
        /// Only Awake, OnEnable, OnDisable and OnDestroy are ever sent in this stub; Start and
        /// Update never run.
        /// </summary>
        internal void Wake()
        {
            if (!awakened) { awakened = true; SendMessage("Awake"); }
            if (!destroyed && gameObject.activeInHierarchy && (!(this is Behaviour b) || b.enabled)) SendMessage("OnEnable");
        }

        /// <summary>
        /// Coroutines keep running after deactivation; Unity stops a MonoBehaviour's coroutines
        /// when its GameObject is deactivated.
        /// </summary>
        internal void Sleep()
        {
            if (awakened && (!(this is Behaviour b) || b.enabled)) SendMessage("OnDisable");
        }

        internal void SendMessage(string methodName)
        {
            for (Type t = GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // Exceptions from these messages reach the caller of AddComponent, Instantiate,
                // SetActive or Destroy; Unity logs them and goes on.
                if (m != null) { m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
            }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) Collect(child, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing enabled sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly List<Coroutine> kept = new List<Coroutine>();
        private static DateTime? lastStep;

        /// <summary>
        /// Starts even on an inactive GameObject, where Unity logs an error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.MoveOn();
            if (!coroutine.done) kept.Add(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() { kept.RemoveAll(c => c.owner == this); }
        public void StopCoroutine(Coroutine routine) { kept.Remove(routine); }

        /// <summary>
        /// The stand-in's own frame, not a Unity member: whatever does the host's part calls it once per
        /// frame. Sets Time.deltaTime, then moves each kept coroutine whose wait is over on to its next yield.
        /// </summary>
        public static void StepCoroutines()
        {
            DateTime now = DateTime.Now;
            // Not capped by a maximum as Unity's deltaTime is; it is 0 until the second step.
            Time.deltaTime = lastStep.HasValue ? (float)(now - lastStep.Value).TotalSeconds : 0f;
            lastStep = now;
            foreach (Coroutine coroutine in kept.ToArray())
            {
                if (kept.Contains(coroutine) && coroutine.WaitIsOver()) coroutine.MoveOn();
            }
            kept.RemoveAll(c => c.done);
        }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parent;
        /// <summary>
        /// All these are separate stored values: none updates another, parents never move children,
        /// and SetParent, LookAt and Rotate leave rotation and position as they were; in Unity
        /// world values follow from local ones along the parent chain.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
        /// <summary>
        /// Ignores rotation and scale: (1, 0, 0) on a transform at (5, 0, 0) gives (6, 0, 0)
        /// whatever its rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position) { return this.position + position; }
        public void LookAt(Transform target, Vector3 worldUp) { }
        public void Rotate(float xAngle, float yAngle, float zAngle) { localEulerAngles += new Vector3(xAngle, yAngle, zAngle); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Sized by sizeDelta alone with origin (0, 0), and GetWorldCorners starts at position;
        /// Unity offsets both by the pivot, so a 100 by 50 rect with centre pivot starts at (-50,
        /// -25).
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            fourCornersArray[0] = position;
            fourCornersArray[1] = position + new Vector3(0, sizeDelta.y, 0);
            fourCornersArray[2] = position + new Vector3(sizeDelta.x, sizeDelta.y, 0);
            fourCornersArray[3] = position + new Vector3(sizeDelta.x, 0, 0);
        }
    }

    public sealed class Sprite : Object { }
    public sealed class AnimationClip : Object { }
    public sealed class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class Material : Object
    {
        public Color color { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] materials { get; set; } = new Material[0];
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshCollider : Collider { }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddForce(float x, float y, float z, ForceMode mode) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
    }

    public sealed class Camera : Behaviour
    {
        public float depth { get; set; }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
    }

    public sealed class Light : Behaviour { }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public struct Ray { }

    public struct RaycastHit
    {
        public Transform transform { get { return null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get { return 0f; } }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public enum PlayMode { StopAll }

    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public bool isPlaying { get { return false; } }
        public bool Play(string animation, PlayMode mode) { return false; }
        public void AddClip(AnimationClip clip, string newName) { }
        public void RemoveClip(string clipName) { }
        public IEnumerator GetEnumerator() { return Enumerable.Empty<AnimationState>().GetEnumerator(); }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
        public float time { get; set; }
        public float value { get; set; }
    }

    public sealed class AnimationCurve
    {
        public Keyframe[] keys { get; set; } = new Keyframe[0];

        /// <summary>
        /// A key at an existing time is added beside it and the first match's index returned; Unity
        /// adds nothing and returns -1.
        /// </summary>
        public int AddKey(float time, float value)
        {
            keys = keys.Append(new Keyframe(time, value)).OrderBy(k => k.time).ToArray();
            return Array.FindIndex(keys, k => k.time == time);
        }

        public void SmoothTangents(int index, float weight) { }

        /// <summary>
        /// Keys are joined by straight lines: keys (0, 0) and (1, 10) give 2.5 at 0.25; Unity
        /// interpolates with tangents, so its values usually differ.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class YieldInstruction { }
    /// <summary>A started routine, kept by MonoBehaviour until it ends, with what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object wait;
        private float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        /// <summary>Runs to the next yield; an IEnumerator yielded directly runs as a nested routine.</summary>
        internal void MoveOn()
        {
            while (routines.Count > 0)
            {
                IEnumerator routine = routines.Peek();
                if (!routine.MoveNext())
                {
                    routines.Pop();
                    continue;
                }
                wait = routine.Current;
                if (wait is IEnumerator nested && !(wait is CustomYieldInstruction))
                {
                    routines.Push(nested);
                    continue;
                }
                if (wait is WaitForSeconds seconds) waitUntil = Time.time + seconds.seconds;
                return;
            }
            done = true;
        }

        internal bool WaitIsOver()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine coroutine: return coroutine.done;
                case CustomYieldInstruction instruction: return !instruction.keepWaiting;
                // null, WaitForEndOfFrame and any AsyncOperation resume at the next step; Unity
                // waits for the frame's end or the operation's completion.
                default: return true;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction { }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>
    /// Downloads its URL in the constructor: http and https with HttpClient, file URLs from the disk.
    /// A failure or a non-success status leaves no bytes and puts its message in error.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

        /// <summary>
        /// Blocks until the body is read or the request fails; Unity's WWW downloads in the
        /// background.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : http.GetByteArrayAsync(uri).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public override bool keepWaiting { get { return false; } }
        public bool isDone { get { return true; } }
        public byte[] bytes { get; private set; } = new byte[0];
        public int bytesDownloaded { get { return bytes.Length; } }
        public string error { get; private set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing loads: each load gives null, as Unity does only when the path under Resources
        /// holds no such asset.
        /// </summary>
        public static Object Load(string path) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(); }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool runInBackground { get; set; }
        public static string persistentDataPath { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-stand-in", "persistent")).FullName;
        public static void OpenURL(string url) { }
        public static void Quit() { }

        internal static void Log(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(text);
            logMessageReceived?.Invoke(text, Environment.StackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Break() { }
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Application.Log(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        /// <summary>
        /// Unity passes type and message as the condition and the exception's own stack; here the
        /// condition is the whole ToString and the stack is this call's.
        /// </summary>
        public static void LogException(Exception exception) { Application.Log(exception, LogType.Exception); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so prefs start empty each run and Save writes nothing; Unity keeps
        /// them on disk.
        /// </summary>
        private static readonly Dictionary<string, object> store = new Dictionary<string, object>();

        private static T Get<T>(string key, T defaultValue) { return store.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { store[key] = value; }
        public static void SetFloat(string key, float value) { store[key] = value; }
        public static void SetString(string key, string value) { store[key] = value; }
        public static void DeleteKey(string key) { store.Remove(key); }
        public static void DeleteAll() { store.Clear(); }
        public static void Save() { }
    }

    public static class Time
    {
        private static readonly DateTime started = System.Diagnostics.Process.GetCurrentProcess().StartTime;
        /// <summary>
        /// Wall-clock seconds since process start, changing within a frame and ignoring timeScale,
        /// which also drives WaitForSeconds; Unity's starts with the game and holds one value per
        /// frame.
        /// </summary>
        public static float time { get { return (float)(DateTime.Now - started).TotalSeconds; } }
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random rng = new System.Random();
        /// <summary>
        /// In [0, 1); Unity's Random.value can be 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.magnitude < 1e-3f || v.magnitude > 1f);
                return v.normalized;
            }
        }
    }

    public struct Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float LerpAngle(float a, float b, float t)
        {
            // Opposite angles go negative: a = 0, b = 180 gives delta -180 and t = 0.5 gives -90,
            // where Unity gives 90.
            float delta = ((b - a) % 360f + 540f) % 360f - 180f;
            return a + delta * Math.Clamp(t, 0f, 1f);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            return d <= maxDistanceDelta || d == 0 ? target : current + new Vector2(target.x - current.x, target.y - current.y) * (maxDistanceDelta / d);
        }

        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1f / m) : zero; } }
        public void Normalize() { this = normalized; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            return d <= maxDistanceDelta || d == 0 ? target : current + (target - current) * (maxDistanceDelta / d);
        }

        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w), 1f);
            return (float)(Math.Acos(dot) * 2 * 180 / Math.PI);
        }

        public Vector3 eulerAngles
        {
            get
            {
                double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                Func<double, float> deg = r => (float)((r * 180 / Math.PI + 360) % 360);
                return new Vector3(deg(ex), deg(ey), deg(ez));
            }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color operator *(Color c, float f) { return new Color(c.r * f, c.g * f, c.b * f, c.a * f); }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) { return -1; }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }

    public enum KeyCode { Escape, Menu }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class Screen
    {
        public static int width { get { return 0; } }
        public static int height { get { return 0; } }
        public static int sleepTimeout { get; set; }
    }

    /// <summary>
    /// Nothing is drawn, so a capture is a blank (black) PNG of the screen's size, at least 1x1. As on a mobile
    /// device, a file name that is not a full path is taken under persistentDataPath.
    /// </summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            int width = Math.Max(1, Screen.width), height = Math.Max(1, Screen.height);
            var pixels = new MemoryStream();
            using (var zlib = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                zlib.Write(new byte[(1 + 3 * width) * height]);
            }
            // IHDR: width, height, 8 bits per sample, colour type 2 (RGB), default compression, filter and interlace.
            var header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, filename)))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                WritePngChunk(file, "IHDR", header);
                WritePngChunk(file, "IDAT", pixels.ToArray());
                WritePngChunk(file, "IEND", new byte[0]);
            }
        }

        private static void WritePngChunk(Stream file, string type, byte[] data)
        {
            byte[] chunk = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in chunk)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var number = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            file.Write(number);
            file.Write(chunk);
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            file.Write(number);
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        private static int level;
        public static string[] names { get { return new[] { "Default" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Empty or zero except operatingSystem and processorCount; Unity reports the device.
        /// </summary>
        public static string deviceModel { get { return ""; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return ""; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return ""; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static string graphicsDeviceVersion { get { return ""; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
    }

    /// <summary>
    /// A call or static field of an AndroidJavaObject type gives a new stand-in object; any other type gives its default.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
        public void Call(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName); }
        public void Dispose() { }

        private static T Answer<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaClass) ? (T)(object)new AndroidJavaClass(name)
                : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is dropped, so AddComponent never adds it as Unity does.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}

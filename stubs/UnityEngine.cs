// Stand-in for the Unity engine, which these machines don't have: only the members that the game's
// scripts call, doing their work for real. EngineHost (EngineHost.cs) plays the engine's host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
#pragma warning disable CS0660, CS0661 // Equals stays by reference; only == treats destroyed as null.
    public class Object {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) { return !(o is null) && !o.destroyed; }
        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static GameObject Instantiate(GameObject original) {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            copy.name += "(Clone)";
            foreach (Component c in map.Values.OfType<Component>()) {
                c.Remap(map);
            }
            foreach (MonoBehaviour m in map.Values.OfType<MonoBehaviour>().Where(m => m.Live)) {
                m.Wake();
            }
            return copy;
        }

        /// <summary>
        /// The rotation is ignored here, while Unity applies it to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            if (parent) {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in original.components.Skip(1)) {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                Component.all.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Destroy takes effect at once here. Unity's Destroy waits until the end of the current
        /// frame.
        /// </summary>
        public static void Destroy(GameObject obj) {
            if (obj.transform.parent) {
                obj.transform.parent.children.Remove(obj.transform);
            }
            obj.Kill();
        }

        public static void DontDestroyOnLoad(GameObject target) {
            target.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Component {
            return EngineHost.Objects<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool persistent;
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            // Every object gets a RectTransform, as the UI objects of these scripts have.
            transform = AddComponent<RectTransform>();
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { return transform.parent is null ? !isPrefab : transform.parent.gameObject.inScene; } }

        /// <summary>
        /// This only sets the flag. Unity also sends OnEnable or OnDisable to the object's scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            components.Add(c);
            Component.all.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This also searches inactive children, while Unity's default overload skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component {
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => !(c is null));
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            return EngineHost.Objects<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.CompareTag(tag));
        }

        internal void Kill() {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(t => t.gameObject.Kill());
        }
    }

    public class Component : Object {
        internal static readonly List<Component> all = new List<Component>();
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        internal bool Live { get { return !destroyed && gameObject.inScene && gameObject.activeInHierarchy; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        // After Instantiate: fields that point into the original's hierarchy point at the copy's,
        // and each UnityEvent gets its own list of listeners.
        internal void Remap(Dictionary<Object, Object> map) {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = f.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out Object copy)) {
                        f.SetValue(this, copy);
                    }
                    else if (value is Events.UnityEventBase e) {
                        f.SetValue(this, e.Copy(map));
                    }
                }
            }
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awake;
        internal bool started;

        internal void Wake() {
            awake = true;
            Send("Awake");
        }

        internal void Send(string message, params object[] args) {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null) {
                routine.stopped = true;
            }
        }

        public void Invoke(string methodName, float time) {
            StartCoroutine(Delayed(methodName, time));
        }

        IEnumerator Delayed(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Send(methodName);
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        int frame;
        float time;

        internal bool Due { get { return !stopped && !owner.destroyed && EngineHost.frame >= frame && Time.time >= time; } }

        // Runs to the next yield: null resumes at the next step, WaitForSeconds after that much scaled time.
        internal void Resume() {
            if (!routine.MoveNext()) {
                stopped = true;
                return;
            }
            frame = EngineHost.frame + 1;
            time = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Quaternion rotation { get { return new Quaternion(); } }

        public Vector3 position {
            // This only adds up local positions. Unity's world position also applies the parent's
            // scale and rotation.
            get { return parent is null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent is null ? value : value - parent.position; }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays) {
            Vector3 world = position;
            this.parent?.children.Remove(this);
            this.parent = parent;
            // A null parent throws here. Unity accepts null and moves the object to the root.
            parent.children.Add(this);
            if (worldPositionStays) {
                position = world;
            }
        }

        /// <summary>
        /// This only matches direct children by name, while Unity's Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }
        public void Translate(float x, float y, float z) { localPosition = localPosition + new Vector3(x, y, z); }
        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
    }

    public class RectTransform : Transform { }
    public class Camera : Behaviour { }
    public class Collider : Component { }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour {
        public float volume = 1;
        public bool isPlaying;

        public void Play() {
            isPlaying = true;
            Debug.Log(gameObject.name + " plays at volume " + volume);
        }
    }

    public class Sprite : Object { }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public struct Quaternion { }

    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf {
        public static float Sign(float f) { return f >= 0 ? 1 : -1; }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>
        /// An empty list throws here, while Unity's Min returns 0.
        /// </summary>
        public static float Min(params float[] values) { return values.Min(); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }

        public static float SmoothStep(float from, float to, float t) {
            t = Math.Clamp(t, 0f, 1f);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
    }

    public static class Time {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application {
        // Set by the environment variable UNITY_PLATFORM (a RuntimePlatform name); Android unless set.
        public static RuntimePlatform platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;

        public static void OpenURL(string url) {
            EngineHost.openedURL = url;
            Debug.Log("Open URL: " + url);
        }

        public static void Quit() {
            EngineHost.quit = true;
            Debug.Log("Quit");
        }
    }

    public static class PlayerPrefs {
        // Kept in the file that the environment variable PLAYERPREFS_FILE names, else beside the program.
        static readonly string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static readonly Dictionary<string, string> prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

        static string Get(string key, object defaultValue) {
            return prefs.TryGetValue(key, out string value) ? value : Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
        }

        static void Set(string key, object value) {
            prefs[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int defaultValue = 0) { return int.Parse(Get(key, defaultValue)); }
        public static float GetFloat(string key, float defaultValue) { return float.Parse(Get(key, defaultValue), CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }

        public static void DeleteAll() {
            prefs.Clear();
            File.WriteAllText(path, "{}");
        }
    }

    public static class Resources {
        // One Sprite per image file in Resources/<path>/ beside the program, in name order.
        public static T[] LoadAll<T>(string path) where T : Sprite, new() {
            // A missing folder throws here, while Unity's LoadAll returns an empty array.
            return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path)).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }
}

namespace UnityEngine.SocialPlatforms { }

// Stand-in for the Unity engine (UnityEngine), not the engine itself: only the members that this
// program's scripts call. It runs the frame loop (Awake, Start, Update, coroutines), builds prefabs
// from their data files under Resources/ and copies them on Instantiate. Nothing is rendered, laid
// out or played to a speaker; the microphone is a device that records silence.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    public struct Quaternion { public Vector3 eulerAngles; }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) => Engine.Copy(original, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Engine.Copy(original, parent);
            copy.transform.localPosition = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Destroy takes effect at the end of the frame, DestroyImmediate at once.
        public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);
        /// <summary>
        /// Both Destroy and DestroyImmediate take only a GameObject here and throw for a component,
        /// and they only detach it; Unity also destroys components, and a destroyed object then
        /// compares equal to null.
        /// </summary>
        public static void DestroyImmediate(Object obj) => ((GameObject)obj).Remove();
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class TextAsset : Object { public string text; }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = (Transform)Add(typeof(RectTransform));
            if (inScene) { Engine.roots.Add(this); }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? Engine.roots.Contains(this));
        public void SetActive(bool value) => activeSelf = value;

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            Component component = Add(typeof(T));
            Engine.Call(component, "Awake");
            return (T)component;
        }

        internal Component Add(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void Remove()
        {
            transform.parent?.children.Remove(transform);
            transform.parent = null;
            Engine.roots.Remove(this);
        }

        /// <summary>
        /// The name is matched whole, so a path with '/' finds nothing here, unlike Unity, which
        /// walks such a name as a hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => InChildren<T>(gameObject);

        static T InChildren<T>(GameObject g)
        {
            if (!g.activeInHierarchy) { return default; }
            return g.components.OfType<T>().Concat(g.transform.children.Select(c => InChildren<T>(c.gameObject))).FirstOrDefault(c => c != null);
        }

        // What `show` prints of this component, if anything.
        internal virtual string Describe() => null;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Transform parent { get; internal set; }
        /// <summary>
        /// position is simply localPosition in this stub, unlike Unity, where it is the world
        /// position through all parents.
        /// </summary>
        public Vector3 position { get => localPosition; set => localPosition = value; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path) => path.Split('/').Aggregate(this, (t, n) => t?.children.FirstOrDefault(c => c.gameObject.name == n));

        public void SetParent(Transform newParent)
        {
            gameObject.Remove();
            parent = newParent;
            if (newParent == null) { Engine.roots.Add(gameObject); } else { newParent.children.Add(this); }
        }

        /// <summary>
        /// A root object has no parent here, so this throws, unlike Unity, which reorders the
        /// scene's root objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        /// <summary>
        /// Euler angles are added as they are, without the wrapping into 0 to 360 that Unity's
        /// rotation gives.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            Vector3 e = rotation.eulerAngles;
            rotation.eulerAngles = new Vector3(e.x + eulers.x, e.y + eulers.y, e.z + eulers.z);
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the routine up to its first yield now; the frame loop goes on with it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) =>
            GetType().GetMethod(methodName, Engine.Any).Invoke(this, null) is IEnumerator routine ? StartCoroutine(routine) : null;

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal Func<bool> ready;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal Task task;
        public bool isDone => task.IsCompleted;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 s in this stub, so every frame advances game time by the same step; Unity
        /// gives the real time since the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Input
    {
        // Set by the start for the frame of a click or a slide.
        internal static bool mouseDown;
        /// <summary>
        /// The button number is ignored here, unlike Unity, where each button has its own state.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) { e = e.InnerException; }
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n')[0]);
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed "Program" folder under the roaming application data here; Unity's path depends
        /// on the platform and the company and product names.
        /// </summary>
        public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Program");
        /// <summary>
        /// Prints the URL instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields writes public fields and properties but not private
        /// [SerializeField] fields, unlike Unity's JsonUtility, which writes serialized fields
        /// only.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true, WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // A prefab is a JSON file, a sprite any file by that name, a text asset a .txt file.
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) { return null; }
            if (typeof(T) == typeof(Sprite)) { return new Sprite { name = Path.GetFileName(path) } as T; }
            if (typeof(T) == typeof(TextAsset)) { return new TextAsset { text = File.ReadAllText(file) } as T; }
            if (!prefabs.TryGetValue(path, out GameObject prefab))
            {
                prefabs[path] = prefab = Engine.Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement);
            }
            return prefab as T;
        }
    }

    public class AudioClip : Object
    {
        float[] data;
        public int samples, channels, frequency;
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool GetData(float[] target, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, target, 0, Math.Min(target.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] source, int offsetSamples)
        {
            Array.Copy(source, 0, data, offsetSamples * channels, Math.Min(source.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public enum AudioType { UNKNOWN }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying;

        public void Play() => isPlaying = clip != null;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        void Update()
        {
            if (isPlaying && (time += Time.deltaTime) >= clip.length) { Stop(); }
        }

        internal override string Describe() => isPlaying ? $"playing {time:0.00}s" : null;
    }

    // A device: it records silence, as many samples as game time gives.
    public static class Microphone
    {
        static AudioClip recording;
        static float startTime;

        /// <summary>
        /// The device name and loop flag are ignored: the position stops at the clip's end instead
        /// of wrapping as a looping Unity recording does.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            startTime = Time.time;
            return recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        }

        public static int GetPosition(string deviceName) =>
            recording == null ? 0 : Math.Min((int)((Time.time - startTime) * recording.frequency), recording.samples);

        public static void End(string deviceName) => recording = null;
    }

    // The engine's own loop and scene, driven by the start.
    public static class Engine
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();

        public static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(GameObject g) =>
            g.activeSelf ? new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject))) : Enumerable.Empty<GameObject>();

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.started && s.gameObject.activeInHierarchy)) { Call(script, "Update"); }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); }
                else if (coroutines.Contains(c) && c.frame < Time.frameCount && c.ready()) { Step(c); }
            }
            // Destroyed objects are only detached; no OnDisable or OnDestroy is called, unlike
            // Unity.
            destroyed.ForEach(g => g.Remove());
            destroyed.Clear();
        }

        internal static void Call(Component script, string method)
        {
            try { script.GetType().GetMethod(method, Any, Type.EmptyTypes)?.Invoke(script, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            }
            catch (Exception e)
            {
                coroutines.Remove(c);
                Debug.LogException(e);
                return;
            }
            // Only WaitForSeconds and AsyncOperation are waited on; any other yielded value, a
            // nested IEnumerator included, resumes next frame, unlike Unity, which runs a yielded
            // IEnumerator to its end first.
            float until = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
            AsyncOperation operation = c.routine.Current as AsyncOperation;
            c.ready = () => Time.time >= until && (operation?.isDone ?? true);
        }

        // Instantiate: a live copy whose references into the original point into the copy.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = Clone(original, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                foreach (FieldInfo f in Fields(pair.Key.GetType()))
                {
                    object value = f.GetValue(pair.Key);
                    f.SetValue(pair.Value, value is UnityEvent e ? e.Copy(map) : value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                }
            }
            copy.name += "(Clone)";
            copy.transform.SetParent(parent);
            // Awake runs on every copied script, even on inactive objects, unlike Unity, which
            // delays Awake until the object becomes active.
            foreach (MonoBehaviour script in map.Values.OfType<MonoBehaviour>().ToList()) { Call(script, "Awake"); }
            return copy;
        }

        static GameObject Clone(GameObject g, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(g.name, false);
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (Component c in g.components.Skip(1)) { map[c] = copy.Add(c.GetType()); }
            foreach (Transform child in g.transform.children) { Clone(child.gameObject, map).transform.SetParent(copy.transform); }
            return copy;
        }

        // The fields that Unity serializes: public or [SerializeField], through the base classes.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) { yield return f; }
                }
            }
        }

        // A prefab's data file: the object tree with names, active flags, tags and components, whose
        // fields hold values, paths inside the prefab, sprite names, resource paths of other prefabs
        // or persistent calls {target, method, arg}.
        internal static GameObject Build(JsonElement json)
        {
            List<Action<GameObject>> fields = new List<Action<GameObject>>();
            GameObject root = Make(json, null, fields);
            fields.ForEach(set => set(root));
            return root;
        }

        static GameObject Make(JsonElement json, Transform parent, List<Action<GameObject>> fields)
        {
            GameObject g = new GameObject(json.GetProperty("name").GetString(), false);
            if (parent != null) { g.transform.SetParent(parent); }
            if (json.TryGetProperty("active", out JsonElement active)) { g.activeSelf = active.GetBoolean(); }
            if (json.TryGetProperty("tag", out JsonElement tag)) { g.tag = tag.GetString(); }
            foreach (JsonElement c in Items(json, "components"))
            {
                Component component = g.Add(typeof(Engine).Assembly.GetTypes().First(t => t.Name == c.GetProperty("type").GetString() && typeof(Component).IsAssignableFrom(t)));
                foreach (JsonProperty p in c.EnumerateObject().Where(p => p.Name != "type"))
                {
                    FieldInfo f = Fields(component.GetType()).First(x => x.Name == p.Name);
                    fields.Add(root => f.SetValue(component, Value(p.Value, f.FieldType, root)));
                }
            }
            foreach (JsonElement child in Items(json, "children")) { Make(child, g.transform, fields); }
            return g;
        }

        static IEnumerable<JsonElement> Items(JsonElement json, string name) =>
            json.TryGetProperty(name, out JsonElement items) ? items.EnumerateArray() : Enumerable.Empty<JsonElement>();

        static GameObject At(GameObject root, string path) => path == "" ? root : root.transform.Find(path)?.gameObject;

        static object Value(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) { return null; }
            if (type == typeof(Sprite)) { return new Sprite { name = v.GetString() }; }
            if (type == typeof(GameObject)) { return At(root, v.GetString()) ?? Resources.Load<GameObject>(v.GetString()); }
            if (typeof(Component).IsAssignableFrom(type)) { return At(root, v.GetString()).GetComponent(type); }
            if (type != typeof(UnityEvent)) { return v.Deserialize(type); }
            UnityEvent e = new UnityEvent();
            foreach (JsonElement call in v.EnumerateArray())
            {
                string method = call.GetProperty("method").GetString();
                Component target = At(root, call.GetProperty("target").GetString()).components.First(c => c.GetType().GetMethod(method) != null);
                MethodInfo m = target.GetType().GetMethod(method);
                e.calls.Add((target, m, call.TryGetProperty("arg", out JsonElement arg) ? new[] { arg.Deserialize(m.GetParameters()[0].ParameterType) } : null));
            }
            return e;
        }
    }
}

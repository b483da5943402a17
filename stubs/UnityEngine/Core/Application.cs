// Stand-in for the Unity engine, written for this project: Debug, Application, PlayerPrefs, Resources, JsonUtility and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Debug
    {
        static void Write(string message)
        {
            Console.WriteLine(message);
            EngineHost.RaiseLog(message);
        }
        static string S(object o) => o == null ? "Null" : o is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : o.ToString();
        public static void Log(object message) => Write(S(message));
        /// <summary>
        /// Warnings and errors go through the same plain write as Log, with no log type or severity
        /// attached, whereas Unity tags each with its own log type.
        /// </summary>
        public static void LogWarning(object message) => Write(S(message));
        public static void LogError(object message) => Write(S(message));
        public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message + (exception.StackTrace != null ? "\n" + exception.StackTrace : ""));
    }

    public static class Application
    {
        /// <summary>
        /// Gives EngineHost.dataPath, or a folder under the system temp path when that is empty,
        /// and creates the folder on each read; Unity instead returns a fixed per-platform app
        /// folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var p = EngineHost.dataPath;
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Always reports a local-area connection, whatever the machine's real network state,
        /// unlike Unity, which reports the device's actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only logs the URL; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
        /// <summary>
        /// Only sets EngineHost.quitRequested and returns, so code after the call keeps running,
        /// whereas a Unity player shuts down; the exit code in the overload below is ignored.
        /// </summary>
        public static void Quit() { EngineHost.quitRequested = true; }
        public static void Quit(int exitCode) => Quit();
    }

    // Kept in one JSON file (EngineHost.prefsFile), written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                var f = EngineHost.prefsFile;
                if (!string.IsNullOrEmpty(f) && File.Exists(f))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(f)).Properties())
                            s_values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Type == JTokenType.Float ? p.Value.Value<float>() : p.Value.Value<string>();
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs file could not be read: " + e.Message); }
                }
                return s_values;
            }
        }
        internal static void Reset() { s_values = null; }
        static void Put(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            var f = EngineHost.prefsFile;
            // With no EngineHost.prefsFile set nothing is written, so values last only until
            // Reset, unlike Unity, which keeps them across runs.
            if (string.IsNullOrEmpty(f) || s_values == null) return;
            var o = new JObject();
            foreach (var p in s_values) o[p.Key] = p.Value is int i ? new JValue(i) : p.Value is float x ? new JValue(x) : new JValue((string)p.Value);
            var dir = Path.GetDirectoryName(Path.GetFullPath(f));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(f, o.ToString(Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public byte[] bytes => (byte[])m_bytes.Clone();
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Serializer.New(type);
            Serializer.InitFields(o, 0);
            Engine.Call(o, "Awake"); Engine.Call(o, "OnEnable");
            return o;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();
        static readonly string[] TextExt = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };

        /// <summary>Host-facing: the object becomes a prefab asset (EngineHost.MakePrefab) that Load(path) returns.</summary>
        public static void RegisterPrefab(string path, GameObject root) { EngineHost.MakePrefab(root); s_prefabs[Norm(path)] = root; }
        internal static void Reset() { s_prefabs.Clear(); s_loaded.Clear(); }
        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var type = systemTypeInstance ?? typeof(Object);
            if (s_prefabs.TryGetValue(path, out var prefab) && prefab != null)
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) { var c = prefab.GetComponent(type); if (c != null) return c; }
            }
            if (s_loaded.TryGetValue((path.ToLowerInvariant(), type), out var cached) && cached != null) return cached;
            var asset = LoadFile(path, type);
            if (asset != null) s_loaded[(path.ToLowerInvariant(), type)] = asset;
            return asset;
        }
        // EngineHost.resourcesRoot, else the nearest Assets/Resources above the working or program folder.
        internal static string Root
        {
            get
            {
                if (!string.IsNullOrEmpty(EngineHost.resourcesRoot)) return EngineHost.resourcesRoot;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        var r = Path.Combine(d.FullName, "Assets", "Resources");
                        if (Directory.Exists(r)) return r;
                    }
                return null;
            }
        }
        static string FindFile(string path, string[] exts)
        {
            var root = Root;
            if (string.IsNullOrEmpty(root)) return null;
            var dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) dir = FindDir(root, Path.GetDirectoryName(path) ?? "");
            if (dir == null) return null;
            var leaf = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), leaf, StringComparison.OrdinalIgnoreCase) && exts.Contains(Path.GetExtension(f).ToLowerInvariant()));
        }
        static string FindDir(string root, string rel)
        {
            var d = root;
            foreach (var part in rel.Split('/', '\\').Where(p => p.Length > 0))
            {
                if (!Directory.Exists(d)) return null;
                d = Directory.GetDirectories(d).FirstOrDefault(x => string.Equals(Path.GetFileName(x), part, StringComparison.OrdinalIgnoreCase));
                if (d == null) return null;
            }
            return Directory.Exists(d) ? d : null;
        }
        static Object LoadFile(string path, Type type)
        {
            var leaf = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && FindFile(path, TextExt) is string tf)
                return new TextAsset(File.ReadAllBytes(tf)) { name = leaf };
            if ((type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)) && FindFile(path, ImageExt) is string img)
            {
                var tex = new Texture2D(2, 2) { name = leaf };
                tex.LoadImage(File.ReadAllBytes(img));
                if (type != typeof(Sprite)) return tex;
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            // Any path asked for as a Material or Font yields a fresh object named after the
            // path's last part, even when no such asset exists, while Unity returns null for a
            // missing resource.
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = leaf };
            if (type == typeof(Font)) return new Font(leaf);
            if (type.Name == "TMP_FontAsset" && typeof(ScriptableObject).IsAssignableFrom(type)) { var fa = ScriptableObject.CreateInstance(type); fa.name = leaf; return fa; }
            return null;
        }
        /// <summary>
        /// Completes at once and frees nothing, while Unity's call unloads assets no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var a = new AsyncOperation(); a.Complete(); return a; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var r = new List<Object>();
            foreach (var g in Engine.objects.ToArray())
            {
                if (type.IsInstanceOfType(g)) r.Add(g);
                r.AddRange(g.m_components.Where(type.IsInstanceOfType));
            }
            return r.ToArray();
        }
    }

    // Unity's JsonUtility rules on Newtonsoft.Json: public and [SerializeField] fields only, no properties.
    public static class JsonUtility
    {
        sealed class UnityRules : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType) c.DefaultCreator = () => Serializer.New(objectType);
                return c;
            }
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                foreach (var f in Serializer.Fields(type).GroupBy(x => x.DeclaringType).Reverse().SelectMany(g => g))
                {
                    if (!Serializer.IsSerialized(f) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    if (list.Any(p => p.PropertyName == f.Name)) continue;
                    var p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true; p.Ignored = false; p.ShouldSerialize = null;
                    p.ValueProvider = new OrEmpty(p.ValueProvider, f.FieldType);
                    list.Add(p);
                }
                return list;
            }
        }
        // As Unity writes it: a null string, list or serializable class is written empty.
        sealed class OrEmpty : IValueProvider
        {
            readonly IValueProvider m_inner; readonly Type m_type;
            public OrEmpty(IValueProvider inner, Type type) { m_inner = inner; m_type = type; }
            public void SetValue(object target, object value) => m_inner.SetValue(target, value);
            public object GetValue(object target)
            {
                var v = m_inner.GetValue(target);
                if (v != null) return v;
                if (m_type == typeof(string)) return "";
                if (m_type.IsArray) return Array.CreateInstance(m_type.GetElementType(), 0);
                try { var n = Serializer.New(m_type); Serializer.InitFields(n, 0); return n; } catch (Exception) { return null; }
            }
        }
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
            FloatFormatHandling = FloatFormatHandling.DefaultValue,
            DateParseHandling = DateParseHandling.None,
            Error = (s, e) => { if (!(e.ErrorContext.Error is JsonReaderException) && e.CurrentObject != null) e.ErrorContext.Handled = true; },
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsArray || obj is System.Collections.IList) return "{}";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(s_settings).Serialize(w, obj);
            return sw.ToString();
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try
            {
                var o = JsonConvert.DeserializeObject(json, type, s_settings);
                if (o != null && !type.IsValueType) Serializer.InitFields(o, 0);
                return o;
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, s_settings); Serializer.InitFields(objectToOverwrite, 0); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }

    // The Android activity: every call is logged; answers come back by SendMessage, sent by the host or a test.
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; }
        /// <summary>
        /// The arguments are ignored and no Java object is created; Unity builds a real Java
        /// instance through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        static string Describe(string method, object[] args) => method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : a.ToString())) + ")";
        static void Record(string method, object[] args)
        {
            var d = Describe(method, args);
            EngineHost.androidCalls.Add(d);
            Debug.Log("[Android] " + d);
        }
        public void Call(string methodName, params object[] args) => Record(methodName, args);
        /// <summary>
        /// Records the call and returns default, or a new AndroidJavaObject when that type is asked
        /// for, instead of the Java method's result as Unity gives.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(); }
        /// <summary>
        /// Does nothing, where Unity writes the Java field.
        /// </summary>
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
        static T Answer<T>(string name = null)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name ?? "java.lang.Object");
            return default;
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

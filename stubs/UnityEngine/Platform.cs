// Stand-in for Unity's platform services: Application, Screen, Time, Input, Debug, Random, PlayerPrefs (kept in a
// file under Application.persistentDataPath), Resources (files beside the binaries, prefabs the host registered),
// JsonUtility (handed on to Newtonsoft.Json), and the device's screen capture and Android bridge, which only print
// what they are handed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        /// <summary>
        /// Always Android, whatever machine runs the stub.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability
        {
            get { return EngineHost.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        /// <summary>
        /// Only prints the URL; unlike Unity, nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait size, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at a thirtieth of a second, unlike Unity, which measures each frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get { return EngineHost.GameTime; } }
    }

    public static class Input
    {
        public static bool multiTouchEnabled;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        /// <summary>
        /// Max is never returned here, since NextDouble is below 1; Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reload() { values = null; }

        // Each value is kept with its type letter, so GetInt on a float key answers the default, as in Unity.
        static string Get(string key, char type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v.Substring(1) : null;
        }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = "i" + value; }
        public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = "s" + value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Nothing here reads playOnAwake, so unlike Unity the clip is not played when the
        /// component wakes.
        /// </summary>
        public bool playOnAwake = true;
        public bool loop;
        public float spatialBlend;
        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop; in Unity it also turns false when a clip that does not
        /// loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; if (isPlaying) Print(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) Print(oneShot); }
        void Print(AudioClip c) { Console.WriteLine("[audio] play " + c.name + " volume " + volume); }
    }

    public static class Resources
    {
        static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg" };

        /// <summary>A registered prefab, else a file under dataPath/Resources with any extension.</summary>
        public static Object Load(string path)
        {
            var prefab = EngineHost.FindPrefab(path);
            if (prefab != null) return prefab;
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            // Matches the name without its extension or, unlike Unity, the full file name with its
            // extension.
            var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) || Path.GetFileName(f) == Path.GetFileName(path));
            if (file == null) return null;
            if (audioExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) return new AudioClip { name = Path.GetFileName(path) };
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class JsonUtility
    {
        // Public (and [SerializeField]) fields only; objects are made without running their constructors, as Unity
        // does, with empty strings, lists and nested objects in place of null, which Unity's serializer never keeps.
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized)
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.OverrideCreator = null;
                contract.DefaultCreator = () => Fill(RuntimeHelpers.GetUninitializedObject(objectType), 0);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyType == typeof(string)) property.ValueProvider = new EmptyForNull(property.ValueProvider);
                return property;
            }
        }

        sealed class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            public EmptyForNull(IValueProvider inner) { this.inner = inner; }
            public object GetValue(object target) { return inner.GetValue(target) ?? string.Empty; }
            public void SetValue(object target, object value) { inner.SetValue(target, value ?? string.Empty); }
        }

        static object Fill(object obj, int depth)
        {
            foreach (var f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, string.Empty);
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && depth < 7) f.SetValue(obj, Fill(RuntimeHelpers.GetUninitializedObject(t), depth + 1));
            }
            return obj;
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        /// <summary>
        /// Newtonsoft also writes top-level arrays, lists and primitives, which Unity's JsonUtility
        /// does not support at the top level.
        /// </summary>
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A real PNG of blank (transparent) pixels of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            var row = new byte[1 + width * 4];
            for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
            var packed = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Fastest, true))
                raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typed, 0, typed.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The rect, pivot and pixelsPerUnit arguments are ignored; only the texture and its
            // name are kept.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    /// <summary>Local paths and file:// URLs are read from disk; anything else answers with an error.</summary>
    public class WWW
    {
        public string text { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Always true, since the constructor reads the file at once; Unity's WWW loads in the
        /// background.
        /// </summary>
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (path.Contains("://")) error = "Cannot reach " + url;
            else if (!File.Exists(path)) error = "File not found: " + path;
            else text = File.ReadAllText(path);
        }

        /// <summary>
        /// Empty body: unlike Unity, the texture keeps its size and contents.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture) { }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height) { name = "screenshot" }; }
    }

    public class Canvas : Behaviour { }

    /// <summary>Android's Java bridge: records what it is handed and prints the calls made on the activity.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (args.Length > 0) calls.Add("new(" + string.Join(", ", args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            // For a string the stub answers the dotted field name, not the Java field's value as
            // Unity's bridge would.
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + fieldName);
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            // Hands back this same object for AndroidJavaObject results and the type's default for
            // all else, where Unity returns what the Java method returned.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : default(T);
        }

        public override string ToString() { return calls.Count == 0 ? className : className + "{" + string.Join(", ", calls) + "}"; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.iOS
{
    public static class Device
    {
        public static void RequestStoreReview() { Console.WriteLine("[review] in-app review requested"); }
    }
}

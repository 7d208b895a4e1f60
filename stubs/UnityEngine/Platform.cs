// Stand-in for Unity's platform services, written for this project: Time (fixed 0.02 s frames),
// Debug (to standard output), Application (persistentDataPath from Engine.DataFolder and dataPath
// from Engine.AssetsFolder, set by the host), PlayerPrefs (kept in PlayerPrefs.json under
// persistentDataPath), Resources (files under Resources/ in dataPath; art is a blank placeholder),
// JsonUtility (through Newtonsoft.Json), SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; } = Engine.FrameTime;
        /// <summary>
        /// Always Engine.FrameTime, whatever Advance was given, unlike Unity, where it is the real
        /// time the last frame took.
        /// </summary>
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = Engine.FrameTime;
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
        }
    }

    /// <summary>
    /// Only three values here, so Log is 1 where Unity's LogType, which also has Assert and
    /// Warning, makes it 3; code that stores or compares the numbers sees different values.
    /// </summary>
    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public static class Debug
    {

        public static event Action<string, LogType> Logged;

        private static void Write(object message, LogType type)
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : $"{type}: {text}");
            Logged?.Invoke(text, type);
        }

        public static void Log(object message) => Write(message, LogType.Log);
        /// <summary>
        /// The context is ignored here, while Unity uses it to link the message to that object in
        /// the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public enum SystemLanguage
    {
        Arabic, English, French, German, Italian, Portuguese, Spanish
    }

    public static class Application
    {
        public static bool isPlaying => true;
        // The host plays the engine as Unity's editor in play mode.
        public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
        /// <summary>
        /// Fixed to English, unlike Unity, which reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath => Engine.DataFolder ?? Path.Combine(AppContext.BaseDirectory, "save");
        public static string dataPath => Engine.AssetsFolder ?? AppContext.BaseDirectory.TrimEnd('/');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>URLs are not opened here; the request is logged.</summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class SystemInfo
    {
        /// <summary>A stable id for this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var bytes = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(bytes).ToLowerInvariant();
            }
        }

        public static int graphicsMemorySize => 2048;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the current window or display size.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store _store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    _store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                }

                return _store;
            }
        }

        internal static void Reload() => _store = null;

        /// <summary>
        /// Prefs reach the file only through this call, while Unity also writes them to disk when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        private static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            DeleteKey(key);
            into[key] = value;
        }

        public static void SetInt(string key, int value) => Set(Data.Ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.Floats, key, value);
        public static void SetString(string key, string value) => Set(Data.Strings, key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = {".json", ".txt", ".bytes", ".csv", ".xml"};

        private static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>
        /// Only text files with the listed extensions are read, and any other type gets a blank
        /// placeholder or null, where Unity returns the real asset and gives null only when nothing
        /// is at the path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var file = TextExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                Debug.Log("[resources] loaded " + path);
                return new TextAsset(File.ReadAllText(file)) {name = Path.GetFileName(path)};
            }

            return Placeholder(path, type);
        }

        /// <summary>Art is not shipped: a blank asset of the asked type stands for it, named after the path.</summary>
        private static Object Placeholder(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(GameObject) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) ||
                type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }

            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        /// <summary>
        /// Nothing is unloaded here and an already completed operation comes back, unlike Unity,
        /// which frees unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Completed();
    }

    public static class JsonUtility
    {
        private sealed class UnityContract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Serializer.SerializedFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.Converter = null;
                return contract;
            }
        }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContract(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Settings);

    }
}

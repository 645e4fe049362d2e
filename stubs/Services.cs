// Stand-in for Unity's services: time, input, screen, saved preferences, resources, layers,
// application and log. The host sets what a device would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's time times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Input state that the host sets for the next frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly bool[] mouseButtons = new bool[3];
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static bool GetMouseButton(int button) => mouseButtons[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>Kept in a file under $HOME, so it outlives the program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".unity-playerprefs");

        static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }
        internal static void Unload() { values = null; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
    }

    public class ScriptableObject : Object { }

    /// <summary>Files under Resources/ beside the program; prefabs that the host adds.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();

        /// <summary>Stand-in only: the host registers an asset under a Resources folder.</summary>
        public static void Add(string folder, Object asset)
        {
            if (!folders.TryGetValue(folder, out var list)) folders[folder] = list = new List<Object>();
            list.Add(asset);
        }

        internal static void Unload() { folders.Clear(); }

        public static Object[] LoadAll(string path, Type type)
            => folders.TryGetValue(path, out var list) ? list.Where(type.IsInstanceOfType).ToArray() : new Object[0];

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(TextAsset));

        // A ScriptableObject is read from JSON, as JsonUtility writes it; anything else is a TextAsset.
        static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out var asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            file = Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").FirstOrDefault();
            if (file == null) return null;
            asset = typeof(ScriptableObject).IsAssignableFrom(type)
                ? (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, new JsonSerializerOptions { IncludeFields = true })
                : new TextAsset { bytes = File.ReadAllBytes(file) };
            asset.name = Path.GetFileName(path);
            return loaded[path] = asset;
        }
    }

    public struct LayerMask
    {
        /// <summary>Stand-in only: the project's layer names, which the host sets as project settings.</summary>
        public static readonly string[] layerNames = new string[32];
        public static string LayerToName(int layer) => layerNames[layer] ?? "";
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() { quitting?.Invoke(); }

        /// <summary>From the OS culture.</summary>
        public static SystemLanguage systemLanguage
            => Enum.TryParse(LanguageName(CultureInfo.CurrentUICulture), out SystemLanguage language) ? language : SystemLanguage.Unknown;

        /// <summary>The English name of a culture's language, such as "German".</summary>
        internal static string LanguageName(CultureInfo culture) => new CultureInfo(culture.TwoLetterISOLanguageName).EnglishName;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }
}

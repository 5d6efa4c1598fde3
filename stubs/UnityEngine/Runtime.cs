// Plain stand-in for the Unity engine, which is not rebuilt: time, screen, input, logging,
// resources, JSON and the small asset types, with no device and no renderer behind them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>The simulated clock: every frame is 0.02 s with one fixed step.</summary>
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;

        /// <summary>Kept as set; nothing else honours it.</summary>
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0, 0, 1080, 1920);
    }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>What the host set with SetAxis, 0 otherwise.</summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        /// <summary>Host side: sets the value GetAxis returns for this axis.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>No touch screen here.</summary>
        public static int touchCount => 0;

        public static Touch GetTouch(int index) => default;
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>Where saves go: the current working folder unless the host sets another.</summary>
        public static string persistentDataPath
        {
            get => dataPath ?? Directory.GetCurrentDirectory();
            set => dataPath = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogErrorFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);
    }

    public static class Handheld
    {
        /// <summary>Prints "Handheld.Vibrate", as there is no device to shake.</summary>
        public static void Vibrate() => Console.Out.WriteLine("Handheld.Vibrate");
    }

    public static class GUI
    {
        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawTexture(Rect position, Texture2D image)
        {
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> registered = new Dictionary<string, GameObject>();

        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.json beside the program, or the GameObject
        /// registered under path; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
            }
            return registered.TryGetValue(path, out GameObject asset) ? asset as T : null;
        }

        /// <summary>Host side: makes asset an asset (see Engine.MakeAsset) that Load finds by name.</summary>
        public static void Register(string name, GameObject asset)
        {
            registered[name] = Engine.MakeAsset(asset);
        }
    }

    /// <summary>JSON over the serialized fields, by System.Text.Json; enums as numbers.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            IgnoreReadOnlyFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Serialization.OnlySerializedFields } },
        };

        /// <summary>Members missing from json keep the values the constructor gives.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        /// <summary>Null strings are written as "", null lists and arrays as [], null objects with defaults.</summary>
        public static string ToJson(object obj)
        {
            if (obj is null)
            {
                return "";
            }
            object normal = Serialization.ForJson(obj);
            return JsonSerializer.Serialize(normal, normal.GetType(), options);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>Off Android there is no Java object: calls do nothing.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }
    }
}

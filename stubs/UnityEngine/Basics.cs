// Stand-in for Unity's small engine types: maths, time, input, application, logging, settings,
// yield instructions, attributes and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }

        public static Color green
        {
            get { return new Color(0, 1, 0, 1); }
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f, MidpointRounding.ToEven);
        }

        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static float Clamp01(float f)
        {
            return Math.Max(0f, Math.Min(1f, f));
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // Written like any log line here, whereas Unity marks it as an error.
            Log(message);
        }

    }

    public static class Application
    {
        public static bool runInBackground;

        /// <summary>The data folder, under the current directory.</summary>
        public static string dataPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Data").Replace('\\', '/'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            // Same folder as dataPath here; in Unity it is a separate writable folder per user,
            // apart from the build's data.
            get { return dataPath; }
        }

        /// <summary>The running build's version, which the host sets.</summary>
        public static string version { get; set; } = "1.0.0";

        /// <summary>Hands the address to the OS: here it is printed.</summary>
        public static void OpenURL(string url)
        {
            Engine.Write("OpenURL: " + url);
        }

        /// <summary>Sends OnApplicationQuit to the scripts and ends the loop.</summary>
        public static void Quit()
        {
            if (Engine.QuitRequested)
                return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;

        /// <summary>
        /// Takes effect at once and ignores fullscreen here; Unity applies the change when the
        /// current frame ends and switches the fullscreen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Does nothing here, whereas Unity switches to that quality level.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
        }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    if (File.Exists(f))
                        return File.ReadAllText(f).Trim();
                return Environment.MachineName;
            }
        }
    }

    /// <summary>Values kept in a file in the data folder, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Application.dataPath + "/PlayerPrefs.json"; }
        }

        internal static void Reload()
        {
            values = null;
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string v) ? v : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.dataPath);
            // Unity, unlike this stub, keeps changes in memory until PlayerPrefs.Save is called or
            // the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

    }

    public static class Resources
    {
        /// <summary>Missing art: a blank placeholder of that name.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            // Always an object here; Unity's Resources.Load returns null when no asset is at the
            // path.
            return new T { name = path };
        }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        public static Texture2D current;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode)
        {
            current = texture;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Numbering here runs from 0 in declaration order, unlike Unity's KeyCode, whose values
        /// follow character codes (A is 97), so casts to int differ.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, Minus, Equals, Insert, Home, End, Delete,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
    }

    /// <summary>Keys and mouse as the host feeds them: Press and Release take effect at the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
        static bool mouseHeld, mouseDown, mouseUp;
        static bool? mouseQueued;
        public static Vector3 mousePosition;

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            mouseQueued = null;
        }

        public static void Press(KeyCode key)
        {
            queued.Add((key, true));
        }

        public static void Release(KeyCode key)
        {
            queued.Add((key, false));
        }

        public static void Mouse(bool press, float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            mouseQueued = press;
        }

        internal static void BeginFrame()
        {
            foreach (var q in queued)
            {
                if (q.press && held.Add(q.key))
                    down.Add(q.key);
                if (!q.press && held.Remove(q.key))
                    up.Add(q.key);
            }
            queued.Clear();
            if (mouseQueued.HasValue)
            {
                mouseDown = mouseQueued.Value && !mouseHeld;
                mouseUp = !mouseQueued.Value && mouseHeld;
                mouseHeld = mouseQueued.Value;
                mouseQueued = null;
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseDown = mouseUp = false;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only the left button (0) is seen here; Unity also reports buttons 1 and 2.
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal SceneManagement.Scene scene;
        internal bool done;
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;

        public virtual bool isDone
        {
            get { return done; }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here; Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>Public and [SerializeField] fields, nested classes and lists; a null text is written as "".</summary>
    public static class JsonUtility
    {
        class NullAsEmpty : JsonConverter<string>
        {
            public override bool HandleNull
            {
                get { return true; }
            }

            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return reader.GetString();
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value ?? "");
            }
        }

        static JsonSerializerOptions Options(bool pretty)
        {
            var o = new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = pretty,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
            o.Converters.Add(new NullAsEmpty());
            o.TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
            {
                Modifiers = { SerializedFieldsOnly }
            };
            return o;
        }

        static void SerializedFieldsOnly(System.Text.Json.Serialization.Metadata.JsonTypeInfo info)
        {
            if (info.Kind != System.Text.Json.Serialization.Metadata.JsonTypeInfoKind.Object)
                return;
            foreach (var p in info.Properties.ToList())
            {
                bool isField = p.AttributeProvider is FieldInfo;
                // Fields holding engine objects are dropped here, whereas Unity's JsonUtility
                // writes them as an instanceID entry.
                bool skip = !isField || typeof(Object).IsAssignableFrom(p.PropertyType);
                if (skip)
                    info.Properties.Remove(p);
            }
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (f.GetCustomAttribute<SerializeField>() == null)
                    continue;
                var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => f.GetValue(o);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            return JsonSerializer.Deserialize<T>(json, Options(false));
        }
    }
}

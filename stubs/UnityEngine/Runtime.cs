// Stand-in for the Unity engine (UnityEngine): Time, Debug and the log, Application, Resources, PlayerPrefs kept in
// a file, Screen, SystemInfo, Input, Physics, LayerMask, Camera, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
            // Real time advances by the same simulated step as game time here, unlike Unity, whose
            // realtimeSinceStartup follows the wall clock; there is also no timeScale.
            realtimeSinceStartup += seconds;
        }

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private class UnityLogger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new UnityLogger();

        private static void Write(LogType type, string message, string stackTrace = "")
        {
            if (!unityLogger.logEnabled)
            {
                return;
            }
            var prefix = type == LogType.Log ? "" : $"[{type}] ";
            Console.Out.WriteLine(prefix + message);
            Application.Report(message, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");

        public static void LogException(Exception exception)
        {
            var at = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message} {at}", exception.StackTrace ?? "");
        }

        /// <summary>
        /// The body is empty, so nothing is drawn; in Unity the line would appear in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Report(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _hostObjects = new Dictionary<string, Object>();
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        internal static string Folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        internal static void Put(string path, Object obj) => _hostObjects[path] = obj;

        internal static void Reset()
        {
            _hostObjects.Clear();
            _loaded.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>宿主放在这个路径的物体，否则 Resources 文件夹里的文件：ScriptableObject 读 JSON，美术占位是空白的 Sprite/Material/AudioClip</summary>
        public static Object Load(string path, Type type)
        {
            if (_hostObjects.TryGetValue(path, out var given))
            {
                return Object.IsAlive(given) && type.IsInstanceOfType(given) ? given : null;
            }
            if (_loaded.TryGetValue((path, type), out var cached))
            {
                return cached;
            }
            var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null)
            {
                return null;
            }
            Object asset = null;
            var ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                var so = ScriptableObject.CreateInstance(type);
                _loaded[(path, type)] = so;
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    Serialization.FromJson(so, doc.RootElement);
                }
                asset = so;
            }
            else if ((ext == ".png" || ext == ".jpg") && type.IsAssignableFrom(typeof(Sprite)))
            {
                asset = new Sprite();
            }
            else if (ext == ".mat" && type.IsAssignableFrom(typeof(Material)))
            {
                asset = new Material();
            }
            else if ((ext == ".wav" || ext == ".mp3" || ext == ".ogg") && type.IsAssignableFrom(typeof(AudioClip)))
            {
                asset = new AudioClip();
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                asset._isAsset = true;
                _loaded[(path, type)] = asset;
            }
            return asset;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        internal static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        internal static void Reload() => _values = null;

        /// <summary>每次写入都落盘，进度在重启后还在</summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
            // Unity neither writes to disk on every Set nor logs it; here each write is saved and
            // also logged, so it reaches logMessageReceived listeners.
            Debug.Log($"PlayerPrefs: {key} saved");
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed portrait sizes, where Unity reports the real screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "standin-device-0001";
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>没有触屏；鼠标由宿主给出</summary>
    public static class Input
    {
        internal static bool MouseDown;

        public static int touchCount => 0;
        public static Vector3 mousePosition { get; internal set; }
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        /// <summary>
        /// Only the left button is ever down here; any other button gives false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && MouseDown;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>没有物理：射线只会打中宿主指着的碰撞体</summary>
    public static class Physics
    {
        internal static Collider Pointed;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (Pointed == null || !Pointed.enabled || !Pointed.gameObject.activeInHierarchy)
            {
                return false;
            }
            hitInfo.collider = Pointed;
            // The hit point is the collider's transform position, not a surface point, and the
            // ray's direction is ignored, unlike Unity's raycast.
            hitInfo.point = Pointed.transform.position;
            hitInfo.distance = Vector3.Distance(ray.origin, hitInfo.point);
            return hitInfo.distance <= maxDistance;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] _builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the built-in layers are known; a layer named in the project's settings gives -1
        /// here, where Unity would return its index.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(_builtin, layerName) is int i && i >= 0 && layerName != "" ? i : -1;
    }

    public class Camera : Behaviour
    {
        /// <summary>世界一米对应的屏幕像素</summary>
        private const float PixelsPerUnit = 100f;

        public float fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>简单投影：相机正对的平面上，相机位置在屏幕中央</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            // fieldOfView and the camera's rotation are ignored; the mapping is a fixed 100 pixels
            // per world unit, and ScreenPointToRay always points along Vector3.forward.
            return new Vector3((position.x - c.x) * PixelsPerUnit + Screen.width / 2f, (position.y - c.y) * PixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var c = transform.position;
            var origin = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + c.x, (position.y - Screen.height / 2f) / PixelsPerUnit + c.y, c.z);
            return new Ray(origin, Vector3.forward);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Unity's RangeAttribute keeps min and max as public fields; this stub discards both.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace Unity.IO.LowLevel.Unsafe
{
    // FixedConfig.cs 引用这个命名空间，但不用其中的任何类型
    internal static class AsyncReadManager
    {
    }
}

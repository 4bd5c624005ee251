// Stand-in for the engine's device side: Application, Debug, Gizmos, Handheld, Input, Screen,
// Camera and Resources. A plain stand-in: the host sets the input, screen and folders; nothing is
// drawn, URLs and vibration are only logged.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
    }

    /// <summary>
    /// Numbered as the engine numbers them, since PlayerInfo saves the number.
    /// </summary>
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Spanish = 34,
    }

    public enum LogType
    {
        Log,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Set by the host; ObscuredPrefs saves here.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void Logged(string message)
        {
            if (logMessageReceived != null) logMessageReceived(message, string.Empty, LogType.Log);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(text);
            Application.Logged(text);
        }

        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    /// <summary>
    /// Editor drawing only: nothing is drawn here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }

    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException("No Android device here.");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new PlatformNotSupportedException("No Android device here.");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException("No Android device here.");
        }
    }

    public enum KeyCode
    {
        A,
        D,
        LeftArrow,
        RightArrow,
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
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Holds what the host feeds in: touches and held keys until changed, a mouse button press for
    /// one frame.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        public static void SetTouches(params Touch[] current)
        {
            touches.Clear();
            touches.AddRange(current);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        public static void PressMouseButton(int button)
        {
            buttonsDown.Add(button);
        }

        internal static void EndFrame()
        {
            buttonsDown.Clear();
        }

        internal static void Reset()
        {
            touches.Clear();
            keys.Clear();
            buttonsDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    /// <summary>
    /// An orthographic camera looking down the z axis; nothing is drawn.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first active camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.FindAll<Camera>(false))
                {
                    if (camera.tag == "MainCamera") return camera;
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = position - transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(
                (local.x / halfWidth + 1f) * 0.5f * Screen.width,
                (local.y / orthographicSize + 1f) * 0.5f * Screen.height,
                local.z);
        }
    }

    /// <summary>
    /// Loads from the Resources folder copied beside the program; a file there loads as an empty
    /// prefab of its name.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            if (loaded.TryGetValue(path, out found)) return found;

            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (systemTypeInstance != typeof(GameObject) || !Directory.Exists(folder) ||
                Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length == 0)
            {
                return null;
            }

            var prefab = new GameObject(Path.GetFileName(file));
            Engine.MakeAsset(prefab);
            loaded[path] = prefab;
            return prefab;
        }

        /// <summary>
        /// Inactive objects and prefabs too.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return new List<T>(Engine.FindAll<T>(true)).ToArray();
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }
}

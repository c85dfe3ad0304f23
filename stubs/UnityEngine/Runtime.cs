// Stand-in for Unity's runtime services: Time, Input, Application, Screen, Debug, layers, scene
// management, JsonUtility, and the attributes and enums the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Holds frame time, input, screen size and scene state as static values that the host sets,
    /// and routes logged errors and quit messages through UnityHost. JsonUtility maps Unity's field
    /// rules onto System.Text.Json, and LayerMask reads layer names once from a settings file next
    /// to the program.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // What the host feeds is seen for one frame, then cleared.
    public static class Input
    {
        internal static readonly HashSet<int> mouseDown = new HashSet<int>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        internal static void Clear() { mouseDown.Clear(); keysDown.Clear(); touches = new Touch[0]; }
    }

    public static class Application
    {
        public static bool isMobilePlatform { get; set; }
        /// <summary>
        /// Always true, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");

        public static void Quit()
        {
            if (UnityHost.HasQuit) return;
            foreach (var b in UnityHost.Live<MonoBehaviour>()) UnityHost.Send(b, "OnApplicationQuit");
            UnityHost.HasQuit = true;
        }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { UnityHost.Errors.Add(message?.ToString()); Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { UnityHost.LogException(exception); }
        /// <summary>
        /// Draws nothing, where Unity shows these lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    // Layer names come from the project's layer settings (ProjectSettings/TagManager.txt, "index: name"
    // lines), which ship with the game.
    public struct LayerMask
    {
        static Dictionary<int, string> layers;
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        static Dictionary<int, string> Layers()
        {
            if (layers != null) return layers;
            var file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.txt");
            layers = File.Exists(file)
                ? File.ReadAllLines(file).Where(l => l.Contains(':')).ToDictionary(l => int.Parse(l.Split(':')[0]), l => l.Substring(l.IndexOf(':') + 1).Trim())
                : new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
            return layers;
        }
        public static int NameToLayer(string layerName) { return Layers().Where(p => p.Value == layerName).Select(p => p.Key).DefaultIfEmpty(-1).First(); }
    }

    public static class JsonUtility
    {
        // Unity's rules: public and [SerializeField] fields, never properties.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } }
        };

        static void UnityFields(JsonTypeInfo info)
        {
            // Only object contracts are rewritten, so dictionaries keep System.Text.Json's
            // handling and are written as JSON objects, whereas Unity's serializer skips
            // dictionary fields.
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    var property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    property.Get = f.GetValue;
                    property.Set = f.SetValue;
                    info.Properties.Add(property);
                }
        }

        public static string ToJson(object obj, bool prettyPrint = false) { return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint }); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }

    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly UnityHost.SceneData data;
        internal Scene(UnityHost.SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public string path { get { return data?.path; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(UnityHost.activeScene); }
        // Only single loads are made by the game: activation replaces the active scene.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return UnityHost.StartLoad(sceneName); }
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) { return UnityHost.Unload(sceneName); }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string path;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty here, where Unity's Assert has methods such as IsTrue and AreEqual.
    /// </summary>
    public static class Assert { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

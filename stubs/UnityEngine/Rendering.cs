// Stand-in for Unity's rendering, audio and particle components. Nothing is drawn or played on a
// device: what is drawn or played is state that code can read (material values, blits recorded by
// Graphics, gizmo calls recorded by Gizmos, sources playing or not).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps shaders, materials and global values as entries in dictionaries and sets, so code can
    /// set and read back properties and keywords with no GPU behind them. Blits and gizmo calls are
    /// appended to public lists for inspection, and camera projection is computed from the
    /// transform and field of view alone.
    /// </summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();

        public static Shader Find(string name)
        {
            // Any name gives a shader, created on first request and reused after that, whereas
            // Unity returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out var shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
        internal static void ClearGlobals() { globals.Clear(); globalKeywords.Clear(); }

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
        static T Global<T>(string name) { return globals.TryGetValue(name, out var v) && v is T t ? t : default(T); }
        public static float GetGlobalFloat(string name) { return Global<float>(name); }
        public static Color GetGlobalColor(string name) { return Global<Color>(name); }
        public static Vector4 GetGlobalVector(string name) { return Global<Vector4>(name); }
        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        int queue = -1;
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

        /// <summary>
        /// An unset queue reads as 2000 here, while Unity reports the shader's own queue.
        /// </summary>
        public int renderQueue { get { return queue < 0 ? 2000 : queue; } set { queue = value; } }
        /// <summary>
        /// True only once a value has been set on this material, whereas Unity answers from the
        /// properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) { return properties.ContainsKey(name); }

        T Get<T>(string name) { return properties.TryGetValue(name, out var v) && v is T t ? t : default(T); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public Color GetColor(string name) { return Get<Color>(name); }
        public Vector4 GetVector(string name) { return Get<Vector4>(name); }
        public Matrix4x4 GetMatrix(string name) { return Get<Matrix4x4>(name); }
        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, Default = 7 }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public bool generateMips, useMipMap;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public bool Create() { return true; }
        public void Release() { }
    }

    public static class Graphics
    {
        // The stand-in's own: the blits of the frame being rendered, in order.
        public static readonly List<(Texture source, RenderTexture destination, Material material)> blits = new List<(Texture, RenderTexture, Material)>();
        public static void Blit(Texture source, RenderTexture dest) { blits.Add((source, dest, null)); }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { blits.Add((source, dest, mat)); }
    }

    [System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public bool orthographic;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode;

        public static Camera main { get { return UnityHost.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }
        public float aspect { get { return pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight; } }
        float PixelX { get { return targetTexture != null ? 0 : Screen.width * rect.x; } }
        float PixelY { get { return targetTexture != null ? 0 : Screen.height * rect.y; } }

        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; } }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }

        // Half extents of the view at distance 1 (perspective) or at any distance (orthographic).
        Vector2 Extent { get { float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(h * aspect, h); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = orthographic ? 1 : v.z;
            return new Vector3(PixelX + (v.x / (Extent.x * scale) + 1) * 0.5f * pixelWidth, PixelY + (v.y / (Extent.y * scale) + 1) * 0.5f * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = ((position.x - PixelX) / pixelWidth * 2 - 1) * Extent.x, y = ((position.y - PixelY) / pixelHeight * 2 - 1) * Extent.y;
            if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(x, y, nearClipPlane), transform.forward);
            var local = new Vector3(x, y, 1);
            return new Ray(transform.position + transform.rotation * (local * nearClipPlane), transform.rotation * local);
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; rect = other.rect;
            targetTexture = other.targetTexture; depthTextureMode = other.depthTextureMode;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }

        /// <summary>
        /// Renders nothing, where Unity draws the camera's view with the replacement shader.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag) { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class Gizmos
    {
        // The stand-in's own: the calls of the last gizmo pass.
        public static readonly List<(string shape, Color color, Vector3 position)> drawn = new List<(string, Color, Vector3)>();
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { drawn.Add(("Sphere", color, center)); }
        public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add(("WireSphere", color, center)); }
        public static void DrawCube(Vector3 center, Vector3 size) { drawn.Add(("Cube", color, center)); }
        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(("Line", color, from)); }
        public static void DrawRay(Vector3 from, Vector3 direction) { drawn.Add(("Ray", color, from)); }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { drawn.Add(("Mesh", color, position)); }
    }

    public abstract class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class MeshFilter : Component { public Mesh sharedMesh; public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } } }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing plays, so isPlaying stays true until Stop, where Unity clears it when a clip
        /// that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    // Plays from the start, as with playOnAwake.
    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        /// <summary>
        /// There is no paused state, so isStopped is always the opposite of isPlaying, while in
        /// Unity a paused system is neither playing nor stopped.
        /// </summary>
        public bool isStopped { get { return !isPlaying; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour { public int sortingOrder; }

    public class CanvasRenderer : Component
    {
        [SerializeField] float alpha = 1;
        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() { return alpha; }
    }
}

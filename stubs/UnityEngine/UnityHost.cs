// Stand-in for the Unity engine's player loop. UnityHost is the stand-in's own: it holds the static
// world and makes the calls Unity makes itself (build a scene or a prefab, run a frame, feed input,
// run the editor's gizmo pass), so the example and the tests can play Unity's part. Messages go out
// in Unity's documented order: Awake and OnEnable as objects become active (a scene's all before any
// Start), Start before an object's first Update, then each frame trigger messages, Update,
// coroutines, agents and animators, LateUpdate, rendering, end-of-frame coroutines and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal class SceneData { public string path, name; }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static SceneData activeScene, dontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        internal static int stepStamp;
        static int building, prefabBuilding;

        // Exceptions thrown by game code and errors logged: Unity logs them and goes on.
        public static readonly List<string> Errors = new List<string>();
        public static bool HasQuit { get; internal set; }

        static UnityHost() { Reset(); }

        // Empties the world and resets the engine's static state.
        public static void Reset()
        {
            // Objects go through Kill without Sleep, so live behaviours get OnDestroy but no
            // OnDisable. When Unity tears a scene down, it sends OnDisable before OnDestroy.
            foreach (var go in objects.ToList()) Kill(go);
            objects.Clear(); pendingDestroy.Clear(); sceneBuilders.Clear(); loads.Clear(); touching.Clear(); Errors.Clear();
            activeScene = new SceneData { name = "Untitled", path = "Untitled" };
            building = prefabBuilding = 0;
            HasQuit = false;
            Time.time = Time.deltaTime = 0; Time.frameCount = 0;
            Input.Clear();
            Shader.ClearGlobals();
            AudioListener.volume = 1;
            RenderSettings.skybox = null;
            Application.isMobilePlatform = false;
            Screen.width = 1280; Screen.height = 720;
            Gizmos.drawn.Clear(); Graphics.blits.Clear();
        }

        // Builds scene content: objects made inside get no messages until the build ends, as a scene
        // file's objects have their fields set before they wake.
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) Wake(go);
        }

        // Builds a prefab: it stays outside every scene, gets no messages and is not found by Find*.
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabBuilding++;
            try { return build(); }
            finally { prefabBuilding--; }
        }

        public static void RegisterScene(string path, Action build) { sceneBuilders[path] = build; }
        public static void LoadFirstScene(string path) { ActivateScene(path); }

        public static void Click(Vector3 screenPoint) { Input.mousePosition = screenPoint; Input.mouseDown.Add(0); }
        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
        public static void Touch(params Touch[] touches) { Input.touches = touches; }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f && !HasQuit; t += deltaTime) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (HasQuit) return;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            ProcessLoads();
            foreach (var b in Behaviours()) if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            UpdateTriggers();
            // No FixedUpdate is ever sent and there is no physics step. Unity calls FixedUpdate on
            // its own fixed timestep, apart from the frame rate.
            foreach (var b in Behaviours()) if (b.live && b.started) Send(b, "Update");
            RunCoroutines(false);
            foreach (var c in Live<Component>()) if (c is IEngineTick tick) tick.Tick(deltaTime);
            foreach (var b in Behaviours()) if (b.live && b.started) Send(b, "LateUpdate");
            Render();
            RunCoroutines(true);
            foreach (var entry in pendingDestroy.Where(e => e.Value <= Time.time + 1e-5f).ToList())
            {
                pendingDestroy.Remove(entry);
                DestroyNow(entry.Key);
            }
            Input.Clear();
        }

        // The editor's gizmo pass.
        public static void DrawGizmos()
        {
            Gizmos.drawn.Clear();
            foreach (var b in Live<MonoBehaviour>()) { Send(b, "OnDrawGizmos"); Send(b, "OnDrawGizmosSelected"); }
        }

        internal interface IEngineTick { void Tick(float deltaTime); }

        static void RunCoroutines(bool endOfFrame)
        {
            int phaseStamp = stepStamp;
            foreach (var b in Behaviours())
                foreach (var co in b.coroutines.ToList())
                    if (b && b.gameObject.activeInHierarchy && co.Ready(endOfFrame, phaseStamp)) co.Step();
        }

        static void Render()
        {
            Graphics.blits.Clear();
            foreach (var camera in Live<Camera>().Where(c => c.enabled).ToList())
            {
                var effects = camera.GetComponents<MonoBehaviour>().Where(b => b.live && FindMethod(b.GetType(), "OnRenderImage", 2) != null).ToList();
                RenderTexture source = new RenderTexture(camera.pixelWidth, camera.pixelHeight, 24);
                for (int i = 0; i < effects.Count; i++)
                {
                    var destination = i == effects.Count - 1 && camera.targetTexture != null ? camera.targetTexture : new RenderTexture(source.width, source.height, 0);
                    Send(effects[i], "OnRenderImage", source, destination);
                    source = destination;
                }
            }
        }

        /// <summary>
        /// Overlap is tested on each collider's axis-aligned bounds, once per frame, and the layer
        /// collision matrix is not consulted. Only enter and exit reach the scripts: OnTriggerStay
        /// and collision messages are never sent. Unity tests the colliders' real shapes in its
        /// fixed physics step, skips layer pairs that the matrix excludes, and sends OnTriggerStay
        /// for each pair still touching.
        /// </summary>
        static void UpdateTriggers()
        {
            var colliders = Live<Collider>().Where(c => c.enabled).ToList();
            var bounds = colliders.Select(c => c.bounds).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody || b.attachedRigidbody)
                        && a.gameObject != b.gameObject && bounds[i].Intersects(bounds[j])) now.Add((a, b));
                }
            var before = touching;
            touching = now;
            foreach (var pair in now.Where(p => !before.Contains(p))) TriggerMessage("OnTriggerEnter", pair);
            foreach (var pair in before.Where(p => !now.Contains(p)))
                if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled) TriggerMessage("OnTriggerExit", pair);
        }

        static void TriggerMessage(string message, (Collider a, Collider b) pair)
        {
            foreach (var b in pair.a.GetComponents<MonoBehaviour>()) Send(b, message, pair.b);
            foreach (var b in pair.b.GetComponents<MonoBehaviour>()) Send(b, message, pair.a);
        }

        // Scenes

        internal static AsyncOperation StartLoad(string path)
        {
            if (!sceneBuilders.ContainsKey(path)) { Debug.LogError("Scene '" + path + "' couldn't be loaded: it is not registered."); return null; }
            var load = new AsyncOperation { path = path };
            loads.Add(load);
            return load;
        }

        static void ProcessLoads()
        {
            foreach (var load in loads.ToList())
            {
                if (load.progress < 0.9f) { load.progress = 0.9f; continue; }
                if (!load.allowSceneActivation) continue;
                loads.Remove(load);
                ActivateScene(load.path);
                load.progress = 1;
                load.isDone = true;
            }
        }

        static void ActivateScene(string path)
        {
            foreach (var go in objects.Where(g => g.transform.root.gameObject.sceneData == activeScene).ToList()) DestroyNow(go);
            activeScene = new SceneData { path = path, name = path.Substring(path.LastIndexOf('/') + 1) };
            Build(sceneBuilders[path]);
        }

        internal static bool Unload(string name)
        {
            var gone = objects.Where(g => g.transform.root.gameObject.sceneData.name == name).ToList();
            foreach (var go in gone) DestroyNow(go);
            return gone.Count > 0;
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            foreach (Transform child in go.transform) SetScene(child.gameObject, scene);
        }

        // Objects and messages

        internal static void Register(GameObject go)
        {
            if (prefabBuilding > 0) { go.isPrefab = true; return; }
            go.sceneData = activeScene;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.isDestroyed && g.activeInHierarchy).ToList(); }
        internal static IEnumerable<T> Live<T>() { return LiveObjects().SelectMany(g => g.components.OfType<T>().Where(c => (c as Object))).ToList(); }
        static IEnumerable<MonoBehaviour> Behaviours() { return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            return type == typeof(GameObject) ? LiveObjects().Cast<Object>() : LiveObjects().SelectMany(g => g.components.Where(c => c && type.IsInstanceOfType(c)));
        }

        static bool CanWake(GameObject go) { return !go.isPrefab && building == 0 && go.activeInHierarchy; }

        internal static void Wake(GameObject go)
        {
            if (!CanWake(go)) return;
            foreach (var c in go.components.ToList()) WakeComponent(c);
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        internal static void WakeComponent(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || !b || !CanWake(c.gameObject)) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b && b.enabled && !b.live && b.gameObject.activeInHierarchy) { b.live = true; Send(b, "OnEnable"); }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                b.StopAllCoroutines();
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
            }
            foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var b = behaviour as MonoBehaviour;
            if (b == null || !b.awoken || !CanWake(b.gameObject)) { (behaviour as NavMeshAgent)?.ResetPath(); return; }
            if (b.enabled && !b.live) { b.live = true; Send(b, "OnEnable"); }
            else if (!b.enabled && b.live) { b.live = false; Send(b, "OnDisable"); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                Kill(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) { b.StopAllCoroutines(); if (b.live) { b.live = false; Send(b, "OnDisable"); } if (b.awoken) Send(b, "OnDestroy"); }
                c.gameObject.components.Remove(c);
                c.isDestroyed = true;
            }
            else obj.isDestroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform) Kill(child.gameObject);
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) if (b.awoken && !b.isDestroyed) Send(b, "OnDestroy");
            foreach (var c in go.components) c.isDestroyed = true;
            go.isDestroyed = true;
            objects.Remove(go);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == args) ?? candidates.FirstOrDefault(m => m.GetParameters().Length <= 1);
            }
            return methods[key] = found;
        }

        // Calls a message by name on one behaviour, private and inherited methods included; a method
        // that takes fewer parameters than given gets the first ones. Returns whether there was one.
        internal static bool Send(MonoBehaviour target, string name, params object[] args)
        {
            var method = FindMethod(target.GetType(), name, args.Length);
            if (method == null) return false;
            var parameters = method.GetParameters();
            var call = new object[parameters.Length];
            for (int i = 0; i < call.Length; i++)
                call[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
            try { method.Invoke(target, call); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return value is IConvertible ? System.Convert.ChangeType(value, type) : value;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        // Instantiate: a live copy with the fields that Unity serialises.

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Mesh mesh) return mesh.Copy();
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            }
            finally { building--; }
            Wake(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            if (parent != null) copy.transform.SetParentRaw(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static readonly object Skip = new object();

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true))) continue;
                    var value = CopyValue(field.GetValue(source), map);
                    if (value != Skip) field.SetValue(target, value);
                }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is AnimationCurve curve) return new AnimationCurve(curve.keys);
            if (value is UnityEventBase unityEvent) return unityEvent.Copy(map);
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in (System.Collections.IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (!type.IsSerializable || value is Delegate || value is System.Collections.IDictionary) return Skip;
            var instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, type, map);
            return instance;
        }
    }
}

// Stand-in for Unity's physics queries, nav mesh agent and animator: box colliders hit by rays in
// their own space, triggers by overlapping bounds (UnityHost sends the messages), an agent that walks
// straight to its destination on the horizontal plane, and an animator as a plain state machine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray queries by testing the ray against each live, enabled collider whose layer is in
    /// the mask and keeping the nearest hit. Box colliders are tested in their own local space. The
    /// query enum decides whether trigger colliders take part, and UseGlobal defers to
    /// Physics.queriesHitTriggers. The agent and the animator change only when the host calls their
    /// Tick with the frame's delta time.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>
        /// Only BoxCollider overrides these two members. In this stub any other collider is never
        /// hit by a ray and reports zero-size bounds at its position, whereas Unity hits sphere,
        /// capsule and mesh colliders by their shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
                return b;
            }
        }

        internal override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default(RaycastHit);
            var toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > near) { near = Mathf.Min(t1, t2); axis = i; }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (near > far || near < 0) return false;
            hit.point = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * near);
            hit.distance = Vector3.Distance(ray.origin, hit.point);
            if (hit.distance > maxDistance) return false;
            var normal = Vector3.zero;
            normal[axis] = d[axis] > 0 ? -1 : 1;
            hit.normal = (transform.rotation * normal).normalized;
            hit.collider = this;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, query);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = query == QueryTriggerInteraction.Collide || query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            var hits = new List<RaycastHit>();
            foreach (var c in UnityHost.Live<Collider>())
                if (c.enabled && (triggers || !c.isTrigger) && (layerMask & 1 << c.gameObject.layer) != 0 && c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            return hits.ToArray();
        }
    }

    public class NavMeshAgent : Behaviour, UnityHost.IEngineTick
    {
        public float speed = 3.5f;
        public float radius = 0.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        Vector3? target;

        public Vector3 velocity { get; private set; }
        public Vector3 destination { get { return target ?? transform.position; } set { SetDestination(value); } }
        public float remainingDistance { get { return target.HasValue ? Flat(target.Value - transform.position).magnitude : 0; } }

        public bool SetDestination(Vector3 point)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent."); return false; }
            target = point;
            return true;
        }
        public void ResetPath() { target = null; velocity = Vector3.zero; }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

        void UnityHost.IEngineTick.Tick(float deltaTime)
        {
            // Moves in a straight line at full speed from the first tick and snaps its rotation.
            // It has no path around obstacles, no acceleration and no turning speed, all of which
            // Unity's agent has.
            if (!enabled || !target.HasValue) { velocity = Vector3.zero; return; }
            var way = Flat(target.Value - transform.position);
            if (way.magnitude <= Mathf.Max(speed * deltaTime, stoppingDistance, 1e-4f))
            {
                transform.position += way.magnitude > stoppingDistance ? way : Vector3.zero;
                ResetPath();
                return;
            }
            velocity = way.normalized * speed;
            transform.position += velocity * deltaTime;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(way);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return stateName == name; }
    }

    // A plain state machine: each state is entered by setting its bool to true. The state of the
    // bool set true most recently is the target; a state with a length plays through once before it
    // can be left, a state of length 0 (a pose or a loop) is left at once.
    public class Animator : Behaviour, UnityHost.IEngineTick
    {
        [System.Serializable]
        public class State { public string name, parameter; public float length; }

        public List<State> states = new List<State>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> setTrueAt = new Dictionary<string, int>();
        int sets;
        State current;
        float normalizedTime;

        // The stand-in's own: gives the animator a state, as its controller asset would.
        public void AddState(string name, string parameter, float length) { states.Add(new State { name = name, parameter = parameter, length = length }); }

        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name)) setTrueAt[name] = ++sets;
            bools[name] = value;
        }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }

        /// <summary>
        /// The layer index is ignored, since this animator has one state machine where Unity keeps
        /// one per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = Current()?.name, normalizedTime = normalizedTime };
        }

        State Current() { return current ?? states.FirstOrDefault(); }

        void UnityHost.IEngineTick.Tick(float deltaTime)
        {
            if (!enabled || states.Count == 0) return;
            current = Current();
            var next = states.Where(s => GetBool(s.parameter)).OrderByDescending(s => setTrueAt[s.parameter]).FirstOrDefault();
            if (next != null && next != current && (current.length <= 0 || normalizedTime > 1)) { current = next; normalizedTime = 0; }
            if (current.length > 0) normalizedTime += deltaTime / current.length;
        }
    }
}

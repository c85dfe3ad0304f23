/*
 * Scales this object's transform to Range and keeps one PointLightData snapshot of its
 * world-to-local matrix, colour, ring distances, intensities and smoothness. Awake builds the
 * snapshot once. When isRealTime is set, Update rescales and refreshes the same snapshot in place
 * every frame.
 */
using UnityEngine;

namespace SixColorLighting
{
    [ExecuteInEditMode]
    public class PointLight : MonoBehaviour
    {
        /// <summary>
        /// Holds the values a shader needs for one light. Setup overwrites every field, so one
        /// instance can be reused instead of being reallocated.
        /// </summary>
        public class PointLightData
        {
            public Matrix4x4 WorldToModelSpace;

            public Color LightColor;
            public Vector4 LightDistances;
            public Vector4 LightIntensities;

            public float Smoothness;

            public PointLightData(Matrix4x4 worldToModelSpace, Color lightColor, Vector4 lightDistances, Vector4 lightIntensities, float smoothness)
            {
                Setup(worldToModelSpace, lightColor, lightDistances, lightIntensities, smoothness);
            }

            public void Setup(Matrix4x4 worldToModelSpace, Color lightColor, Vector4 lightDistances, Vector4 lightIntensities, float smoothness)
            {
                WorldToModelSpace = worldToModelSpace;

                LightDistances = lightDistances;
                LightIntensities = lightIntensities;
                LightColor = lightColor;

                Smoothness = smoothness;
            }
        }

        [Range(0f, 1f)] public float Smoothness;
        public float Range;

        public Color         LightColor        = Color.white;

        [Tooltip("Every component is a circle of light, starting with X to Z. Example (0.5, 0.7, 1, 0).")]
        public Vector4       LightDistances    = Vector4.zero;

        [Tooltip("Color intensitie of ecery fallof. Example (1, 0.5, 0.25, 0).")]
        public Vector4       LightIntensities  = Vector4.zero;

        public bool isRealTime;

        public PointLightData data;

        /// <summary>
        /// Range is applied first so that the captured matrix already includes the scale. For an
        /// unparented light with Range 4, a point 2 units away maps to local distance 0.5.
        /// </summary>
        void Awake()
        {
            ApplyRange();
            InitPointLight();
        }

        //Initializes PointLightData
        public void InitPointLight()
        {
            // Only the first call allocates, so later calls keep the existing snapshot rather than
            // re-reading the fields.
            if(data == null)
                data = new PointLightData(transform.worldToLocalMatrix, LightColor, LightDistances, LightIntensities, Smoothness);
        }

        void ApplyRange()
        {
            transform.localScale = this.Range * Vector3.one;
        }

        void Update()
        {
            // When isRealTime is off, changes made after Awake are not copied into data.
            if(isRealTime) { 
                ApplyRange();
                data.Setup(transform.worldToLocalMatrix, LightColor, LightDistances, LightIntensities, Smoothness);
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            float lightSphereRadius = 0.25f;
            Gizmos.DrawSphere(transform.position, lightSphereRadius);
        }
    }
}

/*
 * Keeps one SpotLightData snapshot of this object's world-to-local matrix, its forward direction
 * in that local space, the cone's base radius and height, colour, ring distances, intensities and
 * smoothness. Awake builds the snapshot. When isRealTime is set, Update refreshes the same
 * snapshot in place every frame.
 */
using UnityEngine;

namespace SixColorLighting
{
    [ExecuteInEditMode]
    public class SpotLight : MonoBehaviour
    {
        /// <summary>
        /// Holds the values a shader needs for the spot light. Setup overwrites every field, so one
        /// instance can be reused instead of being reallocated.
        /// </summary>
        public class SpotLightData
        {
            public Matrix4x4 WorldToModelSpace;
            public Vector4 ModelSpaceForward;

            public float BaseRadius;
            public float Height;

            public Vector4 LightDistances;
            public Vector4 LightIntensities;
            public Color LightColor;

            public float Smoothness;

            public SpotLightData(Matrix4x4 worldToModelSpace, Vector4 modelSpaceForward, float baseRadius, float height, Vector4 lightDistances, Vector4 lightIntensities, Color lightColor, float smoothness)
            {
                Setup(worldToModelSpace, modelSpaceForward, baseRadius, height, lightDistances, lightIntensities, lightColor, smoothness);
            }

            public void Setup(Matrix4x4 worldToModelSpace, Vector4 modelSpaceForward, float baseRadius, float height, Vector4 lightDistances, Vector4 lightIntensities, Color lightColor, float smoothness)
            {
                WorldToModelSpace = worldToModelSpace;
                ModelSpaceForward = modelSpaceForward;

                BaseRadius = baseRadius;
                Height = height;

                LightDistances = lightDistances;
                LightIntensities = lightIntensities;
                LightColor = lightColor;

                Smoothness = smoothness;
            }
        }

        [Range(0f, 1f)] public float Smoothness;
        public float BaseRadius;
        public float Height;

        public Color         LightColor        = Color.white;

        [Tooltip("Every component is a circle of light, starting with X to Z. Example (0.5, 0.7, 1, 0).")]
        public Vector4       LightDistances    = Vector4.zero;

        [Tooltip("Color intensity of every falloff. Example (1, 0.5, 0.25, 0).")]
        public Vector4       LightIntensities  = Vector4.zero;

        public bool isRealTime;

        public SpotLightData data;

        void Awake()
        {
            data = new SpotLightData(transform.worldToLocalMatrix, GetModelSpaceForward(), BaseRadius, Height, LightDistances, LightIntensities, LightColor, Smoothness);
        }

        void Update()
        {
            // When isRealTime is off, changes made after Awake are not copied into data.
            if (isRealTime)
            {
                data.Setup(transform.worldToLocalMatrix, GetModelSpaceForward(), BaseRadius, Height, LightDistances, LightIntensities, LightColor, Smoothness);
            }
        }

        /// <summary>
        /// The world forward direction carried into the light's model space; as a direction its w
        /// is 0.
        /// </summary>
        Vector4 GetModelSpaceForward()
        {
            return transform.worldToLocalMatrix.MultiplyVector(transform.forward);
        }
    }
}

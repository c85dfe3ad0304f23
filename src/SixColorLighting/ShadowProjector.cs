/*
 * Renders its camera's view into a shadow texture and keeps one ShadowData snapshot for the
 * shaders: the matrix mapping world space to shadow texture coordinates, the world-to-camera
 * matrix, the camera's clip planes, size and aspect, blur, shadow colour and the texture. Awake
 * makes the texture; the snapshot is refreshed every frame.
 */
using UnityEngine;

namespace SixColorLighting
{
    [RequireComponent(typeof(Camera))]
    public class ShadowProjector : MonoBehaviour
    {
        /// <summary>
        /// Holds the values a shader needs to project the shadow texture.
        /// </summary>
        public class ShadowData
        {
            public Matrix4x4 MappingMatrix;
            public Matrix4x4 WorldToCameraMatrix;
            public Vector4 CameraSettings;
            public float Blur;
            public Color Color;
            public Texture ShadowTexture;
        }

        public float blur;
        public Color shadowColor = Color.black;
        public int textureSize = 512;

        public ShadowData data;

        private Camera shadowCamera;
        private RenderTexture shadowTexture;
        private Matrix4x4 clipToTextureSpace;

        void Awake()
        {
            shadowCamera = GetComponent<Camera>();
            shadowTexture = new RenderTexture(textureSize, textureSize, 16);
            shadowCamera.targetTexture = shadowTexture;
            // Maps clip space coordinates from [-1, 1] to texture coordinates in [0, 1].
            clipToTextureSpace = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0.5f), Quaternion.identity, new Vector3(0.5f, 0.5f, 0.5f));
            data = new ShadowData();
            UpdateShadowData();
        }

        void Update()
        {
            UpdateShadowData();
        }

        private void UpdateShadowData()
        {
            data.WorldToCameraMatrix = shadowCamera.worldToCameraMatrix;
            data.MappingMatrix = clipToTextureSpace * shadowCamera.projectionMatrix * shadowCamera.worldToCameraMatrix;
            data.CameraSettings = new Vector4(shadowCamera.nearClipPlane, shadowCamera.farClipPlane, shadowCamera.orthographicSize, shadowCamera.aspect);
            data.Blur = blur;
            data.Color = shadowColor;
            data.ShadowTexture = shadowTexture;
        }
    }
}

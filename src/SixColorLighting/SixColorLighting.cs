/*
 * Drives a lighting material from component settings. Start finds the material on the object's
 * Renderer. Setup then wraps the material in a property editor and sets the shader keywords. After
 * that, either Update rewrites every lighting property each frame, or, in static mode, Setup
 * writes them once. Each feature has a use flag that switches its shader keyword, and the lights,
 * shadow projector and directional light contribute data only when assigned. The spot light and
 * the first point light share cached colour, intensity and smoothness values so either can take on
 * the other's last values, and because of ExecuteInEditMode the same path also runs in the editor.
 */
using UnityEngine;

namespace SixColorLighting
{
    // This shader allows you to light objects with 6 colors.
    // This is possible, through linear interpolation of colors, given a direction.
    [ExecuteInEditMode]
    public class SixColorLighting : MonoBehaviour
    {
        /// <summary>
        /// Shader property and keyword names; each string has to match the name declared in the
        /// shader for its write to reach the right property.
        /// </summary>
        private static class PropertyName
        {
            public const string lightNegativeXProperty = "_LightNegativeX";
            public const string lightPositiveXProperty = "_LightPositiveX";
            public const string lightNegativeZProperty = "_LightNegativeZ";
            public const string lightPositiveZProperty = "_LightPositiveZ";
            public const string lightNegativeYProperty = "_LightNegativeY";
            public const string lightPositiveYProperty = "_LightPositiveY";

            public const string ambientLightProperty = "_Ambient_Light";

            public const string directionalLightProperty = "_DirectionalLightColor";
            public const string directionalLightForwardProperty = "_DirectionalLightForward";

            public const string spotLightWorldToModelProperty = "_SpotLightMatrixC0";
            public const string spotLightForwardProperty = "_SpotLightObjectSpaceForward";
            public const string spotLightColorProperty = "_SpotLightColor";
            public const string spotLightBaseRadiusProperty = "_SpotLightBaseRadius";
            public const string spotLightHeightProperty = "_SpotLightHeight";
            public const string spotLightDistancesProperty = "_SpotLightDistances";
            public const string spotLightIntensitiesProperty = "_SpotLightIntensities";
            public const string spotLightSmoothnessProperty = "_SpotLightSmoothness";

            /// <summary>
            /// Two point light matrices exist, but the colour, distances, intensities and
            /// smoothness below are a single shared set, all taken from point light 0.
            /// </summary>
            public const string pointLight0WorldToModelProperty = "_PointLightMatrixC0";
            public const string pointLight1WorldToModelProperty = "_PointLightMatrixC1";
            public const string pointLightColorProperty = "_PointLightColor";
            public const string pointLightDistancesProperty = "_PointLightDistances";
            public const string pointLightIntensitiesProperty = "_PointLightIntensities";
            public const string pointLightSmoothnessProperty = "_PointLightSmoothness";

            public const string gradientGoalColorProperty = "_GradienColorGoal";
            public const string gradientPositionLowProperty = "_yGradientPosLow";
            public const string gradientPositionHightProperty = "_yGradientPosHigh";
            public const string gradientPowerProperty = "_yGradientPower";

            public const string lightmapProperty = "_CustomLightmap";
            public const string lightmapUVChannelProperty = "_UVChannel";
            public const string lightmapShadowTintProperty = "_ShadowTint";
            public const string lightmapShadowBoostProperty = "_ShadowBoost";

            public const string shadowMapMatrixProperty = "_ShadowMapMat";
            public const string shadowModelToViewProperty = "_ShadowMapMV";
            public const string shadowColorProperty = "_ShadowColor";
            public const string shadowBlurProperty = "_ShadowBlur";
            public const string shadowCameraSettingsProperty = "_ShadowCameraSettings";
            public const string shadowTextureProperty = "_ShadowMapTexture";

            /** Shader keywords */
            public const string VERTEX_COLORS_KEYWORD = "SC_VERTEX_COLOR";
            /// <summary>
            /// These two keywords form a pair, and InitKeywordWithTwoSates and UpdateSixColorLights
            /// always enable exactly one of them.
            /// </summary>
            public const string SYMETRIC_COLORS_ON_KEYWORD = "SC_SYMETRIC_COLORS_ON";
            public const string SYMETRIC_COLORS_OFF_KEYWORD = "SC_SYMETRIC_COLORS_OFF";
            public const string AMBIENT_LIGHT_KEYWORD = "SC_AMBIENT_LIGHT";
            public const string DIRECT_LIGHT_KEYWORD = "SC_DIRECTIONAL_LIGHT";
            public const string SPOT_LIGHT_KEYWORD = "SC_SPOT_LIGHT";
            public const string POINT_LIGHT_KEYWORD = "SC_POINT_LIGHT";
            public const string FOG_KEYWORD = "SC_GRADIENT";
            /// <summary>
            /// The custom and Unity lightmapping keywords are switched together so that at most one
            /// is on, and custom wins when both flags are set.
            /// </summary>
            public const string CUSTOM_LIGHTMAPPING_KEYWORD = "SC_LIGHTMAPPING";
            public const string UNITY_LIGHTMAPPING_KEYWORD = "SC_UNITY_LIGHTMAPPING";
            public const string SHADOW_KEYWORD = "SC_RECEIVESHADOWS";
        };

        /// <summary>
        /// Created in Setup from myMaterial, and every keyword and property write goes through it,
        /// so Setup has to run before any of the update methods.
        /// </summary>
        PropertyEditor propertyEditor;

        /// <summary>
        /// Filled from the Renderer's shared material in InitMaterial, or left as assigned when the
        /// object has no Renderer; ChangeMaterial replaces it.
        /// </summary>
        public Material myMaterial;

        // Static Lighting variables
		public bool isStaticLighting = false;

        // Light variables

        public bool useVertexColors = true;

        /// <summary>
        /// When true, the symmetric colours keyword is on and only the three positive-axis colours
        /// are written; the negative-axis colours are written only when this is false.
        /// </summary>
        public bool useThreeLights = true;
        public Color lightNegativeXPropertyValue = Color.grey;
        public Color lightPositiveXPropertyValue = Color.grey;

        public Color lightNegativeZPropertyValue = Color.grey;
        public Color lightPositiveZPropertyValue = Color.grey;

        public Color lightNegativeYPropertyValue = Color.grey;
        public Color lightPositiveYPropertyValue = Color.grey;

        public bool useAmbientLight = true;
        public Color ambientLight = Color.grey;

        public bool useDirectionalLight = true;
        public bool useGlobalDirectionalLight = false;
        public DirectionalLight directionalLight;

        public bool useSpotLight = true;
        public SpotLight spotLight;
        /// <summary>
        /// When true, point light 0 takes the spot light's cached colour, intensities and
        /// smoothness instead of its own; reset to false whenever the spot light is disabled or
        /// unassigned.
        /// </summary>
        public bool overrideSpotLight = false;
        /// <summary>
        /// Cached from the spot light each time it updates without override, so point light 0 can
        /// reuse these values while overrideSpotLight is set.
        /// </summary>
        private Color lastSpotLightColor = Color.white;
        public Vector4 lastSpotLightIntensities = Vector4.one;
        private float lastSpotLightSmoothness = 0;

        public bool usePointLight = true;
        public PointLight pointLight0;
        public PointLight pointLight1;
        /// <summary>
        /// When true, the spot light takes point light 0's cached colour, intensities and
        /// smoothness instead of its own; reset to false whenever point light 0 is disabled or
        /// unassigned.
        /// </summary>
        public bool overridePointLight = false;
        /// <summary>
        /// Cached from point light 0 each time it updates without override, so the spot light can
        /// reuse these values while overridePointLight is set.
        /// </summary>
        private Color lastPointLightColor = Color.white;
        public Vector4 lastPointLightIntensities = Vector4.one;
        private float lastPointLightSmoothness = 0;

        // Fog
        public bool useFog = true;
        /// <summary>
        /// Fog colour, height range and power are all written unchanged on each update while useFog
        /// is on.
        /// </summary>
        public Color gradientGoalColor = Color.grey;
        public float gradientPositionLow = 0;
        public float gradientPositionHight;
        [Range(-1, 1)]
        public float gradientPower;

        // Lightmapping
        public bool useCustomLightmapping = true;
        /// <summary>
        /// Written as the shadow tint in custom lightmapping mode only.
        /// </summary>
        public Color lightmapShadowColor = Color.grey;

        // Unity Lightmapping
        public bool useUnityLightmapping = false;
        /// <summary>
        /// Used by both lightmapping modes and sent to the shader through SetFloat.
        /// </summary>
        public int selectedLightmapUVChannel = 0;
        /// <summary>
        /// Written only in custom lightmapping mode, along with the shadow tint and boost.
        /// </summary>
        public Texture lightmap;
        [Range(0, 1)]
        public float lightmapShadowBoost;

        // Shadows.
        public bool useShadows = true;
        /// <summary>
        /// Supplies the shadow matrices, settings and texture; while it is unassigned, each update
        /// turns the shadow keyword off.
        /// </summary>
        public ShadowProjector shadowProjector;

        /// <summary>
        /// InitMaterial must run first so that Setup sees the material; Setup returns early if none
        /// was found.
        /// </summary>
        void Start()
        {
            InitMaterial();
            Setup();
        }

        private void InitMaterial()
        {
            // Without a Renderer, a material assigned in the inspector is kept and used as is, and
            // the error is logged only when there is none.
            Renderer renderer = GetComponent<Renderer>();
            if (renderer == null)
            {
                if (myMaterial == null)
                    Debug.LogError(transform.name + " doesn't have any material assign to it.");

                return;
            }

            // sharedMaterial is used, so no per-renderer copy is made and every object using this
            // material sees the same lighting values.
            myMaterial = renderer.sharedMaterial;

            if (myMaterial == null)
            {
                Debug.LogError(transform.name + " doesn't have any material assign to it.");
                return;
            }

            // The check uses Contains rather than equality, so any shader whose name includes this
            // path passes; a mismatch is only logged, and the material is still used.
            if (!myMaterial.shader.name.Contains("Custom/SixColorLighting/SixColorLighting"))
            {
                Debug.LogError("Please, use a material with the shader \"Custom/SixColorLighting/SixColorLighting\" on object " + transform.name);
            }
        }


        /// <summary>
        /// Rebuilds the property editor and pushes the keywords. In static mode it also writes all
        /// lighting properties once, since Update skips them, so call it again after changing
        /// settings in static mode.
        /// </summary>
        public void Setup()
        {
            if (myMaterial == null)
                return;

            // A new editor is made on each call, so a material swapped in by ChangeMaterial is the
            // one written to.
            propertyEditor = new MaterialPropertyEditor(myMaterial);

            UpdateKeywords();

            if (isStaticLighting)
            {
                UpdateLightingProperties();
            }
        }

        /// <summary>
        /// Takes effect on the next Update, which resumes writing every property each frame.
        /// </summary>
        public void EnableDynamicLighting()
        {
            isStaticLighting = false;
        }

        /// <summary>
        /// Only stops the per-frame writes; the values already on the material stay until Setup
        /// runs, which writes them once.
        /// </summary>
        public void EnableStaticLighting()
        {
            isStaticLighting = true;
        }

        /// <summary>
        /// Sets keyword state from the flags alone, without checking whether lights or the
        /// projector are assigned; the first property update then turns off keywords whose
        /// reference is missing.
        /// </summary>
        private void UpdateKeywords()
        {
            InitKeyword(useVertexColors, PropertyName.VERTEX_COLORS_KEYWORD);
            InitKeywordWithTwoSates(useThreeLights, PropertyName.SYMETRIC_COLORS_ON_KEYWORD, PropertyName.SYMETRIC_COLORS_OFF_KEYWORD);

            InitKeyword(useFog, PropertyName.FOG_KEYWORD);

            InitKeyword(useAmbientLight, PropertyName.AMBIENT_LIGHT_KEYWORD);
            InitKeyword(useDirectionalLight, PropertyName.DIRECT_LIGHT_KEYWORD);
            InitKeyword(useGlobalDirectionalLight, PropertyName.DIRECT_LIGHT_KEYWORD);

            InitKeyword(useSpotLight, PropertyName.SPOT_LIGHT_KEYWORD);
            InitKeyword(usePointLight, PropertyName.POINT_LIGHT_KEYWORD);

            // Custom lightmapping takes precedence, so with both flags true only the custom
            // keyword is on.
            if (useCustomLightmapping)
            {
                propertyEditor.EnableKeyword(PropertyName.CUSTOM_LIGHTMAPPING_KEYWORD);
                propertyEditor.DisableKeyword(PropertyName.UNITY_LIGHTMAPPING_KEYWORD);
            }
            else if (useUnityLightmapping)
            {
                propertyEditor.DisableKeyword(PropertyName.CUSTOM_LIGHTMAPPING_KEYWORD);
                propertyEditor.EnableKeyword(PropertyName.UNITY_LIGHTMAPPING_KEYWORD);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.CUSTOM_LIGHTMAPPING_KEYWORD);
                propertyEditor.DisableKeyword(PropertyName.UNITY_LIGHTMAPPING_KEYWORD);
            }

            InitKeyword(useShadows, PropertyName.SHADOW_KEYWORD);
        }

        private void InitKeyword(bool property, string keyword)
        {
            if (property)
            {
                propertyEditor.EnableKeyword(keyword);
            }
            else
            {
                propertyEditor.DisableKeyword(keyword);
            }
        }

        /// <summary>
        /// Enables one keyword of the pair and disables the other, so the shader never sees both or
        /// neither.
        /// </summary>
        private void InitKeywordWithTwoSates(bool property, string keywordOn, string keywordOff)
        {
            if (property)
            {
                propertyEditor.EnableKeyword(keywordOn);
                propertyEditor.DisableKeyword(keywordOff);
            }
            else
            {
                propertyEditor.EnableKeyword(keywordOff);
                propertyEditor.DisableKeyword(keywordOn);
            }
        }

        /// <summary>
        /// Returns without effect for null or for the current material, so Setup reruns only on a
        /// real change.
        /// </summary>
        public void ChangeMaterial(Material material)
        {
            if (!IsNewMaterial(material))
                return;

            myMaterial = material;
            Setup();
        }

        /// <summary>
        /// Returns true only for a non-null material that differs from the current one, and a null
        /// current material counts as different. For example: current null and new A gives true;
        /// current A and new A gives false; any null new material gives false. The clauses are
        /// ordered so GetInstanceID is never called on null.
        /// </summary>
        private bool IsNewMaterial(Material material)
        {
            if ((myMaterial == null && material != null) || (material != null && material.GetInstanceID() != myMaterial.GetInstanceID()))
                return true;

            return false;
        }

        /// <summary>
        /// Runs every frame, in the editor too, and does nothing in static mode or before Setup has
        /// found a material.
        /// </summary>
        void Update()
        {
            UpdateLighting();
        }

        public void UpdateLighting()
        {
			if (isStaticLighting || propertyEditor == null)
                return;

            UpdateLightingProperties();
        }

        /// <summary>
        /// Order matters for the shared caches. Point light 0 updates before the spot light, so
        /// with overrideSpotLight it reads spot values cached in the previous update, while the
        /// spot light with overridePointLight reads point values from this one. Point light 1 runs
        /// after point light 0 because its keyword handling depends on it.
        /// </summary>
        private void UpdateLightingProperties()
        {
            UpdateVertexColor();
            UpdateSixColorLights();
            UpdateAmbientLight();
            UpdateFog();
            UpdateLightmapping();
            UpdateDirectionalLight();
            UpdatePointLight0();
            UpdatePointLight1();
            UpdateSpotLight();
            UpdateShadows();
        }

        /// <summary>
        /// Repeats the keyword choice from UpdateKeywords on every update, so toggling
        /// useVertexColors at runtime takes effect in dynamic mode.
        /// </summary>
        private void UpdateVertexColor()
        {
            if (useVertexColors)
            {
                propertyEditor.EnableKeyword(PropertyName.VERTEX_COLORS_KEYWORD);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.VERTEX_COLORS_KEYWORD);
            }
        }

        /// <summary>
        /// Positive-axis colours are always written, but negative-axis colours only when
        /// useThreeLights is off, so switching it on leaves the material's previous negative
        /// colours in place.
        /// </summary>
        private void UpdateSixColorLights()
        {
            propertyEditor.SetColor(PropertyName.lightPositiveXProperty, lightPositiveXPropertyValue);
            propertyEditor.SetColor(PropertyName.lightPositiveYProperty, lightPositiveYPropertyValue);
            propertyEditor.SetColor(PropertyName.lightPositiveZProperty, lightPositiveZPropertyValue);

            if (useThreeLights)
            {
                propertyEditor.EnableKeyword(PropertyName.SYMETRIC_COLORS_ON_KEYWORD);
                propertyEditor.DisableKeyword(PropertyName.SYMETRIC_COLORS_OFF_KEYWORD);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.SYMETRIC_COLORS_ON_KEYWORD);
                propertyEditor.EnableKeyword(PropertyName.SYMETRIC_COLORS_OFF_KEYWORD);
                propertyEditor.SetColor(PropertyName.lightNegativeXProperty, lightNegativeXPropertyValue);
                propertyEditor.SetColor(PropertyName.lightNegativeYProperty, lightNegativeYPropertyValue);
                propertyEditor.SetColor(PropertyName.lightNegativeZProperty, lightNegativeZPropertyValue);
            }
        }

        /// <summary>
        /// The ambient colour is written only while the feature is enabled; when it is off, the
        /// last colour stays on the material with the keyword off.
        /// </summary>
        private void UpdateAmbientLight()
        {
            if (useAmbientLight)
            {
                propertyEditor.EnableKeyword(PropertyName.AMBIENT_LIGHT_KEYWORD);
                propertyEditor.SetColor(PropertyName.ambientLightProperty, ambientLight);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.AMBIENT_LIGHT_KEYWORD);
            }
        }

        private void UpdateDirectionalLight()
        {
            // Colour and forward direction are sent only when the flag is set and a light is
            // assigned.
            if (useDirectionalLight && directionalLight != null)
            {
                propertyEditor.EnableKeyword(PropertyName.DIRECT_LIGHT_KEYWORD);
                propertyEditor.SetColor(PropertyName.directionalLightProperty, directionalLight.LightColor);
                // The light's forward vector is world-space, since it comes from its transform.
                propertyEditor.SetVector(PropertyName.directionalLightForwardProperty, directionalLight.transform.forward);
            }
            else if (useGlobalDirectionalLight)
            {
                propertyEditor.EnableKeyword(PropertyName.DIRECT_LIGHT_KEYWORD);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.DIRECT_LIGHT_KEYWORD);
            }
        }

        private void UpdateSpotLight()
        {
            if (useSpotLight && spotLight != null)
            {
                propertyEditor.EnableKeyword(PropertyName.SPOT_LIGHT_KEYWORD);

                // All spot values come from one read of data per update.
                SpotLight.SpotLightData spotLightData = spotLight.data;

                propertyEditor.SetMatrix(PropertyName.spotLightWorldToModelProperty, spotLightData.WorldToModelSpace);
                propertyEditor.SetVector(PropertyName.spotLightForwardProperty, spotLightData.ModelSpaceForward);
                propertyEditor.SetFloat(PropertyName.spotLightBaseRadiusProperty, spotLightData.BaseRadius);
                propertyEditor.SetFloat(PropertyName.spotLightHeightProperty, spotLightData.Height);
                propertyEditor.SetVector(PropertyName.spotLightDistancesProperty, spotLightData.LightDistances);

                if (overridePointLight)
                {
                    propertyEditor.SetColor(PropertyName.spotLightColorProperty, lastPointLightColor);
                    propertyEditor.SetVector(PropertyName.spotLightIntensitiesProperty, lastPointLightIntensities);
                    propertyEditor.SetFloat(PropertyName.spotLightSmoothnessProperty, lastPointLightSmoothness);
                }
                else
                {
                    // Cached before writing so that point light 0 can reuse these values on a
                    // later update while overrideSpotLight is set.
                    lastSpotLightColor = spotLightData.LightColor;
                    lastSpotLightIntensities = spotLightData.LightIntensities;
                    lastSpotLightSmoothness = spotLightData.Smoothness;

                    propertyEditor.SetColor(PropertyName.spotLightColorProperty, spotLightData.LightColor);
                    propertyEditor.SetVector(PropertyName.spotLightIntensitiesProperty, spotLightData.LightIntensities);
                    propertyEditor.SetFloat(PropertyName.spotLightSmoothnessProperty, spotLightData.Smoothness);
                }
            }
            else
            {
                // Losing the spot light also ends the override that lets point light 0 copy its
                // cached values.
                overrideSpotLight = false;
                propertyEditor.DisableKeyword(PropertyName.SPOT_LIGHT_KEYWORD);
            }
        }

        /// <summary>
        /// Writes only the intensities, without the rest of the spot data; with overridePointLight
        /// set, the argument is ignored and point light 0's cached intensities are written instead.
        /// </summary>
        public void UpdateSpotLightIntensities(Vector4 LightIntensities)
        {
            if (overridePointLight)
            {
                propertyEditor.SetVector(PropertyName.spotLightIntensitiesProperty, lastPointLightIntensities);
            }
            else
            {
                lastSpotLightIntensities = LightIntensities;
                propertyEditor.SetVector(PropertyName.spotLightIntensitiesProperty, lastSpotLightIntensities);
            }
        }

        /// <summary>
        /// Sets the matrix for slot 0, plus the colour, distances, intensities and smoothness that
        /// both point lights share.
        /// </summary>
        private void UpdatePointLight0()
        {
            if (usePointLight && pointLight0 != null)
            {
                propertyEditor.EnableKeyword(PropertyName.POINT_LIGHT_KEYWORD);

                PointLight.PointLightData pointLightData = pointLight0.data;
                propertyEditor.SetMatrix(PropertyName.pointLight0WorldToModelProperty, pointLightData.WorldToModelSpace);
                propertyEditor.SetVector(PropertyName.pointLightDistancesProperty, pointLightData.LightDistances);

                if (overrideSpotLight)
                {
                    propertyEditor.SetColor(PropertyName.pointLightColorProperty, lastSpotLightColor);
                    propertyEditor.SetVector(PropertyName.pointLightIntensitiesProperty, lastSpotLightIntensities);
                    propertyEditor.SetFloat(PropertyName.pointLightSmoothnessProperty, lastSpotLightSmoothness);
                }
                else
                {
                    // Cached before writing so that the spot light can reuse these values on a
                    // later update while overridePointLight is set.
                    lastPointLightColor = pointLightData.LightColor;
                    lastPointLightIntensities = pointLightData.LightIntensities;
                    lastPointLightSmoothness = pointLightData.Smoothness;

                    propertyEditor.SetColor(PropertyName.pointLightColorProperty, pointLightData.LightColor);
                    propertyEditor.SetVector(PropertyName.pointLightIntensitiesProperty, pointLightData.LightIntensities);
                    propertyEditor.SetFloat(PropertyName.pointLightSmoothnessProperty, pointLightData.Smoothness);
                }
            }
            else
            {
                // Losing point light 0 also ends the override that lets the spot light copy its
                // cached values.
                overridePointLight = false;
                propertyEditor.DisableKeyword(PropertyName.POINT_LIGHT_KEYWORD);
            }
        }

        /// <summary>
        /// Writes only the point light intensities; with overrideSpotLight set, the argument is
        /// ignored and the spot light's cached intensities are written instead.
        /// </summary>
        public void UpdatePointLightLightIntensities(Vector4 LightIntensities)
        {
            if (overrideSpotLight)
            {
                propertyEditor.SetVector(PropertyName.pointLightIntensitiesProperty, lastSpotLightIntensities);
            }
            else
            {
                lastPointLightIntensities = LightIntensities;
                propertyEditor.SetVector(PropertyName.pointLightIntensitiesProperty, lastPointLightIntensities);
            }
        }

        /// <summary>
        /// Only the second matrix is written, and the colour and falloff come from point light 0.
        /// The keyword is disabled only when point lights are off or point light 0 is missing, so a
        /// missing second light does not switch off the first.
        /// </summary>
        private void UpdatePointLight1()
        {
            if (usePointLight && pointLight1 != null)
            {
                propertyEditor.EnableKeyword(PropertyName.POINT_LIGHT_KEYWORD);

                PointLight.PointLightData pointLightData = pointLight1.data;
                propertyEditor.SetMatrix(PropertyName.pointLight1WorldToModelProperty, pointLightData.WorldToModelSpace);
            }
            else if (!usePointLight || pointLight0 == null)
                propertyEditor.DisableKeyword(PropertyName.POINT_LIGHT_KEYWORD);
        }

        private void UpdateFog()
        {
            if (useFog)
            {
                propertyEditor.EnableKeyword(PropertyName.FOG_KEYWORD);
                propertyEditor.SetColor(PropertyName.gradientGoalColorProperty, gradientGoalColor);
                propertyEditor.SetFloat(PropertyName.gradientPositionLowProperty, gradientPositionLow);
                propertyEditor.SetFloat(PropertyName.gradientPositionHightProperty, gradientPositionHight);
                propertyEditor.SetFloat(PropertyName.gradientPowerProperty, gradientPower);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.FOG_KEYWORD);
            }
        }

        /// <summary>
        /// Uses the same precedence as UpdateKeywords, so custom wins when both flags are set.
        /// Unity mode sends only the UV channel, while the texture, tint and boost are written in
        /// custom mode only.
        /// </summary>
        private void UpdateLightmapping()
        {
            if (useCustomLightmapping)
            {
                propertyEditor.EnableKeyword(PropertyName.CUSTOM_LIGHTMAPPING_KEYWORD);
                propertyEditor.DisableKeyword(PropertyName.UNITY_LIGHTMAPPING_KEYWORD);
                // The int channel index goes to the shader as a float, so channel 1 arrives as
                // 1.0.
                propertyEditor.SetFloat(PropertyName.lightmapUVChannelProperty, selectedLightmapUVChannel);
                propertyEditor.SetTexture(PropertyName.lightmapProperty, lightmap);
                propertyEditor.SetColor(PropertyName.lightmapShadowTintProperty, lightmapShadowColor);
                propertyEditor.SetFloat(PropertyName.lightmapShadowBoostProperty, lightmapShadowBoost);
            }

            else if (useUnityLightmapping)
            {
                propertyEditor.DisableKeyword(PropertyName.CUSTOM_LIGHTMAPPING_KEYWORD);
                propertyEditor.EnableKeyword(PropertyName.UNITY_LIGHTMAPPING_KEYWORD);
                propertyEditor.SetFloat(PropertyName.lightmapUVChannelProperty, selectedLightmapUVChannel);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.UNITY_LIGHTMAPPING_KEYWORD);
                propertyEditor.DisableKeyword(PropertyName.CUSTOM_LIGHTMAPPING_KEYWORD);
            }
        }

        /// <summary>
        /// Shadow data is sent only when the flag is set and a projector is assigned, and all
        /// matrices, settings and the texture come from one read of its data.
        /// </summary>
        private void UpdateShadows()
        {
            if (useShadows && shadowProjector != null)
            {
                propertyEditor.EnableKeyword(PropertyName.SHADOW_KEYWORD);
                ShadowProjector.ShadowData shadowData = shadowProjector.data;

                propertyEditor.SetMatrix(PropertyName.shadowMapMatrixProperty, shadowData.MappingMatrix);
                propertyEditor.SetMatrix(PropertyName.shadowModelToViewProperty, shadowData.WorldToCameraMatrix);
                propertyEditor.SetVector(PropertyName.shadowCameraSettingsProperty, shadowData.CameraSettings);
                propertyEditor.SetFloat(PropertyName.shadowBlurProperty, shadowData.Blur);
                propertyEditor.SetColor(PropertyName.shadowColorProperty, shadowData.Color);
                propertyEditor.SetTexture(PropertyName.shadowTextureProperty, shadowData.ShadowTexture);
            }
            else
            {
                propertyEditor.DisableKeyword(PropertyName.SHADOW_KEYWORD);
            }
        }
    }
}

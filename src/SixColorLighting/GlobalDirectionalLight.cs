/*
 * A directional light shared by every shader: its colour and its forward direction are written as
 * global shader values whenever the colour is set and again every frame.
 */
using UnityEngine;

namespace SixColorLighting
{
    public class GlobalDirectionalLight : MonoBehaviour
    {
        private const string directionalLightProperty = "_DirectionalLightColor";
        private const string directionalLightForwardProperty = "_DirectionalLightForward";

        [SerializeField]
        private Color lightColor = Color.white;

        private PropertyEditor propertyEditor = new ShaderPropertyEditor();

        public Color LightColor
        {
            get { return lightColor; }
            set
            {
                lightColor = value;
                SetGlobalLight();
            }
        }

        void Update()
        {
            SetGlobalLight();
        }

        private void SetGlobalLight()
        {
            propertyEditor.SetColor(directionalLightProperty, lightColor);
            propertyEditor.SetVector(directionalLightForwardProperty, transform.forward);
        }
    }
}

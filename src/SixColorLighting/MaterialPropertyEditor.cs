/*
 * Implements PropertyEditor by forwarding each setter and keyword call to the one Material given
 * at construction. Values and keywords therefore change only on that material, not on shaders
 * globally.
 */
using UnityEngine;

namespace SixColorLighting
{
    public class MaterialPropertyEditor : PropertyEditor
    {
        /// <summary>
        /// Every call goes to this same instance, so it must be set before any setter runs.
        /// </summary>
        Material material;

        public MaterialPropertyEditor(Material material) { this.material = material; }

        public void SetFloat(string propertyName, float value) { material.SetFloat(propertyName, value); }
        public void SetColor(string propertyName, Color value) { material.SetColor(propertyName, value); }
        public void SetVector(string propertyName, Vector4 value) { material.SetVector(propertyName, value); }
        public void SetMatrix(string propertyName, Matrix4x4 value) { material.SetMatrix(propertyName, value); }
        public void SetTexture(string propertyName, Texture value) { material.SetTexture(propertyName, value); }

        public void EnableKeyword(string keywordName) { material.EnableKeyword(keywordName); }
        public void DisableKeyword(string keywordName) { material.DisableKeyword(keywordName); }
        public bool isSetKeyword(string keywordName) { return material.IsKeywordEnabled(keywordName); }
    }
}

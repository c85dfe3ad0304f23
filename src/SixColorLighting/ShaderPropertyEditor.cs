/*
 * Implements PropertyEditor by writing global shader values and keywords, so a single call reaches
 * every shader instead of one material.
 */
using UnityEngine;

namespace SixColorLighting
{
    public class ShaderPropertyEditor : PropertyEditor
    {
        public void SetFloat(string propertyName, float value) { Shader.SetGlobalFloat(propertyName, value); }
        public void SetColor(string propertyName, Color value) { Shader.SetGlobalColor(propertyName, value); }
        public void SetVector(string propertyName, Vector4 value) { Shader.SetGlobalVector(propertyName, value); }
        public void SetMatrix(string propertyName, Matrix4x4 value) { Shader.SetGlobalMatrix(propertyName, value); }
        public void SetTexture(string propertyName, Texture value) { Shader.SetGlobalTexture(propertyName, value); }

        public void EnableKeyword(string keywordName) { Shader.EnableKeyword(keywordName); }
        public void DisableKeyword(string keywordName) { Shader.DisableKeyword(keywordName); }
        /// <summary>
        /// This reports only the global keyword state, not whether a particular material has the
        /// keyword enabled.
        /// </summary>
        public bool isSetKeyword(string keywordName) { return Shader.IsKeywordEnabled(keywordName); }
    }
}

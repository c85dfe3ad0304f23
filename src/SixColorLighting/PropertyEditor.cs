/*
 * Mirrors the property-setter and keyword calls of a Unity Material, so code can write shader
 * properties and keywords through any object implementing it.
 */
using UnityEngine;

namespace SixColorLighting{
public interface PropertyEditor
{
	void SetFloat (string propertyName, float value);
	void SetColor (string propertyName, Color value);
	void SetVector (string propertyName, Vector4 value);
	void SetMatrix (string propertyName, Matrix4x4 value);
	void SetTexture (string propertyName, Texture value);
	void EnableKeyword (string keywordName);
	void DisableKeyword (string keywordName);
	bool isSetKeyword (string keywordName);
}
}

/*
 * Blits the camera image through a material built from effectShader. It passes a base vignette
 * colour with its sensitivity and radius, one colour per screen corner, and the vignette radius,
 * min and max. All values go to the material once, in Awake, so later inspector edits are not sent
 * until SetMaterialProperties runs again.
 */
using UnityEngine;

[AddComponentMenu ("Custom Image Effects/Colorful Vignette Effect")]

[ExecuteInEditMode]
[RequireComponent (typeof (Camera))]
public class ColorfulVignetteEffect : MonoBehaviour
{
	[SerializeField]
	public Shader effectShader;
	
	[Range(0,5)]
	public float radius;
	
	[Range(0,1)]
	public float vignetteMin;
	
	[Range(0,1)]
	public float vignetteMax;
	
	[Range(0,1)]
	public float baseColorSensitivity;
	
	[Range(0,1)]
	public float baseColorRadius;
	
	public Color baseColor;
	
	public Color topLeft;
	public Color topRight;
	public Color bottomLeft;
	public Color bottomRight;

	private Material material;

	void Awake(){
		material = new Material (effectShader);
		material.hideFlags = HideFlags.HideAndDontSave;
		SetMaterialProperties ();
	}
	
	void SetMaterialProperties() {
	
		material.SetColor ("_VignetteColor", baseColor);
		material.SetFloat ("_VignetteColorSensitivity", baseColorSensitivity);
		material.SetFloat ("_VignetteColorRadius", baseColorRadius);
	
		// Corner colours go through unchanged, alpha included, unlike the plain vignette, which
		// forces alpha to 1.
		material.SetColor ("_ColorTopLeft", topLeft);
		material.SetColor ("_ColorTopRight", topRight);
		material.SetColor ("_ColorBottomLeft", bottomLeft);
		material.SetColor ("_ColorBottomRight", bottomRight);
		
		material.SetFloat ("_VignetteRadius", radius);
		material.SetFloat ("_VignetteMin", vignetteMin);
		material.SetFloat ("_VignetteMax", vignetteMax);
	}

    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit (source, destination, material);
    }
}

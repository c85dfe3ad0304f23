/*
 * Blits the camera image through a material built from vignetteShader. Colour, radius and the min
 * and max values are sent once, in Awake, so later inspector edits do not reach the material.
 */
using UnityEngine;

[AddComponentMenu ("Custom Image Effects/Vignette Effect")]


[RequireComponent (typeof (Camera))]
[ExecuteInEditMode]
public class VignetteEffect : MonoBehaviour
{
	[SerializeField]
	private Shader vignetteShader;

	[Range(0,1)]
	[SerializeField]
	private float minVignette = 0;
	
	[Range(0,5)]
	[SerializeField]
	private float radius = 0.7f;
	
	[Range(0,1)]
	[SerializeField]
	private float maxVignette = 1;

	[SerializeField]
	private Color colorVignette;

	private Material material;

	void Awake(){
		material = new Material (vignetteShader);
		material.hideFlags = HideFlags.HideAndDontSave;
		SetMaterialProperties ();
	}

	void OnDestroy(){
		DestroyImmediate (material);
	}
	
	void SetMaterialProperties() {
	
		// Alpha is forced to 1 whatever the inspector holds, so only the colour's RGB can vary.
		colorVignette.a = 1;
		material.SetColor ("_VignetteColor", colorVignette);
		material.SetFloat ("_VignetteRadius", radius);
		material.SetFloat ("_VignetteMin", minVignette);
		material.SetFloat ("_VignetteMax", maxVignette);
	}

    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit (source, destination, material);
    }
}

/*
 * Blits the camera image through a material built from cinemaShader, which draws letterbox bars of
 * barHeight at the top and bottom. The bar height is sent once, in Awake.
 */
using UnityEngine;

[AddComponentMenu ("Custom Image Effects/Cinema Effect")]
[RequireComponent (typeof (Camera))]
[ExecuteInEditMode]
public class CinemaEffect : MonoBehaviour
{
	[SerializeField]
	private Shader cinemaShader;

	[Range(0, 0.5f)]
	[SerializeField]
	private float barHeight = 0.1f;

	private Material material;

	void Awake(){
		material = new Material (cinemaShader);
		material.hideFlags = HideFlags.HideAndDontSave;
		material.SetFloat ("_BarHeight", barHeight);
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit (source, destination, material);
	}
}

using UnityEngine;

//19_16: Challenge 1 - Make your own version of edge detection that detects edges of specific colors

// ColorEdgeDetectionEffect class
// This code demonstrates:
// - adds a color edge detection material to the camera

[RequireComponent(typeof (Camera))]
[AddComponentMenu("Custom Image Effects/Color Edge Detection Effect")]
[ExecuteInEditMode]
public class ColorEdgeDetectionEffect : MonoBehaviour {
	[SerializeField]
	private Shader shaderEffect;
	[SerializeField]
	private Color _lineColor = Color.black;
	
	public Color lineColor {
		get {
			return _lineColor;
		}
		set {
			_lineColor = value;
		}
	}
	
	private Material material;
	
	private void Awake() {
		if (material == null) {
			material = new Material(shaderEffect);
			material.hideFlags = HideFlags.DontSave;
		}
	}
	
	private void OnEnable() {
		GetComponent<Camera>().depthTextureMode |= DepthTextureMode.DepthNormals; // enable depth normals
	}
	
	private void OnRenderImage(RenderTexture source, RenderTexture destination) {
		material.SetColor("_Color", _lineColor);
		Graphics.Blit(source, destination, material);
	}
}

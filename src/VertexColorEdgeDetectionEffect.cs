/*
 * Outlines edges by rendering the scene a second time, with vertex colors, into an offscreen
 * texture, then blitting the camera image through an edge-detection material that samples that
 * texture. Start builds the material, a child camera copied from this camera, and a texture sized
 * to the camera. Each OnRenderImage re-renders the vertex-color pass before the blit, rebuilding
 * the texture first if the camera's pixel size changed.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;
using UnityEngine.Rendering;

[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Custom Image Effects/Vertex Colors Based Edge Detection Effect")]
public class VertexColorEdgeDetectionEffect : MonoBehaviour {
	public Shader shaderEdgeDetectionFromTexture;
	public Shader shaderDisplayVertexColors;
	
	[SerializeField]
	private Color _edgeColor = Color.black;
	
	private Material edgeDetectionMaterial;
	
	public Color edgeColor {
		get {
			return _edgeColor;
		}
		set {
			_edgeColor = value;
		}
	}
	
	// camera that stores vertex colors
	private Camera myCamera;
	private RenderTexture vertexColorsTexture;
	/// <summary>
	/// Created once; it copies this camera's settings only at creation, so later changes other than
	/// orthographicSize do not carry over.
	/// </summary>
	private Camera VertexColorCamera = null;
	/// <summary>
	/// Size the current texture was built for, checked each frame to detect resizes.
	/// </summary>
	private int lastScreenWidth;
	private int lastScreenHeight;
	
	void Start() {
		if (edgeDetectionMaterial == null) {
			edgeDetectionMaterial = new Material(shaderEdgeDetectionFromTexture);
			edgeDetectionMaterial.hideFlags = HideFlags.DontSave;
		}
		myCamera = GetComponent<Camera>();
		InitVertexColorCamera();
		// Must follow the myCamera assignment, since InitRenderTexture reads its pixel size.
		InitRenderTexture();
	}
	
	void OnDestroy() {
		Destroy(vertexColorsTexture);
		Destroy(edgeDetectionMaterial);
	}
	
	private void InitVertexColorCamera() {
		if (VertexColorCamera != null) {
			return;
		}
		var go = new GameObject("VertexCamera");
		go.transform.parent = this.transform;
		go.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
		VertexColorCamera = go.AddComponent<Camera>();
		VertexColorCamera.CopyFrom(myCamera);
		VertexColorCamera.rect = new Rect(0,0,1,1);
	}
	
	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		edgeDetectionMaterial.SetColor("_Color", _edgeColor);
		
		// produce vertex colors texture
		RenderVertexColorScene();
		// Set after RenderVertexColorScene, because that call may replace the texture on resize.
		edgeDetectionMaterial.SetTexture("_VertexColorsTex", vertexColorsTexture);
		
		// render through edge detection material
		Graphics.Blit (source, destination, edgeDetectionMaterial);
	}
	
	// renders vertex colors into a texture
	private void RenderVertexColorScene() {
		VertexColorCamera.orthographicSize = myCamera.orthographicSize;
		
		if (lastScreenWidth != myCamera.pixelWidth || lastScreenHeight != myCamera.pixelHeight) {
			InitRenderTexture();
		}
		
		VertexColorCamera.targetTexture = vertexColorsTexture;
		// Objects are drawn with the replacement shader's subshader whose RenderType tag matches
		// their own.
		VertexColorCamera.RenderWithShader(shaderDisplayVertexColors, "RenderType");
	}
	
	private void InitRenderTexture() {
		if (vertexColorsTexture != null) {
			// Detach the camera before the texture is released and destroyed.
			VertexColorCamera.targetTexture = null;
			vertexColorsTexture.Release();
			Destroy(vertexColorsTexture);
		}
		
		this.lastScreenWidth = myCamera.pixelWidth;
		this.lastScreenHeight = myCamera.pixelHeight;
		// The 16-bit depth buffer lets the vertex-color pass depth-test.
		vertexColorsTexture = new RenderTexture(lastScreenWidth, lastScreenHeight, 16, RenderTextureFormat.Default);
		vertexColorsTexture.generateMips = false;
		vertexColorsTexture.useMipMap = false;
		vertexColorsTexture.hideFlags = HideFlags.DontSave;
		vertexColorsTexture.Create();
	}
}

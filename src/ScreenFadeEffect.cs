/*
 * Passes the camera image through a material built from screenFaderShader, re-sending fadeColor
 * and fadeProgress to it every rendered frame. Awake builds the material and, unless
 * shouldFadeInAtBegining is off, starts a fade-in lasting beginingFadeTime. StartScene and
 * EndScene each run a coroutine that drives fadeProgress from the one shared TimeInterpolator, so
 * starting one while the other runs lets both write the same field. A finished fade-in disables
 * the component, which stops the blit.
 */
using UnityEngine;

[AddComponentMenu ("Custom Image Effects/Screen Fade Effect")]
[RequireComponent (typeof (Camera))]
[ExecuteInEditMode]
public class ScreenFadeEffect : MonoBehaviour
{
	public Shader screenFaderShader;
	[Range(0.0f, 1.0f)]
	public float fadeProgress;
	public Color fadeColor;
	public AnimationCurve fadeInInterpolation;
	public AnimationCurve fadeOutInterpolation;
	public bool shouldFadeInAtBegining = true;
	public float beginingFadeTime = 1;
	private Material material;
	private TimeInterpolator timeInterpolator;
	
	void Awake(){
		material = new Material (screenFaderShader);
		material.hideFlags = 
			HideFlags.HideAndDontSave;
		timeInterpolator = new TimeInterpolator ();
		SetMaterialProperties ();
		if(shouldFadeInAtBegining)
			StartScene (beginingFadeTime);
	}

	void OnDestroy(){
		DestroyImmediate (material);
	}
	
	void SetMaterialProperties() {
		material.SetColor ("_FadeColor", fadeColor);
		material.SetFloat ("_FadeProgress", fadeProgress);
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Sending the values each frame lets inspector edits and coroutine changes reach the
		// material.
		SetMaterialProperties ();
		Graphics.Blit(source, destination, material);
	}
	
	public void StartScene(float time){
		StartCoroutine(StartSceneCoroutine(time));
	}
	
	private System.Collections.IEnumerator StartSceneCoroutine(float timeToFade){
		timeInterpolator.SetTargetTime (timeToFade);
		fadeProgress = 1;
		
		while (true){

			// With a curve rising from 0 to 1, fadeProgress runs from 1 down to 0, taking the
			// image from fully faded to clear.
			fadeProgress = 1-fadeInInterpolation.Evaluate(timeInterpolator.Step());
			
			// The curve may never hit 0 exactly, so below 0.005 the value snaps to 0 and the loop
			// ends.
			if (fadeProgress <= 0.005f){
				fadeProgress = 0;
				this.enabled = false;
				break;
			}
			yield return null;
		}
	}
	
	
	public void EndScene(float time){
		StartCoroutine(EndSceneCoroutine(time));
	}
	
	private System.Collections.IEnumerator EndSceneCoroutine(float timeToFade){
		timeInterpolator.SetTargetTime (timeToFade);
		fadeProgress = 0;
		
		while (true){
		
			fadeProgress =fadeOutInterpolation.Evaluate(timeInterpolator.Step());
			
			// Mirror of the fade-in check: at or above 0.995 the value snaps to 1 and the loop
			// ends.
			if (fadeProgress >= 0.995f){
				fadeProgress = 1;
				break;
			}
			yield return null;
		}
	}
}

/*
 * Flashes this object on Pulse: it activates, tweens the shared material's _Alpha from 0 to 1 over
 * fadingTime, chains back to 0 via PulseOut, then deactivates. Every renderer sharing the material
 * sees the alpha change.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class PuzzleProgressIndicator : MonoBehaviour {
	private const string MATERIAL_ALPHA_PROPERTY = "_Alpha";

	private Material material;

	public float fadingTime = 1f;

	private Hashtable pulsingInAnimation = iTween.Hash(
		"from",       0f,
		"to",         1f,
		"onupdate",   "OnUpdateFade",
		"oncomplete", "PulseOut",
		"looptype",   iTween.LoopType.none);


	private Hashtable pulsingOutAnimation = iTween.Hash(
		"from",       1f,
		"to",         0f,
		"onupdate",   "OnUpdateFade",
		"oncomplete", "OnPulseComplete",
		"looptype",   iTween.LoopType.none);

	void Start () {		
		var renderObject = GetComponent<Renderer>();
		material = renderObject.sharedMaterial;

		// Durations are added here because field initializers cannot read fadingTime.
		pulsingInAnimation.Add("time", fadingTime);
		pulsingOutAnimation.Add("time", fadingTime );


		gameObject.SetActive(false);
	}

	// normalized updating
	private void OnUpdateFade (float newFade){
		material.SetFloat(MATERIAL_ALPHA_PROPERTY, newFade);
	}

	public void Pulse (){

		gameObject.SetActive(true);

		// Stopping any running tween lets a new pulse restart from alpha 0 instead of overlapping
		// the current one.
		iTween.Stop(gameObject);
		
		iTween.ValueTo(gameObject, pulsingInAnimation);
	}

	private void PulseOut (){
		
		iTween.ValueTo(gameObject, pulsingOutAnimation);
	}
	
	private void OnPulseComplete (){
		gameObject.SetActive(false);
	}
}

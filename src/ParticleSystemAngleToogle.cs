/*
 * Activates this GameObject while CameraMovement's angle state is among angleStatesToShow and
 * deactivates it otherwise, checking in Awake and on every OnChangeAngleState.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemAngleToogle : MonoBehaviour {

	[EnumFlagAttribute]
	public CameraAngleState angleStatesToShow;

	private CameraMovement cameraMovement;

	void Awake(){
		cameraMovement = FindObjectOfType<CameraMovement>();
		
		ChangeAngleState(cameraMovement.CurrentCameraAngleState);
		cameraMovement.OnChangeAngleState += ChangeAngleState;
	}
	
	void ChangeAngleState (CameraAngleState newAngleState){
		if(CameraAngleStateMethods.ContainsAngleState(angleStatesToShow,newAngleState)) {
			ShowParticle ();
		}
		else{
			HideParticle ();
		}		
	}
	
	void ShowParticle (){
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The subscription survives deactivation, so a later angle change can reactivate the object.
	/// </summary>
	void HideParticle(){
		gameObject.SetActive(false);
	}
}

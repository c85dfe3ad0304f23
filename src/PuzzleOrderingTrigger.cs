/*
 * Acts as a pressure button: any collider entering plays the sound, sends order to the
 * PuzzleOrderingChecker on the parent and moves the button down; leaving plays the sound again and
 * moves it back up.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PuzzleOrderingTrigger : MonoBehaviour {
	public int order;

	private PuzzleOrderingChecker puzzleChecker;
	private AudioSource movementAudio;
	
	/// <summary>
	/// MoveBy offsets are relative, so the down and up moves of 0.08 on z over 0.5 seconds cancel
	/// out.
	/// </summary>
	private Hashtable buttonAnimationDown = iTween.Hash("z", -0.08f, "time", 0.5, "looptype", iTween.LoopType.none);
	private Hashtable buttonAnimationUp   = iTween.Hash("z",  0.08f, "time", 0.5, "looptype", iTween.LoopType.none);

	void Start () {
		movementAudio = GetComponent<AudioSource>();
		puzzleChecker = transform.parent.GetComponent<PuzzleOrderingChecker>();
		if(puzzleChecker == null){
			Debug.Log ("Could not find component \"PuzzleOrderingChecker\" in the parent object");
		}
	}

	void OnTriggerEnter(Collider other) {
		PressButton();
	}

	private void PressButton (){
		Debug.Log ("Pressed " + order);
		
		movementAudio.Play();
		
		puzzleChecker.ActivatedOrderingNumber(order);

		iTween.MoveBy(gameObject, buttonAnimationDown);
	}
	void OnTriggerExit(Collider other) {
		ReleaseButton();
	}

	private void ReleaseButton (){
		movementAudio.Play();
		
		iTween.MoveBy(gameObject, buttonAnimationUp);
	}
}

/*
 * Turns this ground to -90 degrees of yaw around its box collider's center once the linked puzzle
 * completes, carrying the player along. If progress already marks the puzzle solved, Start snaps
 * to the end pose and opens the path. Otherwise it subscribes to PuzzleCompletedEvent; on
 * completion input and navigation are disabled, the player is parented to the ground, and an
 * iTween value tween from 0 to 1 drives RotateGround01 until OnRotationCompleted hands control
 * back.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(AudioSource))]
public class GroundRotation : MonoBehaviour {
	private const float ROTATION_DEGREES = -90.0f;
	public PuzzleOrderingChecker puzzleController;
	public GameObject pathBlockerToPrison;
	public GameObject pathBlockerAdjacent;

	public float rotationTime = 5.0f;
	private AudioSource movingAudio;
	private Transform player;
	private PlayerNavigation playerNavigation;
	private IInput inputManager;

	private Vector3 rotationPivot;

	/// <summary>
	/// iTween calls the onupdate and oncomplete methods by name on this object; the time entry is
	/// added in SetupGround because a field initializer cannot read rotationTime.
	/// </summary>
	private Hashtable groundRotationAnimation = iTween.Hash(
		"from", 0f, "to", 1f, "onupdate", "RotateGround01",
		"oncomplete", "OnRotationCompleted", "easetype",
		iTween.EaseType.linear, "looptype", iTween.LoopType.none);

	void Start () {
		movingAudio = GetComponent<AudioSource>();
		SetupGround();
	}
	
	private void SetupGround (){
		var box = GetComponent<BoxCollider>();
		rotationPivot    = box.bounds.center;

		bool puzzleIsAlreadySolved = SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isPuzzleSolved;
		if(puzzleIsAlreadySolved){
			RotateGround01(1);
			UnblockPathToPrison();
		}
		else{
			puzzleController.PuzzleCompletedEvent += RotateGround;
			
			groundRotationAnimation.Add("time", rotationTime);
			
			ObtainPlayer();
			
			BlockPathToPrison();
		}
	}

	/// <summary>
	/// Sets the yaw to percent * -90 instead of adding a step. Example: at percent 0.6 with
	/// eulerAngles.y at 315 (that is -45), the turn is -54 - 315 = -369 degrees, the same as -9.
	/// </summary>
	private void RotateGround01 (float percent){
		float currentYRotation = transform.eulerAngles.y;
		float desiredRotation = percent * ROTATION_DEGREES - currentYRotation;
		transform.RotateAround(rotationPivot, Vector3.up, desiredRotation);
	}
	
	private void BlockPathToPrison (){
		pathBlockerToPrison.SetActive(true);
		pathBlockerAdjacent.SetActive(false);
	}
	
	private void UnblockPathToPrison (){
		pathBlockerToPrison.SetActive(false);
		pathBlockerAdjacent.SetActive(true);
	}

	private void ObtainPlayer (){
		var playerReference = GameObject.FindGameObjectWithTag(Constants.PlayerTag);
		if(playerReference == null){
			Debug.LogError("Could not found a player object with tag 'Player'");
			return;
		}
		
		player = playerReference.transform;
		playerNavigation = player.GetComponent<PlayerNavigation>();
		inputManager = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
	}
	
	private void RotateGround (){
		movingAudio.Play();
		
		// Unsubscribes first so a later completion event cannot start a second rotation.
		puzzleController.PuzzleCompletedEvent -= RotateGround;
		
		ClearNavMeshPath();
		
		PreparePlayerForRotation();
		
		iTween.ValueTo(gameObject, groundRotationAnimation);
	}

	private void ClearNavMeshPath (){
		pathBlockerToPrison.SetActive(false);
		pathBlockerAdjacent.SetActive(true);
	}
	
	private void PreparePlayerForRotation (){
		inputManager.DisableInput();
		playerNavigation.DisableNavigation();
		// Parenting makes the player turn and move with the ground while navigation is off.
		player.parent = transform;
	}

	private void OnRotationCompleted(){
		RestorePlayerParent();
		
		movingAudio.Stop();
	}

	private void RestorePlayerParent (){
		inputManager.EnableInput();
		playerNavigation.EnableNavigation();
		player.parent = null;
	}

}

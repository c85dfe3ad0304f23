/*
 * Moves the player on its NavMeshAgent in response to pointer input. Each frame it turns the
 * player toward its direction of travel; when the movement button is read and the agent is
 * enabled, it asks NavigationTargetSelector for a target, notifies listeners, lets doors,
 * selectable objects and MatchTarget components react and adjust the point, sets the agent
 * destination and reports it. Disabling navigation disables the agent, which also stops this input
 * handling.
 */
using UnityEngine;

public class PlayerNavigation : MonoBehaviour {

	public delegate void PlayerNagivationTargetSelected (NavigationTarget target);
	public PlayerNagivationTargetSelected OnPlayerNavigationTargetSelected;

	public delegate void PlayerDestinationChanged (Vector3 destination);
	public PlayerDestinationChanged OnPlayerDestinationChanged;
	
	private NavMeshAgent agent;
	private NavigationTarget navigationTarget;
	private Vector3 previousPosition;

	private IInput inputManager;

	NavigationTargetSelector navigationPointSelector;

	private bool isLastTargetValid;
	
	void Awake () {
		agent = GetComponent<NavMeshAgent>();
		// Rotation is left to RotatePlayerWhileMoving, which keeps only yaw.
		agent.updateRotation = false;
		previousPosition = Vector3.zero;

		inputManager = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();

		navigationPointSelector = new NavigationTargetSelector();
	}
	
	void Update () {
		RotatePlayerWhileMoving();

		if (IsPlayerChangingMoveTarget() && agent.enabled){
			GetNavigationTarget();
			// Listeners get the target before ProcessTargetObject adjusts its position for doors
			// or selectable objects.
			BroadCastNewTarget();
			ProcessTargetObject();
			SetNearestValidPointToSelectedMove();
			BroadcastPlayerDestinationChanged();
		}
	}

	private void ProcessTargetObject (){

		// Runs even when the last target was not valid, so a click that hit nothing lands here.
		if(navigationTarget.gameObject == null){
			Debug.Log ("There isn't any object to process.");
			return;
		}

		MatchTarget matchTarget = navigationTarget.gameObject.GetComponent<MatchTarget>();
		if(matchTarget){
			matchTarget.Activate();
		}

		if(navigationTarget.type == NavigationTargetType.Door){
			ProcessDoorTarget();
		}
		if(navigationTarget.type == NavigationTargetType.SelectableObject){
			ProcessSelectableObject();
		}
	}
	
	private void ProcessDoorTarget (){
		var animatedDoor = navigationTarget.gameObject.GetComponent<AnimatedDoorController>();

		// Pushes the point against the hit normal, through the door. Example: normal (0, 0, 1) and
		// DistancePlayerCrossing 2 move the point by (0, 0, -2).
		navigationTarget.position += navigationTarget.normal * -animatedDoor.DistancePlayerCrossing;
		
		animatedDoor.RegisterOpeningOfDoor();
	}

	private void ProcessSelectableObject (){
		var selectableObject = navigationTarget.gameObject.GetComponent<SelectableObject>();

		navigationTarget.position = selectableObject.NavigationTargetWhenSelected.position;
		
		selectableObject.OnObjectSelected();
	}

	private bool IsPlayerChangingMoveTarget (){
		
		return inputManager.GetMovementButton();
	}

	private void GetNavigationTarget (){
		Vector3 pointerPosition = inputManager.GetPointerPosition();
		navigationTarget = navigationPointSelector.GetTarget(pointerPosition);
		isLastTargetValid = navigationPointSelector.isLastTargetPointValid();
	}
	
	private void SetNearestValidPointToSelectedMove (){
		
		if(isLastTargetValid){
			agent.SetDestination(navigationTarget.position);
		}
	}
	
	private void BroadCastNewTarget (){
		if(OnPlayerNavigationTargetSelected == null || ! isLastTargetValid){
			return;
		}
		
		OnPlayerNavigationTargetSelected(navigationTarget);
	}
	
	private void RotatePlayerWhileMoving (){
		
		if(agent.velocity == Vector3.zero){
			return;
		}
		// Vector3.zero means no recorded position, so the first moving frame only stores the
		// position; later frames face from the previous position to the current one.
		if(previousPosition != Vector3.zero){
			var desiredRotation = Quaternion.LookRotation(transform.position - previousPosition);
			transform.localEulerAngles = new Vector3(0, desiredRotation.eulerAngles.y, 0);
		}
		previousPosition = transform.position;
	}

	public bool IsPlayerMoving (){
		return agent.velocity != Vector3.zero;
	}

	public void DisableNavigation (){
		agent.enabled = false;
	}

	public void EnableNavigation (){
		agent.enabled = true;
	}

	private void BroadcastPlayerDestinationChanged (){
		if(OnPlayerDestinationChanged == null || ! isLastTargetValid){
			return;
		}
		
		// Sends the agent's destination rather than navigationTarget.position.
		OnPlayerDestinationChanged(agent.destination);
	}
}

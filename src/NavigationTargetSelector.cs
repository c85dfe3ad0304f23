/*
 * Turns a screen position into a NavigationTarget by raycasting from the main camera through every
 * collider and trigger on the current-room and matcher layers. Player-tagged hits are ignored, as
 * are objects fading out in the current room, so a click can pass through them. A door beats a
 * wall or a farther hit and, once taken, ends the search; otherwise the nearest hit wins and is
 * typed by tag. The same navigationTarget instance is cleared and refilled on each call.
 */
using UnityEngine;

public class NavigationTargetSelector
{
	/// <summary>
	/// Computed once for the class from the two layer names: each layer index becomes one bit via
	/// 1&lt;&lt;index, and the bits are ORed.
	/// </summary>
	private static int layersToFilter = ((1<<LayerMask.NameToLayer(Constants.CurrentRoomLayerName)) | (1<<LayerMask.NameToLayer(Constants.ObjectMatcherLayerName)));

	private NavigationTarget navigationTarget;
	private bool foundHit;
	private bool foundHitWithDoor;
	private Ray mouseClick;
	private RoomManager roomManager;

	public NavigationTargetSelector ()
	{
		navigationTarget = new NavigationTarget();
		roomManager = Object.FindObjectOfType<RoomManager>();
	}

	/// <summary>
	/// True only if the last GetTarget call accepted a hit; it stays false when every hit was
	/// filtered out.
	/// </summary>
	public bool isLastTargetPointValid (){
		return foundHit;
	}

	public NavigationTarget GetTarget (Vector3 userSelectionPosition){
		mouseClick = Camera.main.ScreenPointToRay(userSelectionPosition);
	 	var hits = Physics.RaycastAll(mouseClick			//all raycasts to all physics objects between
		                              , float.PositiveInfinity	//from the camera to the clicked position 
									  , layersToFilter			//ignoring objects not in currentRoom or DestinationMatcher
		                              , QueryTriggerInteraction.Collide);	//taking colliders and triggers

		ResetFilterProperties();
		FilterHitObjects(hits);

		return navigationTarget;
	}

	private void FilterHitObjects(RaycastHit[] hits){

		// RaycastAll gives no distance order, so the nearest hit is found by comparing distances,
		// not by array position.
		for (int i = 0; i < hits.Length; i++) {
			var hit = hits[i];
			FilterHitObject(hit);
		}
	}

	private void FilterHitObject (RaycastHit hit){

		if(foundHitWithDoor){
			return;
		}

		var hitObject = hit.collider.gameObject;
		var fadeComponent = hitObject.GetComponent<FadeComponent>();
		var hitRoomObject = hitObject.GetComponent<RoomObject>();

		bool hitIsDoor = hitObject.CompareTag(Constants.OpenableDoorsTagName);
		bool hitHasFadeComponent = fadeComponent != null;

		// An object is skipped only when it is fading out and its RoomObject rooms include the
		// current room; objects fading out elsewhere still count.
		bool hitIsFadingOut = hitHasFadeComponent && fadeComponent.FadeState == FadeState.fadingOut;
		bool hitObjectHasRoom = hitRoomObject != null && RoomNamesMethods.ContainsRoom(hitRoomObject.room, roomManager.currentRoomName);
		bool hitIsFadingOutWhileInSelectedRoom = hitIsFadingOut && hitObjectHasRoom;

		if(hitObject.CompareTag(Constants.PlayerTag)){
			return;
		}
		if(hitIsDoor){
			RegisterCollisionWithDoor(hit);
		}
		else if(!hitHasFadeComponent || !hitIsFadingOutWhileInSelectedRoom){
			RegisterCollision(hit, hitObject);
		}
	}

	private void RegisterCollisionWithDoor (RaycastHit hit){

		// A door is taken if nearer than the current best or if the current best is a wall, so a
		// door behind a wall still wins.
		bool objectIsCloser = hit.distance < navigationTarget.distance;
		bool objectIsWall = (navigationTarget.type == NavigationTargetType.Wall) ;
		if(objectIsCloser || objectIsWall){
			navigationTarget.UpdateTarget(hit);
			navigationTarget.type = NavigationTargetType.Door;
			foundHit        	  = true;
			foundHitWithDoor	  = true;
		}
	}

	private void RegisterCollision (RaycastHit hit, GameObject hitObject){

		if(hit.distance < navigationTarget.distance){
			navigationTarget.UpdateTarget(hit);

			bool isWall = hitObject.CompareTag (Constants.WallTagName);
			bool isSelectableObject = hitObject.CompareTag(Constants.SelectableObjectTag);
			if(isWall){
				navigationTarget.type = NavigationTargetType.Wall;
			}
			else if(isSelectableObject){
				navigationTarget.type = NavigationTargetType.SelectableObject;
			}
			else{
				navigationTarget.type = NavigationTargetType.Object;
			}
			foundHit        = true;
		}
	}

	private void ResetFilterProperties (){
		navigationTarget.Clear();
		foundHit         = false;
		foundHitWithDoor = false;
	}
}

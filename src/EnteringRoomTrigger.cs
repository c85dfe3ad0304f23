/*
 * Reports to RoomManager that the player entered roomName when a Player-tagged collider enters
 * this trigger; nothing happens if that room is already current.
 */
using UnityEngine;

public class EnteringRoomTrigger : MonoBehaviour {
	
	public RoomNames roomName;
	
	private RoomManager roomManager;

	void Start() {
		roomManager = FindObjectOfType<RoomManager>();
	}

	void OnTriggerEnter(Collider other) {
		if(roomName == roomManager.currentRoomName){
			return;
		}
		
		bool otherIsPlayer = other.gameObject.CompareTag(Constants.PlayerTag);
		if (otherIsPlayer) {
			roomManager.PlayerEnterRoom(roomName);
		}
	}
}

/*
 * Plays this particle system while the current room is among roomsToShow and stops it otherwise,
 * applying the start room in Awake and then on every OnChangeRoom.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemRoomToggle : MonoBehaviour {
	[EnumFlagAttribute]
	public RoomNames roomsToShow;

	private RoomManager roomManager;
	private ParticleSystem myParticleSystem;

	void Awake () {
		roomManager = FindObjectOfType<RoomManager>();
		myParticleSystem = GetComponent<ParticleSystem>();

		CheckParticleSystemVisibility(roomManager.startRoom);
		roomManager.OnChangeRoom += CheckParticleSystemVisibility;
	}

	private void CheckParticleSystemVisibility (RoomNames newlyEnteredRoom){
		var thisParticleSystemShouldBeVisible = RoomNamesMethods.ContainsRoom(roomsToShow, newlyEnteredRoom);

		// Checking isPlaying and isStopped keeps a room change that leaves visibility the same
		// from restarting or re-stopping the system.
		if(!thisParticleSystemShouldBeVisible && myParticleSystem.isPlaying){
			myParticleSystem.Stop();
		}
		else if ( thisParticleSystemShouldBeVisible && myParticleSystem.isStopped){
			myParticleSystem.Play();
		}
	}
}

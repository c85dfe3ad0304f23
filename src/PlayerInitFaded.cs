/*
 * Starts the player lying faded with navigation off. A coroutine polls once per frame: the
 * movement button plays the wake-up animation, and navigation returns only after the WakingUp
 * state has played through, which ends the coroutine.
 */
using System.Collections;
using UnityEngine;

public class PlayerInitFaded : MonoBehaviour {

	PlayerNavigation playerNavigation;
	PlayerAnimation playerAnimation;

	IInput inputManager;

	void Start () {
		inputManager = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();

		var player = FindObjectOfType<Player>();

		playerNavigation = player.playerNavigation;
		playerNavigation.DisableNavigation();

		playerAnimation = player.playerAnimation;
		playerAnimation.PlayFadedAnimation();

		StartCoroutine(ManagePlayerWaking());
	}
	
	IEnumerator ManagePlayerWaking(){
		bool hasPlayerWaken = false;

		while(true){
			if (!hasPlayerWaken){
				// Once the button has been seen the flag stays true and the button is no longer
				// read.
				hasPlayerWaken = inputManager.GetMovementButton();
				bool isWakingUp = hasPlayerWaken;
				if(isWakingUp){
					playerAnimation.PlayWakingUpAnimation();
				}
			}
			
			bool canGetNavigationControls = hasPlayerWaken && playerAnimation.isWakingUpCompleted();
			if(canGetNavigationControls){
				playerNavigation.EnableNavigation();
				break;
			}

			yield return null;
		}
	}
}

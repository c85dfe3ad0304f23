/*
 * A loading FSM state that freezes the player and plays an exit animation before handing over to
 * the next state. On entry, a coroutine disables input and navigation, starts the chosen
 * animation, polls once per frame until it reports completion, and then moves the FSM on. Player
 * references are cached in Start, which must run before the state is entered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlayerLoadingNextLevelState: FsmState {

    public enum PlayerLoadingAnimation {
        None,
        Fading,
        WakingUp
    }

    public PlayerLoadingAnimation animationToPlay;
    PlayerAnimation playerAnimtion;
    PlayerNavigation playerNavigation;
    IInput inputManager;

    void Start() {
        var thePlayer = FindObjectOfType<Player>();
        playerAnimtion = thePlayer.playerAnimation;
        playerNavigation = thePlayer.playerNavigation;
        inputManager = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
    }

    public override void EnterState() {
        StartCoroutine(HandlePlayerLoadingAnimation());
    }

    IEnumerator HandlePlayerLoadingAnimation() {
        inputManager.DisableInput();
        playerNavigation.DisableNavigation();
        PlayAnimation();

        // For None and WakingUp the check is true at once, so the loop never yields and the
        // transition happens inside the EnterState call itself.
        while (!isAnimationCompleted()) {
            yield return null;
        }
        TransitionToNextOrderedState();
    }

    void PlayAnimation() {
        if (animationToPlay == PlayerLoadingAnimation.Fading) {
            playerAnimtion.PlayFadeAnimation();

        }
        else if (animationToPlay == PlayerLoadingAnimation.WakingUp) {
            Debug.Log("Play waking Up animation");
        }
    }

    bool isAnimationCompleted() {
        if (animationToPlay == PlayerLoadingAnimation.Fading) {
            return playerAnimtion.isFadingCompleted();
        }
        else if (animationToPlay == PlayerLoadingAnimation.WakingUp) {
            return true;
        }
        return true;
    }

    public override void UpdateState() {
    }

    public override void ExitState() {
    }

}

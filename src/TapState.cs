/*
 * First tutorial step. On entry it shows its hint image blinking and subscribes to the player's
 * navigation target selection. The first selection fades the hint out once, and when that fade
 * completes the tutorial moves on to the next ordered state. Exiting unsubscribes and hides the
 * object.
 */
using UnityEngine;

/*
 * The first of the tutorial states, demonstrating the use of the "tap" input.
 *
 * */
public class TapState : TutorialState {

    private PlayerNavigation playerNavigation;
	
    public override void EnterState() {
        this.gameObject.SetActive(true);
        PlayBlinkingAnimation();
        Player player = FindObjectOfType<Player>();
        playerNavigation = player.playerNavigation;
        playerNavigation.OnPlayerNavigationTargetSelected += PlayerCursorClicked;
    }

    private void PlayerCursorClicked(NavigationTarget target) {
        // Selections that arrive after the final fade has begun are ignored, so the fade starts
        // only once.
        if (isTutorialStateCompleted) {
            return;
        }
        PlayFinalFade();
    }

    protected override void OnFinalFadingCompleted() {
        TransitionToNextOrderedState();
    }

    public override void UpdateState() {}

    public override void ExitState() {
        playerNavigation.OnPlayerNavigationTargetSelected -= PlayerCursorClicked;
        this.gameObject.SetActive(false);
    }
	
}

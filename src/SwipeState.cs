/*
 * Second tutorial step. On entry it shows its hint image blinking and listens for the camera
 * turning. The first turn fades the hint out once, and when that fade completes the tutorial moves
 * on to the next ordered state. Exiting stops listening and hides the object.
 */
using UnityEngine;

public class SwipeState : TutorialState {

    private CameraMovement cameraMovement;

    public override void EnterState() {
        this.gameObject.SetActive(true);
        PlayBlinkingAnimation();
        cameraMovement = FindObjectOfType<CameraMovement>();
        cameraMovement.OnChangeAngleState += CameraAngleChanged;
    }

    private void CameraAngleChanged(CameraAngleState newState) {
        // Turns after the final fade has begun are ignored, so the fade starts only once.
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
        cameraMovement.OnChangeAngleState -= CameraAngleChanged;
        this.gameObject.SetActive(false);
    }

}

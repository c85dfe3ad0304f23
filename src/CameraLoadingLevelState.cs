/*
 * Plays the exit transition of a level load as one state of the loading FSM: on entry it fades the
 * screen effects and the UI out, lifts the camera, fades the global audio volume to zero and stops
 * any lightning, all over sceneActivationDelay seconds. Start must run before EnterState, because
 * it adds the movement amount and the durations to the shared iTween tables. The sound fade is the
 * only tween with a completion callback. That callback ends the FSM, whose running state
 * LevelLoader waits on before activating the next scene.
 */
using System.Collections;
using UnityEngine;

public class CameraLoadingLevelState: FsmState {
    public float sceneActivationDelay;
    public ScreenFadeEffect[] screenFades;
    public ScreenUIFader UIFader;

    CameraMovement cameraMovement;
    /// <summary>
    /// No callbacks here: the camera lift runs alongside the fades and nothing waits for it.
    /// </summary>
    Hashtable cameraUpMovementAnimation = iTween.Hash(
                                              "easetype", iTween.EaseType.linear,
                                              "looptype", iTween.LoopType.none
                                          );
    Hashtable soundFadeOutAnimation = iTween.Hash(
                                          "easetype",iTween.EaseType.linear,
                                          "looptype",iTween.LoopType.none,
                                          "onupdate","OnVolumeUpdate",
                                          "oncomplete","OnCompleteAnimations"
                                      );

    void Start() {
        cameraMovement = FindObjectOfType<CameraMovement>();
        var finalAmountOfYMovement = new Vector3(0,6,0);
        cameraUpMovementAnimation.Add("amount",finalAmountOfYMovement);
        cameraUpMovementAnimation.Add("time",sceneActivationDelay);
        soundFadeOutAnimation.Add("time",sceneActivationDelay);
    }

    void FadeScreen() {
        foreach (var screenFade in screenFades) {
            if (!screenFade.enabled) {
                screenFade.enabled = true;
            }
            screenFade.EndScene(sceneActivationDelay);
        }
        UIFader.FadeOut(sceneActivationDelay);
    }

    void MoveCameraUp() {
        iTween.MoveBy(cameraMovement.gameObject,cameraUpMovementAnimation);
    }

    void FadeSound() {
        // The fade starts from the listener's current volume, so there is no jump wherever the
        // volume was left.
        soundFadeOutAnimation.Add("from",AudioListener.volume);
        soundFadeOutAnimation.Add("to",0f);
        iTween.ValueTo(gameObject,soundFadeOutAnimation);
    }

    void OnVolumeUpdate(float newVolume) {
        AudioListener.volume = newVolume;
    }

    void StopLighting() {
        var lightningEffect = FindObjectOfType<LightningEffect>();
        if (lightningEffect) {
            lightningEffect.End();
        }
    }

    void OnCompleteAnimations() {
        MyFsm.EndFsm();
    }

    public override void EnterState() {
        FadeScreen();
        MoveCameraUp();
        FadeSound();
        StopLighting();
    }

    public override void UpdateState() {
    }

    public override void ExitState() {
    }

}

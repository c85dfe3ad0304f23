/*
 * Runs the tutorial as a small state machine. On Start it registers the tap and swipe hint states,
 * plus itself as the final cleanup state, then enters the tap state. Reaching cleanup marks the
 * tutorial completed in progress and destroys this object.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class Tutorial : FsmState {

    public FsmState TapIconState;
    public FsmState SwipeIconState;

    private Fsm tutorialFsm;
    
    private enum States {
        TapState = 1,
        SwipeState = 2,
        CleanUp = 3
    }
    
	void Start () {
        tutorialFsm = new Fsm();
        TapIconState.InitState((int) States.TapState, tutorialFsm);
        SwipeIconState.InitState((int) States.SwipeState, tutorialFsm);
        InitState((int) States.CleanUp, tutorialFsm);
        tutorialFsm.TransitionTo((int) States.TapState);
    }

    public override void EnterState() {
        SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isTutorialCompleted = true;
        Destroy(gameObject);
    }
    
    public override void UpdateState() {}

    public override void ExitState() {}
}

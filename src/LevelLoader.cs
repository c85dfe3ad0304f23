/*
 * Loads the next level while a sequence of FSM loading states plays, and keeps the new scene from
 * activating for as long as that FSM reports it is running.
 */
using UnityEngine;

public class LevelLoader: SceneLoader {

    const int START_STATE = 0;
    public FsmState[] LoadingStates;

    Fsm loadingFSM;

    public void Start() {
        InitFSM();
    }

    void InitFSM() {
        loadingFSM = new Fsm();
        for (int i = 0; i < LoadingStates.Length; i++) {
            var state = LoadingStates[i];
            // Each state receives its array index, so START_STATE 0 refers to the first entry.
            state.InitState(i,loadingFSM);
        }
    }

    public void Load() {
        StartCoroutine(LoadGameScene());
    }

    protected override void BeforeStartLoadingLevel() {
        loadingFSM.TransitionTo(START_STATE);
    }

    protected override bool ShouldWaitForSetup() {
        return loadingFSM.IsRunning;
    }
}

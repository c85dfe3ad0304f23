/*
 * A small state machine over FsmState components registered under integer ids. A transition
 * exits the current state and enters the next; a transition to an unknown id ends the machine.
 */
using System.Collections.Generic;

public class Fsm {

    private Dictionary<int, FsmState> states = new Dictionary<int, FsmState>();

    public FsmState CurrentState { get; private set; }
    public bool IsRunning { get; private set; }

    public void AddState(int id, FsmState state) {
        states[id] = state;
    }

    public void TransitionTo(int id) {
        FsmState nextState;
        if (!states.TryGetValue(id, out nextState)) {
            EndFsm();
            return;
        }
        if (CurrentState != null) {
            CurrentState.ExitState();
        }
        CurrentState = nextState;
        IsRunning = true;
        CurrentState.EnterState();
    }

    public void EndFsm() {
        if (CurrentState != null) {
            CurrentState.ExitState();
        }
        CurrentState = null;
        IsRunning = false;
    }

}

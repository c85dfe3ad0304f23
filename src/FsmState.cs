/*
 * Base for the states of an Fsm. InitState registers the state under its id; while it is the
 * machine's current state it is updated every frame. The next ordered state is the one at id + 1.
 */
using UnityEngine;

public abstract class FsmState : MonoBehaviour {

    private int id;

    public Fsm MyFsm { get; private set; }

    public void InitState(int id, Fsm fsm) {
        this.id = id;
        MyFsm = fsm;
        fsm.AddState(id, this);
    }

    public abstract void EnterState();
    public abstract void UpdateState();
    public abstract void ExitState();

    protected void TransitionToNextOrderedState() {
        MyFsm.TransitionTo(id + 1);
    }

    private void Update() {
        if (MyFsm != null && MyFsm.CurrentState == this) {
            UpdateState();
        }
    }

}

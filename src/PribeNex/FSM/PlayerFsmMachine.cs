/*
 * Relays update, fixed update, pause and resume to the current player state and does nothing while
 * none is set. Each method runs only when called from outside.
 */
using PribeNex;
public class PlayerFsmMachine : FsmBaseMachine<PlayerFsmState> {



    public void FsmUpdate() {
        if (CurrentState != null) {
            CurrentState.OnUpdateState();
        }
    }

    public void FsmFixedUpdate() {
        if (CurrentState != null) {
            CurrentState.OnFixedUpdateState();
        }
    }


    public void FsmPauseState() {
        if (CurrentState != null) {
            CurrentState.OnPauseState();
        }
    }

    public void FsmResumeState() {
        if (CurrentState != null) {
            CurrentState.OnResumeState();
        }
    }



}

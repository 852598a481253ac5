namespace PribeNex
{
    /// <summary>
    /// Adds pause, resume and update hooks to FsmBaseState. PlayerFsmMachine calls them only on its
    /// current state, not on every state.
    /// </summary>
    public abstract class PlayerFsmState : FsmBaseState {

        public PlayerFsmMachine fsm;

        /// <summary>
        /// FSM patter - when fsm is paused, all states should receive this notification.
        /// </summary>
        public abstract void OnPauseState();

        /// <summary>
        /// FSM patter - when fsm is resumed, all states should receive this notification.
        /// </summary>
        public abstract void OnResumeState();

        /// <summary>
        /// FSM pattern - when fsm is updated, this message is relayed to all its states.
        /// </summary>
        public abstract void OnUpdateState();

        /// <summary>
        /// Called when fsm updates the fixed update.
        /// </summary>
        public abstract void OnFixedUpdateState();
    }
}

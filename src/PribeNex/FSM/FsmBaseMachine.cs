using System.Collections.Generic;

namespace PribeNex
{
    public class FsmBaseMachine<T> where T : FsmBaseState
    {
        private readonly List<T> _states = new List<T>();

        public T CurrentState { get; private set; }

        public void AddState(T state)
        {
            if (!_states.Contains(state))
                _states.Add(state);
        }

        /// <summary>
        /// Leaves the current state (if any) and enters the given one.
        /// </summary>
        public void RunFSM(T state)
        {
            string fromState = CurrentState != null ? CurrentState.GetType().Name : string.Empty;

            if (CurrentState != null)
                CurrentState.OnExitState(state.GetType().Name);

            CurrentState = state;
            CurrentState.OnEnterState(fromState);
        }

        /// <summary>
        /// Follows the current state's transition of that name; does nothing when it has none.
        /// </summary>
        public void DoTransition(string transitionName)
        {
            if (CurrentState == null)
                return;

            FsmTransition transition = CurrentState.GetTransition(transitionName);
            if (transition == null)
                return;

            T target = transition.target as T;
            if (target != null && _states.Contains(target))
                RunFSM(target);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace PribeNex
{
    public abstract class FsmBaseState : MonoBehaviour
    {
        private readonly List<FsmTransition> _transitions = new List<FsmTransition>();

        public void AddTransition(FsmTransition transition)
        {
            _transitions.Add(transition);
        }

        internal FsmTransition GetTransition(string transitionName)
        {
            return _transitions.Find(o => o.name == transitionName);
        }

        /// <summary>
        /// FSM pattern - called when the fsm enters this state, with the name of the state it left.
        /// </summary>
        public abstract void OnEnterState(string fromState);

        /// <summary>
        /// FSM pattern - called when the fsm leaves this state, with the name of the state it goes to.
        /// </summary>
        public abstract void OnExitState(string toState);
    }
}

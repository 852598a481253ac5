namespace PribeNex
{
    /// <summary>
    /// FSM pattern - a named way out of a state, leading to the target state.
    /// </summary>
    public class FsmTransition
    {
        public readonly string name;
        public readonly FsmBaseState target;

        public FsmTransition(string name, FsmBaseState target)
        {
            this.name = name;
            this.target = target;
        }
    }
}

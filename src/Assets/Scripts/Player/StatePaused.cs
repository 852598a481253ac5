/*
 * Player state while paused. All callbacks are empty, so calls relayed through the FSM leave the
 * player untouched.
 */
using PribeNex;
using UnityEngine;

public class StatePaused : PlayerFsmState
{
    public override void OnEnterState(string fromState)
    {
    }

    public override void OnExitState(string toState)
    {
    }

    public override void OnUpdateState()
    {
    }

    public override void OnFixedUpdateState()
    {
    }

    public override void OnPauseState()
    {
    }

    public override void OnResumeState()
    {
    }
}

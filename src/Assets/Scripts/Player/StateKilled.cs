/*
 * Player state entered on death. After 1.2 seconds of real time it tells the PlayerController that
 * the killed animation is done. All other callbacks are empty.
 */
using PribeNex;
using System.Collections;
using UnityEngine;

public sealed class StateKilled : PlayerFsmState
{
    private PlayerController _playerController;

    private void Awake()
    {
        _playerController = GetComponent<PlayerController>();
    }

    private IEnumerator GameOverDelayed()
    {
        // A realtime wait still ends when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1.2f);
        _playerController.OnKilledAnimationDone();
    }

    public override void OnEnterState(string fromState)
    {
        StopCoroutine("GameOverDelayed");
        StartCoroutine("GameOverDelayed");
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

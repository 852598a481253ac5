/*
 * Runs one timed powerup. Activate creates its UI icon once, then restarts a Timer coroutine that
 * drains the icon's fill, holds while paused and calls Deactivate on expiry. Deactivate reports to
 * the PowerupManager passed to Init, so Init must run first, and then clears the icon and the
 * timer.
 */
using System.Collections;
using UnityEngine;

public abstract class BasePowerup : MonoBehaviour
{
    public UI_Panel_InGame inGameUI;
    public abstract PowerupType Type { get; }
    private UiTimerIcon _icon;

    private PowerupManager _powerupManager;
    private bool _isPaused;

    public void Init(PowerupManager powerupManager)
    {
        _powerupManager = powerupManager;
    }

    public virtual void Activate(float time)
    {
        if (_icon == null)
        {
            _icon = inGameUI.CreatePowerupIcon(Type.ToString());
        }
        _isPaused = false;
        // Stopping the old timer first means that re-activating restarts the full duration instead
        // of running two timers. A time of 0 or less skips the loop and deactivates at once.
        StopCoroutine("Timer");
        StartCoroutine("Timer", time);
    }

    public virtual void Deactivate()
    {
        _powerupManager.OnDeactivated(this);
        Clear();
    }

    public virtual void Pause()
    {
        _isPaused = true;
    }

    public virtual void Resume()
    {
        _isPaused = false;
    }

    public virtual void Clear()
    {
        if (_icon != null)
        {
            Destroy(_icon.gameObject);
        }

        _isPaused = false;
        StopCoroutine("Timer");
    }

    private IEnumerator Timer(float time)
    {
        var elapsedTime = 0f;
        while (elapsedTime < time)
        {
            if (_icon != null)
            {
                _icon.SetFillAmount(1f - (elapsedTime / time));
            }
            while (_isPaused)
            {
                yield return null;
            }
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        Deactivate();
    }
}

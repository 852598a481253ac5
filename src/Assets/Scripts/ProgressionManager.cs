/*
 * Drives a run's difficulty. When a run starts, it picks a duration between the remote minimum and
 * maximum. Each frame it turns the time elapsed into a progression from 0 to 1 and hands that to
 * every IProgressionObject it found at Start. GlobalMessenger events start, stop and resume the
 * clock. FreezeProgression and PauseProgression stop progression from advancing but leave the
 * session timer running.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//Raises the run's progression from 0 to 1 over a remote-set time and applies it to every progression object
public class ProgressionManager : MonoBehaviour
{
    private List<IProgressionObject> _progressionObjects = new List<IProgressionObject>();
    private float _progressionTime;
    private float _elapsedTime;
    /// <summary>
    /// _sessionTime counts the whole run, including frozen and paused time; _elapsedTime counts
    /// only time that moves progression forward.
    /// </summary>
    private float _sessionTime;
    private bool _isRunning;
    private bool _isFrozen;
    private bool _isPaused;

    public int TotalSessionTime
    {
        // Truncated to whole seconds, so 12.9 seconds reads as 12.
        get { return (int)_sessionTime; }
    }

    private void Awake()
    {
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
        GlobalMessenger.OnRevive += OnRevive;
    }

    private void Start()
    {
        // The list is taken once, and FindObjectsOfType returns only active objects, so objects
        // that appear later get no progression.
        _progressionObjects = FindObjectsOfType<MonoBehaviour>().OfType<IProgressionObject>().ToList();
    }

    private void Update()
    {
        if (!_isRunning)
            return;
        _sessionTime += Time.deltaTime;
        //Jet and boosts hold the progression, the tutorial pauses it
        if (_isFrozen || _isPaused)
            return;
        _elapsedTime += Time.deltaTime;
        ApplyProgression();
    }

    private void ApplyProgression()
    {
        // For example, with _progressionTime 120 and _elapsedTime 30, progression is 0.25; past
        // 120 seconds it stays at 1.
        float progression = Mathf.Clamp01(_elapsedTime / _progressionTime);
        foreach (var o in _progressionObjects)
        {
            o.ApplyProgression(progression);
        }
    }

    public void FreezeProgression()
    {
        _isFrozen = true;
    }

    public void UnfreezeProgression()
    {
        _isFrozen = false;
    }

    public void PauseProgression()
    {
        _isPaused = true;
    }

    public void PlayProgression()
    {
        _isPaused = false;
    }

    private void OnStartRun()
    {
        // The float cast selects the float overload of Random.Range, whose result can fall
        // anywhere from the minimum to the maximum.
        _progressionTime = Random.Range((float)RemoteData.PROGRESSION_TIME_MIN, RemoteData.PROGRESSION_TIME_MAX);
        _elapsedTime = 0;
        _sessionTime = 0;
        _isFrozen = false;
        _isPaused = false;
        _isRunning = true;
        // Applied at once so that every object starts the run at progression 0 rather than at the
        // last run's value.
        ApplyProgression();
    }

    private void OnPlayerKilled()
    {
        _isRunning = false;
    }

    private void OnRevive()
    {
        // Revive does not reset the clocks, so progression continues from where the player died.
        _isRunning = true;
    }

    private void OnResetAndLoadMainScreen()
    {
        _isRunning = false;
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;
        GlobalMessenger.OnRevive -= OnRevive;
    }
}

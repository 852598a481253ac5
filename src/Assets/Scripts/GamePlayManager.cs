/*
 * Logs the player in at start, then takes each run from start through pause, death, revive,
 * mystery boxes and the result screen back to the main menu. Login success and a real-time timeout
 * race in Start and OnLoginDone, and whichever comes first decides. The _isRunning and _isPaused
 * flags make repeated start, pause and resume calls do nothing. _afterRun marks a run that is not
 * simulated, so the post-run checks happen once when the menu loads again. Time.timeScale is set
 * to zero while paused and restored to one on resume, on start and on menu load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//Runs the game on Fasade: the login at start, a run from the main menu to the result screen and back
public class GamePlayManager : MonoBehaviour
{
    //Time from the start of a run until the runner takes input
    public float runUnderWayDelay = 1f;

    /// <summary>
    /// Set by whichever of the timeout or the login answer comes first, so only one error popup or
    /// menu load ever happens.
    /// </summary>
    private bool _loginAnswered;
    private bool _isRunning;
    private bool _isPaused;
    private bool _afterRun;

    private IEnumerator Start()
    {
        if (!FBProxy.IsFbInitialized())
        {
            FBProxy.Instance.InitFacebook(FBProxy.Instance.InitializeFbAnalytics);
        }
        GsController.Login(OnLoginDone);

        // Real-time wait, so the timeout still runs out when timeScale is zero.
        yield return new WaitForSecondsRealtime(ConstData.GS_INIT_TIMEOUT);
        if (!_loginAnswered)
        {
            _loginAnswered = true;
            PopupManager.Instance.CreatePopup(PopupType.Error, new ErrorPopupData(ErrorCode.E01));
        }
    }

    private void OnLoginDone(bool success)
    {
        // An answer that arrives after the timeout popup is ignored.
        if (_loginAnswered)
            return;
        _loginAnswered = true;

        if (!success)
        {
            PopupManager.Instance.CreatePopup(PopupType.Error, new ErrorPopupData(ErrorCode.E02));
            return;
        }
        //Skins follow the inventory that came with the login
        SkinManager.Instance.InitializeSkinManager();
        LoadMainScreen();
    }

    public void StartGame()
    {
        if (_isRunning)
            return;
        _isRunning = true;
        _isPaused = false;
        // Simulated runs leave this false, so LoadMainScreen skips the unique-skin, rate-us and
        // change-log checks.
        _afterRun = !Balancer.SIMULATOR;
        Time.timeScale = 1;

        GlobalMessenger.OnStartRun?.Invoke();
        Fasade.Instance.uiManager.SwitchPanel(UIGamePlayPanel.InGame);
        // Started by name so that StopCoroutine("RunUnderWay") in LoadMainScreen can stop it.
        StartCoroutine("RunUnderWay");
    }

    private IEnumerator RunUnderWay()
    {
        // Scaled time, so pausing during the delay lengthens it.
        yield return new WaitForSeconds(runUnderWayDelay);
        if (TutorialManager.IS_IN_TUTORIAL)
        {
            TutorialManager.Instance.InitializeTutorial();
        }
        else
        {
            Fasade.Instance.playerController.OnUnlockInputTriggered();
        }
    }

    public void PauseGame()
    {
        // Pausing is refused outside a run, and a second pause while already paused does nothing.
        if (!_isRunning || _isPaused)
            return;
        _isPaused = true;
        Time.timeScale = 0;
        GlobalMessenger.OnPauseGame?.Invoke(true);
        Fasade.Instance.uiManager.SwitchPanel(UIGamePlayPanel.PauseGame);
    }

    public void ResumeGame()
    {
        if (!_isPaused)
            return;
        _isPaused = false;
        Time.timeScale = 1;
        GlobalMessenger.OnPauseGame?.Invoke(false);
        Fasade.Instance.uiManager.SwitchPanel(UIGamePlayPanel.InGame);
    }

    public void OnPlayerKilled()
    {
        // Clearing this stops the player from pausing during the death sequence.
        _isRunning = false;
        GlobalMessenger.OnPlayerKilled?.Invoke();
    }

    public void OnKilledAnimationDone()
    {
        //Simulated runs stay off the player's records: no revive, boxes or results
        if (Balancer.SIMULATOR)
        {
            LoadMainScreen();
            return;
        }
        SesionStats stats = Fasade.Instance.sesionStats;
        // Cancelling the revive leads to the mystery boxes and then the result screen; reviving
        // resumes the run.
        PopupManager.Instance.CreatePopup(PopupType.Revive, new RevivePopupData
        {
            tokenPrice = stats.GetCurrentReviveCost(),
            numberOfReviwes = stats.GetNumberOfReviwesInCurrentSession(),
            onRevive = OnRevive,
            onCacnel = ShowEarnedMysteryBoxes
        });
    }

    private void OnRevive()
    {
        _isRunning = true;
        GlobalMessenger.OnRevive?.Invoke();
    }

    //Mystery boxes earned in the run open one after another, then the result screen
    private void ShowEarnedMysteryBoxes()
    {
        if (Fasade.Instance.sesionStats.IsMysteryBoxAvailable())
        {
            // Passes itself as the callback, so each closed box checks again. With two boxes
            // available, two popups open one after another, then the result screen.
            PopupManager.Instance.CreatePopup(PopupType.MysteryBox, new MysteryBoxPopupPopupData(ShowEarnedMysteryBoxes));
        }
        else
        {
            Fasade.Instance.uiManager.SwitchPanel(UIGamePlayPanel.ResultScreen);
        }
    }

    public void LoadMainScreen()
    {
        // Stops a pending input unlock, so going back to the menu during the start delay neither
        // unlocks input nor starts the tutorial.
        StopCoroutine("RunUnderWay");
        _isRunning = false;
        _isPaused = false;
        Time.timeScale = 1;

        GlobalMessenger.OnResetAndLoadMainScreen?.Invoke();
        Fasade.Instance.uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);

        if (_afterRun)
        {
            // Cleared first, so the post-run checks run once per finished run.
            _afterRun = false;
            SkinManager.Instance.TryToUnlockUniqueSkinDelayed();
            CountRunForRateUs();
            ChangeLogController.Instance.CheckChangeLog();
        }
    }

    private void CountRunForRateUs()
    {
        int runs = PlayerPrefs.GetInt("rateUsCounter", 0);
        // A negative stored count stops both the counting and the popup.
        if (runs < 0)
            return;
        runs++;
        PlayerPrefs.SetInt("rateUsCounter", runs);
        // The count keeps growing, so once it reaches the threshold the popup appears after every
        // later run. With a threshold of 5 it shows on runs 5, 6, 7 and so on.
        if (runs >= RemoteData.RATE_US_POPUP_RUN_COUNT)
        {
            PopupManager.Instance.CreatePopup(PopupType.RateUs, new RateUsPopupData());
        }
    }

    public void ReloadGame()
    {
        SceneManager.LoadScene(0);
    }
}

/*
 * Runs the swipe tutorial. IS_IN_TUTORIAL comes from PlayerPrefs. Start shows the first label and
 * raises OnTutorialStarted, and InitializeTutorial then swaps the label for a hand animation and
 * pauses progression. Each triggered swipe step locks the other directions, and Update freezes
 * time until the matching OnSwipe call returns to EverythingLocked, which unfreezes time.
 * FinishTutorial shows the closing label. Two seconds later, HideLabel runs OnTutorialDone, which
 * saves completion, resumes progression and raises OnTutorialDone.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MSingleton<TutorialManager>
{
    /// <summary>
    /// Static, so it can be read without the instance. It is true until Awake loads the saved
    /// value.
    /// </summary>
    public static bool IS_IN_TUTORIAL = true;

    public bool tutorialInitialized;
    public StateMovement statemovement;
    TutorialStep _currentStep;
    public Animator uiAnimation;
    public Text tutorialLabel;

    public override void Awake()
    {
        base.Awake();
        // A missing key defaults to 1, so a new player starts in the tutorial.
        IS_IN_TUTORIAL = PlayerPrefs.GetInt("IS_IN_TUTORIAL_2",1)==1;
    }

    private void Start()
    {
        if (IS_IN_TUTORIAL)
        {
            GlobalMessenger.OnTutorialStarted.Invoke();
            tutorialLabel.transform.parent.gameObject.SetActive(true);            
            tutorialLabel.text = Language.Get("__TUTORIAL_01");
        }
    }

    /// <summary>
    /// Called from Jump Zone Effect on Player first time touch with ground
    /// </summary>
    public void InitializeTutorial()
    {
        //Don't even let player listen to texts
        tutorialLabel.transform.parent.gameObject.SetActive(false);
        tutorialLabel.text = string.Empty;

        uiAnimation.gameObject.SetActive(true);
        // Progression stays paused until OnTutorialDone resumes it.
        Fasade.Instance.progressionManager.PauseProgression();
        tutorialInitialized = true;
    }

    void OnTutorialDone()
    {
        PlayerPrefs.SetInt("IS_IN_TUTORIAL_2",0);
        uiAnimation.gameObject.SetActive(false);
        Fasade.Instance.progressionManager.PlayProgression();
        IS_IN_TUTORIAL = false;
        GlobalMessenger.OnTutorialDone.Invoke();
    }



    public void ActivateTutorialStep(TutorialStep newTutorialStep)
    {
        _currentStep = newTutorialStep;
        switch (newTutorialStep)
        {
            case TutorialStep.EverythingLocked:
                tutorialLabel.transform.parent.gameObject.SetActive(false);
                tutorialLabel.text = string.Empty;
                // Playing at normalized time 0 restarts the clip from its beginning.
                uiAnimation.Play("Idle", 0, 0f);
                // Clearing first stops locks piling up from earlier steps. This step locks all
                // four directions, while each swipe step locks three and leaves only the expected
                // one free.
                statemovement.currentLock.Clear();
                statemovement.currentLock.Add(InputLock.LockDown);
                statemovement.currentLock.Add(InputLock.LockUp);
                statemovement.currentLock.Add(InputLock.LockLeft);
                statemovement.currentLock.Add(InputLock.LockRight);
                SoundManager.Instance.PlaySingleSfx(Sfx_Single.TutorialStepDone);
                SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
                break;
            case TutorialStep.SwipeLeft:
                statemovement.currentLock.Clear();
                statemovement.currentLock.Add(InputLock.LockDown);
                statemovement.currentLock.Add(InputLock.LockUp);
                statemovement.currentLock.Add(InputLock.LockRight);
                uiAnimation.Play("Left", 0, 0f);
                break;
            case TutorialStep.SwipeRight:
                statemovement.currentLock.Clear();
                statemovement.currentLock.Add(InputLock.LockDown);
                statemovement.currentLock.Add(InputLock.LockUp);
                statemovement.currentLock.Add(InputLock.LockLeft);
                uiAnimation.Play("Right", 0, 0f);
                break;
            case TutorialStep.SwipeDown:
                statemovement.currentLock.Clear();
                statemovement.currentLock.Add(InputLock.LockUp);
                statemovement.currentLock.Add(InputLock.LockLeft);
                statemovement.currentLock.Add(InputLock.LockRight);
                uiAnimation.Play("Down", 0, 0f);
                break;
            case TutorialStep.SwipeUp:
                statemovement.currentLock.Clear();
                statemovement.currentLock.Add(InputLock.LockDown);
                statemovement.currentLock.Add(InputLock.LockLeft);
                statemovement.currentLock.Add(InputLock.LockRight);
                uiAnimation.Play("Up", 0, 0f);
                break;
            case TutorialStep.FinishTutorial:
                // Time must be restored before OnTutorialDonePopupClosed schedules HideLabel.
                // Invoke uses scaled time, so at timeScale 0 the 2 s delay would never pass.
                Time.timeScale = 1;
                //Simulate popup Close
                OnTutorialDonePopupClosed();
                break;
        }
    }

    private void OnTutorialDonePopupClosed()
    {
        statemovement.currentLock.Clear();
        Time.timeScale = 1;
        tutorialLabel.transform.parent.gameObject.SetActive(true);
        tutorialLabel.text = Language.Get("__TUTORIAL_02");
        // The delay runs in scaled time, so a later timeScale of 0 would hold HideLabel back.
        Invoke("HideLabel", 2f);
    }

    void HideLabel()
    {
        tutorialLabel.transform.parent.gameObject.SetActive(false);
        OnTutorialDone();
    }

    /// <summary>
    /// Resets the saved flag and label but leaves _currentStep as it was.
    /// </summary>
    public void ResetTutorial()
    {
        PlayerPrefs.SetInt("IS_IN_TUTORIAL_2", 1);
        IS_IN_TUTORIAL = true;
        tutorialInitialized = false;
        tutorialLabel.transform.parent.gameObject.SetActive(true);
        tutorialLabel.text = Language.Get("__TUTORIAL_01");
        GlobalMessenger.OnTutorialStarted.Invoke();
    }

    /// <summary>
    /// Re-applies timeScale every frame while in the tutorial: 0 during swipe steps and 1 in
    /// EverythingLocked. FinishTutorial and other steps leave it unchanged.
    /// </summary>
    private void Update()
    {
        if (!IS_IN_TUTORIAL)
        {
            return;
        }
        switch (_currentStep)
        {
            case TutorialStep.EverythingLocked:
                Time.timeScale = 1;
                break;
            case TutorialStep.SwipeRight:
                Time.timeScale = 0;
                break;
            case TutorialStep.SwipeLeft:
                Time.timeScale = 0;
                break;
            case TutorialStep.SwipeUp:
                Time.timeScale = 0;
                break;
            case TutorialStep.SwipeDown:
                Time.timeScale = 0;
                break;
        }
    }

	/// <summary>
	/// Completing any step returns to EverythingLocked, which locks all input and plays the success
	/// sounds.
	/// </summary>
	private void OnTutorialStepDone()
    {
        ActivateTutorialStep(TutorialStep.EverythingLocked);
    }

    /// <summary>
    /// -1 completes only SwipeLeft and 1 completes only SwipeRight. Other values, or a non-matching
    /// step, change nothing.
    /// </summary>
    public void OnSwipe(int direction)
    {
        if(direction == -1 && _currentStep == TutorialStep.SwipeLeft)
        {
            OnTutorialStepDone();
        }
        if (direction == 1 && _currentStep == TutorialStep.SwipeRight)
        {
            OnTutorialStepDone();
        }
    }

    public void OnSwipeDown()
    {
        if(_currentStep == TutorialStep.SwipeDown)
        {
            OnTutorialStepDone();
        }
    }

    public void OnSwipeUp()
    {
        if (_currentStep == TutorialStep.SwipeUp)
        {
            OnTutorialStepDone();
        }
    }
}

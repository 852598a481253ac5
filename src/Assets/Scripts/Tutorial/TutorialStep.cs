/// <summary>
/// Tutorial steps, from everything locked through four swipes to finish.
/// </summary>
public enum TutorialStep
{
    EverythingLocked,
    SwipeLeft,
    SwipeRight,
    SwipeUp,
    SwipeDown,
    FinishTutorial
}

/// <summary>
/// Names the UI panels that UI_GamePlayManager switches between and looks up.
/// </summary>
public enum UIGamePlayPanel
{
    Empty,
    MainMenu,
    InGame,
    PauseGame,
    ResultScreen,
    Shop,
    Settings,
    LeaderBoards,
    Contest,
    Awards,
    Zombies
}

/*
 * Switches panels keyed by UIGamePlayPanel. GetPanel returns the panel of a given type as T, or
 * null when no panel matches or the panel is not a T.
 */
using System.Linq;
using MUI;

//Switches the game's UI panels
public class UI_GamePlayManager : MController<UIGamePlayPanel>
{
    private void Start()
    {
        if (showDefaultPanel)
        {
            ShowDefaultPanel();
        }
    }

    public T GetPanel<T>(UIGamePlayPanel panelType) where T : MBaseView
    {
        return panels.SingleOrDefault(o => o.Type == panelType) as T;
    }
}

/*
 * Leaderboards screen that also takes the player through a Facebook login. OnButtonJoinCompetition
 * opens a waiting popup, logs in through FBProxy and then connects the user via GsController. The
 * popup's close action is stored in _dectroyWaitingScreen and invoked on both the failure path and
 * the success path. Show turns the top-bar background on and OnHided turns it off. The
 * sub-category controller is activated after the show transition, and its subcategories are hidden
 * on either kind of hide.
 */
using MUI;
using System;
using UnityEngine;


public class UI_Panel_Leaderboards : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;
    private Action _dectroyWaitingScreen;
    public ViewSubCategoryController subController;


    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.LeaderBoards;
        }
    }


    private void Update()
    {
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonBack();
        }
    }

    public override void Show()
    {
        UiTopBar.Instance.SetUiBackground(true);
        UiTopBar.Instance.SetVisible(false, false, false, false, false);
        base.Show();
    }

    public override void OnShowed()
    {
        // Activated only once the show transition has finished, not in Show.
        subController.Activate();
        base.OnShowed();
    }

    public void OnButtonBack()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    public void OnButtonJoinCompetition()
    {
        _dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
        FBProxy.Instance.LoginToFacebook( OnLoginToFacebookDone );
    }

    void OnLoginToFacebookDone(bool succes)
    {
        if(!succes)
        {
            // On failure the waiting popup is closed here. On success it stays open until the
            // GsController connection finishes.
            _dectroyWaitingScreen();
            PopupManager.Instance.CreateTooltip (Language.Get ("__ERROR_TOOLTIP"));
        }else
        {
            GsController.ConnectUserToGSviaFB(OnPlayerConnectedToGSviaFacebook);
        }
    }

    void OnPlayerConnectedToGSviaFacebook()
    {
        _dectroyWaitingScreen ();
        // The FB_LOGIN bonus is claimed with no callback, so the tooltip and the switch to the
        // main menu don't wait for it.
        GsController.ClaimBonus (BonusCode.FB_LOGIN, null);
        PopupManager.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));
        uiManager.SwitchPanel (UIGamePlayPanel.MainMenu);
    }

    public void OnButtonOpenTournament()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Contest);
    }


    public void OnButtonInvite()
    {
        FBProxy.Instance.OpenInviteDialog ();
    }

    public override void Hide()
    {
        subController.HideAllSubcategories();
        base.Hide();
    }

    public override void HideImmediately()
    {
        subController.HideAllSubcategories();
        base.HideImmediately();
    }

    public override void OnHided()
    {
        UiTopBar.Instance.SetUiBackground(false);
        base.OnHided();
    }
}

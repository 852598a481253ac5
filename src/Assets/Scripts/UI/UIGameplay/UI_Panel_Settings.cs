/*
 * Settings screen. Show fills the user id label, the remote-settings id and the login and quit
 * buttons, and OnShowed syncs the quality label and buttons with QualityManager. The quality
 * buttons change the profile and re-sync, which keeps the button for the active profile
 * non-interactable. Language change, tutorial replay and back all return to the main menu. The
 * Facebook login flow matches the leaderboards panel: waiting popup, FBProxy login, GsController
 * connection, then the bonus claim and the main menu.
 */
using MUI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Settings : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;

    public Text remoteSettingsIDLabel;
    public Text uidLabel;
    public Button lowQuality;
    public Button highQuality;
    private Action _dectroyWaitingScreen;

    public Text qualityLabel;
    public GameObject socialLoginBtn;
    public GameObject quitBtn;


    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.Settings;
        }
    }

    private void Update()
    {
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonBack();
        }
    }

    public void OnButtonBack()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    public override void Show()
    {
        UiTopBar.Instance.SetUiBackground(true);
        UiTopBar.Instance.SetVisible(true, true, false, false, false);
        base.Show();

        // The id label is a one-character login flag followed by gsUserID. A social user with id
        // abc shows 1abc, and a non-social one shows 0abc.
        string loginPrefix = GameData.Instance.isSocial == true ? "1" : "0";
        uidLabel.text = loginPrefix + GameData.gsUserID;

        socialLoginBtn.SetActive(!GameData.Instance.isSocial);
        // The quit button is shown only on Android.
        quitBtn.SetActive(Application.platform == RuntimePlatform.Android);
        remoteSettingsIDLabel.text = RemoteData.REMOTE_SETTINGS_ID;
    }

    public override void OnShowed()
    {
        base.OnShowed();
        RefreshQualityLabel();
    }

    void RefreshQualityLabel()
    {
        // Any profile other than High is shown as Low.
        if(QualityManager.Instance.curerentQualityProfile == QualityProfile.High)
        {
            qualityLabel.text = Language.Get("__QUALITY_SETTINGS") + ": " + Language.Get("__HIGH");
            highQuality.interactable = false;
            lowQuality.interactable = true;
        }else
        {
            qualityLabel.text = Language.Get("__QUALITY_SETTINGS") + ": " + Language.Get("__LOW");
            highQuality.interactable = true;
            lowQuality.interactable = false;
        }
    }

    public void OnButtonReloadGame()
    {
        Fasade.Instance.gamePlayManager.ReloadGame();
    }

    public void OnButtonLowQuality()
    {
        QualityManager.Instance.SetQuality(QualityProfile.Low);
        RefreshQualityLabel();
    }

    public void OnButtonHighQuality()
    {
        QualityManager.Instance.SetQuality(QualityProfile.High);
        RefreshQualityLabel();
    }

    public void OnButtonQuit()
    {
        Application.Quit();
    }

    public void OnBtnReplyTutorial()
    {
        TutorialManager.Instance.ResetTutorial();
        OnButtonBack();
    }

    public void SetLanguage(string code)
    {
        Language.SwitchLanguage(code);
        // The text is fetched after switching, so the tooltip appears in the new language.
        PopupManager.Instance.CreateTooltip(Language.Get("__LANGUAGE_CHANGED"));
        OnButtonBack();
    }

    public override void OnHided()
    {
        UiTopBar.Instance.SetUiBackground(false);
        base.OnHided();
    }


    /// <summary>
    /// Each Open method hands a fixed address to Application.OpenURL.
    /// </summary>
    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://gamestudio.example/game/");
    }

    public void OpenFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/GameStudio/");
    }

    public void OpenSupportPage()
    {
        Application.OpenURL("https://gamestudio.example/");
    }

    public void OpenInstagramPage()
    {
        Application.OpenURL("https://www.instagram.com/gamestudio/");
    }


    
    public void FacebookLogIn()
    {
        // This waiting popup has no text. Its close action is invoked on both the failure path and
        // the connected path.
        _dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup(string.Empty, false);
        FBProxy.Instance.LoginToFacebook( OnLoginToFacebookDone );
    }

    void OnLoginToFacebookDone(bool succes)
    {
        if(!succes)
        {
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
        GsController.ClaimBonus (BonusCode.FB_LOGIN, null);
        PopupManager.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));
        uiManager.SwitchPanel (UIGamePlayPanel.MainMenu);
    }
}

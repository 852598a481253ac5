/*
 * Game-over result screen. Show resets the labels and the time scale. InitResultScreen then reads
 * the session result, reports it to analytics and GsController, records the score locally and
 * starts AnimateResultScreen. The coroutine counts score and coins up from 0, then shows any bonus
 * and the new-high-score label. The in-game camera is disabled once the panel is showing and
 * re-enabled in OnHided. Continue, Escape or a completed Facebook connection all return to the
 * main screen through LoadMainScreen.
 */
using MUI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Result : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;
    private Action _dectroyWaitingScreen;

    public Text sessionScore;
    public Text sessionCoins;
    public Text bonusCoins;
    SessionResult _result;

    public Camera cameraInGame;
    bool _isNewHighScore;
    public Text resultLabel;


    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.ResultScreen;
        }
    }


    private void Update()
    {
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonContinue();
        }
    }

    public override void Show()
    {
        UiTopBar.Instance.SetUiBackground(true);
        // Needed because WaitForSeconds and Time.deltaTime in AnimateResultScreen scale with
        // Time.timeScale. At 0, the count-up would never advance.
        Time.timeScale = 1;
        sessionScore.text = "0";
        sessionCoins.text = "0";
        bonusCoins.text = "0";
        bonusCoins.gameObject.SetActive(false);
        UiTopBar.Instance.SetVisible(true, true, false, false, false);
        base.Show();

        InitResultScreen();
    }

    public override void OnShowed()
    {
        cameraInGame.enabled = false;
        base.OnShowed();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void HideImmediately()
    {
        base.HideImmediately();
    }

    public override void OnHided()
    {
        UiTopBar.Instance.SetUiBackground(false);
        resultLabel.text = string.Empty;
        cameraInGame.enabled = true;
        base.OnHided();
    }

    void InitResultScreen()
    {
        AvatarPreviewController.Instance.CreatePreview(SkinManager.Instance.GetCurrentSkin());

        resultLabel.text = Language.Get("__RESULT");
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
        _result = Fasade.Instance.sesionStats.GetSessionResult ();
        sessionScore.text = "0";
        sessionCoins.text = "0";

        // Stopping first keeps a repeated Show from running two count-ups at once.
        StopCoroutine("AnimateResultScreen");
        StartCoroutine("AnimateResultScreen");

        // The coins reported here include the bonus, while the animation counts only sessionCoins.
        AnalyticsManager.Event_OnGameOver(_result.time, _result.sessionScore, _result.distance, _result.sessionCoins.Value + _result.bonusCoins, "#");
        GsController.OnSessionDone(_result.sessionCoins.Value + _result.bonusCoins, 
                                    _result.sessionScore, _result.distance, 
                                    _result.time, 
                                    GameData.Instance.GetCurrentMultiplayer(), 
                                    OnResultSubmited);
        // Assigned after the coroutine starts, but the coroutine reads it only after its first 0.5
        // s wait, so the value is in place by then.
        _isNewHighScore = GameData.Instance.PushNewScoreLocally(_result.sessionScore);
    }

    void OnResultSubmited()
    {
        
    }

    IEnumerator AnimateResultScreen()
    {
        float animationTime = 1.0f;

        int currentResultScore = 0;
        long totalScore = _result.sessionScore;

        int coinsFrom = 0;
        int coinsTo = _result.sessionCoins.Value;

        float elapsedTime = 0;

        yield return new WaitForSeconds(0.5f);

        SoundManager.Instance.PlaySingleSfx(Sfx_Single.ScoreLoop);

        while (elapsedTime < animationTime)
        {
            // Linear ramp over one second. With a score of 1000, the label shows 250 at 0.25 s
            // elapsed. The loop can end just short of the totals, so the exact values are written
            // after it.
            int scoreToDisplay = (int)Mathf.Lerp(currentResultScore, totalScore, (elapsedTime / animationTime));
            int coinsToDisplay = (int)Mathf.Lerp(coinsFrom, coinsTo, (elapsedTime / animationTime));

            sessionScore.text = scoreToDisplay.ToString();
            sessionCoins.text = coinsToDisplay.ToString();
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        if (_result.bonusCoins > 0)
        {
            // With 50 bonus coins, the line reads the __BONUS text followed by " +50".
            bonusCoins.text = Language.Get("__BONUS") + " +"+ _result.bonusCoins;
            bonusCoins.gameObject.SetActive(true);
        }

        SoundManager.Instance.PauseSingleFx(Sfx_Single.ScoreLoop);

        sessionScore.text = totalScore.ToString();
        sessionCoins.text = coinsTo.ToString();

        if(_isNewHighScore)
        {
            resultLabel.text = Language.Get("__NEW_HIGHSCORE");
        }
    }

    public void OnButtonContinue()
    {
        AvatarPreviewController.Instance.DestroyPreview();
        // Stops the score-loop sound in case the count-up was cut short.
        SoundManager.Instance.PauseSingleFx(Sfx_Single.ScoreLoop); 
        Fasade.Instance.gamePlayManager.LoadMainScreen ();
    }


    public void OnButtonJoinCompetition()
    {
        _dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup("xxx", false);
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
        SoundManager.Instance.PauseSingleFx(Sfx_Single.ScoreLoop);
        Fasade.Instance.gamePlayManager.LoadMainScreen();
    }

    public void OnButtonInvite()
    {
        FBProxy.Instance.OpenInviteDialog ();
    } 
}

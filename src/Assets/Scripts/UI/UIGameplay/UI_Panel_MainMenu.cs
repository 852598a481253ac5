using PribeNex;
using MUI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_MainMenu : MView<UIGamePlayPanel>
{
    public UI_GamePlayManager uiManager;
    private System.Action _closeWaitingScreen;


    public GameObject achievementsCounter;
    public Text achievementsCounterLabel;

    [Header("Free item counter")]
    public Text itemCounterLabel;
    public GameObject itemCounterObject;

    [Header("Rewarded Video")]
    public GameObject btnDiamond;
    public GameObject btnBox;


    public override void Show()
    {
        MSingleton<SoundManager>.Instance.PlayAmbient(Sfx_Ambient.Town);

        int readyToClaim = MSingleton<AchievementManager>.Instance.GetNumberOfReadyToClaimAchievements();
        if (readyToClaim > 0)
        {
            achievementsCounterLabel.text = "!";
            achievementsCounter.SetActive(true);
        }
        else
        {
            achievementsCounter.SetActive(false);
        }

        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, true);
        MSingleton<PribeNex.AdsManager>.Instance.onVideoCooldownDone += OnVdoAddCooldownDone;
        itemCounterObject.SetActive(false);

        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        base.Show();
    }

    public override void OnShowed()
    {
        base.OnShowed();
        OnVdoAddCooldownDone();
    }

    public void OnButtonMoreGames()
    {
        MSingleton<PopupManager>.Instance.CreatePopup<MoreGames_Popup_Data> (PopupType.MoreGames, new MoreGames_Popup_Data());
    }


    public void OnButtonPolishGroup()
    {
        MSingleton<PopupManager>.Instance.CreatePopup<FacebookGroupPopupData>(PopupType.FacebookGroup, new FacebookGroupPopupData());
    }


    void OnVdoAddCooldownDone()
    {
        RefreshItemCounter();
        CheckRewardedVideoAvailability();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL && MSingleton<PopupManager>.Instance.currentPopups == 0)
        {
            MSingleton<PopupManager>.Instance.CreatePopup<QuitPopupData>(PopupType.QuitPopup, new QuitPopupData ());
        }
    }

    public void OnButtonDaillyChallenge()
    {
        MSingleton<PopupManager>.Instance.CreatePopup<DaillyChallengePopupData>(PopupType.DaillyChallange, new DaillyChallengePopupData ());
    }
 


    void RefreshItemCounter()
    {
        int tmpCounter = 0;
        if(MSingleton<PribeNex.AdsManager>.Instance.HasRewardedVideo(false))
        {
           tmpCounter++;
        }

        if(MSingleton<PribeNex.AdsManager>.Instance.HasRewardedVideo(false))
        {
            tmpCounter++;
        }

        if (!MSingleton<GameData>.Instance.isSocial)
        {
            tmpCounter++;
        }

        if (!MSingleton<GameData>.Instance.hasClaimedFbLikeBonus)
        {
            tmpCounter++;
        }

        if (tmpCounter == 0)
        {
            itemCounterObject.SetActive(false);
        }
        else
        {
            itemCounterLabel.text = "!";
            itemCounterObject.SetActive(true);
        }
    }

    void CheckRewardedVideoAvailability()
    {
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        if(MSingleton<PribeNex.AdsManager>.Instance.HasRewardedVideo(false))
        {
            if(!MSingleton<GameData>.Instance.hasClaimedVideoGemBonus)
            {
                btnDiamond.SetActive(true);
                btnBox.SetActive(false);
            }
            else
            {
                btnDiamond.SetActive(false);
                btnBox.SetActive(true);
            }
        }
    }

    public void OnButtonShowRewardedVideo()
    {
        string title = string.Empty;
        string message = string.Empty;

        if(!MSingleton<GameData>.Instance.hasClaimedVideoGemBonus)
        {
            title   = Language.Get("__FREE_DIAMONDS");
            message = Language.Get("__FREE_DIAMONDS_D");
        }
        else
        {
            title   = Language.Get("__FREE_MYSTERY_BOX");
            message = Language.Get("__FREE_MYSTERY_BOX_D");
        }

        MSingleton<PopupManager>.Instance.CreatePopup<SimplePopupData>(PopupType.SimplePopup, new SimplePopupData(
            title,
            message,
            MSingleton<GameData>.Instance.GetIcon("_VDO"),
            Language.Get("__NO"),
            Language.Get("__YES"),
            delegate ()
            {
                _closeWaitingScreen = MSingleton<PopupManager>.Instance.CreateWaitingPopup("Loading...", false);
                MSingleton<PribeNex.AdsManager>.Instance.ShowRewardedVideo(OnRewardedVdoDone);
                RefreshItemCounter();
                btnDiamond.SetActive(false);
                btnBox.SetActive(false);
            },
            null
        ));
    }

    void OnRewardedVdoDone(bool success)
    {
        Debug.LogError("OnRewardedVdoDone");
        if(success)
        {
            if(!MSingleton<GameData>.Instance.hasClaimedVideoGemBonus)
            {
                MSingleton<GameData>.Instance.hasClaimedVideoGemBonus = true;
                GsController.ClaimBonus(BonusCode.VIDEO_GEM, null);
            }else
            {
                MSingleton<PopupManager>.Instance.CreatePopup<MysteryBoxPopupPopupData>(PopupType.MysteryBox, new MysteryBoxPopupPopupData(null));
            }
        }
        else
        {
            MSingleton<PopupManager>.Instance.CreateTooltip (Language.Get ("__ERROR_TOOLTIP"));
        }

        if(_closeWaitingScreen != null)
        {
            _closeWaitingScreen();
        }
    }


    public void OnButtonContest()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Contest);
    }

    public void OnButtonBonus()
    {
        MSingleton<PopupManager>.Instance.CreatePopup<DailyBonusPopupData>(PopupType.DailyBonus, new DailyBonusPopupData ());
    }

    public void OnButtonWC()
    {
        MSingleton<PopupManager>.Instance.CreatePopup<WeeklyChallengePopupData>(PopupType.WeeklyChallenge, new WeeklyChallengePopupData ());
    }

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.MainMenu;
        }
    }

    public void OnButtonSettings()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Settings);
    }


    public void OnBtnLeaderboard()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.LeaderBoards);
    }

    public void OnBtnZombies()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Zombies);
    }

    public void OnButtonShop()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Shop);
    }


    public void OnButtonAwards()
    {
        uiManager.SwitchPanel(UIGamePlayPanel.Awards);
    }

    public void OnButtonPlay()
    {
        MSingleton<Fasade>.Instance.gamePlayManager.StartGame ();
    }

    public override void Hide()
    {
        MSingleton<SoundManager>.Instance.StopAmbient(Sfx_Ambient.Town);
        MSingleton<PribeNex.AdsManager>.Instance.onVideoCooldownDone -= OnVdoAddCooldownDone;
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        base.Hide();
    }

    void OnDestroy()
    {
        MSingleton<PribeNex.AdsManager>.Instance.onVideoCooldownDone -= OnVdoAddCooldownDone;
    }
}

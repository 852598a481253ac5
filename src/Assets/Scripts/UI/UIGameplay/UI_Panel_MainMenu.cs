/*
 * Main menu hub: most buttons either switch to another gameplay panel through uiManager or open a
 * popup through PopupManager. OnVdoAddCooldownDone recomputes the free-item counter and the two
 * rewarded-video buttons. It runs after the show transition and whenever AdsManager raises
 * onVideoCooldownDone while the menu is shown. A rewarded video goes from a confirmation popup to
 * AdsManager.ShowRewardedVideo and then to OnRewardedVdoDone. hasClaimedVideoGemBonus decides both
 * the popup text and the reward. Show starts the town ambience and Hide stops it.
 */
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
        SoundManager.Instance.PlayAmbient(Sfx_Ambient.Town);

        // Only whether any achievement is claimable matters: the badge shows "!" rather than the
        // number.
        int readyToClaim = AchievementManager.Instance.GetNumberOfReadyToClaimAchievements();
        if (readyToClaim > 0)
        {
            achievementsCounterLabel.text = "!";
            achievementsCounter.SetActive(true);
        }
        else
        {
            achievementsCounter.SetActive(false);
        }

        UiTopBar.Instance.SetVisible(false, false, false, false, true);
        // Pairs with the removal in Hide and OnDestroy.
        AdsManager.Instance.onVideoCooldownDone += OnVdoAddCooldownDone;
        // The counter and both reward buttons stay hidden during the show transition. OnShowed
        // fills them in through OnVdoAddCooldownDone.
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
        PopupManager.Instance.CreatePopup<MoreGames_Popup_Data> (PopupType.MoreGames, new MoreGames_Popup_Data());
    }


    public void OnButtonPolishGroup()
    {
        PopupManager.Instance.CreatePopup<FacebookGroupPopupData>(PopupType.FacebookGroup, new FacebookGroupPopupData());
    }


    void OnVdoAddCooldownDone()
    {
        RefreshItemCounter();
        CheckRewardedVideoAvailability();
    }

    private void Update()
    {
        // Opens the quit popup only when no popup is open and the tutorial isn't running. Unlike
        // the other panels, there is no isInTransition check here.
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL && PopupManager.Instance.currentPopups == 0)
        {
            PopupManager.Instance.CreatePopup<QuitPopupData>(PopupType.QuitPopup, new QuitPopupData ());
        }
    }

    public void OnButtonDaillyChallenge()
    {
        PopupManager.Instance.CreatePopup<DaillyChallengePopupData>(PopupType.DaillyChallange, new DaillyChallengePopupData ());
    }
 


    /// <summary>
    /// Counts free sources: an available rewarded video, a non-social login and an unclaimed
    /// Facebook-like bonus. The "!" badge shows when the count is above zero. For example, with no
    /// video, isSocial true and the like bonus claimed, the count stays 0 and the badge is hidden.
    /// </summary>
    void RefreshItemCounter()
    {
        int tmpCounter = 0;
        if(AdsManager.Instance.HasRewardedVideo(false))
        {
           tmpCounter++;
        }

        if(AdsManager.Instance.HasRewardedVideo(false))
        {
            tmpCounter++;
        }

        if (!GameData.Instance.isSocial)
        {
            tmpCounter++;
        }

        if (!GameData.Instance.hasClaimedFbLikeBonus)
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

    /// <summary>
    /// Both buttons are reset first, so at most one ends up visible. The diamond shows while the
    /// gem bonus is unclaimed, otherwise the box. Both stay hidden when no rewarded video is ready.
    /// </summary>
    void CheckRewardedVideoAvailability()
    {
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        if(AdsManager.Instance.HasRewardedVideo(false))
        {
            if(!GameData.Instance.hasClaimedVideoGemBonus)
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

        // OnRewardedVdoDone checks the same flag, so the popup text matches the reward that is
        // granted.
        if(!GameData.Instance.hasClaimedVideoGemBonus)
        {
            title   = Language.Get("__FREE_DIAMONDS");
            message = Language.Get("__FREE_DIAMONDS_D");
        }
        else
        {
            title   = Language.Get("__FREE_MYSTERY_BOX");
            message = Language.Get("__FREE_MYSTERY_BOX_D");
        }

        PopupManager.Instance.CreatePopup<SimplePopupData>(PopupType.SimplePopup, new SimplePopupData(
            title,
            message,
            GameData.Instance.GetIcon("_VDO"),
            Language.Get("__NO"),
            Language.Get("__YES"),
            delegate ()
            {
                // The waiting popup's close action is kept for OnRewardedVdoDone. Both reward
                // buttons are hidden until the next cooldown refresh.
                _closeWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
                AdsManager.Instance.ShowRewardedVideo(OnRewardedVdoDone);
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
            // The first successful video sets the flag before claiming VIDEO_GEM, so later
            // successful videos open a mystery box instead.
            if(!GameData.Instance.hasClaimedVideoGemBonus)
            {
                GameData.Instance.hasClaimedVideoGemBonus = true;
                GsController.ClaimBonus(BonusCode.VIDEO_GEM, null);
            }else
            {
                PopupManager.Instance.CreatePopup<MysteryBoxPopupPopupData>(PopupType.MysteryBox, new MysteryBoxPopupPopupData(null));
            }
        }
        else
        {
            PopupManager.Instance.CreateTooltip (Language.Get ("__ERROR_TOOLTIP"));
        }

        // Guarded because the field is only assigned inside the popup callback.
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
        PopupManager.Instance.CreatePopup<DailyBonusPopupData>(PopupType.DailyBonus, new DailyBonusPopupData ());
    }

    public void OnButtonWC()
    {
        PopupManager.Instance.CreatePopup<WeeklyChallengePopupData>(PopupType.WeeklyChallenge, new WeeklyChallengePopupData ());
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
        Fasade.Instance.gamePlayManager.StartGame ();
    }

    public override void Hide()
    {
        SoundManager.Instance.StopAmbient(Sfx_Ambient.Town);
        AdsManager.Instance.onVideoCooldownDone -= OnVdoAddCooldownDone;
        btnDiamond.SetActive(false);
        btnBox.SetActive(false);

        base.Hide();
    }

    void OnDestroy()
    {
        AdsManager.Instance.onVideoCooldownDone -= OnVdoAddCooldownDone;
    }
}

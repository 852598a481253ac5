/*
 * Runs the revive offer after a failed run. Init fills in prices and balances and keeps the revive
 * and cancel callbacks, and OnShowed starts a four-second countdown bar. Paying tokens or
 * finishing a rewarded video revives the player, while an empty bar cancels. Both revive paths
 * stop the ReviveBar coroutine by name before hiding, so the countdown cannot also fire the cancel
 * callback. isPaused is set while an ad plays and freezes the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PribeNex;

public class RevivePopup : BasePopup{
    Action _closeWaitingScreen;
    Action _onRevive;
    Action _onCancelRevive;
    public Image bar;
    float elapsedTime = 0;
    public int tokenPrice;
    public Button reviveButton;
    public Text revivePriceLabel;
    public Text gemsLabel;
    public Text coinLabel;
    public bool isPaused;
    public GameObject adsReviveBtn;

    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
        RevivePopupData data = initData as RevivePopupData;
        revivePriceLabel.text = data.tokenPrice.ToString();
        gemsLabel.text = GameData.Instance.currencies.Tokens.ToString();
        coinLabel.text = GameData.Instance.currencies.Coins.ToString();
        // The ad button shows only while fewer than MAX_VDO_REVIVES revives have been used and a
        // rewarded video is ready.
        if(data.numberOfReviwes < RemoteData.MAX_VDO_REVIVES){
            adsReviveBtn.SetActive(AdsManager.Instance.HasRewardedVideo());
        }else{
            adsReviveBtn.SetActive(false);
        }
        this.tokenPrice = data.tokenPrice;
        _onRevive = data.onRevive;
        _onCancelRevive = data.onCacnel;
    }

    public void OnBtnRevive(){
        if(!isShowed){
            return;
        }

        // When the balance is too low, the popup stays open and the countdown keeps running.
        if(tokenPrice <= GameData.Instance.currencies.Tokens){
            Fasade.Instance.sesionStats.OnPlayerRevivedBy(ReviveMethod.Gem);
            StopCoroutine("ReviveBar");
            HidePopup(_onRevive);
            GsController.ConsumeCurrency(tokenPrice);
            AnalyticsManager.Event_OnRevive(tokenPrice);
        }else{
            PopupManager.Instance.CreateTooltip(Language.Get("__NO_MONEY_GEM"));
        }
    }


    #region Rewarded Video
    public void OnButtonWatchAdToRevive(){
        // Freezing the bar stops it from running out and cancelling while the ad plays.
        isPaused = true;
        _closeWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...");
        AdsManager.Instance.ShowRewardedVideo(OnRewardedVdoDone);
    }

    void OnRewardedVdoDone(bool success){
        isPaused = false;
        if(success){
            AnalyticsManager.OnPlayerWatchedAdDuringRevive();
            StopCoroutine("ReviveBar");
            Fasade.Instance.sesionStats.OnPlayerRevivedBy(ReviveMethod.VdoAd);
            HidePopup(_onRevive);
        }else{
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
        }

        // The waiting screen closes on both success and failure; after a failure the bar resumes
        // from where it stopped.
        if(_closeWaitingScreen != null){
            _closeWaitingScreen();
        }
    }
    #endregion

    public override void OnShowed(){
        base.OnShowed();
        elapsedTime = 0;
        StartCoroutine("ReviveBar");
    }


    private void Update() {
        if(isShowed){
            if(Input.GetKeyDown(KeyCode.Escape)){
                OnBtnCancelRevive();
            }
        }
    }

    public void OnBtnCancelRevive(){
        if(isShowed){
            // Cancelling does not close the popup at once: each press takes one second off the
            // four-second countdown. At 1.5 s elapsed, a press moves the bar from 0.625 full to
            // 0.375 full.
            elapsedTime += 1;
        }
    }

    IEnumerator ReviveBar(){
        float overTime = 4f;
        while(elapsedTime < overTime){
            if(!isPaused){
                bar.fillAmount = Mathf.Lerp(1,0,elapsedTime / overTime);
                elapsedTime += Time.deltaTime;
            }
            yield return null;
        }
        bar.fillAmount = 0;
        HidePopup(_onCancelRevive);
    }
}

public class RevivePopupData{
    public int tokenPrice;
    public int numberOfReviwes;
    public Action onRevive;
    public Action onCacnel;
}

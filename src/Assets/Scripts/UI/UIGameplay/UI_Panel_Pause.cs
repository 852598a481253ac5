/*
 * Pause screen. On Show it lowers the master volume, hides the pre-level boost panel, fills the
 * daily-mission area and shows the current three missions. Hide and HideImmediately undo the
 * volume and panel changes and destroy the letter objects Show created. When the daily challenge
 * is available, one letter object is spawned for each collected letter and then one for each
 * letter still to collect. Otherwise the panel listens to DailyBonusCounter for a countdown and a
 * ready signal. Resuming swaps the body for a countdown, and CounterCorutine resumes gameplay when
 * it reaches zero.
 */
using PribeNex;
using MUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Pause : MView<UIGamePlayPanel>
{
    public PreLevelBoostManager preLevelBoostPanel;

    public GameObject dailyMissionEnabledObject;
    public GameObject dailyMissionDisabledObject;
    public Text nextDailyMissionTimer;
    public Transform letterContainer;
    public GameObject letterPrefab;
    /// <summary>
    /// Tracks the spawned letter objects so both hide paths can destroy them.
    /// </summary>
    public List<GameObject> createdLetters = new List<GameObject>();


    public GameObject panelBody;
    public GameObject panelCounter;
    public Text counterLabel;

    public GameObject missionContainer;
    public GameObject noMissionContainer;
    public UI_MissionItem[] achievementItems;

    /// <summary>
    /// When set, OnButtonResumeGame re-enables mainCamera.
    /// </summary>
    public bool disableMainCamera;
    public Camera mainCamera;


    /// <summary>
    /// Countdown start value. Show resets it to 4, so each resume shows 3, 2, 1, 0.
    /// </summary>
    public int timeLeft = 4;

    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.PauseGame;
        }
    }

    public override void Show()
    {
        SoundManager.Instance.LowerMasterVolume(true);
        preLevelBoostPanel.SetVisible(false);
        UiTopBar.Instance.SetUiBackground(true);
        createdLetters.Clear ();
        UiTopBar.Instance.SetVisible(true, true, false, false, false);
        base.Show();

        //default to pause
        panelBody.SetActive(true);
        panelCounter.SetActive(false);
        
        timeLeft = 4;
        counterLabel.text = timeLeft.ToString();
        nextDailyMissionTimer.text = string.Empty;

        if(DailyChallengeManager.Instance.isAvailable)
        {
            dailyMissionEnabledObject.SetActive(true);
            dailyMissionDisabledObject.SetActive(false);

            //collected lettters
            foreach(char t in Fasade.Instance.sesionStats._lettersCollected)
            {
                GameObject go = Instantiate (letterPrefab, letterContainer);
                go.GetComponent<UiPausePanel_CollectableLetter>().Init (true, t.ToString ());
                createdLetters.Add (go);
            }

            //left
            foreach (char t in Fasade.Instance.sesionStats._lettersToCollect)
            {
                GameObject go = Instantiate (letterPrefab, letterContainer);
                go.GetComponent<UiPausePanel_CollectableLetter>().Init (false, t.ToString ());
                createdLetters.Add (go);
            }


        }else
        {
            dailyMissionEnabledObject.SetActive(false);
            dailyMissionDisabledObject.SetActive(true);
            // Subscribed only in this branch. Both hide paths remove these handlers whether or not
            // this branch ran.
            DailyBonusCounter.Instance.onDailyBonusTimeUpdated += UpdateDailyBonusCounter;
            DailyBonusCounter.Instance.onDailyBonusReady += OnDailyMissionReady;
        }

        MissionSet missionSet = MissionManager.Instance.GetCurrentMissionSet();
        MissionStatus missionStatus = MissionManager.Instance.GetCurrentMissionStatus();

        // Missions are shown only when both the set and its status exist.
        bool hasMission = missionSet != null && missionStatus != null;
        missionContainer.SetActive(hasMission);
        noMissionContainer.SetActive(!hasMission);



        if(hasMission)
        {
            // Requires Missions, amounts and achievementItems to have at least three entries each.
            for(int i = 0; i < 3; i++)
            {
                achievementItems[i].Init(missionSet.Missions[i], missionStatus.amounts[i]);
            }
        }
    }

    public override void Hide()
    {
        SoundManager.Instance.LowerMasterVolume(false);
        preLevelBoostPanel.SetVisible(true);
        foreach (GameObject go in createdLetters)
        {
            Destroy (go);
        }
        createdLetters.Clear ();
        DailyBonusCounter.Instance.onDailyBonusReady -= OnDailyMissionReady;
        DailyBonusCounter.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
        base.Hide();
    }

    public override void HideImmediately()
    {
        preLevelBoostPanel.SetVisible(true);

        foreach(GameObject go in createdLetters)
        {
            Destroy(go);
        }
        createdLetters.Clear();
        DailyBonusCounter.Instance.onDailyBonusReady -= OnDailyMissionReady;
        DailyBonusCounter.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
        SoundManager.Instance.LowerMasterVolume(false);
        base.HideImmediately();
    }

    void UpdateDailyBonusCounter(System.TimeSpan t)
    {
        // Uses the TimeSpan's hour component, so whole days are dropped. 1 h 5 min 9 s shows as
        // 01:05:09.
        nextDailyMissionTimer.text =  string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
    }

    void OnDailyMissionReady()
    {
        dailyMissionDisabledObject.SetActive(false);
    }

    public void OnButtonResumeGame()
    {
        if(disableMainCamera)
        {
            mainCamera.enabled = true;
        }
        UiTopBar.Instance.SetUiBackground(false);
        UiTopBar.Instance.SetVisible(false, false, false, false, false);

        panelBody.SetActive(false);
        panelCounter.SetActive(true);
        // Started by name. The countdown runs on real time.
        StartCoroutine("CounterCorutine");
    }

    IEnumerator CounterCorutine()
    {
        // WaitForSecondsRealtime keeps ticking while Time.timeScale is 0. Starting from 4, the
        // label shows 3, 2, 1, 0 with a half-second wait after each, about 2 seconds in all before
        // ResumeGame.
        while(timeLeft > 0)
        {
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.PauseCounter);
            timeLeft--;
            counterLabel.text = timeLeft.ToString();
            yield return new WaitForSecondsRealtime(0.5f);
        }

        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Shoot);

        CancelInvoke("Counter");
        Fasade.Instance.gamePlayManager.ResumeGame();
    }

    public void OnButtonGoToMenu()
    {
        // Restores the boost panel and the top-bar background before LoadMainScreen, as the hide
        // paths would.
        preLevelBoostPanel.SetVisible(true);
        UiTopBar.Instance.SetUiBackground(false);
        Fasade.Instance.gamePlayManager.LoadMainScreen();
    }
}

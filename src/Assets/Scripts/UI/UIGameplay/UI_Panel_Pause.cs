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
    public List<GameObject> createdLetters = new List<GameObject>();


    public GameObject panelBody;
    public GameObject panelCounter;
    public Text counterLabel;

    public GameObject missionContainer;
    public GameObject noMissionContainer;
    public UI_MissionItem[] achievementItems;

    public bool disableMainCamera;
    public Camera mainCamera;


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
        MSingleton<SoundManager>.Instance.LowerMasterVolume(true);
        preLevelBoostPanel.SetVisible(false);
        MSingleton<UiTopBar>.Instance.SetUiBackground(true);
        createdLetters.Clear ();
        MSingleton<UiTopBar>.Instance.SetVisible(true, true, false, false, false);
        base.Show();

        //default to pause
        panelBody.SetActive(true);
        panelCounter.SetActive(false);
        
        timeLeft = 4;
        counterLabel.text = timeLeft.ToString();
        nextDailyMissionTimer.text = string.Empty;

        if(MSingleton<DailyChallengeManager>.Instance.isAvailable)
        {
            dailyMissionEnabledObject.SetActive(true);
            dailyMissionDisabledObject.SetActive(false);

            //collected lettters
            foreach(char t in MSingleton<Fasade>.Instance.sesionStats._lettersCollected)
            {
                GameObject go = Instantiate (letterPrefab, letterContainer);
                go.GetComponent<UiPausePanel_CollectableLetter>().Init (true, t.ToString ());
                createdLetters.Add (go);
            }

            //left
            foreach (char t in MSingleton<Fasade>.Instance.sesionStats._lettersToCollect)
            {
                GameObject go = Instantiate (letterPrefab, letterContainer);
                go.GetComponent<UiPausePanel_CollectableLetter>().Init (false, t.ToString ());
                createdLetters.Add (go);
            }


        }else
        {
            dailyMissionEnabledObject.SetActive(false);
            dailyMissionDisabledObject.SetActive(true);
            MSingleton<DailyBonusCounter>.Instance.onDailyBonusTimeUpdated += UpdateDailyBonusCounter;
            MSingleton<DailyBonusCounter>.Instance.onDailyBonusReady += OnDailyMissionReady;
        }

        MissionSet missionSet = MSingleton<MissionManager>.Instance.GetCurrentMissionSet();
        MissionStatus missionStatus = MSingleton<MissionManager>.Instance.GetCurrentMissionStatus();

        bool hasMission = missionSet != null && missionStatus != null;
        missionContainer.SetActive(hasMission);
        noMissionContainer.SetActive(!hasMission);



        if(hasMission)
        {
            for(int i = 0; i < 3; i++)
            {
                achievementItems[i].Init(missionSet.Missions[i], missionStatus.amounts[i]);
            }
        }
    }

    public override void Hide()
    {
        MSingleton<SoundManager>.Instance.LowerMasterVolume(false);
        preLevelBoostPanel.SetVisible(true);
        foreach (GameObject go in createdLetters)
        {
            Destroy (go);
        }
        createdLetters.Clear ();
        MSingleton<DailyBonusCounter>.Instance.onDailyBonusReady -= OnDailyMissionReady;
        MSingleton<DailyBonusCounter>.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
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
        MSingleton<DailyBonusCounter>.Instance.onDailyBonusReady -= OnDailyMissionReady;
        MSingleton<DailyBonusCounter>.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
        MSingleton<SoundManager>.Instance.LowerMasterVolume(false);
        base.HideImmediately();
    }

    void UpdateDailyBonusCounter(System.TimeSpan t)
    {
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
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, false);

        panelBody.SetActive(false);
        panelCounter.SetActive(true);
        StartCoroutine("CounterCorutine");
    }

    IEnumerator CounterCorutine()
    {
        while(timeLeft > 0)
        {
            MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.PauseCounter);
            timeLeft--;
            counterLabel.text = timeLeft.ToString();
            yield return new WaitForSecondsRealtime(0.5f);
        }

        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.Shoot);

        CancelInvoke("Counter");
        MSingleton<Fasade>.Instance.gamePlayManager.ResumeGame();
    }

    public void OnButtonGoToMenu()
    {
        preLevelBoostPanel.SetVisible(true);
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        MSingleton<Fasade>.Instance.gamePlayManager.LoadMainScreen();
    }
}

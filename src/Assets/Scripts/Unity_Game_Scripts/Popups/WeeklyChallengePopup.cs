/*
 * Lists the current weekly challenge levels with their rewards and progress. It shows the
 * remaining time by listening to TournamentController's timer event from Init until OnDestroy.
 * Each reward index drives one WeeklyChallengeLevelUI, so lvls needs at least as many rows as
 * there are rewards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class WeeklyChallengePopup : BasePopup {
	public Text timer;
	public List<WeeklyChallengeLevelUI> lvls = new List<WeeklyChallengeLevelUI>();

    public override void Init<T>(T initData, PopupManager popupManager){
		base.Init(initData, popupManager);

		TournamentController.Instance.onTournamentTimerUpdated += UpdateTimer;
		timer.text = "00:00:00";

		WeeklyChallengeData challengeData = WeeklyChallengeManager.Instance.currentChallengeStatus;
		for(int i = 0; i < challengeData.challenge.rewards.Count; i ++){
			var reward = challengeData.challenge.rewards[i];

			// With currentLevel 1, goals 10, 20 and 30 and 7 lolipops, the rows read 10/10
			// (completed), 7/20 (highlighted) and 0/30.
			if(i < challengeData.currentLevel){
				lvls[i].Init(i+1, Language.Get("__COMPLETED"), string.Format("{0}/{0}",reward.goal) , GameData.Instance.GetIcon("_DONE"));
			}else if(i == challengeData.currentLevel){
				lvls[i].Init(i+1, String.Format(Language.Get("__PRIZE"+reward.prizeShortCode),reward.prizeAmount), String.Format("{0}/{1}",challengeData.lolipops, reward.goal) , GameData.Instance.GetIcon(reward.prizeShortCode), true);
			}else{
				lvls[i].Init(i+1, String.Format(Language.Get("__PRIZE"+reward.prizeShortCode),reward.prizeAmount), String.Format("0/{0}",reward.goal) , GameData.Instance.GetIcon(reward.prizeShortCode));
			}
		}
	}

	void UpdateTimer(TimeSpan t){
		// One day and several days use separate text keys. Under a day, the time shows as
		// hh:mm:ss, so 5 h 3 min 9 s gives 05:03:09.
		if(t.Days == 1){
			timer.text = string.Format(Language.Get("__DAY"), t.Days);
		}else if(t.Days > 1){
			timer.text = string.Format(Language.Get("__DAYS"), t.Days);
		}else{
			timer.text = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
		}
	}

    public override void OnShowed(){
        base.OnShowed();
    }

    private void OnDestroy(){
		TournamentController.Instance.onTournamentTimerUpdated -= UpdateTimer;
	}

    public void OnButtonClose(){
        HidePopup();
    }
}

public class WeeklyChallengePopupData{
    
}

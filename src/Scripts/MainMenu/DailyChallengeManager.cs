/*
 * Holds the daily challenge word, notifies listeners when it changes, and treats an empty or null
 * word as no challenge available.
 */
using System;
using UnityEngine;

public class DailyChallengeManager : MSingleton<DailyChallengeManager>
{
    public Action onDailyWordChanged;

    public string DailyMissionWord { get; protected set; }

    public bool isAvailable = false;
    
    public void SetDailyMissionWord(string newWord)
    {
        this.DailyMissionWord = newWord;

        if(onDailyWordChanged != null)
            onDailyWordChanged();

        isAvailable = !string.IsNullOrEmpty(newWord);
    }

    public void CompleteDailyChallenge()
    {
        // The challenge is cleared locally before ClaimDailyMission is called; the done tooltip is
        // shown from its callback.
        SetDailyMissionWord(string.Empty);

        GsController.ClaimDailyMission(() => {
            PopupManager.Instance.CreateTooltip(Language.Get("__DAILY_CHALLENGE_DONE"));
        });
    }
}

/*
 * Tracks progress and a tier level for each achievement type, saves it as JSON through
 * GsController and grants a reward for each tier claimed. SetAchievementData loads saved state
 * before anything counts progress or claims. UpdateAchievement changes progress. ClaimAchievement
 * compares progress with the current tier's goal from the design data, then advances the tier,
 * saves and requests the reward. Level 3 is the final state: progress is no longer changed and no
 * claim is made.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

public class AchievementManager : MSingleton<AchievementManager>
{
    public AchievementsDesign data;
    public CurrentAchievements currentAchievements;
    public Action onAchievementUnlocked;

    public void UpdateAchievement(AchievementType type, int amount, bool forceOverride = false)
    {
        int id = (int)type;
        bool needToSave = false;
        var status = currentAchievements.userAchievementData.SingleOrDefault(o => o.id == id);
        if (status == null)
        {
            // A new entry starts at level 0 with amount as its value, whether or not forceOverride
            // is set.
            currentAchievements.userAchievementData.Add(new AchievementStatus(id, 0, amount));
            needToSave = true;
        }
        else
        {
            if (status.lvl >= 3)
                return;

            // Saving happens only on a real change. For example, with a value of 5, overriding
            // with 5 saves nothing, while adding 2 gives 7 and saves.
            if (forceOverride && status.value != amount)
            {
                needToSave = true;
                status.value = amount;
            }
            else if (!forceOverride && amount != 0)
            {
                status.value += amount;
                needToSave = true;
            }
        }

        if (needToSave)
            SaveCurrentAchievementStatus();
    }

    public void SaveCurrentAchievementStatus()
    {
        string json = JsonUtility.ToJson(currentAchievements);
        GsController.UpdateAchievements(json);
    }

    public void SetAchievementData(string json)
    {
        // The reset runs before the empty check, so empty json leaves an empty record instead of
        // the earlier data.
        currentAchievements = new CurrentAchievements();
        if (string.IsNullOrEmpty(json))
        {
            Debug.LogError("Cant parse data");
            return;
        }
        currentAchievements = JsonUtility.FromJson<CurrentAchievements>(json);
    }

    public int GetNumberOfReadyToClaimAchievements()
    {
        int num = 0;
        foreach (var status in currentAchievements.userAchievementData)
        {
            if (status.lvl >= 3)
                continue;

            var achievement = data.availableAchievements.SingleOrDefault(o => (int)o.id == status.id);

            // Goals are indexed by the current level, so with level 1, goals[1] = 10 and a value
            // of 12, the achievement counts as ready.
            if (achievement != null && achievement.goals[status.lvl] <= status.value)
                num++;
        }
        return num;
    }

    public void ClaimAchievement(AchievementType type, Action onDone)
    {
        var status = currentAchievements.userAchievementData.SingleOrDefault(o => o.id == (int)type);

        if (status == null || status.lvl >= 3)
            return;

        var achievement = data.availableAchievements.SingleOrDefault(o => o.id == type);

        if (status.value >= achievement.goals[status.lvl])
        {
            if (Fasade.Instance && Fasade.Instance.fxController)
                Fasade.Instance.fxController.PlayUiComfetti();

            AnalyticsManager.Event_OnAchievementUnlocked(type.ToString() + status.lvl);

            int reward = ConstData.ACHIEVEMENT_REWARDS[status.lvl];
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.TutorialStepDone);
            // The reward above uses the tier before this increment. The save that follows stores
            // the advanced tier.
            status.lvl++;
            SaveCurrentAchievementStatus();

            GsController.OnAchievementDone(reward,OnRewardClaimed);
            // onDone runs right after the reward request and does not wait for OnRewardClaimed.
            onDone();
            if (onAchievementUnlocked != null)
                onAchievementUnlocked();
        }
    }

    void OnRewardClaimed()
    {
        PopupManager.Instance.CreateTooltip(Language.Get("__ACHIEVEMENT_UNLOCKED"));
    }
}

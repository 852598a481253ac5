/*
 * Tracks the player's missions. The designer lists sets of missions, each mission a type with a
 * target amount that may need to be reached in one game. MissionManager keeps the index of the
 * current set and one counter per mission, saved as JSON in PlayerPrefs after every change.
 * UpdateMission adds reported progress, and the start of each run resets unfinished per-game
 * counters. When every mission of the set reaches its target, the next set starts and
 * GameData.MissionMultiplayer is set to the new set index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum MissionType
{
    CollectCoins,
    ScorePoints,
    PickupPowerups,
    PickupMagnet,
    PickupJetpack,
    PickupX2Score,
    PickupTornado,
    UseStartBoost,
    UseScoreBoost,
    ActivateShield,
    UseShieldWithoutCrashing,
    BuyMysteryBox,
    DoubleBoxReward,
    FindDiamondInMysteryBox,
    FinishDailyMission
}

[Serializable]
public class Mission
{
    public MissionType type;
    public int amount;
    public bool perGame;
}

[Serializable]
public class MissionSet
{
    public Mission[] Missions;
}

[Serializable]
public class MissionStatus
{
    /// <summary>
    /// Index into missionSets, which also equals the number of finished sets. amounts runs parallel
    /// to that set's Missions.
    /// </summary>
    public int currentSet;
    public int[] amounts;
}

// Missions come in sets of three (designer data in the scene); a finished set raises the mission multiplier.
public class MissionManager : MSingleton<MissionManager>
{
    private const string PLAYERPREFS_KEY = "missionStatus";

    public List<MissionSet> missionSets;
    public MissionStatus missionStatus;
    public Action onMissionSetUpdated;

    public override void Awake()
    {
        base.Awake();
        // On a first launch the default status is set 0 with three zero counters.
        missionStatus = JsonUtility.FromJson<MissionStatus>(PlayerPrefs.GetString(PLAYERPREFS_KEY, "{\"amounts\":[0,0,0]}"));
        SetMissionMultiplayer();
        GlobalMessenger.OnStartRun += OnStartRun;
    }

    public MissionStatus GetCurrentMissionStatus()
    {
        return missionStatus;
    }

    public MissionSet GetCurrentMissionSet()
    {
        // Past the last set there is no current set, so UpdateMission and OnStartRun do nothing.
        return missionStatus.currentSet < missionSets.Count ? missionSets[missionStatus.currentSet] : null;
    }

    public void UpdateMission(MissionType type, int amount)
    {
        MissionSet set = GetCurrentMissionSet();
        if (set == null)
            return;

        for (int i = 0; i < set.Missions.Length; i++)
        {
            if (set.Missions[i].type == type)
            {
                // Every mission of the matching type gains the amount, capped at its target.
                // Example: target 500, at 480, plus 50, gives 500.
                missionStatus.amounts[i] = Math.Min(missionStatus.amounts[i] + amount, set.Missions[i].amount);
            }
        }
        SaveMissionStatus();
        CheckMissionSet(set);
    }

    public int GetSkipMissionPrice()
    {
        MissionSet set = GetCurrentMissionSet();
        // Each finished set counts three missions, plus the missions already done in the current
        // set. Example: set 2 with one mission done gives 7 × MISSION_SKIP_COST_PER_MISSION +
        // MISSION_SKIP_BASE_COST.
        int completed = missionStatus.currentSet * 3 + (set == null ? 0 : set.Missions.Where((m, i) => missionStatus.amounts[i] >= m.amount).Count());
        return ConstData.MISSION_SKIP_BASE_COST + ConstData.MISSION_SKIP_COST_PER_MISSION * completed;
    }

    public void SkipMission(int missionID)
    {
        MissionSet set = GetCurrentMissionSet();
        AnalyticsManager.Event_OnMissionSkipped(missionID, missionStatus.currentSet);
        // Needs a current set. The skipped mission is filled to its target, which can finish the
        // set.
        missionStatus.amounts[missionID] = set.Missions[missionID].amount;
        SaveMissionStatus();
        CheckMissionSet(set);
    }

    public string GetMissionPostfix(bool perGame)
    {
        return perGame ? Language.Get("__IN_ONE_GAME") : string.Empty;
    }

    //Per-game missions count within one run
    private void OnStartRun()
    {
        MissionSet set = GetCurrentMissionSet();
        if (set == null)
            return;

        for (int i = 0; i < set.Missions.Length; i++)
        {
            // Per-game missions already completed keep their amount. Only unfinished ones start
            // again from 0.
            if (set.Missions[i].perGame && missionStatus.amounts[i] < set.Missions[i].amount)
            {
                missionStatus.amounts[i] = 0;
            }
        }
        SaveMissionStatus();
    }

    private void CheckMissionSet(MissionSet set)
    {
        for (int i = 0; i < set.Missions.Length; i++)
        {
            if (missionStatus.amounts[i] < set.Missions[i].amount)
                return;
        }

        missionStatus.currentSet++;
        // The new counters are always three long, whatever the next set holds.
        missionStatus.amounts = new int[3];
        SaveMissionStatus();
        AnalyticsManager.Event_OnAllMissionsFinished();

        SetMissionMultiplayer();
        GlobalMessenger.OnScoreMultiplayersChanged?.Invoke();
        onMissionSetUpdated?.Invoke();
    }

    private void SetMissionMultiplayer()
    {
        GameData.Instance.MissionMultiplayer.Value = missionStatus.currentSet;
    }

    private void SaveMissionStatus()
    {
        PlayerPrefs.SetString(PLAYERPREFS_KEY, JsonUtility.ToJson(missionStatus));
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnStartRun -= OnStartRun;
    }
}

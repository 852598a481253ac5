using System;
using System.Collections.Generic;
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
    public int currentSet;
    public int[] amounts;
}

// Missions come in sets of three (designer data in the scene); a finished set raises the mission multiplier.
public class MissionManager : MSingleton<MissionManager>
{
    private const string PLAYERPREFS_KEY = "missionStatus";
    private const int MISSIONS_PER_SET = 3;

    public List<MissionSet> missionSets;
    public MissionStatus missionStatus;
    public Action onMissionSetUpdated;

    private bool _isDirty;

    public override void Awake()
    {
        base.Awake();
        if (Instance != this)
        {
            return;
        }

        LoadMissionStatus();
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnPauseGame += OnPauseGame;
        GlobalMessenger.OnPlayerKilled += SaveIfDirty;
        GlobalMessenger.OnResetAndLoadMainScreen += SaveIfDirty;
    }

    private void Start()
    {
        SetMissionMultiplayer();
    }

    public MissionStatus GetCurrentMissionStatus()
    {
        return missionStatus;
    }

    public MissionSet GetCurrentMissionSet()
    {
        if (missionSets == null || missionStatus == null || missionStatus.currentSet >= missionSets.Count)
        {
            return null;
        }
        return missionSets[missionStatus.currentSet];
    }

    public void UpdateMission(MissionType type, int amount)
    {
        MissionSet set = GetCurrentMissionSet();
        if (set == null || set.Missions == null || amount <= 0)
        {
            return;
        }

        bool completed = false;
        for (int i = 0; i < MissionCount(set); i++)
        {
            Mission mission = set.Missions[i];
            if (mission.type != type || IsCompleted(set, i))
            {
                continue;
            }
            missionStatus.amounts[i] = (int)Math.Min((long)missionStatus.amounts[i] + amount, mission.amount);
            _isDirty = true;
            completed |= IsCompleted(set, i);
        }

        // progress is written at once when a mission completes, else at the next pause, death or return to menu
        if (completed)
        {
            SaveMissionStatus();
            CheckMissionSet();
        }
    }

    public int GetSkipMissionPrice()
    {
        return ConstData.MISSION_SKIP_BASE_COST + ConstData.MISSION_SKIP_COST_PER_MISSION * GetCompletedMissionsCount();
    }

    public void SkipMission(int missionID)
    {
        MissionSet set = GetCurrentMissionSet();
        if (set == null || set.Missions == null || missionID < 0 || missionID >= MissionCount(set))
        {
            return;
        }

        AnalyticsManager.Event_OnMissionSkipped(missionID, missionStatus.currentSet);
        missionStatus.amounts[missionID] = set.Missions[missionID].amount;
        SaveMissionStatus();
        CheckMissionSet();
    }

    public string GetMissionPostfix(bool perGame)
    {
        return perGame ? Language.Get("__IN_ONE_GAME") : string.Empty;
    }

    // per-game missions count within one run -------------------------------------
    private void OnStartRun()
    {
        MissionSet set = GetCurrentMissionSet();
        if (set == null || set.Missions == null)
        {
            return;
        }

        bool changed = false;
        for (int i = 0; i < MissionCount(set); i++)
        {
            if (set.Missions[i].perGame && !IsCompleted(set, i) && missionStatus.amounts[i] != 0)
            {
                missionStatus.amounts[i] = 0;
                changed = true;
            }
        }

        if (changed)
        {
            SaveMissionStatus();
        }
    }

    private void CheckMissionSet()
    {
        MissionSet set = GetCurrentMissionSet();
        if (set == null || set.Missions == null)
        {
            return;
        }

        for (int i = 0; i < MissionCount(set); i++)
        {
            if (!IsCompleted(set, i))
            {
                return;
            }
        }

        missionStatus.currentSet++;
        missionStatus.amounts = new int[MISSIONS_PER_SET];
        SaveMissionStatus();
        AnalyticsManager.Event_OnAllMissionsFinished();

        SetMissionMultiplayer();
        if (GlobalMessenger.OnScoreMultiplayersChanged != null)
        {
            GlobalMessenger.OnScoreMultiplayersChanged();
        }
        if (onMissionSetUpdated != null)
        {
            onMissionSetUpdated();
        }
    }

    private bool IsCompleted(MissionSet set, int index)
    {
        return missionStatus.amounts[index] >= set.Missions[index].amount;
    }

    private int MissionCount(MissionSet set)
    {
        return Mathf.Min(set.Missions.Length, missionStatus.amounts.Length);
    }

    private int GetCompletedMissionsCount()
    {
        int completed = missionStatus.currentSet * MISSIONS_PER_SET;
        MissionSet set = GetCurrentMissionSet();
        if (set != null && set.Missions != null)
        {
            for (int i = 0; i < MissionCount(set); i++)
            {
                if (IsCompleted(set, i))
                {
                    completed++;
                }
            }
        }
        return completed;
    }

    private void SetMissionMultiplayer()
    {
        if (MSingleton<GameData>.Instance != null && MSingleton<GameData>.Instance.MissionMultiplayer != null)
        {
            MSingleton<GameData>.Instance.MissionMultiplayer.Value = missionStatus.currentSet;
        }
    }

    // PlayerPrefs -------------------------------------------------------------------
    private void LoadMissionStatus()
    {
        MissionStatus loaded = null;
        string json = PlayerPrefs.GetString(PLAYERPREFS_KEY, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                loaded = JsonUtility.FromJson<MissionStatus>(json);
            }
            catch (Exception e)
            {
                Debug.LogWarning("MissionManager: cannot read mission status: " + e.Message);
            }
        }

        if (loaded == null)
        {
            loaded = new MissionStatus();
        }
        if (loaded.currentSet < 0)
        {
            loaded.currentSet = 0;
        }
        if (loaded.amounts == null || loaded.amounts.Length != MISSIONS_PER_SET)
        {
            loaded.amounts = new int[MISSIONS_PER_SET];
        }

        missionStatus = loaded;
        SetMissionMultiplayer();
    }

    private void SaveMissionStatus()
    {
        _isDirty = false;
        PlayerPrefs.SetString(PLAYERPREFS_KEY, JsonUtility.ToJson(missionStatus));
    }

    private void SaveIfDirty()
    {
        if (_isDirty)
        {
            SaveMissionStatus();
        }
    }

    private void OnPauseGame(bool isPaused)
    {
        SaveIfDirty();
    }

    private void OnApplicationPause(bool isPaused)
    {
        SaveIfDirty();
    }

    private void OnApplicationQuit()
    {
        SaveIfDirty();
    }

    private void OnDestroy()
    {
        SaveIfDirty();
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnPauseGame -= OnPauseGame;
        GlobalMessenger.OnPlayerKilled -= SaveIfDirty;
        GlobalMessenger.OnResetAndLoadMainScreen -= SaveIfDirty;
    }
}

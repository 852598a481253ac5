/*
 * Tracks which powerups are running and starts them by type. ActivatePowerup finds the matching
 * component in availablePowerups and takes its duration from POWERUP_UPGRADE_DURATIONS, using the
 * upgrade level read at run start. It updates missions and sound, then records the powerup in
 * currentPowerups. Each powerup removes itself through OnDeactivated when its timer ends.
 * GlobalMessenger events pause the powerups on death, resume them on revive and clear them all on
 * return to the main screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerupManager : MonoBehaviour {
    public List<BasePowerup> availablePowerups = new List<BasePowerup>();
    public ShieldController shieldController;

    private readonly List<BasePowerup> currentPowerups = new List<BasePowerup>();

    /// <summary>
    /// These are indexes into POWERUP_UPGRADE_DURATIONS, refreshed from the player inventory in
    /// OnStartRun, so level 0 picks the first duration.
    /// </summary>
    private int upgradeLevel_Magnet;
    private int upgradeLevel_Jetpack;
    private int upgradeLevel_DoubleScore;
    private int upgradeLevel_SpeedBoost;
    
    private int _collectedPowerups;
    public int CollectedPowerups {
        get {
            return _collectedPowerups;
        }
    }

    public bool isPowerupActivated(PowerupType type)
    {
        return currentPowerups.Count(o => o.Type == type) > 0;
    }

    /// <summary>
    /// Init runs here so that every listed powerup holds this manager before it can expire and call
    /// OnDeactivated.
    /// </summary>
    void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
        GlobalMessenger.OnRevive += OnRevive;
        foreach (var powerup in availablePowerups)
        {
            powerup.Init(this);
        }
    }

    void Update()
    {
    }

    public void ActivatePowerup(PowerupType type)
    {
        // SingleOrDefault throws if two listed powerups share a type. If none matches, an error is
        // logged and nothing is counted.
        var powerup = availablePowerups.SingleOrDefault(o => o.Type == type);
        if (powerup != null)
        {
            MissionManager.Instance.UpdateMission(MissionType.PickupPowerups, 1);
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.ActivatePowerup);
            _collectedPowerups++;
            switch (type)
            {
                case PowerupType.Magnet:
                    powerup.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_Magnet]);
                    MissionManager.Instance.UpdateMission(MissionType.PickupMagnet, 1);
                    break;
                case PowerupType.Jet:
                    MissionManager.Instance.UpdateMission(MissionType.PickupJetpack, 1);
                    powerup.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_Jetpack]);
                    Fasade.Instance.interactiveManager.StartJetSpawning(ConstData.JET_PATTERNS_AMOUNT_PER_UPGRADE[upgradeLevel_Jetpack]);
                    break;
                case PowerupType.DoubleScore:
                    // In the balancing simulator the duration level comes from Balancer instead of
                    // the player's upgrade.
                    if (Balancer.SIMULATOR)
                    {
                        powerup.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[Balancer.Instance.simulatedx2ScoreUpdateLvl]);
                        MissionManager.Instance.UpdateMission(MissionType.PickupX2Score, 1);
                    }
                    else
                    {
                        powerup.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_DoubleScore]);
                        MissionManager.Instance.UpdateMission(MissionType.PickupX2Score, 1);
                    }
                    break;
                case PowerupType.SpeedBoost:
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.Tornado);
                    powerup.Activate(ConstData.POWERUP_UPGRADE_DURATIONS[upgradeLevel_SpeedBoost]);
                    MissionManager.Instance.UpdateMission(MissionType.PickupTornado, 1);
                    break;
                case PowerupType.StartBoost:
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.Tornado);
                    MissionManager.Instance.UpdateMission(MissionType.UseStartBoost, 1);
                    // StartBoost has no upgrade level, so it always lasts a fixed 7 seconds.
                    powerup.Activate(7f);
                    break;
            }
            
            // Re-picking an active powerup restarts its timer but adds no second entry. Remove
            // takes out only one entry, so a duplicate would stay listed after expiry.
            if (!currentPowerups.Contains(powerup))
            {
                currentPowerups.Add(powerup);
            }
            GlobalMessenger.OnPowerupActivated(type);
        }
        else
        {
            Debug.LogError("Powerup is not activated");
        }
    }

    public void OnDeactivated(BasePowerup powerup)
    {

        currentPowerups.Remove(powerup);
    }

    void OnResetAndLoadMainScreen()
    {
        if (_collectedPowerups > 0)
        {
            AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_CollectPowerups, _collectedPowerups);
        }
        // Clear stops each timer without calling Deactivate, so OnDeactivated does not change the
        // list during ForEach. The list is emptied afterwards.
        currentPowerups.ForEach(o => o.Clear());
        currentPowerups.Clear();
        shieldController.Clear();
        _collectedPowerups = 0;
    }

    private void OnStartRun()
    {
        _collectedPowerups = 0;

        // Levels are read only here, so inventory changes during a run apply from the next
        // OnStartRun.
        upgradeLevel_SpeedBoost = GameData.Instance.playerInventory.GetUpgradeLevel("SPEED_BOOST");
        upgradeLevel_Magnet = GameData.Instance.playerInventory.GetUpgradeLevel("MAGNET");
        upgradeLevel_Jetpack = GameData.Instance.playerInventory.GetUpgradeLevel("JETPACK");
        upgradeLevel_DoubleScore = GameData.Instance.playerInventory.GetUpgradeLevel("2XSORE");
        
        shieldController.Initialize();
    }

    private void OnPlayerKilled()
    {
        // Pausing only freezes the Timer coroutines. The powerups stay listed and still count as
        // active for isPowerupActivated.
        currentPowerups.ForEach(o => o.Pause());
    }

    private void OnRevive()
    {
        currentPowerups.ForEach(o => o.Resume());
    }

    /// <summary>
    /// These are static events, so without unsubscribing they would keep calling into the destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;
        GlobalMessenger.OnRevive -= OnRevive;
    }
}

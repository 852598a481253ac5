/*
 * A collectable powerup that picks its kind when activated. Activate always offers DoubleScore and
 * Magnet, and adds SpeedBoost and Jet only when none of Jet, SpeedBoost or StartBoost is active
 * and no spawned powerup is already Jet or SpeedBoost. The type spawned last is left out, so after
 * a Magnet with nothing running the pick is among DoubleScore, SpeedBoost and Jet. Live instances
 * are kept in a static list so each new powerup sees the others. While active, each one listens
 * for StartBoost and turns a Jet or SpeedBoost pickup into DoubleScore.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Powerup : BaseInteractiveObject, IInteractiveObject
{
    public override InteractiveObjectType Type { get { return InteractiveObjectType.Item; } protected set { } }

    private GameObject _currentSkin;
    /// <summary>
    /// Static and shared by every Powerup: Activate adds the instance and Deactivate removes it.
    /// </summary>
    private static readonly List<Powerup> _spawnedPowerups = new List<Powerup>();

    public GameObject[] skins;

    public PowerupType powerupType;

    private PowerupManager _powerupManager;
    
    /// <summary>
    /// Starts as DoubleScore, so the very first pick is never DoubleScore.
    /// </summary>
    private static PowerupType _lastSpawnedPowerup = PowerupType.DoubleScore;
    private static List<PowerupType> _availablePowerups = new List<PowerupType>();

    void Awake()
    {
        _powerupManager = Fasade.Instance.powerupManager;
    }

    public override void Activate()
    {
        GlobalMessenger.OnPowerupActivated += OnPowerupActivated;

        gameObject.SetActive(true);

        //Random powerup
        _availablePowerups.Clear();

        AddAvailablePowerup(PowerupType.DoubleScore);
        AddAvailablePowerup(PowerupType.Magnet);        

        if (!_powerupManager.isPowerupActivated(PowerupType.Jet)
         && !_powerupManager.isPowerupActivated(PowerupType.SpeedBoost)
         && !_powerupManager.isPowerupActivated(PowerupType.StartBoost)
         && !IsPowerupAlreadySpawned(PowerupType.Jet)
         && !IsPowerupAlreadySpawned(PowerupType.SpeedBoost))
        {
            AddAvailablePowerup(PowerupType.SpeedBoost);
            AddAvailablePowerup(PowerupType.Jet);
        }

        // The list cannot be empty, because only one of DoubleScore and Magnet can equal the last
        // spawned type.
        powerupType = _availablePowerups[Random.Range(0, _availablePowerups.Count)];

        _lastSpawnedPowerup = powerupType;

        // skins is indexed by the enum's integer value, so its order has to follow PowerupType.
        _currentSkin = skins[(int)powerupType];
        _currentSkin.SetActive(true);

        _spawnedPowerups.Add(this);
    }

    void AddAvailablePowerup(PowerupType type)
    {
        if (type != _lastSpawnedPowerup)
        {
            _availablePowerups.Add(type);
        }
    }

    void OnPowerupActivated(PowerupType type)
    {
        if (type == PowerupType.StartBoost && (powerupType == PowerupType.Jet || powerupType == PowerupType.SpeedBoost))
        {
            powerupType = PowerupType.DoubleScore;
            _currentSkin.SetActive(false);
            _currentSkin = skins[(int)powerupType];
            _currentSkin.SetActive(true);
        }
    }

    public override void Deactivate()
    {
        GlobalMessenger.OnPowerupActivated -= OnPowerupActivated;
        _spawnedPowerups.Remove(this);
        if (_currentSkin)
        {
            _currentSkin.SetActive(false);
        }
        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        Fasade.Instance.fxController.CreateCollectPowerupFx(transform.position + Vector3.up * 2);

        Fasade.Instance.powerupManager.ActivatePowerup(powerupType);
        Deactivate();
    }

    public override void Destroy()
    {
        GlobalMessenger.OnPowerupActivated -= OnPowerupActivated;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Deactivator")
        {
            Deactivate();
        }
    }

    static bool IsPowerupAlreadySpawned(PowerupType powerupType)
    {
        // True when any spawned powerup currently carries the given type.
        return _spawnedPowerups.Count(o => o.powerupType == powerupType) > 0;
    }
}

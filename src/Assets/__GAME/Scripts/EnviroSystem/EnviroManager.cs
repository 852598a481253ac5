/*
 * Drives the endless scenery. Each frame it compares the player's z position with a threshold and,
 * when the player passes it, asks the current world to place a new block one block length further
 * ahead. Worlds are switched either directly with AvtivateWorld or on a repeating timer during a
 * run. GlobalMessenger's start-run and reset events start and stop that timer and clear the
 * worlds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

public class EnviroManager : MSingleton<EnviroManager> {
    /// <summary>
    /// These theme values are pushed into the camera and RenderSettings by ApplyThemeSettings.
    /// </summary>
    public Color cameraBckColor;
    public Color fogColor;
    public float fogStart;
    public float fogEnd;
    public Texture texture;
    public Color ambientColor;
    
    private Transform _player;
    private EnviroWorld _currentWorld;
    public List<EnviroWorld> worlds = new List<EnviroWorld>();

    /// <summary>
    /// These initial values are overwritten by OnResetAndLoadMainScreen inside Awake, so play
    /// starts from 27, 192 and 3.
    /// </summary>
    private float lastSpawnPosition = 66f;
    private float blockSize = 192f;
    private float spawnPositionCheck = 2;

    #region Unity 

    public override void Awake() {
        base.Awake();
        _player = GameObject.FindGameObjectWithTag("PlayerContainer").transform;
        foreach (var world in worlds) {
            world.Initialize();
        }
        // Called before the subscriptions so the manager starts in the same cleared state as after
        // a reset.
        OnResetAndLoadMainScreen(); 
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
    }

    private void Start() {
        ApplyThemeSettings();
    }

    public void ApplyThemeSettings() {
        Camera.main.backgroundColor = cameraBckColor;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogStartDistance = fogStart;
        RenderSettings.fogEndDistance = fogEnd;
        // Trilight mode with the same color on sky, equator and ground gives a uniform ambient
        // light.
        RenderSettings.ambientMode = AmbientMode.Trilight;
        RenderSettings.ambientGroundColor = ambientColor;
        RenderSettings.ambientEquatorColor = ambientColor;
        RenderSettings.ambientSkyColor = ambientColor; 
    }

    private void Update() {
        // Example after a reset: once z reaches 3, the check moves to 195 and a block goes to z
        // 27+192=219. Once z reaches 195, the check moves to 387 and the next block goes to 411.
        // At most one block is placed per frame.
        var spawnPosition = _player.position.z;
        if (spawnPosition >= spawnPositionCheck) {
            spawnPositionCheck += blockSize;
            _currentWorld.PutNewBlockAt(new Vector3(0, 0, lastSpawnPosition + blockSize));
            lastSpawnPosition += blockSize;
        }
    } 
    #endregion
    
    /// <summary>
    /// Toggles between the Town and Village worlds without moving any block. Blocks already placed
    /// stay, and only later placements come from the other world.
    /// </summary>
    public void SwitchWorldQuiet() {
        if (_currentWorld.Type == EnviroWorldType.Town) {
            _currentWorld = worlds.SingleOrDefault(o => o.Type == EnviroWorldType.Village);
        } else {
            _currentWorld = worlds.SingleOrDefault(o => o.Type == EnviroWorldType.Town);
        }
    }

    /// <summary>
    /// Does nothing if the requested world is already current. Otherwise it records where the old
    /// world's blocks stand, returns them to their pool, and puts blocks from the new world at
    /// those same positions, so the scenery changes in place.
    /// </summary>
    public void AvtivateWorld(EnviroWorldType worldType) {
        var curentPositions = new List<Vector3>();
        if (_currentWorld != null) {
            if (worldType == _currentWorld.Type)
                return;

            curentPositions = _currentWorld.GetCuttentSpawnedPositions();
            _currentWorld.Reset();  

        }
        // SingleOrDefault throws if two worlds share the type and gives null if none matches.
        _currentWorld = worlds.SingleOrDefault(o => o.Type == worldType);
        foreach (var pos in curentPositions) {
            _currentWorld.PutNewBlockAt(pos);
        }
        
    }

    private void AutoSwitchTheme() {
        // Reschedules itself, so the theme keeps flipping every ENVIRO_SWITCH_TIME seconds until
        // the invoke is cancelled.
        SwitchWorldQuiet();
        Invoke("AutoSwitchTheme", RemoteData.ENVIRO_SWITCH_TIME);
    }

    private void OnStartRun() {
        // Cancelling first keeps a second start from running two timer chains at once.
        CancelInvoke("AutoSwitchTheme");    
        Invoke("AutoSwitchTheme", RemoteData.ENVIRO_SWITCH_TIME);
        AvtivateWorld(EnviroWorldType.Town);
    }

    private void OnResetAndLoadMainScreen() {
        CancelInvoke("AutoSwitchTheme");
        foreach (var enviroWorld in worlds) {
            enviroWorld.Reset(); 
        }
        
        // With no current world, the next AvtivateWorld call has no old blocks to carry over.
        _currentWorld = null;
        lastSpawnPosition = 27f;
        blockSize = 192f;
        spawnPositionCheck = 3;
    }

    private void OnDestroy() {
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
    }
}

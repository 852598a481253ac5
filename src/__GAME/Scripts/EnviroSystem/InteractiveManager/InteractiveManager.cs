/*
 * Runs the item blocks of a run. While a run lasts, each frame frees the active blocks whose end
 * lies more than removeDistance behind the player. It then places free pool blocks end to end at a
 * cursor until the cursor is spawnDistance ahead. Jet-pack blocks use their own cursor and count.
 * The regular block is chosen as follows: during the tutorial, one tutorial block then empty ones;
 * otherwise a powerup on a timer, a unique item on a cooldown and a chance, or a random coin or
 * obstacle block whose difficulty follows the progression.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

//Places the interactive blocks of a run ahead of the player and takes them back behind it
public class InteractiveManager : MonoBehaviour, IProgressionObject
{
    /// <summary>
    /// The pool of blocks. Each is given this manager in Start and is active only while in
    /// _activeBlocks.
    /// </summary>
    public List<InteractiveBlock> blocks = new List<InteractiveBlock>();
    //Item prefabs indexed by CollectableItemType
    public GameObject[] itemPrefabs;
    public float blockLength = 40f;
    public float firstBlockDistance = 30f;
    public float spawnDistance = 120f;
    public float removeDistance = 70f;

    private Transform _player;
    private readonly List<InteractiveBlock> _activeBlocks = new List<InteractiveBlock>();
    private bool _isRunning;
    private bool _tutorialPlaced;
    private float _progression;
    private float _runTime;
    private float _nextSpawnZ;
    private float _nextJetSpawnZ;
    private int _jetBlocksToPlace;
    private float _nextPowerupTime;
    private float _nextUniqueItemTime;

    private void Awake()
    {
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
    }

    private void Start()
    {
        _player = Fasade.Instance.playerController.transform;
        foreach (var block in blocks)
        {
            block.Init(this);
        }
    }

    public GameObject GetPrefab(CollectableItemType type)
    {
        // itemPrefabs must follow the enum's order, since the type's number is the index.
        return itemPrefabs[(int)type];
    }

    public void ApplyProgression(float currentProgression)
    {
        _progression = currentProgression;
    }

    private void Update()
    {
        if (!_isRunning)
            return;
        _runTime += Time.deltaTime;
        float playerZ = _player.position.z;

        // Example: a block at z 100 with length 40 is freed once the player passes z 210 with
        // removeDistance 70. The list is copied so blocks can be removed while looping.
        foreach (var block in _activeBlocks.Where(o => o.transform.position.z + blockLength < playerZ - removeDistance).ToList())
        {
            block.DeactivateBlock();
            _activeBlocks.Remove(block);
        }

        // Jet placement stops once the requested count is placed or no free jet block is left; the
        // rest waits for later frames.
        while (_jetBlocksToPlace > 0 && _nextJetSpawnZ < playerZ + spawnDistance && Place(FreeBlock(InteractiveBlockType.JetPack), ref _nextJetSpawnZ))
        {
            _jetBlocksToPlace--;
        }

        // When even the fallbacks find no free block, Place fails and the cursor stays put, so
        // placement is retried next frame.
        while (_nextSpawnZ < playerZ + spawnDistance && Place(NextBlock(), ref _nextSpawnZ))
        {
        }
    }

    private InteractiveBlock NextBlock()
    {
        if (TutorialManager.IS_IN_TUTORIAL)
        {
            // During the tutorial, exactly one tutorial block is placed per run. After it, only
            // empty blocks are placed.
            if (_tutorialPlaced)
                return FreeBlock(InteractiveBlockType.Nothing);
            _tutorialPlaced = true;
            return FreeBlock(InteractiveBlockType.Tutorial);
        }

        if (_runTime >= _nextPowerupTime)
        {
            // The powerup timer restarts at a random delay. If no powerup block is free, a coin
            // block is placed instead.
            _nextPowerupTime = _runTime + Random.Range(RemoteData.POWERUP_TIME_TO_GET_MIN, RemoteData.POWERUP_TIME_TO_GET_MAX);
            return FreeBlock(InteractiveBlockType.Powerup) ?? FreeBlock(InteractiveBlockType.Coins);
        }

        if (_runTime >= _nextUniqueItemTime && SkinManager.Instance.IsAnyUniqueSkinAvailableToUnlock()
            && Random.Range(0, 100) < RemoteData.UNIQUE_ITEM_CHANCE)
        {
            _nextUniqueItemTime = _runTime + RemoteData.UNIQUE_ITEM_COOLDOWN;
            return FreeBlock(InteractiveBlockType.UniqueItem) ?? FreeBlock(InteractiveBlockType.Coins);
        }

        //Coins and obstacles getting harder with the progression
        InteractiveBlockType type;
        // 10% empty and 30% coins; the other 60% are obstacles. Below 0.33 progression they are
        // easy, below 0.66 easy or medium at even odds, and above that medium or hard. Example:
        // progression 0.5 with roll 0.7 gives easy or medium.
        float roll = Random.value;
        if (roll < 0.1f)
            type = InteractiveBlockType.Nothing;
        else if (roll < 0.4f)
            type = InteractiveBlockType.Coins;
        else if (_progression < 0.33f)
            type = InteractiveBlockType.ObstaclesEasy;
        else if (_progression < 0.66f)
            type = Random.value < 0.5f ? InteractiveBlockType.ObstaclesEasy : InteractiveBlockType.ObstacleMedium;
        else
            type = Random.value < 0.5f ? InteractiveBlockType.ObstacleMedium : InteractiveBlockType.ObstacleHard;

        // If the chosen type has no free block, a coin block is tried, then an empty one; null if
        // none is free.
        return FreeBlock(type) ?? FreeBlock(InteractiveBlockType.Coins) ?? FreeBlock(InteractiveBlockType.Nothing);
    }

    private InteractiveBlock FreeBlock(InteractiveBlockType type)
    {
        var free = blocks.Where(o => o.type == type && !_activeBlocks.Contains(o)).ToList();
        // A random block among the free ones of that type, or null.
        return free.Count == 0 ? null : free[Random.Range(0, free.Count)];
    }

    private bool Place(InteractiveBlock block, ref float positionZ)
    {
        if (block == null)
            return false;
        // Blocks sit at x and y 0; only z follows the cursor, which then moves on by one block
        // length.
        block.transform.position = new Vector3(0, 0, positionZ);
        block.ActivateBlock();
        _activeBlocks.Add(block);
        positionZ += blockLength;
        return true;
    }

    //Jet: the next n blocks are coin patterns in the air, starting just ahead of the player
    public void StartJetSpawning(int amount)
    {
        _jetBlocksToPlace = amount;
        // The jet cursor starts firstBlockDistance ahead of the player, independent of the regular
        // cursor.
        _nextJetSpawnZ = _player.position.z + firstBlockDistance;
    }

    public void StopJetSpawning()
    {
        _jetBlocksToPlace = 0;
    }

    public void ClearJetSpawning()
    {
        StopJetSpawning();
        // Unlike StopJetSpawning, this also removes the jet blocks already placed, at once.
        foreach (var block in _activeBlocks.Where(o => o.type == InteractiveBlockType.JetPack).ToList())
        {
            block.DeactivateBlock();
            _activeBlocks.Remove(block);
        }
    }

    private void OnStartRun()
    {
        _isRunning = true;
        _tutorialPlaced = false;
        _runTime = 0;
        _jetBlocksToPlace = 0;
        // Each run restarts the timers from 0 and the regular cursor just ahead of the player.
        _nextSpawnZ = _player.position.z + firstBlockDistance;
        _nextPowerupTime = Random.Range(RemoteData.POWERUP_TIME_TO_GET_MIN, RemoteData.POWERUP_TIME_TO_GET_MAX);
        // No unique item can come before the cooldown has passed once in the run.
        _nextUniqueItemTime = RemoteData.UNIQUE_ITEM_COOLDOWN;
    }

    private void OnResetAndLoadMainScreen()
    {
        _isRunning = false;
        _jetBlocksToPlace = 0;
        foreach (var block in _activeBlocks)
        {
            block.DeactivateBlock();
        }
        _activeBlocks.Clear();
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
    }
}

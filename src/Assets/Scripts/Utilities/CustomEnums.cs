//Just for item types
public enum CollectableItemType
{
    Powerup,
    MysteryBox,
    Letter,
    Lolipop,
    Portal,//hidden in spawn scriptableObjecct
    UniqueSkinPart
}
//Main enum for spawnables and world items
public enum FxType
{
    onDestroyFx,
}
 
/// <summary>
/// Values are explicit and skip 4 and 6. Changing one changes what any stored value maps to.
/// </summary>
public enum AchievementType
{
    Ach_OpenMysteryBox = 0,
    Ach_CollectPowerups = 1,
    Ach_UnlockSkins = 2,
    Ach_FinishDailyChallenge = 3,
    Ach_RunXTimes = 5,
    Ach_ClaimDailyBonusD6 = 7,
    Ach_UseStartBoost = 8,
    Ach_UseScoreBoost = 9,
    Ach_CollectLolipops = 10
}

//******API tyoes
//UI and API info
public enum ErrorCode
{
    E01,
    E02,
    E03,
    E04,
    E05,
    E06,
    E07,
    E08,
    E09,
    E10,
    E11,
    E12,
    E13,
    E14,
    E15,
    E16

}
  
//State machine
public enum E_FsmTransition
{
    toInit = 0,
    toMovement = 1,
    toKilled = 2,
    toPaused = 3, 
 }
/// <summary>
/// The inline comments give each ordinal. Inserting a member shifts every later value.
/// </summary>
public enum InteractiveBlockType
{
    ObstaclesEasy,//0
    Nothing,//1
    Coins,//2
    Powerup,
    JetPack,//4
    ObstacleMedium,
    ObstacleHard,//6
    Tutorial,//7
    UniqueItem

}
//Types of rewards player can count on 
public enum BonusCode
{
    VIDEO_GEM,
    FB_LIKE,
    FB_LOGIN,
    VIDEO_UNITY_COINS
}
public enum InputLock
{
    LockLeft,
    LockRight,
    LockUp,
    LockDown,
}
public enum InteractiveObjectType
{
    Obstacle,
    Coin,
    Item,
    TutorialTrigger,
    EnviroObject
}

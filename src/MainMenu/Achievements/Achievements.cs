/*
 * Serializable achievement data: Achievement pairs an AchievementType with its goals array, and
 * AchievementStatus holds id, lvl and value as plain ints, collected in CurrentAchievements.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Achievement
{
    public AchievementType id;
    public int[] goals;
}

[System.Serializable]
public class CurrentAchievements{
    public List<AchievementStatus> userAchievementData = new List<AchievementStatus>();
}

[System.Serializable]
public class AchievementStatus{
    public int id;
    public int lvl;
    public int value;

    public AchievementStatus(int id, int lvl, int value){
        this.id = id;
        this.lvl = lvl;
        this.value = value;
    }
}

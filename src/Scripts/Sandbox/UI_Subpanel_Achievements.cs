/*
 * Refreshes every listed achievement entry each time the panel is enabled, so the panel shows
 * current progress whenever it is opened.
 */
using System.Collections.Generic;
using UnityEngine;


public class UI_Subpanel_Achievements : MonoBehaviour
{
    public List<UI_AchievementEntry> achievementsEntries = new List<UI_AchievementEntry>();

    void OnEnable()
    {
        achievementsEntries.ForEach(o => o.UpdateAchievement());
    }
}

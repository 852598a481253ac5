/*
 * Editor-created ScriptableObject asset holding the list of available achievements.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementsDesign", menuName = "Scriptable/AchievementsDesign", order = 1)]
public class AchievementsDesign : ScriptableObject
{
    public List<Achievement> availableAchievements = new List<Achievement>();
}

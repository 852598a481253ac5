/*
 * On enable, shows the current mission set with three mission rows, the share completed, and the
 * current and next mission multiplier. If either the set or its status is missing, the no-missions
 * view is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_Subpanel_Missions : MonoBehaviour
{
    public GameObject missionContainer;
    public GameObject noMissionContainer;
    public UI_MissionItem[] achievementItems;
    public Text nextMiltipler;
    public Text currentMiltipler;
    public Image bar;
    public Text precentLabel;

    void OnEnable()
    {
        MissionSet set = MissionManager.Instance.GetCurrentMissionSet();
        MissionStatus status = MissionManager.Instance.GetCurrentMissionStatus();

        bool hasMissions = set != null && status != null;

        missionContainer.SetActive(hasMissions);
        noMissionContainer.SetActive(!hasMissions);

        float total = 3;
        float completed = 0;

        if (hasMissions)
        {
            // Exactly three missions are read, so set.Missions, status.amounts and
            // achievementItems each need at least three items.
            for (int i = 0; i < 3; i++)
            {
                achievementItems[i].Init(set.Missions[i], status.amounts[i]);
                if (set.Missions[i].amount == status.amounts[i])
                {
                    completed++;
                }
            }

            // Truncated to a whole percent: 1 of 3 completed gives 33, a 0.33 fill and the label
            // 33%. With MissionMultiplayer at 0 the labels read x1 and x2.
            float percent = (int)((completed / total) * 100);
            bar.fillAmount = percent / 100;

            precentLabel.text = percent + "%";

            currentMiltipler.text = ("x" + (GameData.Instance.MissionMultiplayer.Value + 1));
            nextMiltipler.text = "x" + (GameData.Instance.MissionMultiplayer.Value + 2);
        }
    }
}

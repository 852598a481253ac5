/*
 * Fills one mission row with its localized description, a current / target label and a progress
 * bar. A cover object is shown only when the current amount equals the target exactly.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_MissionItem : MonoBehaviour
{
    public Text descriptionLabel;
    public Image bar;
    public Text doneAmountLabel;
    public GameObject cover;

    public void Init(Mission missionData, int currentAmount)
    {
        descriptionLabel.text = Language.Get("__" + missionData.type) + MissionManager.Instance.GetMissionPostfix(missionData.perGame);


        if (missionData.amount == currentAmount)
        {
            cover.SetActive(true);
            doneAmountLabel.text = string.Concat(missionData.amount, " / ", missionData.amount);
            bar.fillAmount = 1;
        }
        else
        {
            doneAmountLabel.text = string.Concat(currentAmount, " / ", missionData.amount);
            // For example, 3 of 10 gives the label 3 / 10 and a 0.3 fill.
            float precent = currentAmount / (float)missionData.amount;
            bar.fillAmount = precent;
            cover.SetActive(false);
        }
    }
}

/*
 * Renders one achievement card for the AchievementType set on it. UpdateAchievement combines the
 * achievement definition from AchievementManager's data with the player's level and progress. It
 * then shows either the completed view or the progress bar, reward and claim button for the
 * current level. Claiming goes through AchievementManager, and its callback refreshes the card.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class UI_AchievementEntry : MonoBehaviour
{
    public AchievementType type;

    public GameObject achievementUnlocked;

    public GameObject achievementBody;

    public GameObject[] stars;

    public Text title;

    public Text titleUnlocked;

    public Text award;

    public Image bar;

    public Text precentLabel;

    public GameObject btnClaim;

    public GameObject rewardContainer;
    public GameObject done;

    private Achievement _achievementData;

    public Image background;

    public void UpdateAchievement()
    {
        btnClaim.SetActive(false);
        // The definition is looked up once and cached. If the type has no definition, the whole
        // card is deactivated.
        if (_achievementData == null)
        {
            _achievementData = AchievementManager.Instance.data.availableAchievements.SingleOrDefault(o => o.id == type);
            if (_achievementData == null)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        int lvl = 0;

        int value = 0;
        // No stored status means level 0 with 0 progress.
        AchievementStatus achievementStatus = AchievementManager.Instance.currentAchievements.userAchievementData.SingleOrDefault(o => o.id == (int)type);
        if (achievementStatus != null)
        {
            lvl = achievementStatus.lvl;
            value = achievementStatus.value;
        }

      

        // From level 3 the card shows only the completed view and moves to the end of its parent's
        // children. Below that, lvl indexes ACHIEVEMENT_REWARDS and goals, so each needs at least
        // three items.
        if (lvl >= 3)
        {
            achievementUnlocked.SetActive(true);
            achievementBody.SetActive(false);

            transform.SetAsLastSibling();
            titleUnlocked.text = Language.Get("__" + _achievementData.id);
            return;
        }

        achievementUnlocked.SetActive(false);
        achievementBody.SetActive(true);
        rewardContainer.SetActive(true);
        title.text = Language.Get("__" + _achievementData.id);
        award.text = ConstData.ACHIEVEMENT_REWARDS[lvl].ToString();


        value = Mathf.Clamp(value, 0, _achievementData.goals[lvl]);
        // Goal 50 and value 37 give 3700 / 50 = 74, a 0.74 fill and the label 37 / 50. A value of
        // 80 clamps to 50, giving 100% and the claim button.
        int precent = (value * 100) / _achievementData.goals[lvl];
        precentLabel.text = string.Concat(value, " / ", _achievementData.goals[lvl]);
        bar.fillAmount = precent / 100f;

        for (int i = 0; i < lvl; i++)
        {
            stars[i].SetActive(true);
        }

        if (value == _achievementData.goals[lvl])
        {
            btnClaim.SetActive(true);
        }
    }


    public void OnButtonClaim()
    {
        // Hidden at once so a second tap cannot send another claim while the first is in progress.
        btnClaim.SetActive(false);
        AchievementManager.Instance.ClaimAchievement(type, OnClaimed);
    }


    void OnClaimed()
    {
        UpdateAchievement();
    }
}

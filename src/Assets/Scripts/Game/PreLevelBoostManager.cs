/*
 * Drives the pre-level boost panel. When a run starts, the panel appears with a start boost button
 * and a score boost button, each visible only when the player's inventory holds that item. After a
 * revive it offers the start boost alone, and returning to the main screen hides the panel object.
 * Each button spends one item, records achievement progress, and then either asks the
 * PowerupManager for a StartBoost or tells SesionStats to activate the score boost.
 */
using UnityEngine;
using UnityEngine.UI;

//Manage boost buttons in pregame menu
public class PreLevelBoostManager : MonoBehaviour
{
    public GameObject startBoostBtn;
    public Text startBoostLabel;

    public GameObject scoreBoostBtn;
    public Text scoreBoostLabel;

    private PowerupManager _powerupManager;
    private SesionStats _sesionStats;
    public Animator panelAnimation;
    public CanvasGroup canvasGroup;
    private void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += this.OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += this.OnStartRun;
        GlobalMessenger.OnRevive += this.OnRevive;
        // Both components are looked up on this same GameObject, so they must sit beside this
        // script for the button handlers to work.
        _powerupManager = GetComponent<PowerupManager>();
        _sesionStats = GetComponent<SesionStats>();
    }
    /// <summary>
    /// Only alpha and interactable change. The GameObject and its raycast blocking stay as they
    /// are.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (visible)
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
        }
        else
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
        }
    }
    private void InitPreLevelMenu(bool fromNewGame)
    {
        SetVisible(true);
        int startAmount = GameData.Instance.playerInventory.GetItemAmount("_START_BOOST");
        // The button shows only when at least one item is held. For example, 3 boosts give a
        // visible button labelled 3, and 0 boosts hide it.
        startBoostBtn.SetActive(startAmount > 0);
        startBoostLabel.text = startAmount.ToString();

        if (fromNewGame)
        {
            int scoreAmount = GameData.Instance.playerInventory.GetItemAmount("_SCORE_BOOST");
            scoreBoostBtn.SetActive(scoreAmount > 0);
            scoreBoostLabel.text = scoreAmount.ToString();
        }
        else
        {
            // After a revive the score boost is never offered, whatever the inventory holds.
            scoreBoostBtn.SetActive(false);
        }

        panelAnimation.gameObject.SetActive(true);
        // Restarts the Show state on layer 0 from time 0, so the panel animates in again even if
        // it was shown before.
        panelAnimation.Play("Show", 0, 0);
    }

    public void OnButtonAvtivateStartBoost()
    {
        UI_CollectedItemVfx.Instance.Show(GameData.Instance.GetIcon("_START_BOOST"), Language.Get("__START_BOOST"));
        AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_UseStartBoost, 1,false);
        // One item is spent in two places: through GsController and in the local inventory.
        GsController.ConsumeVirtualGoods("_START_BOOST", 1);
        GameData.Instance.playerInventory.ConsumeItemLocally("_START_BOOST",1);


        _powerupManager.ActivatePowerup(PowerupType.StartBoost);
        // Hiding the button after use prevents a second activation from the same panel.
        startBoostBtn.SetActive(false);
        Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Quick);
    }
    //Called from btn
    public void OnButtonAvtivateScoreBoost()
    {
        UI_CollectedItemVfx.Instance.Show(GameData.Instance.GetIcon("_SCORE_BOOST"), Language.Get("__SCORE_BOOST"));
        //update achievements
        AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_UseScoreBoost, 1,false);
        GsController.ConsumeVirtualGoods("_SCORE_BOOST", 1);
        GameData.Instance.playerInventory.ConsumeItemLocally("_SCORE_BOOST", 1);

        //Activate score boost
        _sesionStats.ActivateScoreBoost();
        scoreBoostBtn.SetActive(false);
        MissionManager.Instance.UpdateMission(MissionType.UseScoreBoost,1);
        Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Quick);
    }

    private void OnResetAndLoadMainScreen()
    {
        panelAnimation.gameObject.SetActive(false);
    }
    private void OnStartRun()
    {
        InitPreLevelMenu(true);
    }
    private void OnRevive()
    {
        InitPreLevelMenu(false);
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= this.OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= this.OnStartRun;
        GlobalMessenger.OnRevive -= this.OnRevive;
    }
}

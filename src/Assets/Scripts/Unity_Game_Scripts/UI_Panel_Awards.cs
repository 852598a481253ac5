/*
 * Awards screen panel. Show turns on the top-bar background, subscribes to achievement unlocks and
 * refreshes a badge. OnShowed activates the sub-category controller, and Hide or HideImmediately
 * hide the sub-categories. Escape returns to the main menu unless a transition is running.
 */
using UnityEngine;
using MUI;
using UnityEngine.UI;

public class UI_Panel_Awards : MView<UIGamePlayPanel>{
	public UI_GamePlayManager uiManager;
	public GameObject achievementsCounter;
	public Text achievementsCounterLabel;
	public ViewSubCategoryController subController;
	public override UIGamePlayPanel Type{
		get
		{
			return UIGamePlayPanel.Awards;
		}
	}

	void Update(){
		if(!isInTransition && Input.GetKeyDown(KeyCode.Escape)){
			OnButtonBack();
		}
	}

	public override void Show()
	{
		UiTopBar.Instance.SetUiBackground(true);
		// The subscription is removed in Hide and again in OnDestroy, so a panel destroyed while
		// shown stops receiving unlock events.
		AchievementManager.Instance.onAchievementUnlocked += RefreshAchievementCounter;
		RefreshAchievementCounter();
		UiTopBar.Instance.SetVisible(true,true,false,false,false);
		base.Show();
	}

	public override void OnShowed()
	{
		subController.Activate();
		base.OnShowed();
	}

	public override void Hide(){
		subController.HideAllSubcategories();
		AchievementManager.Instance.onAchievementUnlocked -= RefreshAchievementCounter;
		base.Hide();
	}

	public override void HideImmediately()
	{
		subController.HideAllSubcategories();
		base.HideImmediately();
	}

	public void OnButtonBack(){
		uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
	}

	void RefreshAchievementCounter(){
		// The badge shows "!" rather than a count whenever any achievement is ready to claim.
		if(AchievementManager.Instance.GetNumberOfReadyToClaimAchievements() > 0){
			achievementsCounterLabel.text = "!";
			achievementsCounter.SetActive(true);
		}else{
			achievementsCounter.SetActive(false);
		}
	}

	public override void OnHided(){
		UiTopBar.Instance.SetUiBackground(false);
		base.OnHided();
	}

	private void OnDestroy() {
		AchievementManager.Instance.onAchievementUnlocked -= RefreshAchievementCounter;
	}
}

/*
 * Contest screen panel: it hides every top-bar element and turns on the UI background while shown.
 * It activates its sub-categories once the show finishes and hides them on either hide path.
 * Escape or the back button returns to the main menu outside transitions.
 */
using UnityEngine;
using MUI;

public class UI_Panel_Contest : MView<UIGamePlayPanel> {
	public UI_GamePlayManager uiManager;
	public ViewSubCategoryController subController;
	public override UIGamePlayPanel Type{
		get
		{
			return UIGamePlayPanel.Contest;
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
		UiTopBar.Instance.SetVisible(false,false,false,false,false);
		base.Show();
	}

	public override void OnShowed()
	{
		subController.Activate();
		base.OnShowed();
	}

	public void OnButtonBack(){
		uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
	}

	public override void Hide(){
		subController.HideAllSubcategories();
		base.Hide();
	}

	public override void HideImmediately()
	{
		subController.HideAllSubcategories();
		base.HideImmediately();
	}

	public override void OnHided()
	{
		UiTopBar.Instance.SetUiBackground(false);
		base.OnHided();
	}
}

/*
 * Asks the player to confirm quitting. Quit passes Application.Quit as the hide callback, while
 * cancel and Escape only hide the popup.
 */
using UnityEngine;

public class QuitPopup : BasePopup {

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);
	}

	public void OnQuit() {
		HidePopup(() => { Application.Quit(); });
	}

	public void OnCancel() {
		HidePopup();
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!TutorialManager.IS_IN_TUTORIAL) {
				HidePopup();
			}
		}
	}
}

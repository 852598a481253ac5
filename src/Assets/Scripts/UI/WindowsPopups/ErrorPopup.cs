/*
 * Shows an error code with an OK button. Confirming destroys the GameData and SoundManager objects
 * and then reloads scene index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ErrorPopup : BasePopup {

	public Text labelTitle;
	public Text btnText;

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);

		ErrorPopupData data = initData as ErrorPopupData;

		labelTitle.text = string.Format("{0}, ({1})", Language.Get("__ERROR"), data.code);
		btnText.text = Language.Get("__OK");


	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!TutorialManager.IS_IN_TUTORIAL) {
				OnClick();
			}
		}
	}

	public void OnClick() {
		// Each object is null-checked because either instance may be absent.
		if (GameData.Instance != null) {
			Destroy(GameData.Instance.gameObject);
		}

		if (SoundManager.Instance != null) {
			Destroy(SoundManager.Instance.gameObject);
		}

		SceneManager.LoadScene(0);
	}
}

/*
 * Announces a new skin. Init creates an avatar preview, looks up the skin's localized name and
 * plays confetti, and closing destroys the preview before hiding.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewSkinPopup : BasePopup {
	public Text skinName;

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!TutorialManager.IS_IN_TUTORIAL) {
				OnButtonClose();
			}
		}
	}

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);
		var data = initData as NewSkinPopupData;
		AvatarPreviewController.Instance.CreatePreview(data.skinID);

		// SingleOrDefault gives null when no skin matches, which leaves the name blank, but it
		// throws if the id appears more than once.
		var skinData = SkinManager.Instance.skinRawData.implementedSkins.SingleOrDefault(o => o.skinID == data.skinID);
		if (skinData != null) {
			skinName.text = Language.Get(skinData.nameID);
		} else {
			skinName.text = string.Empty;
		}

		if (Fasade.Instance && Fasade.Instance.fxController) {
			Fasade.Instance.fxController.PlayUiComfetti();
		}
	}

	public void OnButtonClose() {
		AvatarPreviewController.Instance.DestroyPreview();
		HidePopup();
	}
}

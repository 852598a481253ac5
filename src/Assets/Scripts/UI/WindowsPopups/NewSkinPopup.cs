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
		MSingleton<AvatarPreviewController>.Instance.CreatePreview(data.skinID);

		var skinData = MSingleton<SkinManager>.Instance.skinRawData.implementedSkins.SingleOrDefault(o => o.skinID == data.skinID);
		if (skinData != null) {
			skinName.text = Language.Get(skinData.nameID);
		} else {
			skinName.text = string.Empty;
		}

		if (MSingleton<Fasade>.Instance && MSingleton<Fasade>.Instance.fxController) {
			MSingleton<Fasade>.Instance.fxController.PlayUiComfetti();
		}
	}

	public void OnButtonClose() {
		MSingleton<AvatarPreviewController>.Instance.DestroyPreview();
		HidePopup();
	}
}

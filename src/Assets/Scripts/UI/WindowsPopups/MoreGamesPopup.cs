/*
 * Lists cross-promoted games as buttons. Each button links to the Play Store URL on Android and to
 * the iOS URL on any other platform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PribeNex;

public class MoreGamesPopup : BasePopup {

	public UI_MoreGamesButton moreGamesBtnPrefab;
	public Transform moreGamesContainer;

	/// <summary>
	/// Set on the first Escape so that later presses on the same popup do nothing.
	/// </summary>
	public bool isHiding;

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);

		MoreGames_Popup_Data data = initData as MoreGames_Popup_Data;

		List<MoreGamesEntry> gamesList = CrossPromotionManager.Instance.GetListOfAvailableGames(true);

		foreach (var entry in gamesList) {
			var url = (Application.platform == RuntimePlatform.Android) ? entry.playstoreUrl : entry.iosUrl;
			var btn = Instantiate(moreGamesBtnPrefab, moreGamesContainer);
			btn.Init(entry.gameBanner, url, entry.name);
		}
	}

	private void Update() {
		if (!isHiding && Input.GetKeyDown(KeyCode.Escape)) {
			isHiding = true;
			OnButtonClose();
		}
	}

	public void OnButtonClose() {
		HidePopup();
	}
}

/*
 * Popup whose close and open buttons both just hide it.
 */
using UnityEngine;

public class FacebookGroupPopup : BasePopup {

	public void OnButtonClose() {
		HidePopup();
	}

	public void OnButtonOpenUrl() {
		HidePopup();
	}
}

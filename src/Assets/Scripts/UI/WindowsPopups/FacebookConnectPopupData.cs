/*
 * Carries the callback that FacebookConnectPopup calls with the login result.
 */
using UnityEngine;

public class FacebookConnectPopupData  {
	public System.Action<bool> callback;

	public FacebookConnectPopupData(System.Action<bool> callback) {
		this.callback = callback;
	}
}

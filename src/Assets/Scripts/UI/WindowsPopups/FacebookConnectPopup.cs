/*
 * Offers a Facebook login and reports the outcome through the callback from
 * FacebookConnectPopupData. Connecting opens a waiting popup, logs in through FBProxy, then links
 * the account via GsController. Success claims the login bonus and calls back true. Failure or
 * closing calls back false.
 */
using UnityEngine;

public class FacebookConnectPopup : BasePopup {

	private System.Action _dectroyWaitingScreen;
	private System.Action<bool> _callback;

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);
		var setupData = initData as FacebookConnectPopupData;
		_callback = setupData.callback;
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!TutorialManager.IS_IN_TUTORIAL) {
				OnButtonClose();
			}
		}
	}
	
	public void OnButtonClose() {
		HidePopup();
		_callback(false);
	}

	public void OnButtonConnect() {
		// The dismiss action is set only here, so both login callbacks rely on OnButtonConnect
		// having run first.
		_dectroyWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading..", false);
		FBProxy.Instance.LoginToFacebook(OnLoginToFacebookDone);
	}

	private void OnLoginToFacebookDone(bool succes) {
		if (!succes) {
			HidePopup();
			_callback(false);
			_dectroyWaitingScreen();
			PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
		} else {
			GsController.ConnectUserToGSviaFB(OnPlayerConnectedToGSviaFacebook);
		}
	}

	private void OnPlayerConnectedToGSviaFacebook() {
		HidePopup();
		_dectroyWaitingScreen();
		GsController.ClaimBonus(BonusCode.FB_LOGIN);
		PopupManager.Instance.CreateTooltip(Language.Get("__CONNECTED_TOOLTIP"));
		_callback(true);
	}
}

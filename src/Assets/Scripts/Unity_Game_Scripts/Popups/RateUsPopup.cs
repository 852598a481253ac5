/*
 * Shows a rate-the-game prompt: the rate button stores -1 under the "rateUsCounter" preference and
 * opens a store page chosen by platform. The later button or Escape stores 0 instead, and both
 * paths then hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopup : BasePopup {
    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
    }
    private void Update(){
        // Escape is ignored while the tutorial is running.
        if(Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL){
            OnButtonLater();
        }
    }

    public void OnButtonRate(){
        PlayerPrefs.SetInt("rateUsCounter",-1);
        if(Application.platform == RuntimePlatform.Android){
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.CallaFen.BuddyDash");
        }else{
            Application.OpenURL ("http://itunes.apple.com/us/app/BuddyDash/id1439466397");
        }
        HidePopup();
    }

    public void OnButtonLater(){
        PlayerPrefs.SetInt("rateUsCounter",0);
        HidePopup();
    }
}
public class RateUsPopupData{

}

/*
 * Prize-information popup; Init and OnShowed only defer to BasePopup, and the close button hides
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentPrizesPopup : BasePopup {
    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
    }

    public override void OnShowed(){
        base.OnShowed();

    }

    public void OnButtonClose(){
        HidePopup();
    }
}

public class TournamentPrizesPopupData{

}

/*
 * Tutorial-complete popup that stores the onClosed action from its data and passes it to HidePopup
 * when the close button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialDonePopup : BasePopup {
    Action _onClosed;

    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
        TutorialDonePopupData data = initData as TutorialDonePopupData;
        _onClosed = data.onClosed;
    }

    public void OnButtonClose(){
        HidePopup(_onClosed);
    }
}

public class TutorialDonePopupData{
    public Action onClosed;
    public TutorialDonePopupData(Action onClosed){
        this.onClosed = onClosed;
    }
}

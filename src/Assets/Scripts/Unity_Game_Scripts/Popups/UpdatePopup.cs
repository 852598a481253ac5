/*
 * Update prompt that holds a URL from UpdatePopupData; the update button opens that URL with
 * Application.OpenURL and does not hide the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdatePopup : BasePopup {
    UpdatePopupData _data;
    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
        _data = initData as UpdatePopupData;
    }

    public void OnButtonUpdate(){
        Application.OpenURL(_data.url);
    }
}

public class UpdatePopupData{
    public string url;

    public UpdatePopupData(string url){
        this.url = url;
    }
}

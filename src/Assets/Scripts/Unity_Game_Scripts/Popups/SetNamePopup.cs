/*
 * Asks the player for a nickname and passes any non-empty entry to the callback from
 * SetNamePopupData, then hides and sets Time.timeScale back to 1. SetLanguage lets the same popup
 * switch the game language.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SetNamePopup : BasePopup {
    public InputField inputField;
    Action<string> _nameCallback;

    public void SetLanguage(string code){
        Language.SwitchLanguage(code);
        // The tooltip text is fetched after switching, so it appears in the new language.
        PopupManager.Instance.CreateTooltip(Language.Get("__LANGUAGE_CHANGED"));
        if(GlobalMessenger.OnLanguageChanged != null) GlobalMessenger.OnLanguageChanged();
    }

    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
        SetNamePopupData data = initData as SetNamePopupData;
        _nameCallback = data.nameCallback;
    }
    public void OnClick(){
        if(string.IsNullOrEmpty(inputField.text)){
            PopupManager.Instance.CreateTooltip(Language.Get("__TYPE_YOUR_NICKNAME"));
            return;
        }
        _nameCallback(inputField.text);

        HidePopup();
        Time.timeScale = 1;
    }
}


public class SetNamePopupData{
    public Action<string> nameCallback;

    public SetNamePopupData(Action<string> nameCallback){
        this.nameCallback = nameCallback;
    }
}

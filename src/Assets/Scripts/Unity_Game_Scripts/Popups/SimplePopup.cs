/*
 * Builds a generic message popup from SimplePopupData: a title, a body, an optional icon and up to
 * two buttons. Each button hides the popup and passes its stored action to HidePopup. A button is
 * shown only when its text is non-empty, and its action is stored only in that case.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SimplePopup : BasePopup {
    Action _positiveAction;
    Action _negativeAction;
    public GameObject btnPositive;
    public GameObject btnNegative;
    public Text positiveLabel;
    public Text negativeLabel;
    public Image icon;
    public Text titleLabel;
    public Text bodyMessage;

    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);

        SimplePopupData data = initData as SimplePopupData;

        titleLabel.text = data.titleLabel;
        bodyMessage.text = data.bodyMessage;
        // A null sprite hides the icon object, so the previous sprite is not left visible.
        if(data.icon == null){
            icon.gameObject.SetActive(false);
        }else{
            icon.sprite = data.icon;
            icon.gameObject.SetActive(true);
        }
        
        // For example, a null or empty negativeBtnText with a positiveBtnText of "OK" leaves a
        // single button, whose press passes onPositive to HidePopup.
        if(string.IsNullOrEmpty(data.negativeBtnText)){
            btnNegative.SetActive(false);
        }else{
            negativeLabel.text = data.negativeBtnText;
            btnNegative.SetActive(true);
            _negativeAction = data.onNegative;
        }

        if(string.IsNullOrEmpty(data.positiveBtnText)){
            btnPositive.SetActive(false);
        }else{
            positiveLabel.text = data.positiveBtnText;
            btnPositive.SetActive(true);
            _positiveAction = data.onPositive;
        }
    }

    public void OnButtonPositive(){
        HidePopup(_positiveAction);
    }

    public void OnButtonNegative(){
        HidePopup(_negativeAction);
    }
}


public class SimplePopupData{
    public Action onPositive;
    public Action onNegative;
    public string positiveBtnText;
    public string negativeBtnText;
    public Sprite icon;
    public string titleLabel;
    public string bodyMessage;

    /// <summary>
    /// The argument order differs: negative text comes before positive text, but onPositive comes
    /// before onNegative.
    /// </summary>
    public SimplePopupData(string titleLabel, string bodyMessage, Sprite icon, string negativeBtnText, string positiveBtnText, Action onPositive , Action onNegative ){
        this.titleLabel = titleLabel;
        this.bodyMessage = bodyMessage;
        this.icon = icon;
        this.negativeBtnText = negativeBtnText;
        this.positiveBtnText = positiveBtnText;
        this.onPositive = onPositive;
        this.onNegative = onNegative;
    }
}

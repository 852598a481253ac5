/*
 * Mystery box shop row. On enable it reads the "_MAGIC_BOX" coin price, hiding itself if the item
 * is missing. The buy button checks the coin balance, shows a waiting popup and spends the coins
 * through GsController.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_ShopMysteryBoxItem : MonoBehaviour {
    public Text priceLabel;
	public Image itemIcon;
	int _coinPrice;
	Action _destroyWaitingPopupAction;
	
	public void OnEnable(){
		var item = GameData.Instance.shopInventoy.GetItemDetails("_MAGIC_BOX");
		if(item == null){
			gameObject.SetActive(false);
			return;
		}
		_coinPrice = item.coinsPrice;
		priceLabel.text = _coinPrice.ToString();
	}

	public void OnButtonBuy(){
		if(GameData.Instance.currencies.Coins < _coinPrice){
			PopupManager.Instance.CreateTooltip(Language.Get("__NO_MONEY_COINS"));
			return;
		}

		_destroyWaitingPopupAction = PopupManager.Instance.CreateWaitingPopup("Loading...");
		GsController.ConsumeCurrency(0, _coinPrice, OnPurchased);
	}

	/// <summary>
	/// The waiting popup closes whether or not the purchase succeeded. Only on success does it log
	/// analytics, advance the BuyMysteryBox mission and open the mystery box popup.
	/// </summary>
	void OnPurchased(bool succes){
		if(_destroyWaitingPopupAction != null)_destroyWaitingPopupAction();
		if(succes){
			AnalyticsManager.Event_OnMysteryBoxPurchased();
			MissionManager.Instance.UpdateMission(MissionType.BuyMysteryBox,1);
			PopupManager.Instance.CreatePopup<MysteryBoxPopupPopupData>(PopupType.MysteryBox, new MysteryBoxPopupPopupData());
		}
	}
}

/*
 * Shop row for a consumable item. On enable it looks up the item by shortCode and shows the price
 * in coins when the coin price is positive, or in tokens otherwise. It keeps the owned-amount
 * label current through the inventory-changed event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ShopSingleUseItem : MonoBehaviour {
	public string shortCode;
	ShopInventoryItem _item;
	public Text currentAmountLabel;
	public Text priceLabel;
	public Image currencyIcon;
	
	public void OnEnable(){
		_item = GameData.Instance.shopInventoy.GetItemDetails(shortCode);
		if(_item == null){
			gameObject.SetActive(false);
			return;
		}
		// The handler is added only after the lookup succeeds, and OnDisable removes it.
		GlobalMessenger.OnPlayerInventoryChanged += OnInventoryChanged;
		if(_item.coinsPrice > 0){
			priceLabel.text = _item.coinsPrice.ToString();
			currencyIcon.sprite = GameData.Instance.GetIcon("_COIN");
		}else{
			priceLabel.text = _item.tokensPrice.ToString();
			currencyIcon.sprite = GameData.Instance.GetIcon("_TOKEN");
		}
		OnInventoryChanged();
	}

	public void OnButtonBuy(){
		// Both prices are checked against the balances before the BuySingleItem popup is opened
		// with the item.
		if(_item.coinsPrice > GameData.Instance.currencies.Coins ||
				_item.tokensPrice > GameData.Instance.currencies.Tokens){
			PopupManager.Instance.CreateTooltip(Language.Get("__NO_MONEY_COINS"));
		}else{
			PopupManager.Instance.CreatePopup(PopupType.BuySingleItem, _item);
		}
		
	}

	void OnInventoryChanged(){
		currentAmountLabel.text = string.Format(Language.Get("__YOU_HAVE"), GameData.Instance.playerInventory.GetItemAmount(_item.shortCode));
	}

	private void OnDisable() {
		GlobalMessenger.OnPlayerInventoryChanged -= OnInventoryChanged;
	}
}

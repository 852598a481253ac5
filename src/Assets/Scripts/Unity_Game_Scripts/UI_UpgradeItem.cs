/*
 * Shop row for a multi-level upgrade. On enable it loads one shop item per entry in
 * upgradeShortCodes, hiding itself if any item is missing. Refresh then colours the owned levels
 * and shows either the next level's coin price or the fully-upgraded marker. Refresh runs again on
 * every inventory change while the row is enabled. The upgrade button buys the next level through
 * GsController while a waiting popup shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_UpgradeItem : MonoBehaviour{
	public GameObject fulluUpgradedObj;
	public List<string> upgradeShortCodes;
	List<ShopInventoryItem> _upgradesData;
	public Color upgradedColor;
	public Text nameLabel;
	public Text priceLabel;
	public Image iconRenderer;
	public Text ItemInfo;
	public int currentUpgradeLevel;
	public int nextUpgradeLevel;
	public GameObject buyEnablGameObject;
	public List<Image> upgradeLevelsImages = new List<Image>();

	public void OnEnable(){
		_upgradesData = new List<ShopInventoryItem>();

		foreach (var sc in upgradeShortCodes) {
			var item = GameData.Instance.shopInventoy.GetItemDetails(sc);
			if(item == null){
				gameObject.SetActive(false);
				return;
			}
			_upgradesData.Add(item);
		}

		GlobalMessenger.OnPlayerInventoryChanged += OnPlayerInventoryChanged;
		Refresh();
	}

	void OnPlayerInventoryChanged(){
		Refresh();
	}

	void Refresh(){
		currentUpgradeLevel = 0;
		nextUpgradeLevel = 0;
		// nextUpgradeLevel counts owned levels and becomes -1 once the last level is owned. With
		// three levels and levels 0 and 1 owned, it ends at 2; with none owned, it stays 0.
		for (int i = 0; i < _upgradesData.Count; i++) {
			if(GameData.Instance.playerInventory.GetItemAmount(_upgradesData[i].shortCode) != 0){
				currentUpgradeLevel = i;
				upgradeLevelsImages[i].color = upgradedColor;
				if(currentUpgradeLevel < _upgradesData.Count - 1){
					nextUpgradeLevel ++;
				}else{
					nextUpgradeLevel = -1;
				}
			}
		}

		if(nextUpgradeLevel != -1){
			priceLabel.text = _upgradesData[nextUpgradeLevel].coinsPrice.ToString();
			buyEnablGameObject.SetActive(true);
		}else{
			buyEnablGameObject.SetActive(false);
			fulluUpgradedObj.SetActive(true);
		}
	}

	private void OnDisable() {
		GlobalMessenger.OnPlayerInventoryChanged -= OnPlayerInventoryChanged;
	}

	public void OnButtonUpgrade(){
		if(nextUpgradeLevel != -1){
			var item = _upgradesData[nextUpgradeLevel];
			if(GameData.Instance.currencies.Coins >= item.coinsPrice && GameData.Instance.currencies.Tokens >= item.tokensPrice){
	            var closeWaitingAction = PopupManager.Instance.CreateWaitingPopup("Loading...");
				// The third argument is 2 when the item has a positive coin price and 1 otherwise;
				// the waiting popup's close action is passed as the last argument.
				GsController.PurchaseVirtualGoods(item.shortCode, 1, item.coinsPrice > 0? 2 : 1, closeWaitingAction);
			}else{
				PopupManager.Instance.CreateTooltip(Language.Get("__NO_MONEY_COINS"));
			}
		}
	}
}

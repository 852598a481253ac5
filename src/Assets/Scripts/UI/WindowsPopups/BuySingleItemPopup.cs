/*
 * Popup for buying several units of one shop item. Init snapshots the player's coins and tokens,
 * hides the top bar and shows the item's price. The add and remove buttons move that price between
 * the snapshot and a cart count, without touching real currency. Buying sends the count to
 * GsController with a waiting popup. OnButtonClose restores the top bar's coin and token
 * containers.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuySingleItemPopup : BasePopup{
	private ShopInventoryItem _item;

	public Text currencyLabel;
	public Image currencyIconImage;

	public Text selectedAmountLabel;
	public int selectedAmount;

	public Image itemIcon;

	/// <summary>
	/// These are local copies of the balances, lowered as items are added; nothing here writes them
	/// back to GameData.
	/// </summary>
	public int cachedCoins;
	public int cachedTokens;
	public Text cachedCoinsLabel;
	public Text cachedTokensLabel;

	public GameObject buyBtn;

	public override void Init<T>(T initData, PopupManager popupManager) {
		Init(initData as ShopInventoryItem);
		base.Init<T>(initData, popupManager);
	}

	public void Init(ShopInventoryItem item) {
		_item = item;
		selectedAmount = 0;
		cachedCoins = GameData.Instance.currencies.Coins;
		cachedTokens = GameData.Instance.currencies.Tokens;
		UiTopBar.Instance.SetVisible(false, false, false, false, false);

		// Only one price is shown: coins if positive, otherwise tokens.
		if (_item.coinsPrice > 0) {
			currencyLabel.text = _item.coinsPrice.ToString();
			currencyIconImage.sprite = GameData.Instance.GetIcon("_COIN");
		} else {
			currencyLabel.text = _item.tokensPrice.ToString();
			currencyIconImage.sprite = GameData.Instance.GetIcon("_TOKEN");
		}

		itemIcon.sprite = GameData.Instance.GetIcon(_item.shortCode);
		UpdateAmountLabel();
	}

	public void OnButtonAdd() {
		//check if player has enough currency to add item to cart
		if (_item.coinsPrice <= cachedCoins && _item.tokensPrice <= cachedTokens) {
			// Both prices are taken off the snapshot. With 50 cached coins and a 20-coin price,
			// two adds leave 10 and a third is refused.
			cachedCoins -= _item.coinsPrice;
			cachedTokens -= _item.tokensPrice;
			selectedAmount++;
			UpdateAmountLabel();
		} else {
			Debug.Log("Cant");
		}
	}

	public void OnButtonRemove() {
		//check if player has something in the cart
		if (selectedAmount > 0) {
			cachedCoins += _item.coinsPrice;
			cachedTokens += _item.tokensPrice;
			selectedAmount--;
			UpdateAmountLabel();
		} else {
			Debug.Log("Cant");
		}
	}

	private void UpdateAmountLabel() {
		selectedAmountLabel.text = string.Format("x{0}", selectedAmount);
		cachedCoinsLabel.text = cachedCoins.ToString();
		cachedTokensLabel.text = cachedTokens.ToString();
		buyBtn.SetActive(selectedAmount != 0);
	}

	public void OnButtonBuy() {
		if (selectedAmount > 0) {
			var waitingPopup = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
			// The third argument is 2 for coin-priced items and 1 otherwise.
			GsController.PurchaseVirtualGoods(_item.shortCode, selectedAmount, _item.coinsPrice > 0 ? 2 : 1, waitingPopup);
			OnButtonClose();
		} else {
			OnButtonClose();
		}
	}

	private void Update() {
		if (isShowed && Input.GetKeyDown(KeyCode.Escape)) {
			OnButtonClose();
		}
	}

	public void OnButtonClose() {
		HidePopup();
		UiTopBar.Instance.SetVisible(true, true, false, false, false);
	}
}

/*
 * Singleton top bar that mirrors the player's coins, tokens, shield item count, score multiplier
 * and permanent double-coin flag from GameData. Awake subscribes three refresh handlers to
 * GlobalMessenger events and OnDestroy removes the same three. Start calls each handler once, so
 * the labels are right before any event fires. Popups call SetVisible to toggle each container on
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTopBar : MSingleton<UiTopBar> {
	public GameObject uiBackground;

	public Text coinsLabel;
	public Text tokensLabel;
	public Text shieldLabel;
	public Text scoreMultiplierLabel;
	public GameObject permanentDoubleCoinIcon;

	public GameObject coinContainer;
	public GameObject tokenContainer;
	public GameObject shieldContainer;
	public GameObject scoreMultiplierContainer;
	public GameObject doubleCoinContainer;

	public override void Awake() {
		base.Awake();
		GlobalMessenger.OnBaseCurrenciesUpdated += OnCurrenciesUpdatedListner;
		GlobalMessenger.OnScoreMultiplayersChanged += OnScoreMultiplayersChanged;
		GlobalMessenger.OnPlayerInventoryChanged += OnPlayerInventoryChanged;
	}

	public void SetUiBackground(bool visible) {
		uiBackground.SetActive(visible);
	}

	/// <summary>
	/// Awake only subscribes, so this first pass fills labels that no event has updated yet.
	/// </summary>
	public void Start() {
		OnCurrenciesUpdatedListner();
		OnScoreMultiplayersChanged();
		OnPlayerInventoryChanged();
	}

	public void SetVisible(bool coin, bool token, bool shield, bool multiplier, bool doubleCoins) {
		coinContainer.SetActive(coin);
		tokenContainer.SetActive(token);
		shieldContainer.SetActive(shield);
		scoreMultiplierContainer.SetActive(multiplier);
		doubleCoinContainer.SetActive(doubleCoins);
	}
	
	private void OnCurrenciesUpdatedListner() {
		coinsLabel.text = GameData.Instance.currencies.Coins.ToString();
		tokensLabel.text = GameData.Instance.currencies.Tokens.ToString();
	}

	private void OnScoreMultiplayersChanged() {
		// The value is appended to a literal "x", so a multiplier of 3 shows as x3.
		scoreMultiplierLabel.text = "x" + GameData.Instance.GetCurrentMultiplayer();
	}

	private void OnPlayerInventoryChanged() {
		// The shield label counts the _ENERGY_DRINK inventory item.
		shieldLabel.text = GameData.Instance.playerInventory.GetItemAmount("_ENERGY_DRINK").ToString();
		permanentDoubleCoinIcon.SetActive(GameData.Instance.playerInventory.HasPermanentDoubleCoin());
	}

	private void OnDestroy() {
		GlobalMessenger.OnBaseCurrenciesUpdated -= OnCurrenciesUpdatedListner;
		GlobalMessenger.OnScoreMultiplayersChanged -= OnScoreMultiplayersChanged;
		GlobalMessenger.OnPlayerInventoryChanged -= OnPlayerInventoryChanged;
	}
}

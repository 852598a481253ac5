/*
 * Shop button for an in-app product: each enable fetches the product, hides the button if the
 * product cannot be bought, and shows the price followed by the currency code.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UI_IapItem : MonoBehaviour {
	public string itemID;
	public Text itemPrice;
	Product _product;

	private void OnEnable(){
		_product = IapManager.Instance.GetProduct(itemID);
		gameObject.SetActive(IapManager.Instance.CanBePurchased(itemID));
		itemPrice.text = _product.metadata.localizedPrice + " " +_product.metadata.isoCurrencyCode;	
	}

	public void OnBtnBuy(){
		IapManager.Instance.BuyProductByID(itemID);
	}
}

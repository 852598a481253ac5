/*
 * Sets a timer bar's image fill; the id field tags the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTimerIcon : MonoBehaviour {

	public Image bar;
	public string id;
	
	public void SetFillAmount(float amount) {
		bar.fillAmount = amount;
	}
}

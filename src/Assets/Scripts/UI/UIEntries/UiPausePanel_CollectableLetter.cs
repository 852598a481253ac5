/*
 * Shows one letter with a tick that is visible only when the letter is collected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPausePanel_CollectableLetter : MonoBehaviour {
	public Text label;
	public GameObject tick;

	public void Init(bool isCollected, string letter) {
		label.text = letter;
		tick.SetActive(isCollected);
	}
}

/*
 * Carries an optional callback that runs after the mystery box popup hides.
 */
using UnityEngine;

public class MysteryBoxPopupPopupData  {

	public System.Action onDone;

	public MysteryBoxPopupPopupData(System.Action onDone = null) {
		this.onDone = onDone;
	}
}

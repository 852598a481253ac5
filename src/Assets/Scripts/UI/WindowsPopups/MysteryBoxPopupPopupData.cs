using UnityEngine;

public class MysteryBoxPopupPopupData  {

	public System.Action onDone;

	public MysteryBoxPopupPopupData(System.Action onDone) {
		this.onDone = onDone;
	}
}

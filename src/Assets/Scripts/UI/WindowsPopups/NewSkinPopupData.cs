/*
 * Carries the id of the skin NewSkinPopup shows.
 */
using UnityEngine;

public class NewSkinPopupData  {

	public string skinID;

	public NewSkinPopupData(string skinID) {
		this.skinID = skinID;
	}
}

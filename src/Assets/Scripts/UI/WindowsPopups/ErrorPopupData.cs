/*
 * Carries the ErrorCode that ErrorPopup shows in its title.
 */
using UnityEngine;

public class ErrorPopupData {

	public ErrorCode code;

	public ErrorPopupData(ErrorCode code) {
		this.code = code;
	}
}

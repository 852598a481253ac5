/*
 * Pages through changelog entries from ChangeLogPopupData, showing one sprite and one localized
 * text per step. A null or empty list hides the popup straight away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeLogPopup : BasePopup {

	private int maxStep;

	public Image image;
	public Text label;

	public GameObject nextBtn;
	public GameObject closeBtn;

	public List<ChangeLogData> data = new List<ChangeLogData>();
	/// <summary>
	/// Starts at -1 so that the first NextStep shows index 0.
	/// </summary>
	private int currentStep = -1;

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);
		var setupData = initData as ChangeLogPopupData;
		data = setupData.data;

		if (data == null || data.Count == 0) {
			HidePopup();
			return;
		}

		maxStep = data.Count;
		NextStep();
	}

	public void NextStep() {
		currentStep++;

		// On the last index the next button gives way to close, e.g. at step 2 when there are 3
		// entries.
		if (currentStep == maxStep - 1) {
			nextBtn.SetActive(false);
			closeBtn.SetActive(true);
		} else {
			nextBtn.SetActive(true);
			closeBtn.SetActive(false);
		}

		image.sprite = data[currentStep].sprite;
		label.text = Language.Get(data[currentStep].textID);

	}

	public void Close() {
		HidePopup();
	}
}

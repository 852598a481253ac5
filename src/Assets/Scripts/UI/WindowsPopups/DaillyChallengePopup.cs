/*
 * Shows the daily word challenge. When DailyChallengeManager reports it available, the popup
 * spawns one letter tile per character of the daily word, all shown as uncollected. Otherwise it
 * shows the disabled view and listens to DailyBonusCounter for a countdown and a ready signal.
 * Those listeners are removed in OnDestroy, not when the popup hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DaillyChallengePopup : BasePopup {

	public GameObject dailyMissionEnabledObject;
	public GameObject dailyMissionDisabledObject;

	public Text nextDailyMissionTimer;

	public Transform letterContainer;
	public GameObject letterPrefab;
	public List<GameObject> createdLetters = new List<GameObject>();

	public override void Init<T>(T initData, PopupManager popupManager) {

		// Clear only drops the stored references; it does not destroy tiles instantiated earlier.
		createdLetters.Clear();
		nextDailyMissionTimer.text = string.Empty;

		if (DailyChallengeManager.Instance.isAvailable) {
			dailyMissionEnabledObject.SetActive(true);
			dailyMissionDisabledObject.SetActive(false);

			var letters = DailyChallengeManager.Instance.DailyMissionWord.ToCharArray();
			foreach (var letter in letters) {
				var l = Instantiate(letterPrefab, letterContainer);
				l.GetComponent<UiPausePanel_CollectableLetter>().Init(false, letter.ToString());
				createdLetters.Add(l);
			}
		} else {
			dailyMissionEnabledObject.SetActive(false);
			dailyMissionDisabledObject.SetActive(true);

			DailyBonusCounter.Instance.onDailyBonusTimeUpdated += UpdateDailyBonusCounter;
			DailyBonusCounter.Instance.onDailyBonusReady += OnDailyMissionReady;
		}

		base.Init<T>(initData, popupManager);
	}

	private void UpdateDailyBonusCounter(TimeSpan t) {
		// Only hours, minutes and seconds are formatted, so a span longer than a day loses its
		// days.
		nextDailyMissionTimer.text = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
	}

	private void OnDailyMissionReady() {
		dailyMissionDisabledObject.SetActive(false);
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!TutorialManager.IS_IN_TUTORIAL) {
				OnClick();
			}
		}
	}

	public void OnClick() {
		HidePopup();
	}

	private void OnDestroy() {
		DailyBonusCounter.Instance.onDailyBonusReady -= OnDailyMissionReady;
		DailyBonusCounter.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
	}
}

/*
 * Shows the six-day daily bonus track and handles claiming it. Init labels the days, tints the
 * current day, ticks the days already reached, and subscribes to DailyBonusCounter for the
 * countdown and ready events. A ready bonus triggers a GsController check, and the response
 * refreshes the button text and the bonus day. Closing with a pending claim plays effects and
 * clears the flag. On day six or later it also opens a mystery box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusPopup : BasePopup {
	public Text buttonLabel;
	public Text nextBonusTimerLabel;

	private int _bonusDay;

	public Image[] dayImages;
	public Image[] tickImages;
	public Color selectedColor;
	public Text[] dayLabels;
	public Text[] rewardLabels;

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);

		// The day number starts at 1. Day 3, for example, tints the third slot and ticks the first
		// three.
		_bonusDay = GameData.Instance.DailyBonusMultipler.Value;

		for (int i = 0; i < 6; i++) {
			// The sixth label gets a plus sign, matching the >= 6 check made on close.
			dayLabels[i].text = i == 5 ? string.Format(Language.Get("__DAY_X") + "+", i + 1) : string.Format(Language.Get("__DAY_X"), i + 1);
			// Day one has no multiplier text; slot i reads as an i-times score multiplier.
			if (i > 0) {
				rewardLabels[i].text = string.Format(Language.Get("__X_TO_SCORE_MULTIPLIER"), i);
			}

			//Selected
			if (_bonusDay == i + 1) {
				dayImages[i].color = selectedColor;
			}

			//Picked
			if (_bonusDay > i) {
				tickImages[i].enabled = true;
			}
		}

		buttonLabel.text = GameData.Instance.hasDailyBonusToClaim ? Language.Get("__CLAIM") : Language.Get("__CLOSE");

		DailyBonusCounter.Instance.onDailyBonusTimeUpdated += UpdateDailyBonusCounter;
		DailyBonusCounter.Instance.onDailyBonusReady += OnDailyBonusReadyToClaim;

		// If a bonus is already waiting, the check runs now instead of waiting for the event.
		if (DailyBonusCounter.Instance.hasDailyBonusToClaim) {
			OnDailyBonusReadyToClaim();
		}
	}

	private void Update() {
		if (isShowed && Input.GetKeyDown(KeyCode.Escape)) {
			OnButtonClose();
		}
	}

	public void OnButtonClose() {
		if (GameData.Instance.hasDailyBonusToClaim) {
			if (_bonusDay >= 6) {
				AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_ClaimDailyBonusD6, 1);
				PopupManager.Instance.CreatePopup(PopupType.MysteryBox,
					new MysteryBoxPopupPopupData(null));
			}

			Fasade.Instance.fxController.PlayUiComfetti();
			SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
			GameData.Instance.hasDailyBonusToClaim = false;
		}

		DailyBonusCounter.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
		DailyBonusCounter.Instance.onDailyBonusReady -= OnDailyBonusReadyToClaim;
		
		HidePopup();
	}

	private void UpdateDailyBonusCounter(TimeSpan timeLeft) {
		nextBonusTimerLabel.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
	}

	private void OnDailyBonusReadyToClaim() {
		GsController.CheckDailyBonus(DailyBonusReadyToClaimResponse);
	}

	private void DailyBonusReadyToClaimResponse() {
		buttonLabel.text = GameData.Instance.hasDailyBonusToClaim ? Language.Get("__CLAIM") : Language.Get("__CLOSE");
		_bonusDay = GameData.Instance.DailyBonusMultipler.Value;
	}

	private void OnDestroy() {
		DailyBonusCounter.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;
		DailyBonusCounter.Instance.onDailyBonusReady -= OnDailyBonusReadyToClaim;
	}
}

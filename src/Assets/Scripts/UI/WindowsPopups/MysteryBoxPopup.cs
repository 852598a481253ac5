/*
 * Runs a mystery box reveal. Init draws a random reward from GameData and prepares its icon and
 * name behind a closed gift. Tapping opens the gift, and one second later the close and
 * double-reward buttons become usable. Both exits call ConsumeReward and then hide with the onDone
 * callback from the popup data. The double path first tries a rewarded video and doubles the
 * reward only if the video completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PribeNex;

public class MysteryBoxPopup : BasePopup {

	private System.Action _onDone;

	public GameObject giftObject;
	public GameObject rewardObject;
	public GameObject tapToOpenText;

	/// <summary>
	/// Stays false until AllowToClosePopup runs, so both exit buttons do nothing before the reveal
	/// delay ends.
	/// </summary>
	private bool _allowToClose;
	public Image icon;
	public Text itemName;

	public ParticleSystem comfettiFx;

	public GameObject doubleRewardBtn;
	public GameObject closeBtn;
	private MysteryBoxReward _rewardData;
	/// <summary>
	/// Dismiss action for the waiting popup shown while an ad plays; HidePopup runs it and then
	/// clears it.
	/// </summary>
	private Action _currentWaitingScreen;

	public override void Init<T>(T initData, PopupManager popupManager) {
		base.Init<T>(initData, popupManager);

		MysteryBoxPopupPopupData data = initData as MysteryBoxPopupPopupData;
		_onDone = data.onDone;

		Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);

		_rewardData = GameData.Instance.GetRandomReward();
		icon.sprite = GameData.Instance.GetIcon(_rewardData.price_code);
		itemName.text = string.Format(Language.Get("__PRIZE" + _rewardData.price_code), _rewardData.amount);
		SoundManager.Instance.PlaySingleSfx(Sfx_Single.MagicDust);

		giftObject.SetActive(true);
		tapToOpenText.SetActive(true);
	}

	public void OnButtonOpenReward() {
		AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_OpenMysteryBox, 1);
		giftObject.SetActive(false);
		rewardObject.SetActive(true);

		SoundManager.Instance.PlaySingleSfx(Sfx_Single.Tap);
		SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
		SoundManager.Instance.PlaySingleSfx(Sfx_Single.MysteryBoxPrize);

		comfettiFx.Play();
		Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);
		Invoke("AllowToClosePopup", 1);
	}

	public void OnButtonClose() {
		if (!_allowToClose) {
			return;
		}

		ConsumeReward(0);
		HidePopup(_onDone);
	}

	public void OnButtonDoubleReward() {
		if (!_allowToClose) {
			return;
		}

		if (AdsManager.Instance.HasRewardedVideo(true)) {
			// Any earlier waiting popup is dismissed first, so only one stays open.
			if (_currentWaitingScreen != null) {
				_currentWaitingScreen();
				_currentWaitingScreen = null;
			}
			_currentWaitingScreen = PopupManager.Instance.CreateWaitingPopup("Loading...", false);
			AdsManager.Instance.ShowRewardedVideo(completed => {
				PopupManager.Instance.CreateTooltip(completed ? Language.Get("__REWARD_DOUBLED") : Language.Get("__TRY_LATER_TOOLTIP"));
				ConsumeReward(completed ? 1 : 0);
				HidePopup(_onDone);
			});
		} else {
			PopupManager.Instance.CreateTooltip(Language.Get("__TRY_LATER_TOOLTIP"));
			ConsumeReward(0);
			HidePopup(_onDone);
		}
	}

	/// <summary>
	/// Overridden so that the waiting popup is dismissed on every hide before the base hide runs.
	/// </summary>
	public override void HidePopup(Action finaly = null) {
		if (_currentWaitingScreen != null) {
			_currentWaitingScreen();
			_currentWaitingScreen = null;
		}
		base.HidePopup(finaly);
	}

	private void ConsumeReward(int doubled) {
		// doubled is 1 for a doubled reward and 0 otherwise, and it is passed on to GsController
		// too.
		if (doubled == 1) {
			MissionManager.Instance.UpdateMission(MissionType.DoubleBoxReward, 1);
		}

		if (_rewardData.price_code == "_TOKEN") {
			int amount = _rewardData.amount;
			// Token rewards count toward the diamond mission, e.g. 5 tokens doubled add 10.
			if (doubled == 1) {
				amount *= 2;
			}
			MissionManager.Instance.UpdateMission(MissionType.FindDiamondInMysteryBox, amount);
		}

		GsController.ConsumeMysteryBoxReward(_rewardData, doubled);
	}

	private void AllowToClosePopup() {
		doubleRewardBtn.SetActive(AdsManager.Instance.HasRewardedVideo(true));
		closeBtn.SetActive(true);
		_allowToClose = true;
	}
}

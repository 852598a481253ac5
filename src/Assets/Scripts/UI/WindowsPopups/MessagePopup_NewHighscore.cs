/*
 * Celebrates a new high score with the rank reached and the number of players passed. Init fills
 * the texts. OnShowed starts the bloom, the animation and the sound, and the close button appears
 * only after two seconds, via Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup_NewHighscore : BasePopup {

	public Text rankText;
	public Text statsText;

	public GameObject mainAnimation;
	public GameObject closeBtn;

	public override void Init<T>(T initData, PopupManager popupManager) {
		SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);
		base.Init<T>(initData, popupManager);
		MessagePopup_NewHighscoreData data = initData as MessagePopup_NewHighscoreData;

		rankText.text = data.rank.ToString();
		// The singular text is used only when exactly one player was beaten; both formats take the
		// count.
		statsText.text = string.Format(data.rankProgress == 1 ? Language.Get("__BEAT_PLAYER") : Language.Get("__BEAT_PLAYERS"), data.rankProgress);
	}

	public override void OnShowed() {
		base.OnShowed();
		Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);
		mainAnimation.SetActive(true);
		Invoke("EnableCloseBtn", 2);
		SoundManager.Instance.PlaySingleSfx(Sfx_Single.MysteryBoxPrize);
	}

	private void EnableCloseBtn() {
		closeBtn.SetActive(true);
	}

	public void OnClick() {
		closeBtn.SetActive(false);
		mainAnimation.SetActive(false);
		HidePopup();
	}
}

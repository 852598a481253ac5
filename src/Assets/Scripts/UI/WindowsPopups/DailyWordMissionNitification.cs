/*
 * Singleton banner that reports collected daily-word letters. It starts hidden. Show fills both
 * labels, moves the banner to the front and restarts its Show animation. OnPopupHided runs the
 * stored callback, if there is one, before hiding the banner again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyWordMissionNitification : MSingleton<DailyWordMissionNitification> {

	public Text labelCollected;
	public Text labelToCollect;
	public Animator animator;

	private System.Action _onHided;

	public override void Awake() {
		base.Awake();
		gameObject.SetActive(false);
	}

	public void Show(string textCollected, string textToCollect, System.Action onHided = null) {
		_onHided = onHided;
		gameObject.SetActive(true);

		transform.SetAsLastSibling();
		labelCollected.text = textCollected;
		labelToCollect.text = textToCollect;
		animator.Play("Show", 0, 0);

	}

	public void OnPopupHided() {
		if (_onHided != null) {
			_onHided();
		}
		gameObject.SetActive(false);
	}

	public void PlaySlideSound() {
		SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);
	}
}

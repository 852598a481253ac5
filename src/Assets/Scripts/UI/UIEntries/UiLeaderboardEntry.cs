/*
 * Fills one leaderboard row from a LeaderboardEntry and shows it, while Hide deactivates it so the
 * row object can be reused. The avatar arrives later through a GameData download callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLeaderboardEntry : MonoBehaviour {

	public Text rankLabel;
	public Text nameLabel;
	public Text scoreLabel;
	public Image flag;
	public RawImage avatar;
	public Image bck;
	public Color[] bckColors;

	public void Init (LeaderboardEntry entry) {
		rankLabel.text = entry.rank.ToString();
		nameLabel.text = entry.userName;
		flag.sprite = GameData.Instance.GetFlag (entry.country);
		scoreLabel.text = entry._SCORE.ToString();

		// The player's own row uses bckColors[2]; other rows alternate by rank, e.g. rank 3 takes
		// index 1 and rank 4 takes index 0.
		if (entry.userId == GameData.gsUserID) {
			bck.color = bckColors [2];
		} else {
			bck.color = entry.rank % 2 == 1 ? bckColors [1] : bckColors [0];
		}

		if (entry.externalIds.FB != null) {
			GameData.Instance.GetUserProfilePicture (entry.externalIds.FB, OnAvatarDownloaded);
		}
			
		gameObject.SetActive (true);
	}

	public void Hide() {
		gameObject.SetActive (false);
	}

	private void OnAvatarDownloaded(string userID, Texture2D texture) {
		if (avatar != null) {
			avatar.texture = texture;
		}
	}
}

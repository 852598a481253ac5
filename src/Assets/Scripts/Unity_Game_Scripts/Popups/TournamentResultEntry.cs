/*
 * Fills one tournament leaderboard row with name, score and flag, and loads the avatar
 * asynchronously when an FB id exists. After showDelay it plays a popup sound, plus confetti for
 * the rank-1 entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;

public class TournamentResultEntry : MonoBehaviour {
	public Text playerName;
	public Text playerScore;
	public RawImage playerAvatar;
	public Image countryFlag;
	bool _isWinner;

	public void Init(LeaderboardEntry entry, float showDelay){
		playerName.text = entry.userName;
		playerScore.text = entry._SCORE.ToString();
		countryFlag.sprite = GameData.Instance.GetFlag(entry.country); 
		StartCoroutine("ShowDelayed", showDelay);
		if(entry.externalIds != null && !string.IsNullOrEmpty(entry.externalIds.FB)){
			GameData.Instance.GetUserProfilePicture(entry.externalIds.FB, (string s, Texture2D texture) => {
				playerAvatar.texture = texture;	
			});
		}

		// Setting the flag after StartCoroutine still works, because the coroutine suspends on
		// WaitForSeconds before it reads _isWinner.
		if(entry.rank == 1){
			_isWinner = true;
		}
	}

    IEnumerator ShowDelayed(float delay){
        yield return new WaitForSeconds(delay);
        SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);
        if(_isWinner){
	        Fasade.Instance.fxController.PlayUiComfetti();
	    }
    }
}

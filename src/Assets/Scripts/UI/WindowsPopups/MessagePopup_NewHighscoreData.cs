/*
 * Holds the new rank and the count of players passed.
 */
using UnityEngine;

public class MessagePopup_NewHighscoreData {

	public int rank;
	public int rankProgress;

	public MessagePopup_NewHighscoreData(int rank, int rankProgress) {
		this.rank = rank;
		this.rankProgress = rankProgress;
	}
}

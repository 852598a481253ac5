/*
 * Fills one row of the weekly challenge list: level label, reward text split across two lines,
 * goal text, icon and, for the current level, a highlight colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeeklyChallengeLevelUI : MonoBehaviour {
	public Text levelLabel;
	public Text rewardLabel;
	public Text goalLabel;
	public Image itemIcon;
	public Color currentColor;
	public Image bck;
	
	public void Init(int lvl, string rewardText, string goalText, Sprite icon, bool isCurrent = false){
		levelLabel.text = string.Format(Language.Get("__LEVEL_X"), lvl);
		int secondWordStart = -1;
		string result = rewardText;
		for(int i = 0 ; i< rewardText.Length; i ++){
			if(rewardText[i] == ' '){
				secondWordStart = i+1;
				break;
			}
		}
		// Only the first space becomes a line break, so "250 Coins Bonus" shows as "250" over
		// "Coins Bonus". Text without a space is left unchanged.
		if(secondWordStart != -1){
			result = rewardText.Substring(0, secondWordStart -1)+System.Environment.NewLine+rewardText.Substring(secondWordStart);
		}
		rewardLabel.text = result;
		goalLabel.text = goalText;
		itemIcon.sprite = icon;
		if(isCurrent){
			bck.color = currentColor;
		}
	}
}

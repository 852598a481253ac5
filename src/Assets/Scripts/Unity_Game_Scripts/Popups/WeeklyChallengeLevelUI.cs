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
		int wh = -1;
		string result = rewardText;
		for(int i = 0 ; i< rewardText.Length; i ++){
			if(rewardText[i] == ' '){
				wh = i+1;
				break;
			}
		}
		if(wh != -1){
			result = rewardText.Substring(0, wh -1)+System.Environment.NewLine+rewardText.Substring(wh);
		}
		rewardLabel.text = result;
		goalLabel.text = goalText;
		itemIcon.sprite = icon;
		if(isCurrent){
			bck.color = currentColor;
		}
	}
}

/*
 * Shop row for skipping a mission. Init stores the current skip price and builds the description
 * from the mission type's text key plus a per-game postfix, formatted with the mission amount. The
 * skip button passes the mission id to the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ShoopSkipMissionItem : MonoBehaviour {
	public Text priceLabel;
	public Text desctiptionLabel;
	UI_Panel_Shop _shop;
	int _missionID;
	int _currentSkipPrice;
	public void Init(Mission mission, UI_Panel_Shop shop, int missionID){
		_missionID = missionID;
		_shop = shop;
		_currentSkipPrice = MissionManager.Instance.GetSkipMissionPrice();
		priceLabel.text = _currentSkipPrice.ToString();
		string strValue = Language.Get("__"+mission.type);
		desctiptionLabel.text = string.Format(strValue + MissionManager.Instance.GetMissionPostfix(mission.perGame),mission.amount);
	}

	public void OnButtonSkip(){
		_shop.SkipMission(_missionID);
	}
}

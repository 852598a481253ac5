/*
 * Shows the weekly tournament winners by activating and filling one TournamentResultEntry per
 * winner, with staggered appearance times. The entries list must hold at least as many rows as
 * there are winners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentResultPopup : BasePopup{
    TournamentResultPopupData _data;
    public Text weekLabel;
    public List<TournamentResultEntry> entries = new List<TournamentResultEntry>();

    public override void Init<T>(T initData, PopupManager popupManager){
        base.Init(initData, popupManager);
        _data = initData as TournamentResultPopupData;
        weekLabel.text = string.Format(Language.Get("__RESULTS_WEEK"), _data.weekID);
        float delay = 0.35f;
        // Walks from the last winner back to the first. With three winners, row 2 appears at 0.35
        // s, row 1 at 0.65 s and row 0 at 0.95 s.
        for(int i = _data.winners.Count - 1; i >-1 ; i--){
        	entries[i].gameObject.SetActive(true);
        	entries[i].Init(_data.winners[i], delay);
        	delay += 0.30f;
        }
    }

    public void OnButtonClose(){
        HidePopup();
    }
}

public class TournamentResultPopupData{
    public int weekID;
    public List<LeaderboardEntry> winners = new List<LeaderboardEntry>();

    public TournamentResultPopupData(int weekID, List<LeaderboardEntry> winners){
        this.weekID = weekID;
        this.winners = winners;
    }
}

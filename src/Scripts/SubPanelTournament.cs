/*
 * Shows the weekly tournament panel. On enable it subscribes to TournamentController's timer event
 * and requests tournament data. The data callback sets up the previous-week results button, the
 * current week label and a leaderboard request, or the no-tournament view, and then fades the
 * canvas in. A second callback fills pre-spawned widgets with the leaderboard. OnDisable removes
 * the subscription and hides every sub-view, so each enable starts blank. Tournament data is
 * fetched on every enable.
 */
using GameSparks.Api.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SubPanelTournament : MonoBehaviour
{
    public GameObject loadingIndicator;

    public Text tournamentTimer;

    public GameObject noTournamnet;

    public GameObject currentTournamentObject;

    public Text lastWeekBtnLabel;

    public Text currentWeekLabel;

    public GameObject timer;
    public GameObject leaderboardLoadingIndicator;

    /// <summary>
    /// True while a leaderboard request is pending. It keeps a re-enable from sending a second
    /// request and makes OnDisable skip hiding the widgets.
    /// </summary>
    private bool _isLeaderboardDownloading;
    public GameObject btnResult;
    /// <summary>
    /// Previous-week results handed to the results popup. It is set only when the response contains
    /// a previous week.
    /// </summary>
    private TournamentResultPopupData _previousData;

    public ScrollRect scroll;
    public CanvasGroup canvas;

    public List<UiLeaderboardEntry> prespawnedEntries = new List<UiLeaderboardEntry>();

    void OnEnable()
    {
        loadingIndicator.SetActive(true);
        scroll.verticalNormalizedPosition = 0;
        TournamentController.Instance.onTournamentTimerUpdated += UpdateTournamentTimer;
        tournamentTimer.text = string.Empty;
        GsController.GetTournamentData(OnTournamentDataDownloaded);
    }

    void OnDisable()
    {
        btnResult.SetActive(false);
        timer.SetActive(false);
        // Matches the += in OnEnable, so timer handlers do not pile up across enable/disable
        // cycles.
        TournamentController.Instance.onTournamentTimerUpdated -= UpdateTournamentTimer;
        tournamentTimer.text = string.Empty;
        noTournamnet.SetActive(false);
        currentTournamentObject.SetActive(false);

        if (!_isLeaderboardDownloading)
        {
            foreach (UiLeaderboardEntry entry in prespawnedEntries)
            {
                entry.Hide();
            }
        }

        StopCoroutine("AnimateCanvas");
        canvas.alpha = 0;
    }

    private void UpdateTournamentTimer(TimeSpan t)
    {
        // Exactly one day uses the singular text, more than one uses the plural, and under a day
        // shows hours:minutes:seconds. For example, 0 days 5 h 7 min 9 s gives 05:07:09.
        if (t.Days == 1)
        {
            tournamentTimer.text = string.Format(Language.Get("__DAY_LEFT"), t.Days);
        }
        else if (t.Days > 1)
        {
            tournamentTimer.text = string.Format(Language.Get("__DAYS_LEFT"), t.Days);
        }
        else
        {
            tournamentTimer.text = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
        }

        // timer is hidden in OnDisable, so the first update after each enable shows it and plays
        // the swipe sound once.
        if (!timer.activeSelf)
        {
            timer.SetActive(true);
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.Swipe);
        }
    }

    private void OnTournamentDataDownloaded(GetTournamentResponseData data)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        loadingIndicator.SetActive(false);

        if (data.succes)
        {
            if (data.previous != null)
            {
                // The two localized strings are joined and used as one format string, with weekID
                // filling its {0} placeholder.
                lastWeekBtnLabel.text = string.Format(Language.Get("__RESULTS") + " " + Language.Get("__RESULTS_WEEK"), data.previous.weekID);
                List<LeaderboardEntry> entries = new List<LeaderboardEntry>();
                // Places with no user name are skipped, so the popup gets 0 to 3 entries, still in
                // first-to-third order.
                if (data.previous.firstPlace.userName != null)
                {
                    entries.Add(data.previous.firstPlace);
                }
                if (data.previous.secondPlace.userName != null)
                {
                    entries.Add(data.previous.secondPlace);
                }
                if (data.previous.thirdPlace.userName != null)
                {
                    entries.Add(data.previous.thirdPlace);
                }
                _previousData = new TournamentResultPopupData(data.previous.weekID, entries);

                btnResult.SetActive(true);
            }
            else
            {
                btnResult.SetActive(false);
            }

            if (data.current != null)
            {
                currentWeekLabel.text = string.Format(Language.Get("__WEEK_"), data.current.weekID);
                // Guarded on its own because tournament data is fetched on every enable while a
                // leaderboard response may still be pending.
                if (!_isLeaderboardDownloading)
                {
                    leaderboardLoadingIndicator.SetActive(true);
                    GsController.GetLeaderboard(data.current.leaderboardID, 25, 1, OnLeaderboardDownloaded);
                    _isLeaderboardDownloading = true;
                }
                currentTournamentObject.SetActive(true);
            }
            else
            {
                noTournamnet.SetActive(true);
                currentTournamentObject.SetActive(false);
            }
        }
        else
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            noTournamnet.SetActive(true);
            currentTournamentObject.SetActive(false);
        }
        // Runs after every outcome, including the error path, so the panel becomes visible once
        // any response is handled.
        StartCoroutine("AnimateCanvas");
    }

    IEnumerator AnimateCanvas()
    {
        yield return new WaitForSeconds(0.2f);
        float elapsedTime = 0.0f;
        while (elapsedTime < ConstData.LEADERBOARD_ALPHA_ANIMATION_TIME)
        {
            canvas.alpha = Mathf.Lerp(0, 1, (elapsedTime / ConstData.LEADERBOARD_ALPHA_ANIMATION_TIME));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        canvas.alpha = 1;
    }

    private void OnLeaderboardDownloaded(List<LeaderboardEntry> entries)
    {
        if (!gameObject.activeSelf)
        {
            _isLeaderboardDownloading = false;
            return;
        }

        int i = 0;
        foreach (LeaderboardEntry entry in entries)
        {
            // prespawnedEntries needs at least as many widgets as returned entries. The remaining
            // widgets keep their previous state.
            prespawnedEntries[i].Init(entry);
            i++;
        }

        leaderboardLoadingIndicator.SetActive(false);
        _isLeaderboardDownloading = false;
    }

    public void OnBtnCheskRewards()
    {
        PopupManager.Instance.CreatePopup<TournamentPrizesPopupData>(PopupType.TournamentPrizes, new TournamentPrizesPopupData());
    }

    public void OnBtnCheckResults()
    {
        // The results button is activated only after _previousData has been assigned.
        PopupManager.Instance.CreatePopup<TournamentResultPopupData>(PopupType.TournamentResult, _previousData);
    }
}

/*
 * Shows the global leaderboard in a fixed set of pre-placed entry widgets. Enabling the panel
 * requests the data, and the callback fills the widgets in order and fades the canvas in.
 * Disabling hides the widgets and resets the fade. _isDownloading stops a second request while one
 * is pending, and a response that arrives after the panel was deactivated is dropped.
 */
using GameSparks.Api.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SubPanelGlobalLeaderboard : MonoBehaviour
{
    public GameObject loadingIndicator;

    public ScrollRect scroll;
    public CanvasGroup canvas;

    public List<UiLeaderboardEntry> currentEntries = new List<UiLeaderboardEntry>();

    private bool _isDownloading;

    void OnEnable()
    {
        scroll.verticalNormalizedPosition = 0;
        if (!_isDownloading)
        {
            loadingIndicator.SetActive(true);
            GsController.GetLeaderboard("_GLOBAL_LEADERBOARD", 30, 1, OnLeadetboardDownloaded);
            _isDownloading = true;
        }
    }

    void OnDisable()
    {
        // While a request is pending the widgets are left alone; its callback will see the
        // inactive object and only clear the flag.
        if (!_isDownloading)
        {
            foreach (UiLeaderboardEntry entry in currentEntries)
            {
                entry.Hide();
            }
        }

        StopCoroutine("AnimateCanvas");
        canvas.alpha = 0;
    }

    private void OnLeadetboardDownloaded(List<LeaderboardEntry> entries)
    {
        if (!gameObject.activeSelf)
        {
            _isDownloading = false;
            return;
        }
        int i = 0;
        foreach (LeaderboardEntry entry in entries)
        {
            // currentEntries needs at least as many widgets as the response has entries. Widgets
            // past the last entry keep their previous state.
            currentEntries[i].Init(entry);
            i++;
        }

        loadingIndicator.SetActive(false);
        _isDownloading = false;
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
}

/*
 * Builds the hall-of-fame list at runtime. Enabling requests the leaderboard once, and the
 * callback creates one entry per result, adds a separator before the 31st, then fades the canvas
 * in. Disabling destroys the spawned objects unless a request is still pending. A response that
 * arrives after deactivation is ignored.
 */
using GameSparks.Api.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SubPanelHallOfFame : MonoBehaviour
{
    public GameObject seperator;
    public GameObject loadingIndicator;
    public Transform container;
    public GameObject entryPrefab;
    public ScrollRect scroll;
    public CanvasGroup canvas;

    private bool _isDownloading;
    private readonly List<GameObject> _currentEntries = new List<GameObject>();

    void OnEnable()
    {
        scroll.verticalNormalizedPosition = 0;
        if (!_isDownloading)
        {
            loadingIndicator.SetActive(true);
            GsController.GetLeaderboard("_HALL_OF_FAME_LEADERBOARD", 10, 1, OnLeadetboardDownloaded);
            _isDownloading = true;
        }
    }

    void OnDisable()
    {
        if (!_isDownloading)
        {
            foreach (GameObject go in _currentEntries)
            {
                Destroy(go);
            }
            _currentEntries.Clear();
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
            i++;
            // i counts from 1, so the separator falls between the 30th and 31st entries. With 35
            // results the container gets 30 entries, the separator, then 5 more, and
            // _currentEntries tracks all 36 objects for OnDisable.
            if (i == 31)
            {
                GameObject g = Instantiate(seperator, container);
                _currentEntries.Add(g);
            }
            GameObject go = Instantiate(entryPrefab, container);
            go.GetComponent<UiLeaderboardEntry>().Init(entry);
            _currentEntries.Add(go);
        }

        loadingIndicator.SetActive(false);
        _isDownloading = false;
        StartCoroutine("AnimateCanvas");
    }

    IEnumerator AnimateCanvas()
    {
        yield return new WaitForSeconds(0.2f);
        float elapsedTime = 0.0f;
        // After a 0.2 s delay, alpha rises linearly from 0 toward 1 over
        // LEADERBOARD_ALPHA_ANIMATION_TIME. The loop exits before alpha reaches 1, so it is set to
        // 1 afterwards.
        while (elapsedTime < ConstData.LEADERBOARD_ALPHA_ANIMATION_TIME)
        {
            canvas.alpha = Mathf.Lerp(0, 1, (elapsedTime / ConstData.LEADERBOARD_ALPHA_ANIMATION_TIME));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        canvas.alpha = 1;
    }

}

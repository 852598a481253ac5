/*
 * Keeps a live countdown to the end of the current tournament. Each successful tournament download
 * stops any running Counter and, if there is a current tournament, restarts Counter from
 * timeToFinishSeconds. Counter ticks once per real second and reports the remaining time to
 * listeners. At zero it waits and asks for tournament data again, which comes back through the
 * same handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TournamentController : MSingleton<TournamentController>
{
    TimeSpan timeToFinishTournament;
    public Action<TimeSpan> onTournamentTimerUpdated;
    public override void Awake()
    {
        base.Awake();
        GlobalMessenger.OnTournamentDataDownloaded += OnTournamentDataDownloaded;
    }

    void OnTournamentDataDownloaded(GetTournamentResponseData o)
    {
        if (!o.succes)
            return;

        // Stopping first ensures only one countdown runs, even when downloads repeat.
        StopCoroutine("Counter");

        if (o.current != null)
        {
            //start Timer
            timeToFinishTournament = TimeSpan.FromSeconds(o.current.timeToFinishSeconds);
            StartCoroutine("Counter");
        }
    }
    IEnumerator Counter()
    {
        while (timeToFinishTournament.TotalSeconds > 0)
        {
            // Real-time waiting keeps the countdown going while Time.timeScale is 0. For example,
            // 2.5 s left reports 1.5, 0.5 and then -0.5 before the loop ends.
            yield return new WaitForSecondsRealtime(1f);
            timeToFinishTournament = timeToFinishTournament.Subtract(TimeSpan.FromSeconds(1f));
            onTournamentTimerUpdated?.Invoke(timeToFinishTournament);
        }

        yield return new WaitForSeconds(3);

        Debug.LogError("Tournament Ready To Claim");
        //Download Tournament Info to update flags
        GsController.GetTournamentData(null);
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnTournamentDataDownloaded -= OnTournamentDataDownloaded;
    }
}

/*
 * Counts down to the next daily bonus in realtime seconds, raising onDailyBonusTimeUpdated each
 * tick. At zero it marks the bonus claimable, calls GsController.CheckDailyBonus and raises
 * onDailyBonusReady. On pause or quit it schedules a local notification, and on resume or Awake it
 * cancels all of them.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusCounter : MSingleton<DailyBonusCounter>
{
    public Action<TimeSpan> onDailyBonusTimeUpdated;
    public Action onDailyBonusReady;
    public bool hasDailyBonusToClaim = false;

    private TimeSpan _timeLeft;

    public override void Awake(){
        base.Awake();
        NotificationManager.CancelAllLocalNotiffications(); 
    }

    public void UpdateDailyBonusCounter(TimeSpan timeLeft)
    {
        // Stopping by name only halts coroutines started by name, which is why Counter is started
        // with a string; this keeps one countdown running per call.
        StopCoroutine("Counter");
        _timeLeft = timeLeft;
        if (_timeLeft.TotalSeconds > 0)
        {
           StartCoroutine("Counter"); 
        }
    }

    IEnumerator Counter()
    {
        // Ticks subtract whole seconds, so 2.5 s left ends after three ticks at -0.5 s.
        while(_timeLeft.TotalSeconds > 0)
        {
            yield return new WaitForSecondsRealtime(1);
            _timeLeft = _timeLeft.Subtract(TimeSpan.FromSeconds(1));
            if (onDailyBonusTimeUpdated != null)
                onDailyBonusTimeUpdated(_timeLeft);
        }

        hasDailyBonusToClaim = true;
        GsController.CheckDailyBonus();

        if (onDailyBonusReady != null)
        {
            onDailyBonusReady();
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            SetDailyBonusLocalNotification(); 
        else
            NotificationManager.CancelAllLocalNotiffications(); 
    }

    void OnApplicationQuit()
    {
        SetDailyBonusLocalNotification();   
    }

    void SetDailyBonusLocalNotification()
    {
        if (_timeLeft.TotalSeconds > 0)
        {
            TimeSpan timeLeft = _timeLeft.Add(TimeSpan.FromMinutes(5));
            NotificationManager.SetLocalNotiffication(timeLeft, Language.Get("__NOTIFICATION_TITLE"), Language.Get("__NOTIFICATION_BODY")); 
        }
    }

}

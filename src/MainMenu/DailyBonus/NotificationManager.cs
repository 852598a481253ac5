// Stand-in for the device's local-notification plugin (no device here): each call is reported to the host through Engine.Print.
using System;
using UnityEngine;

public static class NotificationManager
{
    public static void SetLocalNotiffication(TimeSpan delay, string title, string body)
    {
        string time = string.Format("{0:00}:{1:00}:{2:00}", (int)delay.TotalHours, delay.Minutes, delay.Seconds);
        Engine.Print("[notification] set in " + time + ": " + title + " / " + body);
    }

    public static void CancelAllLocalNotiffications()
    {
        Engine.Print("[notification] cancelled all");
    }
}

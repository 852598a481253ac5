/*
 * Static wrappers that report gameplay, store and social events. Most go to Unity Analytics as
 * CustomEvent calls with an optional parameter dictionary, and the last two go to the Facebook SDK
 * through FB.LogAppEvent. No state is kept, so the calls can be made from anywhere in any order.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager
{
    public static void CrossPlatformClick(string name)
    {
        // platform is the RuntimePlatform enum name, such as Android or IPhonePlayer.
        Dictionary<string, object> data = new Dictionary<string, object>(){
            {"platform", Application.platform.ToString()},
            {"product", name}
        };
        Analytics.CustomEvent("CrossPlatformClick", data);
    }
    
	public static void Event_OnAllMissionsFinished() 
	{	
        Analytics.CustomEvent("OnAllMissionsFinished");
	}

	public static void Event_OnMissionSkipped(int missionID, int missionSet)
	{
        Dictionary<string, object> data = new Dictionary<string, object>(){
            {"missionSet", missionSet},
            {"setID", missionID}
        };
        Analytics.CustomEvent("OnMissionSkipped", data);
	}

    public static void Event_OnGameOver(int sessionDuration, long score, int distance, int coinsCollected, string patternName)
    {
        Dictionary<string, object> data = new Dictionary<string, object>(){
            {"sessionDuration", sessionDuration},
            {"score", score},
            {"distance", distance},
            {"coinsCollected", coinsCollected},
            {"patternName", patternName}
        };
        Analytics.CustomEvent("OnGameOver", data);
    }

    public static void Event_OnShieldActivated()
    {
        Analytics.CustomEvent("OnShieldActivated");
    }

    public static void Event_OnMysteryBoxPurchased()
    {
        Analytics.CustomEvent("OnMysteryBoxPurchased");
    }

    public static void Event_OnRevive(int price)
    {
        // price is sent as a string, so the event stores text rather than a number;
        // Event_OnWeeklyQuestDone does the same with level, unlike the numeric fields of
        // OnGameOver.
        Dictionary<string, object> data = new Dictionary<string, object>(){
            {"price", price.ToString()}
        };
        Analytics.CustomEvent("OnRevive", data);
    }

    public static void Event_OnWeeklyQuestDone(int lvl)
    {
        Dictionary<string, object> data = new Dictionary<string, object>(){
            {"level", lvl.ToString()}
        };
        Analytics.CustomEvent("OnWeeklyQuestDone", data);
    }

    public static void Event_OnAchievementUnlocked(string id)
    {
        var data = new Dictionary<string, object>(){
            {"id", id}
        };
        Analytics.CustomEvent("OnAchievementUnlocked", data);
    }

    public static void OnPlayerWatchedAdDuringRevive()
    {
        Analytics.CustomEvent("OnPlayerWatchedAdDuringRevive");
    }

    public static void OnPlayerSharedGameOnFacebook()
    {
        Analytics.CustomEvent("OnPlayerSharedGameOnFacebook");
    }

    public static void LogOnIapPurchasedEvent(string itemName)
    {
        var purchasedItem = new Dictionary<string, object>();
        purchasedItem["itemName"] = itemName;

        // Logged through the Facebook SDK as an app event with itemName as its one parameter, not
        // through Unity Analytics; the SDK needs FB.Init to have run first.
        FB.LogAppEvent(
            "OnIapPurchased",
            parameters: purchasedItem
        );
    }

    /// <summary>
    /// Same pattern as the purchase event, with the ad provider as the single parameter.
    /// </summary>
    public static void LogOnVdoAdsWathedEvent(string provider)
    {
        var purchasedItem = new Dictionary<string, object>();
        purchasedItem["provider"] = provider;

        FB.LogAppEvent(
            "OnVdoAdsWathed",
            parameters: purchasedItem
        );
    }
}

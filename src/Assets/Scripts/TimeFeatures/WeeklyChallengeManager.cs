/*
 * Tracks the weekly lollipop challenge. Tournament downloads set weekID. On the first successful
 * download, a new challenge is requested if the stored status is missing or belongs to another
 * week, and a failed request clears _isInitialized so the next download retries. Collected
 * lollipops go to the server only while isChallengeAvailable is true. Each response replaces the
 * status. When the response reports the reward as claimed, the manager plays effects, finds the
 * prize and syncs currencies and items from the server values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;

[System.Serializable]
public class WeeklyChallengeData
{
    /// <summary>
    /// currentLevel indexes challenge.rewards.
    /// </summary>
    public int weekID;
    public int currentLevel;
    public int lolipops;
    public RewardData challenge;
}
[System.Serializable]
public class RewardData
{
    public List<WeeklyChallenge> rewards = new List<WeeklyChallenge>();

}

[System.Serializable]
public class WeeklyChallenge
{
    public int goal;
    public string prizeShortCode;
    public int prizeAmount;
}
public class WeeklyChallengeManager : MSingleton<WeeklyChallengeManager>
{
    bool _isInitialized;
    public WeeklyChallengeData currentChallengeStatus;
    /// <summary>
    /// Basic lolipop update subscription, also triggered when challenge level will be done and next level will be loaded with lolipop count = 0;
    /// </summary>
    public Action onWeeklyChallengeUpdated;
    /// <summary>
    /// I used it for play some fancy effects on In UI Elements
    /// </summary>
    public Action<string,int> onWeeklyChallengeDone;
    public bool isChallengeAvailable;
    /// <summary>
    /// Stays at -1 until a tournament download sets it.
    /// </summary>
    public int weekID = -1;


    public override void Awake()
    {
        base.Awake();
        GlobalMessenger.OnTournamentDataDownloaded += OnTournamentDataDownloaded;
    }

    /// <summary>
    /// Null data leaves isChallengeAvailable unchanged and fires no update.
    /// </summary>
    public void SetCurrentChallengeData(WeeklyChallengeData data)
    {
        currentChallengeStatus = data;
        if(currentChallengeStatus != null)
        {
            // The challenge stays available for levels 0, 1 and 2. For example, currentLevel 3
            // makes it unavailable.
            isChallengeAvailable = currentChallengeStatus.currentLevel < 3;
            onWeeklyChallengeUpdated?.Invoke();
        }
    }

    void OnTournamentDataDownloaded(GetTournamentResponseData o)
    {
        if (!o.succes)
            return;

        if (o.current != null)
        {
            weekID = o.current.weekID;

            // The check runs once per successful initialization, not on every download.
            if (!_isInitialized)
            {
                if (currentChallengeStatus == null || currentChallengeStatus.weekID != weekID)
                {
                    RequestNewChallenge();
                }
                _isInitialized = true;
            }
        }
    }
    void RequestNewChallenge()
    {
        GsController.GetNewWeeklyChallenge(weekID,RequestNewChallengeCallback);
    }
    void RequestNewChallengeCallback(bool succes)
    {
        if (succes)
        {
            Debug.Log("New Weekly Challenge Downloaded");
        }
        else
        {
            _isInitialized = false;
        }
    }

    public void OnLolipopCollected(int amount)
    {
        if (isChallengeAvailable)
        {
            GsController.OnLolipopCollected(amount,weekID, OnLolipopCollectedCallback);
        }
    }

    void OnLolipopCollectedCallback(GSData data)
    {       
        if(data == null)
        {
            Debug.LogError("On lolipop collected error");
            return;
        }
        // JsonUtility maps the "weeklyChallenge" object onto fields with matching names.
        WeeklyChallengeData challangeData = JsonUtility.FromJson<WeeklyChallengeData>(data.GetGSData("weeklyChallenge").JSON);
        SetCurrentChallengeData(challangeData);//Data was prasset

        // A missing "rewardClaimed" value counts as false.
        bool challengeDone = data.GetBoolean("rewardClaimed").GetValueOrDefault();

        if (challengeDone)
        {
            // currentLevel here is already the value from this response.
            AnalyticsManager.Event_OnWeeklyQuestDone(currentChallengeStatus.currentLevel);
            Fasade.Instance.fxController.PlayUiComfetti();
            PopupManager.Instance.CreateTooltip(Language.Get("__WEEKLY_QUEST_DONE"));
            //Assign Reward
            //Try to add direct currencies
            string prizeShortCode = string.Empty;
            int prizeAmount = 0;
            List<PlayerItem> listOfItems = new List<PlayerItem>();
            // The first positive entry, in this order, decides the prize. For example, addedCoins
            // 0 and addedTokens 5 give "_TOKEN" and 5. Coin and token prizes are not added to
            // listOfItems, because SetBaseCurrencies below covers them.
            if (data.GetNumber("addedCoins").GetValueOrDefault(0) > 0)
            {
                prizeShortCode = "_COIN";
                prizeAmount = data.GetInt("addedCoins").GetValueOrDefault(0);
            }else if(data.GetNumber("addedTokens").GetValueOrDefault(0) > 0)
            {
                prizeShortCode = "_TOKEN";
                prizeAmount = data.GetInt("addedTokens").GetValueOrDefault(0);
            }else if(data.GetNumber("addedEnergyDrink").GetValueOrDefault(0) > 0)
            {
                prizeShortCode = "_ENERGY_DRINK";
                prizeAmount = data.GetInt("addedEnergyDrink").GetValueOrDefault(0);
                listOfItems.Add(new PlayerItem( prizeShortCode, prizeAmount));
            }else if(data.GetNumber("addedStartBoost").GetValueOrDefault(0) > 0)
            {
                prizeShortCode = "_START_BOOST";
                prizeAmount = data.GetInt("addedStartBoost").GetValueOrDefault(0);
                listOfItems.Add(new PlayerItem(prizeShortCode, prizeAmount));
            }else if(data.GetNumber("addedScoreBoost").GetValueOrDefault(0) > 0)
            {
                prizeShortCode = "_SCORE_BOOST";
                prizeAmount = data.GetInt("addedScoreBoost").GetValueOrDefault(0);
                listOfItems.Add(new PlayerItem(prizeShortCode, prizeAmount));
            }
            // The key is built by concatenation, such as "__PRIZE_TOKEN". If no entry is positive,
            // the key is "__PRIZE" and the amount is 0.
            string info = string.Format(Language.Get("__PRIZE" +prizeShortCode), prizeAmount);
            PopupManager.Instance.CreateTooltip(info);
            
            //AND RESET CURRENCIES AND ITEMS
            //PlayerInventory and currency
            int coins = data.GetInt("currentCoins").GetValueOrDefault(0);
            int tokens = data.GetInt("currentTokens").GetValueOrDefault(0);
            GameData.Instance.currencies.SetBaseCurrencies(tokens,coins);
            if(listOfItems.Count > 0)
            {
                GameData.Instance.playerInventory.AddPurchasedItems(listOfItems);
            }
            onWeeklyChallengeDone?.Invoke(prizeShortCode, prizeAmount);
        }
    }

    public string GetStatus()
    {
        // Requires a non-null status and a currentLevel within rewards. For example, 12 lollipops
        // against a goal of 30 gives "12/30".
        return currentChallengeStatus.lolipops + "/" + currentChallengeStatus.challenge.rewards[currentChallengeStatus.currentLevel].goal;
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnTournamentDataDownloaded -= OnTournamentDataDownloaded;
    }
}

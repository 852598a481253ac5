/*
 * Talks to the GameSparks server for the whole game. Login signs in with the device id and loads
 * everything the answer holds into GameData and the achievement, daily and weekly managers. It
 * then starts a separate tournament request. Every other call is a LogEventRequest built by Event,
 * whose event key and attributes choose what the server does; most are sent through Send, which
 * logs any error and either calls the optional error handler or drops the answer. Answers are
 * parsed from the response's script data into Answer and applied through ApplyBalance,
 * ApplyClaimedBonuses and ApplyDailyBonus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// The game's client of its GameSparks server: each call sends one request, applies the answer to GameData
/// (raising its GlobalMessenger events), closes the waiting popup it was handed and calls its callback.
/// </summary>
public static class GsController
{
    /// <summary>
    /// A static constructor runs once, before the first use of any member. The rank listener is
    /// therefore in place from the first call, normally Login, and is never removed.
    /// </summary>
    static GsController()
    {
        GlobalRankChangedMessage.Listener += OnGlobalRankChanged;
    }

    #region Login and player
    public static void Login(Action<bool> onDone)
    {
        // The account is identified by this device's unique identifier.
        new DeviceAuthenticationRequest().SetDeviceId(SystemInfo.deviceUniqueIdentifier).Send(response =>
        {
            // On an error, only onDone(false) runs and GameData is left as it was.
            if (Failed(response))
            {
                onDone(false);
                return;
            }

            GameData gameData = GameData.Instance;
            // Read parses the script data into Answer. Parts are handed on as parsed, for example
            // weeklyChallenge to SetCurrentChallengeData.
            Answer data = Read(response);
            GameData.gsUserID = response.UserId;
            ApplyBalance(data.balance);
            // Each shop item of the answer is handed to AddItemToInventory in the order the server
            // sent them.
            foreach (ShopInventoryItem item in data.shop)
            {
                gameData.shopInventoy.AddItemToInventory(item);
            }
            gameData.isSocial = data.isSocial;
            ApplyClaimedBonuses(data.claimedBonuses);
            gameData.bestScore = data.bestScore;
            gameData.mysteryBoxRewards = data.mysteryBoxRewards;

            AchievementManager.Instance.SetAchievementData(data.achievements);
            ApplyDailyBonus(data.dailyBonus);
            // A missing daily word reaches the manager as an empty string, not null.
            DailyChallengeManager.Instance.SetDailyMissionWord(data.dailyWord ?? string.Empty);
            WeeklyChallengeManager.Instance.SetCurrentChallengeData(data.weeklyChallenge);
            // This is a request of its own. Its result reaches listeners through
            // GlobalMessenger.OnTournamentDataDownloaded and can arrive after onDone(true) has
            // run.
            GetTournamentData(null);

            // The match is exact on the version string. The update popup links the Play Store on
            // Android and the App Store on every other platform.
            if (!data.gameConfig.supportedVersions.Contains(Application.version))
            {
                string storeUrl = Application.platform == RuntimePlatform.Android ? ConstData.PLAYSTORE_URL : ConstData.APPSTORE_URL;
                PopupManager.Instance.CreatePopup(PopupType.Update, new UpdatePopupData(storeUrl));
            }
            // An empty display name opens the naming popup, whose callback sends the chosen name
            // through SetPlayerName.
            if (string.IsNullOrEmpty(response.DisplayName))
            {
                PopupManager.Instance.CreatePopup(PopupType.SetName, new SetNamePopupData(name => SetPlayerName(name)));
            }
            // Success is reported after the popups are created, so onDone does not wait for the
            // player to answer them.
            onDone(true);
        });
    }

    public static void SetPlayerName(string name)
    {
        // The answer is only checked for errors, which Failed logs; nothing is applied locally.
        new ChangeUserDetailsRequest().SetDisplayName(name).Send(response => Failed(response));
    }

    public static void ConnectUserToGSviaFB(Action onDone)
    {
        // GameData.facebookToken must already hold the token. On an error, onDone is never called.
        new FacebookConnectRequest().SetAccessToken(GameData.facebookToken).Send(response =>
        {
            if (Failed(response))
                return;

            GameData.Instance.isSocial = true;
            onDone?.Invoke();
        });
    }

    public static void UpdateAchievements(string json)
    {
        // The empty handler means a success changes nothing locally, and an error is only logged.
        Send(Event("SAVE_ACHIEVEMENTS").SetEventAttribute("achievements", json), answer => { });
    }
    #endregion

    #region Shop and currencies
    /// <param name="currencyType">1 = tokens, 2 = coins</param>
    public static void PurchaseVirtualGoods(string shortCode, int amount, int currencyType, Action closeWaitingPopup)
    {
        var request = Event("BUY_ITEM").SetEventAttribute("shortCode", shortCode).SetEventAttribute("amount", amount).SetEventAttribute("currencyType", currencyType);
        Send(request, answer =>
        {
            GameData gameData = GameData.Instance;
            PruchaseItemResponse purchase = answer.purchase;
            // Unlike most calls, this one does not take a full balance from the answer. It
            // subtracts the consumed amount from the currency the answer names. Example: 500
            // coins, a "_COIN" purchase with currencyConsumed 120, gives 380 coins with tokens
            // unchanged.
            int tokens = gameData.currencies.Tokens - (purchase.currencyType == "_TOKEN" ? purchase.currencyConsumed : 0);
            int coins = gameData.currencies.Coins - (purchase.currencyType == "_COIN" ? purchase.currencyConsumed : 0);
            gameData.currencies.SetBaseCurrencies(tokens, coins);
            gameData.playerInventory.AddPurchasedItems(purchase.boughtItems);
            // The waiting popup is closed only after GameData holds the purchase, and before the
            // tooltip appears.
            closeWaitingPopup?.Invoke();
            PopupManager.Instance.CreateTooltip(Language.Get("__ITEM_PURCHASED"));
        }, () =>
        {
            closeWaitingPopup?.Invoke();
            // Any error is shown as a lack of money. The text is chosen by the requested
            // currencyType: 1 gives the gem text, any other value the coin text.
            PopupManager.Instance.CreateTooltip(Language.Get(currencyType == 1 ? "__NO_MONEY_GEM" : "__NO_MONEY_COINS"));
        });
    }

    public static void ConsumeCurrency(int tokens, int coins = 0, Action<bool> onDone = null)
    {
        Send(Event("CONSUME_CURRENCY").SetEventAttribute("tokens", tokens).SetEventAttribute("coins", coins), answer =>
        {
            ApplyBalance(answer.balance);
            // onDone(true) runs after the new balance is in GameData, and onDone(false) on any
            // error, so a caller can wait on either outcome.
            onDone?.Invoke(true);
        }, () => onDone?.Invoke(false));
    }

    public static void ConsumeVirtualGoods(string shortCode, int amount)
    {
        Send(Event("CONSUME_ITEM").SetEventAttribute("shortCode", shortCode).SetEventAttribute("amount", amount), answer => ApplyBalance(answer.balance));
    }

    public static void ClaimBonus(BonusCode code, Action onDone = null)
    {
        // The enum name is sent as the code. ApplyClaimedBonuses compares the same names.
        Send(Event("CLAIM_BONUS").SetEventAttribute("code", code.ToString()), answer =>
        {
            ApplyBalance(answer.balance);
            ApplyClaimedBonuses(answer.claimedBonuses);
            onDone?.Invoke();
        });
    }

    public static void ConsumeMysteryBoxReward(MysteryBoxReward reward, int doubled)
    {
        Send(Event("MYSTERY_BOX_REWARD").SetEventAttribute("gsID", reward.gsID).SetEventAttribute("doubled", doubled), answer => ApplyBalance(answer.balance));
    }

    public static void OnAchievementDone(int reward, Action onDone)
    {
        Send(Event("ACHIEVEMENT_REWARD").SetEventAttribute("tokens", reward), answer =>
        {
            ApplyBalance(answer.balance);
            onDone?.Invoke();
        });
    }

    public static void SkipMission(int price, int missionID, Action<bool, int> onDone)
    {
        // Only the price is sent. missionID is echoed to onDone in both outcomes so the caller
        // knows which mission the answer belongs to.
        Send(Event("SKIP_MISSION").SetEventAttribute("price", price), answer =>
        {
            ApplyBalance(answer.balance);
            onDone?.Invoke(true, missionID);
        }, () => onDone?.Invoke(false, missionID));
    }

    public static void AddAdditionalCurrency(string shortCode, int amount, Action<string, int> onDone)
    {
        Send(Event("ADD_ADDITIONAL_CURRENCY").SetEventAttribute("shortCode", shortCode).SetEventAttribute("amount", amount), answer =>
        {
            ApplyBalance(answer.balance);
            // The amount passed to onDone is read from GameData after ApplyBalance, so it is the
            // new total for that currency, not the added amount.
            onDone?.Invoke(shortCode, GameData.Instance.currencies.GetAdditionalCurrency(shortCode));
        });
    }

    public static void UnlockUniqueCharacter(string shortCode, int amount, string currencyShortCode, Action onDone)
    {
        var request = Event("UNLOCK_UNIQUE_CHARACTER").SetEventAttribute("shortCode", shortCode).SetEventAttribute("amount", amount).SetEventAttribute("currency", currencyShortCode);
        Send(request, answer =>
        {
            ApplyBalance(answer.balance);
            onDone?.Invoke();
        });
    }

    public static void PurchaseIapGoodsAndroid(string shortCode, string signature, string signedData, Action<bool, string> onDone)
    {
        // shortCode is not part of the request. onDone gets the success flag and, on an error, the
        // error JSON; no balance is applied here.
        new GooglePlayBuyGoodsRequest().SetSignature(signature).SetSignedData(signedData).Send(response =>
        {
            onDone?.Invoke(!response.HasErrors, response.HasErrors ? response.Errors.JSON : null);
        });
    }

    public static void PurchaseIapGoodsIos(string shortCode, string receipt, Action<bool, string> onDone)
    {
        new IOSBuyGoodsRequest().SetReceipt(receipt).Send(response =>
        {
            onDone?.Invoke(!response.HasErrors, response.HasErrors ? response.Errors.JSON : null);
        });
    }
    #endregion

    #region Daily bonus, daily word, weekly challenge
    public static void CheckDailyBonus(Action onDone = null)
    {
        Send(Event("DAILY_BONUS_CHECK"), answer =>
        {
            ApplyDailyBonus(answer.dailyBonus);
            onDone?.Invoke();
        });
    }

    //Called by GameData when the pending daily bonus is claimed
    public static void ClaimDailyBonus()
    {
        Send(Event("DAILY_BONUS_CLAIM"), answer => ApplyDailyBonus(answer.dailyBonus));
    }

    public static void ClaimDailyMission(Action onDone)
    {
        // The answer's content is ignored. onDone runs only on success.
        Send(Event("DAILY_WORD_CLAIM"), answer => onDone?.Invoke());
    }

    public static void GetNewWeeklyChallenge(int weekID, Action<bool> onDone)
    {
        Send(Event("WEEKLY_CHALLENGE_NEW").SetEventAttribute("weekID", weekID), answer =>
        {
            WeeklyChallengeManager.Instance.SetCurrentChallengeData(answer.weeklyChallenge);
            onDone?.Invoke(true);
        }, () => onDone?.Invoke(false));
    }

    //The answer (weeklyChallenge, rewardClaimed, added<Prize>, currentCoins, currentTokens) is read by WeeklyChallengeManager; null on an error
    public static void OnLolipopCollected(int amount, int weekID, Action<GSData> onDone)
    {
        // This goes through the request's own Send, not the Send helper, so the caller receives
        // the raw script data instead of a parsed Answer.
        Event("WEEKLY_CHALLENGE_LOLIPOP").SetEventAttribute("amount", amount).SetEventAttribute("weekID", weekID).Send(response =>
        {
            onDone?.Invoke(Failed(response) ? null : response.ScriptData);
        });
    }
    #endregion

    #region Session, leaderboards, tournament
    public static void OnSessionDone(int coins, long score, int distance, int time, int multiplier, Action onDone)
    {
        var request = Event("SESSION_DONE").SetEventAttribute("coins", coins).SetEventAttribute("score", score)
            .SetEventAttribute("distance", distance).SetEventAttribute("time", time).SetEventAttribute("multiplier", multiplier);
        Send(request, answer =>
        {
            ApplyBalance(answer.balance);
            onDone?.Invoke();
        });
    }

    //Pushed by the server when a session lifted the player's global rank
    static void OnGlobalRankChanged(GlobalRankChangedMessage message)
    {
        // A smaller rank number is better. Example: rank 12 becoming 9 shows rank 9 and a gain of
        // 3 places; a rank that stays the same or falls shows nothing.
        if (message.NewRank < message.OldRank)
        {
            PopupManager.Instance.CreatePopup(PopupType.NewHighscore,
                new MessagePopup_NewHighscoreData(message.NewRank, message.OldRank - message.NewRank));
        }
    }

    /// <param name="includePlayer">1: when the player ranks below the first entryCount entries, the player's own entry follows them</param>
    public static void GetLeaderboard(string shortCode, int entryCount, int includePlayer, Action<List<LeaderboardEntry>> onDone)
    {
        // Any includePlayer above 0 is sent as true, and 0 or a negative value as false.
        new LeaderboardDataRequest().SetLeaderboardShortCode(shortCode).SetEntryCount(entryCount).SetIncludePlayer(includePlayer > 0).Send(response =>
        {
            // On an error the callback still runs, with an empty list rather than null. Otherwise
            // each entry is parsed by JsonUtility from its own JSON.
            List<LeaderboardEntry> entries = Failed(response)
                ? new List<LeaderboardEntry>()
                : response.Data.Select(o => JsonUtility.FromJson<LeaderboardEntry>(o.JSON)).ToList();
            onDone?.Invoke(entries);
        });
    }

    public static void GetTournamentData(Action<GetTournamentResponseData> onDone)
    {
        Event("TOURNAMENT_DATA").Send(response =>
        {
            GetTournamentResponseData data = new GetTournamentResponseData();
            // On an error, current and previous stay unset. The event and onDone are raised in
            // both cases, so listeners must check succes.
            data.succes = !Failed(response);
            if (data.succes)
            {
                Answer answer = Read(response);
                data.current = answer.current;
                data.previous = answer.previous;
            }
            GlobalMessenger.OnTournamentDataDownloaded?.Invoke(data);
            onDone?.Invoke(data);
        });
    }
    #endregion

    #region Helpers
    static LogEventRequest Event(string eventKey)
    {
        return new LogEventRequest().SetEventKey(eventKey);
    }

    /// <summary>
    /// Failed logs every error first. After that, only onError runs on failure, and only onAnswer
    /// runs on success.
    /// </summary>
    static void Send(LogEventRequest request, Action<Answer> onAnswer, Action onError = null)
    {
        request.Send(response =>
        {
            if (Failed(response))
            {
                onError?.Invoke();
                return;
            }
            onAnswer(Read(response));
        });
    }

    static bool Failed(GSResponse response)
    {
        if (!response.HasErrors)
            return false;

        // Every failure checked here is logged with the error JSON before the caller reacts to it.
        Debug.LogError("GsController: " + response.Errors.JSON);
        return true;
    }

    static Answer Read(GSResponse response)
    {
        return JsonUtility.FromJson<Answer>(response.ScriptData.JSON);
    }

    /// <summary>
    /// The server's balance overwrites the local additional currencies, coins, tokens and
    /// inventory, so the last answer is the one kept.
    /// </summary>
    static void ApplyBalance(BalanceAnswer balance)
    {
        GameData gameData = GameData.Instance;
        gameData.currencies.SetAdditionalCurrencies(balance.additional);
        gameData.currencies.SetBaseCurrencies(balance.tokens, balance.coins);
        gameData.playerInventory.SetItems(balance.inventory);
    }

    static void ApplyClaimedBonuses(List<string> claimedBonuses)
    {
        // The two flags are true only if the bonus name appears in the list. The list must not be
        // null.
        GameData.Instance.hasClaimedVideoGemBonus = claimedBonuses.Contains(BonusCode.VIDEO_GEM.ToString());
        GameData.Instance.hasClaimedFbLikeBonus = claimedBonuses.Contains(BonusCode.FB_LIKE.ToString());
    }

    static void ApplyDailyBonus(DailyBonusAnswer dailyBonus)
    {
        GameData.Instance.SetDailyBonus(dailyBonus.day, dailyBonus.pending, dailyBonus.claimedDay);
        // secondsToNext becomes the counter's remaining time. Example: 3600 seconds gives one
        // hour.
        DailyBonusCounter.Instance.UpdateDailyBonusCounter(TimeSpan.FromSeconds(dailyBonus.secondsToNext));
        // Listeners to the score multipliers are told after every daily bonus update, from Login,
        // the check and the claim.
        GlobalMessenger.OnScoreMultiplayersChanged?.Invoke();
    }

    //Shapes of the server's answers (script data); a part missing from an answer stays null
    [Serializable]
    private class Answer
    {
        public BalanceAnswer balance;
        public PruchaseItemResponse purchase;
        public DailyBonusAnswer dailyBonus;
        public List<string> claimedBonuses;
        public WeeklyChallengeData weeklyChallenge;
        public TournamentData current;
        public TournamentData previous;
        public List<ShopInventoryItem> shop;
        public bool isSocial;
        public long bestScore;
        public List<MysteryBoxReward> mysteryBoxRewards;
        /// <summary>
        /// Achievement data is carried as one string and handed unchanged to
        /// AchievementManager.SetAchievementData. UpdateAchievements sends the same kind of string
        /// back.
        /// </summary>
        public string achievements;
        public string dailyWord;
        public GameConfig gameConfig;
    }

    [Serializable]
    private class BalanceAnswer
    {
        public int coins;
        public int tokens;
        /// <summary>
        /// Additional currencies and inventory items both arrive as lists of PlayerItem.
        /// </summary>
        public List<PlayerItem> additional;
        public List<PlayerItem> inventory;
    }

    [Serializable]
    private class DailyBonusAnswer
    {
        public int day;
        public bool pending;
        /// <summary>
        /// Seconds left until the next daily bonus, turned into a TimeSpan by ApplyDailyBonus.
        /// </summary>
        public long secondsToNext;
        public int claimedDay;
    }
    #endregion
}

/*
 * Data holders for tournament, leaderboard, mystery-box and purchase results. They use public
 * fields with nested objects. Each class except the top-level GetTournamentResponseData is marked
 * Serializable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;

public class GetTournamentResponseData {
    public bool succes;
    /// <summary>
    /// Holds both the running tournament and the one before it.
    /// </summary>
    public TournamentData current;
    public TournamentData previous;
}

[Serializable]
public class TournamentAward {
    public int coins;
    public int gems;
}

[Serializable]
public class TournamentData {
    public string tournamentID;
    public int weekID;
    public string leaderboardID;
    /// <summary>
    /// Each date is kept both as a long and as a DateTime.
    /// </summary>
    public long createDate;
    public DateTime createDateISO;
    public long finishDate;
    public DateTime finishDateISO;
    public int originalDurationSec;
    public bool isFinished;
    public TournamentAward award;
    public double timeToFinishSeconds;
    public string id;
    /// <summary>
    /// The top three leaderboard entries are stored as separate fields instead of a list.
    /// </summary>
    public LeaderboardEntry firstPlace;
    public LeaderboardEntry secondPlace;
    public LeaderboardEntry thirdPlace;
}

[Serializable]
public class MysteryBoxReward {
    public string gsID;
    public string price_code;
    public int amount;
    public int groupTag;
}

[Serializable]
public class ExternalIds {
    public string FB;
}

[Serializable]
public class LeaderboardEntry {
    public string userId;
    public int _SCORE;
    public string when;
    /// <summary>
    /// Typed as object, so any value shape is accepted.
    /// </summary>
    public object city;
    public string country;
    public string userName;
    public ExternalIds externalIds;
    public int rank;
}

[Serializable]
public class PruchaseItemResponse {
    public int currencyConsumed;
    public string currencyType;
    /// <summary>
    /// Starts empty instead of null.
    /// </summary>
    public List<PlayerItem> boughtItems = new List<PlayerItem>();
}

[Serializable]
public class PlayerItem
{
    public string shortCode;
    public int quantity;
    /// <summary>
    /// PlayerItem has only this two-argument constructor, so no parameterless constructor exists.
    /// </summary>
    public PlayerItem(string shortCode, int quantity)
    {
        this.shortCode = shortCode;
        this.quantity = quantity;
    }
}

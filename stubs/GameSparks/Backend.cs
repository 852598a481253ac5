// Stand-in for the GameSparks backend (the game's cloud code), answering every request in-process.
// Each player's record is a JSON file under persistentDataPath/gamesparks, read fresh per request; prices, bonuses,
// mystery-box rewards, weekly levels, daily words and the other players come from seed.json beside the stubs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Facebook.Unity;
using GameSparks.Api.Messages;
using UnityEngine;

namespace GameSparks
{
    internal static class Backend
    {
        const string GlobalLeaderboard = "_GLOBAL_LEADERBOARD";
        const string HallOfFame = "_HALL_OF_FAME_LEADERBOARD";
        const long Day = 24 * 60 * 60;

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly Dictionary<string, string> AddedKeys = new Dictionary<string, string>
        {
            ["_COIN"] = "addedCoins", ["_TOKEN"] = "addedTokens", ["_ENERGY_DRINK"] = "addedEnergyDrink",
            ["_START_BOOST"] = "addedStartBoost", ["_SCORE_BOOST"] = "addedScoreBoost"
        };

        static Seed _seed;
        static string _userId;

        static Seed Data
        {
            get
            {
                if (_seed == null)
                    _seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSparks", "seed.json")), Options);
                return _seed;
            }
        }

        static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        // ---- requests ----------------------------------------------------------------------------------------------
        internal static JsonObject Handle(JsonObject request)
        {
            string type = (string)request["@class"];
            if (type == "DeviceAuthenticationRequest") return DeviceLogin((string)request["deviceId"]);

            Record r = _userId == null ? null : Load(_userId);
            if (r == null) return Error("authentication", "NOTAUTHORIZED");

            switch (type)
            {
                case "FacebookConnectRequest": return FacebookConnect(r, (string)request["accessToken"]);
                case "ChangeUserDetailsRequest":
                    r.displayName = (string)request["displayName"];
                    return Save(r, new JsonObject());
                case "LeaderboardDataRequest":
                    return Leaderboard(r, (string)request["leaderboardShortCode"], (int)request["entryCount"], (bool?)request["includePlayer"] ?? false);
                // In this stub, store purchases always fail with a verification error and grant
                // nothing. GameSparks checks the Google Play signature or the App Store receipt
                // with the store and awards the goods on success.
                case "GooglePlayBuyGoodsRequest":
                case "IOSBuyGoodsRequest":
                    return Error("verificationError", "not paid");
                case "LogEventRequest": return LogEvent(r, (string)request["eventKey"], request);
            }
            return Error("@class", "UNKNOWN_REQUEST");
        }

        static JsonObject LogEvent(Record r, string key, JsonObject request)
        {
            switch (key)
            {
                case "BUY_ITEM": return BuyItem(r, (string)request["shortCode"], (int)request["amount"], (int)request["currencyType"]);
                case "CONSUME_ITEM":
                    Add(r, (string)request["shortCode"], -Math.Min((int)request["amount"], Amount(r.inventory, (string)request["shortCode"])));
                    return Save(r, Balance(r));
                case "CONSUME_CURRENCY":
                    if (r.tokens < (int)request["tokens"] || r.coins < (int)request["coins"]) return Error("currency", "INSUFFICIENT_FUNDS");
                    r.tokens -= (int)request["tokens"];
                    r.coins -= (int)request["coins"];
                    return Save(r, Balance(r));
                case "CLAIM_BONUS": return ClaimBonus(r, (string)request["code"]);
                case "MYSTERY_BOX_REWARD":
                    MysteryBoxRewardRow reward = Data.mysteryBoxRewards.SingleOrDefault(o => o.gsID == (string)request["gsID"]);
                    if (reward == null) return Error("gsID", "UNKNOWN_REWARD");
                    Add(r, reward.price_code, reward.amount * ((int)request["doubled"] == 1 ? 2 : 1));
                    return Save(r, Balance(r));
                case "ACHIEVEMENT_REWARD":
                    r.tokens += (int)request["tokens"];
                    return Save(r, Balance(r));
                case "SAVE_ACHIEVEMENTS":
                    r.achievements = (string)request["achievements"];
                    return Save(r, new JsonObject());
                case "SKIP_MISSION":
                    if (r.coins < (int)request["price"]) return Error("currency", "INSUFFICIENT_FUNDS");
                    r.coins -= (int)request["price"];
                    return Save(r, Balance(r));
                case "ADD_ADDITIONAL_CURRENCY":
                    r.additional[(string)request["shortCode"]] = Amount(r.additional, (string)request["shortCode"]) + (int)request["amount"];
                    return Save(r, Balance(r));
                case "UNLOCK_UNIQUE_CHARACTER": return UnlockUniqueCharacter(r, (string)request["shortCode"], (int)request["amount"], (string)request["currency"]);
                case "DAILY_BONUS_CHECK": return Save(r, new JsonObject { ["dailyBonus"] = DailyBonus(r) });
                case "DAILY_BONUS_CLAIM":
                    if (!DailyBonusPending(r)) return Error("dailyBonus", "NOT_READY");
                    r.dailyBonusDay = PendingDailyBonusDay(r);
                    r.dailyBonusClaimTime = Now;
                    return Save(r, new JsonObject { ["dailyBonus"] = DailyBonus(r) });
                case "DAILY_WORD_CLAIM":
                    r.dailyWordClaimedDay = Now / Day;
                    return Save(r, new JsonObject());
                case "WEEKLY_CHALLENGE_NEW":
                    r.weeklyChallenge = new WeeklyChallengeRecord { weekID = (int)request["weekID"], challenge = new ChallengeRewards { rewards = Data.weeklyChallenge } };
                    return Save(r, new JsonObject { ["weeklyChallenge"] = Node(r.weeklyChallenge) });
                case "WEEKLY_CHALLENGE_LOLIPOP": return Lolipops(r, (int)request["amount"], (int)request["weekID"]);
                case "SESSION_DONE": return SessionDone(r, (int)request["coins"], (long)request["score"]);
                case "TOURNAMENT_DATA": return Save(r, new JsonObject { ["current"] = Tournament(r, 0), ["previous"] = Tournament(r, 1) });
            }
            return Error("eventKey", "UNKNOWN_EVENT");
        }

        static JsonObject DeviceLogin(string deviceId)
        {
            // The user id here is a hash of the device id, so a device always maps to the same
            // local record. GameSparks assigns player ids on its server.
            string userId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(deviceId ?? ""))).Substring(0, 24).ToLowerInvariant();
            Record r = Load(userId);
            bool newPlayer = r == null;
            if (newPlayer)
                r = new Record { userId = userId, deviceId = deviceId, coins = Data.startingBalance.coins, tokens = Data.startingBalance.tokens };
            _userId = userId;
            Save(r, null);

            var data = Balance(r);
            data["shop"] = Node(Data.catalogue);
            data["isSocial"] = r.isSocial;
            data["claimedBonuses"] = Node(r.claimedBonuses);
            data["dailyBonus"] = DailyBonus(r);
            data["bestScore"] = r.bestScore;
            data["mysteryBoxRewards"] = Node(Data.mysteryBoxRewards);
            data["achievements"] = r.achievements;
            data["dailyWord"] = r.dailyWordClaimedDay == Now / Day ? "" : Data.dailyWords[(int)(Now / Day % Data.dailyWords.Count)];
            if (r.weeklyChallenge != null) data["weeklyChallenge"] = Node(r.weeklyChallenge);
            data["gameConfig"] = new JsonObject { ["supportedVersions"] = Node(Data.supportedVersions) };
            return new JsonObject { ["userId"] = userId, ["displayName"] = r.displayName, ["newPlayer"] = newPlayer, ["scriptData"] = data };
        }

        static JsonObject FacebookConnect(Record r, string accessToken)
        {
            // The token is only compared with the Facebook SDK's current token on this device.
            // GameSparks validates the access token with Facebook itself.
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null || token.TokenString != accessToken) return Error("accessToken", "NOT_VALID");
            r.isSocial = true;
            r.fbId = token.UserId;
            if (string.IsNullOrEmpty(r.displayName)) r.displayName = FB.TestUserFirstName;
            Save(r, null);
            return new JsonObject { ["userId"] = r.userId, ["displayName"] = r.displayName, ["newPlayer"] = false, ["scriptData"] = new JsonObject { ["isSocial"] = true } };
        }

        static JsonObject BuyItem(Record r, string shortCode, int amount, int currencyType)
        {
            CatalogueItem item = Data.catalogue.SingleOrDefault(o => o.shortCode == shortCode);
            int price = item == null || item.tag == "IAP" ? 0 : (currencyType == 1 ? item.tokensPrice : item.coinsPrice) * amount;
            if (price <= 0) return Error("shortCode", "NOT_FOR_SALE");
            if ((currencyType == 1 ? r.tokens : r.coins) < price) return Error("currency", "INSUFFICIENT_FUNDS");
            if (currencyType == 1) r.tokens -= price; else r.coins -= price;
            Add(r, shortCode, amount);
            var purchase = new JsonObject
            {
                ["currencyConsumed"] = price,
                ["currencyType"] = currencyType == 1 ? "_TOKEN" : "_COIN",
                ["boughtItems"] = new JsonArray(new JsonObject { ["shortCode"] = shortCode, ["quantity"] = amount })
            };
            return Save(r, new JsonObject { ["purchase"] = purchase });
        }

        static JsonObject ClaimBonus(Record r, string code)
        {
            BonusRow bonus = Data.bonuses.SingleOrDefault(o => o.code == code);
            if (bonus == null) return Error("code", "UNKNOWN_BONUS");
            if (!bonus.once || !r.claimedBonuses.Contains(code))
            {
                r.coins += bonus.coins;
                r.tokens += bonus.tokens;
                if (!r.claimedBonuses.Contains(code)) r.claimedBonuses.Add(code);
            }
            var answer = Balance(r);
            answer["claimedBonuses"] = Node(r.claimedBonuses);
            return Save(r, answer);
        }

        static JsonObject UnlockUniqueCharacter(Record r, string shortCode, int amount, string currency)
        {
            CatalogueItem item = Data.catalogue.SingleOrDefault(o => o.shortCode == shortCode && o.extraCurrencyShortCode == currency);
            if (item == null) return Error("shortCode", "NOT_FOR_SALE");
            if (Amount(r.additional, currency) < item.extraCurrencyPrice) return Error("currency", "INSUFFICIENT_FUNDS");
            r.additional[currency] = Amount(r.additional, currency) - item.extraCurrencyPrice;
            Add(r, shortCode, amount);
            return Save(r, Balance(r));
        }

        static JsonObject Lolipops(Record r, int amount, int weekID)
        {
            WeeklyChallengeRecord challenge = r.weeklyChallenge;
            if (challenge == null || challenge.weekID != weekID) return Error("weeklyChallenge", "NO_CHALLENGE");
            var answer = new JsonObject { ["rewardClaimed"] = false };
            if (challenge.currentLevel < challenge.challenge.rewards.Count)
            {
                challenge.lolipops += amount;
                WeeklyChallengeLevel level = challenge.challenge.rewards[challenge.currentLevel];
                if (challenge.lolipops >= level.goal)
                {
                    Add(r, level.prizeShortCode, level.prizeAmount);
                    answer["rewardClaimed"] = true;
                    answer[AddedKeys[level.prizeShortCode]] = level.prizeAmount;
                    challenge.currentLevel++;
                    challenge.lolipops = 0;
                }
            }
            answer["weeklyChallenge"] = Node(challenge);
            answer["currentCoins"] = r.coins;
            answer["currentTokens"] = r.tokens;
            return Save(r, answer);
        }

        static JsonObject SessionDone(Record r, int coins, long score)
        {
            int rankBefore = GlobalRank(r);
            string tournament = TournamentLeaderboardId(0);
            r.coins += coins;
            r.bestScore = Math.Max(r.bestScore, score);
            r.totalScore += score;
            r.tournamentScores[tournament] = Math.Max(score, r.tournamentScores.TryGetValue(tournament, out long week) ? week : 0);
            int rankAfter = GlobalRank(r);
            if (rankAfter < rankBefore)
                Engine.Post(() => GlobalRankChangedMessage.Listener?.Invoke(new GlobalRankChangedMessage(rankBefore, rankAfter)));
            var answer = Balance(r);
            answer["bestScore"] = r.bestScore;
            answer["rankBefore"] = rankBefore;
            answer["rankAfter"] = rankAfter;
            return Save(r, answer);
        }

        // ---- daily bonus: pending 24 h after the last claim; the streak goes on when that claim is under 48 h old --------
        static bool DailyBonusPending(Record r) { return r.dailyBonusClaimTime == 0 || Now - r.dailyBonusClaimTime >= Day; }

        static bool StreakAlive(Record r) { return r.dailyBonusClaimTime != 0 && Now - r.dailyBonusClaimTime < 2 * Day; }

        static int PendingDailyBonusDay(Record r) { return StreakAlive(r) ? Math.Min(r.dailyBonusDay + 1, 6) : 1; }

        static JsonObject DailyBonus(Record r)
        {
            bool pending = DailyBonusPending(r);
            return new JsonObject
            {
                ["day"] = pending ? PendingDailyBonusDay(r) : r.dailyBonusDay,
                ["pending"] = pending,
                ["secondsToNext"] = pending ? 0 : Day - (Now - r.dailyBonusClaimTime),
                ["claimedDay"] = StreakAlive(r) ? r.dailyBonusDay : 0
            };
        }

        // ---- leaderboards and the weekly tournament --------------------------------------------------------------------
        static int GlobalRank(Record r) { return 1 + Data.players.Count(o => o.bestScore > r.bestScore); }

        static List<JsonObject> Ranking(Record r, string code)
        {
            var rows = new List<(string userId, string userName, string country, string fbId, long score)>();
            int weeksAgo = code == TournamentLeaderboardId(0) ? 0 : code == TournamentLeaderboardId(1) ? 1 : -1;
            foreach (PlayerRow p in Data.players)
            {
                long score = code == GlobalLeaderboard ? p.bestScore : code == HallOfFame ? p.totalScore
                    : weeksAgo == 0 ? p.weekScore : weeksAgo == 1 ? p.lastWeekScore : 0;
                if (score > 0) rows.Add((p.userId, p.userName, p.country, p.fbId, score));
            }
            long own = code == GlobalLeaderboard ? r.bestScore : code == HallOfFame ? r.totalScore
                : r.tournamentScores.TryGetValue(code, out long week) ? week : 0;
            if (own > 0) rows.Add((r.userId, r.displayName, null, r.fbId, own));

            return rows.OrderByDescending(o => o.score).Select((o, i) => new JsonObject
            {
                ["userId"] = o.userId, ["_SCORE"] = o.score, ["country"] = o.country, ["userName"] = o.userName,
                ["externalIds"] = new JsonObject { ["FB"] = o.fbId }, ["rank"] = i + 1
            }).ToList();
        }

        static JsonObject Leaderboard(Record r, string code, int count, bool includePlayer)
        {
            List<JsonObject> ranking = Ranking(r, code);
            List<JsonObject> entries = ranking.Take(count).ToList();
            JsonObject own = ranking.FirstOrDefault(o => (string)o["userId"] == r.userId);
            if (includePlayer && own != null && !entries.Contains(own)) entries.Add(own);
            return new JsonObject { ["data"] = new JsonArray(entries.Select(o => o.DeepClone()).ToArray()) };
        }

        static DateTime WeekStart(int weeksAgo)
        {
            DateTime today = DateTime.UtcNow.Date;
            return today.AddDays(-(((int)today.DayOfWeek + 6) % 7) - 7 * weeksAgo);
        }

        static string TournamentLeaderboardId(int weeksAgo)
        {
            DateTime start = WeekStart(weeksAgo);
            return string.Format(CultureInfo.InvariantCulture, "_TOURNAMENT_{0}_{1:00}", ISOWeek.GetYear(start), ISOWeek.GetWeekOfYear(start));
        }

        static JsonObject Tournament(Record r, int weeksAgo)
        {
            DateTime start = WeekStart(weeksAgo), end = start.AddDays(7);
            string id = TournamentLeaderboardId(weeksAgo);
            var data = new JsonObject
            {
                ["tournamentID"] = id, ["id"] = id, ["weekID"] = ISOWeek.GetWeekOfYear(start), ["leaderboardID"] = id,
                ["createDate"] = new DateTimeOffset(start).ToUnixTimeMilliseconds(), ["finishDate"] = new DateTimeOffset(end).ToUnixTimeMilliseconds(),
                ["originalDurationSec"] = 7 * Day, ["isFinished"] = weeksAgo > 0,
                ["award"] = new JsonObject { ["coins"] = Data.tournamentAward.coins, ["gems"] = Data.tournamentAward.gems },
                ["timeToFinishSeconds"] = Math.Max(0, (end - DateTime.UtcNow).TotalSeconds)
            };
            if (weeksAgo > 0)
            {
                List<JsonObject> ranking = Ranking(r, id);
                string[] places = { "firstPlace", "secondPlace", "thirdPlace" };
                for (int i = 0; i < places.Length; i++) data[places[i]] = i < ranking.Count ? ranking[i] : new JsonObject();
            }
            return data;
        }

        // ---- record ------------------------------------------------------------------------------------------------
        static string RecordPath(string userId) { return Path.Combine(Application.persistentDataPath, "gamesparks", userId + ".json"); }

        static Record Load(string userId)
        {
            string path = RecordPath(userId);
            return File.Exists(path) ? JsonSerializer.Deserialize<Record>(File.ReadAllText(path), Options) : null;
        }

        static JsonObject Save(Record r, JsonObject scriptData)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(RecordPath(r.userId)));
            File.WriteAllText(RecordPath(r.userId), JsonSerializer.Serialize(r, Options));
            return new JsonObject { ["scriptData"] = scriptData };
        }

        static JsonObject Error(string key, string message) { return new JsonObject { ["error"] = new JsonObject { [key] = message } }; }

        static JsonNode Node<T>(T value) { return JsonSerializer.SerializeToNode(value, Options); }

        static int Amount(Dictionary<string, int> items, string shortCode) { return items.TryGetValue(shortCode, out int n) ? n : 0; }

        // Coins and tokens go to the balance, anything else to the inventory.
        static void Add(Record r, string shortCode, int amount)
        {
            if (shortCode == "_COIN") r.coins += amount;
            else if (shortCode == "_TOKEN") r.tokens += amount;
            else r.inventory[shortCode] = Amount(r.inventory, shortCode) + amount;
        }

        static JsonObject Balance(Record r)
        {
            Func<Dictionary<string, int>, JsonArray> items = d =>
                new JsonArray(d.Where(o => o.Value > 0).Select(o => (JsonNode)new JsonObject { ["shortCode"] = o.Key, ["quantity"] = o.Value }).ToArray());
            return new JsonObject
            {
                ["balance"] = new JsonObject { ["coins"] = r.coins, ["tokens"] = r.tokens, ["additional"] = items(r.additional), ["inventory"] = items(r.inventory) }
            };
        }

        // ---- data shapes (the seed's are filled by the JSON reader) ------------------------------------------------
#pragma warning disable CS0649
        class Record
        {
            public string userId, deviceId, displayName, fbId;
            public bool isSocial;
            public int coins, tokens;
            public Dictionary<string, int> additional = new Dictionary<string, int>();
            public Dictionary<string, int> inventory = new Dictionary<string, int>();
            public List<string> claimedBonuses = new List<string>();
            public string achievements = "{\"userAchievementData\":[]}";
            public long bestScore, totalScore;
            public Dictionary<string, long> tournamentScores = new Dictionary<string, long>();
            public int dailyBonusDay;
            public long dailyBonusClaimTime;
            public long dailyWordClaimedDay = -1;
            public WeeklyChallengeRecord weeklyChallenge;
        }

        class WeeklyChallengeRecord
        {
            public int weekID, currentLevel, lolipops;
            public ChallengeRewards challenge;
        }

        class ChallengeRewards { public List<WeeklyChallengeLevel> rewards; }
        class WeeklyChallengeLevel { public int goal; public string prizeShortCode; public int prizeAmount; }
        class StartingBalance { public int coins, tokens; }
        class CatalogueItem { public string name, shortCode, tag; public int coinsPrice, tokensPrice; public string extraCurrencyShortCode; public int extraCurrencyPrice; }
        class BonusRow { public string code; public int coins, tokens; public bool once; }
        class MysteryBoxRewardRow { public string gsID, price_code; public int amount, groupTag; }
        class AwardRow { public int coins, gems; }
        class PlayerRow { public string userId, userName, country, fbId; public long bestScore, totalScore, weekScore, lastWeekScore; }

        class Seed
        {
            public StartingBalance startingBalance;
            public List<string> supportedVersions;
            public List<CatalogueItem> catalogue;
            public List<BonusRow> bonuses;
            public List<MysteryBoxRewardRow> mysteryBoxRewards;
            public List<WeeklyChallengeLevel> weeklyChallenge;
            public List<string> dailyWords;
            public AwardRow tournamentAward;
            public List<PlayerRow> players;
        }
#pragma warning restore CS0649
    }
}

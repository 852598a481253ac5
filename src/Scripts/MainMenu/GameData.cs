/*
 * Holds the player's data, made up of the Currencies, the PlayerInventory and the GameData
 * singleton. Currencies keeps coins, tokens and extra currencies looked up by short code. The
 * inventory keeps item amounts, counts upgrade levels, consumes items locally and merges
 * purchases. GameData joins these with the daily bonus, the multiplier, the best score, mystery
 * box rewards, icons and cached profile pictures. Setters raise GlobalMessenger events so
 * listeners can refresh. Lookups of a missing short code give 0 or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Currencies
{
    /// <summary>
    /// Coins and tokens change only together, through SetBaseCurrencies, which raises the update
    /// event.
    /// </summary>
    public int Coins { get; private set; }
    public int Tokens { get; private set; }

    private List<PlayerItem> _additionalCurrencies = new List<PlayerItem>();

    public int GetAdditionalCurrency(string shortCode)
    {
        PlayerItem currency = _additionalCurrencies.FirstOrDefault(o => o.shortCode == shortCode);
        // A missing code gives 0, the same as holding none. With duplicate codes, the first entry
        // counts.
        return currency == null ? 0 : currency.quantity;
    }

    public void SetAdditionalCurrencies(List<PlayerItem> currencies)
    {
        // The caller's list is kept by reference, so later changes to it show here.
        _additionalCurrencies = currencies;
    }

    public void SetBaseCurrencies(int tokens, int coins)
    {
        Tokens = tokens;
        Coins = coins;
        GlobalMessenger.OnBaseCurrenciesUpdated?.Invoke();
    }
}

[Serializable]
public class PlayerInventory
{
    public List<PlayerItem> items = new List<PlayerItem>();

    public int GetItemAmount(string shortCode)
    {
        PlayerItem item = items.FirstOrDefault(o => o.shortCode == shortCode);
        return item == null ? 0 : item.quantity;
    }

    //Upgrade items are named shortCode_1 .. shortCode_6
    public int GetUpgradeLevel(string shortCode)
    {
        int level = 0;
        // Counts how many of the six levels are held, not the highest one. Holding _1, _2 and _4
        // gives 3.
        for (int i = 1; i <= 6; i++)
        {
            if (GetItemAmount(shortCode + "_" + i) > 0)
                level++;
        }
        return level;
    }

    public bool HasPermanentDoubleCoin()
    {
        return GetItemAmount(ConstData.IAP_BOOST_DOUBLE_COINS) > 0;
    }

    public int ConsumeItemLocally(string shortCode, int amount)
    {
        PlayerItem item = items.FirstOrDefault(o => o.shortCode == shortCode);
        if (item == null)
            return 0;

        // Clamped at zero, so a quantity of 3 minus 5 leaves 0. The remaining amount is returned.
        // A missing item returns 0 and raises no event.
        item.quantity = Mathf.Max(0, item.quantity - amount);
        GlobalMessenger.OnPlayerInventoryChanged?.Invoke();
        return item.quantity;
    }

    public void AddPurchasedItems(List<PlayerItem> purchasedItems)
    {
        foreach (PlayerItem purchased in purchasedItems)
        {
            // A purchase whose code is new is added as a fresh item; one whose code already exists
            // adds to that item's quantity. One event is raised after the whole list.
            PlayerItem item = items.FirstOrDefault(o => o.shortCode == purchased.shortCode);
            if (item == null)
                items.Add(new PlayerItem(purchased.shortCode, purchased.quantity));
            else
                item.quantity += purchased.quantity;
        }
        GlobalMessenger.OnPlayerInventoryChanged?.Invoke();
    }

    public void SetItems(List<PlayerItem> newItems)
    {
        items = newItems;
        GlobalMessenger.OnPlayerInventoryChanged?.Invoke();
    }
}

public class GameData : MSingleton<GameData>
{
    public static string gsUserID;
    public static string facebookToken;
    public static string facebookUserName;
    /// <summary>
    /// Static, so the messenger is initialized only by the first Awake, even if the singleton is
    /// created again.
    /// </summary>
    private static bool _isMessengerInitialized;

    public Currencies currencies = new Currencies();
    public PlayerInventory playerInventory = new PlayerInventory();
    public ShopInventory shopInventoy = new ShopInventory();

    public bool isSocial;
    public bool hasClaimedVideoGemBonus;
    public bool hasClaimedFbLikeBonus;

    //Day of the daily bonus: the pending one while it waits to be claimed, else the last claimed one
    public MInt DailyBonusMultipler = new MInt();
    public MInt MissionMultiplayer = new MInt();

    public long bestScore;
    public List<MysteryBoxReward> mysteryBoxRewards = new List<MysteryBoxReward>();

    //Scene data
    public Texture2D defaultProfileAvatar;
    public List<IconData> icons = new List<IconData>();
    public List<IconData> flags = new List<IconData>();

    private bool _hasDailyBonusToClaim;
    private int _claimedDailyBonusDay;
    private readonly List<ProfilePictureData> _profilePictures = new List<ProfilePictureData>();

    public bool hasDailyBonusToClaim
    {
        get { return _hasDailyBonusToClaim; }
        set
        {
            // The bonus counts as claimed only when the value changes from true to false, and only
            // then is the server told. SetDailyBonus writes the field directly, so it never
            // claims.
            bool claimed = _hasDailyBonusToClaim && !value;
            _hasDailyBonusToClaim = value;
            if (claimed)
            {
                GsController.ClaimDailyBonus();
            }
        }
    }

    public override void Awake()
    {
        base.Awake();
        if (!_isMessengerInitialized)
        {
            GlobalMessenger.Initialize();
            _isMessengerInitialized = true;
        }
    }

    //State of the daily bonus as the server answers it; claimedDay is the last claimed day while its streak lasts, else 0
    public void SetDailyBonus(int day, bool pending, int claimedDay)
    {
        DailyBonusMultipler.Value = day;
        _hasDailyBonusToClaim = pending;
        _claimedDailyBonusDay = claimedDay;
    }

    public int GetCurrentMultiplayer()
    {
        // With a mission value of 2 and a claimed day of 3, this gives 1 + 2 + 2 = 5. A claimed
        // day of 0 or 1 adds nothing.
        return 1 + MissionMultiplayer.Value + Mathf.Max(0, _claimedDailyBonusDay - 1);
    }

    public Sprite GetIcon(string id)
    {
        IconData data = icons.FirstOrDefault(o => o.id == id);
        return data == null ? null : data.icon;
    }

    public Sprite GetFlag(string country)
    {
        IconData data = flags.FirstOrDefault(o => o.id == country);
        return data == null ? null : data.icon;
    }

    public MysteryBoxReward GetRandomReward()
    {
        int roll = UnityEngine.Random.Range(0, 100);
        // The roll is 0 to 99. With S = 60 and M = 30, a roll of 75 picks group 1 and a roll of 95
        // picks group 2. Any group that can be rolled needs at least one reward, or the indexing
        // below throws.
        int group = roll < RemoteData.MB_REWARD_S ? 0 : roll < RemoteData.MB_REWARD_S + RemoteData.MB_REWARD_M ? 1 : 2;
        List<MysteryBoxReward> rewards = mysteryBoxRewards.Where(o => o.groupTag == group).ToList();
        return rewards[UnityEngine.Random.Range(0, rewards.Count)];
    }

    public bool PushNewScoreLocally(long score)
    {
        // A score equal to the best is not a new best; only a higher score is kept and returns
        // true.
        if (score <= bestScore)
            return false;

        bestScore = score;
        return true;
    }

    public void GetUserProfilePicture(string fbID, Action<string, Texture2D> callback)
    {
        ProfilePictureData cached = _profilePictures.FirstOrDefault(o => o.fbID == fbID);
        if (cached != null)
        {
            // A cached picture is handed back at once, inside this call.
            callback(fbID, cached.picture);
            return;
        }

        FBProxy.Instance.GetUserProfilePicture(fbID, (id, picture) =>
        {
            // Checked again here because another request for the same id may have finished first;
            // this keeps one cache entry per id.
            if (!_profilePictures.Any(o => o.fbID == id))
            {
                _profilePictures.Add(new ProfilePictureData(id, picture));
            }
            callback(id, picture);
        });
    }
}

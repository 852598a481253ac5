/*
 * Builds the player's skin lists and spawns the selected skin. Awake copies the skins from
 * skinRawData, then InitializeSkinManager adds owned legacy skins. Next, RegenerateSkinData sorts
 * implementedSkins into owned and purchasable lists and spawns the saved skin. Last,
 * GenerateListOfAvailableUniqueSkins picks the purchasable skins that are priced in an additional
 * currency. That last step reads availableForPurchase, so it must run after RegenerateSkinData.
 * Collected unique currency goes through GsController into OnUniqueCurrencyAdded. Reaching a
 * skin's price sets _performSkinUnlockCheck, and TryToUnlockUniqueSkinDelayed uses that flag to
 * unlock at most one skin per call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//Skin container defines what skin is used and what transform will be used as a parent in heirarchy
//Thats its goal
[System.Serializable]
public class SkinContainer
{
    /// <summary>
    /// containerID is the PlayerPrefs key under which the selected skinID is saved. skinStot is the
    /// parent transform for the spawned instance.
    /// </summary>
    public string containerID;
    public string skinID;
    public GameObject skinInstance;
    public Transform skinStot;
}
/// <summary>
/// Used for wished characters and for random characters on rush
/// </summary>
[System.Serializable]
public class UniqueSkin
{
    public string itemShortCode;
    public string currencyShortcode;
    public int amountToCollect;
    public int amountCollected;
}

public class SkinManager : MSingleton<SkinManager>
{
    //Refs
    public PlayerAnimationController animationController;
    public SkinDataScriptable skinRawData;

    //Information about data
    public SkinContainer skinContainer;

    //Settings which holds data
    //Holds all user skin datas
    public List<SkinData> implementedSkins = new List<SkinData>();

    public List<string> availableForPurchase = new List<string>();
    public List<string> ownedCharacters = new List<string>();
    public List<string> ownedLegacyCharacters = new List<string>();
    /// <summary>
    /// Holds shop shortCodes. An entry stays here after its price is reached, because only
    /// _availableUniqueItems drops it; it leaves this list only when the list is rebuilt.
    /// </summary>
    public List<string> availableUniqueSkins = new List<string>();

    //Local listUsed for tracking additional currencies
    private readonly List<UniqueSkin> _availableUniqueItems = new List<UniqueSkin>();

    /// <summary>
    /// Starts true, so the first TryToUnlockUniqueSkinDelayed call runs a check even before any
    /// currency is collected.
    /// </summary>
    private bool _performSkinUnlockCheck = true;

    public override void Awake()
    {
        // Awake appends to implementedSkins, so serialized entries already in that list are kept
        // alongside the raw data.
        foreach(SkinData s in skinRawData.implementedSkins)
        {
            implementedSkins.Add(s);
        }

        InitializeSkinManager();
        base.Awake();
    }
    public void InitializeSkinManager()
    {
        //First check if u got some legacy skins
        ownedLegacyCharacters.Clear();

        //Collect skins from inventory
        CheckLegacyInventory("_SKIN_GREEN");
        CheckLegacyInventory("_SKIN_YELLOW");
        CheckLegacyInventory("_SKIN_GRAY");

        RegenerateSkinData();
        GenerateListOfAvailableUniqueSkins();
        animationController.SetStartPositions();
    }
    void GenerateListOfAvailableUniqueSkins()
    {
        _availableUniqueItems.Clear();
        availableUniqueSkins.Clear();
        foreach (var s in availableForPurchase)
        {
            var item = GameData.Instance.shopInventoy.GetItemDetails(s);
            // A skin counts as unique only if it has a positive extra price and a non-empty extra
            // currency shortcode listed in ConstData.ADDITIONAL_CURRENCIES.
            if (item.extraCurrencyPrice > 0 && !string.IsNullOrEmpty(item.extraCurrencyShortCode) && ConstData.ADDITIONAL_CURRENCIES.Contains(item.extraCurrencyShortCode))
            {
                UniqueSkin uSkin = new UniqueSkin() {
                    itemShortCode = item.shortCode,
                    currencyShortcode = item.extraCurrencyShortCode,
                    amountToCollect = item.extraCurrencyPrice,
                    amountCollected = GameData.Instance.currencies.GetAdditionalCurrency(item.extraCurrencyShortCode),
                    
                };
                _availableUniqueItems.Add(uSkin);
                availableUniqueSkins.Add(item.shortCode);
            }
        }
    }
    public bool IsAnyUniqueSkinAvailableToUnlock()
    {
        return _availableUniqueItems.Count > 0;
    }
    public string GetRandomUniqueSkinCurrencyShortcode()
    {
        if(_availableUniqueItems.Count == 0)
        {
            Debug.LogError("GetRandomUniqueSkinCurrency: no items");
            return null;
        }
        // The integer Random.Range excludes its maximum. For example, 3 items give an index of 0,
        // 1 or 2.
        var item = _availableUniqueItems[Random.Range(0, _availableUniqueItems.Count)];
        return item.currencyShortcode;
    }
    public void OnUniqueSkinCurrencyCollected(string shortCode, int amount)
    {
        // SingleOrDefault throws if two tracked items share a currency shortcode, so each
        // shortcode must be unique among them. Currencies that are not tracked are ignored without
        // a server call.
        var item = _availableUniqueItems.SingleOrDefault(o => o.currencyShortcode == shortCode);
        if(item == null)
        {
            return;
        }
        GsController.AddAdditionalCurrency(shortCode, amount, OnUniqueCurrencyAdded);
    }

    void OnUniqueCurrencyAdded(string uniqueItemID, int currentItemAmount)
    {
        var item = _availableUniqueItems.SingleOrDefault(o => o.currencyShortcode == uniqueItemID);
        if(item != null)
        {
            // The server-reported total replaces the local count. For example, an amount of 7
            // against a price of 10 shows "7/10".
            item.amountCollected = currentItemAmount;
            //Show currency added
            string label = string.Format("{0}/{1}",item.amountCollected, item.amountToCollect);
            UI_CollectedItemVfx.Instance.Show(GameData.Instance.GetIcon(item.currencyShortcode), label);
            //Check is available to unlock
            if(item.amountCollected >= item.amountToCollect)
            {
                _performSkinUnlockCheck = true;
                _availableUniqueItems.Remove(item);
                PopupManager.Instance.CreateTooltip(Language.Get("__NEW_SKIN_D"));
            }
        }
    }

    /// <summary>
    /// The flag is cleared before the loop, so each time it is set allows only one full check. The
    /// method returns true only when an unlock request was sent.
    /// </summary>
    public bool TryToUnlockUniqueSkinDelayed()
    {

        if (!_performSkinUnlockCheck)
        {
            return false;
        }
        GameData gameData = GameData.Instance;
        _performSkinUnlockCheck = false;
        foreach (var s in availableUniqueSkins)
        {
            if (!IsAvailableToUnlock(s))
            {
                //This skin is not part of free skins or the one with additional currency
                continue;
            }
            var item = gameData.shopInventoy.GetItemDetails(s);
            if (item != null)
            {
                // Compares the live currency balance, not the tracked UniqueSkin, so skins that
                // reached their price before this session are caught too.
                if (gameData.currencies.GetAdditionalCurrency(item.extraCurrencyShortCode) >= item.extraCurrencyPrice)
                {
                    //Item is fullfiled

                    GsController.UnlockUniqueCharacter(item.shortCode, 1, item.extraCurrencyShortCode,OnUniqueSkinUnlocked);
                    // The popup opens right away, without waiting for the unlock callback.
                    PopupManager.Instance.CreatePopup<NewSkinPopupData>(PopupType.NewSkin, new NewSkinPopupData(item.shortCode));
                    //Unlocked just One
                    return true;
                }
            }
        }

        return false;
    }

    void OnUniqueSkinUnlocked()
    {
        // The unlock callback rebuilds the lists and respawns the skin, so the new skin moves from
        // purchasable to owned.
        RegenerateSkinData();
        animationController.SetStartPositions();
    }

    /// <summary>
    /// An owned legacy inventory ID maps to up to two skin variants. For example, "_SKIN_GREEN"
    /// looks up "_SKIN_GREEN_B" and "_SKIN_GREEN_G" in legacySkins. Each variant found is marked
    /// owned and added to implementedSkins if it is missing.
    /// </summary>
    void CheckLegacyInventory(string legacySkinID)
    {
        if (GameData.Instance.playerInventory.GetItemAmount(legacySkinID) > 0)
        {
            //we got that skin, check implemented skins
            SkinData data = skinRawData.legacySkins.SingleOrDefault(o => o.skinID == legacySkinID + "_B");
            if (data != null)
            {
                ownedLegacyCharacters.Add(legacySkinID + "_B");
                if (!implementedSkins.Contains(data))
                {
                    implementedSkins.Add(data);
                }

            }
            data = skinRawData.legacySkins.SingleOrDefault(o => o.skinID == legacySkinID + "_G");
            if (data != null)
            {
                ownedLegacyCharacters.Add(legacySkinID + "_G");
                if (!implementedSkins.Contains(data))
                {
                    implementedSkins.Add(data);
                }
            }
        }
    }




    public void RegenerateSkinData()
    {
        availableForPurchase.Clear();
        ownedCharacters.Clear();
        // Default skins and skins with an inventory amount above 0 are owned. Other skins listed
        // in the shop are purchasable. Skins that match none of these go in neither list.
        foreach (SkinData data in implementedSkins)
        {
            if (data.availableDefault)
            {
                ownedCharacters.Add(data.skinID);
                continue;
            }
            else
            {
                if (GameData.Instance.playerInventory.GetItemAmount(data.skinID) > 0)
                {
                    ownedCharacters.Add(data.skinID);
                    continue;
                }
                else if (GameData.Instance.shopInventoy.GetItemDetails(data.skinID) != null)
                {
                    availableForPurchase.Add(data.skinID);
                    continue;
                }
            }
        }

        ownedCharacters.AddRange(ownedLegacyCharacters);
        // The achievement count includes legacy skins, because they are appended first.
        AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_UnlockSkins, ownedCharacters.Count, true);
        // With no saved selection, "_BUDDY_01" is used.
        skinContainer.skinID = PlayerPrefs.GetString(skinContainer.containerID, "_BUDDY_01");
        GenerateSkin();
    }

    public void GenerateSkin()
    {
        SkinData data = implementedSkins.SingleOrDefault(o => o.skinID == skinContainer.skinID);

        // On an unowned or unknown ID, this falls back to "_BUDDY_01" and recurses. "_BUDDY_01"
        // must therefore be owned and present in implementedSkins for the recursion to end.
        if (!ownedCharacters.Contains(skinContainer.skinID) || data == null)
        {
            Debug.LogError("You dont have this skin! or skin doesny exists");
            skinContainer.skinID = "_BUDDY_01";
            GenerateSkin();
            return;
        }
        // The ID is saved only after it has been validated. The old instance is then destroyed
        // before the new prefab is created under skinStot.
        PlayerPrefs.SetString(skinContainer.containerID, skinContainer.skinID);
        //Generate new skin

        //First destroy old Skin
        if (skinContainer.skinInstance != null) { GameObject.Destroy(skinContainer.skinInstance); }

        //Then create new One
        skinContainer.skinInstance = Instantiate(data.prefab, skinContainer.skinStot);

        //Init the item
        skinContainer.skinInstance.GetComponent<SkinReferenceHolder>().Init();

        // Zeroing the local position places the skin at the slot's origin, whatever position the
        // prefab carried.
        skinContainer.skinInstance.transform.localPosition = Vector3.zero;

    }

    public string GetCurrentSkin()
    {
        return skinContainer.skinID;
    }

    /// <summary>
    /// Checks run in priority order. The selected skin reports Selected even though it is also
    /// owned.
    /// </summary>
    public SkinStatus GetSkinStatus(string skinID)
    {
        if (skinContainer.skinID == skinID)
        {
            return SkinStatus.Selected;
        }

        if (ownedCharacters.Contains(skinID))
        {
            return SkinStatus.CanBeSelected;
        }

        if (availableForPurchase.Contains(skinID))
        {
            return SkinStatus.CanBePurchased;
        }

        return SkinStatus.NoActionAvailable;
    }

    public bool IsAvailableToUnlock(string skinID)
    {
        return availableForPurchase.Contains(skinID);
    }

    /// <summary>
    /// Only changes and saves the ID. The visible instance changes only when GenerateSkin next
    /// runs.
    /// </summary>
    public bool SelectSkin(string skinId)
    {
        if (GetSkinStatus(skinId) == SkinStatus.CanBeSelected)
        {
            skinContainer.skinID = skinId;
            PlayerPrefs.SetString(skinContainer.containerID, skinId);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns at most one ability. The list is empty when the current skin ID is not in
    /// implementedSkins.
    /// </summary>
    public List<SkinAbility> GetCurrentAbilities()
    {
        List<SkinAbility> abilities = new List<SkinAbility>();

        SkinData data = implementedSkins.SingleOrDefault(o => o.skinID == skinContainer.skinID);
        if (data != null)
        {
            abilities.Add(data.ability);
        }

        return abilities;
    }


    public SkinData GetCurrentSkinData()
    {
        return implementedSkins.SingleOrDefault(o => o.skinID == skinContainer.skinID);
    }
}

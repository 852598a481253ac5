/*
 * Exercises the shop: consumable purchases, refusal over the balance, upgrades, in-app packs, the
 * free tab's bonus and skins. Tab opens the shop from the main menu and switches to a
 * sub-category, so it must be called while the main menu is showing. Record edits the saved player
 * record before the shop reads it. Amounts are checked against the shop inventory's own prices and
 * the starting balance of 1000 coins.
 */
using UnityEngine.Purchasing;
using Xunit;

namespace BuddyDash.Tests
{
    public class ShopTests
    {
        private static void Tab(Play play, string tab)
        {
            // Opens the shop, waits for it, then shows the named sub-category by passing its name
            // to ShowSubcategory.
            play.Run("click UI_Panel_MainMenu.OnButtonShop", "wait 1", "click ViewSubCategoryController.ShowSubcategory " + tab, "wait 0.5");
        }

        [Fact]
        public void TwoEnergyDrinks_CostTwiceTheirPrice_AndShowAsOwned()
        {
            using (var play = new Play())
            {
                int price = GameData.Instance.shopInventoy.GetItemDetails(ConstData.ENERGY_DRINK_ID).coinsPrice;
                Tab(play, "items");
                // The shop opened again does not listen twice to the inventory, nor does a tab once closed
                int listeners = GlobalMessenger.OnPlayerInventoryChanged.GetInvocationList().Length;
                play.Run("click UI_Panel_Shop.OnButtonBack", "wait 1");
                Tab(play, "upgrades");
                play.Run("click UI_Panel_Shop.OnButtonBack", "wait 1");
                Tab(play, "items");
                Assert.Equal(listeners, GlobalMessenger.OnPlayerInventoryChanged.GetInvocationList().Length);
                // Three adds and one remove must leave the selected amount at x2.
                play.Run("click UI_ShopSingleUseItem@Item_ENERGY_DRINK.OnButtonBuy", "wait 0.5",
                    "click BuySingleItemPopup.OnButtonAdd", "click BuySingleItemPopup.OnButtonAdd", "click BuySingleItemPopup.OnButtonAdd", "click BuySingleItemPopup.OnButtonRemove");
                Assert.Equal("x2", play.Text("selectedAmountLabel"));
                play.Run("click BuySingleItemPopup.OnButtonBuy", "wait 1");
                // Two drinks cost twice the listed price, e.g. at 150 each the balance falls from
                // 1000 to 700.
                Assert.Equal(1000 - 2 * price, play.Number("coinContainer/coinsLabel"));
                // The item's owned-amount label uses the localized format with the bought amount
                // of 2.
                Assert.Equal(string.Format(Language.Get("__YOU_HAVE"), 2), play.Text("Item_ENERGY_DRINK/currentAmountLabel"));
            }
        }

        [Fact]
        public void BuyingPastTheBalance_ShowsTheTooltip_AndChangesNothing()
        {
            using (var play = new Play())
            {
                // The saved balance is set to 100 coins, which this test expects to be below the
                // energy drink's price.
                play.Record(r => r["coins"] = 100);
                Tab(play, "items");
                play.Run("click UI_ShopSingleUseItem@Item_ENERGY_DRINK.OnButtonBuy", "wait 0.5");
                Assert.DoesNotContain("BuySingleItemPopup", play.Screen());
                Assert.Equal(Language.Get("__NO_MONEY_COINS"), play.Text("Tooltip(Clone)/label"));

                // A direct purchase call that skips the popup must also leave the balance and the
                // inventory unchanged.
                GsController.PurchaseVirtualGoods(ConstData.START_BOOST_ID, 1, 2, null);
                play.Run("wait 0.5");
                Assert.Equal(100, play.Number("coinContainer/coinsLabel"));
                Assert.Equal(0, GameData.Instance.playerInventory.GetItemAmount(ConstData.START_BOOST_ID));
            }
        }

        [Fact]
        public void AnUpgrade_LengthensThePowerupInTheNextRun()
        {
            using (var play = new Play(configure: s => s.RemoteSettings["POWERUP_TIME_TO_GET_MIN"] = 100))
            {
                Tab(play, "upgrades");
                // One upgrade raises the magnet to level 1, and the price label then shows the
                // MAGNET_2 price, the next level's cost.
                play.Run("click UI_UpgradeItem@UpgradeMAGNET.OnButtonUpgrade", "wait 1");
                Assert.Equal(1, GameData.Instance.playerInventory.GetUpgradeLevel(ConstData.MAGNET_ID));
                Assert.Equal(GameData.Instance.shopInventoy.GetItemDetails("MAGNET_2").coinsPrice.ToString(), play.Text("UpgradeMAGNET/buyEnablGameObject/priceLabel"));
                play.Run("click UI_Panel_Shop.OnButtonBack", "wait 1");
                play.StartRun();
                play.Run("wait 1.2");
                Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Magnet);
                // The upgraded magnet is still active 7 seconds after activation and gone by 8.5.
                play.Run("wait 7");
                Assert.True(Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.Magnet));
                play.Run("wait 1.5");
                Assert.False(Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.Magnet));

                // Once MAGNET_6 is owned, the magnet row shows no price label at all.
                play.Record(r => r["inventory"]["MAGNET_6"] = 1);
                Tab(play, "upgrades");
                Assert.DoesNotContain(play.Screen().Split('\n'), l => l.Contains("UpgradeMAGNET/") && l.Contains("priceLabel"));
            }
        }

        [Fact]
        public void AnInAppPurchase_GrantsNothing_AndShowsTheError()
        {
            using (var play = new Play())
            {
                Tab(play, "packs");
                // The small coin pack shows its price as 0.99 USD.
                Assert.Equal("0.99 USD", play.Text("buddyrun_item_coin_s/itemPrice"));
                play.Run("click UI_IapItem@buddyrun_item_coin_s.OnBtnBuy", "wait 0.5");
                Assert.Equal(Language.Get("__ERROR_TOOLTIP"), play.Text("Tooltip(Clone)/label"));

                // Even an approved purchase ends in the error popup and leaves the 1000 coins as
                // they were.
                UnityPurchasing.ApproveNextPurchaseForTest();
                play.Run("click UI_IapItem@buddyrun_item_coin_s.OnBtnBuy", "wait 0.5");
                Assert.Contains("ErrorPopup", play.Screen());
                Assert.Equal(1000, play.Number("coinContainer/coinsLabel"));

                // An owned starter pack drops its price from the packs tab, while the double-coins
                // pack keeps its price.
                play.Record(r => r["inventory"][ConstData.IAP_BOOST_STARTER_PACK] = 1);
                Tab(play, "packs");
                Assert.Null(play.Text("buddyrun_item_starter_pack/itemPrice"));
                Assert.NotNull(play.Text("buddyrun_item_double_coins/itemPrice"));
            }
        }

        [Fact]
        public void LikeUs_OpensThePage_AndGivesItsBonusOnce()
        {
            using (var play = new Play())
            {
                Tab(play, "free");
                // Liking opens the page, adds coins above 1000 and removes the LikeUs entry from
                // the free tab.
                play.Run("click UI_Panel_Shop.OnButton_LikeUsOnFacebook", "wait 0.5");
                Assert.Contains("[url] " + ConstData.FB_LIKE_URL, play.Log);
                int coins = play.Number("coinContainer/coinsLabel");
                Assert.True(coins > 1000);
                Assert.Null(play.Text("free/LikeUs"));
                // Claiming the same bonus again directly must not change the balance.
                GsController.ClaimBonus(BonusCode.FB_LIKE);
                play.Run("wait 0.5");
                Assert.Equal(coins, play.Number("coinContainer/coinsLabel"));
            }
        }

        [Fact]
        public void TheSelectedSkin_IsKeptAndBuiltOnTheRunner_AndItsAbilityAddsBonusCoins()
        {
            using (var play = new Play())
            {
                // The second skin is owned through the saved record, while the third stays on the
                // purchase list.
                play.Record(r => r["inventory"]["_BUDDY_02"] = 1);
                Assert.Contains("_BUDDY_03", SkinManager.Instance.availableForPurchase);
                play.Run("click SkinManager.SelectSkin _BUDDY_02");
                // The selection is followed by a game reload, and the runner's skin instance must
                // then be the selected skin's clone.
                Fasade.Instance.gamePlayManager.ReloadGame();
                play.Run("wait 2");
                Assert.Equal("Skin_BUDDY_02(Clone)", SkinManager.Instance.skinContainer.skinInstance.name);

                play.StartRun();
                // The session is given 30 coins, so the result can expect a bonus on a known
                // amount.
                Fasade.Instance.sesionStats.AddCoins(30);
                Assert.True(play.Until(Play.Dead, 60));
                int coins = play.Number("InGame/coinsLabel");
                play.Run("wait 0.5", "key Escape", "wait 7");
                // The bonus is the session's coins divided by 10 with the remainder dropped, e.g.
                // 37 coins give +3.
                Assert.Equal(Language.Get("__BONUS") + " +" + coins / 10, play.Text("Result/bonusCoins"));
            }
        }
    }
}

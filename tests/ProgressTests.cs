/*
 * Checks missions, achievements and the daily bonus across runs and menus. Runs here are started
 * with nothing steering the runner and left until it dies, with up to 60 seconds allowed. Results
 * are read from MissionManager and GameData and from the labels of the awards, shop, result and
 * bonus panels. Player data such as coins or the daily bonus state is set by editing the backend
 * record, which reloads the game.
 */
using System;
using Xunit;

namespace BuddyDash.Tests
{
    public class ProgressTests
    {
        private static void ToMissionsTab(Play play)
        {
            // Opens the awards panel and switches it to the missions tab, waiting for each panel
            // to show.
            play.Run("click UI_Panel_MainMenu.OnButtonAwards", "wait 1", "click ViewSubCategoryController.ShowSubcategory missions", "wait 0.5");
        }

        [Fact]
        public void CoinsOfARun_RaiseTheCoinMissionByTheirNumber_ShownInTheAwardsPanel()
        {
            using (var play = new Play())
            {
                play.StartRun();
                Assert.True(play.Until(Play.Dead, 60));
                int coins = play.Number("InGame/coinsLabel");
                // The coin mission's count in amounts[0] matches the run's coin label, and the
                // panel shows it against a goal of 100.
                Assert.Equal(coins, MissionManager.Instance.GetCurrentMissionStatus().amounts[0]);
                Fasade.Instance.gamePlayManager.LoadMainScreen();
                play.Run("wait 1");
                ToMissionsTab(play);
                Assert.Equal(coins + " / 100", play.Text("Missions/Mission0/doneAmountLabel"));
                Assert.Equal("x1", play.Text("currentMiltipler"));
            }
        }

        [Fact]
        public void PerGameMissions_CountWithinOneRun()
        {
            using (var play = new Play())
            {
                play.StartRun();
                Assert.True(play.Until(Play.Dead, 60));
                int scored = MissionManager.Instance.GetCurrentMissionStatus().amounts[1];
                // amounts[1] counts within one run: above 20 after this one, back to 0 as the next
                // run starts.
                Assert.True(scored > 20);
                Fasade.Instance.gamePlayManager.LoadMainScreen();
                play.Run("wait 1");
                play.StartRun();
                Assert.Equal(0, MissionManager.Instance.GetCurrentMissionStatus().amounts[1]);
            }
        }

        [Fact]
        public void SkippingMissionsInTheShop_TakesTheirPrice_AndAFinishedSetRaisesTheMultiplier()
        {
            using (var play = new Play())
            {
                play.Run("click UI_Panel_MainMenu.OnButtonShop", "wait 1", "click ViewSubCategoryController.ShowSubcategory items", "wait 0.5");
                play.Run("click UI_Panel_Shop.SkipMission 0", "wait 0.5");
                // The new player cannot pay the skip price, so the no-money tooltip shows and
                // nothing is skipped.
                Assert.Equal(Language.Get("__NO_MONEY_COINS"), play.Text("Tooltip(Clone)/label"));

                play.Record(r => r["coins"] = 20000);
                Assert.Equal(1, GameData.Instance.GetCurrentMultiplayer());
                // Record reloads the game, so the shop and its items tab are opened again.
                play.Run("click UI_Panel_MainMenu.OnButtonShop", "wait 1", "click ViewSubCategoryController.ShowSubcategory items", "wait 0.5");
                int price = MissionManager.Instance.GetSkipMissionPrice();
                play.Run("click UI_Panel_Shop.SkipMission 0", "wait 0.5");
                // With 20000 coins the label drops by exactly the price, for example to 19000 if
                // it is 1000.
                Assert.Equal(20000 - price, play.Number("coinContainer/coinsLabel"));
                for (int i = 1; i < 3; i++) play.Run("click UI_Panel_Shop.SkipMission " + i, "wait 0.5");
                // Skipping all three missions finishes the set: the multiplier goes from 1 to 2
                // and a new set starts at zero counts with a coin mission first.
                Assert.Equal(2, GameData.Instance.GetCurrentMultiplayer());
                Assert.Equal(MissionType.CollectCoins, MissionManager.Instance.GetCurrentMissionSet().Missions[0].type);
                Assert.Equal(new[] { 0, 0, 0 }, MissionManager.Instance.GetCurrentMissionStatus().amounts);
            }
        }

        [Fact]
        public void AReachedAchievement_IsShownWithItsCounter_AndClaimingAddsItsGems()
        {
            using (var play = new Play())
            {
                play.StartRun();
                Assert.True(play.Until(Play.Dead, 60));
                // Escape declines the revive; the result screen is then waited for and left.
                play.Run("wait 0.5", "key Escape", "wait 6", "click UI_Panel_Result.OnButtonContinue", "wait 1");
                Assert.Equal("!", play.Text("achievementsCounterLabel"));
                play.Run("click UI_Panel_MainMenu.OnButtonAwards", "wait 1");
                Assert.Equal("1 / 1", play.Text("Ach_RunXTimes/precentLabel"));
                play.Run("click UI_AchievementEntry@Ach_RunXTimes.OnButtonClaim", "wait 0.5");
                // A new player has 10 tokens, so the label reads 10 plus the first achievement
                // reward.
                Assert.Equal(10 + ConstData.ACHIEVEMENT_REWARDS[0], play.Number("tokenContainer/tokensLabel"));
                // After the claim the counter moves on to the next goal, 1 / 15.
                Assert.Equal("1 / 15", play.Text("Ach_RunXTimes/precentLabel"));
                play.Run("click UI_Panel_Awards.OnButtonBack", "wait 1");
                Assert.Null(play.Text("achievementsCounterLabel"));
            }
        }

        [Fact]
        public void TheNextDayOfTheDailyBonus_ClaimedRaisesTheMultiplier_AndStartsTheCountdown()
        {
            using (var play = new Play())
            {
                play.Record(r =>
                {
                    r["dailyBonusDay"] = 1;
                    // Day 1 claimed 25 hours ago leaves the next day claimable.
                    r["dailyBonusClaimTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 25 * 3600;
                });
                play.Run("click UI_Panel_MainMenu.OnButtonBonus", "wait 1");
                Assert.Equal(Language.Get("__CLAIM"), play.Text("buttonLabel"));
                Assert.Equal(1, GameData.Instance.GetCurrentMultiplayer());
                play.Run("click DailyBonusPopup.OnButtonClose", "wait 1.5");
                // Closing the popup claims the day, raising the multiplier from 1 to 2.
                Assert.Equal(2, GameData.Instance.GetCurrentMultiplayer());
                play.Run("click UI_Panel_MainMenu.OnButtonBonus", "wait 1.5");
                Assert.Equal(Language.Get("__CLOSE"), play.Text("buttonLabel"));
                // Reopened, the popup only offers to close, and the countdown starts from about 24
                // hours, so it reads 23:59 and some seconds.
                Assert.StartsWith("23:59:", play.Text("nextBonusTimerLabel"));
            }
        }
    }
}

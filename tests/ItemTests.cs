/*
 * Checks collectables picked up during a run: daily-word letters, lolipops for the weekly goal,
 * the last part of a unique skin and mystery boxes. Each test places an unused item of the blocks
 * straight ahead of the runner in the middle lane and waits for the pickup. Runs that must end go
 * through DieAndDecline, after which a mystery box popup comes before the result screen. Player
 * data is changed by editing the backend record, which reloads the game.
 */
using System.Linq;
using Xunit;

namespace BuddyDash.Tests
{
    public class ItemTests
    {
        private static Play Running(params (string key, int value)[] remote)
        {
            var play = new Play(configure: s =>
            {
                s.RemoteSettings["POWERUP_TIME_TO_GET_MIN"] = 100;
                // POWERUP_TIME_TO_GET_MIN is written first, so a pair the caller gives with the
                // same key overrides it.
                foreach (var (key, value) in remote) s.RemoteSettings[key] = value;
            });
            play.StartRun();
            play.Run("wait 1.2");
            return play;
        }

        private static void DieAndDecline(Play play)
        {
            // A wall five units ahead in the middle lane stops the runner; up to 5 seconds are
            // allowed for the revive popup, Escape declines it, and the helper returns only once
            // the popup is gone.
            Play.PlaceObstacle("Wall", 0, 5);
            Assert.True(play.Until(Play.Dead, 5));
            play.Run("wait 0.5", "key Escape");
            Assert.True(play.Until(() => !Play.Dead(), 5));
            play.Run("wait 0.5");
        }

        [Fact]
        public void TheDailyWord_IsCollectedLetterByLetter_AndEndsTheRunWithAMysteryBoxWhoseRewardIsAdded()
        {
            using (var play = Running())
            {
                string word = DailyChallengeManager.Instance.DailyMissionWord;
                Assert.False(string.IsNullOrEmpty(word));
                for (int i = 0; i < word.Length; i++)
                {
                    Play.PlaceItem(CollectableItemType.Letter, 0, 5);
                    play.Run("wait 0.6");
                    // After the letter with index i, the label shows the first i+1 letters: for a
                    // four-letter word the labels grow from 1 to 4 letters.
                    Assert.Equal(word.Substring(0, i + 1), play.Text("labelCollected"));
                }
                Assert.False(DailyChallengeManager.Instance.isAvailable);
                // Once the word is complete, a newly placed letter stays inactive; the expression
                // is null exactly then, and a failure prints "a letter".
                Assert.Null(Play.PlaceItem(CollectableItemType.Letter, 0, 5).gameObject.activeSelf ? "a letter" : null);

                // The box reward can be coins, tokens or any inventory item, so all three totals
                // are taken before the run ends and a rise in any of them passes.
                int coins = GameData.Instance.currencies.Coins, tokens = GameData.Instance.currencies.Tokens;
                int items = GameData.Instance.playerInventory.items.Sum(o => o.quantity);
                DieAndDecline(play);
                Assert.Contains("MysteryBoxPopup", play.Screen());
                play.Run("click MysteryBoxPopup.OnButtonOpenReward", "wait 1.5", "click MysteryBoxPopup.OnButtonClose", "wait 1");
                Assert.StartsWith("panel: ResultScreen", play.Screen());
                Assert.True(GameData.Instance.currencies.Coins > coins || GameData.Instance.currencies.Tokens > tokens
                    || GameData.Instance.playerInventory.items.Sum(o => o.quantity) > items);
            }
        }

        [Fact]
        public void Lolipops_RaiseTheWeeklyStatus_AndTheGoalAddsItsPrize()
        {
            using (var play = Running(("LOLIPOP_CHANCE", 100)))
            {
                Assert.Equal("0/3", play.Text("wcStatus"));
                int coins = GameData.Instance.currencies.Coins;
                for (int i = 1; i <= 3; i++)
                {
                    Play.PlaceItem(CollectableItemType.Lolipop, 0, 5);
                    play.Run("wait 0.6");
                    // The third lolipop meets the goal of 3, which adds 500 coins and sets the
                    // next goal to 0/6, so 3/3 is never checked.
                    if (i < 3) Assert.Equal(i + "/3", play.Text("wcStatus"));
                }
                Assert.Equal("0/6", play.Text("wcStatus"));
                Assert.Equal(coins + 500, GameData.Instance.currencies.Coins);
            }
        }

        [Fact]
        public void TheLastPartOfAUniqueSkin_UnlocksIt_BackInTheMenu()
        {
            using (var play = new Play())
            {
                // The record is set to 9 collected parts of skin 16, so one more part completes it
                // at 10/10.
                play.Record(r => r["additional"]["_CUR_SKIN_16"] = 9);
                play.StartRun();
                play.Run("wait 1.2");
                Play.PlaceItem(CollectableItemType.UniqueSkinPart, 0, 5);
                play.Run("wait 0.6");
                Assert.Equal("10/10", play.Text("CollectedItemVfx/label"));
                Fasade.Instance.gamePlayManager.LoadMainScreen();
                play.Run("wait 1");
                Assert.Contains("NewSkinPopup", play.Screen());
                Assert.Equal(1, GameData.Instance.playerInventory.GetItemAmount("_BUDDY_16"));
                Assert.Equal(SkinStatus.CanBeSelected, SkinManager.Instance.GetSkinStatus("_BUDDY_16"));
            }
        }

        [Fact]
        public void MysteryBoxesOfTheRun_UpToTheLimit_OpenAfterIt_AndAVideoDoublesTheReward()
        {
            using (var play = Running())
            {
                Play.PlaceItem(CollectableItemType.MysteryBox, 0, 5);
                Play.PlaceItem(CollectableItemType.MysteryBox, 0, 8);
                play.Run("wait 0.8");
                Assert.Equal(ConstData.MB_MAX_PER_SESSION, Fasade.Instance.sesionStats.CollectedMysteryBoxesCount());
                DieAndDecline(play);
                var popup = Play.Find<MysteryBoxPopup>();
                Assert.NotNull(popup);
                // The reward the popup holds is read from its private _rewardData field, so its
                // code and amount are known before it is opened.
                var reward = (MysteryBoxReward)typeof(MysteryBoxPopup).GetField("_rewardData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(popup);
                // The balance is read by the reward's code: _COIN and _TOKEN are the currencies,
                // and any other code is counted as an inventory item.
                int before = reward.price_code == "_COIN" ? GameData.Instance.currencies.Coins : reward.price_code == "_TOKEN" ? GameData.Instance.currencies.Tokens
                    : GameData.Instance.playerInventory.GetItemAmount(reward.price_code);
                play.Run("click MysteryBoxPopup.OnButtonOpenReward", "wait 1.5", "click MysteryBoxPopup.OnButtonDoubleReward", "wait 1");
                int after = reward.price_code == "_COIN" ? GameData.Instance.currencies.Coins : reward.price_code == "_TOKEN" ? GameData.Instance.currencies.Tokens
                    : GameData.Instance.playerInventory.GetItemAmount(reward.price_code);
                // Doubling adds the amount twice: a reward of 50 coins taken at 1000 coins ends at
                // 1100.
                Assert.Equal(before + 2 * reward.amount, after);
                Assert.StartsWith("panel: ResultScreen", play.Screen());
            }
        }
    }
}

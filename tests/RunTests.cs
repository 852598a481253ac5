/*
 * Plays whole runs through the Play harness and checks what the player sees: tutorial gating,
 * result totals, revives, pause, lane changes, coin doubling, speed-up and video revives. Each
 * test opens its own Play in a using block so it is disposed at the end. It starts a run with
 * StartRun, feeds scripted swipes, keys, clicks and waits through Run, and reads the game back
 * through Screen, Text, Number, Play.Dead and shared objects such as GameData and Fasade. Several
 * tests first set saved records or remote settings so the checked numbers follow from known
 * inputs.
 */
using UnityEngine;
using Xunit;

namespace BuddyDash.Tests
{
    public class RunTests
    {
        /// <summary>
        /// A run counts as stopped when Unity's time scale is zero; tutorial steps, pause and the
        /// resume countdown are all checked this way.
        /// </summary>
        private static bool Stopped() { return Time.timeScale == 0; }

        [Fact]
        public void FirstStart_IsTheTutorial_OneSwipeUnlockedAtATime_AndItsEndIsKept()
        {
            using (var play = new Play(tutorialDone: false))
            {
                play.StartRun();
                foreach (string swipe in new[] { "left", "right", "up", "down" })
                {
                    // Each tutorial step must freeze time before its own swipe is offered, within
                    // the limit of 10 passed to Until.
                    Assert.True(play.Until(Stopped, 10), "the run stops for the swipe " + swipe);
                    Assert.Contains("tutorial: swipe " + swipe, play.Screen());
                    // Sends the other horizontal swipe (right when left is expected, left
                    // otherwise) and waits half a second; the run must stay frozen, proving the
                    // wrong swipe is still locked.
                    play.Run("swipe " + (swipe == "left" ? "right" : "left"), "wait 0.5");
                    Assert.True(Stopped(), "a locked swipe does nothing");
                    play.Run("swipe " + swipe);
                    // Only the expected swipe restarts time, and it must do so within the limit of
                    // 1.
                    Assert.True(play.Until(() => !Stopped(), 1));
                }
                Assert.True(play.Until(() => !TutorialManager.IS_IN_TUTORIAL, 10));
                Assert.False(Play.Dead());
                // The fallback 1 given to GetInt means a missing key fails this check, so 0 proves
                // the tutorial's end was really written to the prefs.
                Assert.Equal(0, PlayerPrefs.GetInt("IS_IN_TUTORIAL_2", 1));
            }
        }

        [Fact]
        public void ARunToTheResult_CountsItsScoreAndCoins_AndShowsTheBalanceWithThemAdded()
        {
            using (var play = new Play())
            {
                // The balance is captured first so the final label can be checked as before plus
                // earned, e.g. 1000 + 12 = 1012.
                int coinsBefore = GameData.Instance.currencies.Coins;
                play.StartRun();
                play.Run("swipe left", "wait 2", "swipe right");
                Assert.True(play.Until(Play.Dead, 60));
                // Both session values are read from the in-game labels right after death, so the
                // result screen is compared against what the run showed.
                int score = play.Number("InGame/scoreLabel"), coins = play.Number("InGame/coinsLabel");
                Assert.True(score > 0 && coins > 0);

                // In this test, Escape after death is the path that leads on to the result screen.
                play.Run("wait 0.5", "key Escape");
                Assert.True(play.Until(() => play.Screen().StartsWith("panel: ResultScreen"), 10));
                play.Run("wait 2");
                Assert.Equal(score, play.Number("Result/sessionScore"));
                Assert.Equal(coins, play.Number("Result/sessionCoins"));
                // The coin container must show the old balance with the session's coins already
                // added.
                Assert.Equal(coinsBefore + coins, play.Number("coinContainer/coinsLabel"));

                play.Run("click UI_Panel_Result.OnButtonContinue", "wait 1");
                Assert.StartsWith("panel: MainMenu", play.Screen());
                // After Continue, no label named coinsLabel is found, so the result screen's
                // labels are gone.
                Assert.Null(play.Text("coinsLabel"));
            }
        }

        [Fact]
        public void ReviveWithGems_CostsOneGem_AndTheNextOneTwo()
        {
            using (var play = new Play())
            {
                play.StartRun();
                Assert.True(play.Until(Play.Dead, 60));
                // Reviving with gems brings the runner back at once.
                play.Run("wait 0.5", "click RevivePopup.OnBtnRevive", "wait 1");
                Assert.False(Play.Dead());
                // The token balance drops from the starting 10 to 9, so the first revive costs
                // one.
                Assert.Equal(9, GameData.Instance.currencies.Tokens);
                Assert.True(play.Until(Play.Dead, 120));
                play.Run("wait 0.5");
                // At the second death the revive price label reads 2, so each gem revive raises
                // the next price.
                Assert.Equal("2", play.Text("revivePriceLabel"));
            }
        }

        [Fact]
        public void PauseStopsTheRun_ResumeCountsDownAndGoesOn_MenuEndsIt()
        {
            using (var play = new Play())
            {
                play.StartRun();
                play.Run("wait 2", "key Escape", "wait 0.5");
                Assert.StartsWith("panel: PauseGame", play.Screen());
                // While paused no countdown label exists, and two more seconds later time is still
                // frozen.
                Assert.Null(play.Text("counterLabel"));
                play.Run("wait 2");
                Assert.True(Stopped());

                play.Run("click UI_Panel_Pause.OnButtonResumeGame", "wait 1");
                // Resume starts a countdown: one second after the click the game is still frozen,
                // and only after 2.5 seconds in total are the in-game panel and time back.
                Assert.True(Stopped());
                play.Run("wait 1.5");
                Assert.StartsWith("panel: InGame", play.Screen());
                Assert.False(Stopped());

                play.Run("key Escape", "wait 0.5", "click UI_Panel_Pause.OnButtonGoToMenu", "wait 1");
                Assert.StartsWith("panel: MainMenu", play.Screen());
                // Leaving to the menu resets the runner to z = 0, so the run is really ended.
                Assert.Equal(0f, Fasade.Instance.playerController.transform.position.z);
            }
        }
    
        [Fact]
        public void Swipes_ChangeLaneWithinTheThree_AndASideHitOnAWallThrowsTheRunnerBack()
        {
            using (var play = new Play())
            {
                play.StartRun();
                // The runner is looked up by name after the run has been going for 1.2 seconds.
                play.Run("wait 1.2");
                Transform runner = GameObject.Find("Character").transform;
                // Lanes are 2.5 apart: two left swipes from the middle lane reach -2.5; three
                // right swipes then stop at 2.5 instead of 5, so lanes are kept within three.
                play.Run("swipe left", "swipe left", "wait 0.5");
                Assert.Equal(-2.5f, runner.position.x, 1);
                play.Run("swipe right", "swipe right", "swipe right", "wait 0.5");
                Assert.Equal(2.5f, runner.position.x, 1);
                // A slide in the air brings the runner down
                play.Run("swipe up");
                Assert.True(runner.position.y > 0.5f);
                // Swiping down right after a jump brings the runner back to ground level within a
                // tenth of a second.
                play.Run("swipe down", "wait 0.1");
                Assert.Equal(0f, runner.position.y, 1);

                var wall = Play.PlaceObstacle("Wall", 0, 3);
                // With the wall placed, a left swipe must leave the runner at 2.5, the wall's main
                // trigger switched off and the run still alive.
                play.Run("swipe left", "wait 0.5");
                Assert.Equal(2.5f, runner.position.x, 1);
                Assert.False(wall.mainTrigger.enabled);
                Assert.False(Play.Dead());
            }
        }

        [Fact]
        public void ThePermanentDoubleCoinsItem_DoublesEachCoin()
        {
            using (var play = new Play())
            {
                // The double-coins item is written into the saved inventory before the run starts,
                // so the run sees it as owned.
                play.Record(r => r["inventory"][ConstData.IAP_BOOST_DOUBLE_COINS] = 1);
                play.StartRun();
                Fasade.Instance.sesionStats.AddCoins(1);
                play.Run("wait 0.1");
                // One added coin must show as 2 on the in-game label.
                Assert.Equal(2, play.Number("InGame/coinsLabel"));
            }
        }
    
        [Fact]
        public void TheRunner_SpeedsUpAsTheProgressionRises()
        {
            // Both progression bounds are pinned to 6, so the speed-up comes at a fixed point
            // instead of a random one within a range.
            using (var play = new Play(configure: s => { s.RemoteSettings["PROGRESSION_TIME_MIN"] = 6; s.RemoteSettings["PROGRESSION_TIME_MAX"] = 6; }))
            {
                Transform runner = Fasade.Instance.playerController.transform;
                play.StartRun();
                // No obstacle stops the runner: only its speed is measured
                typeof(PlayerController).GetField("_isInvisible", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(Fasade.Instance.playerController, true);
                // The early window covers 0.5 to 1.5 seconds into the run; the later one, after
                // another five seconds, covers 6.5 to 7.5.
                play.Run("wait 0.5");
                float z = runner.position.z;
                play.Run("wait 1");
                float early = runner.position.z - z;
                play.Run("wait 5");
                z = runner.position.z;
                play.Run("wait 1");
                // The later distance per second must beat 1.5 times the early one, e.g. an early
                // 10 units needs more than 15 later.
                Assert.True(runner.position.z - z > 1.5f * early);
            }
        }

        [Fact]
        public void ReviveByVideo_IsOfferedWhileUnderTheRemoteMaximum()
        {
            // With the remote maximum set to one video revive, the ad button is offered at the
            // first death and hidden at the second.
            using (var play = new Play(configure: s => s.RemoteSettings["MAX_VDO_REVIVES"] = 1))
            {
                play.StartRun();
                Assert.True(play.Until(Play.Dead, 60));
                play.Run("wait 0.5");
                Assert.True(Play.Find<RevivePopup>().adsReviveBtn.activeSelf);
                play.Run("click RevivePopup.OnButtonWatchAdToRevive", "wait 1");
                Assert.False(Play.Dead());
                // A video revive leaves the starting 10 tokens untouched.
                Assert.Equal(10, GameData.Instance.currencies.Tokens);
                Assert.True(play.Until(Play.Dead, 120));
                play.Run("wait 0.5");
                Assert.False(Play.Find<RevivePopup>().adsReviveBtn.activeSelf);
            }
        }
    }
}

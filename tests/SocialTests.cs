/*
 * Checks the social features: the global leaderboard after two runs, the weekly tournament tab and
 * its timer, Facebook connect with its one-time bonus, and a failed login. Run plays one run to
 * death, reads the score from the in-game label and goes through the result screen back to the
 * main menu. The leaderboard test repeats that flow by hand for its second run so it can add a
 * swipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Object = UnityEngine.Object;

namespace BuddyDash.Tests
{
    public class SocialTests
    {
        private static long Run(Play play)
        {
            play.StartRun();
            Assert.True(play.Until(Play.Dead, 120));
            long score = play.Number("InGame/scoreLabel");
            // The result screen is given seven seconds before Continue is clicked.
            play.Run("wait 0.5", "key Escape", "wait 7", "click UI_Panel_Result.OnButtonContinue", "wait 1");
            return score;
        }

        [Fact]
        public void AfterTwoRuns_TheGlobalLeaderboardListsThePlayersBest_InItsRank()
        {
            using (var play = new Play())
            {
                long first = Run(play);
                play.StartRun();
                // The left swipe makes the second run play out differently from the first.
                play.Run("wait 1.2", "swipe left");
                Assert.True(play.Until(Play.Dead, 120));
                long second = play.Number("InGame/scoreLabel");
                play.Run("wait 0.5", "key Escape", "wait 7", "click UI_Panel_Result.OnButtonContinue", "wait 1");
                // The two scores must differ, so the best one shown is a real maximum.
                Assert.NotEqual(first, second);

                play.Run("click UI_Panel_MainMenu.OnBtnLeaderboard", "wait 2");
                // Only entries under the GlobalLeaderboard object are kept.
                var entries = Object.FindObjectsOfType<UiLeaderboardEntry>().Where(e => e.transform.parent.name == "GlobalLeaderboard").ToList();
                var mine = entries.Single(e => e.nameLabel.text == "Tester");
                Assert.Equal(Math.Max(first, second).ToString(), mine.scoreLabel.text);
                // The player's rank is one more than the number of higher scores, e.g. two higher
                // entries give rank 3.
                Assert.Equal(entries.Count(e => int.Parse(e.scoreLabel.text) > Math.Max(first, second)) + 1, int.Parse(mine.rankLabel.text));
                // The player's own row uses the third background colour.
                Assert.Equal(mine.bckColors[2], mine.bck.color);
                Assert.Contains(entries, e => e.avatar.texture == GameData.Instance.defaultProfileAvatar);
            }
        }

        [Fact]
        public void TheTournamentTab_ShowsThisWeeksLeaderboard_AndATimerCountingDown()
        {
            using (var play = new Play())
            {
                var times = new List<TimeSpan>();
                // Each timer tick is collected, so the countdown can be checked.
                TournamentController.Instance.onTournamentTimerUpdated += times.Add;
                play.Run("click UI_Panel_MainMenu.OnButtonContest", "wait 2.5");
                // The expected week is the ISO week number of today's UTC date.
                int week = System.Globalization.ISOWeek.GetWeekOfYear(DateTime.UtcNow);
                Assert.Equal(string.Format(Language.Get("__WEEK_"), week), play.Text("currentWeekLabel"));
                Assert.Contains("Entry0/nameLabel", play.Screen());
                Assert.NotNull(play.Text("tournamentTimer"));
                // The last two ticks must be exactly one second apart and falling.
                Assert.True(times.Count >= 2 && times[times.Count - 1] == times[times.Count - 2] - TimeSpan.FromSeconds(1));

                // Last week's results: its winners, and confetti for the first
                play.Run("click SubPanelTournament.OnBtnCheckResults", "wait 1.5");
                Assert.NotNull(play.Text("Winner0/playerName"));
                // Checking last week's results shows the first winner and plays the confetti
                // effect.
                Assert.True(Fasade.Instance.fxController.uiKomfetti.isPlaying);
            }
        }

        [Fact]
        public void ConnectingWithFacebook_AddsTheLoginBonusOnce_AndHidesTheLoginButtons()
        {
            using (var play = new Play())
            {
                play.Run("click UI_Panel_MainMenu.OnButtonShop", "wait 1");
                Assert.True(Object.FindObjectOfType<UI_Panel_Shop>().free_FacebookLogin.activeSelf);
                // Connecting through the shop sets the player social and adds the login bonus
                // above 1000 coins.
                play.Run("click UI_Panel_Shop.OnButton_LoginToFacebook", "wait 0.5", "click FacebookConnectPopup.OnButtonConnect", "wait 1");
                Assert.True(GameData.Instance.isSocial);
                int coins = GameData.Instance.currencies.Coins;
                Assert.True(coins > 1000);
                Assert.Equal(Language.Get("__CONNECTED_TOOLTIP"), play.Text("Tooltip(Clone)/label"));

                play.Run("click UI_Panel_MainMenu.OnButtonSettings", "wait 1");
                // Once connected, the settings login button is hidden, and logging in from
                // settings again must not add a second bonus.
                Assert.False(Object.FindObjectOfType<UI_Panel_Settings>().socialLoginBtn.activeSelf);
                play.Run("click UI_Panel_Settings.FacebookLogIn", "wait 1");
                Assert.Equal(coins, GameData.Instance.currencies.Coins);
                play.Run("click UI_Panel_MainMenu.OnButtonShop", "wait 1");
                // The shop's free Facebook login entry is hidden too.
                Assert.False(Object.FindObjectOfType<UI_Panel_Shop>().free_FacebookLogin.activeSelf);
            }
        }

        [Fact]
        public void ACancelledFacebookLogin_ShowsTheErrorTooltip()
        {
            using (var play = new Play(configure: s => s.FacebookId = ""))
            {
                play.Run("click UI_Panel_MainMenu.OnBtnLeaderboard", "wait 1", "click UI_Panel_Leaderboards.OnButtonJoinCompetition", "wait 1");
                // The failed login from the leaderboard shows the error tooltip and leaves the
                // player not social.
                Assert.Equal(Language.Get("__ERROR_TOOLTIP"), play.Text("Tooltip(Clone)/label"));
                Assert.False(GameData.Instance.isSocial);
            }
        }
    }
}

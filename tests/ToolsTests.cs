/*
 * Covers developer and platform hooks: the balancer's simulated runs, the app going to the
 * background, swipe-detector events, and the screenshot and debug camera keys. Where the checked
 * state is private, the tests read fields by reflection. They also check the Play log for the
 * lines the game writes about notifications, screenshots and simulation averages.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace BuddyDash.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void TheBalancer_SimulatesItsRuns_AndLogsTheirAverages()
        {
            using (var play = new Play())
            {
                int coins = GameData.Instance.currencies.Coins;
                play.Run("click Balancer.StartSimulation");
                // No revive popup, mystery box or result screen over the simulated runs
                Assert.False(play.Until(() => Play.Dead() || Play.Find<MysteryBoxPopup>() != null || play.Screen().StartsWith("panel: ResultScreen"), 40));
                var results = (System.Collections.Generic.List<BalancerResult>)typeof(Balancer)
                    .GetField("_simulationResults", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Find<Balancer>());
                // The second simulated distance must lie within 20 percent of the first, e.g. 1000
                // allows 800 to 1200.
                Assert.InRange(results[1].distance, results[0].distance * 0.8, results[0].distance * 1.2);
                // Simulated runs must not add coins to the balance.
                Assert.Equal(coins, GameData.Instance.currencies.Coins);
                string averages = play.Log.Single(l => l.Contains("Avg Score: "));
                // The score average is the text between "Avg Score: " and the next "Avg" on the
                // single averages line, and it must be positive.
                Assert.True(float.Parse(averages.Split("Avg Score: ")[1].Split("Avg")[0]) > 0);
                Assert.Contains(play.Log, l => l.Contains("Lolipops: "));
            }
        }

        [Fact]
        public void TheApplicationSentToTheBackground_PausesTheRun_AndSetsTheBonusNotificationUntilItIsBack()
        {
            using (var play = new Play())
            {
                // The daily bonus popup is opened and closed before the run starts.
                play.Run("click UI_Panel_MainMenu.OnButtonBonus", "wait 1", "click DailyBonusPopup.OnButtonClose", "wait 1");
                play.StartRun();
                play.Run("wait 1.5", "app pause", "wait 0.5");
                Assert.StartsWith("panel: PauseGame", play.Screen());
                // Going to the background pauses the run and sets a notification, logged with a
                // time beginning 24:0.
                Assert.Contains(play.Log, l => l.StartsWith("[notification] set in 24:0"));
                var minimalize = Play.Find<MinimalizeTrigger>();
                FieldInfo paused = typeof(MinimalizeTrigger).GetField("_isPaused", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True((bool)paused.GetValue(minimalize));
                // Coming back cancels all notifications, which must be the last notification line,
                // and clears the private paused flag.
                play.Run("app resume");
                Assert.Equal("[notification] cancelled all", play.Log.Last(l => l.StartsWith("[notification]")));
                Assert.False((bool)paused.GetValue(minimalize));
            }
        }

        [Fact]
        public void LeftAndRightSwipes_RaiseTheSwipeDetectorsEvents()
        {
            using (var play = new Play())
            {
                int left = 0, right = 0;
                SwipeDetector.Instance.onSwipeLeft += () => left++;
                SwipeDetector.Instance.onSwipeRight += () => right++;
                // The up swipe must raise neither event, so the counts stay at one left and two
                // right.
                play.Run("swipe left", "swipe right", "swipe right", "swipe up");
                Assert.Equal(1, left);
                Assert.Equal(2, right);
            }
        }

        [Fact]
        public void TheScreenshotKey_SavesAFileName_AndTheDebugKeysShakeTheCamera()
        {
            using (var play = new Play())
            {
                play.Run("key F12");
                // F12 must log a screenshot file name that begins with two underscores and ends in
                // .png.
                Assert.Contains(play.Log, l => l.StartsWith("[screenshot] __") && l.EndsWith(".png"));
                Transform camera = Camera.main.transform;
                Vector3 rest = camera.localPosition;
                play.Run("key 1");
                Assert.NotEqual(rest, camera.localPosition);
                // Key 1 moves the camera from its rest position; key 2, pressed ten seconds later,
                // must also leave it away from rest.
                play.Run("wait 10", "key 2");
                Assert.NotEqual(rest, camera.localPosition);
            }
        }
    }
}

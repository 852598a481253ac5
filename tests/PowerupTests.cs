/*
 * Checks each powerup's effect and duration during runs, plus the boosts and the shield used from
 * the run's buttons. Running gives a player whose record has 0 coins, with POWERUP_TIME_TO_GET_MIN
 * at 100, starts a run and waits 1.2 seconds; most tests then activate powerups themselves through
 * the PowerupManager. Checks read in-game labels through Play.Text, the names of the icons under
 * the in-game panel's icon container, and objects found by name such as the Magnet collider and
 * the Pivot transform.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BuddyDash.Tests
{
    public class PowerupTests
    {
        private static PowerupManager Powerups { get { return Fasade.Instance.powerupManager; } }

        private static string[] Icons()
        {
            // Names of the direct children of the icon container; a powerup's icon appears as its
            // type name followed by "Icon(Clone)".
            return Fasade.Instance.uiManager.GetPanel<UI_Panel_InGame>(UIGamePlayPanel.InGame).powerupIconContainer.Cast<Transform>().Select(t => t.name).ToArray();
        }

        private static Play Running()
        {
            var play = new Play(configure: s => s.RemoteSettings["POWERUP_TIME_TO_GET_MIN"] = 100);
            // Record writes the stored player and reloads the game, so it has to come before the
            // run is started.
            play.Record(r => r["coins"] = 0);
            play.StartRun();
            play.Run("wait 1.2");
            return play;
        }

        [Fact]
        public void APowerupPlacedByABlock_IsPickedUp_ShowsItsIcon_AndEndsAfterTheLevelsDuration()
        {
            // Unlike Running, the time-to-get settings are 0 and 1 here, and the test waits for a
            // powerup picked up from a block instead of activating one.
            using (var play = new Play(configure: s => { s.RemoteSettings["POWERUP_TIME_TO_GET_MIN"] = 0; s.RemoteSettings["POWERUP_TIME_TO_GET_MAX"] = 1; }))
            {
                play.StartRun();
                PowerupType type = PowerupType.StartBoost;
                // StartBoost doubles as "none yet": First returns the first of the other four that
                // is active, else StartBoost, and the lambda stores the result in type, so the
                // wait ends once any of the four is active.
                Assert.True(play.Until(() => (type = new[] { PowerupType.DoubleScore, PowerupType.Magnet, PowerupType.Jet, PowerupType.SpeedBoost, PowerupType.StartBoost }
                    .First(t => t == PowerupType.StartBoost || Powerups.isPowerupActivated(t))) != PowerupType.StartBoost, 10));
                Assert.Contains(type + "Icon(Clone)", Icons());
                // Still active 5.4 seconds after it was found and ended with its icon gone 1.5
                // seconds later, so the duration is expected to lie between 5.4 and 6.9 seconds
                // from that moment.
                play.Run("wait 5.4");
                Assert.True(Powerups.isPowerupActivated(type));
                play.Run("wait 1.5");
                Assert.False(Powerups.isPowerupActivated(type));
                Assert.DoesNotContain(type + "Icon(Clone)", Icons());
            }
        }

        [Fact]
        public void DoubleScore_DoublesTheScoreMultiplier_ForItsTime()
        {
            using (var play = Running())
            {
                Powerups.ActivatePowerup(PowerupType.DoubleScore);
                play.Run("wait 1");
                // The label shows x2 a second in and is back to x1 six seconds after activation.
                Assert.Equal("x2", play.Text("scoreMultpilerLabel"));
                play.Run("wait 5");
                Assert.Equal("x1", play.Text("scoreMultpilerLabel"));
            }
        }

        [Fact]
        public void Magnet_PullsCoinsFromTheOtherLanes_AndCountsThemDouble()
        {
            using (var play = Running())
            {
                Powerups.ActivatePowerup(PowerupType.Magnet);
                var magnet = GameObject.Find("Magnet").GetComponent<CapsuleCollider>();
                // The magnet collider's radius is 9 while active and back to 1.3 once the powerup
                // has ended.
                Assert.Equal(9f, magnet.radius);
                Fasade.Instance.sesionStats.AddCoins(1);
                play.Run("wait 0.1");
                // One coin counted while the magnet is on shows as 2 in the run's coin label.
                Assert.Equal(2, play.Number("InGame/coinsLabel"));
                play.Run("wait 6");
                Assert.Equal(1.3f, magnet.radius);
            }
        }

        [Fact]
        public void Jet_LiftsTheRunner_DestroysObstacles_AndLandsWhenItEnds()
        {
            using (var play = Running())
            {
                var wall = Play.PlaceObstacle("Wall", 0, 20);
                Powerups.ActivatePowerup(PowerupType.Jet);
                // The wall 20 units ahead is deactivated by the activation itself, before any
                // frame runs.
                Assert.False(wall.gameObject.activeSelf);
                play.Run("wait 1");
                // One second in, the Pivot is at height 16; after the jet ends it is back at 0 and
                // the runner has not died.
                Assert.Equal(16f, GameObject.Find("Pivot").transform.position.y);
                play.Run("wait 6");
                Assert.Equal(0f, GameObject.Find("Pivot").transform.position.y);
                Assert.False(Powerups.isPowerupActivated(PowerupType.Jet));
                Assert.False(Play.Dead());
            }
        }

        [Fact]
        public void SpeedBoost_RunsFast_ThroughObstacles()
        {
            using (var play = Running())
            {
                Powerups.ActivatePowerup(PowerupType.SpeedBoost);
                float z = Fasade.Instance.playerController.transform.position.z;
                play.Run("wait 1");
                Assert.True(Fasade.Instance.playerController.transform.position.z - z > 40);
                var wall = Play.PlaceObstacle("Wall", 0, 10);
                play.Run("wait 0.5");
                Assert.False(Play.Dead());
                // The runner is expected to cover over 40 units in the first second, and a wall 10
                // ahead is then passed without a death and left deactivated.
                Assert.False(wall.gameObject.activeSelf);
            }
        }

        [Fact]
        public void Powerups_WaitWhileTheRunnerIsDead_AndAreClearedInTheMenu()
        {
            using (var play = Running())
            {
                Powerups.ActivatePowerup(PowerupType.DoubleScore);
                Play.PlaceObstacle("Wall", 0, 5);
                Assert.True(play.Until(Play.Dead, 5));
                // Three seconds pass on the revive popup and DoubleScore is still active, so its
                // time does not run while dead; after the revive it ends within 6 seconds.
                play.Run("wait 3");
                Assert.True(Powerups.isPowerupActivated(PowerupType.DoubleScore));
                play.Run("click RevivePopup.OnBtnRevive", "wait 6");
                Assert.False(Powerups.isPowerupActivated(PowerupType.DoubleScore));

                Powerups.ActivatePowerup(PowerupType.Magnet);
                // Going back to the menu clears a running Magnet and every icon.
                Fasade.Instance.gamePlayManager.LoadMainScreen();
                play.Run("wait 0.5");
                Assert.False(Powerups.isPowerupActivated(PowerupType.Magnet));
                Assert.Empty(Icons());
            }
        }

        [Fact]
        public void BoostsOfTheInventory_AreUsedFromThePreRunButtons_AndConsumed()
        {
            using (var play = new Play())
            {
                play.Record(r =>
                {
                    // The record's inventory is keyed by the boost ids: 2 start boosts and 1 score
                    // boost.
                    r["inventory"][ConstData.START_BOOST_ID] = 2;
                    r["inventory"][ConstData.SCORE_BOOST_ID] = 1;
                });
                play.StartRun();
                play.Run("wait 0.5");
                Assert.Equal("2", play.Text("startBoostLabel"));
                play.Run("click PreLevelBoostManager.OnButtonAvtivateStartBoost", "wait 0.5");
                Assert.True(Powerups.isPowerupActivated(PowerupType.StartBoost));
                // Once the boost is used, its label's line is no longer in the screen listing, so
                // Text gives null.
                Assert.Null(play.Text("startBoostLabel"));
                play.Run("click PreLevelBoostManager.OnButtonAvtivateScoreBoost", "wait 0.5");
                // The used score boost shows as x4, and the single one owned is gone from the
                // inventory.
                Assert.Equal("x4", play.Text("scoreMultpilerLabel"));
                Assert.Equal(0, GameData.Instance.playerInventory.GetItemAmount(ConstData.SCORE_BOOST_ID));
                Fasade.Instance.gamePlayManager.LoadMainScreen();
                play.Run("wait 1");
                play.StartRun();
                play.Run("wait 0.5");
                Assert.Equal("1", play.Text("startBoostLabel"));
                // The edit is used only as a check that the stored record holds 1 start boost; the
                // record is still written back and the game reloaded, as with every Record call.
                play.Record(r => Assert.Equal(1, (int)r["inventory"][ConstData.START_BOOST_ID]));
            }
        }

        [Fact]
        public void AShield_AbsorbsOneObstacle_ThenCoolsDown_AndNoneLeftShowsATooltip()
        {
            using (var play = new Play())
            {
                play.Record(r => r["inventory"][ConstData.ENERGY_DRINK_ID] = 1);
                play.StartRun();
                play.Run("wait 1.2", "click ShieldController.OnButtonUseShield");
                Assert.True(ShieldController.Instance.isActivated);
                Play.PlaceObstacle("Wall", 0, 5);
                play.Run("wait 1");
                Assert.False(Play.Dead());
                Assert.False(ShieldController.Instance.isActivated);
                // The shield takes the hit from the wall and goes into cooldown instead of the
                // runner dying.
                Assert.True(ShieldController.Instance.isInCooldown);

                play.Run("wait 8");
                // After 8 more seconds the shield text reads 0, and a further click does not
                // activate a shield but shows the __NO_SHIELDS tooltip.
                Assert.Equal("0", play.Text("shieldText"));
                play.Run("click ShieldController.OnButtonUseShield");
                Assert.False(ShieldController.Instance.isActivated);
                Assert.Equal(Language.Get("__NO_SHIELDS"), play.Text("TooltipContainer/Tooltip(Clone)/label"));
            }
        }
    }
}

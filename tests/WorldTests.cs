/*
 * Two play-through tests of the run's environment. One alternates Town and Village blocks ahead of
 * the runner and has a car destroy an obstacle. The other checks that no teleport starts during a
 * start boost, and that a portal met afterwards fades white, clears a wall ahead and leaves the
 * runner alive.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BuddyDash.Tests
{
    public class WorldTests
    {
        [Fact]
        public void TownAndVillage_TakeTurnsAhead_AndACarBlowsUpAnObstacleItHits()
        {
            using (var play = new Play(configure: s => s.RemoteSettings["ENVIRO_SWITCH_TIME"] = 2))
            {
                // Four Jet activations, each followed by a three-second wait, move the runner far
                // enough for several environment switches to happen.
                play.StartRun();
                for (int i = 0; i < 4; i++)
                {
                    Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Jet);
                    play.Run("wait 3");
                }
                // Only blocks placed ahead of the origin (z > 0) are counted.
                var placed = Object.FindObjectsOfType<EnviroBlock>().Where(b => b.transform.position.z > 0).Select(b => b.name).ToList();
                Assert.Contains(placed, n => n.StartsWith("Town"));
                Assert.Contains(placed, n => n.StartsWith("Village"));

                // The first interactive object of the first trigger serves as the car.
                var car = Object.FindObjectsOfType<EnviroTriger>().First().interactiveObjects[0];
                car.Activate();
                var barrier = Play.PlaceObstacle("Barrier", 0, 30);
                // Moving the car onto the barrier causes the hit.
                car.transform.position = barrier.transform.position;
                play.Run("wait 0.1");
                Assert.False(barrier.gameObject.activeSelf);
            }
        }

        [Fact]
        public void APortal_IsNeverMetDuringAStartBoost_ButAfterItTakesTheRunnerThroughAWhiteFade_AndClearsWhatIsAhead()
        {
            using (var play = new Play(configure: s => s.RemoteSettings["POWERUP_TIME_TO_GET_MIN"] = 100))
            {
                play.Record(r => r["inventory"][ConstData.START_BOOST_ID] = 1);
                int teleports = 0;
                System.Action count = () => teleports++;
                // The counter is subscribed only while the boost lasts. It is removed before the
                // portal part, so that teleport is not counted.
                GlobalMessenger.OnTeleportStart += count;
                play.StartRun();
                play.Run("wait 0.5", "click PreLevelBoostManager.OnButtonAvtivateStartBoost");
                play.Until(() => !Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.StartBoost), 10);
                GlobalMessenger.OnTeleportStart -= count;
                Assert.Equal(0, teleports);

                // The environment's portal, met in the run
                var portal = Object.FindObjectsOfType<EnviroTriger>().SelectMany(t => t.interactiveObjects).OfType<CollectableItem>().First();
                portal.Activate();
                // The portal sits 3 units ahead and the wall at 12, so the teleport is reached
                // before the wall.
                portal.transform.position = Fasade.Instance.playerController.transform.position + new Vector3(0, 0, 3);
                var wall = Play.PlaceObstacle("Wall", 0, 12);
                play.Run("wait 0.3");
                Assert.True(GameObject.Find("Fade").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FadeInDelayed"));
                // The fade state is checked at cumulative waits of 0.3 and 1.8 seconds, and the
                // wall at 0.8 seconds.
                play.Run("wait 0.5");
                Assert.False(wall.gameObject.activeSelf);
                play.Run("wait 1");
                Assert.True(GameObject.Find("Fade").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FadeOutWhite"));
                Assert.False(Play.Dead());
            }
        }
    }
}

/*
 * Checks settings and main-menu flows: language, quality, quitting, the rate-us and change-log
 * popups, server failure, forced update, more games, naming, sound and remote settings. Each test
 * builds a Play, sometimes configured with remote settings, a version, a silent backend or an
 * unnamed player. It then clicks panel methods by name through Run and checks screen text, the
 * Play log or game state. Values that must survive are checked again after Restart within the same
 * Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BuddyDash.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Polish_ChangesTheTexts_AndSurvivesARestart()
        {
            using (var play = new Play())
            {
                play.Run("click UI_Panel_MainMenu.OnButtonSettings", "wait 1");
                Assert.Equal("Quality: High", play.Text("qualityLabel"));
                // The language is switched by calling SetLanguage with the argument pl, and the
                // tooltip confirms it in Polish.
                play.Run("click UI_Panel_Settings.SetLanguage pl", "wait 1");
                Assert.Equal("Zmieniono język", play.Text("Tooltip(Clone)/label"));
                play.Restart();
                play.Run("click UI_Panel_MainMenu.OnButtonSettings", "wait 1");
                // The quality label is in Polish after a restart, so the language choice was
                // saved, not only applied.
                Assert.Equal("Jakość: Wysoka", play.Text("qualityLabel"));
            }
        }

        [Fact]
        public void LowQuality_HidesTheEnvironmentRenderers_AndHighShowsThem()
        {
            using (var play = new Play())
            {
                // The renderers are gathered once, before any switch, so each check looks at the
                // same objects; with no EnviroTriger in the scene the list is empty and the
                // Assert.All checks pass without testing anything.
                var renderers = Object.FindObjectsOfType<EnviroTriger>().SelectMany(t => t.qualityProfiledObjecrs).ToList();
                Assert.All(renderers, r => Assert.True(r.enabled));
                play.Run("click UI_Panel_MainMenu.OnButtonSettings", "wait 1", "click UI_Panel_Settings.OnButtonLowQuality");
                Assert.All(renderers, r => Assert.False(r.enabled));
                Assert.Equal("Quality: Low", play.Text("qualityLabel"));
                play.Run("click UI_Panel_Settings.OnButtonHighQuality");
                Assert.All(renderers, r => Assert.True(r.enabled));
            }
        }

        [Fact]
        public void EscapeOnTheMainMenu_OpensTheQuitPopup_CancelClosesIt_QuitEndsTheProgram()
        {
            using (var play = new Play())
            {
                play.Run("key Escape", "wait 0.5");
                Assert.Contains("popups: QuitPopup", play.Screen());
                play.Run("click QuitPopup.OnCancel", "wait 0.5");
                // After Cancel, the popups line of the screen lists nothing before its line break.
                Assert.Contains("popups: \n", play.Screen());
                play.Run("key Escape", "wait 0.5", "click QuitPopup.OnQuit");
                // Once Quit is clicked, the harness refuses further commands (Execute returns
                // false), and the log holds the quit line.
                Assert.False(play.Game.Execute("wait 0.5"));
                Assert.Contains("[app] quit", play.Log);
            }
        }

        [Fact]
        public void TheRateUsPopup_OpensAfterTheRemoteCountOfRuns_AndOnceRatedNeverAgain()
        {
            // The rate-us popup is set to appear after two runs; each loop pass plays one short
            // run and returns to the main screen through LoadMainScreen.
            using (var play = new Play(configure: s => s.RemoteSettings["RATE_US_POPUP_RUN_COUNT"] = 2))
            {
                for (int run = 1; run <= 2; run++)
                {
                    // Before each of the two runs the popup must not be shown yet.
                    Assert.DoesNotContain("RateUsPopup", play.Screen());
                    play.StartRun();
                    play.Run("wait 1");
                    Fasade.Instance.gamePlayManager.LoadMainScreen();
                    play.Run("wait 0.5");
                }
                Assert.Contains("RateUsPopup", play.Screen());
                // Rating opens the store page, which the harness records as a url line in its log.
                play.Run("click RateUsPopup.OnButtonRate", "wait 0.5");
                Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.CallaFen.BuddyDash", play.Log);
                // Two more runs after rating must not bring the popup back.
                for (int run = 1; run <= 2; run++)
                {
                    play.StartRun();
                    play.Run("wait 1");
                    Fasade.Instance.gamePlayManager.LoadMainScreen();
                    play.Run("wait 0.5");
                }
                Assert.DoesNotContain("RateUsPopup", play.Screen());
            }
        }

        [Fact]
        public void WithTheServerNotAnswering_TheStartEndsInTheErrorPopup_WhoseOkReloads()
        {
            // The backend gives no answers and the player is unnamed.
            using (var play = new Play(configure: s => s.BackendAnswers = false, named: false))
            {
                // No error popup may appear by 8 seconds, but one must have appeared by 11.
                play.Run("wait 8");
                Assert.DoesNotContain("ErrorPopup", play.Screen());
                play.Run("wait 3");
                Assert.Contains("popups: ErrorPopup", play.Screen());
                // The backend is made to answer again before OK, so the reload can finish on the
                // main menu with the saved 1000 coins.
                GameSparks.Core.GS.Answering = true;
                play.Run("click ErrorPopup.OnClick", "wait 2");
                Assert.StartsWith("panel: MainMenu", play.Screen());
                Assert.Equal(1000, GameData.Instance.currencies.Coins);
            }
        }

        [Fact]
        public void AnUnsupportedVersion_OpensTheUpdatePopup_ToTheStorePage()
        {
            // Version 0.9 is treated as unsupported, so the update popup is shown at start.
            using (var play = new Play(configure: s => s.Version = "0.9"))
            {
                Assert.Contains("UpdatePopup", play.Screen());
                play.Run("click UpdatePopup.OnButtonUpdate");
                Assert.Contains("[url] " + ConstData.PLAYSTORE_URL, play.Log);
            }
        }

        [Fact]
        public void MoreGames_ListsTheStudiosOtherGames_AndAClickOpensItsPageAndIsReported()
        {
            using (var play = new Play())
            {
                play.Run("click UI_Panel_MainMenu.OnButtonMoreGames", "wait 0.5");
                var games = Object.FindObjectsOfType<UI_MoreGamesButton>();
                // The more-games popup must list exactly two buttons.
                Assert.Equal(2, games.Length);
                // Clicking one button both reports an analytics event for that game and opens its
                // store page.
                play.Run("click UI_MoreGamesButton.OnButtoOpen");
                Assert.Contains("[analytics] CrossPlatformClick platform=Android, product=Overspin", play.Log);
                Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.examplestudio.Overspin", play.Log);
                // Escape closes the popup again.
                play.Run("key Escape", "wait 0.5");
                Assert.DoesNotContain("MoreGamesPopup", play.Screen());
            }
        }

        [Fact]
        public void ANewPlayer_IsAskedForAName_AnEmptyOneShowsATooltip()
        {
            using (var play = new Play(named: false))
            {
                // Confirming before typing anything shows the nickname tooltip instead of closing
                // the popup.
                play.Run("click SetNamePopup.OnClick", "wait 0.5");
                Assert.Equal(Language.Get("__TYPE_YOUR_NICKNAME"), play.Text("Tooltip(Clone)/label"));
                play.Run("type Runner", "click SetNamePopup.OnClick", "wait 0.5");
                Assert.DoesNotContain("SetNamePopup", play.Screen());
                // After a restart the popup stays away, so the name was saved.
                play.Restart();
                Assert.DoesNotContain("SetNamePopup", play.Screen());
            }
        }

        [Fact]
        public void Mute_IsKept_AndPauseLowersTheVolume()
        {
            using (var play = new Play())
            {
                play.StartRun();
                // During pause the listener volume is lowered to 0.3, checked to two decimals.
                play.Run("wait 1.2", "key Escape", "wait 1");
                Assert.Equal(0.3f, AudioListener.volume, 2);
                play.Run("click UI_Panel_Pause.OnButtonGoToMenu", "wait 1");
                // Going to the menu restores full volume.
                Assert.Equal(1f, AudioListener.volume);
                SoundManager.OnOffSounds();
                play.Restart();
                // OnOffSounds mutes; a volume of 0 after Restart shows the mute was saved.
                Assert.Equal(0f, AudioListener.volume);
            }
        }

        [Fact]
        public void RemoteSettings_ReplaceTheDefaults()
        {
            // The remote value for REMOTE_SETTINGS_ID must replace the default on the settings
            // label.
            using (var play = new Play(configure: s => s.RemoteSettings["REMOTE_SETTINGS_ID"] = "AB-07"))
            {
                play.Run("click UI_Panel_MainMenu.OnButtonSettings", "wait 1");
                Assert.Equal("AB-07", play.Text("remoteSettingsIDLabel"));
            }
        }
    
        [Fact]
        public void TheChangeLog_OpensOnceForANewVersion_AfterARun()
        {
            using (var play = new Play())
            {
                for (int run = 0; run < 2; run++)
                {
                    play.StartRun();
                    play.Run("wait 1");
                    Fasade.Instance.gamePlayManager.LoadMainScreen();
                    play.Run("wait 0.5");
                    // The change log shows only after the first run's return to the menu; it is
                    // stepped through and closed, and the second return must not show it again.
                    Assert.Equal(run == 0, play.Screen().Contains("ChangeLogPopup"));
                    if (run == 0) play.Run("click ChangeLogPopup.NextStep", "click ChangeLogPopup.Close", "wait 0.5");
                }
            }
        }
    }
}

/*
 * Runs the host's real entry point in this process, feeding it commands through a redirected
 * Console.In and collecting all it writes from Console.Out. Statics are reset first so a game run
 * earlier in the process does not leak in, and afterwards the console is restored and the fresh
 * data folder deleted.
 */
using System;
using System.IO;
using System.Linq;
using BuddyDash.Host;
using Xunit;

namespace BuddyDash.Tests
{
    public class HostTests
    {
        private static string Play(string commands)
        {
            Tests.Play.ResetStatics();
            string data = Path.Combine(Path.GetTempPath(), "buddydash-tests", Guid.NewGuid().ToString("N"));
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            var output = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(commands));
                Console.SetOut(output);
                // Main is expected to return 0 once it reads quit.
                Assert.Equal(0, Program.Main(new[] { "--data", data }));
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
                Directory.Delete(data, true);
            }
            return output.ToString();
        }

        private static int Score(string screen)
        {
            // The single screen line containing InGame/scoreLabel is split on ": ", so a line such
            // as "InGame/scoreLabel: 42" gives 42.
            return int.Parse(screen.Split('\n').Single(l => l.Contains("InGame/scoreLabel")).Split(": ")[1]);
        }

        [Fact]
        public void PipedCommands_ShowTheMenuAfterTheLogin_ThenARunWithItsScoreRising_AndQuitWithExitCodeZero()
        {
            const string commands = "screen\nclick UI_Panel_MainMenu.OnButtonShop\nwait 1\nscreen\nclick UI_Panel_Shop.OnButtonBack\nwait 1\n"
                + "click UI_Panel_MainMenu.OnButtonPlay\nwait 1\nscreen\nwait 1\nscreen\nquit\n";
            string output = Play(commands);

            // Each screen listing begins with "panel: ", so splitting on it and skipping the text
            // before the first gives one entry per screen command, in order.
            string[] screens = output.Split("panel: ").Skip(1).ToArray();
            Assert.StartsWith("MainMenu", screens[0]);
            Assert.DoesNotContain("coinsLabel", screens[0]);
            Assert.StartsWith("Shop", screens[1]);
            Assert.Contains("TopBar/coinContainer/coinsLabel: 1000", screens[1]);
            Assert.Contains("TopBar/tokenContainer/tokensLabel: 10", screens[1]);
            Assert.StartsWith("InGame", screens[2]);
            Assert.True(Score(screens[3]) > Score(screens[2]) && Score(screens[2]) > 0);
            Assert.DoesNotContain("[exception]", output);
            // A second run of the same commands on a new data folder must give exactly the same
            // screens, scores included.
            Assert.Equal(screens, Play(commands).Split("panel: ").Skip(1).ToArray());
        }

        [Fact]
        public void CommandsWithAMissingOrWrongArgument_AreAnsweredWithTheirForm_AndThePlayGoesOn()
        {
            string[] output = Play("key\nkey Nope\nwait\nwait abc\nclick MissionManager.SkipMission abc\nscreen\nquit\n").Split('\n').Select(l => l.Trim()).ToArray();
            // A missing and an unknown key name both answer the form "key KeyCode", and both bad
            // waits answer "wait seconds", so each form appears twice.
            Assert.Equal(2, output.Count(l => l == "key KeyCode"));
            Assert.Equal(2, output.Count(l => l == "wait seconds"));
            Assert.Contains("not a Int32: abc", output);
            Assert.Contains("panel: MainMenu", output);
        }
    }
}

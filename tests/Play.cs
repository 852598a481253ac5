// Test helper: one game started through the host's scene building, in a data folder of its own, driven by typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BuddyDash.Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BuddyDash.Tests
{
    /// <summary>
    /// Only one Play lives at a time. The game keeps its state in statics and in Engine, which is
    /// why test parallelization is off for the assembly.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public Game Game { get; private set; }
        private readonly Settings _settings;
        public readonly List<string> Log = new List<string>();
        public readonly string Data = Path.Combine(Path.GetTempPath(), "buddydash-tests", Guid.NewGuid().ToString("N"));

        // A new player; by default past the tutorial (kept in PlayerPrefs, as the game keeps it) and named.
        public Play(bool tutorialDone = true, Action<Settings> configure = null, bool named = true)
        {
            // configure runs before the game starts, so the remote settings it sets are in place
            // when the game reads them.
            _settings = new Settings { DataFolder = Data };
            configure?.Invoke(_settings);
            Application.persistentDataPath = Data;
            // This is written before the start, because the game decides about the tutorial as it
            // starts.
            if (tutorialDone) PlayerPrefs.SetInt("IS_IN_TUTORIAL_2", 0);
            Restart();
            if (named) Run("type Tester", "click SetNamePopup.OnClick", "wait 0.5");
        }

        // The program started again on the same data.
        public void Restart()
        {
            ResetStatics();
            Game = new Game(_settings);
            // Dispose looks through this log for exceptions.
            Game.Output += Log.Add;
            Game.Start();
        }

        // The game's statics that a new process would start without.
        internal static void ResetStatics()
        {
            // Both Public and NonPublic are searched. A renamed field makes GetField return null,
            // and the line then throws.
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            ((System.Collections.IList)typeof(Powerup).GetField("_spawnedPowerups", flags).GetValue(null)).Clear();
            typeof(IapManager).GetField("m_StoreController", flags).SetValue(null, null);
            typeof(IapManager).GetField("m_StoreExtensionProvider", flags).SetValue(null, null);
            Coin._currentLerpSpeed = 10f;
            foreach (string finger in new[] { "OnFingerDown", "OnFingerSet", "OnFingerUp", "OnFingerSwipe" })
                typeof(Lean.Touch.LeanTouch).GetField(finger, flags).SetValue(null, null);
        }

        public void Run(params string[] commands)
        {
            foreach (string c in commands) Assert.True(Game.Execute(c), "the game quit at: " + c);
        }

        // Frames until the condition holds; false when it never did within the time.
        public bool Until(Func<bool> condition, float seconds)
        {
            // The condition is checked before every frame and once more after the last. A
            // condition that already holds costs no frame.
            for (float t = 0; t < seconds; t += Engine.FrameTime)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }

        public void StartRun()
        {
            Run("click UI_Panel_MainMenu.OnButtonPlay");
        }

        public static bool Dead()
        {
            return Object.FindObjectOfType<RevivePopup>() != null;
        }

        // An obstacle of the blocks not in use, put in a lane ahead of the runner (-1 left, 0 middle, 1 right).
        public static Obstacle PlaceObstacle(string name, int lane, float ahead)
        {
            // First throws when no wall of that name is free.
            var obstacle = Fasade.Instance.interactiveManager.blocks.SelectMany(b => b.interactiveObjects).OfType<Obstacle>()
                .First(o => o.name == name && !o.gameObject.activeSelf);
            obstacle.Activate();
            // lane * 2.5 gives x positions of -2.5, 0 and 2.5, the same lanes the swipes reach.
            obstacle.transform.position = new Vector3(lane * 2.5f, 0, Fasade.Instance.playerController.transform.position.z + ahead);
            return obstacle;
        }

        // An item of the blocks not in use, activated (it shows only when the game lets it) in a lane ahead of the runner.
        public static CollectableItem PlaceItem(CollectableItemType type, int lane, float ahead)
        {
            // Items are taken only from blocks with nothing active, so a block in use is never
            // moved. Inactive children are included.
            var item = Fasade.Instance.interactiveManager.blocks.Where(b => b.interactiveObjects.All(o => !o.gameObject.activeSelf))
                .SelectMany(b => b.GetComponentsInChildren<CollectableItem>(true)).First(i => i.itemType == type && !i.gameObject.activeSelf);
            item.Activate();
            item.transform.position = new Vector3(lane * 2.5f, 0, Fasade.Instance.playerController.transform.position.z + ahead);
            return item;
        }

        public static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        // Edits this player's record on the backend stand-in, then logs in again as a reload of the game does.
        public void Record(Action<JsonObject> edit)
        {
            // This needs a logged-in player, because the file is named by gsUserID.
            string path = Path.Combine(Data, "gamesparks", GameData.gsUserID + ".json");
            var record = (JsonObject)JsonNode.Parse(File.ReadAllText(path));
            edit(record);
            File.WriteAllText(path, record.ToJsonString());
            // The edit is seen only after the reload reads the record again. The wait gives the
            // login time.
            Fasade.Instance.gamePlayManager.ReloadGame();
            Run("wait 2");
        }

        public string Screen()
        {
            return Game.Screen();
        }

        // The value of a visible text, by the end of its path in the screen listing.
        public string Text(string path)
        {
            // The first line whose label ends with the path wins. A hidden text gives null, which
            // tests use to assert it is gone.
            string line = Screen().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Split(": ")[0].EndsWith(path));
            return line?.Substring(line.IndexOf(": ") + 2);
        }

        public int Number(string path)
        {
            return int.Parse(Text(path));
        }

        // A game that threw fails its test.
        public void Dispose()
        {
            // The log is read before Engine.Reset. The assertion comes last, so the cleanup runs
            // even when the game threw.
            string exception = Log.FirstOrDefault(l => l.StartsWith("[exception]"));
            Engine.Reset();
            // A folder that cannot be deleted does not fail the test.
            try { Directory.Delete(Data, true); } catch (IOException) { }
            Assert.Null(exception);
        }
    }
}

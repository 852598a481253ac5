/*
 * Drives two ad flows end to end through Play. The first test watches the main menu's rewarded
 * video for gems, then the cooldown, set by a remote setting, that brings the box button back. The
 * second serves a cross-promotion config and its videos from a local HttpListener on a background
 * thread, so the game's downloads go over real HTTP through the UnityWebRequest stub. It then
 * checks which videos are cached, which one plays, what a click opens and logs, and that a restart
 * on the same data drops cached files the config no longer lists. The nested usings dispose the
 * Play before its server, and the folder is deleted after both.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using CallaFen;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

namespace BuddyDash.Tests
{
    public class AdsTests
    {
        [Fact]
        public void TheMenusDiamondVideo_GivesTheGemBonusOnce_AndTheBoxComesBackAfterTheCooldown()
        {
            using (var play = new Play(configure: s => s.RemoteSettings["REWARDED_VIDEO_COOLDOWN"] = 5))
            {
                var menu = Object.FindObjectOfType<UI_Panel_MainMenu>();
                Assert.True(menu.btnDiamond.activeSelf);
                play.Run("click UI_Panel_MainMenu.OnButtonShowRewardedVideo", "wait 0.5", "click SimplePopup.OnButtonPositive", "wait 1");
                Assert.Contains("[ads] video shown: rewardedVideo", play.Log);
                // A new player has 10 tokens (the shop's top bar in HostTests reads 10), so 13
                // means the video gave 3.
                Assert.Equal(13, GameData.Instance.currencies.Tokens);
                Assert.False(menu.btnDiamond.activeSelf || menu.btnBox.activeSelf);
                // REWARDED_VIDEO_COOLDOWN is 5 here, so after 5 seconds the box button is expected
                // back while the diamond stays hidden.
                play.Run("wait 5");
                Assert.True(menu.btnBox.activeSelf);
                Assert.False(menu.btnDiamond.activeSelf);
            }
        }

        // A web server on this machine serving the folder's files.
        private sealed class Server : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly string Url;

            public Server(string folder)
            {
                // Each server picks a port at random from 20000 to 59999, and the prefix ends in a
                // slash, as HttpListener requires of its prefixes.
                int port = new System.Random().Next(20000, 60000);
                Url = "http://127.0.0.1:" + port + "/promoAds/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                new Thread(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            HttpListenerContext context = _listener.GetContext();
                            // The path after /promoAds/ is read relative to the folder: a request
                            // for /promoAds/videoAds/a.mp4 reads folder/videoAds/a.mp4.
                            string file = Path.Combine(folder, context.Request.Url.AbsolutePath.Substring("/promoAds/".Length));
                            // A missing file answers 404 with an empty body; the stub's error text
                            // for it then begins with HTTP/1.1 404, which the test later finds in
                            // the log exactly once.
                            context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                            if (File.Exists(file)) context.Response.OutputStream.Write(File.ReadAllBytes(file));
                            context.Response.Close();
                        }
                        catch (HttpListenerException) { }
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { _listener.Stop(); }
        }

        private static string Ad(string id, int priority, string video)
        {
            // Builds one config entry with empty iOS ids; the android_id is the store id that a
            // click on the ad is expected to open on Google Play.
            return "{\"id\":\"" + id + "\",\"android_id\":\"com.examplestudio." + id + "\",\"ios_id\":\"\",\"ios_id_store\":\"\",\"video_name\":\"" + video + "\",\"priority\":" + priority + "}";
        }

        [Fact]
        public void CrossPromotionAds_AreDownloaded_TheFirstPlays_AndAClickOpensItsStoreAndShowsTheNext()
        {
            string folder = Path.Combine(Path.GetTempPath(), "buddydash-ads-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "videoAds"));
            foreach (string video in new[] { "a.mp4", "b.mp4", "c.mp4", "own.mp4" }) File.WriteAllText(Path.Combine(folder, "videoAds", video), "video " + video);
            // Ordered by priority, the game's own entry (10) comes first, then ZombieRush (9),
            // Overspin (5), Gone (4), Sneaky (3) and Tower (1); Sneaky's video path climbs out of
            // videoAds and Gone's video is not on the server.
            File.WriteAllText(Path.Combine(folder, "config.json"), "{\"appCanCacheVideosLimit\":4,\"settings\":[" + string.Join(",", Ad("Overspin", 5, "a.mp4"),
                Ad("ZombieRush", 9, "b.mp4"), Ad("Tower", 1, "c.mp4"), Ad("Sneaky", 3, "../escape.mp4"), Ad("Gone", 4, "gone.mp4"), Ad("BuddyDash", 10, "own.mp4")) + "]}");
            using (var server = new Server(folder))
            using (var play = new Play(configure: s => s.AdsUrl = server.Url))
            {
                string cached = Path.Combine(play.Data, "videoAds");
                Assert.Equal(new[] { "a.mp4", "b.mp4" }, Directory.GetFiles(cached).Select(Path.GetFileName).OrderBy(n => n));
                // Seen from the cache folder, ../escape.mp4 resolves to the data folder itself, so
                // this checks the path was not followed out of videoAds.
                Assert.False(File.Exists(Path.Combine(play.Data, "escape.mp4")));

                var player = Object.FindObjectOfType<VideoAdPlayer>();
                // The ZombieRush video, b.mp4, is expected to be the one playing, at full opacity,
                // before any click.
                Assert.Equal(Path.Combine(cached, "b.mp4"), player.GetComponent<VideoPlayer>().url);
                Assert.True(player.GetComponent<VideoPlayer>().isPlaying);
                Assert.Equal(1f, player.GetComponent<CanvasGroup>().alpha);

                play.Run("click VideoAdPlayer.OnAdClick", "wait 0.5");
                Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.examplestudio.ZombieRush", play.Log);
                // After the click the next ad by priority, Overspin with a.mp4, takes its place.
                Assert.Equal(Path.Combine(cached, "a.mp4"), player.GetComponent<VideoPlayer>().url);
                Assert.Contains("Overspin", PlayerPrefs.GetString("SandboxVideoAds_Data"));

                // The next ads have no video (gone.mp4 is not on the server): the next cached one plays
                play.Run("click VideoAdPlayer.OnAdClick", "wait 0.5");
                Assert.Equal(Path.Combine(cached, "b.mp4"), player.GetComponent<VideoPlayer>().url);
                Assert.Equal(1f, player.GetComponent<CanvasGroup>().alpha);
                // and its failed download is not asked for again at once
                Assert.Single(play.Log, l => l.StartsWith("[error] HTTP/1.1 404"));

                File.WriteAllText(Path.Combine(cached, "old.mp4"), "no longer listed");
                play.Restart();
                // The restart keeps the data folder, so only the game's own cleanup can have
                // removed the unlisted file.
                Assert.False(File.Exists(Path.Combine(cached, "old.mp4")));
            }
            Directory.Delete(folder, true);
        }
    }
}

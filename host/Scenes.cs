// The two scenes of the game as the Unity scenes and prefabs would hold them: scene 0 (preload and the objects kept
// across scenes) and scene 1 (the game). Art is blank placeholders; Kit.Fill gives every unassigned engine field one.
using System;
using System.Collections.Generic;
using System.Linq;
using CallaFen;
using Lean.Touch;
using MUI;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static BuddyDash.Host.Kit;

namespace BuddyDash.Host
{
    /// <summary>
    /// Builds the two scenes on demand. Register stores the settings and hands the engine one
    /// callback per scene index. When the engine loads a scene, Build clears the shared Built list,
    /// runs the scene method, then passes every object recorded through Root, Asset or Kept to
    /// Fill. Objects made with Go or Make under a parent are not recorded themselves. The helpers
    /// further down record into Built, so they belong to whichever Build is running.
    /// </summary>
    internal static class Scenes
    {
        /// <summary>
        /// Lane spacing in world units: lanes -1, 0 and 1 sit at x = -2.5, 0 and 2.5. 3 * Lane + 2
        /// = 9.5 is the width of every trigger that must cover all three lanes.
        /// </summary>
        const float Lane = 2.5f;
        /// <summary>
        /// Set by Register and read only when a builder runs later, as the ads URL is in Preload.
        /// </summary>
        static Settings _settings;
        /// <summary>
        /// Scratch list for one Build. It is cleared at the start, so objects from an earlier scene
        /// build are not filled again.
        /// </summary>
        static readonly List<GameObject> Built = new List<GameObject>();

        /// <summary>
        /// The builders are stored as callbacks, not run here; nothing is created until the engine
        /// loads scene 0 or 1.
        /// </summary>
        public static void Register(Settings settings)
        {
            _settings = settings;
            Engine.RegisterScene(0, () => Build(Preload));
            Engine.RegisterScene(1, () => Build(Game));
        }

        /// <summary>
        /// Fill runs only after the whole scene method, so every reference wired explicitly is in
        /// place before unassigned fields are looked at.
        /// </summary>
        static void Build(Action scene)
        {
            Built.Clear();
            scene();
            foreach (GameObject go in Built) Fill(go);
        }

        /// <summary>
        /// A parentless scene object, recorded for Fill; pass active false to create it inactive.
        /// </summary>
        static GameObject Root(string name, bool active = true)
        {
            var go = Go(name, null, active);
            Built.Add(go);
            return go;
        }

        /// <summary>
        /// Recorded like Root, so prefabs made with Prefab are filled too.
        /// </summary>
        static GameObject Asset(string name)
        {
            var go = Prefab(name);
            Built.Add(go);
            return go;
        }

        /// <summary>
        /// Root plus PermanentObject. In scene 0, only Preload, FBProxy and VideoAdManager are made
        /// with Root instead.
        /// </summary>
        static GameObject Kept(string name)
        {
            var go = Root(name);
            go.Add<PermanentObject>();
            return go;
        }

        // ---- scene 0 ------------------------------------------------------------------------------------------------
        static void Preload()
        {
            Root("Preload").Add<PreloadController>();
            Kept("GameData").Add<GameData>(g =>
            {
                // Nine icon entries, each with a blank Sprite named after its id. Flags get
                // sprites named "flag" plus the code, for example "flagPL".
                g.icons = new[] { "_COIN", "_TOKEN", "_ENERGY_DRINK", "_START_BOOST", "_SCORE_BOOST", "_MAGIC_BOX", "_VDO", "_DONE", "_CUR_SKIN_16" }
                    .Select(id => new IconData { id = id, icon = new Sprite { name = id } }).ToList();
                g.flags = new[] { "PL", "US", "GB", "DE", "FR", "ES", "IT", "BR", "JP", "CA", "SE", "NL" }
                    .Select(id => new IconData { id = id, icon = new Sprite { name = "flag" + id } }).ToList();
                g.defaultProfileAvatar = new Texture2D(128, 128) { name = "defaultAvatar" };
            });
            var sound = Kept("SoundManager");
            sound.Add<SoundManager>(s =>
            {
                // source makes a child AudioSource of SoundManager, named after an enum value and
                // holding a clip of the same name. clips makes three clips suffixed 1 to 3, so
                // name "X" gives "X1", "X2" and "X3".
                Func<string, AudioSource> source = n => Make<AudioSource>(n, sound.transform, a => a.clip = new AudioClip { name = n });
                Func<string, List<AudioClip>> clips = n => Enumerable.Range(1, 3).Select(i => new AudioClip { name = n + i }).ToList();
                // Every value of each of the five sound enums gets its own entry and its own child
                // AudioSource.
                foreach (Sfx_Single t in Enum.GetValues(typeof(Sfx_Single))) s.sfxSinleSounds.Add(new SfxSingle { sfxType = t, source = source(t.ToString()) });
                foreach (Sfx_Sequence t in Enum.GetValues(typeof(Sfx_Sequence))) s.sfxSeqences.Add(new SfxSeqence { seqenceType = t, source = source(t.ToString()), clips = clips(t.ToString()) });
                foreach (Sfx_Random t in Enum.GetValues(typeof(Sfx_Random))) s.sfxRandomSounds.Add(new SfxRandom { sfxRandomType = t, source = source(t.ToString()), clips = clips(t.ToString()) });
                foreach (Sfx_Ambient t in Enum.GetValues(typeof(Sfx_Ambient))) s.sfxAmbients.Add(new SfxAmbient { type = t, source = source(t.ToString()) });
                foreach (Sfx_MainMusic t in Enum.GetValues(typeof(Sfx_MainMusic))) s.mainMusicClips.Add(new SfxMainMusic { type = t, source = source(t.ToString()) });
            });
            Root("FBProxy").Add<FBProxy>();
            Kept("IapManager").Add<IapManager>();
            Kept("AdsManager").Add<AdsManager>(a => a.gameId = "buddydash");
            Kept("RemoteData").Add<RemoteData>();
            Kept("QualityManager").Add<QualityManager>();
            // Three entries. Each name is the last dot-separated segment of its id, and the banner
            // sprite and both store links are built from the full id.
            Kept("CrossPromotion").Add<CrossPromotionManager>(c => c.games = new[] { "com.examplestudio.BuddyDash", "com.examplestudio.Overspin", "com.examplestudio.ZombieRush" }
                .Select(id => new MoreGamesEntry { name = id.Split('.').Last(), gameBanner = new Sprite { name = id }, playstoreUrl = "https://play.google.com/store/apps/details?id=" + id, iosUrl = "http://itunes.apple.com/app/" + id })
                .ToList());
            var video = Root("VideoAdManager");
            // The three components share one object. The manager receives the other two directly,
            // the remote settings manager takes the ads URL from Settings, and bundleID copies
            // Application.identifier at build time.
            var remote = video.Add<VideoAdRemoteSettingsManager>(r => r.adsSettingsUrl = _settings.AdsUrl);
            var cache = video.Add<VideoAdCache>();
            video.Add<VideoAddManager>(m =>
            {
                m.remoteSettingsManager = remote;
                m.cache = cache;
                m.bundleID = Application.identifier;
            });
        }

        // ---- scene 1 ------------------------------------------------------------------------------------------------
        static void Game()
        {
            // Unity's Camera.main finds the camera by the "MainCamera" tag.
            var camera = Root("Main Camera");
            camera.tag = "MainCamera";
            var mainCamera = camera.Add<Camera>();
            // Three shake types, each with decay 0.02 and intensity 0.2.
            camera.Add<CameraShake>(c => c.settings = new[] { ShakeType.GetHit, ShakeType.Revive, ShakeType.SmallHit }
                .Select(t => new ShakeSetings { type = t, shake_decay = 0.02f, baseShake_intensity = 0.2f }).ToList());
            // This animator is handed to PlayerAnimationController further down as cameraAnimator.
            var cameraAnimator = Anim(camera, "Menu", false, State("Menu"), State("InGame"), State("Jet"), State("OnKilled")).Map("InGame", "Jet", "OnKilled");

            // the managers that the UI reads from its first Awake
            Root("AchievementManager").Add<AchievementManager>(a => a.data = Achievements());
            // Five mission sets from Missions, alongside the achievement design built by
            // Achievements.
            Root("MissionManager").Add<MissionManager>(m => m.missionSets = Missions());
            Root("DailyBonusCounter").Add<DailyBonusCounter>();
            Root("DailyChallengeManager").Add<DailyChallengeManager>();
            Root("WeeklyChallengeManager").Add<WeeklyChallengeManager>();
            Root("TournamentController").Add<TournamentController>();
            Root("ChangeLogController").Add<ChangeLogController>(c =>
            {
                c.isEnabled = true;
                // Two change-log entries, each with a blank sprite named after its text key.
                c.changeLogData = new[] { "__CHANGELOG_01", "__CHANGELOG_02" }.Select(k => new ChangeLogData { textID = k, sprite = new Sprite { name = k } }).ToList();
            });
            Root("SubwayController").Add<SubwayController>();
            Root("SwipeDetector").Add<SwipeDetector>();
            Root("LeanTouch").Add<LeanTouch>();
            Root("MinimalizeTrigger").Add<MinimalizeTrigger>();
            // Screenshots are bound to F12 at scale 1.
            Root("ScreenShoot").Add<ScreenShoot>(s =>
            {
                s.key = KeyCode.F12;
                s.scale = 1;
            });
            // The particle prefab is the only prefab given to Puller.
            var fxPrefab = Asset("DestroyFx");
            fxPrefab.Add<ParticleSystem>();
            Root("Puller").Add<Puller>(p => p.prefabs = new[] { fxPrefab });
            Root("LightBeamFx").Add<LightBeamFx>();
            // The avatar preview sits at y -50, away from the run at the origin.
            Root("AvatarPreview").At(0, -50, 0).Add<AvatarPreviewController>();

            // UI -------------------------------------------------------------------------------------------------------
            var canvasObject = Root("Canvas");
            // The canvas carries the UI manager. With showDefaultPanel set, the Empty panel is the
            // default.
            var canvas = canvasObject.Add<Canvas>();
            var ui = canvasObject.Add<UI_GamePlayManager>(m =>
            {
                m.showDefaultPanel = true;
                m.defaultPanel = UIGamePlayPanel.Empty;
            });
            Transform ct = canvasObject.transform;
            // One letter prefab, shared by the pause panel and the daily challenge popup.
            var letterPrefab = Asset("Letter");
            letterPrefab.Add<UiPausePanel_CollectableLetter>();

            var empty = Panel<UI_Panel_Empty>(ct, "Empty");
            var menu = Panel<UI_Panel_MainMenu>(ct, "MainMenu");
            menu.uiManager = ui;
            var play = Make<Button>("PlayButton", menu.transform);
            play.gameObject.Add<ButtonFx>();
            play.gameObject.Add<UI_Button_Feedback>(f => f.hapticImpactType = ImpactFeedback.Light);
            // Wiring onClick lets Game's "click PlayButton" reach OnButtonPlay through the button
            // path.
            play.onClick.AddListener(menu.OnButtonPlay);
            // The ad player object gets its VideoPlayer, CanvasGroup, Button and a 0.5-second
            // "ShowAd" animator before VideoAdPlayer is added.
            var adPlayer = Go("VideoAd", menu.transform);
            adPlayer.Add<VideoPlayer>();
            adPlayer.Add<CanvasGroup>();
            adPlayer.Add<Button>();
            Anim(adPlayer, null, true, State("ShowAd", 0.5f));
            adPlayer.Add<VideoAdPlayer>();

            var inGame = Panel<UI_Panel_InGame>(ct, "InGame");
            // Six timer icons under an inactive template object, each with its id; iconRef keeps
            // this order.
            var templates = Go("IconTemplates", inGame.transform, false);
            inGame.iconRef = new[] { "Shield", "DoubleScore", "Magnet", "Jet", "SpeedBoost", "StartBoost" }
                .Select(id => Make<UiTimerIcon>(id + "Icon", templates.transform, i => i.id = id)).ToList();
            inGame.iconAnimator = Anim(Go("WeeklyIcon", inGame.transform), null, true, State("OnCollected", 0.5f));
            var shieldButton = Go("ShieldButton", inGame.transform);
            var shieldText = Label(shieldButton.transform, "shieldText");
            // The boost panel starts inactive. Its animation, canvas group and two buttons go to
            // PreLevelBoostManager further down.
            var boostPanel = Go("BoostPanel", inGame.transform, false);
            var boostAnimation = Anim(boostPanel, null, true, State("Show", 5f));
            var boostGroup = boostPanel.Add<CanvasGroup>();
            var startBoost = Go("StartBoostButton", boostPanel.transform);
            var scoreBoost = Go("ScoreBoostButton", boostPanel.transform);
            // Three rocket indicators, created inactive under the controller's own object inside
            // its setup.
            Go("RocketWarnings", inGame.transform).Add<RocketWarningController>(r => r.rocketIndicators = Enumerable.Range(0, 3).Select(i => Go("Rocket" + i, r.transform, false)).ToList());

            var pause = Panel<UI_Panel_Pause>(ct, "Pause");
            pause.letterPrefab = letterPrefab;
            pause.mainCamera = mainCamera;
            // Three mission items under the pause panel, as an array.
            pause.achievementItems = Many<UI_MissionItem>(pause.transform, "Mission", 3).ToArray();
            pause.panelCounter = Go("panelCounter", pause.transform, false);

            var result = Panel<UI_Panel_Result>(ct, "Result");
            result.uiManager = ui;
            result.cameraInGame = mainCamera;

            var settings = Panel<UI_Panel_Settings>(ct, "Settings");
            settings.uiManager = ui;

            var shop = Panel<UI_Panel_Shop>(ct, "Shop");
            shop.uiManager = ui;
            // The first id, "free", is the default subcategory. Content then fetches each tab's
            // content object by id.
            shop.subController = Tabs(shop.transform, "ShopTabs", "free", "items", "upgrades", "packs");
            Transform free = Content(shop.subController, "free"), items = Content(shop.subController, "items");
            shop.free_FacebookLogin = Go("FacebookLogin", free);
            shop.free_VdoDiamond = Go("VideoDiamonds", free);
            shop.free_VdoMysteryBox = Go("VideoMysteryBox", free);
            shop.free_FbLikeUs = Go("LikeUs", free);
            shop.free_VdoUnityCoins = Go("VideoCoins", free);
            // One single-use shop item per ConstData id, named "Item" plus the id.
            foreach (string code in new[] { ConstData.ENERGY_DRINK_ID, ConstData.START_BOOST_ID, ConstData.SCORE_BOOST_ID })
                Make<UI_ShopSingleUseItem>("Item" + code, items, i => i.shortCode = code);
            Make<UI_ShopMysteryBoxItem>("MysteryBox", items);
            shop.skipMissionItems = Many<UI_ShoopSkipMissionItem>(items, "SkipMission", 3);
            // Each upgrade item gets six short codes, id + "_1" through id + "_6", plus six level
            // images. Its fully-upgraded object starts inactive.
            foreach (string id in new[] { ConstData.MAGNET_ID, ConstData.JETPACK_ID, ConstData.X2SCORE_ID, ConstData.SPEED_BOOST_ID })
                Make<UI_UpgradeItem>("Upgrade" + id, Content(shop.subController, "upgrades"), u =>
                {
                    u.upgradeShortCodes = Enumerable.Range(1, 6).Select(n => id + "_" + n).ToList();
                    u.upgradeLevelsImages = Many<Image>(u.transform, "Level", 6);
                    u.fulluUpgradedObj = Go("FullyUpgraded", u.transform, false);
                });
            // Ten IAP items, each named and identified by the same prefixed id. The double-coins
            // and starter-pack items are also stored on the shop panel.
            foreach (string id in new[] { "coin_s", "coin_m", "coin_l", "coin_xl", "diamond_s", "diamond_m", "diamond_l", "diamond_xl", "double_coins", "starter_pack" })
            {
                var item = Make<UI_IapItem>("buddyrun_item_" + id, Content(shop.subController, "packs"), i => i.itemID = "buddyrun_item_" + id);
                if (id == "double_coins") shop.doubelCoinsItem = item.gameObject;
                if (id == "starter_pack") shop.starterPackItem = item.gameObject;
            }

            var leaderboards = Panel<UI_Panel_Leaderboards>(ct, "Leaderboards");
            leaderboards.uiManager = ui;
            leaderboards.subController = Tabs(leaderboards.transform, "LeaderboardTabs", "global", "halloffame", "tournament");
            Make<SubPanelGlobalLeaderboard>("GlobalLeaderboard", Content(leaderboards.subController, "global"), g =>
            {
                g.scroll = Scroll(g.transform);
                // Thirty entries are built beforehand, each hidden by Entry.
                g.currentEntries = Many<UiLeaderboardEntry>(g.transform, "Entry", 30, (e, i) => Entry(e));
            });
            var entryPrefab = Asset("LeaderboardEntry");
            // The prefab goes through Entry too, so it is inactive with its colours set.
            Entry(entryPrefab.Add<UiLeaderboardEntry>());
            Make<SubPanelHallOfFame>("HallOfFame", Content(leaderboards.subController, "halloffame"), h =>
            {
                h.scroll = Scroll(h.transform);
                h.entryPrefab = entryPrefab;
                h.seperator = Asset("Separator");
            });
            // Leaderboards and Contest each get their own tournament subpanel.
            Tournament(Content(leaderboards.subController, "tournament"));

            var contest = Panel<UI_Panel_Contest>(ct, "Contest");
            contest.uiManager = ui;
            contest.subController = Tabs(contest.transform, "ContestTabs", "tournament");
            Tournament(Content(contest.subController, "tournament"));

            var awards = Panel<UI_Panel_Awards>(ct, "Awards");
            awards.uiManager = ui;
            awards.subController = Tabs(awards.transform, "AwardsTabs", "achievements", "missions");
            // One achievement entry per AchievementType value. Each has three inactive stars and
            // inactive claim and unlocked objects.
            Make<UI_Subpanel_Achievements>("Achievements", Content(awards.subController, "achievements"), a =>
                a.achievementsEntries = Enum.GetValues(typeof(AchievementType)).Cast<AchievementType>().Select(t => Make<UI_AchievementEntry>(t.ToString(), a.transform, e =>
                {
                    e.type = t;
                    e.stars = Enumerable.Range(0, 3).Select(i => Go("Star" + i, e.transform, false)).ToArray();
                    e.btnClaim = Go("btnClaim", e.transform, false);
                    e.achievementUnlocked = Go("achievementUnlocked", e.transform, false);
                })).ToList());
            Make<UI_Subpanel_Missions>("Missions", Content(awards.subController, "missions"), m => m.achievementItems = Many<UI_MissionItem>(m.transform, "Mission", 3).ToArray());

            // The ten panels built above, in this order.
            ui.ViewReferences = new MBaseView[] { empty, menu, inGame, pause, result, settings, shop, leaderboards, contest, awards };

            Go("TopBar", ct).Add<UiTopBar>();
            Go("DailyWordNotification", ct).Add<DailyWordMissionNitification>(n => n.animator = Anim(n.gameObject, null, true,
                State("Show", 2.5f, "OnPopupHided").Event(0f, "PlaySlideSound")));
            var vfx = Go("CollectedItemVfx", ct);
            vfx.Add<UI_CollectedItemVfx>(v => v.anim = Anim(vfx, null, true, State("Show", 1.5f)));
            var fade = Go("Fade", ct);
            // FadeInDelayed and FadeOutWhite last 0.5 s; FadeIn and FadeOut last 0.3 s. Each names
            // its own callback.
            fade.Add<FadeScreenController>(f => f.fadeAnimator = Anim(fade, null, true, State("FadeInDelayed", 0.5f, "OnFadeIn"),
                State("FadeOutWhite", 0.5f, "OnFadeOut"), State("FadeIn", 0.3f, "OnFadeIn"), State("FadeOut", 0.3f, "OnFadeOut")).Map("FadeIn", "FadeOut"));
            // Three inactive broken-glass objects, handed to PlayerAnimationController as
            // brokenGlasFx.
            var brokenGlass = Enumerable.Range(0, 3).Select(i => Go("BrokenGlass" + i, ct, false)).ToList();
            // Game.Screen finds this object by the name "TutorialHand" and reads its states Left,
            // Right, Up and Down. Renaming either one changes what the "tutorial:" line reports.
            var tutorialHand = Go("TutorialHand", ct, false);
            tutorialHand.Add<TutorialAnimationFx>();
            // Five looping one-second states, each with an "OnTapGlass" event at 0.5. The animator
            // goes to TutorialManager as uiAnimation.
            var tutorialAnimation = Anim(tutorialHand, "Idle", true, new[] { "Idle", "Left", "Right", "Down", "Up" }
                .Select(n => new AnimatorState(n, 1f) { loop = true }.Event(0.5f, "OnTapGlass")).ToArray());
            var tutorialLabel = Label(Go("TutorialLabel", ct, false).transform, "tutorialLabel");
            // The two containers are tagged rather than referenced from a field.
            Go("PopupContainer", ct).tag = "PopupContainer";
            Go("TooltipContainer", ct).tag = "TooltipContainer";
            Go("UI_Hide", ct).Add<UI_Hide>(h => h.canvas = canvas);
            // Popups is built after the containers above exist.
            Popups(letterPrefab);

            // game -----------------------------------------------------------------------------------------------------
            var fasadeObject = Root("Fasade");
            // Fasade receives the four managers that share its object, plus the UI manager.
            var fasade = fasadeObject.Add<Fasade>();
            fasade.uiManager = ui;
            fasade.gamePlayManager = fasadeObject.Add<GamePlayManager>();
            fasade.progressionManager = fasadeObject.Add<ProgressionManager>();
            fasade.interactiveManager = fasadeObject.Add<InteractiveManager>();
            // Called here so the blocks land on the manager Fasade already holds.
            InteractiveBlocks(fasade.interactiveManager);

            fasade.fxController = Root("Fx").Add<FxController>(f =>
            {
                // Bloom has a 0.3 s quick state and a 1 s long state. The bottom gradient starts
                // in "Menu".
                f.screenBloom = Anim(Go("ScreenBloom", f.transform), null, true, State("Quick", 0.3f), State("Long", 1f));
                f.bottomGradientAnimtor = Anim(Go("BottomGradient", f.transform), "Menu", true, State("Menu"), State("Game"));
            });

            // the runner
            var player = Root("Player");
            // The player root is tagged "PlayerContainer". The four state components and
            // PlayerAnimationController share it.
            player.tag = "PlayerContainer";
            fasade.playerController = player.Add<PlayerController>();
            player.Add<StateMenu>();
            var movement = player.Add<StateMovement>();
            player.Add<StateKilled>();
            player.Add<StatePaused>();
            var animation = player.Add<PlayerAnimationController>();
            // Three "Lane" children at x -2.5, 0 and 2.5, passed to StateMovement as localTargets
            // in that order.
            var lanes = new[] { -Lane, 0, Lane }.Select(x => Go("Lane", player.transform).At(x, 0, 0).transform).ToArray();
            // Box's fifth argument is the box centre height, as Obstacle computes it. The
            // activator sits 60 units ahead of the player and the deactivator 15 behind; each
            // carries a string label as the last argument.
            Box(Go("Activator", player.transform).At(0, 0, 60), 4, 4, 2, 1, "Activator");
            Box(Go("Deactivator", player.transform).At(0, 0, -15), 20, 40, 2, 0, "Deactivator");
            var balanceTrigger = Go("BalanceTrigger", player.transform).At(0, 0, 4);
            // 9.5 wide so it spans all three lanes, 40 high and 3 deep, centred 5 units up and 4
            // units ahead.
            Box(balanceTrigger, 3 * Lane + 2, 40, 3, 5);
            balanceTrigger.Add<BalancerCollider>();
            var pivot = Go("Pivot", player.transform);
            var character = Go("Character", pivot.transform);
            // Height 1.8 matches the running trigger below.
            var controller = character.Add<CharacterController>(c => c.height = 1.8f);
            var triggerObject = Go("PlayerTrigger", character.transform);
            var trigger = Box(triggerObject, 0.8f, 1.8f, 0.8f, 0.9f);
            // Run gives the trigger height 1.8 centred at 0.9, spanning 0 to 1.8. Slide shrinks it
            // to 0.8 centred at 0.4, spanning 0 to 0.8, for 0.7 s, then raises "OnSlideDone". A
            // gate's box spans 1.3 to 3.3, so only the sliding shape stays below it; a barrier
            // spans 0 to 1 and overlaps both shapes.
            var triggerAnimation = Anim(triggerObject, "Run", false,
                new AnimatorState("Run") { pose = a => { trigger.center = V(0, 0.9f, 0); trigger.size = V(0.8f, 1.8f, 0.8f); } },
                new AnimatorState("Slide", 0.7f) { pose = a => { trigger.center = V(0, 0.4f, 0); trigger.size = V(0.8f, 0.8f, 0.8f); } }.Event(0.7f, "OnSlideDone"))
                .Map("state=0=Run", "state=1=Slide");
            triggerObject.Add<PlayerTrigger>(t =>
            {
                t.playerController = fasade.playerController;
                t.stateMovement = movement;
            });
            var magnetObject = Go("Magnet", character.transform);
            // A trigger capsule of radius 1.3, centred one unit up; PowerupMagnet takes it as
            // magnetCollider.
            var magnet = magnetObject.Add<CapsuleCollider>(c =>
            {
                c.radius = 1.3f;
                c.center = V(0, 1, 0);
                c.isTrigger = true;
            });
            magnetObject.Add<PlayerMagnet>();
            var skinSlot = Go("SkinSlot", character.transform).transform;
            var shadow = Go("Shadow", player.transform);
            // The shadow sits on the player root and follows the character, which is nested under
            // Pivot.
            shadow.Add<ShadowLerp>(s => s.target = character.transform);
            // Speed range 14 to 34; the jump, gravity, slide and move values are handed over as
            // given.
            movement.playerSpeedRange = new Vector2(14, 34);
            movement.gamePlayPanel = inGame;
            movement.playerTriggerAnimation = triggerAnimation;
            movement._animationController = animation;
            movement.characterController = controller;
            movement.localTargets = lanes;
            movement.jumpSpeed = 11;
            movement.gravity = 30;
            movement.slideSpeed = 20;
            movement.moveSpeed = 10;
            // Five shadow states, starting in "Idle".
            animation.shadowAnimator = Anim(shadow, "Idle", false, new[] { "Idle", "Run", "Hided", "Jump", "Slide" }.Select(n => State(n)).ToArray());
            animation.cameraAnimator = cameraAnimator;
            animation.orginalPatrent = skinSlot;
            // Three targets under the camera at x -1, 0 and 1, three units ahead.
            animation.killedTargets = Enumerable.Range(0, 3).Select(i => Go("KilledTarget" + i, camera.transform).At(i - 1, 0, 3).transform).ToArray();
            animation.brokenGlasFx = brokenGlass;

            var managers = Root("Managers");
            var powerups = managers.Add<PowerupManager>();
            fasade.powerupManager = powerups;
            fasade.sesionStats = managers.Add<SesionStats>();
            var shield = managers.Add<ShieldController>(s =>
            {
                s.gameUI = inGame;
                s.btnShield = shieldButton;
                s.shieldText = shieldText;
            });
            var boosts = managers.Add<PreLevelBoostManager>(b =>
            {
                b.startBoostBtn = startBoost;
                b.startBoostLabel = Label(startBoost.transform, "startBoostLabel");
                b.scoreBoostBtn = scoreBoost;
                b.scoreBoostLabel = Label(scoreBoost.transform, "scoreBoostLabel");
                b.panelAnimation = boostAnimation;
                b.canvasGroup = boostGroup;
            });
            // The pause panel and PowerupManager get the boost and shield managers built just
            // above.
            pause.preLevelBoostPanel = boosts;
            powerups.shieldController = shield;
            var powerupObject = Go("Powerups", managers.transform);
            // Five powerups on one child object. The magnet one gets the capsule above, and the
            // jet one gets the Pivot transform.
            powerups.availablePowerups = new List<BasePowerup>
            {
                powerupObject.Add<PowerupDoubleScore>(),
                powerupObject.Add<PowerupMagnet>(m => m.magnetCollider = magnet),
                powerupObject.Add<PowerupJet>(j => j.playerPivot = pivot.transform),
                powerupObject.Add<PowerupSpeedBoost>(),
                powerupObject.Add<PowerupStartBoost>()
            };
            // Runs after the list is complete, so each of the five powerups gets the in-game
            // panel.
            powerups.availablePowerups.ForEach(p => p.inGameUI = inGame);

            Root("SkinManager").Add<SkinManager>(s =>
            {
                s.animationController = animation;
                s.skinRawData = Skins();
                // The container id and slot are set on the skinContainer the component already
                // holds. The slot is the same transform used as orginalPatrent.
                s.skinContainer.containerID = "selectedSkin";
                s.skinContainer.skinStot = skinSlot;
            });
            Enviro();
            // TutorialManager gets StateMovement, plus the hand animator and label built in the UI
            // section.
            Root("TutorialManager").Add<TutorialManager>(t =>
            {
                t.statemovement = movement;
                t.uiAnimation = tutorialAnimation;
                t.tutorialLabel = tutorialLabel;
            });
            // Balancer uses the balance trigger, the main menu panel and the player controller.
            Root("Balancer").Add<Balancer>(b =>
            {
                b.balanceTrigger = balanceTrigger;
                b.menu = menu;
                b.playerController = fasade.playerController;
                // One simulation: two runs, time 0.25, score multiplier 2.
                b.simulations = new List<SimulationData> { new SimulationData { numberOfRuns = 2, time = 0.25f, scoreMultiplayer = 2 } };
            });
        }

        /// <summary>
        /// Every panel is a child of the canvas, with a CanvasGroup added before the view
        /// component.
        /// </summary>
        static T Panel<T>(Transform canvas, string name) where T : MBaseView
        {
            var go = Go(name, canvas);
            go.Add<CanvasGroup>();
            return go.Add<T>();
        }

        /// <summary>
        /// ids[0] becomes the default, so at least one id is required. Each tab gets a button
        /// object with a "Disabled" animator state and a ViewSubCategory. Its content is a separate
        /// inactive object under the controller, not under the tab.
        /// </summary>
        static ViewSubCategoryController Tabs(Transform parent, string name, params string[] ids)
        {
            var tabs = Make<ViewSubCategoryController>(name, parent, c => c.defaultSubcategory = ids[0]);
            foreach (string id in ids)
            {
                var tab = Go(id + "Tab", tabs.transform);
                tab.Add<Button>();
                Anim(tab, null, true, State("Disabled"));
                tabs.subcategories.Add(tab.Add<ViewSubCategory>(v =>
                {
                    v.id = id;
                    v.content = Go(id, tabs.transform, false);
                }));
            }
            return tabs;
        }

        static Transform Content(ViewSubCategoryController tabs, string id)
        {
            // Single throws unless exactly one tab has the id, so each id must appear once in
            // Tabs.
            return tabs.subcategories.Single(s => s.id == id).content.transform;
        }

        static ScrollRect Scroll(Transform parent)
        {
            // A ScrollRect child named "Scroll", carrying ScrollViewRestarter.
            var scroll = Make<ScrollRect>("Scroll", parent);
            scroll.gameObject.Add<ScrollViewRestarter>();
            return scroll;
        }

        static void Entry(UiLeaderboardEntry entry)
        {
            // Three background colours: white, light grey and a yellow-orange. The entry starts
            // inactive.
            entry.bckColors = new[] { new Color(1, 1, 1), new Color(0.9f, 0.9f, 0.9f), new Color(1, 0.8f, 0.2f) };
            entry.gameObject.SetActive(false);
        }

        static void Tournament(Transform parent)
        {
            // The timer, results, no-tournament and current-tournament objects start inactive. The
            // two labels and the 25 entries sit under those inactive parents.
            Make<SubPanelTournament>("Tournament", parent, t =>
            {
                t.scroll = Scroll(t.transform);
                t.timer = Go("timer", t.transform, false);
                t.btnResult = Go("btnResult", t.transform, false);
                t.noTournamnet = Go("noTournamnet", t.transform, false);
                t.currentTournamentObject = Go("currentTournamentObject", t.transform, false);
                t.currentWeekLabel = Label(t.currentTournamentObject.transform, "currentWeekLabel");
                t.tournamentTimer = Label(t.timer.transform, "tournamentTimer");
                t.prespawnedEntries = Many<UiLeaderboardEntry>(t.currentTournamentObject.transform, "Entry", 25, (e, i) => Entry(e));
            });
        }

        // ---- popups -------------------------------------------------------------------------------------------------
        static void Popups(GameObject letterPrefab)
        {
            // The manager receives a waiting-screen prefab, a tooltip prefab and, through Popup,
            // one popup per type.
            var manager = Root("PopupManager").Add<PopupManager>();
            var waiting = Asset("WaitingScreen");
            manager.waitingScreenPrefab = waiting.Add<WaitingScreen>(w =>
            {
                w.animator = Anim(waiting, "Show", true, State("Show", 0.2f), State("Hide", 0.2f, "OnHided"));
                w.allowToDestroy = Go("allowToDestroy", waiting.transform, false);
            });
            var tooltip = Asset("Tooltip");
            Anim(tooltip, "Show", true, State("Show", 2f, "OnHidded"));
            manager.tooltopPrefab = tooltip.Add<Tooltip>();

            // Each popup is a prefab named after its class, with Show (0.3 s) and Hide (0.2 s)
            // states. Its PopupType is set, then any extra setup runs. It is added to
            // manager.popups in call order.
            T Popup<T>(PopupType type, Action<T> setup = null) where T : BasePopup
            {
                var root = Asset(typeof(T).Name);
                Anim(root, "Show", true, State("Show", 0.3f, "OnShowed"), State("Hide", 0.2f, "OnHided"));
                var popup = root.Add<T>(p => p.Type = type);
                setup?.Invoke(popup);
                manager.popups.Add(popup);
                return popup;
            }

            Popup<BuySingleItemPopup>(PopupType.BuySingleItem);
            Popup<ChangeLogPopup>(PopupType.ChangeLog);
            Popup<DaillyChallengePopup>(PopupType.DaillyChallange, p => p.letterPrefab = letterPrefab);
            Popup<DailyBonusPopup>(PopupType.DailyBonus, p =>
            {
                // Six days, each with a tick image that starts disabled, plus a day label and a
                // reward label created under the day image.
                p.dayImages = Many<Image>(p.transform, "Day", 6).ToArray();
                p.tickImages = Many<Image>(p.transform, "Tick", 6, (t, i) => t.enabled = false).ToArray();
                p.dayLabels = p.dayImages.Select(d => Label(d.transform, "dayLabel")).ToArray();
                p.rewardLabels = p.dayImages.Select(d => Label(d.transform, "rewardLabel")).ToArray();
                p.selectedColor = new Color(1, 0.8f, 0.2f);
            });
            Popup<ErrorPopup>(PopupType.Error);
            Popup<FacebookConnectPopup>(PopupType.FacebookConnect);
            Popup<FacebookGroupPopup>(PopupType.FacebookGroup);
            Popup<MessagePopup_NewHighscore>(PopupType.NewHighscore, p => p.closeBtn = Go("closeBtn", p.transform, false));
            var gameButton = Asset("MoreGamesButton");
            gameButton.Add<Button>();
            // The more-games button prefab gets a Button before UI_MoreGamesButton.
            Popup<MoreGamesPopup>(PopupType.MoreGames, p => p.moreGamesBtnPrefab = gameButton.Add<UI_MoreGamesButton>());
            Popup<MysteryBoxPopup>(PopupType.MysteryBox, p =>
            {
                p.giftObject = Go("giftObject", p.transform);
                p.giftObject.Add<MysteryBoxFx>();
                // A looping one-second shake with two sound events, at 0.2 and 0.6.
                Anim(p.giftObject, "Shake", true, new AnimatorState("Shake", 1f) { loop = true }.Event(0.2f, "PlaySound_A").Event(0.6f, "PlaySound_B"));
                p.rewardObject = Go("rewardObject", p.transform, false);
                p.itemName = Label(p.rewardObject.transform, "itemName");
                p.doubleRewardBtn = Go("doubleRewardBtn", p.transform, false);
                p.closeBtn = Go("closeBtn", p.transform, false);
            });
            Popup<NewSkinPopup>(PopupType.NewSkin);
            Popup<QuitPopup>(PopupType.QuitPopup);
            Popup<SimplePopup>(PopupType.SimplePopup);
            Popup<TournamentPrizesPopup>(PopupType.TournamentPrizes);
            // Three winner entries, hidden.
            Popup<TournamentResultPopup>(PopupType.TournamentResult, p => p.entries = Many<TournamentResultEntry>(p.transform, "Winner", 3, (e, i) => e.gameObject.SetActive(false)));
            Popup<WeeklyChallengePopup>(PopupType.WeeklyChallenge, p => p.lvls = Many<WeeklyChallengeLevelUI>(p.transform, "Level", 3));
            Popup<RevivePopup>(PopupType.Revive);
            Popup<RateUsPopup>(PopupType.RateUs);
            Popup<SetNamePopup>(PopupType.SetName);
            Popup<UpdatePopup>(PopupType.Update);
        }

        // ---- designer data ------------------------------------------------------------------------------------------
        static AchievementsDesign Achievements()
        {
            var design = ScriptableObject.CreateInstance<AchievementsDesign>();
            // Three thresholds per achievement, for example opening 1, 5 and 20 mystery boxes.
            // With the indexer initializer, a repeated key would overwrite the earlier one instead
            // of throwing.
            var goals = new Dictionary<AchievementType, int[]>
            {
                [AchievementType.Ach_OpenMysteryBox] = new[] { 1, 5, 20 },
                [AchievementType.Ach_CollectPowerups] = new[] { 5, 25, 100 },
                [AchievementType.Ach_UnlockSkins] = new[] { 2, 4, 6 },
                [AchievementType.Ach_FinishDailyChallenge] = new[] { 1, 5, 15 },
                [AchievementType.Ach_RunXTimes] = new[] { 1, 15, 50 },
                [AchievementType.Ach_ClaimDailyBonusD6] = new[] { 1, 3, 6 },
                [AchievementType.Ach_UseStartBoost] = new[] { 1, 5, 15 },
                [AchievementType.Ach_UseScoreBoost] = new[] { 1, 5, 15 },
                [AchievementType.Ach_CollectLolipops] = new[] { 5, 25, 100 }
            };
            // One Achievement per dictionary entry, holding its three goals.
            design.availableAchievements = goals.Select(g => new Achievement { id = g.Key, goals = g.Value }).ToList();
            return design;
        }

        static List<MissionSet> Missions()
        {
            // perGame is passed as given. It is true only for three missions: score 300, collect
            // 50 coins and score 1000.
            Func<MissionType, int, bool, Mission> m = (type, amount, perGame) => new Mission { type = type, amount = amount, perGame = perGame };
            // Five sets of three missions each.
            return new List<MissionSet>
            {
                new MissionSet { Missions = new[] { m(MissionType.CollectCoins, 100, false), m(MissionType.ScorePoints, 300, true), m(MissionType.PickupPowerups, 1, false) } },
                new MissionSet { Missions = new[] { m(MissionType.CollectCoins, 50, true), m(MissionType.ActivateShield, 1, false), m(MissionType.UseStartBoost, 1, false) } },
                new MissionSet { Missions = new[] { m(MissionType.ScorePoints, 1000, true), m(MissionType.PickupMagnet, 1, false), m(MissionType.BuyMysteryBox, 1, false) } },
                new MissionSet { Missions = new[] { m(MissionType.PickupJetpack, 2, false), m(MissionType.FinishDailyMission, 1, false), m(MissionType.DoubleBoxReward, 1, false) } },
                new MissionSet { Missions = new[] { m(MissionType.CollectCoins, 500, false), m(MissionType.UseScoreBoost, 2, false), m(MissionType.FindDiamondInMysteryBox, 10, false) } }
            };
        }

        static SkinDataScriptable Skins()
        {
            var data = ScriptableObject.CreateInstance<SkinDataScriptable>();
            // Skin builds a prefab named "Skin" plus the id and returns its data.
            // Skin("_BUDDY_01", true) gives prefab "Skin_BUDDY_01", nameID "__SKIN_BUDDY_01",
            // owned by default, with no ability. Each skin also gets an animator, a looping
            // two-second eye animator, an inactive jetpack and one body renderer.
            SkinData Skin(string id, bool owned = false, SkinAbility ability = SkinAbility.None)
            {
                var prefab = Asset("Skin" + id);
                var holder = prefab.Add<SkinReferenceHolder>();
                holder.skinAnimator = Anim(prefab, "Idle", false, State("Idle"), State("Run"), State("Jet"), State("Slide", 0.5f, null, "Run"),
                    State("Killed"), State("Jump", 0.6f, null, "Run")).Map("Killed", "Jump");
                holder.eyeAnimator = Anim(Go("Eyes", prefab.transform), "Eyes", false, new AnimatorState("Eyes", 2f) { loop = true });
                holder.jetObject = Go("Jetpack", prefab.transform, false);
                holder.skinRenderers = new List<Renderer> { Make<MeshRenderer>("Body", prefab.transform) };
                // Only the "_BUDDY_16" skin gets the extra events component, with its ball
                // renderer.
                if (id == "_BUDDY_16") prefab.Add<Buddy16_AnimationEvents>(b => b.ball = Make<MeshRenderer>("Ball", prefab.transform));
                return new SkinData { skinID = id, nameID = "__SKIN" + id, availableDefault = owned, prefab = prefab, ability = ability };
            }
            data.implementedSkins = new List<SkinData> { Skin("_BUDDY_01", true), Skin("_BUDDY_02", false, SkinAbility.coins10PercentMore), Skin("_BUDDY_03"), Skin("_BUDDY_16") };
            // Each of the three base names gives a "_B" and a "_G" skin, six in all, none owned.
            data.legacySkins = new[] { "_SKIN_GREEN", "_SKIN_YELLOW", "_SKIN_GRAY" }.SelectMany(s => new[] { Skin(s + "_B"), Skin(s + "_G") }).ToList();
            return data;
        }

        // ---- the world: environment blocks and interactive blocks ---------------------------------------------------
        static void Enviro()
        {
            // One building prefab, shared by every spawn point.
            var art = Asset("Building");
            art.Add<MeshRenderer>();
            var root = Root("Enviro");
            // Two worlds with three blocks each. Block i of each world is parked at y -200, z =
            // -2000 - 300i: that is -2000, -2300 and -2600. Blocks with the same i in both worlds
            // share a position. Each block has spawn points at x -8 and 8 and a trigger, all 96
            // units along.
            root.Add<EnviroManager>(e => e.worlds = new[] { EnviroWorldType.Town, EnviroWorldType.Village }.Select(type => new EnviroWorld
            {
                Type = type,
                availablePatterns = Enumerable.Range(0, 3).Select(i =>
                {
                    var block = Go(type + "Block" + i, root.transform).At(0, -200, -2000 - 300 * i).Add<EnviroBlock>();
                    block.spawnPoints = new[] { -8f, 8f }.Select(x => new SpawnPoint { prefab = art, spawnPoint = Go("Spot", block.transform).At(x, 0, 96).transform }).ToList();
                    var enviroTrigger = Go("EnviroTrigger", block.transform).At(0, 0, 96);
                    Box(enviroTrigger, 20, 10, 2, 5);
                    enviroTrigger.Add<EnviroTriger>(t =>
                    {
                        // Two detail renderers per trigger.
                        t.qualityProfiledObjecrs = Many<MeshRenderer>(t.transform, "Detail", 2).ToArray();
                        var portal = Go("Portal", t.transform, false).At(0, 0, 14);
                        Box(portal, 1.2f, 1.2f, 1.2f, 1f);
                        // Two inactive cars in lanes -1 and 1, 14 units past the trigger, followed
                        // by the inactive portal in the middle lane: three objects in all.
                        t.interactiveObjects = new[] { -1, 1 }.Select(lane =>
                        {
                            var car = Go("Car", t.transform, false).At(lane * Lane, 0, 14);
                            Box(car, 1.8f, 1.5f, 4, 0.75f);
                            return (BaseInteractiveObject)car.Add<EnviroCar>();
                        }).Append(portal.Add<CollectableItem>(i => i.itemType = CollectableItemType.Portal)).ToArray();
                    });
                    return block;
                }).ToList()
            }).ToList());
        }

        static void InteractiveBlocks(InteractiveManager manager)
        {
            // The item prefabs are one per CollectableItemType value. Every block starts at (0,
            // -100, -1000) under this one parent.
            var root = Go("InteractiveBlocks", manager.transform).transform;
            manager.itemPrefabs = Enum.GetValues(typeof(CollectableItemType)).Cast<CollectableItemType>().Select(ItemPrefab).ToArray();

            InteractiveBlock Block(InteractiveBlockType type, Action<Transform> content)
            {
                var block = Go(type + "Block", root).At(0, -100, -1000).Add<InteractiveBlock>(b => b.type = type);
                content(block.transform);
                manager.blocks.Add(block);
                return block;
            }

            // Seven blocks per lane for lanes -1, 0 and 1 make 21. With the four blocks below and
            // the tutorial, the manager gets 26.
            for (int lane = -1; lane <= 1; lane++)
            {
                int l = lane;
                // Coins(b, l, 5, 8) lays coins at z 5, 9, … 33, so the letter at 38 follows the
                // last coin. The next block's lolipop sits in the mirrored lane -l.
                Block(InteractiveBlockType.Coins, b => { Coins(b, l, 5, 8); Item(b, CollectableItemType.Letter, l, 38); });
                Block(InteractiveBlockType.Coins, b => { Coins(b, l, 5, 6); Item(b, CollectableItemType.Lolipop, -l, 20); });
                // Coins go one lane right of the wall, with lane 1 wrapping to 0. For l = -1, the
                // wall is in lane -1, the coins in lane 0 and the lolipop in lane 1.
                Block(InteractiveBlockType.ObstaclesEasy, b => { Wall(b, l, 20); Coins(b, l == 1 ? 0 : l + 1, 10, 5); Item(b, CollectableItemType.Lolipop, l == -1 ? 1 : -1, 30); });
                // Two walls in adjacent lanes, with lane 1 pairing with -1. For l = 0, the walls
                // take lanes 0 and 1, the barrier goes to lane 1 at z 30, and the mystery box to
                // lane -1 at z 36.
                Block(InteractiveBlockType.ObstacleMedium, b => { Wall(b, l, 15); Wall(b, l == 1 ? -1 : l + 1, 15); Barrier(b, l == 0 ? 1 : 0, 30); Item(b, CollectableItemType.MysteryBox, l == 0 ? -1 : 0, 36); });
                // Barriers in all three lanes at z 30 leave no lane free at that depth.
                Block(InteractiveBlockType.ObstacleHard, b => { Wall(b, l, 10); Wall(b, l == 1 ? -1 : l + 1, 10); Gate(b, l == 0 ? 1 : 0, 12); Barrier(b, -1, 30); Barrier(b, 0, 30); Barrier(b, 1, 30); });
                // Three columns of eight coins at height 16, from z 2 to z 30.
                Block(InteractiveBlockType.JetPack, b => { Coins(b, -1, 2, 8, 16); Coins(b, 0, 2, 8, 16); Coins(b, 1, 2, 8, 16); });
                Block(InteractiveBlockType.Nothing, b => { });
            }
            Block(InteractiveBlockType.Powerup, b => { Item(b, CollectableItemType.Powerup, 0, 20); Coins(b, -1, 5, 7); Coins(b, 1, 5, 7); });
            // 25 coins in the middle lane, from z 3 to z 99.
            Block(InteractiveBlockType.Powerup, b => { Item(b, CollectableItemType.Powerup, 0, 20); Coins(b, 0, 25, 3); });
            Block(InteractiveBlockType.UniqueItem, b => { Item(b, CollectableItemType.UniqueSkinPart, 0, 20); Coins(b, 1, 5, 7); });
            Block(InteractiveBlockType.UniqueItem, b => { Item(b, CollectableItemType.UniqueSkinPart, -1, 20); Coins(b, 0, 5, 7); });
            // The tutorial: each trigger stops the run until its swipe, then the obstacle that needs it
            Block(InteractiveBlockType.Tutorial, b =>
            {
                // Left at z 5 comes before the middle wall at 16, then right at 24. Up at 40 comes
                // before the full barrier row at 46, and down at 58 before the gate row at 64.
                // Coins run from z 70 to 82, and the finish is at 90.
                Trigger(b, TutorialStep.SwipeLeft, 5);
                Wall(b, 0, 16);
                Trigger(b, TutorialStep.SwipeRight, 24);
                Trigger(b, TutorialStep.SwipeUp, 40);
                Barrier(b, -1, 46);
                Barrier(b, 0, 46);
                Barrier(b, 1, 46);
                Trigger(b, TutorialStep.SwipeDown, 58);
                Gate(b, -1, 64);
                Gate(b, 0, 64);
                Gate(b, 1, 64);
                Coins(b, 0, 70, 4);
                Trigger(b, TutorialStep.FinishTutorial, 90);
            });
        }

        static GameObject ItemPrefab(CollectableItemType type)
        {
            // Named after the type plus "Item", for example "LetterItem", with a 1.2 box centred
            // one unit up.
            var prefab = Asset(type + "Item");
            Box(prefab, 1.2f, 1.2f, 1.2f, 1f);
            // The powerup prefab carries one inactive skin child per PowerupType. Every other type
            // gets a CollectableItem with its type.
            if (type == CollectableItemType.Powerup)
                prefab.Add<Powerup>(p => p.skins = Enum.GetValues(typeof(PowerupType)).Cast<PowerupType>().Select(t => Go(t + "Skin", prefab.transform, false)).ToArray());
            else
                prefab.Add<CollectableItem>(i => i.itemType = type);
            return prefab;
        }

        /// <summary>
        /// Coin i sits at z + 4i, at x = lane * 2.5 and the given height; a count of 0 adds
        /// nothing.
        /// </summary>
        static void Coins(Transform block, int lane, float z, int count, float height = 0f)
        {
            for (int i = 0; i < count; i++)
            {
                var coin = Go("Coin", block).At(lane * Lane, height, z + i * 4);
                Box(coin, 0.8f, 0.8f, 0.8f, 1f);
                coin.Add<Coin>();
            }
        }

        static void Item(Transform block, CollectableItemType type, int lane, float z)
        {
            // Only a marker holding the item type is placed; no item object is created here.
            Go(type + "Place", block).At(lane * Lane, 0, z).Add<InteractivePlaceHolder>(p => p.type = type);
        }

        static void Trigger(Transform block, TutorialStep step, float z)
        {
            // Named after the step, and 9.5 wide so a runner in any lane passes through it.
            var go = Go(step.ToString(), block).At(0, 0, z);
            Box(go, 3 * Lane + 2, 4, 1, 2);
            go.Add<TutorialTrigger>(t => t.id = step);
        }

        // A wall fills its lane: change lane; its side bouncers throw back a runner that moves into it.
        static void Wall(Transform block, int lane, float z)
        {
            // 3 high and 6 deep from the ground; the box is 1.8 wide, spanning x -0.9 to 0.9.
            var wall = Obstacle(block, "Wall", lane, z, 0f, 3f, 6f);
            // Bouncers 0.4 wide at x ±1.2 cover 1.0 to 1.4 on each side, just outside the wall's
            // box. They are 3 high and centred at 1.5.
            foreach (int side in new[] { -1, 1 }) Box(Go("Bouncer", wall.transform).At(side * 1.2f, 0, 0), 0.4f, 3f, 6f, 1.5f, "Bouncer");
        }

        /// <summary>
        /// The barrier box spans heights 0 to 1.
        /// </summary>
        static void Barrier(Transform block, int lane, float z) { Obstacle(block, "Barrier", lane, z, 0f, 1f, 0.6f); }

        /// <summary>
        /// The gate box spans heights 1.3 to 3.3, leaving the space below it open.
        /// </summary>
        static void Gate(Transform block, int lane, float z) { Obstacle(block, "Gate", lane, z, 1.3f, 2f, 0.6f); }

        static GameObject Obstacle(Transform block, string name, int lane, float z, float bottom, float height, float depth)
        {
            // Every obstacle is 1.8 wide within a 2.5-unit lane. The box centre height is bottom +
            // height / 2, so a gate gets 1.3 + 2 / 2 = 2.3. The box goes to Obstacle as
            // mainTrigger.
            var go = Go(name, block).At(lane * Lane, 0, z);
            var main = Box(go, 1.8f, height, depth, bottom + height / 2, "Obstacle");
            go.Add<Obstacle>(o => o.mainTrigger = main);
            return go;
        }
    }
}

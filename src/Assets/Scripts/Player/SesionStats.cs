/*
 * Keeps the running totals for one run: distance, score, coins, tokens, revives, mystery boxes,
 * lollipops, unique items and the daily word letters. Update turns forward movement into distance
 * score. AddCoins and AddScore scale amounts by the current multipliers before updating missions
 * and the in-game labels. OnStartRun resets everything and writes to the panel cached in Start, so
 * it must come after Start. At the end, GetSessionResult packs the totals, plus a skin-based coin
 * bonus, into a SessionResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class SesionStats : MonoBehaviour
    {
        private Transform _playerTransform;
        public int Distance { get; private set; }
        /// <summary>
        /// This is the distance at which Update next awards SCORE_DISTANCE. It advances by 2, so
        /// score arrives every two units travelled.
        /// </summary>
        private int _nextDistanceCheck;

        private readonly MInt _currentCoins = new MInt();
        private readonly MInt _currentTokens = new MInt();

        private bool _hasPermanentDoubleCoin;

        /// <summary>
        /// _scoreMultiplerInGame is 2 while double score is on and 1 otherwise.
        /// _currentScoreMultipler is its product with the base multiplier, plus 3 under a score
        /// boost, and it is the value AddScore applies.
        /// </summary>
        private readonly MInt _scoreMultiplerInGame = new MInt();
        private readonly MInt _currentScoreMultipler = new MInt();
        private readonly MInt _currentCoinMultipler = new MInt();

        private long _currentScore;

        private readonly MInt _reviveCost = new MInt();
        private int _revivesByVdoAdInSession;

        private readonly MInt _collectedMysteryBoxes = new MInt();
        private int collectedLolipops;
        private int collectedUniqueItems;
        private bool hasScoreBoost;

        public bool isDailyWordAvailable { get; private set; }
        private bool _dailyMissionReward;

        /// <summary>
        /// These are the remaining letters of the daily word, in order. Only the front letter can
        /// be collected next.
        /// </summary>
        public List<char> _lettersToCollect = new List<char>();
        public readonly List<char> _lettersCollected = new List<char>();

        private UI_Panel_InGame _inGamePanel;

        private void Awake()
        {
            _currentScoreMultipler.Reset(1);
            GlobalMessenger.OnRevive += OnRevive;
            GlobalMessenger.OnStartRun += OnStartRun;
            GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
            GlobalMessenger.OnTutorialDone += OnTutorialDone;
            GlobalMessenger.OnScoreMultiplayersChanged += OnScoreMultiplayersChanged;
        }

        private void Start()
        {
            _playerTransform = Fasade.Instance.playerController.transform;
            _inGamePanel = Fasade.Instance.uiManager.GetPanel<UI_Panel_InGame>(UIGamePlayPanel.InGame);
        }

        private void Update()
        {
            // The player's z position is truncated and then reduced by 1, so Distance reads -1
            // until z passes 1.
            Distance = (int) _playerTransform.position.z - 1;
            // Only one award is given per frame, so when a frame covers several units the
            // threshold catches up over later frames. For example, with the check at 10, reaching
            // 13 scores once and moves the check to 12, which the next frame passes again.
            if (Distance >= _nextDistanceCheck)
            {
                _nextDistanceCheck += 2;
                AddScore(ConstData.SCORE_DISTANCE);
            }
        }

        public void OnUniqueSkinPartCollected(string shortCode, int amount)
        {
            collectedUniqueItems++;
            if (!Balancer.SIMULATOR)
            {
                SkinManager.Instance.OnUniqueSkinCurrencyCollected(shortCode, amount);
            }
        }

        public void OnLolipopCollected(int amount)
        {
            AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_CollectLolipops, amount);
            collectedLolipops++;

            if (!Balancer.SIMULATOR)
            {
                WeeklyChallengeManager.Instance.OnLolipopCollected(1);
            }
        }

        public void ActivateScoreBoost()
        {
            hasScoreBoost = true;
            CalculateCurrentScoreMultiplayer();
        }

        public void AddScore(int score)
        {
            // For example, a score of 5 with the multiplier at 4 adds 20 to the run score and to
            // the ScorePoints mission.
            long effectiveScore = score * _currentScoreMultipler.Value;
            _currentScore += effectiveScore;
            MissionManager.Instance.UpdateMission(MissionType.ScorePoints, (int) effectiveScore);
            _inGamePanel.UpdateScoreLabel(_currentScore);
        }

        public void AddCoins(int amount)
        {
            // Permanent double coin and an active magnet each double the amount, so with both, 1
            // coin becomes 4 before the coin multiplier.
            if (_hasPermanentDoubleCoin)
            {
                amount *= 2;
            }

            if (Fasade.Instance.powerupManager.isPowerupActivated(PowerupType.Magnet))
            {
                amount *= 2;
            }

            MissionManager.Instance.UpdateMission(MissionType.CollectCoins, amount);

            // Missions and score get the doubled amount. Only the stored coins also apply
            // _currentCoinMultipler, which OnStartRun sets to 1.
            var realAmount = amount * _currentCoinMultipler.Value;
            _currentCoins.Value += realAmount;
            AddScore(amount);
            _inGamePanel.UpdateCoinsLabel(_currentCoins.Value);
        }

        private void OnScoreMultiplayersChanged()
        {
            CalculateCurrentScoreMultiplayer();
        }

        public void CalculateCurrentScoreMultiplayer()
        {
            if (Balancer.SIMULATOR)
            {
                // Simulator mode uses Balancer's multiplier and ignores the score boost.
                _currentScoreMultipler.Value = (Balancer.Instance.simulatedScoreMultiplier * _scoreMultiplerInGame.Value);
                _inGamePanel.UpdateScoreMultpilerLabel(_currentScoreMultipler.Value);
                return;
            }

            // For example, a base multiplier of 3 with double score on gives 6, and a score boost
            // raises it to 9.
            _currentScoreMultipler.Value = (GameData.Instance.GetCurrentMultiplayer() * _scoreMultiplerInGame.Value);

            if (hasScoreBoost)
            {
                _currentScoreMultipler.Value += 3;
            }

            _inGamePanel.UpdateScoreMultpilerLabel(_currentScoreMultipler.Value);
        }

        public void ActivateDoubleScore(bool isActivated)
        {
            _scoreMultiplerInGame.Value = isActivated ? 2 : 1;
            CalculateCurrentScoreMultiplayer();
        }

        public int GetCurrentReviveCost()
        {
            return _reviveCost.Value;
        }

        public int GetNumberOfReviwesInCurrentSession()
        {
            return _revivesByVdoAdInSession;
        }

        /// <summary>
        /// Each call counts one run toward Ach_RunXTimes, so call it once per finished run.
        /// </summary>
        public SessionResult GetSessionResult()
        {
            AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_RunXTimes, 1);

            var ses = new SessionResult
            {
                sessionCoins = _currentCoins,
                sessionScore = _currentScore,
                sesionTokens = _currentTokens,
                distance = Distance,
                time = Fasade.Instance.progressionManager.TotalSessionTime,
                lolipops = collectedLolipops,
                uniqueParts = collectedUniqueItems
            };

            //calculate bonus coins ability
            var abilities = SkinManager.Instance.GetCurrentAbilities();
            // Each coins10PercentMore ability adds 10 percent, and integer division rounds down.
            // For example, two such abilities with 155 coins give 20 * 155 / 100 = 31 bonus coins.
            var bonus = 0;
            foreach (var ab in abilities)
            {
                if (ab == SkinAbility.coins10PercentMore)
                {
                    bonus += 10;
                }
            }

            if (bonus > 0)
            {
                ses.bonusCoins = bonus * ses.sessionCoins.Value / 100;
            }


            return ses;
        }

        private void InitializeDailyWordMission()
        {
            if (DailyChallengeManager.Instance.isAvailable)
            {
                isDailyWordAvailable = true;
                // The whole word is queued letter by letter. The notification shows nothing
                // collected and the full word still to find.
                _lettersToCollect = DailyChallengeManager.Instance.DailyMissionWord.ToCharArray().ToList();
                DailyWordMissionNitification.Instance.Show(string.Empty, new string(_lettersToCollect.ToArray()));
            }
            else
            {
                isDailyWordAvailable = false;
            }
        }

        public string GetNextLetter()
        {
            if (_lettersToCollect.Count == 0 || !isDailyWordAvailable)
            {
                return null;
            }

            return _lettersToCollect[0].ToString();
        }

        public void OnLetterCollected(string letter)
        {
            // The front of _lettersToCollect is what gets recorded, whatever letter is passed in.
            if (!isDailyWordAvailable || _lettersToCollect.Count == 0)
            {
                Debug.Log("Daily mission counter error");
                return;
            }

            var letterToAdd = _lettersToCollect[0];
            _lettersCollected.Add(letterToAdd);
            _lettersToCollect.RemoveAt(0);

            // The last letter completes the mission. Otherwise the notification is refreshed, but
            // only if its instance exists.
            if (_lettersToCollect.Count == 0)
            {
                OnDailyWordMissionCompleted();
            }
            else if (DailyWordMissionNitification.Instance)
            {
                DailyWordMissionNitification.Instance.Show(new string(_lettersCollected.ToArray()),
                    new string(_lettersToCollect.ToArray()));
            }
        }

        private void OnDailyWordMissionCompleted()
        {
            MissionManager.Instance.UpdateMission(MissionType.FinishDailyMission, 1);
            AchievementManager.Instance.UpdateAchievement(AchievementType.Ach_FinishDailyChallenge, 1);
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.TutorialStepDone);
            SoundManager.Instance.PlaySingleSfx(Sfx_Single.Aplause);

            DailyChallengeManager.Instance.CompleteDailyChallenge();
            _dailyMissionReward = true;
            isDailyWordAvailable = false;

            DailyWordMissionNitification.Instance.Show(new string(_lettersCollected.ToArray()), string.Empty);
        }

        /// <summary>
        /// Each call consumes one reward, the daily word reward first and then a stored mystery
        /// box, so a true result must be acted on.
        /// </summary>
        public bool IsMysteryBoxAvailable()
        {
            if (_dailyMissionReward)
            {
                _dailyMissionReward = false;
                return true;
            }

            if (_collectedMysteryBoxes.Value > 0)
            {
                _collectedMysteryBoxes.Value--;
                return true;
            }

            return false;
        }

        public void OnMysteryBoxCollected()
        {
            _collectedMysteryBoxes.Value++;
        }

        public int CollectedMysteryBoxesCount()
        {
            return _collectedMysteryBoxes.Value;
        }

        private void OnTutorialDone()
        {
            // This sets up the daily word that OnStartRun skipped during the tutorial, once the
            // tutorial has ended.
            if (!TutorialManager.IS_IN_TUTORIAL)
            {
                InitializeDailyWordMission();
            }
        }

        private void OnResetAndLoadMainScreen()
        {
            hasScoreBoost = false;
            _collectedMysteryBoxes.Reset(0);
        }

        private void OnStartRun()
        {
            _hasPermanentDoubleCoin = GameData.Instance.playerInventory.HasPermanentDoubleCoin();
            _lettersToCollect.Clear();
            _lettersCollected.Clear();
            isDailyWordAvailable = false;
            _dailyMissionReward = false;
            if (!TutorialManager.IS_IN_TUTORIAL)
            {
                InitializeDailyWordMission();
            }


            _scoreMultiplerInGame.Reset(1);
            _currentScoreMultipler.Reset(1);
            _currentCoinMultipler.Reset(1);
            // The revive cost restarts at INITIAL_REVIVE_COST each run and doubles per gem revive.
            // For example, a base of 5 gives 5, 10 and then 20.
            _reviveCost.Reset(ConstData.INITIAL_REVIVE_COST);

            _revivesByVdoAdInSession = 0;

            _nextDistanceCheck = 0;
            Distance = 0;

            collectedLolipops = 0;
            collectedUniqueItems = 0;
            _currentScore = 0;
            _currentCoins.Reset(0);
            _currentTokens.Reset(0);
            _collectedMysteryBoxes.Reset(0);
            _inGamePanel.UpdateScoreLabel(0);
            _inGamePanel.UpdateCoinsLabel(0);

            // This runs last so the label shows the fresh multiplier. hasScoreBoost is cleared
            // only on return to the main screen, so a boost set before the run still counts.
            CalculateCurrentScoreMultiplayer();
        }

        private void OnRevive()
        {
        }

        public void OnPlayerRevivedBy(ReviveMethod method)
        {
            switch (method)
            {
                case ReviveMethod.Gem:
                    _reviveCost.Value *= 2;
                    break;
                case ReviveMethod.VdoAd:
                    // Video ad revives are only counted and leave the revive cost unchanged.
                    _revivesByVdoAdInSession++;
                    break;
            }
        }

        private void OnDestroy()
        {
            GlobalMessenger.OnRevive -= OnRevive;
            GlobalMessenger.OnStartRun -= OnStartRun;
            GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
            GlobalMessenger.OnTutorialDone -= OnTutorialDone;
            GlobalMessenger.OnScoreMultiplayersChanged -= OnScoreMultiplayersChanged;
        }
    }

    /// <summary>
    /// A snapshot of a finished run built by GetSessionResult. bonusCoins stays 0 unless a skin
    /// ability grants a bonus.
    /// </summary>
    public class SessionResult
    {
        public MInt sessionCoins;

        public int bonusCoins;

        public MInt sesionTokens;
        public long sessionScore;
        public int distance;
        public int time;
        public int lolipops;
        public int uniqueParts;
    }

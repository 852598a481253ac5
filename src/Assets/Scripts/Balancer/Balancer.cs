/*
 * Runs automated play sessions to gather balancing figures. StartSimulation turns on the balance
 * trigger and the static SIMULATOR flag, then starts SimulationLoop. SimulationLoop runs each
 * SimulationData entry in list order, waiting for one set to finish before it starts the next.
 * Simulate starts rounds through the main menu and lets each one run for the set time. It then
 * records the session stats and collected powerups as a BalancerResult, ends the round through the
 * player controller and logs the totals and averages for the set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SimulationData
{
    public int dailyBonusMultiplier;
    public int x2ScoreUpdateLevel;
    public int numberOfRuns = 1;
    public float time = 1;
    public int scoreMultiplayer = 2;
}
[System.Serializable]
public class BalancerResult
{
    public float time;
    public int multiplier;
    public int score;
    public int coins;
    public int distance;
    public int powerups;
    public int lolipops;
    public int uniqueParts;

    /// <summary>
    /// Copies one finished run's stats. The cast truncates sessionScore toward zero, so a score of
    /// 1234.9 is stored as 1234.
    /// </summary>
    public BalancerResult(float playTime, int scoreMultiplayer, SessionResult result, int powerups)
    {
        this.time = playTime;
        this.multiplier = scoreMultiplayer;
        this.score = (int)result.sessionScore;
        this.coins = result.sessionCoins.Value;
        this.distance = result.distance;
        this.powerups = powerups;
        this.lolipops = result.lolipops;
        this.uniqueParts = result.uniqueParts;
    }
}
//Class for simulating gameplay from lvl 1 without collision to balance gameplay
public class Balancer : MSingleton<Balancer>
{
    const bool ENABLED = false;
    public static bool SIMULATOR = false;
    public GameObject balanceTrigger;
    public GameObject startSimulationBtn;
    public UI_Panel_MainMenu menu;
    public PlayerController playerController;

    public int simulatedx2ScoreUpdateLvl = 0;

    public List<SimulationData> simulations = new List<SimulationData>();
    List<BalancerResult> _simulationResults = new List<BalancerResult>();
    public int simulatedScoreMultiplier = 1;

    /// <summary>
    /// Awake calls base.Awake before Initialize, so the trigger and the button start hidden and
    /// SIMULATOR is reset to false.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        Initialize();
    }

    private void Initialize()
    {
        balanceTrigger.SetActive(false);
        SIMULATOR = false;
        startSimulationBtn.SetActive(false);
    }

    public void StartSimulation()
    {
        balanceTrigger.SetActive(true);
        SIMULATOR = true;
        // The coroutine is started by its string name, so it can also be stopped by that name.
        StartCoroutine("SimulationLoop");
    }

    IEnumerator SimulationLoop()
    {
        foreach (SimulationData simulation in simulations)
        {
            Debug.Log("Starting Simulation ....");
            // Yielding on the nested coroutine makes the sets run one after another instead of
            // overlapping.
            yield return StartCoroutine("Simulate",simulation);
        }
    }
    IEnumerator Simulate(SimulationData data)
    {
        // The result list is replaced for each set, so the averages cover only the runs of this
        // set.
        _simulationResults = new List<BalancerResult>();
        // time is given in minutes. For example, 1.5 gives 90 seconds per run.
        float simulationTimeSec = data.time * 60;
        // The two multipliers are added, not multiplied. For example, 2 + 1 gives 3.
        simulatedScoreMultiplier = data.scoreMultiplayer + data.dailyBonusMultiplier;
        simulatedx2ScoreUpdateLvl = data.x2ScoreUpdateLevel;
        for (int i = 0; i < data.numberOfRuns; i++)
        {
            menu.OnButtonPlay();
            // WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shortens
            // the run.
            yield return new WaitForSeconds(simulationTimeSec);
            var result = Fasade.Instance.sesionStats.GetSessionResult();
            _simulationResults.Add(new BalancerResult(data.time, simulatedScoreMultiplier, result , Fasade.Instance.powerupManager.CollectedPowerups));
            // Ends the run before the 3 second pause, so the next OnButtonPlay starts a fresh
            // round.
            playerController.BalancerKillRemotely();

            //Wait to feel like oparations
            yield return new WaitForSeconds(3);
        }
        Debug.LogError("-------------------- Simulation set results");
        // Each average is a sum over a float count. For example, scores 100 and 150 average to
        // 125. If numberOfRuns is 0 or less, the list is empty and every average is 0/0, which is
        // NaN.
        float avgScore = _simulationResults.Sum(o => o.score) / (float)_simulationResults.Count;
        float avgCoin = _simulationResults.Sum(o => o.coins) / (float)_simulationResults.Count;
        float avgPowerups = _simulationResults.Sum(o => o.powerups) / (float)_simulationResults.Count;
        float avgLolipops = _simulationResults.Sum(o => o.lolipops) / (float)_simulationResults.Count;
        float avgUniqueParts = _simulationResults.Sum(o => o.uniqueParts) / (float)_simulationResults.Count;
        Debug.LogError("T: " + data.time + " SM: " + (data.scoreMultiplayer + data.dailyBonusMultiplier));
        Debug.LogError("Lolipops: " + _simulationResults.Sum(o => o.lolipops) +" Avg: " + avgLolipops);
        Debug.LogError("Unique parts: " + _simulationResults.Sum(o => o.uniqueParts) + " Avg: " + avgUniqueParts);
        Debug.LogError("Avg Score: " + avgScore + "Avg Coin: " + avgCoin);
        Debug.LogError("--------------------");
    }
}

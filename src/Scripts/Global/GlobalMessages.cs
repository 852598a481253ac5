/*
 * Global event hub made of static delegate fields. Any system can subscribe to them or invoke them
 * to broadcast run start, death, revive, currency and score updates, powerups, teleport phases and
 * rockets. Initialize attaches an empty handler to each delegate, so invoking one does not meet a
 * null delegate even when no real listener has subscribed. It therefore has to run before the
 * first invocation.
 */
using System;


public static class GlobalMessenger
{
    public static Action OnStartRun;
    public static Action OnResetAndLoadMainScreen;
    public static Action OnQualityProfileChanged;
    /// <summary>
    /// This field and the other generic Action fields take a one-argument handler, which is why
    /// Initialize subscribes (o) =&gt; { } to them rather than () =&gt; { }.
    /// </summary>
    public static Action<bool> OnPauseGame;
    public static Action OnPlayerKilled;
    public static Action OnRevive;
    public static Action OnBaseCurrenciesUpdated;
    public static Action OnTotalScoreUpdated;
    public static Action OnPlayerInventoryChanged;
    public static Action OnScoreMultiplayersChanged;
    public static Action OnLanguageChanged;
    public static Action OnTutorialStarted;
    public static Action OnTutorialDone;
    public static Action<GetTournamentResponseData> OnTournamentDataDownloaded;
    public static Action<PowerupType> OnPowerupActivated;
    public static Action OnTeleportStart;
    public static Action OnTeleportMiddle;
    public static Action OnTeleportEnd;
    public static Action<int> OnRocketActivated;
    public static Action<int> OnRocketDeactivated;


    /// <summary>
    /// Each call adds another no-op handler per delegate, so calling it twice only means an extra
    /// empty call on every invocation.
    /// </summary>
    public static void Initialize()
    {
        OnStartRun += () => { };
        OnResetAndLoadMainScreen += () => { };
        OnQualityProfileChanged += () => { };
        OnPauseGame += (o) => { };
        OnPlayerKilled += () => { };
        OnRevive += () => { };
        OnBaseCurrenciesUpdated += () => { };
        OnTotalScoreUpdated += () => { };
        OnPlayerInventoryChanged += () => { };
        OnScoreMultiplayersChanged += () => { };
        OnLanguageChanged += () => { };
        OnTutorialStarted += () => { };
        OnTutorialDone += () => { };
        OnTournamentDataDownloaded += (o) => { };
        OnPowerupActivated += (o) => { };

        OnTeleportStart += () => { };
        OnTeleportMiddle += () => { };
        OnTeleportEnd += () => { };

        OnRocketActivated += (o) => { };
        OnRocketDeactivated += (o) => { };


    }

    /// <summary>
    /// Mirrors Initialize line for line, applying -= with a newly written empty lambda to each
    /// delegate.
    /// </summary>
    public static void Destroy()
    {
        OnStartRun -= () => { };
        OnResetAndLoadMainScreen -= () => { };
        OnQualityProfileChanged -= () => { };
        OnPauseGame -= (o) => { };
        OnPlayerKilled -= () => { };
        OnRevive -= () => { };
        OnBaseCurrenciesUpdated -= () => { };
        OnTotalScoreUpdated -= () => { };
        OnPlayerInventoryChanged -= () => { };
        OnScoreMultiplayersChanged -= () => { };
        OnLanguageChanged -= () => { };
        OnTutorialStarted -= () => { };
        OnTutorialDone -= () => { };
        OnTournamentDataDownloaded -= (o) => { };
        OnPowerupActivated -= (o) => { };

        OnTeleportStart -= () => { };
        OnTeleportMiddle -= () => { };
        OnTeleportEnd -= () => { };

        OnRocketActivated -= (o) => { };
        OnRocketDeactivated -= (o) => { };

    }
}

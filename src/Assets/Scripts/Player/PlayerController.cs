/*
 * Central player logic: builds a finite-state machine from the State components on the same
 * object, forwards global game events to it, and decides what happens when the player touches an
 * interactive object. Contacts go through OnObjectTriggered, which destroys the obstacle while
 * _isImmortal is set, or uses up an active shield, or kills the player. A kill sets _isKilled,
 * moves the FSM to the killed state and hands off to PlayerAnimationController. Jet, speed boost
 * and teleport set and clear _isImmortal and sweep nearby objects with sphere overlaps. Update and
 * FixedUpdate advance the FSM, so the current state runs in step with the frame and physics loops.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Holds the four states; transitions are named by E_FsmTransition values converted to strings.
    /// </summary>
    private PlayerFsmMachine _fsm;
    private PlayerAnimationController _animationController;

    private StateMenu _stateMenu;
    private StateMovement _stateMovement;
    private StateKilled _stateKilled;
    private StatePaused _statePaused;

    /// <summary>
    /// Set during jet, speed boost and teleport; an obstacle touched during that time is destroyed
    /// instead of killing the player.
    /// </summary>
    private bool _isImmortal = false;
    /// <summary>
    /// Set on death and cleared on start and revive; while it is set, OnObjectTriggered ignores
    /// every object.
    /// </summary>
    private bool _isKilled = false;
    private bool _isInvisible = false;

    void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnPauseGame += OnPauseGame;
        GlobalMessenger.OnRevive += OnRevive;
        GlobalMessenger.OnTeleportStart += OnTeleportStart;
        GlobalMessenger.OnTeleportMiddle += OnTeleportMiddle;
        GlobalMessenger.OnTeleportEnd += OnTeleportEnd;

        _animationController = GetComponent<PlayerAnimationController>();

        _stateMenu = GetComponent<StateMenu>();
        _stateMovement = GetComponent<StateMovement>();
        _stateKilled = GetComponent<StateKilled>();
        _statePaused = GetComponent<StatePaused>();

        // Transition graph: Menu to Movement, Movement to Killed or Paused, and Killed or Paused
        // back to Movement. Names come from E_FsmTransition.ToString(), the same conversion
        // FsmTransition uses, so both sides match.
        _fsm = new PlayerFsmMachine();
        _fsm.AddState(_stateMenu);
        _fsm.AddState(_stateMovement);
        _fsm.AddState(_stateKilled);
        _fsm.AddState(_statePaused);

        _stateMenu.AddTransition(new PribeNex.FsmTransition(E_FsmTransition.toMovement.ToString(), _stateMovement));
        _stateMovement.AddTransition(new PribeNex.FsmTransition(E_FsmTransition.toKilled.ToString(), _stateKilled));
        _stateMovement.AddTransition(new PribeNex.FsmTransition(E_FsmTransition.toPaused.ToString(), _statePaused));
        _stateKilled.AddTransition(new PribeNex.FsmTransition(E_FsmTransition.toMovement.ToString(), _stateMovement));
        _statePaused.AddTransition(new PribeNex.FsmTransition(E_FsmTransition.toMovement.ToString(), _stateMovement));
    }

    public void ActivateJet(float gameSpeed)
    {
        _stateMovement.SetGameSpeed(gameSpeed);
        _isImmortal = true;
        _animationController.PlayJetAnimation();
        // Clears every obstacle within 75 units of the player when the jet starts, and again at
        // the same radius when it ends.
        DestroyObstaclesInArea(75);
    }

    public void DeactivateJet()
    {
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit, 0);
        _isImmortal = false;
        _animationController.StopJetAnimation();
        DestroyObstaclesInArea(75);
        Fasade.Instance.fxController.CreatePlayerPuffFx();
    }

    public void ActivateSpeedBoost(float gameSpeed)
	{
	    _stateMovement.SetGameSpeed(gameSpeed);
	    _isImmortal = true;
	}

	public void DeactivateSpeedBoost()
	{
		// Obstacles within 50 units are destroyed first, so immortality ends with the nearby area
		// free of obstacles.
		DestroyObstaclesInArea(50);
		_isImmortal = false;
	}

    /// <summary>
    /// Immortality covers the whole span from teleport start to end; footstep emission goes to 0
    /// here and back to 7 at the end.
    /// </summary>
    private void OnTeleportStart()
    {
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit, 0);
        _isImmortal = true;
        Fasade.Instance.fxController.PlayPortalFx();
        Fasade.Instance.fxController.SetFootstepsParticleEmmision(0);
    }

    private void OnTeleportMiddle()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.PortalOut);

        // Deactivates every interactive object within 70 units, not just obstacles, and plays no
        // explosion sound.
        ClearAllObjectsInArea(70);
    }

    private void OnTeleportEnd()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.SmallExplosion);

        Fasade.Instance.fxController.ShakeCamera(ShakeType.Revive, 0);
        Fasade.Instance.fxController.PlayPortalFx();
        _isImmortal = false;
        Fasade.Instance.fxController.SetFootstepsParticleEmmision(7);
    }

    public void FsmTransition(E_FsmTransition transition)
    {
        // The enum's name has to match a transition that Awake added to the current state.
        _fsm.DoTransition(transition.ToString());
    }

    /// <summary>
    /// Checks run in a fixed order. A killed or invisible player ignores everything. An obstacle is
    /// destroyed when the player is immortal; otherwise an active shield is used up and obstacles
    /// within 50 units are cleared; otherwise the player dies. Coins, items and tutorial triggers
    /// are consumed, and environment objects are destroyed with a light haptic.
    /// </summary>
    public void OnObjectTriggered(BaseInteractiveObject o, int playerID)
    {
        if (_isKilled || _isInvisible)
        {
            return;
        }

        switch (o.Type)
        {
            case InteractiveObjectType.Obstacle:
                if (_isImmortal)
                {
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
                    PribeNex.HapticManager.Impact(PribeNex.ImpactFeedback.Medium);

                    o.Destroy();
                }
                else if (ShieldController.Instance.isActivated)
                {
                    ShieldController.Instance.DeactivateShield();
                    Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit, 0);
				    DestroyObstaclesInArea(50);
                    PribeNex.HapticManager.Impact(PribeNex.ImpactFeedback.Medium);
                }
                else
                {
                    PribeNex.HapticManager.Impact(PribeNex.ImpactFeedback.Medium);
                    // Set before OnPlayerKilled so that any further trigger in the same frame hits
                    // the early return above.
                    _isKilled = true;
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.GetHit);
                    OnPlayerKilled();
                }
                break;

            case InteractiveObjectType.Coin:
                o.Consume();
                break;

            case InteractiveObjectType.Item:
                o.Consume();
                break;

            case InteractiveObjectType.TutorialTrigger:
                o.Consume();
                break;

            case InteractiveObjectType.EnviroObject:
                SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
                PribeNex.HapticManager.Impact(PribeNex.ImpactFeedback.Light);
                o.Destroy();
                break;
        }
    }

    /// <summary>
    /// Follows the same death path as an obstacle hit, but without the haptic or the _isKilled
    /// check.
    /// </summary>
    public void BalancerKillRemotely()
    {
        _isKilled = true;
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.GetHit);
        OnPlayerKilled();
    }

    public void OnUnlockInputTriggered()
    {
        // Outside the tutorial, removes every input lock, including the four added by OnStartRun.
        if (!TutorialManager.IS_IN_TUTORIAL)
            _stateMovement.currentLock.Clear();
    }

    /// <summary>
    /// Order: the gameplay manager is told first, then the FSM moves from Movement to Killed, then
    /// the death animation starts.
    /// </summary>
    void OnPlayerKilled()
    {
        Fasade.Instance.fxController.CreatePlayerPuffFx();
        Fasade.Instance.gamePlayManager.OnPlayerKilled();
        FsmTransition(E_FsmTransition.toKilled);
        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit, 0);
        _animationController.OnPlayerKilled();
    }

    public void OnKilledAnimationDone()
    {
        Fasade.Instance.gamePlayManager.OnKilledAnimationDone();
    }

	/// <summary>
	/// Finds colliders in a sphere of radius area around the player and destroys those whose
	/// BaseInteractiveObject is an Obstacle. The explosion sound plays even when none are found.
	/// </summary>
	public void DestroyObstaclesInArea(float area)
	{
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
	    Collider[] cols = Physics.OverlapSphere(transform.position, area);
		foreach (Collider col in cols)
		{
			BaseInteractiveObject o = col.GetComponent<BaseInteractiveObject>();
			if (o != null && o.Type == InteractiveObjectType.Obstacle)
			{
			    o.Destroy();
			}
		}
	}


    public void ClearAllObjectsInArea(float area)
    {
        // Uses the same sphere search as DestroyObstaclesInArea, but deactivates every interactive
        // object found, whatever its type.
        Collider[] cols = Physics.OverlapSphere(transform.position, area);
        foreach (Collider col in cols)
        {
            BaseInteractiveObject o = col.GetComponent<BaseInteractiveObject>();
            if (o != null)
            {
                o.Deactivate();
            }
        }
    }

    void OnResetAndLoadMainScreen()
    {
   		_isImmortal = false;

   		_stateMovement.ResetPlayerRotator();

        transform.position = Vector3.zero;
        // No transition added in Awake leads to the menu state, so the FSM is run directly from it
        // rather than through FsmTransition.
        _fsm.RunFSM(_stateMenu);
    }

    void OnStartRun()
    {
    	_isKilled = false;
    	_isInvisible = false;

        FsmTransition(E_FsmTransition.toMovement);
        // A new run starts with all four directions locked; OnUnlockInputTriggered is what clears
        // them.
        _stateMovement.currentLock.Clear();
        _stateMovement.currentLock.Add(InputLock.LockDown);
        _stateMovement.currentLock.Add(InputLock.LockUp);
        _stateMovement.currentLock.Add(InputLock.LockLeft);
        _stateMovement.currentLock.Add(InputLock.LockRight);
    }

    void OnPauseGame(bool isPaused)
    {
        if (isPaused)
            FsmTransition(E_FsmTransition.toPaused);
        else
            FsmTransition(E_FsmTransition.toMovement);
    }

    private void OnRevive()
    {
		_isKilled = false;

        Fasade.Instance.fxController.ShakeCamera(ShakeType.Revive, 0);
        Fasade.Instance.fxController.CreatePlayerPuffFx();

		// Revive clears obstacles within 80 units, the widest sweep here, before moving from
		// Killed back to Movement.
		DestroyObstaclesInArea(80);

		FsmTransition(E_FsmTransition.toMovement);
    }

    void Update()
    {
        _fsm.FsmUpdate();
    }

    void FixedUpdate()
    {
        _fsm.FsmFixedUpdate();
    }

    void OnDestroy()
    {
        // Mirrors the seven subscriptions made in Awake.
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnPauseGame -= OnPauseGame;
        GlobalMessenger.OnRevive -= OnRevive;
        GlobalMessenger.OnTeleportStart -= OnTeleportStart;
        GlobalMessenger.OnTeleportMiddle -= OnTeleportMiddle;
        GlobalMessenger.OnTeleportEnd -= OnTeleportEnd;
    }
}

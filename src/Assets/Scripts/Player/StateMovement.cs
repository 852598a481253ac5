/*
 * Player state for running. While current, it reads swipes from LeanTouch and moves the
 * CharacterController. A swipe up jumps, a swipe down slides, and a sideways swipe picks one of
 * three lanes in localTargets. Each frame, OnUpdateState applies gravity, eases x toward the
 * chosen lane and moves forward at the speed set by progression or SetGameSpeed. Touch handlers
 * are added in OnEnterState and removed in OnExitState, so the FSM must pair those calls.
 */
using Lean.Touch;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;

public sealed class StateMovement : PlayerFsmState, IProgressionObject
{
    public Vector2 playerSpeedRange;
    public Transform playerRotator;
    public UI_Panel_InGame gamePlayPanel;
    public Animator playerTriggerAnimation;
    public PlayerAnimationController _animationController;

    public CharacterController characterController;
    /// <summary>
    /// A direction listed here blocks the matching swipe. The swipe is still consumed, so nothing
    /// else fires for it.
    /// </summary>
    public List<InputLock> currentLock = new List<InputLock>();

    private bool _brokenJump;

    public Transform[] localTargets;
    public float jumpSpeed = 8.0f;
    public float slideSpeed = 8.0f;
    public float gravity = 20.0f;
    public float moveSpeed = 6.0f;
    private Vector3 moveDirection = Vector3.zero;

    /// <summary>
    /// The lane index runs 0 to 2 and starts in the middle lane, 1. _lastLocalTarget holds the lane
    /// from before the latest swipe, for BounceBack.
    /// </summary>
    private int _currentLocalTarget = 1;
    private int _lastLocalTarget = 1;

    private bool _isJumping;
    private bool _isSliding;

    private float _currentPlayerSpeed = 12;
    private LeanFinger _swipingFinger;

    public void ResetPlayerRotator()
    {
        _brokenJump = false;
        _isSliding = false;
        _isJumping = false;
        _currentLocalTarget = 1;
        _lastLocalTarget = 1;
        playerRotator.localPosition = new Vector3(0, 0, -10);
    }

    public override void OnEnterState(string fromState)
    {
        _swipingFinger = null;
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerSet += OnFingerSet;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    public override void OnExitState(string toState)
    {
        _swipingFinger = null;
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerSet -= OnFingerSet;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    public void OnFingerDown(LeanFinger finger)
    {
        _swipingFinger = finger;
    }

    public void OnFingerSet(LeanFinger finger)
    {
        if (finger == _swipingFinger)
        {
            float swipeThreshold = LeanTouch.Instance.SwipeThreshold;
            float tapThreshold = LeanTouch.Instance.TapThreshold;

            // This is the finger's screen movement over the most recent TapThreshold seconds of
            // its snapshots.
            var delta = finger.GetSnapshotScreenDelta(tapThreshold);
            if (delta.magnitude > swipeThreshold)
            {
                // Vertical tests come first, so a 45 degree up-right swipe (y about 0.71) jumps.
                // An up swipe while already jumping falls through to the sideways tests. Only one
                // action fires, and the finger is then dropped so holding it does not repeat the
                // action.
                if (delta.normalized.y > 0.5f && !_isJumping)
                {
                    if (!currentLock.Contains(InputLock.LockUp))
                    {
                        OnJump();
                    }
                }
                else if (delta.normalized.y < -0.5f && !_isSliding)
                {
                    if (!currentLock.Contains(InputLock.LockDown))
                    {
                        OnSlide();
                    }
                }
                else if (delta.normalized.x > 0.5f)
                {
                    if (!currentLock.Contains(InputLock.LockRight))
                    {
                        OnHorizontalSwipe(1);
                    }
                }
                else if (delta.normalized.x < -0.5f)
                {
                    if (!currentLock.Contains(InputLock.LockLeft))
                    {
                        OnHorizontalSwipe(-1);
                    }
                }
                _swipingFinger = null;
            }
        }
    }

    public void OnFingerUp(LeanFinger finger)
    {
        if (finger == _swipingFinger)
        {
            _swipingFinger = null;
        }
    }

    public override void OnUpdateState()
    {
        // Movement halts whenever the time scale is anything other than exactly 1.
        if (Time.timeScale != 1f)
            return;

        // SetJumpFlag sets _isJumping 0.1 s after takeoff, so the grounded check at launch does
        // not end the jump at once.
        if (_isJumping)
        {
            if (characterController.isGrounded)
            {
                _isJumping = false;
                OnJumpDone();
            }
        }

        // A jump cut short by a slide lands with a bounce sound, a camera shake and a ground
        // effect.
        if (_brokenJump)
        {
            if (characterController.isGrounded)
            {
                SoundManager.Instance.PlaySingleSfx(Sfx_Single.BounceWall);
                _brokenJump = false;
                CameraShake.action.Shake(ShakeType.SmallHit);
                Fasade.Instance.fxController.OnHitGround();
            }
        }

        // Gravity builds up every frame. A jump overwrites moveDirection.y with jumpSpeed, and a
        // slide with -slideSpeed.
        moveDirection.y -= gravity * Time.deltaTime;

        characterController.Move(moveDirection * Time.deltaTime);

        // The lerp factor is moveSpeed times deltaTime. At 6 and 60 fps that closes about a tenth
        // of the remaining gap to the lane each frame.
        characterController.transform.position = Vector3.Lerp(characterController.transform.position,
            new Vector3(localTargets[_currentLocalTarget].position.x,
                characterController.transform.position.y,
                characterController.transform.position.z),
            moveSpeed * Time.deltaTime);


        var t = transform;
        var p = t.position;
        // Forward motion sets this transform's position directly, at _currentPlayerSpeed units per
        // second.
        p = Vector3.MoveTowards(p, p + Vector3.forward, _currentPlayerSpeed * Time.deltaTime);
        t.position = p;
    }

    public override void OnFixedUpdateState()
    {
    }

    public override void OnPauseState()
    {
    }

    public override void OnResumeState()
    {
    }

    public void SetGameSpeed(float gameSpeed)
    {
        _currentPlayerSpeed = gameSpeed;
    }

    public void BounceBack()
    {
        Fasade.Instance.fxController.CreatePlayerPuffFx();
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.BounceWall);
        CameraShake.action.Shake(ShakeType.SmallHit);
        // This returns to the lane held before the last swipe. Calling it twice goes back no
        // further.
        _currentLocalTarget = _lastLocalTarget;
    }

    public void OnHorizontalSwipe(int direction)
    {
        if (direction == 0)
        {
            return;
        }
        if (TutorialManager.IS_IN_TUTORIAL)
        {
            TutorialManager.Instance.OnSwipe(direction);
        }
        SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);
        _lastLocalTarget = _currentLocalTarget;
        var dir = _currentLocalTarget + direction;
        // A swipe past an edge lane is ignored, yet _lastLocalTarget is still set to the current
        // lane.
        if (dir >= 0 && dir < 3)
        {
            _currentLocalTarget = dir;
        }
    }

    public void OnJump()
    {

        if (TutorialManager.IS_IN_TUTORIAL) {
            TutorialManager.Instance.OnSwipeUp();
        }


        var pManager = Fasade.Instance.powerupManager;
        // No jump is allowed while a jet or boost powerup is active, though the tutorial hook
        // above still runs.
        if (pManager.isPowerupActivated(PowerupType.Jet) ||
            pManager.isPowerupActivated(PowerupType.SpeedBoost) ||
            pManager.isPowerupActivated(PowerupType.StartBoost))
        {
            return;
        }

        if (characterController.isGrounded)
        {
            if (_isSliding)
            {
                OnSlideDone();
            }

            SoundManager.Instance.PlaySingleSfx(Sfx_Single.Jump);
            CancelInvoke("SetJumpFlag");
            // Cancelling first leaves only one pending SetJumpFlag.
            Invoke("SetJumpFlag", 0.1f);
            moveDirection.y = jumpSpeed;
            Fasade.Instance.fxController.SetFootstepsParticleEmmision(0);

            _animationController.PlayJumpAnimation();
            playerTriggerAnimation.SetInteger("state", 0);
        }
    }

    private void SetJumpFlag()
    {
        _isJumping = true;
    }

    public void OnJumpDone()
    {
        Fasade.Instance.fxController.SetFootstepsParticleEmmision(7);
        playerTriggerAnimation.SetInteger("state", 0);
    }

    public void OnSlide()
    {

        if (TutorialManager.IS_IN_TUTORIAL) {
            TutorialManager.Instance.OnSwipeDown();
        }
        var pManager = Fasade.Instance.powerupManager;
        if (pManager.isPowerupActivated(PowerupType.Jet) ||
            pManager.isPowerupActivated(PowerupType.SpeedBoost) ||
            pManager.isPowerupActivated(PowerupType.StartBoost))
        {
            return;
        }

        // Cancelling the pending flag stops a slide right after takeoff from later marking a jump
        // that is already over.
        CancelInvoke("SetJumpFlag");

        // Sliding mid-jump forces the player down and marks a broken jump, which OnUpdateState
        // finishes on landing.
        if (_isJumping)
        {
            _brokenJump = true;
            _isJumping = false;
            OnJumpDone();
        }

        moveDirection.y = -slideSpeed;
        // _isSliding stays true until OnSlideDone, which in this class only a grounded OnJump
        // calls. Down swipes are ignored until then.
        _isSliding = true;
        Fasade.Instance.fxController.SetFootstepsParticleEmmision(15);

        _animationController.PlaySlideAnimation();

        SoundManager.Instance.PlayRandomSfx(Sfx_Random.PopupShowHide);
        playerTriggerAnimation.SetInteger("state", 1);
    }

    public void OnSlideDone()
    {
        _isSliding = false;
        Fasade.Instance.fxController.SetFootstepsParticleEmmision(7);
        playerTriggerAnimation.SetInteger("state", 0);
    }


    public void ApplyProgression(float currentProgression)
    {
        var diff = playerSpeedRange.y - playerSpeedRange.x;

        // Speed is interpolated linearly over playerSpeedRange. For example, with a range of (10,
        // 20), a progression of 0.3 gives 13; values outside 0 to 1 go past the range.
        _currentPlayerSpeed = playerSpeedRange.x + currentProgression * diff;
    }
}

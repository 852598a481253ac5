/*
 * Drives the player's visual side in response to game events: the character animator, its shadow,
 * the camera animators, and the teleport, death and broken-glass effects. Awake subscribes six
 * handlers to static GlobalMessenger and SkinReferenceHolder events, and OnDestroy removes the
 * same six. OnStartRun and OnRevive turn on the Update look rotation toward world forward.
 * OnPlayerKilled turns it off and moves the character under a random killed target, and
 * OnResetAndLoadMainScreen undoes both through SetStartPositions. A skin change swaps in new
 * renderers, a new animator and a new eye animator, so every later call acts on the newest skin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAnimationController : MonoBehaviour
{
    [HideInInspector]
    public List<Renderer> renderers = new List<Renderer>();

    public Animator animator;
    public Animator shadowAnimator;
    public Animator cameraAnimator;

    public Transform orginalPatrent;

    /// <summary>
    /// One entry is picked at random on death, and the same index also picks the brokenGlasFx
    /// entry, so brokenGlasFx needs at least as many entries, in matching order.
    /// </summary>
    public Transform[] killedTargets;

    public Animator eyeSlot;

    private bool _updateLook;

    /// <summary>
    /// Slerp rate used by Update; it starts at 7, ramps to 50 during a run and is set back to 7 on
    /// reset.
    /// </summary>
    public float _lookUpdateSpeed = 7;

    public Animator cameraHitContainer;
    public List<GameObject> brokenGlasFx;

    public Animator teleportAnimator;

    void Awake()
    {
        GlobalMessenger.OnRevive += OnRevive;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        SkinReferenceHolder.onSkinCreated += OnNewSkinCreated;
        GlobalMessenger.OnTeleportStart += OnTeleportStart;
        GlobalMessenger.OnTeleportEnd += OnTeleportEnd;
    }

    void OnTeleportStart()
    {
        teleportAnimator.Play("Hide", 0, 0);
        // Calls the method by name after 0.2 s, so the Hide animation plays before the renderers
        // are switched off.
        Invoke("OnStartTeleportAnimationDone",0.2f);

    }

    void OnStartTeleportAnimationDone()
    {
        renderers.ForEach(o => o.enabled = false);

        shadowAnimator.Play("Hided", 0, 0);
    }
    void OnTeleportEnd()
    {
        teleportAnimator.Play("Show", 0, 0);
        renderers.ForEach(o => o.enabled = true);
        shadowAnimator.Play("Run", 0, 0);
    }

    void OnNewSkinCreated(SkinReferenceHolder skinReferences)
    {
        renderers.Clear();

        // Taken by reference from the skin holder, so later enabling and disabling acts on that
        // skin's renderers.
        renderers = skinReferences.skinRenderers;
        animator = skinReferences.skinAnimator;
        eyeSlot = skinReferences.eyeAnimator;
    }

    private void Update()
    {
        if(!_updateLook) return;

        Transform playerT = animator.transform;
        // While _updateLook is set, each frame turns the character toward world forward by a
        // fraction equal to _lookUpdateSpeed times the frame time. At 7 and 60 fps that is about
        // 0.12 of the remaining angle per frame; at 50 it is about 0.83.
        Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward);
        playerT.rotation = Quaternion.Slerp(playerT.rotation, targetRotation, _lookUpdateSpeed * Time.deltaTime);
    }

    IEnumerator LerpToInGamePositionOverTime(float t)
    {
        Transform tA = animator.transform;
        float elapsedTime = 0;

        Vector3 startingPosA = tA.localPosition;

        while (elapsedTime < t)
        {
            // Always lerps from the position captured at the start, so progress is linear: with t
            // = 1, half a second in, the character is halfway to the parent's origin.
            tA.localPosition = Vector3.Lerp(startingPosA, Vector3.zero, elapsedTime / t);

            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Ramps _lookUpdateSpeed linearly from its current value to 50 over 3 s, then pins it at 50.
    /// Starting from 7, for example, it is 28.5 at 1.5 s.
    /// </summary>
    IEnumerator LerpRotationSpeed()
    {
        float t = 3;
        float elapsedTime = 0f;

        float start = _lookUpdateSpeed;
        float end = 50f;

        while (elapsedTime < t)
        {
            _lookUpdateSpeed = Mathf.Lerp(start, end, elapsedTime / t);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        _lookUpdateSpeed = end;
    }

    public void OnPlayerKilled()
    {
        if (eyeSlot != null)
        {
            eyeSlot.gameObject.SetActive(true);
        }
        cameraAnimator.SetTrigger("OnKilled");

        // Pulls the character two units back along world forward before the killed animation and
        // the reparenting.
        animator.transform.position -= Vector3.forward * 2;
        animator.SetTrigger("Killed");
        shadowAnimator.Play("Hided",0,0);

        StartCoroutine("LerpToKolledPoint", animator.transform);

        // Stops Update from rotating the character while it is parented to the killed target.
        _updateLook = false;
    }

    IEnumerator LerpToKolledPoint(Transform player)
    {
        float t = 0.75f;
        float elapsedTime = 0;

        Fasade.Instance.fxController.ShakeCamera(ShakeType.GetHit, 0.45f);

        // Random.Range with int bounds excludes the maximum, so the index covers every
        // killedTargets entry and nothing beyond.
        int targetID = Random.Range(0, killedTargets.Length);

        player.parent = killedTargets[targetID];

        StartCoroutine("EnableBrokenGlasS",targetID);

        while (elapsedTime < t)
        {
            // Each frame lerps from the current local pose, not the start, by a growing fraction,
            // so the character closes in faster as time passes. The assignments after the loop
            // place it exactly on the target.
            player.localPosition = Vector3.Lerp(player.localPosition, Vector3.zero, elapsedTime / t);
            player.localEulerAngles = Vector3.Lerp(player.localEulerAngles, Vector3.zero, elapsedTime / t);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        player.localPosition = Vector3.zero;
        player.localEulerAngles = Vector3.zero;

        cameraHitContainer.Play("Hide",0,0);
    }

    public IEnumerator EnableBrokenGlasS(int id)
    {
        // The glass appears 0.4 s into the 0.75 s move toward the target, together with a medium
        // haptic and the glass sound.
        yield return new WaitForSeconds(0.4f);
        PribeNex.HapticManager.Impact(PribeNex.ImpactFeedback.Medium);
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.HitGlass); 

        brokenGlasFx[id].SetActive(true);
    }

    public void PlayJetAnimation()
    {
        cameraAnimator.SetTrigger("Jet");
        animator.Play("Jet", 0, 0);
        shadowAnimator.Play("Hided", 0, 0);
    }
    public void StopJetAnimation()
    {
        cameraAnimator.SetTrigger("InGame");
        animator.CrossFade("Run", 0.02f);
        shadowAnimator.Play("Run", 0, 0);
    }

    public void PlayJumpAnimation()
    {
        shadowAnimator.CrossFade("Jump", 0.2f);
        animator.SetTrigger("Jump");
    }

    public void PlaySlideAnimation()
    {
        shadowAnimator.CrossFade("Slide", 0.05f);
        animator.CrossFade("Slide", 0.1f,0,0.2f);
    }

    void OnResetAndLoadMainScreen()
    {
        if (eyeSlot != null)
        {
            eyeSlot.gameObject.SetActive(true);
        }

        brokenGlasFx.ForEach(o=>o.SetActive(false));

        shadowAnimator.Play("Idle",0,0);

        // Stopping by name works here because both coroutines were started with StartCoroutine by
        // name.
        StopCoroutine("LerpToInGamePositionOverTime");
        StopCoroutine("LerpRotationSpeed");

        _lookUpdateSpeed = 7;
        _updateLook = false;

        // Clears pending triggers so that a queued InGame, Jet or OnKilled does not fire on the
        // camera after it is forced into Menu.
        cameraAnimator.ResetTrigger("InGame");
        cameraAnimator.ResetTrigger("Jet");
        cameraAnimator.ResetTrigger("OnKilled");
        cameraAnimator.Play("Menu", 0, 0f);

        cameraHitContainer.Play("Idle",0,0);

        SetStartPositions();
    }

    public void SetStartPositions()
    {
        // Undoes the reparenting done on death and puts the character back at its local origin,
        // facing 180 degrees about Y.
        animator.transform.parent = orginalPatrent;

        animator.transform.localPosition = new Vector3(0, 0, 0);
        animator.transform.localEulerAngles = new Vector3(0, 180f, 0);
        // Starts Idle at a random normalized time between 0 and 0.99 rather than at the clip
        // start.
        animator.Play("Idle",0,Random.Range(0,0.99f));
    }

    void OnStartRun()
    {
        if (eyeSlot != null)
        {
            eyeSlot.gameObject.SetActive(false);
        }

        shadowAnimator.Play("Run",0,0);

        // The turn rate grows toward 50 over 3 s while the one-second coroutine below moves the
        // character to its local origin.
        StartCoroutine("LerpRotationSpeed");
        _updateLook = true;

        animator.CrossFade("Run", 0.01f);

        cameraAnimator.SetTrigger("InGame");

        StartCoroutine("LerpToInGamePositionOverTime",1);
    }

    void OnRevive()
    {
        if (eyeSlot != null)
        {
            eyeSlot.gameObject.SetActive(false);
        }

        brokenGlasFx.ForEach(o => o.SetActive(false));

        shadowAnimator.Play("Run",0,0);

        cameraHitContainer.Play("Idle",0,0);

        // The death path parented the character to a killed target, so it returns to
        // orginalPatrent here. Its facing is restored by Update's look rotation, which is enabled
        // below.
        animator.transform.parent = orginalPatrent;

        animator.Play("Run", 0, 0);
        animator.transform.localPosition = Vector3.zero;

        cameraAnimator.SetTrigger("InGame");

        _updateLook = true;
    }

    void OnDestroy()
    {
        // Removes exactly the handlers that Awake added.
        GlobalMessenger.OnRevive -= OnRevive;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        SkinReferenceHolder.onSkinCreated -= OnNewSkinCreated;
        GlobalMessenger.OnTeleportStart -= OnTeleportStart;
        GlobalMessenger.OnTeleportEnd -= OnTeleportEnd;
    }

}

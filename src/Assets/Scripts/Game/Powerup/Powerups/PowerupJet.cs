/*
 * Runs the jetpack powerup. Activation plays a puff and the jet loop, hands the player controller
 * an override speed, freezes progression, shows the jet model and lifts the player pivot to height
 * 16 over 0.9 seconds. Deactivate works in two stages: it stops jet spawning and lowers the pivot
 * to 0 over 0.5 seconds, and only when that coroutine ends does LateDeactivate unfreeze
 * progression, turn the jet off in the player and run the base deactivation. Clear cuts this short
 * by stopping every coroutine and undoing state at once. The jet model reference is replaced
 * whenever a new skin reports being created.
 */
using UnityEngine;
using System.Collections;
using System;
//Jetpack powerup
public class PowerupJet : BasePowerup
{
    public Transform playerPivot;
    //JetpackObject
    public GameObject jetObject;
    /// <summary>
    /// Speed handed to the player controller for as long as the jet is active.
    /// </summary>
    private float _gameSpeedOverrided = 33f;

    public override PowerupType Type
    {
        get { return PowerupType.Jet; }
    }

    private void Awake()
    {
        SkinReferenceHolder.onSkinCreated += this.OnNewSkinCreated;
    }
    private void OnNewSkinCreated(SkinReferenceHolder skinReferences)
    {
        jetObject = skinReferences.jetObject;
    }

    public override void Activate(float time)
    {
        //Create fx burst used in start boost
        Fasade.Instance.fxController.CreatePlayerPuffFx();
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.JetLoop);

        //activate powerup
        base.Activate(time);
        //Activate jetpack
        Fasade.Instance.playerController.ActivateJet(_gameSpeedOverrided);
        //Freez progression
        Fasade.Instance.progressionManager.FreezeProgression();
        //Activate model and lerp in player position
        jetObject.SetActive(true);
        StartCoroutine("ActivateLerp");
    }
    public override void Deactivate()
    {
        SoundManager.Instance.PauseSingleFx(Sfx_Single.JetLoop);
        //Stop jet spawning
        Fasade.Instance.interactiveManager.StopJetSpawning();
        //lerp out the player
        StartCoroutine("DeactivateLerp");
    }
    //Called in corutine called after player smooth return to ground
    public void LateDeactivate()
    {
        Fasade.Instance.progressionManager.UnfreezeProgression();
        //Disable jetpack in player
        Fasade.Instance.playerController.DeactivateJet();
        base.Deactivate();
    }
    //Clear and disable all
    public override void Clear()
    {
        // Stops a lift or landing coroutine that is still running, so LateDeactivate will not fire
        // after a Clear.
        StopAllCoroutines();
        SoundManager.Instance.PauseSingleFx(Sfx_Single.JetLoop);
        //Clear jet spawning
        Fasade.Instance.interactiveManager.ClearJetSpawning();
        //Unfreez progression
        Fasade.Instance.progressionManager.UnfreezeProgression();
        //set invisible
        jetObject.SetActive(false);
        base.Clear();
    }

    IEnumerator ActivateLerp()
    {
        float t = 0.9f;
        float elapsedTime = 0f;
        float start = playerPivot.position.y;
        float end = 16f;

        while (elapsedTime < t)
        {
            // The height follows elapsed/duration. Starting from y 0, after 0.45 of the 0.9
            // seconds the pivot sits at y 8.
            playerPivot.position = new Vector3(playerPivot.position.x, Mathf.Lerp(start, end, elapsedTime / t), playerPivot.position.z);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The loop exits before the ratio reaches 1, so the final height is set exactly here.
        playerPivot.position = new Vector3(playerPivot.position.x, end, playerPivot.position.z);
    }

    IEnumerator DeactivateLerp()
    {
        float t = 0.5f;
        float elapsedTime = 0f;
        float start = playerPivot.position.y;
        float end = 0f;
        while (elapsedTime < t)
        {
            playerPivot.position = new Vector3(playerPivot.position.x, Mathf.Lerp(start, end, elapsedTime / t), playerPivot.position.z);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        playerPivot.position = new Vector3(playerPivot.position.x, end, playerPivot.position.z);
        LateDeactivate();
    }
    private void OnDestroy()
    {
        SkinReferenceHolder.onSkinCreated -= this.OnNewSkinCreated;
    }
}

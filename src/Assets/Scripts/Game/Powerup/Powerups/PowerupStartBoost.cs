using UnityEngine;
using System;
//Start Boost powerup
public class PowerupStartBoost : BasePowerup
{
    public GameObject fx;
    //Player skin
    public SkinReferenceHolder playerReferenceHolder;
    /// <summary>
    /// Game speed passed to the player controller while boosted. It is the same value as the speed
    /// boost.
    /// </summary>
    private float _gameSpeedOverrided = 80f;

    public override PowerupType Type
    {
        get { return PowerupType.StartBoost; }
    }

    /// <summary>
    /// Keeps playerReferenceHolder pointing at the current skin, so the renderers hidden and
    /// restored are the ones on screen.
    /// </summary>
    private void Awake()
    {
        SkinReferenceHolder.onSkinCreated += this.OnNewSkinCreated;
    }
    private void OnNewSkinCreated(SkinReferenceHolder skinReferences)
    {
        playerReferenceHolder = skinReferences;
    }

    /// <summary>
    /// Activated from the pre-level menu through PowerupManager. Freezes progression until
    /// Deactivate or Clear.
    /// </summary>
    public override void Activate(float time)
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.WindLoop);

        base.Activate(time);
        //Activate speed Boost in player controller
        Fasade.Instance.playerController.ActivateSpeedBoost(_gameSpeedOverrided);
        Fasade.Instance.progressionManager.FreezeProgression();
        //Magnetize added coins in player
        Coin._currentLerpSpeed = 20f;
        fx.SetActive(true);
        // The reference is null until it is assigned or a skin is created. In that case the player
        // model stays visible.
        if (playerReferenceHolder != null)
        {
            //disable original player model
            foreach (Renderer rend in playerReferenceHolder.skinRenderers)
            {
                rend.enabled = false;
            }
        }
    }
    /// <summary>
    /// Order: puff, speed off, progression unfrozen, model shown again, then base timers.
    /// </summary>
    public override void Deactivate()
    {
        SoundManager.Instance.PauseSingleFx(Sfx_Single.WindLoop);
        //Create fx burst
        Fasade.Instance.fxController.CreatePlayerPuffFx();
        //Disable  speed Boost in player
        Fasade.Instance.playerController.DeactivateSpeedBoost();
        Fasade.Instance.progressionManager.UnfreezeProgression();
        fx.SetActive(false);
        if (playerReferenceHolder != null)
        {
            //actiavte original player model
            foreach (Renderer rend in playerReferenceHolder.skinRenderers)
            {
                rend.enabled = true;
            }
        }
        //Call base method for timers etc
        base.Deactivate();
    }
    //CLear and disable all
    public override void Clear()
    {
        SoundManager.Instance.PauseSingleFx(Sfx_Single.WindLoop);
        //Disable  speed Boost in player
        Fasade.Instance.playerController.DeactivateSpeedBoost();
        Fasade.Instance.progressionManager.UnfreezeProgression();
        //Deactivate particles
        fx.SetActive(false);
        if (playerReferenceHolder != null)
        {
            //actiavte original player model
            foreach (Renderer rend in playerReferenceHolder.skinRenderers)
            {
                rend.enabled = true;
            }
        }
        //call base method to cleear
        base.Clear();
    }
    private void OnDestroy()
    {
        SkinReferenceHolder.onSkinCreated -= this.OnNewSkinCreated;
    }
}

/*
 * Turns the magnet on by widening its capsule collider radius from 1.3 to 9 and showing the fx
 * object. Deactivate only hides the fx. The radius goes back to 1.3 in Clear, which also hides the
 * fx before the base clear runs.
 */
using UnityEngine;
using System;
//Magnet powerup
public class PowerupMagnet : BasePowerup
{
    //Magnet fx
    public GameObject fx;
    public CapsuleCollider magnetCollider;
    private float _activatedSize = 9f;
    private float _deactivatedSize = 1.3f;
    public override PowerupType Type
    {
        get { return PowerupType.Magnet; }
    }

    public override void Activate(float time)
    {
        base.Activate(time);
        magnetCollider.radius = _activatedSize;
        //Activate model and particles
        fx.SetActive(true);
    }
    public override void Deactivate()
    {
        //Disable Model and particles
        fx.SetActive(false);
        base.Deactivate();
    }
    public override void Pause()
    {
        base.Pause();
    }
    public override void Resume()
    {
        base.Resume();
    }

    public override void Clear()
    {
        magnetCollider.radius = _deactivatedSize;
        fx.SetActive(false);
        base.Clear();
    }
}

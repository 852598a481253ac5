/*
 * Doubles score while the powerup runs by switching the session's double-score multiplier on in
 * Activate and off in Clear. Deactivate, Pause and Resume only forward to the base class, so the
 * multiplier stays on until Clear.
 */
using UnityEngine;
//Doble score powerup
public class PowerupDoubleScore : BasePowerup
{
    public override PowerupType Type
    {
        get { return PowerupType.DoubleScore; }
    }
    public override void Activate(float time)
    {
        base.Activate(time);
        //Activate multiplier in sesion
        Fasade.Instance.sesionStats.ActivateDoubleScore(true);
    }
    public override void Deactivate()
    {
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
        base.Clear();
        //Deactivate multiplier
        Fasade.Instance.sesionStats.ActivateDoubleScore(false);
    }
}

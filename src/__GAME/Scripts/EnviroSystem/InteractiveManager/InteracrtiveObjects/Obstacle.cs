/*
 * A hazard on the track. Activating it re-enables its main trigger, and destroying it plays an
 * effect at its position and then hides it.
 */
using UnityEngine;

public class Obstacle : BaseInteractiveObject
{
    public Collider mainTrigger;

    /// <summary>
    /// The setter ignores every write, so Type is always Obstacle.
    /// </summary>
    public override InteractiveObjectType Type { get { return InteractiveObjectType.Obstacle; } protected set { } }

    public override void Activate()
    {
        mainTrigger.enabled = true;
        gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Consuming an obstacle does nothing.
    /// </summary>
    public override void Consume()
    {
    }

    public override void Destroy()
    {
        Fasade.Instance.fxController.CreateOnDestroyFx(transform.position);
        Deactivate();
    }

    //After a side hit on a bouncer the obstacle no longer kills
    public void DisableMainTrigger()
    {
        mainTrigger.enabled = false;
    }
}

/*
 * Resolves interactive objects that touch the balance trigger in place of the player. Obstacles
 * are destroyed, coins and items are consumed, and environment objects play an explosion sound and
 * are destroyed. Tutorial triggers are left alone.
 */
using UnityEngine;
/// <summary>
/// Script that hols Balancer collider object
/// </summary>
public class BalancerCollider : MonoBehaviour {
    private void OnTriggerEnter(Collider other)
    {
        // Colliders without a BaseInteractiveObject are ignored. Types not listed in the switch
        // also cause no action.
        BaseInteractiveObject o = other.GetComponent<BaseInteractiveObject>();
        if(o != null)
        {
            //all interactions only through simulator
            switch (o.Type)
            {
                case InteractiveObjectType.Obstacle:
                    //Simulatio that player jumps estimated time
                    o.Destroy();
                    break;
                case InteractiveObjectType.Coin:
                    o.Consume();
                    break;
                case InteractiveObjectType.Item:
                    o.Consume();
                    break;
                case InteractiveObjectType.TutorialTrigger:
                    break;
                case InteractiveObjectType.EnviroObject:
                    SoundManager.Instance.PlaySingleSfx(Sfx_Single.Explosion);
                    o.Destroy();
                    break;
            }
        }
    }
}

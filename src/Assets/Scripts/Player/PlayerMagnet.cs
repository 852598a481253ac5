/*
 * Pulls coins toward this object: when a trigger enter reports an object of type Coin, its Coin
 * component is told to LerpTo this transform.
 */
using UnityEngine;

public class PlayerMagnet : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        BaseInteractiveObject o = other.GetComponent<BaseInteractiveObject>();

        if (o != null)
        {
            if (o.Type == InteractiveObjectType.Coin)
            {
                Coin coin = o.GetComponent<Coin>();
                coin.LerpTo(transform);
            }
        }
    }
}

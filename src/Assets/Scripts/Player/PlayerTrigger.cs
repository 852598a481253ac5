/*
 * Relays the player's trigger contacts. A collider tagged Bouncer disables its parent Obstacle's
 * main trigger and makes StateMovement bounce the player back. Any other collider carrying a
 * BaseInteractiveObject goes to PlayerController.OnObjectTriggered along with playerId.
 */
using PribeNex;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    public PlayerController playerController;
    public int playerId;
    public StateMovement stateMovement;

    public void OnSlideDone()
    {
        stateMovement.OnSlideDone();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bouncer")
        {
            other.transform.parent.GetComponent<Obstacle>().DisableMainTrigger();
            stateMovement.BounceBack();
        }
        else
        {
            BaseInteractiveObject o = other.GetComponent<BaseInteractiveObject>();
            if (o != null)
            {
                playerController.OnObjectTriggered(o, playerId);
            }
        }
    }
}

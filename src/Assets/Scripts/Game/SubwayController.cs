/*
 * Raises teleport start and fades to white. Once the screen is white it raises teleport middle,
 * then fades back and raises teleport end when the fade finishes.
 */
using UnityEngine;
//Handle teleport transition with white screen fade
public class SubwayController : MSingleton<SubwayController>
{
    public void StartTeleport()
    {
        GlobalMessenger.OnTeleportStart();
        FadeScreenController.Instance.FadeInWhite(delegate
        {
            GlobalMessenger.OnTeleportMiddle();
            FadeScreenController.Instance.FadeOutWhite(GlobalMessenger.OnTeleportEnd.Invoke);
        }
        );
    }
}

/*
 * Plays a random light sound on each flicker callback, but only while isActivated is set.
 */
using UnityEngine;

public class LightBeamFx : MSingleton<LightBeamFx>
{
    public bool isActivated;
    public void OnLightFlickered()
    {
        if (isActivated)
        {
            SoundManager.Instance.PlayRandomSfx(Sfx_Random.Light);
        }
    }
}

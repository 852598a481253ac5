/*
 * Plays the glass-tap sound effect through SoundManager when OnTapGlass is called.
 */
using UnityEngine;


public class TutorialAnimationFx : MonoBehaviour
{
    public void OnTapGlass()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.TapGlass);
    }
}

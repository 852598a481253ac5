/*
 * Exposes two public methods that each play one fixed mystery-box sound effect through
 * SoundManager.
 */
using UnityEngine;


public class MysteryBoxFx : MonoBehaviour
{
    public void PlaySound_A()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.mb_A);
    }

    public void PlaySound_B()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.mb_B);
    }
}

using UnityEngine;


public class MysteryBoxFx : MonoBehaviour
{
    public void PlaySound_A()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.mb_A);
    }

    public void PlaySound_B()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.mb_B);
    }
}

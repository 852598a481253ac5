using UnityEngine;


public class TutorialAnimationFx : MonoBehaviour
{
    public void OnTapGlass()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.TapGlass);
    }
}

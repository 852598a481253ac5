using UnityEngine;
using UnityEngine.UI;
using PribeNex;

//Handle basic button sounds
public class ButtonFx : MonoBehaviour
{
    /// <summary>
    /// Needs a Button on the same object. BtnIn plays on pointer down; BtnOut and the haptic play
    /// on a completed click.
    /// </summary>
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }
    //called from pointer down event trigger
    public void OnMouseDownEvent()
    {
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.BtnIn);
    }
    private void OnClick()
    {
        HapticManager.Selection();
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.BtnOut);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class UI_CollectedItemVfx : MSingleton<UI_CollectedItemVfx>
{
    // inspector -------------------------------------
    public Image image;
    public Text label;
    public Animator anim;

    // API -------------------------------------------
    public void Show(Sprite icon, string text)
    {
        // prevent vfx from showing while the intro popup 
        // is on screen
        if(this.anim.isInitialized)
        {
            this.image.sprite = icon;
            this.label.text = text;

            this.anim.Play("Show", 0, 0);
        }
    }
}

/*
 * A blocking message screen: Init sets the text, can reveal a manual close object after four
 * unscaled seconds, and returns a closer that plays the Hide animation or destroys the object at
 * once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WaitingScreen : MonoBehaviour
{
    public Text label;
    public Animator animator;

    public GameObject allowToDestroy;

    public System.Action Init(string text, bool enableDestroyBtn = false)
    {

        if (label != null)
        {
            label.text = text;
        }
        
        if (enableDestroyBtn && allowToDestroy != null)
        {
            StartCoroutine("EnableDestroyBtnCorutine");
        }
        // The closure checks that the Unity object is still alive, so calling it after destruction
        // does nothing.
        return () => { if (this) DestroyWaitingPopup(); };
    }

    IEnumerator EnableDestroyBtnCorutine()
    {
        yield return new WaitForSecondsRealtime(4);
        allowToDestroy.SetActive(true);
    }

    public void OnButtonManualDestroy()
    {
        DestroyWaitingPopup();
    }

    public void DestroyWaitingPopup()
    {
        if (animator != null)
            animator.Play("Hide", 0, 0f);
        else
            Destroy(gameObject);
    }

    public void OnHided()
    {
        Destroy(gameObject);
    }
}

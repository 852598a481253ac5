/*
 * Drives a full-screen fade Animator and holds one pending callback for fade-in and one for
 * fade-out. Each Fade method clears leftover triggers and stores its callback. It then either
 * restarts a named state from its first frame or sets a trigger and leaves the choice to the
 * Animator's transitions. OnFadeIn and OnFadeOut later run the stored callback and clear it.
 */
using UnityEngine;
using UnityEngine.Events;


public class FadeScreenController : MSingleton<FadeScreenController>
{
    public Animator fadeAnimator;

    private UnityAction onFadeIn;
    private UnityAction onFadeOut;

    public void FadeInWhite(UnityAction e)
    {
        ResetAllTriggers();
        onFadeIn = null;
        onFadeIn = e;
        fadeAnimator.Play("FadeInDelayed", 0, 0);
    }

    public void FadeOutWhite(UnityAction e)
    {
        ResetAllTriggers();
        onFadeOut = null;
        onFadeOut = e;
        fadeAnimator.Play("FadeOutWhite", 0, 0);
    }

    public void FadeIn(UnityAction e, bool forcePlay)
    {
        ResetAllTriggers();
        onFadeIn = null;
        onFadeIn = e;

        if (forcePlay)
        {
            fadeAnimator.Play("FadeIn", 0, 0);
        }
        else
        {
            fadeAnimator.SetTrigger("FadeIn");
        }
    }


    public void FadeOut(UnityAction e, bool forcePlay)
    {
        ResetAllTriggers();
        onFadeOut = null;
        onFadeOut = e;
        if (forcePlay)
        {
            fadeAnimator.Play("FadeOut", 0, 0);
        }
        else
        {
            fadeAnimator.SetTrigger("FadeOut");
        }
    }

    /// <summary>
    /// Clearing both triggers stops a trigger that was set earlier, but not yet consumed, from
    /// firing a transition after a newer fade request.
    /// </summary>
    void ResetAllTriggers()
    {
        fadeAnimator.ResetTrigger("FadeIn");
        fadeAnimator.ResetTrigger("FadeOut");
    }


    public void OnFadeOut()
    {
        if (onFadeOut != null)
        {
            // The field is cleared before the call, so each stored callback runs at most once. A
            // callback that starts another fade can then store its own callback without it being
            // erased.
            UnityAction e = onFadeOut;
            onFadeOut = null;
            e();
        }
    }

    public void OnFadeIn()
    {
        if (onFadeIn != null)
        {
            UnityAction e = onFadeIn;
            onFadeIn = null;
            e();
        }
    }
}

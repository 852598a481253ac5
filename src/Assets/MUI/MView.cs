/*
 * Panel view that fades its `CanvasGroup` over real time and runs extra `MTransition`s in
 * sequence. Show activates the object, fades in, enables interaction, runs each transition in
 * turn, then calls `OnShowed` and clears `isInTransition`. Hide reverses the order: interaction
 * off, transitions, fade out, then `OnHided` deactivates the object and clears the flag.
 * `MController` waits on that flag between panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MUI
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class MView<T> : MBaseView
    {
        public abstract T Type { get; }
  
        public float fadeinTime = 0.15f;
        public float fadeOutTime = 0.05f;
        
        public List<MTransition> additionalTransitions = new List<MTransition>();
        
        private CanvasGroup _canvasGroup;
        
        public virtual void Awake()
        {
	        _canvasGroup = GetComponent<CanvasGroup>();
        }
        
        public override void Show()
        {
            gameObject.SetActive(true);
            isInTransition = true;
            StartCoroutine("ShowOverTime");
        }

        public IEnumerator ShowOverTime()
        {
	        yield return StartCoroutine("ShowAnimation");

            OnShowed();
            isInTransition = false;
        }

        IEnumerator ShowAnimation()
        {
	        // Real time keeps fades moving when `timeScale` is 0. The fade starts from the current
	        // alpha. Example: with `fadeinTime` 0.15 and alpha 0, alpha is 0.5 after 0.075 s.
	        float startTime = Time.realtimeSinceStartup;
	        float startAlpha = _canvasGroup.alpha;
	        float targetAlpha = 1;

	        while (Time.realtimeSinceStartup < (startTime + fadeinTime))
	        {
		        _canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime) / fadeinTime);

		        yield return null;
	        }

	        // The loop ends before the fraction reaches 1, so the exact target is set afterwards;
	        // a fade time of 0 skips the loop entirely.
	        _canvasGroup.alpha = targetAlpha;
	        _canvasGroup.interactable = true;

	        foreach (var animatedObject in additionalTransitions)
	        {
		        animatedObject.Show();
		        // Each transition starts only after the previous one reports that it is done.
		        while (animatedObject.isInTransition)
			        yield return null;
	        }
        }

        public override void OnShowed()
        {
        }

        public override void Hide()
        {
            isInTransition = true;
            StartCoroutine("HideOverTime");
        }

        public IEnumerator HideOverTime()
        {
            yield return StartCoroutine("HideAnimation");

            OnHided();
        }

        IEnumerator HideAnimation()
        {
	        // Interaction is switched off first, so the panel ignores input for the whole hide.
	        _canvasGroup.interactable = false;
	        foreach (var animatedObject in additionalTransitions)
	        {
		        animatedObject.Hide();
		        while (animatedObject.isInTransition)
			        yield return null;
	        }

	        float startTime = Time.realtimeSinceStartup;
	        float startAlpha = _canvasGroup.alpha;
	        float targetAlpha = 0;

	        while (Time.realtimeSinceStartup < (startTime + fadeOutTime))
	        {
		        _canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime) / fadeOutTime);

		        yield return null;
	        }

	        _canvasGroup.alpha = targetAlpha;
	        _canvasGroup.interactable = false;
        }

        /// <summary>
        /// The hide path clears `isInTransition` only here, so overrides must still clear it or
        /// `MController` keeps waiting.
        /// </summary>
        public override void OnHided()
        {
            gameObject.SetActive(false);
            isInTransition = false;
        }

        /// <summary>
        /// May run from `MController.Awake` before this view has cached its `CanvasGroup`;
        /// `StopAllCoroutines` cancels any running fade or transition wait.
        /// </summary>
        public override void HideImmediately()
        {
	        if (_canvasGroup == null ) _canvasGroup = GetComponent<CanvasGroup>();
	        _canvasGroup.alpha = 0;
	        _canvasGroup.interactable = false;
	        isInTransition = false;
	        StopAllCoroutines();
	        gameObject.SetActive(false);
        }
    }
}

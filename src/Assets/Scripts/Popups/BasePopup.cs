/*
 * Base for Animator-driven popups. `Init` stores the manager and plays "Show" on each listed child
 * animator, 0.1 s apart. `HidePopup` plays "Hide" and stores a callback. When `OnHided` is later
 * called, that callback runs first and then the manager is notified.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BasePopup : MonoBehaviour
{
    private System.Action _finalAction;

    protected bool isShowed;

    private Animator _animator;

    private PopupManager _popupManager;


    public PopupType Type;
    public List<Animator> groupsToAnimate = new List<Animator>();

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public virtual void Init<T>(T initData, PopupManager popupManager)
    {
        _popupManager = popupManager;
        StartCoroutine("AnimateCanvases");
    }

    /// <summary>
    /// A new callback replaces any stored earlier, so only the latest one runs.
    /// </summary>
    public virtual void HidePopup(System.Action finaly = null)
    {
        _finalAction = finaly;
        isShowed = false;
        _animator.Play("Hide");
    }

    public virtual void OnShowed()
    {
        isShowed = true;
    }

    private IEnumerator AnimateCanvases()
    {
        foreach (var canvas in groupsToAnimate)
        {
            // Animators that are not initialized are skipped, but the 0.1 s delay still passes for
            // them.
            if (canvas.isInitialized)
                canvas.Play("Show", 0, 0f);
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public void OnHided()
    {
        _finalAction?.Invoke();
        _popupManager.OnPopupHided(this);
    }
}

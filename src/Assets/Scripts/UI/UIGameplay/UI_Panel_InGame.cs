/*
 * Drives the in-run HUD. Other code pushes score, coin and multiplier values into the labels and
 * asks for power-up timer icons cloned from the templates in iconRef. While shown, the panel
 * listens to WeeklyChallengeManager's update event: it subscribes in Show, unsubscribes in OnHided
 * and OnDestroy, and refreshes the challenge panel on each update. Escape and an application pause
 * both route to OnButtonPause, except during a transition or the tutorial.
 */
using PribeNex;
using MUI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_InGame : MView<UIGamePlayPanel>
{
    public GameObject doubleCoinsIcon;
    public Text scoreLabel;
    public Text coinsLabel;
    public Text scoreMultpilerLabel;
    public Transform powerupIconContainer;

    [Header("Weekly Challenge")]
    public GameObject wcPanel;
    public Text wcStatus;
    public Animator iconAnimator;
    /// <summary>
    /// Templates looked up by id in CreatePowerupIcon. Callers get a clone of a template, not the
    /// template itself.
    /// </summary>
    public List<UiTimerIcon> iconRef = new List<UiTimerIcon>();


    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.InGame;
        }
    }


    private void Update()
    {
        if (!isInTransition && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!TutorialManager.IS_IN_TUTORIAL)
            {
                OnButtonPause();
            }
        }
    }


    void OnApplicationPause( bool pauseStatus )
    {
        // pauseStatus is true when the application is being paused; resuming (false) does nothing
        // here.
        if (!isInTransition && pauseStatus )
        {
            if(!TutorialManager.IS_IN_TUTORIAL)
            {
                OnButtonPause();
            }
        }
    }


    public void UpdateScoreLabel(long score)
    {
        scoreLabel.text = score.ToString();
    }

    public void UpdateCoinsLabel(int coins)
    {
        coinsLabel.text = coins.ToString();
    }

    /// <summary>
    /// The label gets an "x" prefix, so a multiplier of 3 shows as x3.
    /// </summary>
    public void UpdateScoreMultpilerLabel(int multipler)
    {
        scoreMultpilerLabel.text = string.Format("x{0}", multipler);
    }

    /// <summary>
    /// Returns null when no template has the id, and SingleOrDefault throws if two templates share
    /// it. The clone is parented under powerupIconContainer, and its UiTimerIcon component is
    /// returned.
    /// </summary>
    public UiTimerIcon CreatePowerupIcon(string id)
    {
        UiTimerIcon icon = iconRef.SingleOrDefault( o=> o.id == id);
        if(icon == null)
        {
            return null;
        }

        GameObject go = Instantiate(icon.gameObject, powerupIconContainer);
        return go.GetComponent<UiTimerIcon>();
    }

    public override void Show()
    {
        WeeklyChallengeManager.Instance.onWeeklyChallengeUpdated += OnWcUpdated;
        // Called right after subscribing so the panel matches the current challenge state without
        // waiting for the next event.
        OnWcUpdated();

        doubleCoinsIcon.SetActive(GameData.Instance.playerInventory.HasPermanentDoubleCoin());
        UiTopBar.Instance.SetVisible(false, false, false, false, false);

        base.Show();
    }

    public void OnButtonPause()
    {
        Fasade.Instance.gamePlayManager.PauseGame();
    }

    private void OnWcUpdated()
    {
        if (WeeklyChallengeManager.Instance.isChallengeAvailable)
        {
            wcStatus.text = WeeklyChallengeManager.Instance.GetStatus();
            wcPanel.SetActive(true);

            // On each update with a challenge available, the OnCollected state restarts from
            // normalized time 0 on layer 0, but only once the animator is initialized.
            if (iconAnimator.isInitialized)
            {
                iconAnimator.Play("OnCollected", 0, 0);
            }
        }
        else
        {
            wcPanel.SetActive(false);
        }
    }

    public override void OnHided()
    {
        // Pairs with the subscription in Show. OnDestroy removes the handler again, which covers
        // the panel being destroyed while shown.
        WeeklyChallengeManager.Instance.onWeeklyChallengeUpdated -= OnWcUpdated;
        base.OnHided();
    }

    void OnDestroy()
    {
        WeeklyChallengeManager.Instance.onWeeklyChallengeUpdated -= OnWcUpdated;
    }
}

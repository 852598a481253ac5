/*
 * Manages the in-run shield. Initialize reads the energy drink count into the button label.
 * Pressing the button spends one item, shows a long bloom and activates the shield, unless a
 * shield is already active or cooling down. ActivateShield hides the button, reports to missions
 * and analytics, plays sounds, shows the fx and restarts the Timer coroutine for the remote shield
 * duration. When Timer runs out it deactivates the shield and credits the no-crash mission;
 * deactivation destroys the timer icon and starts the cooldown that brings the button back. Clear
 * resets both flags and stops both coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
//Manage shields
public class ShieldController : MSingleton<ShieldController>
{
    private UiTimerIcon _icon;
    //Current shields amount
    private int shields;
    public UI_Panel_InGame gameUI;
    public GameObject shieldsFx;
    public bool isActivated;
    public bool isInCooldown;
    public GameObject btnShield;
    public Text shieldText;

    public void Initialize()
    {
        shields = GameData.Instance.playerInventory.GetItemAmount("_ENERGY_DRINK");
        shieldText.text = shields.ToString();
        btnShield.SetActive(true);

    }

    public void OnButtonUseShield()
    {
        if (isActivated || isInCooldown)
            return;
        if (shields > 0)
        {
            // A destroyed icon compares equal to null under Unity's operator, so a fresh icon is
            // made for each new shield.
            if (_icon == null)
            {
                _icon = gameUI.CreatePowerupIcon("Shield");
            }
            Fasade.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);
            GsController.ConsumeVirtualGoods("_ENERGY_DRINK", 1);
            // The shown count comes from ConsumeItemLocally's return value rather than from a
            // local decrement.
            shields = GameData.Instance.playerInventory.ConsumeItemLocally("_ENERGY_DRINK", 1);
            shieldText.text = shields.ToString();
            ActivateShield();
        }
        else
        {
            PopupManager.Instance.CreateTooltip(Language.Get("__NO_SHIELDS"));
        }
    }
    public void ActivateShield()
    {
        btnShield.SetActive(false);
        //activate invincibility
        MissionManager.Instance.UpdateMission(MissionType.ActivateShield, 1);
        AnalyticsManager.Event_OnShieldActivated();
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.ActivatePowerup);
        SoundManager.Instance.PlaySingleSfx(Sfx_Single.ActivateShield_A);
        isActivated = true;
        shieldsFx.SetActive(true);
        //call timer
        StopCoroutine("Timer");
        StartCoroutine("Timer", RemoteData.SHIELD_DURATION);
    }

    IEnumerator Timer(float time)
    {
        float elapsedTime = 0f;
        while (elapsedTime < time)
        {
            // The fill drains from 1 to 0. With a 10 second duration, it is 0.75 after 2.5
            // seconds.
            _icon.SetFillAmount(1 - (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        DeactivateShield();
        MissionManager.Instance.UpdateMission(MissionType.UseShieldWithoutCrashing, 1);
    }

    public void DeactivateShield()
    {
        // Returns early when no shield is active, so a repeated call cannot start a second
        // cooldown.
        if (!isActivated)
            return;
        if (_icon)
            Destroy(_icon.gameObject);
        StopCoroutine("Timer");
        shieldsFx.SetActive(false);
        //Reactivate shield button after cooldown
        StartCoroutine("CooldownTimer", 5);
        isActivated = false;
    }
    private IEnumerator CooldownTimer(float time)
    {
        isInCooldown = true;
        yield return new WaitForSeconds(RemoteData.SHIELD_COOLDOWN);
        isInCooldown = false;
        btnShield.SetActive(true);
    }
    public void Clear()
    {
        if (_icon)
            Destroy(_icon.gameObject);
        isActivated = false;
        isInCooldown = false;
        shieldsFx.SetActive(false);
        //reset gloab shield value
        shields = 0;
        StopCoroutine("Timer");
        StopCoroutine("CooldownTimer");
    }
}

/*
 * Spawns popups, waiting screens and tooltips under containers found by tag, and counts open
 * popups. CreatePopup instantiates the prefab registered for a PopupType and hands it the init
 * data plus this manager, and OnPopupHided destroys it and lowers the count; waiting screens and
 * tooltips are not counted.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MSingleton<PopupManager>
{
    private Transform _containerPopups;
    public List<BasePopup> popups = new List<BasePopup>();
    public int currentPopups = 0;

    public WaitingScreen waitingScreenPrefab;
    public Tooltip tooltopPrefab;
    private Transform _containerTooltips;

    public BasePopup CreatePopup<T>(PopupType type, T initData)
    {
        if (_containerPopups == null)
        {
            // Looked up lazily on first use; if no object carries the tag, reading transform on
            // the null result throws.
            _containerPopups = GameObject.FindGameObjectWithTag("PopupContainer").transform;
        }

        // SingleOrDefault throws if two prefabs share a Type, so each PopupType must appear at
        // most once; with none, null is returned and the count is unchanged.
        var popupPrefab = popups.SingleOrDefault(o => o.Type == type);
        if (popupPrefab != null)
        {
            BasePopup newPopup = Instantiate(popupPrefab, _containerPopups);
            newPopup.Init(initData, this);
            currentPopups++;
            return newPopup;
        }
        return null;
    }

    public void OnPopupHided(BasePopup o)
    {
        Destroy(o.gameObject);
        currentPopups--;
    }

    public System.Action CreateWaitingPopup(string text, bool allowQuit = false)
    {
        if (_containerPopups == null)
        {
            _containerPopups = GameObject.FindGameObjectWithTag("PopupContainer").transform;
        }

        var newPopup = Instantiate(waitingScreenPrefab, _containerPopups);
        return newPopup.Init(text, allowQuit);
    }

    public void CreateTooltip(string text)
    {
        if (_containerTooltips == null)
        {
            _containerTooltips = GameObject.FindGameObjectWithTag("TooltipContainer").transform;
        }
        if (tooltopPrefab == null || _containerTooltips == null)
        {
            Debug.LogError("CreateTooltip: tooltopPrefab or _containerTooltips is null");
            return;
        }

        Tooltip newInstance = Instantiate(tooltopPrefab, _containerTooltips);
        newInstance.Init(text);
    }
}

/*
 * Shows the change log popup once per app version by storing the last seen Application.version in
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChangeLogData
{
    public string textID;
    public Sprite sprite;
}

public class ChangeLogController : MSingleton<ChangeLogController>
{
    private const string PLAYERPREFS_KEY = "ChangeLogVersion";

    public bool isEnabled;
    public List<ChangeLogData> changeLogData;

    public void CheckChangeLog()
    {
        if (!isEnabled)
        {
            return;
        }

        if (TutorialManager.IS_IN_TUTORIAL)
        {
            // During the tutorial the current version is recorded without showing the popup, so it
            // will not appear later for this version.
            MarkAsRead();
            return;
        }

        var version = PlayerPrefs.GetString(PLAYERPREFS_KEY, string.Empty);
        // Any difference counts, including the empty default on first launch.
        if (!string.Equals(version, Application.version))
        {
            MarkAsRead();
            PopupManager.Instance.CreatePopup(PopupType.ChangeLog, new ChangeLogPopupData(changeLogData));
        }
    }

    void MarkAsRead()
    {
        PlayerPrefs.SetString(PLAYERPREFS_KEY, Application.version);
    }
}

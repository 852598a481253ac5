/*
 * Holds the quality profile saved in PlayerPrefs, High by default. A change is saved and then
 * announced through OnQualityProfileChanged.
 */
using UnityEngine;

public class QualityManager : MSingleton<QualityManager>
{
    private const string PLAYERPREFS_KEY = "qualityProfile";

    public QualityProfile curerentQualityProfile = QualityProfile.High;

    public override void Awake()
    {
        base.Awake();
        // The saved int is cast straight to the enum, so 0 reads as Low and 1 as High.
        curerentQualityProfile = (QualityProfile)PlayerPrefs.GetInt(PLAYERPREFS_KEY, (int)QualityProfile.High);
    }

    public void SetQuality(QualityProfile profile)
    {
        curerentQualityProfile = profile;
        PlayerPrefs.SetInt(PLAYERPREFS_KEY, (int)profile);

        if (GlobalMessenger.OnQualityProfileChanged != null)
            GlobalMessenger.OnQualityProfileChanged();
    }
}

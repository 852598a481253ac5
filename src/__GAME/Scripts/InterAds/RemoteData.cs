/*
 * Holds tunable game values. Inspector-editable defaults are copied into static properties in
 * Start, and then Unity RemoteSettings values replace them where present. Other code, such as
 * EnviroManager's theme timer, reads the static properties. Those properties stay at zero or null
 * until this component's Start has run. RemoteSettings.Updated refreshes them whenever new remote
 * values arrive.
 */
using UnityEngine;
using GameSparks.Core;

public class RemoteData : MonoBehaviour {

    #region Constants

    /// <summary>
    /// Serialized instance fields, so each default can be changed per scene in the inspector. They
    /// also serve as fallbacks when a key is missing remotely.
    /// </summary>
    public int LOLIPOP_CHANCE_DEFAULT = 20;
    public int POWERUP_TIME_TO_GET_MAX_DEFAULT = 20;
    public int POWERUP_TIME_TO_GET_MIN_DEFAULT = 12;
    public int MB_REWARD_S_DEFAULT = 85;
    public int MB_REWARD_M_DEFAULT = 10;
    public int PROGRESSION_TIME_MIN_DEFAULT = 230;
    public int PROGRESSION_TIME_MAX_DEFAULT = 290;
    public int RATE_US_POPUP_RUN_COUNT_DEFAULT = 25;
    public string REMOTE_SETTINGS_ID_DEFAULT = "DF-01";
    public int REWARDED_VIDEO_COOLDOWN_DEFAULT = 60;
    public int SHIELD_COOLDOWN_DEFAULT = 7;
    public int SHIELD_DURATION_DEFAULT = 20;
    public int UNIQUE_ITEM_CHANCE_DEFAULT = 4;
    public int UNIQUE_ITEM_COOLDOWN_DEFAULT = 30;
    public int ENVIRO_SWITCH_TIME_DEFAULT = 25;
    public int CHANGE_WEATHER_TIME_DEFAULT = 30;
    public int MAX_VDO_REVIVES_DEFAULT = 3;
    #endregion

    #region Properties

    /// <summary>
    /// Static values shared by the whole game. Only this class can set them.
    /// </summary>
    public static int LOLIPOP_CHANCE { get; private set; }
    public static int POWERUP_TIME_TO_GET_MAX { get; private set; }
    public static int POWERUP_TIME_TO_GET_MIN { get; private set; }
    public static int MB_REWARD_S{ get; private set; }
    public static int MB_REWARD_M{ get; private set; }
    public static int PROGRESSION_TIME_MIN { get; private set; }
    public static int PROGRESSION_TIME_MAX { get; private set; }
    public static int RATE_US_POPUP_RUN_COUNT { get; private set; }
    public static string REMOTE_SETTINGS_ID { get; private set; }
    public static int REWARDED_VIDEO_COOLDOWN { get; private set; }
    public static int SHIELD_COOLDOWN { get; private set; }
    public static int SHIELD_DURATION { get; private set; }
    public static int UNIQUE_ITEM_CHANCE { get; private set; }
    public static int UNIQUE_ITEM_COOLDOWN { get; private set; }
    public static int ENVIRO_SWITCH_TIME { get; private set; }
    public static int CHANGE_WEATHER_TIME { get; private set; }
    public static int MAX_VDO_REVIVES { get; private set; }

    #endregion

    #region Unity

    private void Start() {
        // Defaults are assigned first so the statics hold usable values even before any remote
        // data is read.
        LOLIPOP_CHANCE = LOLIPOP_CHANCE_DEFAULT;
        POWERUP_TIME_TO_GET_MAX = POWERUP_TIME_TO_GET_MAX_DEFAULT;
        POWERUP_TIME_TO_GET_MIN = POWERUP_TIME_TO_GET_MIN_DEFAULT;
        MB_REWARD_S = MB_REWARD_S_DEFAULT;
        MB_REWARD_M = MB_REWARD_M_DEFAULT;
        PROGRESSION_TIME_MIN = PROGRESSION_TIME_MIN_DEFAULT;
        PROGRESSION_TIME_MAX = PROGRESSION_TIME_MAX_DEFAULT;
        RATE_US_POPUP_RUN_COUNT = RATE_US_POPUP_RUN_COUNT_DEFAULT;
        REMOTE_SETTINGS_ID = REMOTE_SETTINGS_ID_DEFAULT;
        REWARDED_VIDEO_COOLDOWN = REWARDED_VIDEO_COOLDOWN_DEFAULT;
        SHIELD_COOLDOWN = SHIELD_COOLDOWN_DEFAULT;
        SHIELD_DURATION = SHIELD_DURATION_DEFAULT;
        UNIQUE_ITEM_CHANCE = UNIQUE_ITEM_CHANCE_DEFAULT;
        UNIQUE_ITEM_COOLDOWN = UNIQUE_ITEM_COOLDOWN_DEFAULT;
        ENVIRO_SWITCH_TIME = ENVIRO_SWITCH_TIME_DEFAULT;
        CHANGE_WEATHER_TIME = CHANGE_WEATHER_TIME_DEFAULT;
        MAX_VDO_REVIVES = MAX_VDO_REVIVES_DEFAULT;

        // Subscribing before the first manual call means both the current cached remote values and
        // later updates are applied.
        RemoteSettings.Updated += OnRemoteSettingsUpdated;
        OnRemoteSettingsUpdated();
    }

    private void OnDestroy() {
        // Unsubscribing stops the static event from keeping this destroyed component as a handler.
        RemoteSettings.Updated -= OnRemoteSettingsUpdated;
    }
   
    #endregion

    #region Methods

    private void OnRemoteSettingsUpdated() {
        // GetInt returns the given default when the key is absent, so each missing remote entry
        // keeps its inspector value.
        LOLIPOP_CHANCE = RemoteSettings.GetInt("LOLIPOP_CHANCE", LOLIPOP_CHANCE_DEFAULT);
        POWERUP_TIME_TO_GET_MAX = RemoteSettings.GetInt("POWERUP_TIME_TO_GET_MAX", POWERUP_TIME_TO_GET_MAX_DEFAULT);
        POWERUP_TIME_TO_GET_MIN = RemoteSettings.GetInt("POWERUP_TIME_TO_GET_MIN", POWERUP_TIME_TO_GET_MIN_DEFAULT);
        MB_REWARD_S = RemoteSettings.GetInt("MB_REWARD_S", MB_REWARD_S_DEFAULT);
        MB_REWARD_M = RemoteSettings.GetInt("MB_REWARD_M", MB_REWARD_M_DEFAULT);
        PROGRESSION_TIME_MIN = RemoteSettings.GetInt("PROGRESSION_TIME_MIN", PROGRESSION_TIME_MIN_DEFAULT);
        PROGRESSION_TIME_MAX = RemoteSettings.GetInt("PROGRESSION_TIME_MAX", PROGRESSION_TIME_MAX_DEFAULT);
        RATE_US_POPUP_RUN_COUNT = RemoteSettings.GetInt("RATE_US_POPUP_RUN_COUNT", RATE_US_POPUP_RUN_COUNT_DEFAULT);
        // The settings identifier is read as a string, unlike the other integer values.
        REMOTE_SETTINGS_ID = RemoteSettings.GetString("REMOTE_SETTINGS_ID", REMOTE_SETTINGS_ID_DEFAULT);
        REWARDED_VIDEO_COOLDOWN = RemoteSettings.GetInt("REWARDED_VIDEO_COOLDOWN", REWARDED_VIDEO_COOLDOWN_DEFAULT);
        SHIELD_COOLDOWN = RemoteSettings.GetInt("SHIELD_COOLDOWN", SHIELD_COOLDOWN_DEFAULT);
        SHIELD_DURATION = RemoteSettings.GetInt("SHIELD_DURATION", SHIELD_DURATION_DEFAULT);
        UNIQUE_ITEM_CHANCE = RemoteSettings.GetInt("UNIQUE_ITEM_CHANCE", UNIQUE_ITEM_CHANCE_DEFAULT);
        UNIQUE_ITEM_COOLDOWN = RemoteSettings.GetInt("UNIQUE_ITEM_COOLDOWN", UNIQUE_ITEM_COOLDOWN_DEFAULT);
        ENVIRO_SWITCH_TIME = RemoteSettings.GetInt("ENVIRO_SWITCH_TIME", ENVIRO_SWITCH_TIME_DEFAULT);
        CHANGE_WEATHER_TIME = RemoteSettings.GetInt("CHANGE_WEATHER_TIME", CHANGE_WEATHER_TIME_DEFAULT);
        MAX_VDO_REVIVES = RemoteSettings.GetInt("MAX_VDO_REVIVES", MAX_VDO_REVIVES_DEFAULT);
    }

    #endregion
}

using System.Collections.Generic;
using UnityEngine;

public class ConstData : MonoBehaviour
{
    // default const -----------------------------------------------------------
    public const int            FRIEND_REWARD_RUNS                                 = 40;
    public const int            MINIMALIZE_TRIGGER_RESTART_TIME                    = 30;
    public const int            TARGET_FRAMERATE                                   = 60;
    public const float          LEADERBOARD_ALPHA_ANIMATION_TIME                   = 0.15f;
    public const int            SCORE_COIN                                         = 1;
    public const int            SCORE_DISTANCE                                     = 1;
    public const int            GS_INIT_TIMEOUT                                    = 10; // seconds

    public const string         APPSTORE_URL                                       = "http://itunes.apple.com/us/app/BuddyDash/id1439466397";
    public const string         PLAYSTORE_URL                                      = "https://play.google.com/store/apps/details?id=com.examplestudio.BuddyDash";
    public const string         PRIVACY_POLICY_URL                                 = "https://studio.example/overspin/";
    public const string         FB_LIKE_URL                                        = "https://www.facebook.com/examplestudio/";
    public const string         SUPPORT_URL                                        = "https://studio.example/";
    public const string         INSTAGRAM_URL                                      = "https://www.instagram.com/examplestudio/";
    public const string         GLOBAL_LEADERBOARD_CODE                            = "_GLOBAL_LEADERBOARD";
    public const string         HALL_OF_FAME_LEADERBOARD_CODE                      = "_HALL_OF_FAME_LEADERBOARD";

    public const string         IAP_BOOST_STARTER_PACK                             = "buddyrun_item_starter_pack";
    public const string         IAP_BOOST_DOUBLE_COINS                             = "buddyrun_item_double_coins";

    public const string         START_BOOST_ID                                     = "_START_BOOST";
    public const string         SCORE_BOOST_ID                                     = "_SCORE_BOOST";
    public const string         ENERGY_DRINK_ID                                    = "_ENERGY_DRINK";

	public const string			MAGNET_ID										   = "MAGNET";
	public const string 		X2SCORE_ID										   = "2XSORE";
	public const string			JETPACK_ID										   = "JETPACK";
	public const string			SPEED_BOOST_ID									   = "SPEED_BOOST";
    
    public const int            INITIAL_REVIVE_COST                                = 1;
    public const int            MB_MAX_PER_SESSION                                 = 1;
    public const int            MISSION_SKIP_BASE_COST                             = 4500;
    public const int            MISSION_SKIP_COST_PER_MISSION                      = 500;
    public const string         _DEFAULT_SKIN_ID                                   = "_DEFAULT";

    public static List<string>  ADDITIONAL_CURRENCIES                              = new List<string> {"_CUR_SKIN_16"};
    public static int[]         ACHIEVEMENT_REWARDS                                = new int[] {4, 8, 12};

    public static float[]       POWERUP_UPGRADE_DURATIONS                          = new float[] { 5.5f, 8.0f, 11.0f, 13.5f, 16.5f, 19.0f, 22.0f };
    public static int[]         JET_PATTERNS_AMOUNT_PER_UPGRADE                    = new int[] { 3     , 5   , 7   , 9   , 11  , 13  , 15   };
}

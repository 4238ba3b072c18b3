/*
 * Central table of tuning values, text keys, colors and remote locations, exposed as static
 * members so any script can read them without an instance. Const fields are fixed at compile time
 * and copied into each place that uses them. Static fields can be reassigned at run time and are
 * read at their current value. The COLORS and BK_COLORS properties choose between skin colors and
 * the built-in arrays each time they are read, so a skin that loads later takes effect on the next
 * access.
 */
using UnityEngine;

public class ConstantManager : MonoBehaviour
{
	// Settings
	public static int MARKETING_FREQ = 1;
	public static string MARKETING_TYPE = "Revenue";
	public static int MARKETING_AD_DELAY = 10;
	public static int INTERSTITIAL_WAIT_TIME = 10;
	public static string MARKETING_OVERLAY_TYPE = "Stickeez";
	public static float OVERLAY_DELAY = 1000f;
	
	public static bool MARKETING_VIDEO_ADS = false;
	
	public static int INTERSTITIAL_PLAYS = 1;
	public static int END_POPUP_FREQUENCY = 1;
	
	public static int AD_TYPE = 0;
	
	public static bool GOD_MODE = false;
	
	/// <summary>
	/// These switches are const, so changing one requires recompiling; it cannot be done by
	/// assignment at run time.
	/// </summary>
	public const bool ShowInvite = true;
	public const bool ShowStore = true;
	public const bool ShowRate = true;
	public const bool ShowOnline = true;
	
	public const bool ShowInterstitials = false;
	
	// Coins
	public static int COIN_VALUE = 8;
	public static int COINS_SAVEME = 750;
	public static int TUTORIAL_COIN_REWARD = 1000;
	public static int VIDEO_AD_REWARD = 300;
	public static int ALLTEXTS_PRICE = 10000;
	public static int FB_COIN_GIFT = 500;
	public static int CHALLENGE_COMPLETED_DIVIDER = 5;
	
	public static float EPS = 25f;
	
	/// <summary>
	/// Short names for data sets stored locally, unlike the absolute remote locations that follow.
	/// </summary>
	public const string TAUNT_PATH = "taunts";
	public const string THEME_PATH = "themes";
	public const string LOCALIZATION_PATH = "locale";
	public const string OPPONENTS_PATH = "opponents";
	public const string SOAK_PATH = "soak_menu";
	public const string LOCAL_CHALLENGE_PATH = "challenges";
	public const string SERVER_PATH = "http://www.game-site.example";
	public const string APPLE_APP_PATH = "itms-apps://itunes.apple.com/app/id881841915";
	public const string SAMSUNG_APP_PATH = "http://apps.samsung.com/venus/topApps/topAppsDetail.as?productId=000000868402";
	public const string WINDOWS_APP_PATH = "http://www.windowsphone.com/en-us/store/app/swipey-circle/ec5e00b7-3eda-4290-9e5a-897a8ae818ec";
	
	// Wyvern
	public const string DATABASE_PATH = "https://backend.example/";
	/// <summary>
	/// All backend locations share one host, and several share the same config folder, so moving
	/// the server means editing each constant separately. The php entries are separate request
	/// scripts for scores, users, coins, themes, challenges, achievements and screenshots.
	/// </summary>
	public const string CONFIG_PATH = "https://backend.example/config/dodger/";
	public const string SCROLLER_CONFIG_PATH = "https://backend.example/config/dodger/";
	public const string WYVERN_PATH = "https://backend.example/config/dodger/config.xml";
	public const string FACEBOOK_PATH = "https://backend.example/config/dodger/facebook/";
	public const string STORAGE_PATH = "https://backend.example/storage/dodger/";
	
	public const string LEADERBOARD_PUBLISH_PATH = "https://backend.example/config/dodger/publishscore20.php";
	public const string LEADERBOARD_REQUEST_PATH = "https://backend.example/config/dodger/getscore20.php";
	public const string USER_PUBLISH_PATH = "https://backend.example/config/dodger/publishuser.php";
	public const string COINS_PUBLISH_PATH = "https://backend.example/config/dodger/publishcoins.php";
	public const string COINS_REQUEST_PATH = "https://backend.example/config/dodger/getcoins.php";
	public const string SHARE_GENERATOR_PATH = "https://backend.example/config/dodger/generator/swipeycircle.php";
	public const string FACEBOOK_PAY_PATH = "https://backend.example/config/dodger/facebook/";
	public const string FACEBOOK_SEND_PATH = "https://backend.example/config/dodger/facebook/sendcoins.php";
	public const string FACEBOOK_THEMES_PATH = "https://backend.example/config/dodger/facebook/publishthemes.php";
	public const string FACEBOOK_GETTHEMES_PATH = "https://backend.example/config/dodger/facebook/getthemes.php";
	public const string FACEBOOK_CHALLENGES_PATH = "https://backend.example/config/dodger/facebook/publishchallenges.php";
	public const string FACEBOOK_GETCHALLENGES_PATH = "https://backend.example/config/dodger/facebook/getchallenges.php";
	public const string FACEBOOK_SCREENSHOT_PATH = "https://backend.example/storage/dodger/";
	public const string FACEBOOK_POST_SCREENSHOT_PATH = "https://backend.example/storage/dodger/postscreenshot.php";
	public const string FACEBOOK_ACHIEVEMENTS_PUBLISH_PATH = "https://backend.example/config/dodger/publishachievement.php";
	public const string FACEBOOK_ACHIEVEMENTS_REQUEST_PATH = "https://backend.example/config/dodger/getfbachievements.php";
	public const string ACHIEVEMENTS_REQUEST_PATH = "https://backend.example/config/dodger/getachievements.php";
	public const string ACHIEVEMENTS_IMAGE_PATH = "https://backend.example/config/dodger/achievements/";
	public const string THEME_TEXTURE_PATH = "https://backend.example/config/dodger/themes";
	public const string CHALLENGE_IMAGE_PATH = "https://backend.example/config/dodger/challenges";
	
	public const string LEADERBOARD_MULTIPLAYER_ID = "YOUR_MULTIPLAYER_LEADERBOARD_ID";
	public const string LEADERBOARD_SINGLEPLAYER_ID = "YOUR_SINGLEPLAYER_LEADERBOARD_ID";
	
	// Intro
	public const string INTRO_TEXT_ID = "TXT_INTRO_";
	/// <summary>
	/// This count goes with the INTRO_TEXT_ID key prefix above; MP_INTRO_TEXT_NO pairs with the
	/// multiplayer prefix in the same way.
	/// </summary>
	public const int    INTRO_TEXT_NO = 20;
	public static int 	INTRO_TEXT_DELAY = 90;
	
	// Mulisplayer
	public static float MP_APPLE_AVATAR_SCALE = 0.3f;
	public const string MP_INTRO_TEXT_ID = "TXT_MP_INTRO_";
	public const int MP_INTRO_TEXT_NO = 4;
	public static int MP_SCORE_DECREASE = 5;
	public static int MP_MAX_PING = 180;
	public static int MP_TARGET = 35;
	public static int MP_WAIT_TIME = 100;
	public static int MP_NAMELENGTH = 16;
	public static float MP_CIRCLE_RANGE = 3.0f;
	
	// Colors
	public static double DECCELERATION = 0.002;
	public static float MAX_SPEED = 0.5f;
	
	/// <summary>
	/// Returns the skin's front colors when a skin is loaded, otherwise FRONT_COLORS. Callers index
	/// it directly, and the leaderboard reads indices 0 to 2, so a skin must supply at least three
	/// entries.
	/// </summary>
	public static Color[] COLORS
	{
		get
		{
			return SkinManager.IsLoaded() ? SkinManager.GetColors("front") : ConstantManager.FRONT_COLORS;
		}
	}
           
	/// <summary>
	/// Same switch for background colors, falling back to BACK_COLORS.
	/// </summary>
	public static Color[] BK_COLORS
	{
		get
		{
			return SkinManager.IsLoaded() ? SkinManager.GetColors("back") : ConstantManager.BACK_COLORS;
		}
	}
	
	public static string IntroScene = "MainScreen";
	
	///
	// GUIDepth
	///
	public enum GUIDepth
	{
		/// <summary>
		/// MENU has no initializer and, being first, takes the value 0, the same as
		/// GAMEPLAY_BACKGROUND. The popup values are the most negative, and the gameplay values
		/// rise from 0 to the overlay at 5000.
		/// </summary>
		MENU,
		SPRITE = -100,
		POPUP = -1000,
		/// <summary>
		/// One below POPUP, so the timer has its own value right next to the popup's.
		/// </summary>
		POPUP_TIMER = -1001,
		
		GAMEPLAY_BACKGROUND = 0,
		GAMEPLAY_ELEMENTS = 10,
		GAMEPLAY_BALL = 20,
		GAMEPLAY_FIRE = 150,
		GAMEPLAY_ENEMY = 300,
		GAMEPLAY_ENEMY_FIRE = 500,
		
		GAMEPLAY_EXPLOSIONS = 1200,

		GAMEPLAY_OVERLAY = 5000
	}
	
	///
	// Game variables
	///
	public const int GAME_CIRCLES_WITH_ARROWS = 12;
	
	public static int SCORE_MULTIPLIER = 1;
	
	public static int GAME_POWERUP_FREQUENCY = 2;
	
	/// <summary>
	/// Parallel five-entry arrays: the same index gives a power-up's price and its timer, for
	/// example index 3 costs 10 and has a timer of 100.
	/// </summary>
	public static int[] POWERUP_PRICES = new int[] { 40, 30, 20, 10, 10 };
	public static int[] POWERUP_TIMERS = new int[] { 300, 300, 300, 100, 100};
	
	/// <summary>
	/// Computed once, when the static fields initialize in declaration order.
	/// GAME_POWERUP_FREQUENCY is declared above and is already 2, so this becomes 0.13. Reassigning
	/// the frequency later does not update this value.
	/// </summary>
	public static float GAME_SPEED_INC = 0.065f * GAME_POWERUP_FREQUENCY;
	public static float GAME_INITIAL_SPEED = 1.0f;
	/// <summary>
	/// The speed runs from 1.0 to 2.8. At 0.13 per increment, reaching the cap takes about 14
	/// increments.
	/// </summary>
	public static float GAME_MAX_SPEED = 2.8f;
	
	public static int STARTING_COLOR_1 = 0;
	public static int STARTING_COLOR_2 = 1;
	
	public static int GAME_STARTING_LIVES = 3;
	public static int GAME_MAX_LIVES = 2;
	
	/// <summary>
	/// The shadow is black at 40% opacity, shifted 0.07 right and 0.07 down.
	/// </summary>
	public static Color SHADOW_COLOR = new Color(0f, 0f, 0f, 0.4f);
	public static Vector3 SHADOW_OFFSET = new Vector3(0.07f, -0.07f, -0.5f);
	
	public static float SHADOW_SCALE = 0.1f;
	
	public static int INCREASE_SCORE_DELAY = 10;
	
	public static int GAME_SLOWDOWN_DELAY = 100;
	public static int GAME_BLIND_DELAY = 200;
	public static int GAME_MAGNET_DELAY = 500;
	public static int GAME_WILDCARD_DELAY = 100;
	
	/// <summary>
	/// Factors of 0.3 and 1.8: applied to a speed of 2.0, they give 0.6 and 3.6.
	/// </summary>
	public static float GAME_SLOWDOWN_MULT = 0.3f;
	public static float GAME_FASTFORWARD_MULT = 1.8f;
	
	// Tutorial
	public static int TUTORIAL_INITIAL_CIRCLES = 1;
	public static int TUTORIAL_SWIPE_DELAY = 1;
	public static int TUTORIAL_FREEZE_TIMER = 140;
	
	public static bool SHORT_TUTORIAL = true;
	
	public static int TUTORIAL_SWIPE_INTERVAL = 60;
	
	/// <summary>
	/// Four keys, the last an empty string.
	/// </summary>
	public static string[] TUTORIAL_INTRO = new string[] { "TXT_INTROTUTORIAL_1", "TXT_INTROTUTORIAL_2", "TXT_INTROTUTORIAL_3", string.Empty};
	
	/// <summary>
	/// Fifteen slots, indexed as labeled: 4 slow, 5 fast, 6 change color, 9 magnet, 11 blind and 13
	/// wildcard. Every other slot is null, so a lookup must check for null before reading the two
	/// keys.
	/// </summary>
	public static string[][] TUTORIAL_POWERUPS = new string[][] { null, null, null, null,
		/*Slow*/ 			new string[] { "TXT_POWERUPS_1", "TXT_POWERUPS_2"}, 
		/*Fast*/			new string[] { "TXT_POWERUPS_3", "TXT_POWERUPS_4"},
		/*Change Color*/	new string[] { "TXT_POWERUPS_5", "TXT_POWERUPS_6"},
		null, null,
		/*Magnet*/			new string[] { "TXT_POWERUPS_7", "TXT_POWERUPS_8"},
		null,
		/*Blind*/			new string[] { "TXT_POWERUPS_9", "TXT_POWERUPS_10"},
		null,
		/*WildCard*/		new string[] { "TXT_POWERUPS_11", "TXT_POWERUPS_12"},
		null};
	
	/// <summary>
	/// Eleven entries, each an array of one or two keys; entry 0 holds a single empty string rather
	/// than null.
	/// </summary>
	public static string[][] TUTORIAL_CORRECT_SWIPES = new string[][] { new string[]{ string.Empty }, 
		new string[]{"TXT_CORRECT_SWIPES_1"}, 
		new string[]{"TXT_CORRECT_SWIPES_2"}, 
		new string[]{"TXT_CORRECT_SWIPES_3", "TXT_CORRECT_SWIPES_4"}, 
		new string[]{"TXT_CORRECT_SWIPES_5", "TXT_CORRECT_SWIPES_6"}, 
		new string[]{"TXT_CORRECT_SWIPES_7", "TXT_CORRECT_SWIPES_8"}, 
		new string[]{"TXT_CORRECT_SWIPES_9", "TXT_CORRECT_SWIPES_10"},
		new string[]{"TXT_CORRECT_SWIPES_12"},
		new string[]{"TXT_CORRECT_SWIPES_13"},
		new string[]{"TXT_CORRECT_SWIPES_14"},
		new string[]{"TXT_CORRECT_SWIPES_15"}};	
	
	/// <summary>
	/// Fourteen keys in a flat array.
	/// </summary>
	public static string[] TUTORIAL_WRONG_SWIPES = new string[] { "TXT_WRONG_SWIPES_1", "TXT_WRONG_SWIPES_2", "TXT_WRONG_SWIPES_3", "TXT_WRONG_SWIPES_4", "TXT_WRONG_SWIPES_5",
		"TXT_WRONG_SWIPES_6", "TXT_WRONG_SWIPES_7", "TXT_WRONG_SWIPES_8", "TXT_WRONG_SWIPES_9", "TXT_WRONG_SWIPES_10",
		"TXT_WRONG_SWIPES_11", "TXT_WRONG_SWIPES_12", "TXT_WRONG_SWIPES_13", "TXT_WRONG_SWIPES_14"};
		
	public static bool TUTORIAL_NAME_SET = false;
	
	// Popup
	public static int POPUP_EXPIRATION_DELAY = 150;
	
	// Game menu
	public const float MAIN_MIN_Y = -6.5f;
	public const float MAIN_MAX_Y = 6.5f;
	public const float MAIN_CENTER_MAX_X = 1.5f;
	/// <summary>
	/// The horizontal center range runs from -3 to 1.5; MAIN_MP_CENTER_MAX_X gives a wider right
	/// bound of 3.
	/// </summary>
	public const float MAIN_CENTER_MIN_X = -3f;
	public const float MAIN_MP_CENTER_MAX_X = 3f;
	
	public const float MAIN_DISTANCE_EPS = 0.0001f;

	public const float MAIN_SCORE_OFFSET = 0.25f;
	public const float MAIN_SCORE_ALT_OFFSET = 0.3f;
	public const float MAIN_SCORE_100_OFFSET = 0.1f;
	
	public const float MAIN_CIRCLE_Y_POS = -2.2f;
	public const float MAIN_CIRCLE_Z_POS = 0.1f;
	public const float MAIN_CIRCLE_RADIUS = 2.65f;
	
	public const float MAIN_SCORE_Y_POS = 0.82f;
	public const float MAIN_CHANGE_Y_POS = 1.3f;
	
	public const int MAIN_INITIAL_CIRCLES = 1;
	public const int MAIN_INITIAL_SCORE = 1;
	
	public static float MAIN_ANIM_SPEED = 30;
	
	public const float MAIN_SCORE_SIZE = 130f;
	public const float MAIN_LIFE_SCALE_OFFSET = 0.1f;
	
	public static Vector3 MAIN_LIFE_OFFSET = new Vector3(0f, -0.5f, 1f);
	
	// Maximun number of colors possible
	public static int MAIN_MAX_COLORS = 3;
	
	public static float SCREEN_BOTTOM_MARGIN = 0.14f;
	
	// Finger
	public const float FINGER_X_SPEED = 0.07f;
	
	/// <summary>
	/// The finger range spans 4 units, from -2 to 2. At 0.07 per increment a full sweep takes about
	/// 57 increments, and moving alpha from 0.5 to 1.0 at 0.02 takes 25.
	/// </summary>
	public const float FINGER_MAX_X = 2.0f;
	public const float FINGER_MIN_X = -2.0f;
	
	public const float FINGER_ALPHA_INC = 0.02f;
	public const float FINGER_MAX_ALPHA = 1.0f;
	public const float FINGER_MIN_ALPHA = 0.5f;
	
	// Scale
	public const int CIRCLE_WILDCARD_TIMER = 100;
    /// <summary>
    /// Scaling from 0.5 to 0.56 at 0.003 per increment takes 20 increments; the arrow range from
    /// 1.9 to 2.2 at 0.05 takes 6.
    /// </summary>
    public const float CIRCLE_MAX_SCALE = 0.56f;
	public const float CIRCLE_MIN_SCALE = 0.5f;
	public const float CIRCLE_TINY_SCALE = 0.02f;
	public const float CIRCLE_SCALE_INC = 0.003f;
	
	public const float CIRCLE_ARROW_MAX_SCALE = 2.2f;
	public const float CIRCLE_ARROW_MIN_SCALE = 1.9f;
	public const float CIRCLE_ARROW_SCALE_INC = 0.05f;
	
	
	///
	// MC constants
	///
	public static Color[] BACK_COLORS = new Color[] { Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF"),
		Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF"),
		Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF"),
		Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF"),
		Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF"),
		Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF"),
		Util.FromHex("59B4FF"), Util.FromHex("59B4FF"), Util.FromHex("59B4FF")
		};
	
	/// <summary>
	/// Twenty-one entries, the same count as BACK_COLORS, so an index valid for one array is valid
	/// for the other. Entries 10 to 13 repeat entries 0 to 3, while BACK_COLORS repeats a single
	/// value in all 21 slots.
	/// </summary>
	public static Color[] FRONT_COLORS = new Color[] { Util.FromHex("E9573E"), Util.FromHex("F6BB43"), Util.FromHex("36BC9B"), Util.FromHex("967BDC"), Util.FromHex("DB4453"), Util.FromHex("8CC051"), Util.FromHex("3BAED8"), Util.FromHex("D870AD"), Util.FromHex("554D56"), Util.FromHex("EAC300"), Util.FromHex("E9573E"), Util.FromHex("F6BB43"), Util.FromHex("36BC9B"), Util.FromHex("967BDC"), Util.FromHex("25fff0"), Util.FromHex("136fff"), Util.FromHex("1850ac"), Util.FromHex("6f3f89"), Util.FromHex("8e3c70"), Util.FromHex("c95b82"), Util.FromHex("f38861")};

	
	/// <summary>
	/// This array and MC_COLORS each hold eight entries.
	/// </summary>
	public static Color[] REPLACEMENT_COLORS = new Color[] { Util.FromHex("4d8cb3"), Util.FromHex("15743C"), Util.FromHex("FB930C"), Util.FromHex("D33D58"), Util.FromHex("B13A22"), Util.FromHex("989C2E"), Util.FromHex("4E0E31"), Util.FromHex("13818E")};
	
	
	public static Color[] MC_COLORS = new Color[] { Util.FromHex("000000"), Util.FromHex("999999"), Util.FromHex("333333"), Util.FromHex("666666"), Util.FromHex("555555"), Util.FromHex("444444"), Util.FromHex("888888"), Util.FromHex("222222") };
	
	// Sizes
	public static float LARGE_CAROUSEL_ITEM_SCALE = 1f;
	/// <summary>
	/// Carousel items use scale 1 for the large item and 0.8 for the small ones.
	/// </summary>
	public static float SMALL_CAROUSEL_ITEM_SCALE = 0.8f;
	
	public static float DISTANCE_BETWEEN_CARDS = 4f;
	public static float ALLTEXTS_ROTATION_SPEED = 0.7f;
	public static float WILDCARD_ROTATION_SPEED = 5f;
	
	// Store stuff
	public const float STORE_SPACING = 0.23f;
}

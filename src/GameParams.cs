/*
 * Holds game-wide settings and mutable run state as static fields shared by every scene, and
 * persists a few of them through Unity PlayerPrefs. GetSaveData copies stored values over the
 * defaults, while each Save method writes one value and flushes it with PlayerPrefs.Save. The
 * friend list is stored as one string joined by "|", and the expiry time is stored as the text of
 * DateTime.ToBinary. PlaySound plays audio only while the sound flag is on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GameParams {

	public GameParams() {
	}

	public static int HOME_SCENE = 0;
	public static int GAME_SCENE = 1;

	// control type
	public static int TOUCH = 0;
	public static int TILT = 1;
	/// <summary>
	/// Static initializers run in textual order, so TOUCH is already set when this default is read.
	/// </summary>
	public static int controlType = TOUCH;

	public static RoundParams[] round0 = new RoundParams[] {
		new RoundParams (0.37f, 0.25f, 0.2f, 0.15f, 0, 0.03f, 4, 2, 42),
		new RoundParams (0.37f, 0.25f, 0.2f, 0.15f, 0, 0.03f, 4, 2, 41),
		new RoundParams (0.3f, 0.3f, 0.22f, 0.15f, 0, 0.03f, 3, 2, 40),
		new RoundParams (0.3f, 0.25f, 0.27f, 0.15f, 0, 0.03f, 3, 2, 40),
	};

	public static RoundParams[] round1 = new RoundParams[] {
		new RoundParams (0.25f, 0.37f, 0.2f, 0.15f, 0, 0.03f, 4, 2, 42),
		new RoundParams (0.25f, 0.37f, 0.2f, 0.15f, 0, 0.03f, 4, 2, 41),
		new RoundParams (0.25f, 0.35f, 0.22f, 0.15f, 0, 0.03f, 3, 2, 40),
		new RoundParams (0.2f, 0.25f, 0.37f, 0.15f, 0, 0.03f, 3, 2, 40),
	};


	public static float S = 0;

	public static float S_TO_PASS = 1300f;

	public static float Y_DISTANCE = 22.6f;
	public static float MINI_CAR_START_Y = -3.78f;
	/// <summary>
	/// Depends on the two fields above it being initialized first: (4 - (-3.78)) / 1300 = 7.78 /
	/// 1300 ≈ 0.005985.
	/// </summary>
	public static float MINI_DELTA = (4f - MINI_CAR_START_Y) / S_TO_PASS;
	public static float MAP_MIN_Y = -5.6f;

	public static int COINS_PER_FRIEND = 2;
	public static int COINS_PER_VIDEO_ADS = 5;

	public static int EXCLUDE_SIZE_LIST = 50;

	/// <summary>
	/// 120 hours, which is five days.
	/// </summary>
	public static TimeSpan CACHED_TIME = new TimeSpan (120, 0, 0);
	/// <summary>
	/// Stays at DateTime.MinValue until GetSaveData finds a stored expiry.
	/// </summary>
	public static DateTime expire_at = DateTime.MinValue;

	public static float displaySpeed = 400;
	public static float timePerSecond = 0.8f;
	public static int seconds = 100;
	public static int score = 0;
	public static bool isGameOver = false;
	public static bool finishStartSound = false;

	public static bool sound = true;
	public static int bestScore = 0;
	public static int coin = 5;
	public static List<string> fbList = new List<string> ();
	public static int redirectCode = 0;

	public static bool supermanHasFly = false;
	public static bool playerHasCrash = false;

	private static string SOUND_KEY = "ladsjf9asdflkasdjf.sound";
	private static string BEST_KEY = "ladsjf9asdflkasdjf.best";
	private static string CONTROL_TYPE_KEY = "ladsjf9asdflkasdjf.controltype";
	private static string FB_KEY = "ladsjf9asdflkasdjf.FB";
	private static string EXPIRE_KEY = "ladsjf9asdflkasdjf.expire";
	private static string COIN_KEY = "ladsjf9asdflkasdjf.coin";

	public static void PlaySound(AudioSource au, float delay = 0) {
		if (sound) {
			// The delay is in seconds; when sound is off, the call is skipped entirely.
			au.PlayDelayed (delay);
		}
	}

	/// <summary>
	/// Loads saved values over the defaults; a key that was never saved leaves its field as it is.
	/// </summary>
	public static void GetSaveData() {
		if (PlayerPrefs.HasKey (SOUND_KEY)) {
			int intSound = PlayerPrefs.GetInt (SOUND_KEY);
			// Any nonzero stored value counts as on, not just the 1 that SaveSound writes.
			sound = intSound == 0 ? false : true;
		}
		if (PlayerPrefs.HasKey (BEST_KEY)) {
			bestScore = PlayerPrefs.GetInt (BEST_KEY);
		}
		if (PlayerPrefs.HasKey (COIN_KEY)) {
			coin = PlayerPrefs.GetInt (COIN_KEY);
		}
		if (PlayerPrefs.HasKey(CONTROL_TYPE_KEY)) {
			controlType = PlayerPrefs.GetInt (CONTROL_TYPE_KEY);
		}
		if (PlayerPrefs.HasKey (FB_KEY)) {
			string str = PlayerPrefs.GetString (FB_KEY);
			// StringSplitOptions.None keeps empty pieces, so "a||b" reloads as three entries, one
			// of them empty.
			string[] sp = str.Split (new string[] {"|"}, StringSplitOptions.None);
			fbList = new List<string> (sp);
		}
		if (PlayerPrefs.HasKey (EXPIRE_KEY)) {
			string expireStr = PlayerPrefs.GetString (EXPIRE_KEY);
			// Convert.ToInt64 throws FormatException if the stored text is not an integer.
			Int64 binary = Convert.ToInt64 (expireStr);
			expire_at = DateTime.FromBinary (binary);
		}
	}

	public static void SaveSound() {
		int intSound = sound ? 1 : 0;
		PlayerPrefs.SetInt (SOUND_KEY, intSound);
		PlayerPrefs.Save ();
	}

	public static void SaveBestScore() {
		PlayerPrefs.SetInt (BEST_KEY, bestScore);
		PlayerPrefs.Save ();
	}

	public static void SaveCoin() {
		PlayerPrefs.SetInt (COIN_KEY, coin);
		PlayerPrefs.Save();
	}

	public static void SaveControlType() {
		PlayerPrefs.SetInt (CONTROL_TYPE_KEY, controlType);
		PlayerPrefs.Save ();
	}

	public static void SaveFbList() {
		// An entry that itself contains "|" comes back as two entries when GetSaveData splits it.
		string str = string.Join ("|", fbList.ToArray ());
		Debug.Log (str);
		PlayerPrefs.SetString (FB_KEY, str);
		PlayerPrefs.Save ();
	}

	public static void SaveExpire() {
		// ToBinary keeps the DateTimeKind, so DateTime.FromBinary in GetSaveData restores the same
		// kind.
		string str = expire_at.ToBinary ().ToString ();
		PlayerPrefs.SetString (EXPIRE_KEY, str);
		PlayerPrefs.Save ();
	}
}

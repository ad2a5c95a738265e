/*
 * Holds the game's global state as static fields: current and best run results, money, tool
 * counts, option flags, owned items and the equipped gear. Load fills these from PlayerPrefs once
 * per process and Save writes them all back, so Load must run before Save, which reads buyedItems
 * and gear. UpdateRecords raises the bests from the current run, has ReportRecords submit any best
 * that has not been reported yet through GCHelper, then saves. InitStage resets the per-run
 * counters, and GetRank grades the run against the best score.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Game Data Structures
///    [?]: testval
///    [!]: released
/// </summary>
[System.Serializable]
public class GD {

	//
	[System.NonSerialized] public static int state;	// [!]
	[System.NonSerialized] public static int nCurLevel = 0;
	/// <summary>
	/// Curr is this run's value, Best the highest kept one and Rprt the last one a leaderboard
	/// report confirmed; ReportRecords submits only while Rprt is below Best.
	/// </summary>
	[System.NonSerialized] public static int nCurrScore = 0;
	[System.NonSerialized] public static int nBestScore = 0;
	[System.NonSerialized] public static int nRprtScore = 0;
	[System.NonSerialized] public static int nCurrLaps = 0;
	[System.NonSerialized] public static int nBestLaps = 0;
	[System.NonSerialized] public static int nRprtLaps = 0;
	/// <summary>
	/// Spent by the shop items, whose buy buttons compare it with the price first.
	/// </summary>
	[System.NonSerialized] public static int nMoney = 0;
	[System.NonSerialized] public static int nMuTongCnt = 0;
	[System.NonSerialized] public static int nCockCnt = 0;
	[System.NonSerialized] public static int nPigCnt = 0;
	[System.NonSerialized] public static bool bPause = false;
	[System.NonSerialized] public static int nPlayCnt = 0;

	//
	[System.NonSerialized] public static Gear gear;

	//
	[System.NonSerialized] public static bool bMoneySucker;
	[System.NonSerialized] public static bool bMagicTimer;
	[System.NonSerialized] public static bool bMacrobian;
	[System.NonSerialized] public static bool bPursuer;
	[System.NonSerialized] public static bool bFBLike;
	[System.NonSerialized] public static bool bUserGuided;
	[System.NonSerialized] public static bool bRestored;
	[System.NonSerialized] public static bool bReviewed;
	[System.NonSerialized] public static bool bNameRegistered;

	//
	[System.NonSerialized] public static Hashtable buyedItems;
	/// <summary>
	/// When set, InitStage starts the lap count from nBestLaps instead of 0.
	/// </summary>
	[System.NonSerialized] public static bool bContinueMode = false;
	[System.NonSerialized] public static bool isFromByreToStore = false;				// [!]

	//
	[System.NonSerialized] public static int ALL_SCN_CNT = 10;
	[System.NonSerialized] public static int MARK_RATE_MUTONG = 1;
	[System.NonSerialized] public static int MARK_RATE_COCK   = 5;
	[System.NonSerialized] public static int MARK_RATE_PIG    = 10;

	[System.NonSerialized] public static int SCN_COUNT = 5;

	[System.NonSerialized] public static string LANG_CN = "lang/cn/";
	[System.NonSerialized] public static string LANG_EN = "lang/en/";

	//
	[System.NonSerialized] public static string sUserName = string.Empty;

	/// <summary>
	/// Tool stock counts; ItemTool disables buying once a count reaches 99.
	/// </summary>
	[System.NonSerialized] public static int nChillis = 2;
	[System.NonSerialized] public static int nFoods = 2;
	[System.NonSerialized] public static int nSandgls = 2;

	/// <summary>
	/// Saved as "ver"; Load clears bReviewed when the stored value differs, including on a first
	/// run, where the stored default is 100.
	/// </summary>
	[System.NonSerialized] public static int ver = 141;
	[System.NonSerialized] public static bool bTapMode = true;

	/// <summary>
	/// Cached language folder prefix; empty means not yet resolved, and both Lang() and Load() then
	/// read PlayerPrefs.
	/// </summary>
	[System.NonSerialized] public static string lang = string.Empty;
	[System.NonSerialized] public static string log = "log";
	
	public static void InitStage() {										// [!]
		// Only the per-run counters are reset; bests, money and items are kept.
		nCurrScore = 0;	

		// Continue mode resumes from the best lap count, e.g. nBestLaps 7 makes the new run start
		// at 7 laps.
		if (bContinueMode) {
			GD.nCurrLaps = GD.nBestLaps;
		}
		else {
			GD.nCurrLaps = 0;												// [?]
		}

		GD.nMuTongCnt = 0;
		GD.nPigCnt = 0;
		GD.nCockCnt = 0;
	}

	public static string Lang() {											// [!]
		// Once resolved, the cached value is returned and PlayerPrefs is not read again.
		if (lang != string.Empty) {
			return lang;
		}

		lang = PlayerPrefs.GetString("lang", string.Empty);
		if (lang == string.Empty) {
			// A Chinese system language selects the cn prefix, any other language the en prefix.
			lang = ((Application.systemLanguage == SystemLanguage.Chinese) ? LANG_CN : LANG_EN);
		}

		return lang;
	}

	public static void SwitchLang() {										// [!]
		// Toggles between the two prefixes; an unresolved (empty) lang becomes LANG_CN. The choice
		// is persisted only by the next Save.
		lang = ((lang == LANG_CN) ? LANG_EN : LANG_CN);
	}

	public static void ReportRecords() {									// [!]
		// report in background
		if (nRprtScore < nBestScore) {
			// Submits only when the best is above the last confirmed report; the callback records
			// success, and Save persists the new reported value.
			GCHelper.ReportScore(
					MD.LB_QUICKGAME_SCORE, nBestScore,
					delegate(bool _success) {
						if (_success) {
							nRprtScore = nBestScore;
						}
					}
			);
		}

		// Laps follow the same rule on their own leaderboard, separately from the score.
		if (nRprtLaps < nBestLaps) {
			GCHelper.ReportScore(
					MD.LB_QUICKGAME_LAPS, nBestLaps,
					delegate(bool _success) {
						if (_success) {
							nRprtLaps = nBestLaps;
						}
					}
			);
		}
	}

	public static void ShowGameCenter() {									// [!]
		// The callback ignores the result.
		GCHelper.ShowLeaderboardUI(
				delegate(bool _success) {
				}
		);
	}
	
	public static void UpdateRecords() {	
		// Each improved best triggers ReportRecords, which submits whichever bests are still ahead
		// of their reported values.
		if (nCurrScore > nBestScore){
			nBestScore = nCurrScore;

			ReportRecords();
		}
		
		if (nCurrLaps > nBestLaps) {
			nBestLaps = nCurrLaps;

			ReportRecords();
		}
		
		// Saves on every call, even when no record changed, so all other state is written as well.
		Save();
	}

	public static void Load() {											// [!]
		// Runs on every call, before the early return below.
		jsScnStore.Init();
		// buyedItems doubles as the loaded flag: once it is set, PlayerPrefs is not read again in
		// this process.
		if (buyedItems != null) {
			return;
		}

		// The default of 100 makes a first run look like an older version, so the check at the end
		// clears bReviewed.
		int _ver = PlayerPrefs.GetInt("ver", 100);

		lang = PlayerPrefs.GetString("lang", string.Empty);
		if (lang == string.Empty) {
			lang = ((Application.systemLanguage == SystemLanguage.Chinese) ? LANG_CN : LANG_EN);
		}

		buyedItems = new Hashtable();
		// With nothing stored, the four default gear pieces are owned. Each name maps to "1", and
		// only the presence of the key is checked elsewhere.
		string sBuyedItems = PlayerPrefs.GetString("buyedItems", "horn001,suit001,tail001,hoof001");
		string[] names = sBuyedItems.Split(","[0]);
		foreach (string name in names) {
			buyedItems[name] = "1";
		}

		// Each read passes the field's current value as the default, so a missing key keeps the
		// initial value.
		nBestScore = PlayerPrefs.GetInt("bestScore", nBestScore);
		nRprtScore = PlayerPrefs.GetInt("reportedScore", nRprtScore);
		nBestLaps = PlayerPrefs.GetInt("bestLaps", nBestLaps);
		nRprtLaps = PlayerPrefs.GetInt("reportedLaps", nRprtLaps);

		nMoney = PlayerPrefs.GetInt("money", nMoney);

		// tools
		nChillis = PlayerPrefs.GetInt("chills", nChillis);
		nFoods = PlayerPrefs.GetInt("foods", nFoods);
		nSandgls = PlayerPrefs.GetInt("sandglasses", nSandgls);

		nPlayCnt = PlayerPrefs.GetInt("playCnt", nPlayCnt);

		// user configs

		bMoneySucker = PlayerPrefs.GetInt("moneySucker", bMoneySucker ? 1:0) == 0 ? false:true;
		// Flags are stored as 1/0 ints; any nonzero stored value reads as true.
		bMagicTimer = PlayerPrefs.GetInt("magicTimer", bMagicTimer ? 1:0) == 0 ? false:true;
		bMacrobian = PlayerPrefs.GetInt("macrobian", bMacrobian ? 1:0) == 0 ? false:true;
		bPursuer = PlayerPrefs.GetInt("pursuer", bPursuer ? 1:0) == 0 ? false:true;
		bFBLike = PlayerPrefs.GetInt("FBLike", bFBLike ? 1:0) == 0 ? false:true;
		bUserGuided = PlayerPrefs.GetInt("UserGuided", bUserGuided ? 1:0) == 0 ? false:true;
		bRestored = PlayerPrefs.GetInt("restored", bRestored ? 1:0) == 0 ? false:true;
		bReviewed = PlayerPrefs.GetInt("reviewed", bReviewed ? 1:0) == 0 ? false:true;
		bTapMode  = PlayerPrefs.GetInt("tapMode", bTapMode ? 1:0) == 0 ? false:true;

		// gears
		if (gear == null) {
			// Constructing Gear also runs MD.Init, which the lookups below need.
			gear = new Gear();
		}

		// Saved choices go into the worn set; GetBackOldGear then copies them into the preview set
		// so both start equal.
		gear.SetOldHorn(PlayerPrefs.GetString("gearHorn", "horn001"));
		gear.SetOldSuit(PlayerPrefs.GetString("gearSuit", "suit001"));
		gear.SetOldTail(PlayerPrefs.GetString("gearTail", "tail001"));
		gear.SetOldHoof(PlayerPrefs.GetString("gearHoof", "hoof001"));
		gear.GetBackOldGear();

		// A stored version different from ver clears the reviewed flag, e.g. stored 140 with ver
		// 141.
		if (_ver != ver) {													// for re-review
			bReviewed = false;
		}
	}

	public static void Save() {												// [!]
		string sBuyedItems = null;
		// Each owned name is followed by a comma, e.g. horn001 and suit001 give
		// "horn001,suit001,"; the order follows the Hashtable.
		foreach (string name in buyedItems.Keys) {
			sBuyedItems += name + ",";
		}

		// Stores ver so that the next Load's version check sees this build's value.
		PlayerPrefs.SetInt("ver", ver);
		PlayerPrefs.SetString("lang", lang);
		PlayerPrefs.SetString("buyedItems", sBuyedItems);
		PlayerPrefs.SetInt("bestScore", nBestScore);
		PlayerPrefs.SetInt("reportedScore", nRprtScore);
		PlayerPrefs.SetInt("bestLaps", nBestLaps);
		PlayerPrefs.SetInt("reportedLaps", nRprtLaps);

		PlayerPrefs.SetInt("money", nMoney);

		// tools
		PlayerPrefs.SetInt("chills",		nChillis);
		PlayerPrefs.SetInt("foods",		nFoods);
		PlayerPrefs.SetInt("sandglasses",	nSandgls);

		PlayerPrefs.SetInt("playCnt",       nPlayCnt);

		// user cofigs
		PlayerPrefs.SetInt("moneySucker",	bMoneySucker ? 1:0);
		PlayerPrefs.SetInt("magicTimer",	bMagicTimer ? 1:0);
		PlayerPrefs.SetInt("macrobian",		bMacrobian ? 1:0);
		PlayerPrefs.SetInt("pursuer",		bPursuer ? 1:0);
		PlayerPrefs.SetInt("FBLike",		bFBLike ? 1:0);
		PlayerPrefs.SetInt("UserGuided",	bUserGuided ? 1:0);
		PlayerPrefs.SetInt("restored",		bRestored ? 1:0);
		PlayerPrefs.SetInt("reviewed",		bReviewed ? 1:0);
		PlayerPrefs.SetInt("tapMode",		bTapMode ? 1:0);

		// gears
		PlayerPrefs.SetString("gearHorn",	gear.GetOldHorn());
		// Only the worn (old) pieces are stored; the preview set is not.
		PlayerPrefs.SetString("gearSuit",	gear.GetOldSuit());
		PlayerPrefs.SetString("gearTail",	gear.GetOldTail());
		PlayerPrefs.SetString("gearHoof",	gear.GetOldHoof());

		// Writes PlayerPrefs to disk now instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	public static int GetRank() {											// [!]
		// Ranks run from 3 to 0: with nBestScore 1000, scores of 1000 and above give 3, 700–999
		// give 2, 400–699 give 1 and anything below 400 gives 0. A best of 0 gives every score
		// rank 3.
		if (nCurrScore >= nBestScore) {
			return 3;
		}

		if (nCurrScore >= (nBestScore * 0.7f)) {
			return 2;
		}

		if (nCurrScore >= (nBestScore * 0.4f)) {
			return 1;
		}
		return 0;
	}
}

/*
 * Drives the game's scenes through Play and checks what results. Play.Start opens a scene with
 * optional "key=value" preference seeds, and Play.Do feeds waits in seconds, taps and drags at
 * screen points, and keys. The asserts read printed lines (Saw, Count), drawn textures and their
 * positions (Drawn), PlayerPrefs and the static GD state. Each test chains several cases, each
 * opened by a new Play.Start. Play.Restart keeps saved data, so the last menu test checks what a
 * second launch reads. LeaderboardTests checks that a best score or lap count beating its reported
 * value is sent once.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void LaunchLoadsTheFirstRaceThenTheStationOnceGuided() {
		// Without UserGuided the launch goes to the first race, and with UserGuided=1 it goes to
		// the station. The loading art is still drawn at 0.5 s and gone by 3.5 s.
		Play.Start("scnLoading");
		Play.Do("wait 0.5");
		Assert.Equal("scnRace00", Engine.Scene);
		Assert.True(Play.Drawn("isLoading"));
		Play.Do("wait 3");
		Assert.False(Play.Drawn("isLoading"));
		// The scnLoading object is still found, but its jsScnLoading script is gone.
		Assert.Null(GameObject.Find("scnLoading").GetComponent<jsScnLoading>());

		Play.Start("scnLoading", "UserGuided=1");
		Play.Do("wait 0.5");
		Assert.Equal("scnStation", Engine.Scene);
	}

	[Fact]
	public void StationPlaysGoesToTheByreAndQuits() {
		Play.Start("scnStation", "UserGuided=1");
		// When guided, the play button at 50,276 passes through scnLoading and lands in the first
		// race.
		Play.Do("wait 1", "tap 50 276", "wait 1");
		Assert.True(Play.Saw("scene scnLoading"));
		Assert.Equal("scnRace00", Engine.Scene);

		Play.Start("scnStation");
		Play.Do("wait 1", "tap 40 470", "wait 1");
		Assert.Equal("scnByre", Engine.Scene);

		Play.Start("scnStation");
		// Escape quits: the engine prints "quit" and sets Quitted.
		Play.Do("wait 1", "key Escape");
		Assert.True(Play.Saw("quit"));
		Assert.True(Engine.Quitted);
	}

	[Fact]
	public void StationOptionsToggleAndBackSaves() {
		Play.Start("scnStation");
		// The tap at 40,560 opens the options panel, and 320,284 there brings the listener volume
		// to 0.
		Play.Do("wait 1", "tap 40 560", "tap 320 284");
		Assert.Equal(0, AudioListener.volume);
		// Music and tap mode switch off at once, but the tapMode preference still reads 1 until
		// the back button at 276,456 saves it.
		Play.Do("tap 492 280", "tap 570 250");
		Assert.False(GameSetting.bMusicOn);
		Assert.False(GD.bTapMode);
		Assert.Equal(1, PlayerPrefs.GetInt("tapMode", 1));
		Play.Do("tap 276 456", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("tapMode", 1));
		// After back the panel is closed, so the main buttons are drawn and the options buttons
		// are not.
		Assert.True(Play.Drawn("btnNewPlay"));
		Assert.False(Play.Drawn("btnCredits"));

		Play.Do("tap 40 560", "tap 540 450", "wait 1");
		Assert.Equal("scnCredits", Engine.Scene);
	}

	[Fact]
	public void ResultCountsUpSavesTheBestAndGoesOn() {
		// The counts are set after Start, and the scene shows them as it counts up over the 9 s
		// wait.
		Play.Start("scnResult", "bestScore=10", "money=40");
		GD.nMuTongCnt = 3;
		GD.nCockCnt = 2;
		GD.nPigCnt = 1;
		GD.nCurrScore = 23;
		GD.nCurrLaps = 1;
		Play.Do("wait 9");
		jsScnResultSuccess result = Play.Script<jsScnResultSuccess>();
		Assert.Equal(new[] { 3, 2, 1 }, new[] { result.m_nMuTongCnt, result.m_nCockCnt, result.m_nPigCnt });
		Assert.True(Play.Saw("sound sfxTrophy"));
		Assert.Contains(Engine.Draws, d => d.StartsWith("tex aniLight_"));
		// 23 beats the seeded best of 10 and is saved, while money stays at the seeded 40.
		Assert.Equal(23, PlayerPrefs.GetInt("bestScore", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("bestLaps", 0));
		Assert.Equal(40, PlayerPrefs.GetInt("money", 0));
		Assert.False(Play.Drawn("msgReview"));

		// Next at 730,580 replays the race, in continue mode only when the pursuer perk is seeded.
		Play.Do("tap 730 580", "wait 1");
		Assert.Equal("scnRace00", Engine.Scene);
		Assert.False(GD.bContinueMode);

		Play.Start("scnResult", "bestScore=10", "pursuer=1");
		Play.Do("wait 4", "tap 730 580", "wait 1");
		Assert.True(GD.bContinueMode);

		Play.Start("scnResult");
		Play.Do("wait 4", "tap 90 580", "wait 1");
		Assert.Equal("scnStation", Engine.Scene);
	}

	[Fact]
	public void ResultAsksForAReviewOnEveryThirdPlay() {
		// playCnt=3 brings the review prompt at 2.5 s, and while it shows, the station button does
		// not leave the scene.
		Play.Start("scnResult", "playCnt=3");
		Play.Do("wait 2.5");
		Assert.True(Play.Drawn("msgReview"));
		Play.Do("wait 1", "tap 90 580", "wait 1");
		Assert.Equal("scnResult", Engine.Scene);
		// Accepting prints the store review link, stores reviewed=1 and hides the prompt.
		Play.Do("tap 419 440");
		Assert.True(Play.Saw("url itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID"));
		Assert.Equal(1, PlayerPrefs.GetInt("reviewed", 0));
		Play.Do("wait 0.1");
		Assert.False(Play.Drawn("msgReview"));

		Play.Start("scnResult", "playCnt=3");
		// Declining hides the prompt and leaves reviewed at 0.
		Play.Do("wait 2.5", "tap 419 530", "wait 0.1");
		Assert.False(Play.Drawn("msgReview"));
		Assert.Equal(0, PlayerPrefs.GetInt("reviewed", 0));

		// With playCnt=4 no prompt appears.
		Play.Start("scnResult", "playCnt=4");
		Play.Do("wait 2.5");
		Assert.False(Play.Drawn("msgReview"));
	}

	[Fact]
	public void ByrePreviewsSelectsBuysToolsAndGoesBack() {
		Play.Start("scnByre", "money=1000");
		// Tapping suit002 in the list only previews it: its mesh shows and Suit01 hides, but the
		// old suit stays suit001.
		Play.Do("wait 0.5", "tap 248 520");
		Assert.Equal("suit002", GD.gear.GetSuit());
		Assert.True(GameObject.Find("pfXOX").transform.Find("Suit02").GetComponent<Renderer>().enabled);
		Assert.False(GameObject.Find("pfXOX").transform.Find("Suit01").GetComponent<Renderer>().enabled);
		Assert.Equal("suit001", GD.gear.GetOldSuit());
		Assert.False(Play.Drawn("avt_suit005"));

		// Buying suit002 takes 1000 − 600 = 400 coins, then makes it the old suit and saves it as
		// gearSuit.
		Play.Do("tap 740 560");
		Assert.Equal(600, GD.nMoney);
		Assert.True(GD.buyedItems.ContainsKey("suit002"));
		Assert.Equal("suit002", GD.gear.GetOldSuit());
		Assert.Equal("suit002", PlayerPrefs.GetString("gearSuit", ""));

		// From the tools tab, buying the chilli pack gives 3 chillis for 600 − 450 = 150 coins.
		Play.Do("tap 824 286", "tap 96 520", "tap 776 583");
		Assert.Equal(3, GD.nChillis);
		Assert.Equal(450, GD.nMoney);
		Assert.Equal(3, PlayerPrefs.GetInt("chills", 0));

		// A 100 px drag to the right turns the turntable by −30 degrees, which eulerAngles reads
		// as 330.
		Play.Do("drag 400 200 500 200 0.5");
		Assert.Equal(330, GameObject.Find("Turntable").transform.eulerAngles.y, 0);

		Play.Do("tap 750 400", "wait 1");
		Assert.Equal("scnStation", Engine.Scene);
	}

	[Fact]
	public void ByreBuysAGearWithCoinsAndSelectsAnOwnedOne() {
		Play.Start("scnByre", "money=1000");
		// The tap at 120,64 picks the horns tab. Buying horn002 costs 1000 − 700 = 300, its
		// catalogue price.
		Play.Do("wait 0.5", "tap 120 64", "tap 248 520", "tap 776 583");
		Assert.Equal(700, GD.nMoney);
		Assert.True(GD.buyedItems.ContainsKey("horn002"));
		Assert.Equal("horn002", GD.gear.GetOldHorn());
		Assert.Equal(1.02f, GD.gear.GetSpeedRate(), 3);
		Assert.Equal(700, PlayerPrefs.GetInt("money", 0));
		Assert.Equal("horn002", PlayerPrefs.GetString("gearHorn", ""));

		// Choosing the owned horn001 at 750,598 wears it again and costs nothing.
		Play.Do("tap 96 520", "tap 750 598");
		Assert.Equal("horn001", GD.gear.GetOldHorn());
		Assert.Equal(700, GD.nMoney);
	}

	[Fact]
	public void ByreToolsStopAt99AndTooFewCoinsLeadToTheStore() {
		Play.Start("scnByre", "money=100", "chills=99");
		// With chillis already at 99, buying adds none and shows no shop prompt, so the cap is
		// what stops it, not the 100 coins.
		Play.Do("wait 0.5", "tap 824 286", "tap 776 583");
		Assert.Equal(99, GD.nChillis);
		Assert.False(Play.Drawn("msgIntroShop"));

		// With 100 coins the sandglass purchase fails, so money stays 100, and the prompt to the
		// store appears.
		Play.Do("tap 400 520", "tap 776 583");
		Assert.Equal(100, GD.nMoney);
		Assert.Equal(2, GD.nSandgls);
		Assert.True(Play.Drawn("msgIntroShop"));
		// The prompt's button opens the store and marks that the store was reached from the byre.
		Play.Do("tap 630 456", "wait 1");
		Assert.Equal("scnStore", Engine.Scene);
		Assert.True(GD.isFromByreToStore);
	}

	[Fact]
	public void ByreListScrollsByDragging() {
		Play.Start("scnByre");
		Play.Do("wait 0.5");
		Assert.True(Play.Drawn("avt_suit001", 32, 470));
		// A 300 px drag left brings suit003 to the first slot. The 700 px drag back still ends on
		// suit001, so the list stops at its start.
		Play.Do("drag 500 500 200 500 0.5", "wait 1");
		Assert.True(Play.Drawn("avt_suit003", 32, 470));
		Play.Do("drag 200 500 900 500 0.5", "wait 1");
		Assert.True(Play.Drawn("avt_suit001", 32, 470));
	}

	[Fact]
	public void StoreListsProductsAndThePurchaseIsUnpaid() {
		Play.Start("scnStore", "money=10");
		Play.Do("wait 0.5");
		Assert.True(Play.Drawn("siIcon00") && Play.Drawn("siIcon01") && Play.Drawn("siIcon02"));
		// With no product marked bought, the first purchase shows a connection failure for about 2
		// s and leaves the money at 10.
		Play.Do("tap 800 170", "wait 0.1");
		Assert.True(Play.Drawn("msgConnectionFailed"));
		Play.Do("wait 2");
		Assert.Equal(10, GD.nMoney);
		Assert.False(Play.Drawn("msgConnectionFailed"));

		// SetBought marks the product as bought, so the same tap then adds 500 coins: 10 + 500 =
		// 510, saved and sounded.
		Play.SetBought("com.beldanix.crazyox.small");
		Play.Do("tap 800 170", "wait 0.1");
		Assert.Equal(510, GD.nMoney);
		Assert.Equal(510, PlayerPrefs.GetInt("money", 0));
		Assert.True(Play.Saw("sound sfxCount"));
	}

	[Fact]
	public void StoreScrollsToPerksAndRestoresThem() {
		Play.Start("scnStore");
		// Dragging up 300 px reveals the perk rows.
		Play.Do("wait 0.5", "drag 600 500 600 200 0.5", "wait 1");
		Assert.True(Play.Drawn("siIcon04"));
		Play.SetBought("com.beldanix.crazyox.perma.magictimer");
		// Buying the magic timer sets only that perk, not bMacrobian.
		Play.Do("tap 800 350", "wait 0.1");
		Assert.True(GD.bMagicTimer);
		Assert.False(GD.bMacrobian);

		Play.Start("scnStore");
		Play.SetBought("com.beldanix.crazyox.perma.pursuer");
		// Restore at 84,455 brings back the bought pursuer perk, saves pursuer=1 and hides the
		// restore button.
		Play.Do("wait 0.5", "tap 84 455", "wait 0.1");
		Assert.True(GD.bRestored && GD.bPursuer);
		Assert.Equal(1, PlayerPrefs.GetInt("pursuer", 0));
		Assert.False(Play.Drawn("btnRestore"));
	}

	[Fact]
	public void StoreBackGoesWhereItCameFrom() {
		Play.Start("scnStore");
		Play.Do("wait 0.5", "tap 104 570", "wait 1");
		Assert.Equal("scnStation", Engine.Scene);

		Play.Start("scnStore");
		// The flag is set after Start, and back then returns through scnLoading to the byre
		// instead of the station.
		GD.isFromByreToStore = true;
		Play.Do("wait 0.5", "tap 104 570", "wait 1");
		Assert.True(Play.Saw("scene scnLoading"));
		Assert.Equal("scnByre", Engine.Scene);
	}

	[Fact]
	public void CreditsScrollUpAndGoBack() {
		Play.Start("scnCredits");
		Play.Do("wait 10");
		// The credits art rises from y 540 at 10 s to y 490 at 15 s, that is 50 px in 5 s.
		Assert.True(Play.Drawn("isCredits", 569, 540));
		Play.Do("wait 5");
		Assert.True(Play.Drawn("isCredits", 569, 490));
		Play.Do("tap 78 576", "wait 1");
		Assert.Equal("scnStation", Engine.Scene);
	}

	[Fact]
	public void RecordsShowTheBestOpenFacebookAndGoBack() {
		Play.Start("scnRecord", "bestLaps=4", "bestScore=120");
		Play.Do("wait 0.5");
		// The seeded bests are read into GD and drawn as numbers at y 180 and 280.
		Assert.True(Play.Drawn("isNumbers", 670, 180) && Play.Drawn("isNumbers", 670, 280));
		Assert.Equal(new[] { 4, 120 }, new[] { GD.nBestLaps, GD.nBestScore });
		Play.Do("tap 182 76");
		Assert.True(Play.Saw("url http://www.facebook.com/SampleStudioGames"));
		Play.Do("tap 114 570", "wait 1");
		Assert.Equal("scnStation", Engine.Scene);
	}

	[Fact]
	public void SavedDataSurvivesASecondRun() {
		Play.Start("scnByre", "money=500");
		// With 500 coins, buying the food pack (second tool) gives 3 foods for 100 coins, leaving
		// 400. Back then returns to the station.
		Play.Do("wait 0.5", "tap 824 286", "tap 248 520", "tap 776 583", "tap 750 400", "wait 1");
		// Options: tap mode off, then back, which saves it.
		Play.Do("tap 40 560", "tap 570 250", "tap 276 456");

		// On the second launch the saved money, foods and tap mode are read back, the language
		// path is lang/en/, and with no UserGuided the first race loads.
		Play.Restart("scnLoading");
		Play.Do("wait 0.5");
		Assert.Equal(400, GD.nMoney);
		Assert.Equal(3, GD.nFoods);
		Assert.False(GD.bTapMode);
		Assert.Equal("lang/en/", GD.lang);
		Assert.Equal("scnRace00", Engine.Scene);
	}
}

public class LeaderboardTests {
	[Fact]
	public void ANewBestIsReportedOnceAndMarkedReportedAndItsBoardShown() {
		// Score 23 beats the reported 10, and laps 3 beats the reported 2, so each is sent once
		// and stored as the new reported value.
		Play.Start("scnResult", "bestScore=10", "reportedScore=10", "bestLaps=2", "reportedLaps=2");
		GD.nCurrScore = 23;
		GD.nCurrLaps = 3;
		Play.Do("wait 0.5");
		Assert.Equal(1, Play.Count("leaderboard com.beldanix.crazyox.lb.bestscore 23"));
		Assert.Equal(1, Play.Count("leaderboard com.beldanix.crazyox.lb.bestlaps 3"));
		Assert.Equal(new[] { 23, 3 }, new[] { PlayerPrefs.GetInt("reportedScore", 0), PlayerPrefs.GetInt("reportedLaps", 0) });
		bool answered = false;
		// Showing the laps board answers true through the callback and prints that board with the
		// value 3; the score board is not shown.
		GCHelper.ShowLeaderboardUI(MD.LB_QUICKGAME_LAPS, delegate(bool _success) { answered = _success; });
		Assert.True(answered);
		Assert.Equal(1, Play.Count("board com.beldanix.crazyox.lb.bestlaps 3"));
		Assert.DoesNotContain(Engine.Printed, p => p.StartsWith("board com.beldanix.crazyox.lb.bestscore"));

		// A best of 30 above the current 23 keeps the score from being sent, while laps are still
		// sent.
		Play.Start("scnResult", "bestScore=30", "reportedScore=30", "bestLaps=2", "reportedLaps=2");
		GD.nCurrScore = 23;
		GD.nCurrLaps = 3;
		Play.Do("wait 0.5");
		Assert.DoesNotContain(Engine.Printed, p => p.StartsWith("leaderboard com.beldanix.crazyox.lb.bestscore"));
		Assert.Equal(1, Play.Count("leaderboard com.beldanix.crazyox.lb.bestlaps 3"));

		// With no better score and no laps set here, nothing is sent at all.
		Play.Start("scnResult", "bestScore=30", "reportedScore=30");
		GD.nCurrScore = 23;
		Play.Do("wait 0.5");
		Assert.DoesNotContain(Engine.Printed, p => p.StartsWith("leaderboard"));
	}
}

/*
 * Drives the race scene through Play and checks the outcome through private fields read by
 * reflection, static game state, logged sounds, recorded draws and saved prefs. Each Run starts
 * from a new prefs file, so a test that calls Run twice gets two independent races. Taps use
 * screen coordinates: pause at 920,60 and the item buttons along y 574 (chilli 55, food 161,
 * sandglass 267).
 */
using StandIn;
using UnityEngine;
using Xunit;

public class RaceTests {
	/// <summary>
	/// Looked up again on each access because every Run loads new scene objects.
	/// </summary>
	private static jsScnRace Race { get { return Play.Script<jsScnRace>(); } }
	private static jsXOX Xox { get { return Play.Script<jsXOX>(); } }
	private static int Life { get { return Play.Field<int>(Race, "m_nLife"); } }
	private static float LeftTime { get { return Play.Field<float>(Race, "m_fLeftTime"); } }

	// the race runs once its countdown is done (about 7 s after the scene loads)
	private static void Run(params string[] prefs) {
		Play.Start("scnRace00", prefs);
		Play.Do("wait 7");
		// The player has not moved before the countdown ends; this checks that the wait lined up
		// with it.
		Assert.Equal(0f, Xox.transform.position.z);
		Play.Do("wait 0.5");
	}

	[Fact]
	public void RaceRunsTheTrackAndEndsInTheResult() {
		// UserGuided=1 skips the tutorial, which otherwise pauses the race (see the tutorial test
		// below).
		Run("UserGuided=1", "money=100");
		// One sound for each of the three countdown steps.
		Assert.Equal(3, Play.Count("sound sfxCount"));
		Assert.True(Xox.transform.position.z > 0);
		Play.Do("wait 7");
		// Money climbs 100 → 106 → 107 while life falls from the default 5 → 4 → 3.
		Assert.Equal(106, GD.nMoney);
		Assert.Equal(4, Life);
		Assert.True(Play.Field<OnOff>(Xox, "m_OnOff").IsPlaying());
		Play.Do("wait 8");
		Assert.Equal(107, GD.nMoney);
		Assert.Equal(21, GD.nCurrScore);
		Assert.Equal(1, GD.nCurrLaps);
		Assert.Equal(3, Life);
		Assert.True(Play.Saw("sound sfxGetTime") && Play.Saw("sound sfxEatChilli") && Play.Saw("sound sfxBrokenZhalan"));

		Play.Do("wait 35");
		Assert.True(Play.Drawn("is01", 372, 140));
		Assert.Equal("scnRace00", Engine.Scene);
		Play.Do("wait 3.5");
		Assert.Equal("scnResult", Engine.Scene);
		// The result scene saves best score 21, best laps 1 and money 107 into prefs.
		Assert.Equal(new[] { 21, 1, 107 }, new[] { PlayerPrefs.GetInt("bestScore", 0), PlayerPrefs.GetInt("bestLaps", 0), PlayerPrefs.GetInt("money", 0) });
	}

	[Fact]
	public void PerksTripleTheCoinsAddTimeAndLives() {
		Run("UserGuided=1", "moneySucker=1", "magicTimer=1", "macrobian=1");
		// With the perks, life is 9 and time is above 34.5 s; without them, life is 5 and time is
		// below 25 s.
		Assert.Equal(9, Life);
		Assert.True(LeftTime > 34.5f);
		Play.Do("wait 3");
		Assert.Equal(18, GD.nMoney);

		Run("UserGuided=1");
		Assert.Equal(5, Life);
		Assert.True(LeftTime < 25);
	}

	[Fact]
	public void TheLastLifeLostEndsTheRace() {
		Run("UserGuided=1");
		// Leaves one life so that the next hit ends the race.
		Race.GetType().GetField("m_nLife", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Race, 1);
		Play.Do("wait 7");
		Assert.Equal(0, Life);
		Assert.True(Play.Saw("sound sfxBullCry"));
		Play.Do("wait 3");
		Assert.True(Play.Drawn("is01", 367, 150));
		Play.Do("wait 4");
		Assert.Equal("scnResult", Engine.Scene);
	}

	[Fact]
	public void SteeringTurnsJumpsAndFixesTheWrongWay() {
		Run("UserGuided=1");
		// Holding the left-hand spot turns the yaw into 180–359, and the Right button then raises
		// it.
		Play.Do("hold 60 440 1");
		float yaw = Xox.transform.eulerAngles.y;
		Assert.InRange(yaw, 180, 359);
		Play.Do("button Right 0.5");
		Assert.True(Xox.transform.eulerAngles.y > yaw);

		// A tap mid-screen jumps.
		Play.Do("tap 480 300");
		Assert.True(Play.Saw("sound sfxJump"));
		Play.Do("wait 0.1");
		Assert.True(Xox.transform.position.y > 0);

		// Turning left long enough makes the player face the wrong way. Tapping the wrong-way
		// button sets the yaw back to 0, checked to one decimal place.
		Play.Do("wait 1", "button Left 1.5", "wait 0.5");
		Assert.True(Xox.isWrongWay);
		Assert.True(Play.Drawn("btnWrongWay"));
		Play.Do("tap 330 236");
		Assert.Equal(0, Xox.transform.eulerAngles.y, 1);

		// tapMode=0 steers by tilt and draws no arrow buttons.
		Run("UserGuided=1", "tapMode=0");
		Play.Do("tilt 0 -0.2 0", "wait 1");
		Assert.InRange(Xox.transform.eulerAngles.y, 1, 180);
		Assert.False(Play.Drawn("btnLeft"));
	}

	[Fact]
	public void PauseMenuResumesTogglesAndLeaves() {
		Run("UserGuided=1");
		Play.Do("tap 920 60");
		Assert.True(GD.bPause);
		float z = Xox.transform.position.z;
		// While paused, the three taps turn off sound, music and tap mode, and the player does not
		// move.
		Play.Do("wait 1", "tap 534 184", "tap 730 180", "tap 530 330");
		Assert.Equal(z, Xox.transform.position.z);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(GameSetting.bMusicOn);
		Assert.False(GD.bTapMode);
		// After Resume the game stays paused past 2 s, and play goes on by 4 s.
		Play.Do("tap 280 186", "wait 2");
		Assert.True(GD.bPause);
		Play.Do("wait 2");
		Assert.False(GD.bPause);
		Assert.True(Xox.transform.position.z > z);

		// Restarting from the pause menu loads the race scene a second time; leaving goes to
		// scnStation and keeps UserGuided.
		Play.Do("tap 920 60", "tap 520 466", "wait 1");
		Assert.Equal(2, Play.Count("scene scnRace00"));
		Play.Do("wait 7", "tap 920 60", "tap 260 470", "wait 1");
		Assert.Equal("scnStation", Engine.Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("UserGuided", 0));

		Run("UserGuided=1");
		Play.Do("key Escape");
		Assert.Equal("scnStation", Engine.Scene);
	}

	[Fact]
	public void ItemButtonsUseTheirItems() {
		Run("UserGuided=1");
		// Food adds one life (5 → 6), a sandglass adds 20 s, and a chilli draws is01 at 5,5; each
		// use leaves one of that item.
		Play.Do("tap 161 574");
		Assert.Equal(1, GD.nFoods);
		Assert.Equal(6, Life);
		float left = LeftTime;
		Play.Do("tap 267 574");
		Assert.Equal(1, GD.nSandgls);
		Assert.Equal(left + 20, LeftTime, 0);
		Play.Do("tap 55 574");
		Assert.Equal(1, GD.nChillis);
		Assert.True(Play.Saw("sound sfxEatChilli"));
		Play.Do("wait 0.1");
		Assert.Contains(Engine.Draws, d => d.StartsWith("tex is01 5 5"));
	}

	[Fact]
	public void WithNoItemsTheBuyDialogFailsUnpaidAndBackResumes() {
		// With no food, tapping food pauses and opens the buy dialog. Buying fails to connect
		// because nothing is marked bought, and Back resumes the race with no food and no life
		// added.
		Run("UserGuided=1", "foods=0");
		Play.Do("tap 161 574");
		Assert.True(GD.bPause);
		Assert.True(Play.Drawn("msgBuyFood"));
		Play.Do("tap 630 456", "wait 0.1");
		Assert.True(Play.Drawn("msgConnectionFailed"));
		Play.Do("wait 2", "tap 276 456", "wait 4");
		Assert.False(GD.bPause);
		Assert.Equal(0, GD.nFoods);
		Assert.Equal(5, Life);

		Run("UserGuided=1", "sandglasses=0");
		// Once the sandglass is marked bought, buying gives 2 and saves them. Back then uses one,
		// so time rises by 20 s, less the roughly 4 s waited.
		Play.SetBought(jsScnStore.SANDGLASS_BID);
		Play.Do("tap 267 574", "tap 630 456", "wait 0.1");
		Assert.Equal(2, GD.nSandgls);
		Assert.Equal(2, PlayerPrefs.GetInt("sandglasses", 0));
		float left = LeftTime;
		Play.Do("tap 276 456", "wait 4");
		Assert.Equal(1, GD.nSandgls);
		Assert.True(LeftTime > left + 15);
	}

	[Fact]
	public void TutorialGuidesTheFirstRaceOnly() {
		// With no UserGuided pref the guide pauses on Dir. A jump tap doesn't advance it; steering
		// does, and each later step waits for its own action.
		Run();
		Assert.True(GD.bPause);
		Assert.Equal(GuideNotify.Dir, jsUserGuide.inst.m_state);
		Play.Do("tap 480 300", "wait 0.5");
		Assert.Equal(GuideNotify.Dir, jsUserGuide.inst.m_state);
		Play.Do("tap 60 440", "wait 1.2");
		Assert.Equal(GuideNotify.Jump, jsUserGuide.inst.m_state);
		Play.Do("tap 740 550", "wait 1.2");
		Assert.Equal(GuideNotify.Sandglass, jsUserGuide.inst.m_state);
		Play.Do("tap 267 574", "wait 0.5", "tap 920 60");
		Assert.True(GD.bPause);
		Play.Do("tap 280 186", "wait 11");
		Assert.Equal(GuideNotify.Food, jsUserGuide.inst.m_state);
		Play.Do("tap 161 574", "wait 2");
		Assert.Equal(GuideNotify.Chilli, jsUserGuide.inst.m_state);
		Play.Do("tap 55 574", "wait 2");
		Assert.Equal(GuideNotify.Help1, jsUserGuide.inst.m_state);
		Play.Do("tap 480 400", "tap 480 400");
		Assert.False(GD.bPause);
		Assert.Equal(1, PlayerPrefs.GetInt("UserGuided", 0));

		// Restart keeps the prefs file, so UserGuided=1 now hides the guide.
		Play.Restart("scnRace00");
		Play.Do("wait 8");
		Assert.Null(jsUserGuide.inst);
		Assert.False(GD.bPause);
	}

	[Fact]
	public void AChilliEatenBetweenTutorialStepsLeavesTheChilliStepToCome() {
		Run();
		// A chilli eaten during the Jump step is used up but does not move the guide past Jump.
		Play.Do("tap 60 440", "tap 55 574", "wait 1.2");
		Assert.Equal(1, GD.nChillis);
		Assert.Equal(GuideNotify.Jump, jsUserGuide.inst.m_state);
	}
}

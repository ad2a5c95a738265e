/*
 * Thin static wrapper over Unity's Game Center and Social APIs that shows leaderboards and reports
 * scores.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System;

public class GCHelper
{
	private static GameCenterPlatform m_gc;

	public GCHelper ()
	{
	}
	
	public static void ShowBanner()
	{

	}

	public static void ShowLeaderboardUI(string _category, Action<bool> _callback)
	{
		GameCenterPlatform.ShowLeaderboardUI(_category, TimeScope.AllTime);
		// The callback gets true as soon as the UI is asked to open, not when it closes or
		// succeeds.
		_callback(true);
	}

	public static void ShowLeaderboardUI(Action<bool> _callback)
	{
		Social.ShowLeaderboardUI();
		_callback(true);
	}

	public static void ReportScore(string _category, int _score, Action<bool> _callback)
	{
		// Unlike the leaderboard calls, this callback gets the platform's real report result.
		Social.ReportScore(_score, _category, _callback);
	}


}

/*
 * Static counters for the session. The session number persists in PlayerPrefs under "GameSession".
 * Game count, balance, win streak, video views and per-id IAP failures are kept in memory only for
 * this run. Balance gains extend the streak and losses reset it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SessionInfo
{
	private static int session = 0; // now handled from Loader
	private static int gameCounter = 0;
	private static int gameBalance = 0;
	private static int wonInARow = 0;

	private static bool sessionIncremented = false;

	public static int Session
	{
		get
		{
			// Reads PlayerPrefs on every access, so it reflects the value AddSession saved and
			// returns 0 before any session is stored.
			session = CheckSession();
			return session;
		}
	}
	public static int GameCounter
	{
		get { return gameCounter; }
	}
	public static int GameBalance
	{
		get { return gameBalance; }
	}
	public static int WonInARow
	{
		get { return wonInARow; }
	}
	public static int TimesViewedVideoAd { get; private set; }

	private static Dictionary<string, int> timesFailedIAPs = new Dictionary<string,int>();

	private static int CheckSession()
	{
		if (PlayerPrefs.HasKey("GameSession"))
			return PlayerPrefs.GetInt("GameSession", 0);
		return 0;
	}

	public static int AddSession ()
	{
		// The guard lets only the first call per run increment; for example, a stored 3 becomes 4,
		// and later calls return 4.
		if (!sessionIncremented)
		{
			session = CheckSession();
			session++;
			PlayerPrefs.SetInt("GameSession", session);
			PlayerPrefs.Save();
			sessionIncremented = true;
		}
		return session;
	}

	public static int AddGameCount()
	{
		gameCounter++;
		return gameCounter;
	}

	public static int AddGameBalance()
	{
		AddWonInARow();
		gameBalance++;
		return gameBalance;
	}

	public static int RemoveGameBalance()
	{
		EndWonInARowStreak();
		gameBalance--;
		// Balance never goes below zero: a loss at 0 leaves 0, though the streak still resets.
		if (gameBalance < 0)
			gameBalance = 0;
		return gameBalance;
	}

	public static int AddWonInARow()
	{
		wonInARow++;
		return wonInARow;
	}

	public static void EndWonInARowStreak()
	{
		wonInARow = 0;
	}

	public static void AddVideoAdView()
	{
		TimesViewedVideoAd++; 
	}

	public static int GetIAPFailedTimes(string id)
	{
		int result;
		if (timesFailedIAPs.TryGetValue(id, out result))
		{
			return result;
		}
		else
		{
			return 0;
		}
	}

	public static void AddIAPFailedTime(string id)
	{
		if (!timesFailedIAPs.ContainsKey(id))
		{
			timesFailedIAPs[id] = 0;
		}
		timesFailedIAPs[id]++;
	}
}

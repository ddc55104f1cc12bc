// Stands in for the maker's MIVEFEN.Rater library: when to ask the player to rate the app, and the answers. A trigger
// shows the rater once its thresholds are met (sessions, games, game balance, wins in a row, read from the game), at
// most once a session, and never again after a low or high answer (kept in PlayerPrefs).
using System;
using System.Collections.Generic;
using MIVEFEN.Rater.Controller;
using UnityEngine;

namespace MIVEFEN.Rater.Controller
{
	public static class AppRaterController
	{
		internal const string AnsweredKey = "RaterAnswered";

		/// <summary>
		/// The thresholds of each trigger: the library's defaults for the game's three, which a test may
		/// change; a trigger not listed never shows.
		/// </summary>
		public static readonly Dictionary<string, RaterTrigger> Triggers = new Dictionary<string, RaterTrigger>
		{
			{ "show_apprater_1", new RaterTrigger { sessions = 1, games = 1, wonInARow = 1 } },
			{ "show_apprater_2", new RaterTrigger { sessions = 3, games = 5, wonInARow = 1 } },
			{ "show_apprater_3", new RaterTrigger { sessions = 5, games = 10, wonInARow = 1 } }
		};

		internal static Func<int> session, gameCounter, gameBalance, wonInARow;

		public static bool CanShowRaterForTrigger(string trigger)
		{
			RaterTrigger t;
			return PlayerPrefs.GetInt(AnsweredKey, 0) == 0 && session != null && Triggers.TryGetValue(trigger, out t)
				&& session() >= t.sessions && gameCounter() >= t.games && gameBalance() >= t.gameBalance && wonInARow() >= t.wonInARow;
		}
	}

	public class RaterTrigger
	{
		public int sessions;
		public int games;
		public int gameBalance;
		public int wonInARow;
	}
}

namespace MIVEFEN.Rater.Standard
{
	public abstract class StandardRaterBase<T> : MonoBehaviour where T : StandardRaterBase<T>
	{
		static T instance;

		/// <summary>
		/// The answers given, "low", "high" or "no", for tests to read.
		/// </summary>
		public readonly List<string> Answers = new List<string>();

		Func<bool> canShowWindow;
		Action showWindow;
		Action<string, string> analytics;
		string shownTrigger;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
					instance.Init();
				}
				return instance;
			}
		}

		public abstract void Init();

		protected void Init(Func<int> session, Func<int> gameCounter, Func<int> gameBalance, Func<int> wonInARow, Func<bool> canShowWindow, Action showWindow)
		{
			AppRaterController.session = session;
			AppRaterController.gameCounter = gameCounter;
			AppRaterController.gameBalance = gameBalance;
			AppRaterController.wonInARow = wonInARow;
			this.canShowWindow = canShowWindow;
			this.showWindow = showWindow;
		}

		public void SetAnalyticsAction(Action<string, string> action)
		{
			analytics = action;
		}

		public bool CanShow(string trigger)
		{
			return shownTrigger == null && AppRaterController.CanShowRaterForTrigger(trigger) && canShowWindow();
		}

		public bool Show(string trigger)
		{
			if (!CanShow(trigger))
			{
				return false;
			}
			shownTrigger = trigger;
			Report("show");
			showWindow();
			return true;
		}

		public void LowAction()
		{
			Answer("low");
		}

		public void HighAction()
		{
			Answer("high");
		}

		public void NoAction()
		{
			Answers.Add("no");
			Report("no");
		}

		void Answer(string answer)
		{
			Answers.Add(answer);
			PlayerPrefs.SetInt(AppRaterController.AnsweredKey, 1);
			PlayerPrefs.Save();
			Report(answer);
		}

		void Report(string action)
		{
			if (analytics != null)
			{
				analytics(action, shownTrigger);
			}
		}
	}
}

/*
 * Wraps Unity's Social API on Google Play Games for sign-in, achievements and leaderboards.
 * InitializeStuff must run first: it activates the Play Games platform and builds the ID maps, and
 * the methods that authenticate or report log an error and return if it has not. Sign-in requests
 * share one attempt through a callback queue. RecordEndGame picks achievement and leaderboard IDs
 * from a finished game; each is translated to a Google Play ID just before reporting, and reports
 * are skipped while not signed in.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using GooglePlayGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Handelabra.Bot9.View
{
	public class SocialHelper
	{
		public const string AuthenticatingTitle = "Signing in to Google Play...";
		public const string AuthenticationErrorTitle = "Could not sign in to Google Play";
		public const string AuthenticationErrorMessage = "Google Play login is required for multiplayer. Please try again.";

		// Base_xxxx constants are the common identifier for achievements/leaderboards
		// These get translated to actual GooglePlay IDs using SetupGooglePlayIDMappings
		public const string Achievement_TutorialBatting = "Base_TutorialBatting";
		public const string Achievement_TutorialPitching = "Base_TutorialPitching";
		public const string Achievement_WinBatting = "Base_WinBatting";
		public const string Achievement_WinPitching = "Base_WinPitching";
		public const string Achievement_WinRanked = "Base_WinRanked";
		public const string Achievement_WinInvite = "Base_WinInvite";
		/// <summary>
		/// Leaderboard constants have no Base_ prefix but are mapped the same way; RecordEndGame
		/// picks Easy, Medium or Hard by AI type and Home or Away by the winning side.
		/// </summary>
		public const string Leaderboard_RankedMultiplayerWins = "RankedMultiplayerWins";
		public const string Leaderboard_EasyHomeWins = "EasyHomeWins";
		public const string Leaderboard_EasyAwayWins = "EasyAwayWins";
		public const string Leaderboard_MediumHomeWins = "MediumHomeWins";
		public const string Leaderboard_MediumAwayWins = "MediumAwayWins";
		public const string Leaderboard_HardHomeWins = "HardHomeWins";
		public const string Leaderboard_HardAwayWins = "HardAwayWins";

		private static bool _initialized = false;
		/// <summary>
		/// Set when an authentication request starts and cleared only after HandleAuthenticate has
		/// run every queued callback.
		/// </summary>
		private static bool _authenticating = false;
		/// <summary>
		/// Callbacks waiting on the current authentication attempt, run in the order they were
		/// queued.
		/// </summary>
		private static Queue<Action<bool, string>> _authCallbacks = new Queue<Action<bool, string>>();
		/// <summary>
		/// Google Play ID to our ID; the reverse map goes the other way, and both stay null until
		/// SetupGooglePlayIDMappings runs.
		/// </summary>
		private static Dictionary<string, string> _googlePlayIDMap;
		private static Dictionary<string, string> _googlePlayIDReverseMap;

		public static void InitializeStuff()
		{
			if (_initialized == false)
			{
				PlayGamesPlatform.Activate();
				SetupGooglePlayIDMappings();

				_initialized = true;
			}
		}

		/// <summary>
		/// Signed in means the local user exists, reports authenticated and has both a non-empty ID
		/// and a non-empty user name; lacking any of these counts as not signed in.
		/// </summary>
		public static bool IsAuthenticated()
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.IsAuthenticated called before initialization!");
				return false;
			}

			bool authenticated = false;
			authenticated = (Social.localUser != null 
				&& Social.localUser.authenticated == true 
				&& string.IsNullOrEmpty(Social.localUser.id) == false
				&& string.IsNullOrEmpty(Social.localUser.userName) == false);
			return authenticated;
		}

		/// <summary>
		/// When already signed in the callback runs at once with (true, null) and no request is
		/// made; otherwise the call goes through Authenticate and its queue.
		/// </summary>
		public static void AuthenticateIfNecessary(Action<bool, string> callback = null)
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.AuthenticateIfNecessary called before initialization!");
				return;
			}

			if (IsAuthenticated())
			{
				Debug.Log("SocialHelper.AuthenticateIfNecessary already authenticated, just calling back.");
				if (callback != null)
				{
					callback(true, null);
				}
			}
			else
			{
				Debug.Log("SocialHelper.AuthenticateIfNecessary not authenticated, running Authenticate.");
				Authenticate(callback);
			}
		}

		public static void Authenticate(Action<bool, string> callback = null)
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.Authenticate called before initialization!");
				return;
			}

			// The callback is queued before the start check, so a caller arriving while an attempt
			// is in progress still receives that attempt's result.
			if (callback != null)
			{
				// With a callback and no local user, the callback is told false at once and
				// nothing is queued or started.
				if (Social.localUser == null)
				{
					Debug.LogError("SocialHelper.Authenticate: Social.localUser is null!");
					callback(false, "Social.localUser is null!");
					return;
				}

				if (_authCallbacks != null)
				{
					Debug.Log("SocialHelper.Authenticate recording callback.");
					_authCallbacks.Enqueue(callback);
				}
				else
				{
					Debug.LogError("SocialHelper.Authenticate: _authCallbacks is null!");
				}
			}

			// Re-entrancy protection: do nothing if already in process of authenticating
			if (_authenticating == false)
			{
				// Only the first caller starts the platform request; later calls just wait in the
				// queue until HandleAuthenticate clears the flag.
				_authenticating = true;
				Debug.Log("SocialHelper.Authenticate initiating authentication.");
				Social.localUser.Authenticate(HandleAuthenticate);
			}
			else
			{
				Debug.Log("SocialHelper.Authenticate is already authenticating, doing nothing.");
			}
		}

		/// <summary>
		/// Drains the queue with the platform's result before clearing the flag. Because the loop
		/// re-checks Count, a callback that calls Authenticate again only enqueues (the flag is
		/// still set) and then runs in this same loop with this same result. Example: three waiting
		/// callbacks all get (false, error) in queue order, and the next Authenticate starts a
		/// fresh attempt.
		/// </summary>
		private static void HandleAuthenticate(bool success, string error)
		{
			Debug.LogFormat("SocialHelper.HandleAuthenticate: Authenticate result: {0} {1}", success, error);
			Debug.LogFormat("SocialHelper.HandleAuthenticate: Number of callbacks: {0}", _authCallbacks.Count);

			while (_authCallbacks.Count > 0)
			{
				Action<bool, string> callback = _authCallbacks.Dequeue();
				callback(success, error);
			}

			Debug.Log("SocialHelper.HandleAuthenticate: Authentication callbacks finished.");

			_authenticating = false;
		}

		/// <summary>
		/// Does nothing unless the game is over and the winning team is a local player's; losses
		/// and unfinished games report nothing.
		/// </summary>
		public static void RecordEndGame(GameController game)
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.RecordEndGame called before initialization!");
				return;
			}

			List<string> achievementIDs = new List<string>();
			List<string> leaderboardIDs = new List<string>();

			bool isGameOver = game.IsGameOver;
			if (isGameOver)
			{
				Team winningTeam = game.WinningTeam;
				bool localWon = winningTeam.IsLocalPlayer;
				bool wonAtBat = (winningTeam.TeamType == TeamType.Home);
				if (localWon)
				{
					Team losingTeam = game.LosingTeam;
					// Both teams local counts as single player here and earns no WinBatting or
					// WinPitching; ranked and invite wins also need MultiplayerManager to be in a
					// room.
					bool isSinglePlayer = winningTeam.IsLocalPlayer && losingTeam.IsLocalPlayer;
					bool isMultiplayer = MultiplayerManager.IsInRoom;
					bool isMultiplayerRanked = isMultiplayer && MultiplayerManager.Mode == MultiplayerManager.MultiplayerMode.Ranked;
					bool isMultiplayerInvite = isMultiplayer && MultiplayerManager.Mode == MultiplayerManager.MultiplayerMode.InviteFriend;

					if (isSinglePlayer == false)
					{
						if (winningTeam.TeamType == TeamType.Home)
						{
							achievementIDs.Add(Achievement_WinBatting);
						}
						else
						{
							achievementIDs.Add(Achievement_WinPitching);
						}
					}
					if (isMultiplayerRanked)
					{
						achievementIDs.Add(Achievement_WinRanked);
						leaderboardIDs.Add(Leaderboard_RankedMultiplayerWins);
					}
					if (isMultiplayerInvite)
					{
						achievementIDs.Add(Achievement_WinInvite);
					}
					// Only the three listed AI types map to a leaderboard; any other type adds
					// none. A Home win counts as a win at bat, so beating a SimpleAI as Home adds
					// EasyHomeWins.
					if (losingTeam.IsAIPlayer)
					{
						string leaderboardID = null;
						switch (losingTeam.PlayerType)
						{
							case PlayerType.SimpleAI:
								leaderboardID = (wonAtBat) ? Leaderboard_EasyHomeWins : Leaderboard_EasyAwayWins;
								break;
							case PlayerType.ManagersChallengeAI:
								leaderboardID = (wonAtBat) ? Leaderboard_MediumHomeWins : Leaderboard_MediumAwayWins;
								break;
							case PlayerType.UpperDeckAI:
								leaderboardID = (wonAtBat) ? Leaderboard_HardHomeWins : Leaderboard_HardAwayWins;
								break;
						}

						if (leaderboardID != null)
						{
							leaderboardIDs.Add(leaderboardID);
						}
					}
				}
			}

			// Post achievements and leaderboard scores
			// ---------------------------------------------------------------------
			foreach (string identifier in achievementIDs)
			{
				AwardAchievement(identifier);
			}

			foreach (string identifier in leaderboardIDs)
			{
				IncrementLeaderboard(identifier, 1);
			}
		}

		/// <summary>
		/// Analytics is logged before the sign-in check inside IncrementAchievement, so the unlock
		/// is recorded even when the report is skipped.
		/// </summary>
		public static void AwardAchievement(string identifier)
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.AwardAchievement called before initialization!");
				return;
			}

			AnalyticsHelper.LogAchievementUnlocked(identifier);

			IncrementAchievement(identifier, 100.0f);
		}

		public static void IncrementAchievement(string identifier, double percentCompleted)
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.IncrementAchievement called before initialization!");
				return;
			}

			if (IsAuthenticated() == false)
			{
				Debug.LogWarning("SocialHelper.IncrementAchievement: Not authenticated!");
				return;
			}

			ReportProgress(identifier, percentCompleted, (bool result) => { });
		}

		/// <summary>
		/// Wrapper for Social.ReportProgress() to handle remapping identifier to GooglePlay-specific identifier
		/// </summary>
		private static void ReportProgress(string identifier, double percentCompleted, Action<bool> callback)
		{
			// IDs with no mapping are passed to Social unchanged.
			identifier = GetGooglePlayID(identifier);
			Social.ReportProgress(identifier, percentCompleted, callback);
		}

		/// <summary>
		/// Increments by reading the local user's current score, filtered to their own ID, then
		/// reporting old plus increment; for example a stored 4 with increment 1 reports 5. If the
		/// load fails, nothing is reported.
		/// </summary>
		public static void IncrementLeaderboard(string identifier, long increment)
		{
			if (_initialized == false)
			{
				Debug.LogError("SocialHelper.IncrementLeaderboard called before initialization!");
				return;
			}

			if (IsAuthenticated() == false)
			{
				Debug.LogWarning("SocialHelper.IncrementLeaderboard: Not authenticated!");
				return;
			}

			identifier = GetGooglePlayID(identifier);
			ILeaderboard leaderboard = Social.CreateLeaderboard();
			leaderboard.id = identifier;
			leaderboard.SetUserFilter(new string[] { Social.localUser.id });
			leaderboard.LoadScores((bool loadSuccess) =>
				{
					Debug.Log("IncrementLeaderboard: LoadScores success = " + loadSuccess);
					if (loadSuccess)
					{
						IScore oldScore = leaderboard.localUserScore;
						long newValue = oldScore.value + increment;
						Debug.LogFormat("IncrementLeaderboard: Old score was {0}, new score is {1}", oldScore.value, newValue);

						Social.ReportScore(newValue, identifier, (bool reportSuccess) =>
							{
								Debug.Log("IncrementLeaderboard: ReportScore success = " + reportSuccess);
							});
					}
				});
		}

		// For debugging only, these functions don't work on android!
		public static void DebugClearAllAchievements()
		{
			Debug.LogWarning("No function to clear achievements on this platform");
		}
		public static void DebugClearAchievement(string id)
		{
			Debug.LogWarning("No function to clear single achievement on this platform");
		}

		// Translate Our IDs -> Google IDs
		// ---------------------------------------------------------------------
		private static void AddGooglePlayMapping(string googleID, string ourID)
		{
			// Keeps both maps in step; repeating an ID overwrites the earlier entry in the map
			// keyed by it.
			_googlePlayIDMap[googleID] = ourID;
			_googlePlayIDReverseMap[ourID] = googleID;
		}

		/// <summary>
		/// Falls back to the given ID when the maps are not built or have no entry; GetOurID does
		/// the same in reverse.
		/// </summary>
		private static string GetGooglePlayID(string ourID)
		{
			string googlePlayID = ourID;
			if (_googlePlayIDReverseMap != null && _googlePlayIDReverseMap.ContainsKey(ourID))
			{
				googlePlayID = _googlePlayIDReverseMap[ourID];
			}
			return googlePlayID;
		}

		private static string GetOurID(string googlePlayID)
		{
			string ourID = googlePlayID;
			if (_googlePlayIDMap != null && _googlePlayIDMap.ContainsKey(googlePlayID))
			{
				ourID = _googlePlayIDMap[googlePlayID];
			}
			return ourID;
		}

		/// <summary>
		/// Reads the reverse map without a null check, so SetupGooglePlayIDMappings must have run
		/// first.
		/// </summary>
		public static IEnumerable<string> GetOurIDs()
		{
			List<string> list = _googlePlayIDReverseMap.Keys.ToList();
			list.Sort();
			return list;
		}

		/// <summary>
		/// Builds the maps only while both are null, so calling it again, directly or through
		/// InitializeStuff, changes nothing.
		/// </summary>
		public static void SetupGooglePlayIDMappings()
		{
			if (_googlePlayIDMap == null && _googlePlayIDReverseMap == null)
			{
				_googlePlayIDMap = new Dictionary<string, string>();
				_googlePlayIDReverseMap = new Dictionary<string, string>();
				AddGooglePlayMapping("GOOGLE_PLAY_ID_TUTORIAL_BATTING", Achievement_TutorialBatting);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_TUTORIAL_PITCHING", Achievement_TutorialPitching);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_WIN_BATTING", Achievement_WinBatting);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_WIN_PITCHING", Achievement_WinPitching);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_WIN_RANKED", Achievement_WinRanked);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_WIN_INVITE", Achievement_WinInvite);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_RANKED_MULTIPLAYER_WINS", Leaderboard_RankedMultiplayerWins);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_EASY_HOME_WINS", Leaderboard_EasyHomeWins);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_EASY_AWAY_WINS", Leaderboard_EasyAwayWins);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_MEDIUM_HOME_WINS", Leaderboard_MediumHomeWins);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_MEDIUM_AWAY_WINS", Leaderboard_MediumAwayWins);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_HARD_HOME_WINS", Leaderboard_HardHomeWins);
				AddGooglePlayMapping("GOOGLE_PLAY_ID_HARD_AWAY_WINS", Leaderboard_HardAwayWins);
			}
		}
	}
}

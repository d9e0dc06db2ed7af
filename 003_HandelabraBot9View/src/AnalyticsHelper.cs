/*
 * Sends game analytics to Unity Analytics and writes a debug log line for each call. Initialize
 * must run first: until then UnityEnabled stays false, so events are only debug-logged or skipped.
 * Game events take their parameters from GetGameParameters, which calls AddTeamParameters for each
 * team. Tutorial events take their parameters from GetTutorialParameters and their ids from
 * GetTutorialID. Each send checks the AnalyticsResult and turns any non-Ok result into a warning;
 * nothing is thrown or retried.
 */
using Handelabra.Bot9.Engine;
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Analytics.Experimental;
using UnityEngine.SceneManagement;

namespace Handelabra.Bot9.View
{
   public static class AnalyticsHelper
   {
      /// <summary>
      /// Gate for every Unity Analytics send. It starts false and becomes true only inside
      /// Initialize.
      /// </summary>
      private static bool UnityEnabled = false;
      private static bool _initialized;

      public static void Initialize()
      {
         // The guard makes repeated calls do nothing, so the Startup event is sent at most once
         // per run.
         if (!_initialized)
         {
            _initialized = true;

            Debug.Log("AnalyticsHelper Initialize");

            UnityEnabled = true;

            var parameters = new Dictionary<string, object>();
            parameters["platform"] = GameConstants.Platform;
            parameters["store"] = GameConstants.Store;
            parameters["production"] = GameConstants.IsProduction;
            parameters["beta"] = GameConstants.IsBeta;

            var result = Analytics.CustomEvent("Startup", parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogEvent(string name, bool prependSceneName = false, bool important = false)
      {
         // For example, in a scene named "MainMenu" the event "Play" becomes "MainMenu Play".
         if (prependSceneName) name = string.Format("{0} {1}", SceneManager.GetActiveScene().name, name);

         Debug.LogFormat("Analytics event: {0}", name);

         // Events that are not marked important are only written to the debug log, even after
         // Initialize.
         if (UnityEnabled && important)
         {
            var result = Analytics.CustomEvent(name);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      /// <summary>
      /// Formats the dictionary as "{k1=v1,k2=v2}" using each key's and value's ToString. It is
      /// used only in the debug log and warning output.
      /// </summary>
      private static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
      {
         return "{" + String.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
      }

      public static void LogEvent(string name, Dictionary<string, object> parameters, bool important = false)
      {
         Debug.LogFormat("Analytics event: {0} params: {1}", name, parameters.ToDebugString());

         if (UnityEnabled && important)
         {
            var result = Analytics.CustomEvent(name, parameters);
            if (result != AnalyticsResult.Ok)
            {
               var parametersDebugString = parameters.ToDebugString();
               Debug.LogWarningFormat("Unity Analytics error: {0} parameters: {1}", result, parametersDebugString);
            }
         }
      }

      /// <summary>
      /// Wraps the flag in a single "value" parameter and sends it through the dictionary overload
      /// of LogEvent.
      /// </summary>
      public static void LogBooleanEvent(string name, bool value, bool important = false)
      {
         LogEvent(name, new Dictionary<string, object>() { { "value", value } }, important);
      }

      public static void LogOtherGameEvent(string name, Game game, bool isContinued = false)
      {
         var parameters = GetGameParameters(game, isContinued);
         // Always sent as important, so it reaches Unity Analytics whenever analytics are enabled.
         LogEvent(name, parameters, important: true);
      }

      /// <summary>
      /// The chosen value is stored as the enum itself, not as a string, in the "Context" parameter
      /// of LogShareScreenshot.
      /// </summary>
      public enum ScreenshotContext { InGame, TeamsPanel, EndGame }

      /// <summary>
      /// Builds the keys HomePlayerType, HomeCards, AwayPlayerType, AwayCards, UseRealTimeContact
      /// and IsContinued, plus the conditional multiplayer keys.
      /// </summary>
      private static Dictionary<string, object> GetGameParameters(Game game, bool isContinued = false)
      {
         var parameters = new Dictionary<string, object>();

         AddTeamParameters("Home", game.HomeTeam, parameters);
         AddTeamParameters("Away", game.AwayTeam, parameters);

         // Stored as the inverse of the basepath variant flag.
         parameters["UseRealTimeContact"] = !game.IsBasepathVariant;

         // Multiplayer keys are added only while in a room. Rank keys are added only in Ranked
         // mode, and OpponentRank only when an opponent is present.
         if (MultiplayerManager.IsInRoom)
         {
            parameters["MultiplayerMode"] = MultiplayerManager.Mode.ToString();
            if (MultiplayerManager.Mode == MultiplayerManager.MultiplayerMode.Ranked)
            {
               parameters["LocalRank"] = RankingHelper.CurrentScore;
               var opponentPlayer = MultiplayerManager.OpponentPlayer;
               if (opponentPlayer != null)
               {
                  parameters["OpponentRank"] = opponentPlayer.GetCustomProperty<float>("rnk");
               }
            }
         }

         parameters["IsContinued"] = isContinued;

         return parameters;
      }

      /// <summary>
      /// Cards are listed with pitchers first, then batters, then the support card if one is set.
      /// The list goes through ToRecursiveString with a comma separator.
      /// </summary>
      private static void AddTeamParameters(string prefix, Team team, Dictionary<string, object> parameters)
      {
         var cards = new List<string>();
         cards.AddRange(team.Pitchers.Select(c => c.Identifier));
         cards.AddRange(team.Batters.Select(c => c.Identifier));
         if (team.SupportCard != null)
         {
            cards.Add(team.SupportCard.Identifier);
         }

         parameters[prefix + "PlayerType"] = team.PlayerType.ToString();
         parameters[prefix + "Cards"] = cards.ToRecursiveString(",");
      }

      public static void LogOtherTutorialEvent(string name, TeamRole tutorialMode, string pitcherIdentifier = null, string batterIdentifier = null, Game game = null)
      {
         var parameters = GetTutorialParameters(pitcherIdentifier, batterIdentifier, game);
         // GetTutorialParameters sets only Pitcher and Batter, so Mode never overwrites either of
         // them.
         parameters["Mode"] = tutorialMode.ToString();
         LogEvent(name, parameters, important: true);
      }

      /// <summary>
      /// When a game is given, its starting pitcher and first batter replace the passed
      /// identifiers, unless their identifiers contain "Tutorial". The result can hold null values.
      /// </summary>
      private static Dictionary<string, object> GetTutorialParameters(string pitcherIdentifier = null, string batterIdentifier = null, Game game = null)
      {
         var parameters = new Dictionary<string, object>();

         if (game != null)
         {
            var gamePitcherIdentifier = game.PitchingTeam.GetStartingPitcher().Identifier;
            if (!gamePitcherIdentifier.Contains("Tutorial"))
            {
               pitcherIdentifier = gamePitcherIdentifier;
            }

            // First() throws if the batting team has no batters.
            var gameBatterIdentifier = game.BattingTeam.Batters.First().Identifier;
            if (!gameBatterIdentifier.Contains("Tutorial"))
            {
               batterIdentifier = gameBatterIdentifier;
            }
         }

         parameters["Pitcher"] = pitcherIdentifier;
         parameters["Batter"] = batterIdentifier;
         return parameters;
      }

      /// <summary>
      /// Returns "MainMenu Popup" when no mode is given. Otherwise it returns the mode name, with "
      /// Advanced" added when any identifier is non-empty, or when the game's starting pitcher or
      /// first batter is not a "Tutorial" card.
      /// </summary>
      private static string GetTutorialID(TeamRole? tutorialMode = null, string pitcherIdentifier = null, string batterIdentifier = null, Game game = null)
      {
         string id;

         if (tutorialMode.HasValue)
         {
            id = tutorialMode.ToString();

            if (!string.IsNullOrEmpty(pitcherIdentifier) || !string.IsNullOrEmpty(batterIdentifier))
            {
               id += " Advanced";
            }
            else if (game != null)
            {
               var gamePitcherIdentifier = game.PitchingTeam.GetStartingPitcher().Identifier;
               var gameBatterIdentifier = game.BattingTeam.Batters.First().Identifier;
               // Either real card is enough to mark the run Advanced; only an all-Tutorial pairing
               // keeps the plain mode name.
               if (!gamePitcherIdentifier.Contains("Tutorial") || !gameBatterIdentifier.Contains("Tutorial"))
               {
                  id += " Advanced";
               }
            }
         }
         else
         {
            id = "MainMenu Popup";
         }

         return id;
      }

      public static void LogFirstInteraction(string name)
      {
         Debug.Log("Analytics LogFirstInteraction: " + name);

         // The key persists across runs, so only the first name ever recorded is sent. Calls made
         // before Initialize neither send nor set the key.
         if (UnityEnabled && !PlayerPrefs.HasKey("FirstInteraction"))
         {
            // The key is saved before sending, so a failed send is not attempted again on a later
            // call.
            PlayerPrefs.SetString("FirstInteraction", name);
            PlayerPrefs.Save();

            Debug.Log("Analytics LogFirstInteraction actually logging the event for the first time.");

            var result = AnalyticsEvent.FirstInteraction(name);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogTutorialStart(TeamRole tutorialMode, string pitcherIdentifier = null, string batterIdentifier = null)
      {
         if (UnityEnabled)
         {
            // No game is passed here, so the id and parameters rely only on the given identifiers.
            var id = GetTutorialID(tutorialMode, pitcherIdentifier, batterIdentifier);
            var parameters = GetTutorialParameters(pitcherIdentifier, batterIdentifier);
            Debug.Log("Analytics LogTutorialStart: " + id);
            var result = AnalyticsEvent.TutorialStart(id, parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogTutorialSkip(TeamRole? tutorialMode = null, Game game = null)
      {
         if (UnityEnabled)
         {
            // Only the mode is passed, so the id is either the mode name or "MainMenu Popup" and
            // never gets " Advanced".
            var id = GetTutorialID(tutorialMode);
            var parameters = GetTutorialParameters(game: game);
            Debug.Log("Analytics LogTutorialSkip: " + id);
            var result = AnalyticsEvent.TutorialSkip(id, parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogTutorialComplete(TeamRole tutorialMode, Game game)
      {
         if (UnityEnabled)
         {
            var id = GetTutorialID(tutorialMode, game: game);
            var parameters = GetTutorialParameters(game: game);
            Debug.Log("Analytics LogTutorialComplete: " + id);
            // The computed id is only debug-logged; the event itself is named by the bare mode.
            var result = AnalyticsEvent.TutorialComplete(tutorialMode.ToString(), parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogTutorialStep(int step, TutorialDataModel.Goal goal, bool early, TeamRole tutorialMode, Game game)
      {
         if (UnityEnabled)
         {
            var id = GetTutorialID(tutorialMode, game: game);
            var parameters = GetTutorialParameters(game: game);
            // The step parameters extend the tutorial parameters with the goal name and the early
            // flag.
            parameters["goal"] = goal.ToString();
            parameters["early"] = early;
            Debug.Log("Analytics LogTutorialStep: " + id + " step: " + step);
            var result = AnalyticsEvent.TutorialStep(step, id, parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogAchievementUnlocked(string achievementID)
      {
         if (UnityEnabled)
         {
            Debug.Log("Analytics LogAchievementUnlocked: " + achievementID);
            var result = AnalyticsEvent.AchievementUnlocked(achievementID);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogSocialShare(ShareType shareType, string senderId = null, string receipientId = null, Dictionary<string, object> parameters = null)
      {
         if (UnityEnabled)
         {
            Debug.LogFormat("Analytics LogSocialShare: {0} sender: {1} recipient: {2}", shareType, senderId, receipientId);

            // The social network is always reported as None. parameters may be null.
            var result = AnalyticsEvent.SocialShare(shareType, SocialNetwork.None, senderId, receipientId, parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogShareScreenshot(ScreenshotContext context)
      {
         var parameters = new Dictionary<string, object>
                          {
                                 {"Screenshot", true},
                                 {"Context", context}
                          };
         LogSocialShare(ShareType.Image, parameters: parameters);
      }

      public static void LogInviteFriend(string senderId)
      {
         // An invite records only the sender; the accepting side is reported through
         // LogJoinFriend.
         LogSocialShare(ShareType.Invite, senderId: senderId);
      }

      public static void LogSocialShareAccept(ShareType shareType, string senderId = null, string receipientId = null, Dictionary<string, object> parameters = null)
      {
         if (UnityEnabled)
         {
            Debug.LogFormat("Analytics LogSocialShareAccept: {0} sender: {1} recipient: {2}", shareType, senderId, receipientId);

            var result = AnalyticsEvent.SocialShareAccept(shareType, SocialNetwork.None, senderId, receipientId, parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogJoinFriend(string senderId, string receipientId)
      {
         LogSocialShareAccept(ShareType.Invite, senderId: senderId, receipientId: receipientId);
      }

      public static void LogScreenVisit(string screenName)
      {
         if (UnityEnabled)
         {
            Debug.Log("Analytics LogScreenVisit: " + screenName);
            var result = AnalyticsEvent.ScreenVisit(screenName);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogGameStart(Game game, bool isContinued)
      {
         if (UnityEnabled)
         {
            Debug.Log("Analytics LogGameStart: " + isContinued);
            var parameters = GetGameParameters(game, isContinued);
            var result = AnalyticsEvent.GameStart(parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }

      public static void LogGameOver(Game game, EndingResult endingResult)
      {
         if (UnityEnabled)
         {
            Debug.Log("Analytics LogGameOver");
            var parameters = GetGameParameters(game);
            parameters["EndingResult"] = endingResult.ToString();
            // No level name is passed. IsContinued is always false here, because GetGameParameters
            // uses its default.
            var result = AnalyticsEvent.GameOver(null, parameters);
            if (result != AnalyticsResult.Ok)
            {
               Debug.LogWarningFormat("Unity Analytics error: {0}", result);
            }
         }
      }
   }
}

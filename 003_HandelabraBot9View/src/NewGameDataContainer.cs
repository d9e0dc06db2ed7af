/*
 * Keeps the choices for a new game in one MonoBehaviour reached through Instance: a home setup
 * that owns the batters and an away setup that owns the pitchers, each with an optional support
 * card and a player type. Screens such as the lineup panel write identifiers into these setups.
 * Each setup can then build a Team from them or build an AI controller that supplies its own team.
 * Tutorial and demo setup methods fill both sides with fixed identifiers.
 */
using UnityEngine;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.AI;
using System;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Holds the per-team lineups and player types for a new game; CreateInstance replaces any
    /// existing instance.
    /// </summary>
    public class NewGameDataContainer : MonoBehaviour
    {
        /// <summary>
        /// Lineup identifiers, player type and optional AI controller for one side.
        /// </summary>
        public class TeamSetup
        {
            public TeamType TeamType;
            public TeamRole TeamRole;
            public List<string> BatterIdentifiers = new List<string>();
            public List<string> PitcherIdentifiers = new List<string>();
            public string SupportIdentifier;
            public PlayerType PlayerType;
            public AIPlayerController AIPlayerController;

            public TeamSetup(TeamType type, TeamRole role)
            {
                this.TeamType = type;
                this.TeamRole = role;
            }
            public bool IsLocal
            {
                get
                {
                    return PlayerType == PlayerType.Local;
                }
            }
            public bool IsRemote
            {
                get
                {
                    return PlayerType == PlayerType.Remote;
                }
            }
            /// <summary>
            /// Any player type other than Local or Remote counts as AI, for example SimpleAI or
            /// TutorialAI.
            /// </summary>
            public bool IsAI
            {
                get
                {
                    return !IsLocal && !IsRemote;
                }
            }

            /// <summary>
            /// Player type falls back to Local unless keepPlayerType is set; the AI controller is
            /// always dropped.
            /// </summary>
            public void Clear(bool keepPlayerType = false)
            {
                this.BatterIdentifiers.Clear();
                this.PitcherIdentifiers.Clear();
                this.SupportIdentifier = null;
                if (!keepPlayerType)
                {
                    this.PlayerType = PlayerType.Local;
                }
                this.AIPlayerController = null;
            }

            /// <summary>
            /// Once CreateAI has run, the AI controller's team is returned and the stored
            /// identifier lists are not used.
            /// </summary>
            public Team CreateOrGetTeam()
            {
                Team team;
                if (AIPlayerController != null)
                {
                    team = AIPlayerController.Team;
                }
                else
                {
                    team = new Team(null, TeamType, TeamRole, PitcherIdentifiers, BatterIdentifiers, PlayerType, SupportIdentifier);
                }
                return team;
            }

            /// <summary>
            /// Supports are withheld when the saved preference disallows them, the home side gets
            /// no pitcher pool and the away side no batter pool, matching which side owns which
            /// card type.
            /// </summary>
            public void CreateAI()
            {
                string[] supports = GameConstants.AvailableSupports;
                if (PlayerPrefsX.GetBool("AllowSupportCharacters", true)) { } else
                {
                    supports = null;
                }

                string[] pitchers = GameConstants.AvailablePitchers;
                if (TeamType == TeamType.Home)
                {
                    pitchers = null;
                }

                string[] batters = GameConstants.AvailableBatters;
                if (TeamType == TeamType.Away)
                {
                    batters = null;
                }

                AIPlayerController = AIPlayerControllerFactory.CreateInstance(this.PlayerType, this.TeamType, this.TeamRole, pitchers, batters, supports);
            }
        }

        /// <summary>
        /// Marked non-serialized so Unity keeps the field initializers and does not store or
        /// restore these values.
        /// </summary>
        [System.NonSerialized]
        public TeamSetup HomeTeamSetup = new TeamSetup(TeamType.Home, TeamRole.Batting);

        [System.NonSerialized]
        public TeamSetup AwayTeamSetup = new TeamSetup(TeamType.Away, TeamRole.Pitching);

        [System.NonSerialized]
        public TeamRole? TutorialMode;

        /// <summary>
        /// Destroy is deferred, so the old instance's OnDestroy runs after the new one is set; the
        /// identity check in OnDestroy keeps it from clearing the new Instance.
        /// </summary>
        public static NewGameDataContainer CreateInstance(bool dontDestroy = false)
        {
            if (Instance != null)
            {
                Destroy(Instance.gameObject);
                Instance = null;
            }
            GameObject go = new GameObject("NewGameDataContainer");
            // AddComponent runs Awake at once, which already sets Instance; the assignment here
            // sets the same object.
            Instance = go.AddComponent<NewGameDataContainer>();
            if (dontDestroy)
            {
                DontDestroyOnLoad(go);
            }
            return Instance;
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (this == Instance)
            {
                Instance = null;
            }
        }

        public static NewGameDataContainer Instance { get; private set; }

        public TeamSetup GetTeamSetup(TeamType type)
        {
            return type == TeamType.Away ? AwayTeamSetup : HomeTeamSetup;
        }

        public TeamSetup GetOppositeTeamSetup(TeamType type)
        {
            // Home maps to the away setup and any other value to the home setup.
            return type == TeamType.Home ? AwayTeamSetup : HomeTeamSetup;
        }

        public void Clear(bool keepPlayerTypes = false)
        {
            HomeTeamSetup.Clear(keepPlayerTypes);
            AwayTeamSetup.Clear(keepPlayerTypes);
            TutorialMode = null;
        }

        public void ConfigureForTutorial(TeamRole tutorialMode, string pitcherIdentifier = null, string batterIdentifier = null)
        {
            // Clear also resets both player types to Local, so only the side set below differs.
            Clear();

            if (pitcherIdentifier == null)
            {
                pitcherIdentifier = "TutorialPitcher";
            }
            if (batterIdentifier == null)
            {
                batterIdentifier = "TutorialBatter";
            }
            // Every batter slot and every pitcher slot gets the same identifier, so each lineup
            // holds the full number of entries required for a game.
            for (int i = 0; i < Engine.Constants.NumberOfBattersInAGame; i++)
            {
                HomeTeamSetup.BatterIdentifiers.Add(batterIdentifier);
            }
            for (int i = 0; i < Engine.Constants.NumberOfPitchersInAGame; i++)
            {
                AwayTeamSetup.PitcherIdentifiers.Add(pitcherIdentifier);
            }

            this.TutorialMode = tutorialMode;
            // make one player (the one opposite of the player, don't want the AI to play during tutorials) a tutorial player
            if (tutorialMode == TeamRole.Pitching)
            {
                HomeTeamSetup.PlayerType = PlayerType.TutorialAI;
            }
            else
            {
                AwayTeamSetup.PlayerType = PlayerType.TutorialAI;
            }
        }

        public void ConfigureForDemo(TeamRole demoMode)
        {
            Clear();

            // The side not set to SimpleAI stays Local after Clear; batting mode makes the away
            // pitchers the AI.
            if (demoMode == TeamRole.Batting)
            {
                AwayTeamSetup.PlayerType = PlayerType.SimpleAI;
            }
            else
            {
                HomeTeamSetup.PlayerType = PlayerType.SimpleAI;
            }

            AwayTeamSetup.PitcherIdentifiers.AddRange(new[] { "HurricanePatriss", "KidoHiro" });
            HomeTeamSetup.BatterIdentifiers.AddRange(new[] { "EthanRoberto", "WhitneyWorldwise", "DanMartini", "MullyNomah", "AnvilMcIver", "KerryRumble" });
        }
    }
}

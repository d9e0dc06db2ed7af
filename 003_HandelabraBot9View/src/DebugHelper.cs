/*
 * Picks a per-developer DebugSettings asset at startup by matching the OS user name, then exposes
 * its values as read-only properties that fall back to neutral defaults (false, null, 0, Local)
 * when nothing matched. Game code reads them through the static Instance, which Awake assigns, so
 * the values reflect settings only after Awake has run. The fixed-die properties step through
 * configured sequences with static cursors, and ApplyFixedDice feeds the next value into the
 * matching die of a Game for its next roll.
 */
using UnityEngine;
using Handelabra;
using Handelabra.Bot9.View;
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.View
{
    public class DebugHelper : MonoBehaviour
    {
        /// <summary>
        /// Candidate settings, one per developer; Awake keeps the first whose UserName matches the
        /// current user.
        /// </summary>
        public DebugSettings[] Settings;
        /// <summary>
        /// Stays null when no entry matches, which turns every property below into its default.
        /// </summary>
        private DebugSettings _setting;

        //Normally the game file is stored in Application.persistentDataPath and shared between all Unity builds. This is okay but we
        //will only continue the game if there IS a game file. This reads a file from the game sources and means that if a game
        //has not started, we will just start a game
        public bool ContinueGame
        {
            get
            {
                return _setting != null && _setting.ContinueGame;
            }
        }

        //Continue game with an external file (not in the persistentDataPath)
        public string ContinueFile
        {
            get
            {
                return _setting != null ? _setting.ContinueFile : null;
            }
        }

        public string[] Pitchers
        {
            get
            {
                return _setting != null ? _setting.Pitchers : null;
            }
        }

        public string[] Batters
        {
            get
            {
                return _setting != null ? _setting.Batters : null;
            }
        }

        public Dictionary<TeamType, string> Supports
        {
            get
            {
                // Null when no settings matched; otherwise a dictionary holding only the sides
                // whose support string is non-empty, so it can come back empty.
                Dictionary<TeamType, string> result = null;

                if (_setting != null)
                {
                    result = new Dictionary<TeamType, string>();

                    if (!string.IsNullOrEmpty(_setting.HomeSupport))
                    {
                        result[TeamType.Home] = _setting.HomeSupport;
                    }

                    if (!string.IsNullOrEmpty(_setting.AwaySupport))
                    {
                        result[TeamType.Away] = _setting.AwaySupport;
                    }
                }

                return result;
            }
        }

        public PlayerType HomePlayerType
        {
            get
            {
                PlayerType type = PlayerType.Local;
				// Inside a multiplayer room the developer setup team decides ownership: a client
				// set up as Away sees the home side as Remote, whatever the settings say. Outside
				// a room the team is null, and the settings value applies, or Local when there are
				// none.
				TeamType? team = MultiplayerManager.IsInRoom ? MultiplayerManager.Instance.DeveloperSetupTeamType : null;
				if (team.HasValue && team.Value == TeamType.Away)
				{
					type = PlayerType.Remote;
				}
				else if (_setting != null)
                {
					type = _setting.HomePlayerType;
                }

                return type;
            }
        }

        public int? HomeAISeed
        {
            get
            {
				// A seed of 0 in the settings means no seed and comes back as null; any other
				// value is returned unchanged.
				return _setting != null && _setting.HomeAISeed != 0 ? (int?)_setting.HomeAISeed : null;
            }
        }

        public PlayerType AwayPlayerType
        {
            get
            {
                PlayerType type = PlayerType.Local;
				TeamType? team = MultiplayerManager.IsInRoom ? MultiplayerManager.Instance.DeveloperSetupTeamType : null;
				// Mirror of HomePlayerType: a client set up as Home sees the away side as Remote.
				if (team.HasValue && team.Value == TeamType.Home)
				{
					type = PlayerType.Remote;
				}
				else if (_setting != null)
                {
					type = _setting.AwayPlayerType;
                }

                return type;
            }
        }
        public int? AwayAISeed
        {
            get
            {
				return _setting != null && _setting.AwayAISeed != 0 ? (int?)_setting.AwayAISeed : null;
            }
        }

        public bool UseBasePathVariant
        {
            get
            {
                return _setting != null ? _setting.UseBasePathVariant : false;
            }
        }

        public bool CheatAtRunRolls
        {
            get
            {
                return _setting != null ? _setting.CheatAtRunRolls : false;
            }
        }

        public bool FixDice
        {
            get
            {
                return _setting != null ? _setting.FixDice : false;
            }
        }

        /// <summary>
        /// Static, so the position in the pitch sequence is shared by all DebugHelper instances and
        /// survives a new Awake; nothing here resets it.
        /// </summary>
        private static int _pitchDieIndex = 0;

        public PitchType FixedPitchDie
        {
            get
            {
                if (_setting == null)
                {
                    return default(PitchType);
                }
                else if (_setting.FixedPitchDieSequence.Length > 0)
                {
                    // Returns the current entry, then advances only while not on the last one, so
                    // the final value repeats. Example: sequence [A, B] yields A, B, B, B... Every
                    // read of this property consumes a value.
                    PitchType value = _setting.FixedPitchDieSequence[_pitchDieIndex];
                    if (_pitchDieIndex < _setting.FixedPitchDieSequence.Length - 1)
                    {
                        _pitchDieIndex++;
                    }
                    return value;
                }
                else
                {
                    return _setting.FixedPitchDie;
                }
            }
        }

        /// <summary>
        /// Same cursor scheme as _pitchDieIndex, for the control die sequence.
        /// </summary>
        private static int _controlDieIndex = 0;

        public int FixedControlDie
        {
            get
            {
                if (_setting == null)
                {
                    return 0;
                }
                else if (_setting.FixedControlDieSequence.Length > 0)
                {
                    // Example: sequence [2, 6, 1] gives 2, 6, 1, 1, ...; an empty sequence falls
                    // back to the single FixedControlDie value.
                    int value = _setting.FixedControlDieSequence[_controlDieIndex];
                    if (_controlDieIndex < _setting.FixedControlDieSequence.Length - 1)
                    {
                        _controlDieIndex++;
                    }
                    return value;
                }
                else
                {
                    return _setting.FixedControlDie;
                }
            }
        }

        /// <summary>
        /// Cursor for the swing die sequence, following the same rules as the other two.
        /// </summary>
        private static int _swingDieIndex = 0;

        public int FixedSwingDie
        {
            get
            {
                if (_setting == null)
                {
                    return 0;
                }
                else if (_setting.FixedSwingDieSequence.Length > 0)
                {
                    int value = _setting.FixedSwingDieSequence[_swingDieIndex];
                    if (_swingDieIndex < _setting.FixedSwingDieSequence.Length - 1)
                    {
                        _swingDieIndex++;
                    }
                    return value;
                }
                else
                {
                    return _setting.FixedSwingDie;
                }
            }
        }

        public static DebugHelper Instance
        {
            get;
            private set;
        }

        private void Awake()
        {
            // Assigned before the search, so Instance exists even when no settings match and then
            // reports only defaults.
            Instance = this;

            Debug.Log("Looking for a debug settings file for " + System.Environment.UserName);

            for (int i = 0; i < Settings.Length; i++)
            {
                // Case-insensitive comparison; the first match wins and later entries for the same
                // user are ignored.
                if (Settings[i].UserName.ToLower() == System.Environment.UserName.ToLower())
                {
                    Debug.Log("Using debug settings for " + Settings[i].UserName, Settings[i]);
                    _setting = Settings[i];
                    break;
                }
            }
        }

        /***
         * 
         * BOT9 Debug Helpers
         * 
         */
        public void ApplyFixedDice(Game game, IDie die)
        {
            // Reads values through the static Instance rather than this object, and each call
            // advances that die's sequence cursor by one. Die types other than control, pitch and
            // swing are left untouched.
            if (die.DieType == DieType.Control)
            {
                int controlDie = Instance.FixedControlDie;
                Debug.LogFormat("DEBUG: Fixing control die to {0}", controlDie);
                game.ControlDie.FixNextDieRollResult(controlDie);
            }
            else if (die.DieType == DieType.Pitch)
            {
                PitchType pitchDie = Instance.FixedPitchDie;
                Debug.LogFormat("DEBUG: Fixing pitch die to {0}", pitchDie);
                game.PitchDie.FixNextDieRollResult(pitchDie);
            }
            else if (die.DieType == DieType.Swing)
            {
                int swingDie = Instance.FixedSwingDie;
                Debug.LogFormat("DEBUG: Fixing swing die to {0}", swingDie);
                game.SwingDie.FixNextDieRollResult(swingDie);
            }
        }

    }
}

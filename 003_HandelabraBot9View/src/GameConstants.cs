using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Static constants used by the game view.
    /// </summary>
    public static class GameConstants
    {
        /// <summary>
        /// The identifier of the pitcher in the singleplayer tutorial.
        /// </summary>
        public const string TutorialPitcher = "TutorialPitcher";
        /// <summary>
        /// The identifier of the batter in the singleplayer tutorial.
        /// </summary>
        public const string TutorialBatter = "TutorialBatter";

        /// <summary>
        /// The name that is prefixed in the continue and save files.
        /// </summary>
        public const string SaveGameFilenamePrefix = "save-";
        /// <summary>
        /// End-of-game files start with this instead of SaveGameFilenamePrefix. IsSaveFile
        /// therefore never matches them, and RemoveContinue leaves them on disk. HasPastGames still
        /// counts them, because it matches only the suffix.
        /// </summary>
        public const string EndGameFilenamePrefix = "EndGame-";

        /// <summary>
        /// The filename of the log file, as well as the log copy.
        /// </summary>
        public const string LogFilename = "log.txt";

        /// <summary>
        /// The log is copied here by CopyLogFile. RemoveContinue deletes only the log itself, so
        /// this copy survives a return to the main menu.
        /// </summary>
        public const string LogCopyFilename = "log-copy.txt";

        /// <summary>
        /// The save-game suffix.
        /// </summary>
        public const string SaveGameSuffix = ".dat";
        /// <summary>
        /// This is the bare save name, not a file name. On disk it becomes "save-ContinueGame.dat",
        /// or "multiplayer-save-ContinueGame.dat" while in a multiplayer room.
        /// </summary>
        public const string ContinueFilename = "ContinueGame";
        /// <summary>
        /// IsSaveFile checks whether a name contains this text anywhere, not whether it starts with
        /// it.
        /// </summary>
        public const string FeedbackFilenamePrefix = "Feedback";

        /// <summary>
        /// The key of the value we use as the animation speed.
        /// </summary>
        public const string AnimationSpeedKey = "AnimationSpeed";

        /// <summary>
        /// How fast the animations happen by default.
        /// </summary>
        public const float AnimationSpeedDefaultValue = 0.5f;

        /// <summary>
        /// Multiplies every speed factor that AnimationSpeedFactor returns. At 1 it changes
        /// nothing. A value below 1 lengthens every duration in proportion, and a value above 1
        /// shortens it.
        /// </summary>
        private const float SuperSlowMotionFactor = 1f;

        /// <summary>
        /// The curve that represents the animation speed. Defined automatically.
        /// </summary>
        private static AnimationCurve AnimationSpeedCurve = null;
        /// <summary>
        /// The lower bound of how fast the animations can be. A factor of 0.5 will about double the duration.
        /// </summary>
        private const float MinimumAnimationSpeedFactor = 0.5f;
        /// <summary>
        /// The upper bound of how fast the animations can be. A factor of 4 will about quarter the duration.
        /// </summary>
        private const float MaximumAnimationSpeedFactor = 4f;

        /// <summary>
        /// How many seconds to display a notification during gameplay.
        /// </summary>
        public const float NotificationDuration = 3f;
        #region AUDIO
        public const string MusicCategory = "Music";
        public const string EffectsCategory = "Effects";
        /// <summary>
        /// The length of time to fade the music out when transitioning.
        /// </summary>
        public const float MusicFadeOutTime = 2f;
        /// <summary>
        /// The sound ID of the main menu's full song with vocals.
        /// </summary>
        public const string MainMenuFullVocalsMusicID = "MainMenu-Full-Vocals";
        /// <summary>
        /// The sound ID of the main menu's full song without vocals.
        /// </summary>
        public const string MainMenuFullInstrumentalMusicID = "MainMenu-Full-Instrumental";
        /// <summary>
        /// The sound ID of the main menu's looped song with vocals.
        /// </summary>
        public const string MainMenuLoopVocalsMusicID = "MainMenu-Loop-Vocals";
        /// <summary>
        /// The sound ID of the main menu's looped song without vocals.
        /// </summary>
        public const string MainMenuLoopInstrumentalMusicID = "MainMenu-Loop-Instrumental";
        /// <summary>
        /// The sound ID of the intro to the main menu song...
        /// </summary>
        public const string MainMenuIntroMusicID = "MainMenu-Intro";
        /// <summary>
        /// The sound ID of the end-game song.
        /// </summary>
        public const string EndGameMusicID = "EndGame";
        /// <summary>
        /// The sound ID of the crowd loop playing during the game.
        /// </summary>
        public const string SoundCrowdLoop = "CrowdLoop";
        /// <summary>
        /// The sound played by the crowd on a hit.
        /// </summary>
        public const string SoundCrowdHit = "crowd_hit";
        /// <summary>
        /// The sound played by the crowd on a crush.
        /// </summary>
        public const string SoundCrowdCrush = "crowd_crush";
        /// <summary>
        /// The sound played when a batter is safe.
        /// </summary>
        public const string SoundCrowdSafe = "crowd_safe";
        /// <summary>
        /// The sound played when a batter is out.
        /// </summary>
        public const string SoundCrowdBoo = "crowd_boo";
        /// <summary>
        /// The sound played when a swing misses.
        /// </summary>
        public const string SoundSwingMiss = "swing_miss";
        /// <summary>
        /// The sound played when a swing makes contact.
        /// </summary>
        public const string SoundSwingContact = "swing_contact";
        /// <summary>
        /// The sound played when contact is a crush.
        /// </summary>
        public const string SoundSwingCrush = "swing_crush";
        /// <summary>
        /// Sound played when a fielder catches the ball.
        /// </summary>
        public const string SoundFielderCatch = "fielder_catch";
        /// <summary>
        /// Sound played when a runner slides to safety.
        /// </summary>
        public const string SoundRunnerSlide = "runner_slide";
        /// <summary>
        /// The sound played when the pitch is caught...
        /// </summary>
        public const string SoundPitchCatch = "pitch_catch";
        /// <summary>
        /// The sound played when a pitch is thrown...
        /// </summary>
        public const string SoundPitchThrow = "pitch_throw";
        public const string SoundGameOver = "game_over";
        /// <summary>
        /// The sound played when a popup appears.
        /// </summary>
        public const string SoundPopup = "popup";
        #region Contact Loop
        /// <summary>
        /// The name of the contact sound loop.
        /// </summary>
        public const string SoundContactLoop = "Contact - Loop";
        /// <summary>
        /// The name of the sound to play when the contact sound loop ends with an out...
        /// </summary>
        public const string SoundContactOutEnding = "Contact - Out Ending";
        /// <summary>
        /// The name of the sound to play when the contact sound loop ends with a hit...
        /// </summary>
        public const string SoundContactSafeEnding = "Contact - Safe Ending";
        /// <summary>
        /// The amount of time between starting the contact ending sound and starting the music.
        /// </summary>
        public const float SoundContactTransitionDelay = 0.1f;
        #endregion
        #region Organ Loop
        /// <summary>
        /// The name of the organ bits sound.
        /// </summary>
        public const string SoundOrganBits = "organ_bits";
        /// <summary>
        /// The chance that a random sound will play as it's encountered in the game.
        /// </summary>
        public const float SoundOrganRandomChance = 0.3f;
        /// <summary>
        /// The amount of time in seconds to fade out a looped music sound...
        /// </summary>
        public const float SoundOrganFadeOutTime = 0.7f;
        #endregion
        #region Umpire Loops
        /// <summary>
        /// The sound played during the umpire's announcement of a ball...
        /// </summary>
        public const string SoundUmpireBall = "Ball";
        /// <summary>
        /// The sound played during the umpire's announcement of a strike...
        /// </summary>
        public const string SoundUmpireStrike = "Strike";
        /// <summary>
        /// The sound played during the umpire's announcement of a foul...
        /// </summary>
        public const string SoundUmpireFoul = "Foul";
        /// <summary>
        /// The sound played during the umpire's announcement of a base-on-balls...
        /// </summary>
        public const string SoundUmpireBallFour = "BallFour";
        /// <summary>
        /// The sound played during the umpire's announcement of a strikeout...
        /// </summary>
        public const string SoundUmpireStrikeThree = "StrikeThree";
        /// <summary>
        /// The sound played during the umpire's announcement of a batter being safe...
        /// </summary>
        public const string SoundUmpireSafe = "Safe";
        /// <summary>
        /// The sound played during the umpire's announcement that a batter is out.
        /// </summary>
        public const string SoundUmpireOut = "Out";
        /// <summary>
        /// The sound played during the umpire's announcement of an ejection.
        /// </summary>
        public const string SoundUmpireEjected = "Ejected";
        #endregion
        #endregion
        #region OPTIONS
        /// <summary>
        /// The name of the key used to store whether real-time contact is used.
        /// </summary>
        public const string UseRealTimeContactKey = "UseRealTimeContact";

        /// <summary>
        /// The default values of the contact setting before we read from player preferences.
        /// </summary>
        public const bool UseRealTimeContactDefaultValue = true;

        /// <summary>
        /// The name of the key used to store whether support characters are allowed to be shown before the game.
        /// </summary>
        public const string AllowSupportCharactersKey = "AllowSupportCharacters";

        /// <summary>
        /// The default value of whether support characters are allowed to be shown before the game.
        /// </summary>
        public const bool AllowSupportCharactersDefaultValue = true;

        #region Tutorial Shown
        /// <summary>
        /// The key of the setting for whether the user has completed the pitching tutorial game.
        /// </summary>
        public const string CompletedPitchingTutorialKey = "CompletedPitchingTutorial";
        /// <summary>
        /// The key of the setting for whether the user has completed the batting tutorial game.
        /// </summary>
        public const string CompletedBattingTutorialKey = "CompletedBattingTutorial";
        /// <summary>
        /// The key of the setting for whether the player has seen the tutorial popup before...
        /// </summary>
        public const string TutorialPopupShownKey = "TutorialPopupShown";
        #endregion

        public const string MultiplayerPlayAgainKey = "MultiplayerPlayAgain";

        public const string TrelloUserNameKey = "TrelloUserName";

        #region Trello
        /// <summary>
        /// The address of the Trello web API that feedback is sent to. It is a setting: by default it is the
        /// Trello stand-in on this machine (stubs/Trello), and tests point it at the one they start.
        /// </summary>
        public static string TrelloApiURL = "http://127.0.0.1:8421/1/";
        /// <summary>
        /// The key and token of the Trello account that files the feedback cards.
        /// </summary>
        public const string TrelloKey = "YOUR_TRELLO_KEY";
        public const string TrelloToken = "YOUR_TRELLO_TOKEN";
        /// <summary>
        /// The feedback board, whose labels mark the cards, and the list on it that the cards go to.
        /// </summary>
        public const string TrelloBoardID = "YOUR_TRELLO_BOARD_ID";
        public const string TrelloListID = "YOUR_TRELLO_LIST_ID";
        #endregion

        #region SOUND KEYS / VALUES
        /// <summary>
        /// The name of the key used to store how loud the music is.
        /// </summary>
        public const string MusicVolumeKey = "MusicVolume";
        /// <summary>
        /// The default value of how loud the music is.
        /// </summary>
        public const float MusicVolumeDefaultValue = 1f;
        /// <summary>
        /// The name of the key used to store how loud the effects are.
        /// </summary>
        public const string EffectsVolumeKey = "EffectsVolume";
        /// <summary>
        /// The default value of how loud the effects are.
        /// </summary>
        public const float EffectsVolumeDefaultValue = 1f;
        #endregion
        /// <summary>
        /// Whether the user wants the product to roll dice automatically.
        /// </summary>
        public const string AutomaticRollingKey = "AutomaticRolling";

        /// <summary>
        /// The default value of whether the product is to automatically roll dice.
        /// </summary>
        public const bool AutomaticRollingDefaultValue = false;

        /// <summary>
        /// Whether the user wants the product to use the static background over the animated one.
        /// </summary>
        public const string StaticBackgroundKey = "StaticBackground";

        /// <summary>
        /// The default value of whether the product is to use the static background over the animated one.
        /// </summary>
        public const bool StaticBackgroundDefaultValue = false;
        /// <summary>
        /// Whether the user wants the product to play the instrumental music over the vocal one.
        /// </summary>
        public const string InstrumentalMusicKey = "InstrumentalMusic";

        /// <summary>
        /// The default value of whether the product is to play the instrumental music over the vocal one.
        /// </summary>
        public const bool InstrumentalMusicDefaultValue = false;
        #endregion
        #region Google Licensing
        /// <summary>
        /// These are the public key's modulus and exponent as Base64 text, kept in separate fields.
        /// </summary>
        public const string GooglePlay_PublicKey_Modulus_Base64 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_MODULUS_BASE64";
        public const string GooglePlay_PublicKey_Exponent_Base64 = "AQAB";
        #endregion
        #region Formatting Helpers
        /// <summary>
        /// Gets the display name (or abbreviation) of the given position.
        /// </summary>
        public static string GetPositionName(Position pos, bool abbreviation = false)
        {
            // Both tables hold the same Position keys, so the abbreviation flag only chooses the
            // text.
            Dictionary<Position, string> names = abbreviation ? PositionAbbreviations : PositionNames;
            // A position missing from the chosen table is shown as "Unknown: " followed by the
            // enum name, not rejected.
            string name = "Unknown: " + pos;
            if (names.ContainsKey(pos))
            {
                name = names[pos];
            }
            return name;
        }

        /// <summary>
        /// Gets the display name of the team with the given identifier.
        /// </summary>
        public static string GetTeamName(string identifier)
        {
            // A null identifier throws from ContainsKey, because Dictionary keys cannot be null.
            // An unlisted identifier yields "Unknown: " plus the identifier.
            string name = "Unknown: " + identifier;
            if (TeamNames.ContainsKey(identifier))
            {
                name = TeamNames[identifier];
            }
            return name;
        }

        /// <summary>
        /// Gets the display name of a player of the given type, using nick names when in a multiplayer room.
        /// </summary>
        public static string GetPlayerName(PlayerType type)
        {
            // Every PlayerType passed here needs an entry in PlayerTypeNames, or the indexer
            // throws KeyNotFoundException. This lookup happens even when a nick name will replace
            // it.
            string name = PlayerTypeNames[type];
            // Outside a room, and for the AI and tutorial types inside one, the table name is
            // kept.
            if (MultiplayerManager.IsInRoom)
            {
                if (type == PlayerType.Local)
                {
                    name = MultiplayerManager.LocalPlayer.NickName;
                }
                else if (type == PlayerType.Remote)
                {
                    // The opponent can be null, for instance before a second player joins. In that
                    // case the remote player keeps the name "Online Player".
                    ExitGames.Client.Photon.LoadBalancing.Player opponent = MultiplayerManager.OpponentPlayer;
                    if (opponent != null)
                    {
                        name = opponent.NickName;
                    }
                }
            }
            return name;
        }
        #endregion
        #region Animation Durations
        /// <summary>
        /// Each value is a canonical duration in seconds at the default speed, divided by the
        /// current speed factor every time it is read.
        /// </summary>
        public static float DiceMoveDuration { get { return GetAnimationDuration(0.2f); } }
        public static float DiceRotateDuration { get { return GetAnimationDuration(0.3f); } }
        public static float FatigueTokenMoveDuration { get { return GetAnimationDuration(0.3f); } }
        public static float StaredownResultShowTokensDuration { get { return GetAnimationDuration(0.5f); } }
        public static float StaredownResultWaitDuration { get { return GetAnimationDuration(0.8f); } }
        public static float StaredownResultLoserFadeDuration { get { return GetAnimationDuration(0.5f); } }
        public static float StaredownResultWinnerMoveDuration { get { return GetAnimationDuration(0.8f); } }
        public static float PanelSizeChangeDuration { get { return GetAnimationDuration(0.4f); } }
        public static float CardZoomDuration { get { return GetAnimationDuration(0.3f); } }

        /// <summary>
        /// Scales a canonical duration by the user's animation speed.
        /// </summary>
        private static float GetAnimationDuration(float canonicalDuration)
        {
            // Larger factors mean shorter animations, e.g. 0.8 s at factor 2 takes 0.4 s. The
            // factor must not be 0, which holds while every curve key is positive.
            return canonicalDuration / AnimationSpeedFactor;
        }

        /// <summary>
        /// The factor by which animations are sped up, based on the user's animation speed setting.
        /// </summary>
        public static float AnimationSpeedFactor
        {
            get
            {
                // The curve is built on first use and cached for the life of the process. Changing
                // the key values or the two factor bounds takes effect only after a restart.
                if (AnimationSpeedCurve == null)
                {
                    AnimationSpeedCurve = new AnimationCurve();
                    // The three keys map a setting of 0 to 0.5x, 0.5 to 1x and 1 to 4x. The
                    // default setting (0.5) therefore leaves every canonical duration unchanged.
                    AnimationSpeedCurve.AddKey(0f, MinimumAnimationSpeedFactor);
                    AnimationSpeedCurve.AddKey(0.5f, 1f);
                    AnimationSpeedCurve.AddKey(1f, MaximumAnimationSpeedFactor);
                    // This smooths the tangents at key index 1, the middle key at 0.5, so the
                    // speed changes without a kink there.
                    AnimationSpeedCurve.SmoothTangents(1, 1f);
                }
                // The setting is read from preferences on every call, so a new value applies to
                // the next duration asked for.
                float speedSetting = PlayerPrefsX.GetFloat(AnimationSpeedKey, AnimationSpeedDefaultValue);
                // Setting 1 gives 4 * 1 = 4, so DiceMoveDuration becomes 0.2 / 4 = 0.05 s. Setting
                // 0 gives 0.5, making it 0.4 s.
                float factor = AnimationSpeedCurve.Evaluate(speedSetting) * SuperSlowMotionFactor;
                return factor;
            }
        }

        /// <summary>
        /// Whether the animation speed setting is at its maximum.
        /// </summary>
        public static bool UseInstantAnimations
        {
            get
            {
                float speedSetting = PlayerPrefsX.GetFloat(AnimationSpeedKey, AnimationSpeedDefaultValue);
                // This is true only at or above the top of the slider range, the same point at
                // which AnimationSpeedFactor reaches MaximumAnimationSpeedFactor.
                return speedSetting >= 1f;
            }
        }
        #endregion
        #region Build Information
        public static string Platform
        {
            // These build values are fixed for this build. They feed VersionString and
            // SystemInformationText.
            get { return "Android"; }
        }

        public static string Store
        {
            get { return "Google"; }
        }

        public static bool IsBeta
        {
            get { return false; }
        }

        public static bool IsProduction
        {
            get { return true; }
        }

        public static string VersionString
        {
            get
            {
                // With a version of "1.2" and a version code of 15, this produces "1.2 build 15
                // prod".
                string suffix = " prod";
                return CurrentBundleVersion.version + " build " + CurrentBundleVersion.versionCode + suffix;
            }
        }

        /// <summary>
        /// A description of the build and device, followed by the error log if there is one.
        /// </summary>
        public static string SystemInformationText
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // One line per item, so the text can be pasted into feedback as is.
                builder.AppendLine("Bot9 version " + VersionString);
                builder.AppendLine("Platform: " + Platform);
                builder.AppendLine("Store: " + Store);
                builder.AppendLine("Bundle Identifier: " + CurrentBundleVersion.bundleIdentifier);
                builder.AppendLine("System Information:");
                builder.AppendLine("OS: " + SystemInfo.operatingSystem);
                builder.AppendLine("Device Model: " + SystemInfo.deviceModel);
                builder.AppendLine("Screen: " + Screen.width + "x" + Screen.height);
                builder.AppendLine("GPU: " + SystemInfo.graphicsDeviceVendor + ", " + SystemInfo.graphicsDeviceName);
                builder.AppendLine("GPU ID: " + SystemInfo.graphicsDeviceVendorID + ", " + SystemInfo.graphicsDeviceID + ", " + SystemInfo.graphicsDeviceVersion);
                builder.AppendLine("GPU Memory: " + SystemInfo.graphicsMemorySize);
                builder.AppendLine("Max Texture Size: " + SystemInfo.maxTextureSize);
                builder.AppendLine("CPU: " + SystemInfo.processorType + " x" + SystemInfo.processorCount);
                builder.AppendLine("RAM: " + SystemInfo.systemMemorySize);

                // The error log section, with its blank lines, is added only when there is log
                // text. Otherwise the text ends after the RAM line.
                string errorLog = LogRecorder.GetErrorLogText();
                if (!string.IsNullOrEmpty(errorLog))
                {
                    builder.AppendLine();
                    builder.AppendLine("ERROR LOG:");
                    builder.AppendLine();
                    builder.AppendLine(errorLog);
                }
                return builder.ToString();
            }
        }
        #endregion
        #region Gameplay Constants
        /// <summary>
        /// A list of identifiers of pitchers which are allowed to be chosen by the player.
        /// </summary>
        public static string[] AvailablePitchers =
        {
            "HurricanePatriss",
            "KidoHiro",
            "LesleyLou",
            "MannyBurgerhead",
            "SouthpawStraw",
            "WakeLouder",
        };
        /// <summary>
        /// A list of identifiers of batters which are allowed to be chosen by the player.
        /// </summary>
        public static string[] AvailableBatters =
        {
            "AnvilMcIver",
            "DanMartini",
            "EthanRoberto",
            "HannahCait",
            "KCPetty",
            "KerryRumble",
            "KingLaunius",
            "MullyNomah",
            "PeteRSchmidt",
            "RobbieTruman",
            "VerheerendStaab",
            "WhitneyWorldwise",
        };
        /// <summary>
        /// A list of identifiers of supports which are allowed to be chosen by the player.
        /// </summary>
        public static string[] AvailableSupports =
        {
            "DiceDixon",
            "DocMullins",
        };
        #endregion
        #region Style Constants
        #region Colors
        /// <summary>
        /// The color red by default in the style guide.
        /// </summary>
        public static Color RedColor = new Color(124f / 255f, 37f / 255f, 41f / 255f);
        /// <summary>
        /// The hex color string for the red color in the style guide.
        /// </summary>
        public static string RedColorHex = "7c2529";
        /// <summary>
        /// The color white as it is in the style guide.
        /// </summary>
        public static Color WhiteColor = new Color(241f / 255f, 230f / 255f, 178f / 255f);
        /// <summary>
        /// The hex color string for the white color in the style guide.
        /// </summary>
        public static string WhiteColorHex = "f1e6b2";
        /// <summary>
        /// The color peach (or tan) as it is in the style guide.
        /// </summary>
        public static Color PeachColor = new Color(241f / 255f, 206f / 255f, 178f / 255f);
        /// <summary>
        /// The hex color string for the peach color in the style guide.
        /// </summary>
        public static string PeachColorHex = "f1ceb2";
        /// <summary>
        /// The color highlight used over red backgrounds...
        /// </summary>
        public static Color RedHighlightColor = new Color(204f / 255f, 99f / 255f, 99f / 255f);
        /// <summary>
        /// The hex color string for the red highlight color in the style guide.
        /// </summary>
        public static string RedHighlightColorHex = "cc6363";
        #endregion
        #endregion
        #region Formatting
        /// <summary>
        /// The dictionary of all position enums to strings describing them.
        /// </summary>
        public static Dictionary<Position, string> PositionNames = new Dictionary<Position, string>()
        {
            {Position.Pitcher, "Pitcher"},
            {Position.StartingPitcher, "Starting Pitcher"},
            {Position.ReliefPitcher, "Relief Pitcher"},
            {Position.Infield, "Infield"},
            {Position.Catcher, "Catcher"},
            {Position.Outfield, "Outfield"},
            {Position.LeftField, "Left Field"},
            {Position.CenterField, "Center Field"},
            {Position.RightField, "Right Field"},
            {Position.FirstBase, "First Base"},
            {Position.SecondBase, "Second Base"},
            {Position.ThirdBase, "Third Base"},
            {Position.Shortstop, "Shortstop"},
            {Position.Utility, "Utility"},
        };

        /// <summary>
        /// A dictionary of positions to the abbreviatons of them...
        /// </summary>
        public static Dictionary<Position, string> PositionAbbreviations = new Dictionary<Position, string>()
        {
            {Position.Pitcher, "P"},
            {Position.StartingPitcher, "SP"},
            {Position.ReliefPitcher, "RP"},
            {Position.Infield, "IF"},
            {Position.Catcher, "C"},
            {Position.Outfield, "OF"},
            {Position.LeftField, "LF"},
            {Position.CenterField, "CF"},
            {Position.RightField, "RF"},
            {Position.FirstBase, "1B"},
            {Position.SecondBase, "2B"},
            {Position.ThirdBase, "3B"},
            {Position.Shortstop, "SS"},
            {Position.Utility, "UT"}
            
        };

        /// <summary>
        /// The mapping from team identifiers to their actual names.
        /// </summary>
        public static Dictionary<String, string> TeamNames = new Dictionary<string, string>()
        {
            {"ApexIslanders", "Apex Islanders"},
            {"ArkhamElders", "Arkham Elders"},
            {"BoilingSpringsBubblers", "Boiling Springs Bubblers"},
            {"BrooklynBombers", "Brooklyn Bombers"},
            {"CamdenCompounds", "Camden Compounds"},
            {"CapitalSenators", "Capital Senators"},
            {"DelawareDinos", "Delaware Dinos"},
            {"DorchesterDukes", "Dorchester Dukes"},
            {"LudobelGrifters", "Ludobel Grifters"},
            {"PocatelloHammers", "Pocatello Hammers"},
            {"RandlemanRollers", "Randleman Rollers"},
            {"RougePantsRogues", "Rouge-Pants Rogues"},
            {"SilverCitySluggers", "Silver City Sluggers"},
        };

        /// <summary>
        /// The mapping from player types to the names used in the UI for them.
        /// </summary>
        public static Dictionary<PlayerType, string> PlayerTypeNames = new Dictionary<PlayerType, string>()
        {
            { PlayerType.Local, "Local Player" },
            { PlayerType.Remote, "Online Player" },
            { PlayerType.SimpleAI, "Easy Computer" },
            { PlayerType.ManagersChallengeAI, "Medium Computer" },
            { PlayerType.UpperDeckAI, "Hard Computer" },
            { PlayerType.TutorialAI, "Tutorial" },
        };
        #endregion
        #region Platform Information
        /// <summary>
        /// The URL for the Android version of the game.
        /// </summary>
        public static string GoogleStoreURL = "https://play.google.com/store/apps/details?id=com.handelabra.Bot9";
        /// <summary>
        /// The market URL used on Android devices to open the GooglePlay app.
        /// </summary>
        public static string GoogleMarketURL = "market://details?id=com.handelabra.Bot9";
        /// <summary>
        /// The URL for the iOS version of the game.
        /// </summary>
        public static string AppleStoreURL = "https://itunes.apple.com/us/app/bottom-of-the-9th/idYOUR_APPLE_STORE_ID?ls=1&mt=8";
        /// <summary>
        /// The Apple Store ID number for the app. Just the numbers, not the URL...
        /// </summary>
        public static string AppleStoreID = "YOUR_APPLE_STORE_ID";
        /// <summary>
        /// The affiliate token for the iOS version.
        /// </summary>
        public static string AppleStoreAffiliateToken = "YOUR_AFFILIATE_TOKEN";
        /// <summary>
        /// The website URL of the corporate parent.
        /// </summary>
        public static string WebsiteURL = "http://www.studio.example";
        #endregion
    }
}

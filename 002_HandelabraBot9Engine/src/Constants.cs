/*
 * Holds the engine's fixed game counts, die value ranges and state transitions, each transition
 * naming the StateType that follows a given step. It also holds the lists of pitcher, batter and
 * support identifiers and the infield and outfield position groups. Every member is static, so any
 * code can read these values without making an instance.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine
{
    public static class Constants
    {
        public const int NumberOfStrikesForAnOut = 3;

        public const int NumberOfBallsForAWalk = 4;

        public const int NumberOfOutsInAnInning = 3;

        public const int MaximumPitcherFatigue = 3;

        /// <summary>
        /// Die values run from 1 to 6 inclusive, which is six values and matches NumberOfDieSides.
        /// </summary>
        public const int MinimumNumericalDieValue = 1;

        public const int MaximumNumericalDieValue = 6;

        public const int CrushRoll = 6;

        public const int NumberOfDieSides = 6;

        public const int NumberOfPitchTypes = 3;

        public const int MinimumRunRoll = 5;

        /// <summary>
        /// Run rolls are followed by EvaluateRunRolls, and StateAfterEvaluateRunRolls then leads to
        /// PitcherRelief, so together they make a two-step chain.
        /// </summary>
        public const StateType StateAfterRunRolls = StateType.EvaluateRunRolls;

        public const StateType StateAfterEvaluateRunRolls = StateType.PitcherRelief;

        public const StateType StateAfterCrushRoll = StateType.EvaluateCrushRoll;

        public const StateType StateBeforePitcherRolls = StateType.ComparePitchTokens;

        public const StateType StateAfterUpdateFatigue = StateType.BatterRolls;

        public const StateType StateAfterThrowPitchNoContact = StateType.ChoosePitchTokens;

        /// <summary>
        /// StateAfterRunnersRun, StateAfterOut and StateAfterEvaluateRunRolls all lead to
        /// PitcherRelief.
        /// </summary>
        public const StateType StateAfterRunnersRun = StateType.PitcherRelief;

        public const StateType StateAfterRunnersRunWithoutBatter = StateType.ChoosePitchTokens;

        public const StateType StateAfterOut = StateType.PitcherRelief;

        public const int NumberOfBases = 4;

        public const StateType FirstStateOfStareDown = StateType.ChoosePitchTokens;

        /// <summary>
        /// The ball, strike and corner side counts (3 + 2 + 1) add up to 6, which equals
        /// NumberOfDieSides.
        /// </summary>
        public const int NumberOfPitchDieSidesWithABall = 3;

        public const int NumberOfPitchDieSidesWithAStrike = 2;

        public const int NumberOfPitchDieSidesWithACorner = 1;

        public const int NumberOfBattersInAGame = 6;

        public const int NumberOfPitchersInAGame = 2;

        /// <summary>
        /// 18 is NumberOfDieSides times NumberOfPitchTypes (6 × 3).
        /// </summary>
        public const int NumberOfPitchDicePermutations = 18;

        public const StateType StateAfterChoosePinchHitter = StateType.BatterSwitch;

        public const StateType StateAfterEvaluateChallengeCall = StateType.EvaluateRunRolls;

        public const StateType StateAfterModifyPitchRoll = StateType.UpdateFatigue;

        public const StateType StateAfterModifySwingRoll = StateType.ThrowPitch;

        /// <summary>
        /// A starting pitcher's minimum fatigue of 0 and a relief pitcher's minimum of 1 both stay
        /// within MaximumPitcherFatigue, which is 3.
        /// </summary>
        public const int StartingPitcherMinimumFatigue = 0;

        public const int ReliefPitcherMinimumFatigue = 1;

        public static string[] CanonicalPitcherIdentifiers = new string[]
        {
            "HurricanePatriss",
            "KidoHiro",
            "LesleyLou",
            "MannyBurgerhead",
            "SouthpawStraw",
            "WakeLouder"
        };

        public static string[] CanonicalBatterIdentifiers = new string[]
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
            "WhitneyWorldwise"
        };

        public static string[] CanonicalSupportIdentifiers = new string[]
        {
            "DiceDixon",
            "DocMullins",
        };

        /// <summary>
        /// The infield group has five positions, including Catcher, and the outfield group has
        /// three, so the two arrays hold eight positions between them.
        /// </summary>
        public static readonly Position[] InfieldPositions = { Position.FirstBase, Position.SecondBase, Position.ThirdBase, Position.Shortstop, Position.Catcher };
        public static readonly Position[] OutfieldPositions = { Position.LeftField, Position.CenterField, Position.RightField };

    }
}

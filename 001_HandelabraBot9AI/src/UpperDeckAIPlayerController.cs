/*
 * Chooses moves for a computer-controlled baseball dice player. Each possible game outcome becomes
 * a signed value, and each possible action becomes an expected value over dice outcomes. Value
 * functions such as OutValue, AdvanceOneBaseValue and ContactValue scale the game-over extremes by
 * the current outs, runners and count. Throwing, batting and ability scorers weight those values
 * by outcome probabilities, often by trying each die face from 1 to 6 with what-if dice.
 * MakeDecision tries actions in a fixed order and stops at the first one that acts. The mutable
 * state is the bag of pitch token pairs and two relief tuning values, which ReliefValue and
 * FatigueValue share.
 */
#region Using Statements

using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System;
using System.Linq;
using System.Collections.Generic;

#endregion

namespace Handelabra.Bot9.AI
{
    /// <summary>
    /// Computer opponent that scores every available action for the current game situation and
    /// plays the highest-scoring one. Scores are signed from the given perspective: good for the
    /// pitcher is positive from TeamRole.Pitching and negative from TeamRole.Batting.
    /// </summary>
    public class UpperDeckAIPlayerController : AIPlayerController
    {
//__________________________________________________________

#region Constants

// constants:

        private const float TieBreaker = 0.001f;
        /// <summary>
        /// These bounds are the values of a decided inning, by three outs or by a run scoring. Out,
        /// base, strike, ball and contact values are derived from them. CrushValue clamps to ±999
        /// so that a crush estimate never equals a certain game-over.
        /// </summary>
        private const float HighestPossibleValue = 1000f;
        private const float LowestPossibleValue = -1000f;

#endregion // Constants

#region Data

// data:

        private List<PitchTokensPair> _pitchTokenPairs = new List<PitchTokensPair>();

        /// <summary>
        /// Base size of the relief and fatigue scores. ReliefValue returns it as a positive value
        /// to the pitcher, and FatigueValue returns it as a negative one. SetReliefBaseValue
        /// changes it at run time.
        /// </summary>
        private float _reliefBaseValue = 60f;
        /// <summary>
        /// ReliefValue applies it once for each fatigue axis at the engine maximum. FatigueValue
        /// applies it once or twice as total fatigue rises. With the defaults of 60 and 2, relief
        /// is worth 60, 120 or 240.
        /// </summary>
        private float _reliefValueMultiplier = 2f;

#endregion // Data

#region Public Methods

        public UpperDeckAIPlayerController(
            GameController gameController,
            TeamType teamType,
            int? randomSeed = null)
            : base(gameController, teamType, randomSeed)
        { }

        public UpperDeckAIPlayerController(
            TeamType teamType,
            TeamRole teamRole,
            IEnumerable<string> selectablePitcherIdentifiers,
            IEnumerable<string> selectableBatterIdentifiers,
            IEnumerable<string> selectableSupportIdentifiers,
            int? randomSeed = null)
            : base(teamType, teamRole, selectablePitcherIdentifiers, selectableBatterIdentifiers, selectableSupportIdentifiers, randomSeed)
        { }

        #region Public Methods : Overrides

        /// <inheritdoc />
        public override float RunRollsReactionTime => 0.5f;

        #endregion Public Methods : Overrides

        #region Public Methods : Values

        public float Pressure => 0.25f;

        /// <summary>
        /// Ending the inning by outs is worth +1000 to the pitching view, -1000 to the batting view
        /// and 0 to any other role.
        /// </summary>
        public float ThreeOutsGameOverValue(TeamRole perspective)
        {
            if (perspective == TeamRole.Pitching)
            {
                return HighestPossibleValue;
            }
            else if (perspective == TeamRole.Batting)
            {
                return LowestPossibleValue;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Mirror of ThreeOutsGameOverValue for a run scoring, so here the batting view gets +1000.
        /// </summary>
        public float OneRunGameOverValue(TeamRole perspective)
        {
            if (perspective == TeamRole.Pitching)
            {
                return LowestPossibleValue;
            }
            else if (perspective == TeamRole.Batting)
            {
                return HighestPossibleValue;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Splits the three-outs value over the outs in an inning and weights it by the outs
        /// already made plus one, so the final out is worth the full game-over value. If
        /// NumberOfOutsInAnInning is 3 and one out is recorded, the pitcher view is 1000 / 3 * 2 ≈
        /// 666.7.
        /// </summary>
        public float OutValue(TeamRole perspective)
        {
            return ThreeOutsGameOverValue(perspective) / Handelabra.Bot9.Engine.Constants.NumberOfOutsInAnInning * (GetNumberOfOuts() + 1);
        }

        /// <summary>
        /// A quarter of a run's value for each runner on base plus one. With no runners the pitcher
        /// view is -1000 / 4 = -250. With three runners it is -1000 / 4 * 4 = -1000, the full run
        /// value.
        /// </summary>
        public float AdvanceOneBaseValue(TeamRole perspective)
        {
            return OneRunGameOverValue(perspective) / 4 * (GetNumberOfRunnersOnBase() + 1);
        }

        /// <summary>
        /// A home run is scored as the single run that ends the game, whatever the runners.
        /// </summary>
        public float HomeRunValue(TeamRole perspective)
        {
            return OneRunGameOverValue(perspective);
        }

        public float StrikeValue(TeamRole perspective)
        {
            // Same scaling as OutValue, one level down. Each strike is a share of an out, weighted
            // by the strikes already counted plus one, so the strike that completes an out equals
            // OutValue.
            return OutValue(perspective) / Handelabra.Bot9.Engine.Constants.NumberOfStrikesForAnOut * (GetNumberOfStrikesInPitchCount() + 1);
        }

        public float FoulValue(TeamRole perspective)
        {
            // A foul is worth a strike only below two strikes. At two strikes it is worth 0.
            if (GetNumberOfStrikesInPitchCount() < 2)
            {
                return StrikeValue(perspective);
            }
            else
            {
                return 0;
            }
        }

        public float BallValue(TeamRole perspective)
        {
            // Spreads the value of a one-base advance across the balls needed for a walk, weighted
            // by the balls already counted plus one, as StrikeValue does for strikes.
            return AdvanceOneBaseValue(perspective) / Handelabra.Bot9.Engine.Constants.NumberOfBallsForAWalk * (GetNumberOfBallsInPitchCount() + 1);
        }

        public float CrushValue(TeamRole perspective, int? batterSpeed = null, int? pitcherFielding = null)
        {
            // Expected value of a crush roll on one six-sided die: contact on 2 faces, one base on
            // 2, two bases on 1 and a home run on 1. This matches the face mapping used for
            // StateType.CrushRoll in GenerateActivationScore. The weights 1/3, 1/3, 1/6 and 1/6
            // sum to 1, and the result is clamped to [-999, 999].
            return Math.Min(Math.Max((1f / 3) * ContactValue(perspective, batterSpeed, pitcherFielding, 1, 0) + (1f / 3) * AdvanceOneBaseValue(perspective) + (1f / 6) * AdvanceOneBaseValue(perspective) * 2 + (1f / 6) * HomeRunValue(perspective), -999), 999);
        }

        public float UnopposedRunRollValue(TeamRole perspective, int? batterSpeed, int? pitcherFielding)
        {
            batterSpeed ??= GameController.Game.ActiveBatter.Speed;
            // Weights a one-base advance by (2 + speed) / 6. For example, speed 2 gives 4 / 6 of
            // AdvanceOneBaseValue. The fallback of 0 is used only when the sum is still null.
            return ((2 + batterSpeed) ?? 0) / 6f * AdvanceOneBaseValue(perspective);
        }

        public float ReliefValue(TeamRole perspective)
        {
            // Both fatigue axes of the active pitcher's card are compared with the card's own
            // minimums and with the engine maximum.
            var pitcher = ActivePitcherCardController.PitcherCard;

            // Doesn't want a relief if it's not fatigued
            if (pitcher.LocationFatigue <= pitcher.MinimumLocationFatigue && pitcher.DirectionFatigue <= pitcher.MinimumDirectionFatigue)
            {
                return 0;
            }

            // With the defaults, relief is worth 60 when any fatigue is above the minimums, 120
            // when one axis is at the maximum and 240 when both are.
            float reliefValue = _reliefBaseValue;
            float valueMultiplier = _reliefValueMultiplier;

            if (pitcher.LocationFatigue >= Handelabra.Bot9.Engine.Constants.MaximumPitcherFatigue)
            {
                reliefValue *= valueMultiplier;
            }

            if (pitcher.DirectionFatigue >= Handelabra.Bot9.Engine.Constants.MaximumPitcherFatigue)
            {
                reliefValue *= valueMultiplier;
            }

            // Pitching gets the positive value. Every other role, not only Batting, gets the
            // negation.
            if (perspective == TeamRole.Pitching)
            {
                return reliefValue;
            }
            else
            {
                return -reliefValue;
            }
        }

        public float FatigueValue(TeamRole perspective)
        {
            int currentLocationFatigue = GameController.ActivePitcherCardController.PitcherCard.LocationFatigue;
            int currentDirectionFatigue = GameController.ActivePitcherCardController.PitcherCard.DirectionFatigue;
            // Fatigue is scored on the combined total of both axes.
            int totalCurrentFatigue = currentLocationFatigue + currentDirectionFatigue;

            // Stop gaining fatigue if pitcher has very high fatigue
            if (totalCurrentFatigue >= 6)
            {
                // At a total of 6 or more, more fatigue scores 0, so gaining it is no longer
                // penalised.
                return 0;
            }

            // With default tuning, the pitcher view gives -60 for totals 0 to 3, -120 for a total
            // of 4 and -240 for a total of 5.
            float fatigueValue = -_reliefBaseValue;

            // Double the bad outcome-ness of gaining total fatigue
            // if it's high enough
            if (totalCurrentFatigue >= 4)
            {
                fatigueValue *= _reliefValueMultiplier;
            }

            // If it gets it to 5, double the bad outcome-ness again
            if (totalCurrentFatigue == 5)
            {
                fatigueValue *= _reliefValueMultiplier;
            }

            // Negative for the pitcher, positive for the batter and 0 for any other role.
            if (perspective == TeamRole.Pitching)
            {
                return fatigueValue;
            }
            else if (perspective == TeamRole.Batting)
            {
                return -fatigueValue;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Card controller of the player this AI fields right now: the active pitcher when its team
        /// pitches, otherwise the active batter.
        /// </summary>
        public PlayerCardController PlayerCardController
        {
            get
            {
                if (Team.TeamRole == TeamRole.Pitching)
                {
                    return ActivePitcherCardController;
                }
                else
                {
                    return ActiveBatterCardController;
                }
            }
        }

        #endregion Public Methods : Values

        /// <inheritdoc />
        public override PlayerType PlayerType => PlayerType.UpperDeckAI;

        /// <summary>
        /// Expected value of a contact result. The batting branch counts a 6 by 6 grid of rolls
        /// against speed and fielding. The pitching branch first folds in the batter's usable
        /// abilities and traits, then evaluates the batting branch once and negates it. Defaults
        /// come from the live game and dice, so callers pass only the values they want to override.
        /// </summary>
        public float ContactValue(
            TeamRole perspective,
            int? batterSpeed = null,
            int? pitcherFielding = null,
            int numberOfRuns = 1,
            int unopposedRunRolls = 0,
            PitchType? pitchType = null,
            int? controlValue = null,
            int? swingValue = null)
        {
            // Each missing argument is read from the live game or dice. swingValue stays null when
            // the swing die has no current value, which selects the no-swing support scan below.
            batterSpeed ??= GameController.Game.ActiveBatter.Speed;
            pitcherFielding ??= GameController.Game.ActivePitcher.Fielding;
            pitchType ??= GetPitchDieCurrentValue();
            controlValue ??= GetControlDieCurrentValue();
            swingValue ??= SwingDie.CurrentValue is null ? null : GetSwingDieCurrentValue();

            // From the pitcher's side the support is applied once, by the batter's-side call below.
            AbilityController supportAbility = perspective == TeamRole.Batting ? FindSupportAbility(GameController.Game.BattingTeam.TeamType) : null;
            // With a known swing, every speed adjustment from the support's contact outcomes at
            // that swing is added. A null outcome list counts as empty.
            if (supportAbility != null && swingValue.HasValue)
            {
                foreach (AbilityOutcome supportOutcome in supportAbility.GetAbilityOutcomePossibilities(pitchType, controlValue, swingValue, 1, PitchResult.Contact) ?? Enumerable.Empty<AbilityOutcome>())
                {
                    if (supportOutcome.AdjustSpeed.HasValue)
                    {
                        batterSpeed += supportOutcome.AdjustSpeed.Value;
                    }
                }
            }
            else if (supportAbility != null && pitchType.HasValue && controlValue.HasValue)
            {
                // With no swing rolled, a strike pitch scans the swing values above the control
                // value. It applies only the first speed adjustment found, so one support bonus is
                // counted at most once.
                if (pitchType.Value == PitchType.Strike)
                {
                    bool foundOutcome = false;
                    // Example: a control of 4 scans swings 5 and 6 and stops after the first speed
                    // adjustment found.
                    for (int i = controlValue.Value + 1; i <= 6 && !foundOutcome; i++)
                    {
                        foreach (AbilityOutcome supportOutcome in supportAbility.GetAbilityOutcomePossibilities(pitchType, controlValue, i, 1, PitchResult.Contact) ?? Enumerable.Empty<AbilityOutcome>())
                        {
                            if (supportOutcome.AdjustSpeed.HasValue)
                            {
                                batterSpeed += supportOutcome.AdjustSpeed.Value;
                                foundOutcome = true;
                                break;
                            }
                        }
                    }
                }
                else if (pitchType.Value == PitchType.Corner)
                {
                    // A corner pitch is evaluated with the swing equal to the control value.
                    foreach (AbilityOutcome supportOutcome in supportAbility.GetAbilityOutcomePossibilities(pitchType, controlValue, controlValue, 1, PitchResult.Contact) ?? Enumerable.Empty<AbilityOutcome>())
                    {
                        if (supportOutcome.AdjustSpeed.HasValue)
                        {
                            batterSpeed += supportOutcome.AdjustSpeed.Value;
                            break;
                        }
                    }
                }
            }

            // Pitcher is supporting, need to treat the batter better than it should
            // - How good it would be for the supporting player
            // - Check to see if this batter would gain advantages if we simulate those gained specialAbilities
            // - It starts pretty simple - just use the gained AdjustSpeed and figure out if contact or automatic run is better?
            if (perspective == TeamRole.Pitching)
            {
                // Every usable batting special ability and trait is simulated as if used on this
                // contact. Speed adjustments add up, unopposed run rolls accumulate, and a
                // RunRolls outcome replaces the run count, so the last one seen wins.
                foreach (AbilityController possibility in FindUsableSpecialAbilitiesAndTraits(TeamRole.Batting))
                {
                    foreach (AbilityOutcome outcome in possibility.GetAbilityOutcomePossibilities(pitchType, controlValue, swingValue, 1, PitchResult.Contact) ?? Enumerable.Empty<AbilityOutcome>())
                    {
                        if (outcome.AdjustSpeed.HasValue)
                        {
                            batterSpeed += outcome.AdjustSpeed;
                        }

                        if (outcome.RunRolls.HasValue)
                        {
                            numberOfRuns = outcome.RunRolls.Value;
                        }

                        if (outcome.UnopposedRunRolls.HasValue)
                        {
                            unopposedRunRolls += outcome.UnopposedRunRolls.Value;
                        }
                    }
                }
                float multiplyByNegativeOne = -1;
                // This recursion always ends after one level, because the batter perspective never
                // calls ContactValue again. It scores the same pitch and dice. The batter's value is
                // negated to give the pitcher's view, then multiplied by the number of runs.
                var batterValue = multiplyByNegativeOne * ContactValue(TeamRole.Batting, batterSpeed, pitcherFielding, numberOfRuns, unopposedRunRolls, pitchType, controlValue, swingValue);
                // Example: a batter-view value of 200 with two run rolls gives the pitcher -400.
                return batterValue * numberOfRuns;
            }
            // Batter is supporting, need to treat the pitcher better than it should
            else
            {
                // Only cells that produce a run or an out are counted. Both probabilities share
                // that denominator and sum to 1 whenever any cell counts.
                int numberOfOutcomes = 0;
                int numberOfOutcomesWithOutsOutcome = 0;
                int numberOfOutcomesWithRunsOutcome = 0;
                // i is compared with the batter's speed and j with the pitcher's fielding. The run
                // check comes first, so a cell where both succeed counts as a run. Example: speed
                // 1 and fielding 1 give runs for i of 4 to 6 (18 cells) and outs for i of 1 to 3
                // with j of 4 to 6 (9 cells). That is 27 counted cells, so runs are 2/3 and outs
                // 1/3.
                for (int i = 1; i <= 6; i++)
                {
                    for (int j = 1; j <= 6; j++)
                    {
                        // If speed or fielding is null, the lifted comparison is false, so that
                        // side never counts a cell.
                        if (i >= 5 - batterSpeed)
                        {
                            numberOfOutcomesWithRunsOutcome++;
                            numberOfOutcomes++;
                        }
                        else if (j >= 5 - pitcherFielding)
                        {
                            numberOfOutcomesWithOutsOutcome++;
                            numberOfOutcomes++;
                        }
                    }
                }
                float probabilityOfOuts = numberOfOutcomesWithOutsOutcome / (float)numberOfOutcomes;
                float probabilityOfRuns = numberOfOutcomesWithRunsOutcome / (float)numberOfOutcomes;
                // The run share also earns each unopposed run roll at its own value, on top of the
                // one-base advance.
                return probabilityOfOuts * OutValue(perspective) + probabilityOfRuns * AdvanceOneBaseValue(perspective) + probabilityOfRuns * unopposedRunRolls * UnopposedRunRollValue(perspective, batterSpeed, pitcherFielding);
            }

        }

        #endregion // Public Methods

        #region Protected Methods : Overrides

        /// <inheritdoc />
        protected override void Initialize(bool fromSavedGame)
        {
            // Fills the token bag before the first decision, including when the game resumes from
            // a save.
            ResetPitchTokenPairSet();
        }

        /// <summary>
        /// Builds the bag that TryToChoosePitchToken draws from without replacement. It holds two
        /// copies of each location and direction pairing, so each pairing is drawn exactly twice
        /// per full bag before the bag is refilled.
        /// </summary>
        private void ResetPitchTokenPairSet()
        {
            // A new list replaces the old one, and any pairs left in it are dropped.
            _pitchTokenPairs = new List<PitchTokensPair>();

            foreach (Location location in Enum.GetValues(typeof(Location)))
            {
                foreach (Direction direction in Enum.GetValues(typeof(Direction)))
                {
                    // Two of each pairing
                    for (int i = 0; i < 2; i++)
                    {
                        _pitchTokenPairs.Add(new PitchTokensPair(location, direction));
                    }
                }
            }
        }

        /// <inheritdoc />
        protected override void MakeDecision()
        {
            // Each Try method returns whether it acted. The |= keeps the flag true once set, and
            // the guarded steps below run only while nothing has been done yet.
            bool madeADecision = false;

            #region Make decision

            if (IsInState(StateType.ChoosePitchTokens))
            {
                madeADecision |= TryToChoosePitchToken();
            }

            // This step is checked even when a token was chosen above, because it is not guarded
            // by madeADecision.
            if (IsInState(StateType.PitcherRolls) || IsInState(StateType.ModifyPitchRoll) || IsInState(StateType.ModifySwingRoll) || IsInState(StateType.BatterRolls) || IsInCustomState())
            {
                madeADecision |= TryToUseActivationWithBestScore();
            }

            #region Figure out how to fit in fatigue/relief

            // Applying fatigue is tried before any relief logic.
            if (!madeADecision)
            {
                madeADecision |= TryToApplyFatigue();
            }

            int totalFatigue = ActivePitcherCardController.PitcherCard.DirectionFatigue + ActivePitcherCardController.PitcherCard.LocationFatigue;
            // At a combined fatigue of 5 or more, relief comes before the remaining actions.
            // Example: at a total of 5, a relief activation of 2 leaves 3, so relief is applied. A
            // relief of 1 would leave 4, so a relief pitcher is called instead, as also happens
            // when no relief activation exists.
            if (!madeADecision && totalFatigue >= 5)
            {
                // If can use relief specialAbility, prioritize that
                PitcherReliefActivation pitcherReliefActivation = FindPitcherReliefActivation();

                if (pitcherReliefActivation is not null && totalFatigue - pitcherReliefActivation.AmountOfReliefToUse <= 3)
                {
                    madeADecision |= TryToApplyRelief();
                }
                else
                {
                    madeADecision |= TryToCallReliefPitcher();
                }

            }

            // Continues to apply relief
            if (!madeADecision)
            {
                // Reached when the high-fatigue branch did nothing or total fatigue is below 5, so
                // relief is tried once more here.
                madeADecision |= TryToApplyRelief();
            }

            #endregion

            if (!madeADecision)
            {
                // The remaining fallbacks, in order, are handedness, rolling dice and continuing.
                madeADecision |= TryToChooseHandedness();
            }

            if (!madeADecision)
            {
                madeADecision |= TryToRollDice();
            }

            if (!madeADecision)
            {
                madeADecision |= TryToContinue();
            }

            #endregion // Make decision
        }

        #endregion // Protected Methods : Overrides

        //__________________________________________________________

        #region Private Methods

        #region Private Methods : Score generation

        #region Throwing score generation

        public ThrowingScore GenerateThrowingScore(PitchType pitchType, int controlValue, int naturalValue, IEnumerable<int> forcedSwingRerolls = null)
        {
            // The probabilities stay as constructed for any pitch type other than corner, strike
            // or ball.
            PitchResultProbabilities pitchProbs = new();

            // Swing values that active force reroll abilities would reroll for this pitch type
            List<int> swingRerolls = FindActiveAbilityControllersWhere(ac => ac is ForceRerollAbilityController forceReroll
                    && ac.IsInEffectByController
                    && ac.IfPitchTypes.Contains(pitchType)
                    && forceReroll.DieToReroll.DieType == DieType.Swing
                    && ac.IfDie.DieType == DieType.Swing)
                .Cast<ForceRerollAbilityController>()
                .SelectMany(r => r.IfNaturalNumberRange)
                .Distinct()
                .ToList();

            // Extra swing values come from an ability outcome under evaluation, as in the force
            // reroll branch of GenerateAbilityScores. Duplicates do no harm, because the list is
            // only searched with Contains.
            if (forcedSwingRerolls != null)
            {
                swingRerolls.AddRange(forcedSwingRerolls);
            }

            // Doesn't use GeneratePitchResultProbabilities unless it needs to
            if (pitchType == PitchType.Corner)
            {
                // Batter aim per pitch type: corner aims to equal the control value, strike
                // aims higher, and ball aims for equal or lower.
                pitchProbs = GeneratePitchResultProbabilities(pitchType, controlValue, naturalValue, batterAimsForEqual: true, batterAimsForHigher: false, batterAimsForLower: false, swingRerolls);
            }
            else if (pitchType == PitchType.Strike)
            {
                pitchProbs = GeneratePitchResultProbabilities(pitchType, controlValue, naturalValue, batterAimsForEqual: false, batterAimsForHigher: true, batterAimsForLower: false, swingRerolls);
            }
            else if (pitchType == PitchType.Ball)
            {
                pitchProbs = GeneratePitchResultProbabilities(pitchType, controlValue, naturalValue, batterAimsForEqual: true, batterAimsForHigher: false, batterAimsForLower: true, swingRerolls);
            }

            // Expected pitcher-view value: each result probability times that result's value.
            // Contact gets the pitch type and control, so the batter's support ability is checked
            // against this pitch. Crush and advance use the live speed and fielding.
            float score =              
                pitchProbs.StrikeProbability * StrikeValue(TeamRole.Pitching) +
                pitchProbs.FoulProbability * FoulValue(TeamRole.Pitching) +
                pitchProbs.BallProbability * BallValue(TeamRole.Pitching) +
                pitchProbs.ContactProbability * ContactValue(TeamRole.Pitching, pitchType: pitchType, controlValue: controlValue) +
                pitchProbs.CrushProbability * CrushValue(TeamRole.Pitching) +
                pitchProbs.AdvanceProbability * AdvanceOneBaseValue(TeamRole.Pitching);

            return new ThrowingScore(pitchType, controlValue, score, pitchProbs);
        }

        #endregion // Throwing score generation

        #region Batting score generation

        public IEnumerable<BattingScore> GenerateBattingScores(PitchType initialPitchType, int initialControl, int initialSwing, int nautralSwingValue, IEnumerable<AbilityActivation> abilityActivations)
        {
            // Candidate batting scores for the current dice. Only the unmodified score is added,
            // and it uses the control value as its own natural value.
            List<BattingScore> battingScores = new();

            // Non-modified default
            battingScores.Add(GenerateBattingScore(initialPitchType, initialControl, initialControl, initialSwing, nautralSwingValue, null, null));

            return battingScores;
        }

        public BattingScore GenerateBattingScore(PitchType incomingPitchType, int incomingControlValue, int incomingNaturalControlValue, int swingValue, int naturalSwingValue, int? batterSpeed, int? pitcherFielding, Func<AbilityController, bool> abilityCriteria = null)
        {
            // Stays 0 when the engine finds no pitch result, or when the result has no value
            // mapping, as with a hit by pitch.
            float score = 0;

            #region Determine pitch result

            // Raw result from the engine for this pitch and swing, before any ability changes it.
            PitchResult? pitchResult = GameController.DeterminePitchResult(
                     incomingPitchType,
                     incomingControlValue,
                     swingValue,
                     naturalSwingValue);

            #endregion // Determine pitch result

            if (pitchResult.HasValue)
            {
                #region Changed pitch result

                // abilityCriteria limits which abilities may change the result. Callers pass
                // filters such as pitcher-only abilities or rules that leave out ignored traits.
                pitchResult = GameController.AskIfPitchResultIsChanged(
                         pitchResult.Value,
                         incomingPitchType,
                         incomingControlValue,
                         incomingNaturalControlValue,
                         swingValue,
                         naturalSwingValue,
                         abilityCriteria);

                #endregion // Changed pitch result

                #region Generate pitch results score

                // Scored from the batting view. Speed and fielding overrides pass through to the
                // contact and crush values.
                float? pitchResultScore = GeneratePitchResultScore(TeamRole.Batting, pitchResult.Value, batterSpeed, pitcherFielding, incomingPitchType, incomingControlValue, swingValue);
                if (pitchResultScore.HasValue)
                {
                    score = pitchResultScore.Value;
                }

                #endregion // Generate pitch results score
            }

            // The result stored here is the changed one, so callers see what would actually
            // happen.
            return new BattingScore(incomingPitchType, incomingControlValue, incomingNaturalControlValue, swingValue, naturalSwingValue, pitchResult, score);
        }

        #endregion // Batting score generation

        #region Pitch result score

        public float? GeneratePitchResultScore(TeamRole role, PitchResult result, int? batterSpeed = null, int? pitcherFielding = null, PitchType? pitchType = null, int? controlValue = null, int? swingValue = null)
        {
            // Maps an engine pitch result to its signed value for role. Results without a mapping
            // return null, so callers can tell "no value" apart from a value of 0.
            switch (result)
            {
                case PitchResult.Strike:
                    return StrikeValue(role);

                case PitchResult.Foul:
                    return FoulValue(role);

                case PitchResult.Ball:
                    return BallValue(role);

                case PitchResult.Contact:
                    return ContactValue(role, batterSpeed, pitcherFielding, pitchType: pitchType, controlValue: controlValue, swingValue: swingValue);

                case PitchResult.Crush:
                    return CrushValue(role, batterSpeed, pitcherFielding);

                default:
                    return null;
            }
        }

        #endregion // Pitch result score

        #endregion // Private Methods : Score generation

        /// <summary>
        /// Thin wrapper that returns the engine's mandatory adjustments for a player's die value.
        /// </summary>
        public int GetMandatoryAdjustments(PlayerCardController player, int value)
        {
            return GameController.GetMandatoryAdjustmentsForPlayer(player, value);
        }

        public ActivationScore FindBestPossibleActivationScore()
        {
            // Any die value may be null if not yet rolled. The overload passes the nulls on, and
            // GenerateActivationScores fills them again from the same dice.
            PitchType? pitchType = PitchDie.CurrentValue;
            int? controlValue = ControlDie.CurrentValue;
            int? naturalValue = ControlDie.NaturalValue;
            int? swingValue = SwingDie.CurrentValue;

            return FindBestPossibleActivationScore(pitchType, controlValue, naturalValue, swingValue);
        }

        public AbilityScore FindBestPossibleAbilityScore(PitchType pitchType, int controlValue, int naturalValue, int? swingValue, Func<AbilityController, bool> abilityCriteria = null)
        {
            // Without a filter, only abilities on the active pitcher's card are scored. With a
            // filter, any ability of this AI's team that passes it is scored. FirstOrDefault gives
            // null when nothing qualifies.
            Func<AbilityController, bool> criteria = a => a.CardController == ActivePitcherCardController;

            if (abilityCriteria is not null)
            {
                criteria = a => a.Team == Team && abilityCriteria(a);
            }

            // returns temporary score to generate and select the best of
            return GenerateAbilityScores(criteria, pitchType, controlValue, naturalValue, swingValue).OrderByDescending(a => a.Score).FirstOrDefault();
        }

        /// <summary>
        /// OrderByDescending is a stable sort, so on equal scores the first one generated wins:
        /// continue, then roll dice, then abilities in the order found.
        /// </summary>
        private ActivationScore FindBestPossibleActivationScore(PitchType? pitchType, int? controlValue, int? naturalValue, int? swingValue, Func<Activation, bool> activationCriteria = null)
        {
            // Retrieve all possible activations that match the given criteria
            var activations = GenerateActivationScores(pitchType, controlValue, naturalValue, swingValue, activationCriteria);

            // order them by score, highest first
            var orderedActivationScores = activations.OrderByDescending(ts => ts.Score);

            // Null when no activation is available.
            return orderedActivationScores.FirstOrDefault();
        }

        private BattingScore FindBestPossibleBattingScore()
        {
            PitchType? pitchType = GetPitchDieCurrentValue();
            int? controlValue = GetControlDieCurrentValue();
            int? swingValue = SwingDie.CurrentValue;

            // If any die is unrolled, the result is null instead of a score.
            if (controlValue is not null && pitchType is not null && swingValue is not null && SwingDie.NaturalValue is not null)
            {
                int naturalSwingValue = SwingDie.NaturalValue.Value;

                // Retrieve all possible batting scores that match the given criteria
                var battingScores = GenerateBattingScores(pitchType.Value, controlValue.Value, swingValue.Value, naturalSwingValue, FindAbilityActivations());

                // order them by score, highest first
                var orderedBattingScores = battingScores.OrderByDescending(ts => ts.Score);

                return orderedBattingScores.FirstOrDefault();
            }

            return null;
        }
        public IEnumerable<ActivationScore> GenerateActivationScores(PitchType? initialPitchType = null, int? initialControlValue = null, int? initialNautralValue = null, int? initialSwingValue = null, Func<Activation, bool> activationCriteria = null)
        {
            // Initialize activationCriteria to a catch all
            activationCriteria ??= (Activation a) => true;

            // If variables are null, convert the current values to variables
            initialPitchType ??= PitchDie.CurrentValue;
            initialControlValue ??= ControlDie.CurrentValue;
            initialNautralValue ??= ControlDie.NaturalValue;
            initialSwingValue ??= SwingDie.CurrentValue;

            // All ActivationScores to return
            List<ActivationScore> activationScores = new();

            #region Continue specialAbility

            // Continue and roll-dice activations add one score each. Every ability activation adds
            // one score per given-info possibility.
            ContinueActivation possibleContinueActivation = FindContinueActivation();
            if (possibleContinueActivation != null && activationCriteria(possibleContinueActivation))
            {
                activationScores.Add(GenerateActivationScore(possibleContinueActivation));
            }

            #endregion // Continue specialAbility

            #region Roll dice specialAbility

            RollDiceActivation possibleRollDiceActivation = FindRollDiceActivation();
            if (possibleRollDiceActivation != null && activationCriteria(possibleRollDiceActivation))
            {
                activationScores.Add(GenerateActivationScore(possibleRollDiceActivation));
            }

            #endregion // Roll dice specialAbility

            foreach (AbilityActivation possibleAbilityActivation in FindAbilityActivations().Where(aa => activationCriteria(aa)))
            {
                activationScores.AddRange(GenerateActivationScores(initialPitchType, initialControlValue, initialNautralValue, initialSwingValue, possibleAbilityActivation));
            }

            return activationScores;
        }

        private ActivationScore GenerateActivationScore(RollDiceActivation activation)
        {
            float score = 0;

            #region Pitcher dice roll

            // The roll-dice score is the expected value of the roll for the team that rolls.
            // GeneratePitcherRollDiceScore averages over all pitch rolls, and
            // GenerateBatterRollDiceScore over the six swing faces. A team in neither role scores
            // 0.
            if (activation.Team.TeamRole == TeamRole.Pitching)
            {
                score = GeneratePitcherRollDiceScore();
            }

            #endregion // Pitcher dice roll

            #region Batter dice roll

            else if (activation.Team.TeamRole == TeamRole.Batting)
            {
                score = GenerateBatterRollDiceScore();
            }

            #endregion // Batter dice roll

            return new ActivationScore(activation, score);
        }

        private ActivationScore GenerateActivationScore(ContinueActivation activation)
        {
            float score = 0;
            if (IsBatting())
            {
                // Before the pitch is rolled, continuing is worth the negated expected pitcher
                // roll, floored at 0. For example, a pitcher-view expectation of -30 makes
                // continuing worth 30 to the batter, while +30 makes it worth 0.
                if (IsInState(StateType.PitcherRolls) && PitchDie.IsSet == false && ControlDie.IsSet == false)
                {
                    // Generate the pitcher roll dice score
                    var generatePitcherRollDiceScore = GeneratePitcherRollDiceScore();

                    // Increase the score by the pitcher roll dice score * -1
                    score = Math.Max(0, -generatePitcherRollDiceScore);
                }
                // If the batter has rolled all the dice
                else if (IsInState(StateType.ModifySwingRoll) && PitchDie.IsSet && ControlDie.IsSet && SwingDie.IsSet)
                {
                    // The pitch type first goes through the engine's change check, so effects that
                    // change the pitch type are counted.
                    PitchType pitchType = GameController.AskIfPitchTypeIsChanged((PitchDie.CurrentValue).Value);
                    int controlValue = ControlDie.CurrentValue.Value;
                    int naturalValue = ControlDie.NaturalValue.Value;
                    int swingValue = SwingDie.CurrentValue.Value;
                    int naturalSwingValue = SwingDie.NaturalValue.Value;
                    var battingScore = GenerateBattingScore(pitchType, controlValue, naturalValue, swingValue, naturalSwingValue, null, null);
                    // TieBreaker lets continuing beat an ability whose score only matches the
                    // current dice, so abilities are used only when they improve the outcome.
                    score = battingScore.Score + TieBreaker;
                }
                else if (IsInState(StateType.CrushRoll) && SwingDie.IsSet)
                {
                    // Uses the same face mapping as CrushValue on a known face: 1 or 2 is contact,
                    // 3 or 4 one base, 5 two bases, and any other value a home run.
                    switch (SwingDie.CurrentValue)
                    {
                        case 1:
                        case 2:
                            score = ContactValue(TeamRole.Batting);
                            break;
                        case 3:
                        case 4:
                            score = AdvanceOneBaseValue(TeamRole.Batting);
                            break;
                        case 5:
                            score = 2 * AdvanceOneBaseValue(TeamRole.Batting);
                            break;
                        default:
                            score = HomeRunValue(TeamRole.Batting);
                            break;
                    }
                }
            }
            else if (IsPitching())
            {
                if (IsInState(StateType.ModifyPitchRoll) && PitchDie.IsSet && ControlDie.IsSet)
                {
                    PitchType pitchType = PitchDie.CurrentValue.Value;
                    int controlValue = ControlDie.CurrentValue.Value;
                    int naturalValue = ControlDie.NaturalValue.Value;

                    var battingScore = GenerateThrowingScore(pitchType, controlValue, naturalValue);
                    // Same tie rule as on the batting side.
                    score = battingScore.Score + TieBreaker;
                }
            }

            // States not matched above leave the score at 0.
            return new ActivationScore(activation, score);
        }

        /// <summary>
        /// Returns the scores of every possibility of every active ability that passes
        /// abilityCriteria, without picking a best one.
        /// </summary>
        public IEnumerable<AbilityScore> GenerateAbilityScores(Func<AbilityController, bool> abilityCriteria, PitchType? pitchType, int? controlValue, int? naturalValue, int? swingValue)
        {
            var abilityControllers = GameController.FindActiveAbilityControllersWhere(abilityCriteria);

            var abilityScores = new List<AbilityScore>();
            foreach (var abilityController in abilityControllers)
            {
                var scores = GenerateAbilityScores(pitchType, controlValue, naturalValue, swingValue, abilityController);
                abilityScores.AddRange(scores);
            }

            return abilityScores;
        }

        public AbilityScore GenerateAbilityScore(PitchType? initialPitchType, int? initialControlValue, int? initialNaturalControlValue, int? initialSwingValue, AbilityController ability)
        {
            // Max throws on an empty sequence, so the ability must yield at least one scored
            // possibility. The starting dice values, not modified ones, are passed to
            // AbilityScore.
            float highestScore = GenerateAbilityScores(initialPitchType, initialControlValue, initialNaturalControlValue, initialSwingValue, ability).Select(a => a.Score).Max();

            return new AbilityScore(ability, highestScore, initialPitchType, initialControlValue, initialSwingValue);
        }

        /// <summary>
        /// Scores one possibility at a time. For each outcome it adds the probability times the
        /// combined value of every effect in that outcome. It tries from one use up to the allowed
        /// number of uses and keeps the best sum.
        /// </summary>
        public IEnumerable<AbilityScore> GenerateAbilityScores(PitchType? initialPitchType, int? initialControlValue, int? initialNaturalControlValue, int? initialSwingValue, AbilityController ability)
        {
            var abilityScores = new List<AbilityScore>();

            #region Get possibilities

            // Pitcher abilities vary the pitch type and control. Batter abilities vary the swing
            // value.
            IEnumerable<AbilityController> possibilities = null;

            if (IsPitching())
            {
                // Only pitcher abilities count as options
                possibilities = ability.GenerateAllGiveInfoPossibilities(initialPitchType, initialControlValue);
            }
            else if (IsBatting())
            {
                // Only batter abilities count as options
                possibilities = ability.GenerateAllGiveInfoPossibilities(null, initialSwingValue);
            }

            #endregion // Get possibilities

            // Foreach choose ability option
            foreach (var possibility in possibilities)
            {
                float? mostValuableOutcome = null;
                // You can't use AI ability several times for all outcomes or it looks like each roll has a brand new one, so we're just generating a single score for the ability and saying it's usable up to 2 times
                // this can be further refined but then the AI would overanalyze sometimes by considering the benefit of using this ability with all rolls for 2 different existing abilities
                // unlimited uses maybe, but for now, limiting to X number of uses at most for performance

                int maxAbilityVersions = GameController.GetNumberOfTimesAbilityCanBeUsedThisTurn(possibility) ?? possibility.NumberOfUsesPerPitch ?? 1;
                // The number of uses comes from the engine's per-turn count, else the ability's
                // per-pitch count, else 1. A count of 0 is still tried once, so the ability gets a
                // score.
                if (maxAbilityVersions == 0)
                {
                    maxAbilityVersions = 1;
                }
                // Each use count is scored on its own and only the best sum is kept. For example,
                // 40 for one use and 55 for two gives 55.
                for (int numberOfUses = 1; numberOfUses <= maxAbilityVersions; numberOfUses++)
                {
                    // Simulate the activation with a specialAbility outcome
                    IEnumerable<AbilityOutcome> possibleAbilityOutcomes = null;
                    float sumAbilityValue = 0;

                    if (IsPitching())
                    {
                        possibleAbilityOutcomes = possibility.GetAbilityOutcomePossibilities(initialPitchType, initialControlValue, null, numberOfUses);
                    }
                    else if (IsBatting())
                    {
                        possibleAbilityOutcomes = possibility.GetAbilityOutcomePossibilities(initialPitchType, initialControlValue, initialSwingValue, numberOfUses);
                    }

                    // A null outcome list leaves this use count unscored. If every count is null,
                    // the possibility gets no AbilityScore.
                    if (possibleAbilityOutcomes != null)
                    {
                        // gather value - the sum of the probability times the score for each outcome, take highest option
                        foreach (var abilityPotential in possibleAbilityOutcomes)
                        {
                            // Get the probability of the outcome from odds sheet
                            float probability = abilityPotential.Probability;

                            // Get initial parameters
                            int? naturalControlValue = initialNaturalControlValue;
                            float? tempCumulativeScore = null;

                            // Each outcome's what-if state starts again from the live game: speed
                            // and fielding of the active players, and the pitch type after engine
                            // changes.
                            int abilityBatterSpeed = GameController.Game.ActiveBatter.Speed;
                            int abilityPitcherFielding = GameController.Game.ActivePitcher.Fielding;
                            PitchType? pitchTypeCopy = PitchDie.CurrentValue;
                            if (pitchTypeCopy.HasValue)
                            {
                                pitchTypeCopy = GameController.AskIfPitchTypeIsChanged(pitchTypeCopy.Value);
                            }

                            int? controlValue = ControlDie.CurrentValue;
                            int? swingValue = SwingDie.CurrentValue;
                            int? naturalSwingValue = SwingDie.NaturalValue;

                            // Used when evaluating crush possibilities
                            bool traitIgnored = false;

                            #region Adjust batter speed

                            if (abilityPotential.AdjustSpeed is not null)
                            {
                                abilityBatterSpeed += abilityPotential.AdjustSpeed.Value;
                            }

                            #endregion // Adjust batter speed

                            // Must go above GenerateBattingScore because it may skip that score if it has been ignored
                            #region Ignore specialAbility

                            if (abilityPotential.IgnoreTrait)
                            {
                                // Based on the GameController.DeterminePitchResult() method
                                traitIgnored = true;
                            }

                            #endregion // Ignore specialAbility

                            #region Swing die result batting score

                            // A fixed swing result is scored as a full batting outcome, using the
                            // current pitch and the outcome's swing.
                            if (abilityPotential.SwingDieResult is not null)
                            {
                                int abilitySwingValue = abilityPotential.SwingDieResult.SwingValue;
                                int abilityNaturalSwingValue = abilityPotential.SwingDieResult.NaturalSwingValue;

                                if (pitchTypeCopy is not null && controlValue is not null && initialNaturalControlValue is not null)
                                {
                                    // When the outcome ignores a trait, traits on the
                                    // possibility's own card may not change the result. All other
                                    // abilities stay eligible.
                                    var generateBattingScore = GenerateBattingScore(pitchTypeCopy.Value, controlValue.Value, initialNaturalControlValue.Value, abilitySwingValue, abilityNaturalSwingValue, abilityBatterSpeed, abilityPitcherFielding, ac => traitIgnored ? ac.IsTrait == false || ac.CardController != possibility.CardController : true);

                                    AdjustTemporaryScore(ref tempCumulativeScore, generateBattingScore.Score);
                                }
                            }

                            #endregion // Swing die result batting score

                            #region Pitch dice pair throwing score

                            // A new pitch type and control are scored as a whole throw. The
                            // natural control becomes the new control only when the outcome marks
                            // it as natural.
                            if (abilityPotential.PitchDicePair is not null)
                            {
                                PitchType pitchTypeOutcome = abilityPotential.PitchDicePair.PitchType;
                                int controlValueOutcome = abilityPotential.PitchDicePair.Control;
                                if (abilityPotential.PitchDicePair.NaturalControl == true)
                                {
                                    naturalControlValue = controlValueOutcome;
                                }

                                if (naturalControlValue.HasValue)
                                {
                                    var generateThrowingScore = GenerateThrowingScore(pitchTypeOutcome, controlValueOutcome, naturalControlValue.Value);
                                    AdjustTemporaryScore(ref tempCumulativeScore, generateThrowingScore.Score);
                                }
                                else
                                {
                                    // Without a known natural control the throw cannot be scored,
                                    // so this effect adds nothing.
                                    Log.Warning("GetPitchDicePairPossibilities() could not determine if the control value was natural or not.");
                                }
                            }

                            #endregion // Pitch dice pair throwing score

                            #region AbilityGainResult score

                            if (abilityPotential.AbilityGainResult is not null)
                            {
                                // A gained ability is worth its own best score times the number
                                // gained.
                                AdjustTemporaryScore(ref tempCumulativeScore, GenerateGainAbilitiesScore(abilityPotential.AbilityGainResult, pitchTypeCopy, controlValue, initialNaturalControlValue, swingValue));
                            }

                            #endregion // AbilityGainResult score

                            #region Batter pitch result score

                            if (abilityPotential.PitchResult.HasValue)
                            {
                                // A direct pitch result is scored for this AI's current role, with
                                // the simulated speed and fielding.
                                AdjustTemporaryScore(ref tempCumulativeScore, GeneratePitchResultScore(Team.TeamRole, abilityPotential.PitchResult.Value, abilityBatterSpeed, abilityPitcherFielding));
                            }

                            #endregion // Batter pitch result score

                            #region Run rolls score

                            if (abilityPotential.RunRolls.HasValue)
                            {
                                // Each run roll is valued as one contact run at the simulated
                                // speed and fielding.
                                AdjustTemporaryScore(ref tempCumulativeScore, ContactValue(Team.TeamRole, abilityBatterSpeed, abilityPitcherFielding, numberOfRuns: 1, 0) * abilityPotential.RunRolls.Value);
                            }

                            #endregion // Run rolls score

                            #region TreatPitchTypeAsPitchType score

                            // Applies only when the current pitch type has an entry in the mapping
                            // and both control and swing are rolled. The batting score is then
                            // recomputed with the mapped pitch type.
                            if (abilityPotential.TreatPitchTypeAsPitchType is not null && pitchTypeCopy.HasValue && abilityPotential.TreatPitchTypeAsPitchType.ContainsKey(pitchTypeCopy.Value) && controlValue.HasValue && swingValue.HasValue)
                            {
                                PitchType pitchTypeOutcome = abilityPotential.TreatPitchTypeAsPitchType[pitchTypeCopy.Value];
                                AdjustTemporaryScore(ref tempCumulativeScore, GenerateBattingScore(pitchTypeOutcome, controlValue.Value, initialNaturalControlValue.Value, swingValue.Value, naturalSwingValue.Value, abilityBatterSpeed, abilityPitcherFielding).Score + TieBreaker);
                            }

                            #endregion // TreatPitchTypeAsPitchType score

                            #region Reroll crush

                            if (abilityPotential.RerollCrush)
                            {
                                // A crush reroll is worth the expected crush value.
                                AdjustTemporaryScore(ref tempCumulativeScore, CrushValue(Team.TeamRole, abilityBatterSpeed, abilityPitcherFielding));
                            }

                            #endregion // Reroll crush

                            #region Automatic runs

                            if (abilityPotential.AutomaticRuns is not null)
                            {
                                // Each automatic run counts as one one-base advance at the current
                                // runner count.
                                AdjustTemporaryScore(ref tempCumulativeScore, abilityPotential.AutomaticRuns.Value * AdvanceOneBaseValue(Team.TeamRole));
                            }

                            #endregion // Automatic runs
                            
                            #region Unopposed run rolls

                            if (abilityPotential.UnopposedRunRolls is not null)
                            {
                                // Each unopposed run roll is valued at the simulated speed.
                                AdjustTemporaryScore(ref tempCumulativeScore, abilityPotential.UnopposedRunRolls.Value * UnopposedRunRollValue(Team.TeamRole, abilityBatterSpeed, abilityPitcherFielding));
                            }

                            #endregion // Unopposed run rolls

                            #region Force reroll swing die

                            // The throw is scored again with the listed swing values removed from
                            // the sample.
                            if (abilityPotential.ForceRerollSwingDieIfValues is not null && initialPitchType.HasValue && initialControlValue.HasValue && initialNaturalControlValue.HasValue)
                            {
                                var forceRerolls = abilityPotential.ForceRerollSwingDieIfValues;

                                var generateThrowingScore = GenerateThrowingScore(initialPitchType.Value, initialControlValue.Value, initialNaturalControlValue.Value, forceRerolls);
                                AdjustTemporaryScore(ref tempCumulativeScore, generateThrowingScore.Score);
                            }

                            #endregion // Force reroll swing die

                            #region Gain relief

                            if (abilityPotential.GainRelief is not null)
                            {
                                // Relief is scored for this AI's role from the current pitcher's
                                // fatigue.
                                AdjustTemporaryScore(ref tempCumulativeScore, ReliefValue(Team.TeamRole));
                            }

                            #endregion // Gain relief

                            #region Gain fatigue

                            if (abilityPotential.GainFatigue is not null)
                            {
                                // Fatigue is scored the same way, so a pitcher gaining it near a
                                // total of 5 is penalised most.
                                AdjustTemporaryScore(ref tempCumulativeScore, FatigueValue(Team.TeamRole));
                            }

                            #endregion // Gain fatigue

                            // An outcome with no scored effect adds nothing to the sum.
                            if (  tempCumulativeScore.HasValue)
                            {
                                // Example: outcomes worth 100 at probability 0.5 and -20 at 0.5
                                // give a sum of 40.
                                sumAbilityValue += tempCumulativeScore.Value * probability;

                                // Don't usually want outcome scores equal on outs/advances, but traits are more likely to be wrong (example: DW)
                                // Choose traits if they're equal to following the rolls to favor usage sooner rather than later
                                if (possibility.IsTrait)
                                {
                                    // The bonus is added once per scored outcome, so a trait with
                                    // several scored outcomes gains a few thousandths.
                                    sumAbilityValue += TieBreaker;
                                }
                            }

                        }

                        if (mostValuableOutcome == null || sumAbilityValue > mostValuableOutcome)
                        {
                            mostValuableOutcome = sumAbilityValue;
                        }
                    }
                }

                if (mostValuableOutcome != null)
                {
                    AbilityScore temporaryScore = new AbilityScore(possibility, mostValuableOutcome.Value);
                    abilityScores.Add(temporaryScore);
                }
            }

            return abilityScores;
        }

        /// <summary>
        /// Adds optional scores. A null adjustment changes nothing, and a null total takes the
        /// adjustment. For example, null + 5 gives 5, and then 5 + null stays 5.
        /// </summary>
        private void AdjustTemporaryScore(ref float? score, float? adjustment)
        {
            if (adjustment.HasValue)
            {
                if (score.HasValue)
                {
                    score += adjustment;
                }
                else
                {
                    score = adjustment;
                }
            }
        }

        /// <summary>
        /// Looks up the gained ability on the given card and scores it at the current dice.
        /// </summary>
        private float GenerateGainAbilitiesScore(AbilityGainResult abilityGain, PitchType? pitchType, int? controlValue, int? naturalControlValue, int? swingValue)
        {
            var ability = FindAbilityController(abilityGain.PlayerCardController, abilityGain.AbilityType);
            var score = GenerateAbilityScore(pitchType, controlValue, naturalControlValue, swingValue, ability).Score;

            return score * abilityGain.AmountOfAbilitiesGained;
        }

        /// <summary>
        /// Each ActivationScore keeps its AbilityScore, so TryToUseActivationWithBestScore can map
        /// the chosen possibility back to a live ability.
        /// </summary>
        private IEnumerable<ActivationScore> GenerateActivationScores(PitchType? pitchType, int? controlValue, int? naturalValue, int? swingValue, AbilityActivation activation)
        {
            List<ActivationScore> activationScores = new();
            var scores = GenerateAbilityScores(pitchType, controlValue, naturalValue, swingValue, activation.AbilityController);
            foreach (var score in scores)
            {
                var activationScore = new ActivationScore(activation, score.Score, score);
                activationScores.Add(activationScore);
            }
            return activationScores;
        }

        private bool TryToUseActivationWithBestScore()
        {
            ActivationScore bestActivationScore = FindBestPossibleActivationScore();

            if (bestActivationScore != null)
            {
                Activation activation = bestActivationScore.Activation;

                #region If activation is an AbilityActivation, use the chosen AbilityController

                // A scored possibility may be a clone of the real ability. Its clone index finds
                // the live activation whose InstanceIndex matches, and the clone's chosen info is
                // copied onto it before use.
                if (activation is AbilityActivation abilityActivation && bestActivationScore.AbilityScore != null)
                {
                    AbilityController temporaryAbility = bestActivationScore.AbilityScore.AbilityController;
                    if (temporaryAbility.CloneIndex.HasValue)
                    {
                        AbilityActivation actualAbilityActivation = FindAbilityActivation(ac => ac.InstanceIndex == temporaryAbility.CloneIndex.Value);
                        if (actualAbilityActivation is not null)
                        {
                            actualAbilityActivation.AbilityController.CopyGivenInfo(temporaryAbility);
                            activation = actualAbilityActivation;
                        }
                        else
                        {
                            // With no matching live activation nothing is used, and the method
                            // returns false.
                            activation = null;
                        }
                    }
                }

                #endregion

                if (activation is not null)
                {
                    UseActivation(activation);
                    return true;
                }
            }

            return false;
        }

        protected bool TryToChoosePitchToken()
        {
            PitchTokensActivation activation = FindPitchTokenActivation();

            if (activation is not null)
            {
                // Refills the bag once it is empty, which starts a new cycle.
                if (_pitchTokenPairs.Count() == 0)
                {
                    ResetPitchTokenPairSet();
                }

                // A random index picks a pair, which is then removed from the bag.
                int index = Random.Next(_pitchTokenPairs.Count());
                PitchTokensPair pitchTokensPair = _pitchTokenPairs.ElementAt(index);
                _pitchTokenPairs.Remove(pitchTokensPair);
                Location location = pitchTokensPair.Location;
                Direction direction = pitchTokensPair.Direction;

                // If the pitcher is fatigued in the drawn location, the opposite location is used
                // instead; direction works the same way. Either way, the drawn pair has already
                // left the bag.
                if (GameController.IsPitcherFatigued(pitchTokensPair.Location))
                {
                    location = (location == Location.High ? Location.Low : Location.High);
                }

                if (GameController.IsPitcherFatigued(pitchTokensPair.Direction))
                {
                    direction = (direction == Direction.Inside ? Direction.Away : Direction.Inside);
                }

                activation.GiveInfo(location, direction);
                UseActivation(activation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Expected pitcher-view value of rolling the pitch dice, as seen before the roll. Each
        /// pitch type and control value is scored, improved greedily by the pitcher's dice-modifier
        /// abilities, then weighted and summed.
        /// </summary>
        public float GeneratePitcherRollDiceScore()
        {
            List<ThrowingScore> throwingScores = new();

            // 36 possibilities, represented in only 6
            // The batter's decision is hampered by the fact that it doesn't know what pitch type or value will be rolled. So it must make assumptions.
            // This creates a statistical average for the score of each roll.
            foreach (PitchType pitchType in Enum.GetValues(typeof(PitchType)))
            {
                for (int value = 1; value <= 6; value++)
                {
                    // The natural value equals the control, because an unmodified roll is assumed.
                    ThrowingScore temporaryScore = GenerateThrowingScore(pitchType, value, value);

                    throwingScores.Add(temporaryScore);

                    // 2 out of 36 chance
                    temporaryScore.Probability = 2 / 36f;

                    PitchType usablePitchType = pitchType;
                    int usablePitchValue = value;
                    int usableNaturalValue = value;
                    // Choose-any slots are taken out of both colour counts and kept as a shared
                    // pool. For example, 2 red, 1 white and 1 choose-any give 1 red, 0 white and 1
                    // shared.
                    int numberOfChooseAny = ActivePitcherCardController.PlayerCard.ChooseAnyCount;
                    int numberOfRedAvailable = ActivePitcherCardController.PlayerCard.RedAbilityCount - numberOfChooseAny;
                    int numberOfWhiteAvailable = ActivePitcherCardController.PlayerCard.WhiteAbilityCount - numberOfChooseAny;
                    // Each pass takes the best remaining red or white ability, if it is a dice
                    // modifier that beats the current score by more than TieBreaker. Otherwise all
                    // budgets are set to zero, which ends the loop. Each adoption spends one slot,
                    // so the loop always ends.
                    while (numberOfRedAvailable + numberOfWhiteAvailable + numberOfChooseAny > 0)
                    {
                        #region Before the batter chooses an type/value and knows what's rolled, it must check for pitcher specialAbility

                        // It treats the pitcher abilities as "unchosen", that is, it pretends to pick every combination of type and value,
                        // and then sees what it would be
                        // The results yield the toughest possibility it can face
                        var maxAbilityScore = FindBestPossibleAbilityScore(usablePitchType, usablePitchValue, usableNaturalValue, null, ac => ((numberOfRedAvailable + numberOfChooseAny) > 0 && ac.AbilityType == AbilityType.Red) || ((numberOfWhiteAvailable + numberOfChooseAny) > 0 && ac.AbilityType == AbilityType.White));

                        if (maxAbilityScore is not null && maxAbilityScore.AbilityController is DiceModifierAbilityController && maxAbilityScore.Score > temporaryScore.Score + TieBreaker)
                        {
                            temporaryScore.Score = maxAbilityScore.Score;
                            // Pitch type and control are updated only when the ability reports
                            // both, so later passes build on the modified pitch.
                            var possibleUsablePitchType = maxAbilityScore.ModifiedPitchType;
                            if (possibleUsablePitchType.HasValue)
                            {
                                var possibleUsablePitchValue = maxAbilityScore.ModifiedControlValue;
                                if (possibleUsablePitchValue.HasValue)
                                {
                                    usablePitchType = possibleUsablePitchType.Value;
                                    usablePitchValue = possibleUsablePitchValue.Value;
                                }
                            }
                            // The matching colour is spent first, then the shared pool. The filter
                            // above makes sure one of them is positive.
                            if (maxAbilityScore.AbilityController.AbilityType == AbilityType.Red)
                            {
                                if (numberOfRedAvailable > 0)
                                {
                                    numberOfRedAvailable--;
                                }
                                else
                                {
                                    numberOfChooseAny--;
                                }
                            }
                            else if (maxAbilityScore.AbilityController.AbilityType == AbilityType.White)
                            {
                                if (numberOfWhiteAvailable > 0)
                                {
                                    numberOfWhiteAvailable--;
                                }
                                else
                                {
                                    numberOfChooseAny--;
                                }
                            }
                        }
                        else
                        {
                            numberOfRedAvailable = 0;
                            numberOfWhiteAvailable = 0;
                            numberOfChooseAny = 0;
                        }

                        #endregion Before the batter chooses an type/value and knows what's rolled, it must check for pitcher specialAbility
                    }

                }
            }

            float score = 0;

            // Adding up score times probability over all cases gives the expected value. With
            // three pitch types, the eighteen cases at 2/36 each sum to 1.
            foreach (var throwingScore in throwingScores)
            {
                score += throwingScore.Score * throwingScore.Probability;
            }

            return score;
        }

        /// <summary>
        /// Batting counterpart of GeneratePitcherRollDiceScore. The known pitch is fixed, and each
        /// swing face from 1 to 6 is scored, improved greedily by the batter's dice-modifier
        /// abilities and averaged at 1/6 each. If the pitch die or control is unset, the list stays
        /// empty and the result is 0.
        /// </summary>
        public float GenerateBatterRollDiceScore()
        {
            List<BattingScore> battingScores = new();

            PitchType? pitchType = PitchDie.CurrentValue;
            int? controlValue = ControlDie.CurrentValue;

            if (pitchType != null && controlValue != null)
            {
                // 6 possibilities, hard to know what outcome the pitcher will have without further information
                for (int value = 1; value <= 6; value++)
                {
                    // Natural swing and natural control equal their values, because unmodified
                    // rolls are assumed.
                    BattingScore temporaryScore = GenerateBattingScore(pitchType.Value, controlValue.Value, controlValue.Value, value, value, null, null);

                    battingScores.Add(temporaryScore);

                    // 6 out of 36 chance
                    temporaryScore.Probability = 1 / 6f;

                    int numberOfChooseAny = ActiveBatterCardController.PlayerCard.ChooseAnyCount;
                    int numberOfRedAvailable = ActiveBatterCardController.PlayerCard.RedAbilityCount - numberOfChooseAny;
                    int numberOfWhiteAvailable = ActiveBatterCardController.PlayerCard.WhiteAbilityCount - numberOfChooseAny;

                    // Swing value carried from one pass to the next. It changes when an adopted
                    // ability reports a modified swing.
                    int currentValue = temporaryScore.SwingValue;

                    while (numberOfRedAvailable + numberOfWhiteAvailable + numberOfChooseAny > 0)
                    {
                        #region Before the pitcher chooses any abilities, it must check for batter abilities (eg. choose any)
                        // These abilities don't know what the pitcher will do until it does so

                        var maxAbilityScore = FindBestPossibleAbilityScore(pitchType.Value, controlValue.Value, controlValue.Value, currentValue, ac => ((numberOfRedAvailable + numberOfChooseAny) > 0 && ac.AbilityType == AbilityType.Red) || ((numberOfWhiteAvailable + numberOfChooseAny) > 0 && ac.AbilityType == AbilityType.White));

                        if (maxAbilityScore is not null && maxAbilityScore.AbilityController is DiceModifierAbilityController && maxAbilityScore.Score > temporaryScore.Score + TieBreaker)
                        {
                            temporaryScore.Score = maxAbilityScore.Score;
                            var possibleModifiedSwingValue = maxAbilityScore.ModifiedSwingValue;

                            if (possibleModifiedSwingValue.HasValue)
                            {
                                currentValue = possibleModifiedSwingValue.Value;
                            }

                            if (maxAbilityScore.AbilityController.AbilityType == AbilityType.Red)
                            {
                                if (numberOfRedAvailable > 0)
                                {
                                    numberOfRedAvailable--;
                                }
                                else
                                {
                                    numberOfChooseAny--;
                                }
                            }
                            else if (maxAbilityScore.AbilityController.AbilityType == AbilityType.White)
                            {
                                if (numberOfWhiteAvailable > 0)
                                {
                                    numberOfWhiteAvailable--;
                                }
                                else
                                {
                                    numberOfChooseAny--;
                                }
                            }
                        }
                        else
                        {
                            numberOfRedAvailable = 0;
                            numberOfWhiteAvailable = 0;
                            numberOfChooseAny = 0;
                        }
                        #endregion Before the pitcher chooses any abilities, it must check for batter abilities (eg. choose any)
                    }
                }
            }

            float score = 0;

            foreach (var battingScore in battingScores)
            {
                score += battingScore.Score * battingScore.Probability;

            }

            return score;
        }

        /// <summary>
        /// For each swing face, finds the best result the batter can reach with the given aim, then
        /// turns the result counts into probabilities.
        /// </summary>
        private PitchResultProbabilities GeneratePitchResultProbabilities(PitchType pitchType, int controlValue, int naturalControlValue, bool batterAimsForEqual, bool batterAimsForHigher, bool batterAimsForLower, IEnumerable<int> forcedSwingRerolls = null)
        {
            PitchResultProbabilities probabilities = new PitchResultProbabilities();
            Dictionary<int, BattingScore> scoresForOutcomes = new();

            // Get the percentages here and return it
            for (int swingValue = 1; swingValue <= 6; swingValue++)
            {
                // Force-rerolled faces are left out entirely, so the probabilities are spread over
                // the remaining faces.
                if (forcedSwingRerolls?.Contains(swingValue) != true)
                {
                    // The baseline uses only non-batter abilities; the batter's options are tried
                    // below.
                    BattingScore battingScore = GenerateBattingScore(pitchType, controlValue, naturalControlValue, swingValue, swingValue, null, null, ac => ac.CardController.IsBatter == false);

                    bool mayAlwaysRerollDie = true;
                    // If pitcher swapped the roll, the rolls look different so the score will also be different
                    battingScore.PitchResult = GameController.AskIfPitchResultIsChanged(battingScore.PitchResult.Value, pitchType, controlValue, naturalControlValue, swingValue, swingValue, ac => ac.CardController.IsBatter == false);

                    // Check for BetterOfTwoRolls both times and pick the best one
                    List<AbilityOutcome> swingDieOutcomes = FindUsableSpecialAbilityAndTraitOutcomes(TeamRole.Batting, pitchType, controlValue, swingValue)
                        .ToList();

                    foreach (AbilityOutcome outcome in swingDieOutcomes)
                    {
                        BattingScore tempScore = null;
                        // Only certain outcomes (probability 1) with a swing result are used. The
                        // value is clamped to the die range, then widened by the largest positive
                        // and negative adjustments the batter can still make, unless the outcome
                        // blocks changes to the swing die.
                        if (outcome.SwingDieResult is not null && outcome.Probability == 1f) 
                        {
                            bool isSpecial = outcome.AbilityController.IsSpecial;
                            int currentSwingDieValue = outcome.SwingDieResult.SwingValue;
                            currentSwingDieValue = Math.Max(Handelabra.Bot9.Engine.Constants.MinimumNumericalDieValue, currentSwingDieValue);
                            currentSwingDieValue = Math.Min(Handelabra.Bot9.Engine.Constants.MaximumNumericalDieValue, currentSwingDieValue);

                            int maxOutcome = currentSwingDieValue;
                            int minOutcome = currentSwingDieValue;

                            if (outcome.PreventsDiceValueModification is null || outcome.PreventsDiceValueModification.Contains(SwingDie) == false)
                            {
                                int maximumPositiveAdjustment = GameController.GetMaximumNumericalDieAdjustmentPossibleForPlayer(ActiveBatterCardController, PositiveNegative.Positive, isSpecial);
                                int maximumNegativeAdjustment = GameController.GetMaximumNumericalDieAdjustmentPossibleForPlayer(ActiveBatterCardController, PositiveNegative.Negative, isSpecial);
                                maxOutcome = Math.Min(Handelabra.Bot9.Engine.Constants.MaximumNumericalDieValue, currentSwingDieValue + maximumPositiveAdjustment);
                                minOutcome = Math.Max(Handelabra.Bot9.Engine.Constants.MinimumNumericalDieValue, currentSwingDieValue + maximumNegativeAdjustment);
                            }

                            // A mandatory trait must be taken as rolled, so its value is used
                            // without adjustment.
                            if (outcome.AbilityController.IsMandatoryTrait)
                            {
                                tempScore = GenerateBattingScore(pitchType, controlValue, naturalControlValue, currentSwingDieValue, swingValue, null, null);
                            }
                            else
                            {
                                // The aim picks a value in the reachable range. Aiming lower takes
                                // the minimum if it is below control or at 1. Aiming higher takes
                                // the maximum if it is above control or at 6. Aiming equal takes
                                // the control value when it lies in range. Example: with control
                                // 4, a reach of 2 to 5 and aim higher, the value is 5.
                                if (batterAimsForLower && (minOutcome < controlValue || minOutcome == 1))
                                {
                                    tempScore = GenerateBattingScore(pitchType, controlValue, naturalControlValue, minOutcome, swingValue, null, null);
                                }
                                else if (batterAimsForHigher && (maxOutcome > controlValue || maxOutcome == 6))
                                {
                                    tempScore = GenerateBattingScore(pitchType, controlValue, naturalControlValue, maxOutcome, swingValue, null, null);
                                }
                                else if (batterAimsForEqual)
                                {
                                    if (maxOutcome >= controlValue && minOutcome <= controlValue)
                                    {
                                        tempScore = GenerateBattingScore(pitchType, controlValue, naturalControlValue, controlValue, swingValue, null, null);
                                    }
                                }
                            }

                            if (tempScore is not null)
                            {
                                // check if IsMandatory() is true for a CO Dice Pair outcome
                                if (tempScore.Score > battingScore.Score || IsMandatoryOutcome(swingDieOutcomes, outcome))
                                {
                                    // A better score, or a mandatory trait outcome, replaces the
                                    // current best.
                                    battingScore = tempScore;
                                }
                            }
                        }

                        if (outcome.PitchResult.HasValue)
                        {
                            float? possibleScore = GeneratePitchResultScore(TeamRole.Batting, outcome.PitchResult.Value);
                            if (possibleScore.HasValue)
                            {
                                // A direct pitch result from an ability wins in the same way: if
                                // it scores higher or is mandatory.
                                if (possibleScore.Value > battingScore.Score || IsMandatoryOutcome(swingDieOutcomes, outcome))
                                {
                                    battingScore.PitchResult = outcome.PitchResult.Value;
                                    battingScore.Score = possibleScore.Value;
                                }
                            }
                        }

                        // A batter who may always reroll would reroll any face that misses the
                        // aim, so those faces are dropped from the sample. Because && binds before
                        // ||, the test is three aim checks joined by OR. Example: a strike with
                        // control 4 and aim higher keeps only faces 5 and 6, and each then counts
                        // 1/2.
                        if (outcome.MayAlwaysRerollDie)
                        {
                            if (!(batterAimsForEqual && swingValue == controlValue || batterAimsForHigher && swingValue > controlValue || batterAimsForLower && swingValue < controlValue))
                            {
                                mayAlwaysRerollDie = false;
                            }
                        }
                    }

                    // Every plain adjustment the batter can make is also tried on the raw face,
                    // clamped to the die range, and the best score is kept.
                    foreach (int adjustment in GameController.GetAllAdjustmentPossibilities(ActiveBatterCardController))
                    {
                        int adjustedValue = swingValue + adjustment;
                        adjustedValue = Math.Max(Handelabra.Bot9.Engine.Constants.MinimumNumericalDieValue, adjustedValue);
                        adjustedValue = Math.Min(Handelabra.Bot9.Engine.Constants.MaximumNumericalDieValue, adjustedValue);

                        BattingScore tempScore = GenerateBattingScore(pitchType, controlValue, naturalControlValue, adjustedValue, swingValue, null, null);
                        if (tempScore.Score > battingScore.Score)
                        {
                            battingScore = tempScore;
                        }
                    }

                    if (mayAlwaysRerollDie)
                    {
                        scoresForOutcomes.Add(swingValue, battingScore);
                    }
                }
            }

            // Each kept face adds 1/n to the bucket of its result, and a hit by pitch counts as an
            // advance. Example: of four kept faces, two contact, one strike and one ball give 1/2,
            // 1/4 and 1/4.
            int numberOfOutcomes = scoresForOutcomes.Count();
            foreach (int swingValue in scoresForOutcomes.Keys)
            {
                PitchResult? pitchResult = scoresForOutcomes[swingValue].PitchResult;
                if (pitchResult.HasValue)
                {
                    if (pitchResult.Value == PitchResult.Contact)
                    {
                        probabilities.ContactProbability += 1f / numberOfOutcomes;
                    }
                    else if (pitchResult.Value == PitchResult.Ball)
                    {
                        probabilities.BallProbability += 1f / numberOfOutcomes;
                    }
                    else if (pitchResult.Value == PitchResult.Crush)
                    {
                        probabilities.CrushProbability += 1f / numberOfOutcomes;
                    }
                    else if (pitchResult.Value == PitchResult.Foul)
                    {
                        probabilities.FoulProbability += 1f / numberOfOutcomes;
                    }
                    else if (pitchResult.Value == PitchResult.HitByPitch)
                    {
                        probabilities.AdvanceProbability += 1f / numberOfOutcomes;
                    }
                    else if (pitchResult.Value == PitchResult.Strike)
                    {
                        probabilities.StrikeProbability += 1f / numberOfOutcomes;
                    }
                }
            }

            float totalProbability = probabilities.TotalProbability;
            // A total of 0 means no face was kept or none had a result. Any other total that is
            // not 1 is only logged.
            if (totalProbability != 1 && totalProbability != 0)
            {
                Log.Warning($"GeneratePitchResultProbabilities() probabilities do not add up to 0 or 1: contactProb: {probabilities.ContactProbability} strikeProb {probabilities.StrikeProbability} ballProb: {probabilities.BallProbability} crushProb: {probabilities.CrushProbability} foulProb {probabilities.FoulProbability} advanceProb {probabilities.AdvanceProbability}");
            }

            return probabilities;
        }

        /// <summary>
        /// A mandatory trait outcome is forced unless some outcome in the same set ignores a trait.
        /// </summary>
        private bool IsMandatoryOutcome(IEnumerable<AbilityOutcome> outcomes, AbilityOutcome outcome)
        {
            return outcomes.Any(ao => ao.IgnoreTrait) == false && outcome.AbilityController.IsMandatoryTrait;
        }

        /// <summary>
        /// Tuning setter shared by ReliefValue and FatigueValue. It changes how relief is weighed
        /// against fatigue from the next score onward.
        /// </summary>
        public void SetReliefBaseValue(float baseValue)
        {
            _reliefBaseValue = baseValue;
        }

        public void SetReliefValueMultiplier(float multiplier)
        {
            _reliefValueMultiplier = multiplier;
        }

        #endregion // Private Methods
    }
}

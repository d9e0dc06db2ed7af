/*
 * Offers the pitching team a relief choice. It can bring in one of the listed relief pitchers, or
 * spend a relief budget lowering the active pitcher's location and direction fatigue. The choice
 * arrives through one of the two GiveInfo overloads. DoActivation first deactivates this
 * activation, then either benches the current pitcher for the chosen replacement or applies the
 * relief split.
 */
using System;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PitcherReliefActivation : Activation
    {
        public int DirectionRelief { get; private set; }
        public int LocationRelief { get; private set; }
        public int AmountOfReliefToUse { get; private set; }
        public PitcherCardController ReliefPitcherToUse { get; private set; }
        public IEnumerable<PitcherCardController> ReliefPitchers { get; private set; }

        /// <summary>
        /// How far location fatigue can drop before it reaches the card's minimum, never less than
        /// 0. Example: fatigue 5 with a minimum of 2 gives 3.
        /// </summary>
        public int MaximumLocationRelief
        {
            get { return Math.Max(0, GameController.ActivePitcherCardController.PitcherCard.LocationFatigue - GameController.ActivePitcherCardController.PitcherCard.MinimumLocationFatigue); }
        }

        /// <summary>
        /// The same limit, for direction fatigue.
        /// </summary>
        public int MaximumDirectionRelief
        {
            get {return Math.Max(0, GameController.ActivePitcherCardController.PitcherCard.DirectionFatigue - GameController.ActivePitcherCardController.PitcherCard.MinimumDirectionFatigue); }
        }

        public PitcherReliefActivation(GameController gameController, int amountOfReliefToUse, IEnumerable<PitcherCardController> reliefPitchers, AbilityController abilitySource)
            : base(gameController, gameController.Game.PitchingTeam, false, abilitySource)
        {
            AmountOfReliefToUse = amountOfReliefToUse;
            ReliefPitchers = reliefPitchers;
        }

        /// <summary>
        /// A split larger than the budget sets both parts to 0, and each negative part is then set
        /// to 0 on its own. Example: a budget of 3 turns (2, 2) into (0, 0), while (3, -1) becomes
        /// (3, 0).
        /// </summary>
        public void GiveInfo(int locationRelief, int directionRelief)
        {
            if (locationRelief + directionRelief > AmountOfReliefToUse)
            {
                Log.Error("PitchTokensActivation: GiveInfo() only allowed " + AmountOfReliefToUse + " relief, but it tried to use " + locationRelief + " location " + directionRelief + " direction.");
                locationRelief = 0;
                directionRelief = 0;
            }
            if (locationRelief < 0)
            {
                Log.Error("PitchTokensActivation: GiveInfo() location value was less than 0: " + locationRelief);
                locationRelief = 0;
            }

            if (directionRelief < 0)
            {
                Log.Error("PitchTokensActivation: GiveInfo() direction value was less than 0: " + directionRelief);
                directionRelief = 0;
            }
            LocationRelief = locationRelief;
            DirectionRelief = directionRelief;
        }

        public void GiveInfo(PitcherCardController reliefPitcherToUse)
        {
            ReliefPitcherToUse = reliefPitcherToUse;
        }

        public override void DoActivation()
        {
            GameController.Deactivate(this);
            // A chosen relief pitcher takes priority over any relief split given earlier.
            if (ReliefPitcherToUse != null)
                GameController.ChangePitcher(ReliefPitcherToUse, ChangePitcherReason.PitcherBenched, AbilitySource);
            else
                GameController.ApplyRelief(LocationRelief, DirectionRelief, AbilitySource);
        }

        public override string ToFriendlyString()
        {
            return "Pitcher Relief, " + AmountOfReliefToUse + " relief to use, " + LocationRelief + " towards location and " + DirectionRelief + " towards direction.";
        }
    }
}

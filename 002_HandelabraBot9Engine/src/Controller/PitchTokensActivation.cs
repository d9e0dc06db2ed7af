/*
 * Asks one team to choose a pitch token pair, made of a location and a direction. The allowed
 * pairs are rebuilt on each read from the pitcher's fatigue plus any pairs added with
 * AddPitchTokenPairChoice. GiveInfo checks and stores the pick, and DoActivation deactivates
 * itself and passes the pick to GameController.SetPitchTokens. The team comes from the PitchTokens
 * object, which also decides which card controller the choice belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PitchTokensActivation : Activation
    {
        public PitchTokens PitchTokens { get; private set; }

        /// <summary>
        /// Reads and writes straight through to the PitchTokens object; nothing is stored here.
        /// </summary>
        public bool MustSelectBlindly 
        {
            get 
            {
                return PitchTokens.MustChooseBlindly;
            }
            set
            {
                PitchTokens.SetMustChooseBlindly(value);
            }

        }

        /// <summary>
        /// Extra pairs beyond the fatigue grid; they are offered even when their location or
        /// direction is fatigued.
        /// </summary>
        private List<PitchTokensPair> _additionalPitchTokenPairChoices;

        public IEnumerable<PitchTokensPair> PitchTokensPairChoices
        { 
            get 
            {
                // Builds the grid of non-fatigued locations by non-fatigued directions, at most
                // four pairs. If High is fatigued and neither direction is, the grid is Low/Inside
                // and Low/Away, and any added pairs follow.
                List<PitchTokensPair> choices = new List<PitchTokensPair>();

                bool lowIsAvailable = !IsFatigued(Location.Low);
                bool highIsAvailable = !IsFatigued(Location.High);
                bool insideIsAvailable = !IsFatigued(Direction.Inside);
                bool awayIsAvailable = !IsFatigued(Direction.Away);

                if (lowIsAvailable)
                {
                    if (insideIsAvailable)
                        choices.Add(new PitchTokensPair(Location.Low, Direction.Inside));
                    if (awayIsAvailable)
                        choices.Add(new PitchTokensPair(Location.Low, Direction.Away));
                }
                if (highIsAvailable)
                {
                    if (insideIsAvailable)
                        choices.Add(new PitchTokensPair(Location.High, Direction.Inside));
                    if (awayIsAvailable)
                        choices.Add(new PitchTokensPair(Location.High, Direction.Away));
                }

                // An added pair that already appears is skipped, so duplicates in the added list
                // never show twice.
                foreach (PitchTokensPair addition in this._additionalPitchTokenPairChoices)
                    if (choices.Where(ptp => ptp.Location == addition.Location && ptp.Direction == addition.Direction).Count() == 0)
                        choices.Add(addition);

                return choices;
            }
        }

        private bool IsFatigued(Location location)
        {
            return this.GameController.IsPitcherFatigued(location);
        }

        private bool IsFatigued(Direction direction)
        {
            return this.GameController.IsPitcherFatigued(direction);
        }

        public Location? SelectedLocation { get; private set; }
        public Direction? SelectedDirection { get; private set; }

        /// <summary>
        /// The batting team maps to the active batter and the pitching team to the active pitcher;
        /// any other role gives null.
        /// </summary>
        public PlayerCardController PlayerCardController
        {
            get
            {
                if (PitchTokens.Team.TeamRole == TeamRole.Batting)
                    return this.GameController.ActiveBatterCardController;
                if (PitchTokens.Team.TeamRole == TeamRole.Pitching)
                    return this.GameController.ActivePitcherCardController;
                else
                    return null;
            }
        }

        public PitchTokensActivation(GameController gameController, PitchTokens pitchTokens, AbilityController abilitySource)
            : base(gameController, pitchTokens.Team, true, abilitySource)
        {
            this.PitchTokens = pitchTokens;
            this._additionalPitchTokenPairChoices = new List<PitchTokensPair>();
        }

        public void GiveInfo(Location location, Direction direction)
        {
            // Location and direction are checked separately against the parts of the offered
            // pairs, not as a pair: with Low/Inside and High/Away offered, Low/Away passes. A
            // rejected part is logged and replaced with the first offered value, or with the
            // enum's default if nothing is offered.
            IEnumerable<Location> allowedLocations = PitchTokensPairChoices.Select(ptp => ptp.Location);
            IEnumerable<Direction> allowedDirections = PitchTokensPairChoices.Select(ptp => ptp.Direction);

            if (!allowedLocations.Contains(location))
            {
                Log.Error("PitchTokensActivation: Tried to provide location " + location
                    + ", which is not allowed to be selected right now!");
                location = allowedLocations.FirstOrDefault();
            }
            if (!allowedDirections.Contains(direction))
            {
                Log.Error("PitchTokensActivation: Tried to provide direction " + direction 
                    + ", which is not allowed to be selected right now!");
                direction = allowedDirections.FirstOrDefault();
            }

            SelectedLocation = location;
            SelectedDirection = direction;
        }

        public override void DoActivation()
        {
            // Deactivates before checking the pick, so a missing GiveInfo call logs a warning and
            // ends the choice without setting any tokens.
            this.GameController.Deactivate(this);

            if (!SelectedLocation.HasValue)
            {
                Log.Warning("PitchTokensActivation: The view did not call GiveInfo() with information on which location was selected.");
                return;
            }
            if (!SelectedDirection.HasValue)
            {
                Log.Warning("PitchTokensActivation: The view did not call GiveInfo() with information on which direction was selected.");
                return;
            }

            this.GameController.SetPitchTokens(PitchTokens, SelectedLocation.Value, SelectedDirection.Value);

            return;
        }

        public override string ToFriendlyString()
        {
            return string.Format("Select pitch tokens for " + PitchTokens.Team.TeamRole + " team.");
        }

        /// <summary>
        /// Matches the exact pair, unlike the part-by-part check in GiveInfo.
        /// </summary>
        public bool HasPitchTokenPairChoice(Location location, Direction direction)
        {
            return PitchTokensPairChoices.Where(ptp => ptp.Location == location && ptp.Direction == direction).Count() > 0;
        }

        /// <summary>
        /// Duplicates are allowed here; PitchTokensPairChoices drops them when it reads the list.
        /// </summary>
        public void AddPitchTokenPairChoice(Location location, Direction direction)
        {
            this._additionalPitchTokenPairChoices.Add(new PitchTokensPair(location, direction));
        }
    }
}

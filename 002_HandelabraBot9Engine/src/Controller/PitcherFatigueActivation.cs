/*
 * An activation that applies a set amount of fatigue to the active pitcher, split between location
 * and direction. The view reports its split through GiveInfo, which falls back to its own split if
 * the two parts do not add up to the amount. DoActivation then removes the activation and applies
 * the stored split. GiveInfo must run first, since otherwise both parts are still zero.
 */
using System;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PitcherFatigueActivation : Activation
    {
        public int AmountOfFatigueToApply { get; private set; }

        public int LocationFatigue { get; private set; }
        public int DirectionFatigue { get; private set; }

        public PitcherFatigueActivation(
            GameController gameController,
            int amountOfFatigueToApply,
            Team decidingTeam,
            AbilityController abilitySource)
            : base(gameController, decidingTeam, true, abilitySource)
        {
            AmountOfFatigueToApply = amountOfFatigueToApply;
        }

        public void GiveInfo(int locationFatigue, int directionFatigue)
        {
            if (locationFatigue + directionFatigue != AmountOfFatigueToApply)
            {
                Log.Error("PitcherFatigueActivation: Expected view to apply " +
                          AmountOfFatigueToApply +
                          " fatigue, but it applied " +
                          locationFatigue +
                          " to location and " +
                          directionFatigue +
                          " to direction.");

                // The fallback fills the lower track first. If location fatigue is not above
                // direction fatigue, location takes as much as it can hold and the rest goes to
                // direction up to its cap; otherwise everything goes to direction. For example, if
                // the maximum were 3 with location 2, direction 2 and 2 to apply, location gets
                // min(2, 1) = 1 and direction gets the remaining 1. The caps can leave the total
                // below the amount when both tracks are near full.
                PitcherCard pitcherCard = GameController.ActivePitcherCardController.PitcherCard;
                int remainingFatigueToApply = AmountOfFatigueToApply;
                locationFatigue = 0;
                directionFatigue = 0;

                if (pitcherCard.LocationFatigue <= pitcherCard.DirectionFatigue)
                {
                    locationFatigue = Math.Min(
                        AmountOfFatigueToApply, Constants.MaximumPitcherFatigue - pitcherCard.LocationFatigue);

                    remainingFatigueToApply =
                        AmountOfFatigueToApply - locationFatigue;
                }

                if (remainingFatigueToApply > 0)
                {
                    directionFatigue = Math.Min(
                        remainingFatigueToApply, Constants.MaximumPitcherFatigue - pitcherCard.DirectionFatigue);
                }
            }

            LocationFatigue = locationFatigue;
            DirectionFatigue = directionFatigue;
        }

        public override void DoActivation()
        {
            GameController.Deactivate(this);

            GameController.IncreaseFatigue(LocationFatigue, DirectionFatigue, AbilitySource);
        }

        public override string ToString()
        {
            return
                string.Format(
                    "[PitcherFatigueActivation: AmountOfFatigueToApply={0}, LocationFatigue={1}, DirectionFatigue={2}]",
                    AmountOfFatigueToApply,
                    LocationFatigue,
                    DirectionFatigue);
        }

        public override string ToFriendlyString()
        {
            return "Pitcher Fatigue, " + AmountOfFatigueToApply + " fatigue to apply.";
        }
    }
}

using System;
using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// Lets the pitching team challenge a safe call at a run by rolling the control die and acting
    /// on the result. It runs in the ChallengeCall state, which is inserted before
    /// EvaluateRunRolls.
    /// </summary>
    public class KickSomeDirtAbilityController : CustomStateAbilityController
    {
        #region Constants
        /// <summary>
        /// Stores the rolled value so a reloaded game can finish the dirt kick without rolling
        /// again.
        /// </summary>
        private const string DirtKickedValue = "DirtKickedValue";
        /// <summary>
        /// Set to false after a roll of 4 or 5, which stops any further challenge; it defaults to
        /// true when unset.
        /// </summary>
        public const string CanKickSomeDirtAgain = "CanKickSomeDirtAgain";
        #endregion

        #region Constructor
        public KickSomeDirtAbilityController(GameController gameController,
                                             Ability ability,
                                             int definitionIndex) : base(gameController,
                                                                         ability,
                                                                         definitionIndex,
                                                                         true,
                                                                         StateType.ChallengeCall)
        {
        }
        #endregion

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            // Usable only in ChallengeCall and at most once per pitch.
            return this.IsState(currentStateController, StateType.ChallengeCall) && !this.HasBeenUsedThisPitch(this);
        }

        public override void BeforeAction(GameAction action)
        {
            // The challenge state is inserted only while dirt may still be kicked and the batting
            // team holds the run win.
            if (this.GetPropertyBool(KickSomeDirtAbilityController.CanKickSomeDirtAgain, true))
            {
                // only check for the safe call winning team if this ability has not already been used once.
                if (this.IsRunWinningTeam(TeamRole.Batting))
                {
                    // also, Kick Some Dirt should not activate if Good Jump at 1B has been used by the pitcher team, even if that succeeds
                    // and causes the batter to be called safe by default.
                    var useGoodJump1BEntries = action.GameController.Game.Journal.FindUseAbilityEntriesThisPitch(e => e.Ability.Definition.AbilityClassType == AbilityClassType.GoodJump);
                    // Exactly one Good Jump use this pitch blocks the challenge. With zero or
                    // several uses, the flow continues to the challenge.
                    if (useGoodJump1BEntries.Count() == 1)
                    {
                        // I believe the use of good jump at 1B is part of the rolls for the pitch; 
                        // Kick Some Dirt should activate on any subsequent jumps that cause a tie during the pitch.
                        Log.Debug("Kick Some Dirt not activating against Good Jump at first base!");
                        return;
                    }
                    this.ChangeNextStateIfInWaitingForCustomState(action, StateType.EvaluateRunRolls, StateType.ChallengeCall, false);
                }
            }
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            // start flow for the dirt kicking state.
            // roll the control die (dirt kicked value).
            // dirt kicked value on control die: 1-3 - call stands, pitcher (the base one, not the launch pitcher) is booted from game for rest of pitch, 
            // 4-6 - call stands, pitcher cannot kick dirt again
            // value 6: "VARIANT: Call Overturned" - overturn the safe call.

            // check to see if a value has been stored from the roll dice activation
            int? initialControlValue = this.GetPropertyInt(KickSomeDirtAbilityController.DirtKickedValue);
            // A stored value means the roll already finished before a save, so it is evaluated
            // directly instead of rolling again.
            if (initialControlValue.HasValue)
            {
                // the die roll has been resolved already.  No need to activate the die again, if we are loading a saved game.
                this.EvaluateDirtKick();
            }
            else
            {
                // first, roll the control die.
                this.GameController.ActivateDice(new IDie[] { this.ControlDie }, RollDiceReason.ChallengeCall, this.ActivePitcherCardController, this.DirtKickedResponse, false, this);
            }
        }

        private void DirtKickedResponse(RollDiceActivation activation)
        {
            // If the die has no value, nothing is stored, and the challenge is left unresolved.
            if (this.ControlDie.CurrentValue.HasValue)
            {
                this.SetProperty(KickSomeDirtAbilityController.DirtKickedValue, this.ControlDie.CurrentValue.Value);
                this.EvaluateDirtKick();
            }
        }

        private void EvaluateDirtKick()
        {
            int? dirtKickedValue = this.GetPropertyInt(KickSomeDirtAbilityController.DirtKickedValue);
            if (dirtKickedValue.HasValue)
            {
                // 6 reverses the call; 4 or 5 lets the call stand and stops further dirt kicks; 1
                // to 3 lets the call stand and ejects this ability's card. Other values do nothing
                // beyond clearing the stored value.
                if (dirtKickedValue.Value == 6)
                {
                    this.GameController.ChallengeCall(ChallengeCallResult.CallReversed, this);
                }
                else if (dirtKickedValue.Value >= 4)
                {
                    this.GameController.ChallengeCall(ChallengeCallResult.CallStands, this);
                    this.SetProperty(KickSomeDirtAbilityController.CanKickSomeDirtAgain, false);
                }
                else if (dirtKickedValue.Value >= 1)
                {
                    this.GameController.ChallengeCall(ChallengeCallResult.CallStands, this);
                    // pitcher should be booted from game for the remainder of the pitch
                    this.GameController.EjectCard(this.CardController, this);
                }
                // Clearing the stored value lets the next challenge roll fresh rather than reuse
                // this result.
                this.SetPropertyInt(KickSomeDirtAbilityController.DirtKickedValue, null);

            }
        }
    }
}

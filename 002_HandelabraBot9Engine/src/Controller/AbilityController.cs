/*
 * Gives a card ability the queries and actions it needs during a game. Each controller wraps one
 * Ability model, and every query or change goes through the shared GameController, its Game and
 * its Journal. In-effect state is kept on the Ability, as its own flag and as a property-bag
 * entry, so any controller holding the same Ability sees the same state. Subclasses override the
 * virtual hooks and the Ask methods, which return null, false, zero or nothing by default. The
 * protected helpers test game actions, dice, bases and state changes for them. Each instance takes
 * a number from a static counter, and clones record the number of the controller they were copied
 * from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AbilityController : ICloneable
    {
        /// <summary>
        /// Uses granted and maximum special uses both default to 1, and subclasses can change them
        /// through the protected setters.
        /// </summary>
        public AbilityController(GameController gameController, Ability ability, int definitionIndex, bool isOptionalWhileInEffect )
        {
            GameController = gameController;
            Ability = ability;
            DefinitionIndex = definitionIndex;
            NumberOfUsesGrantedWhenAwarded = 1;
            MaximumNumberOfUsesIfSpecial = 1;
            // This must be assigned before the IsAlwaysInEffect check below, because that property
            // reads it.
            IsOptionalWhileInEffect = isOptionalWhileInEffect;

            // these have no trigger, so always active (also in case past games were saved while a CloneTrack selected, so the clone has these already in effect)
            if (IsAlwaysInEffect)
            {
                Ability.SetInEffect(true);

            }

            // Post-increment on a static counter shared by every AbilityController and subclass:
            // the first controller built gets 0 and the next gets 1. Clones take a fresh number
            // here too.
            InstanceIndex = InstanceIndexCount++;
        }

        public GameController GameController { get; private set; }
        public Ability Ability { get; private set; }
        public IDie IfDie { get; protected set; }
        public bool IsSpecial { get { return Ability.IsSpecial; } }
        public IEnumerable<int> IfNaturalNumberRange { get; protected set; }
        public IEnumerable<PitchType> IfPitchTypes { get; protected set; }
        public AbilityType AbilityType { get { return Ability.AbilityType; } }
        /// <summary>
        /// Looked up through GameController on each read rather than stored. Returns null when the
        /// ability has no Card.
        /// </summary>
        public CardController CardController
        {
            get
            {
                if (Ability.Card != null)
                {
                    return GameController.FindCardController(Ability.Card);
                }
                return null;
            }
        }
        /// <summary>
        /// Same lookup pattern as CardController, but for the ability's PlayerCard. Team relies on
        /// this being null to fall through to the support-card rules.
        /// </summary>
        public PlayerCardController PlayerCardController
        {
            get
            {
                if (Ability.PlayerCard != null)
                {
                    return GameController.FindPlayerCardController(Ability.PlayerCard);
                }
                return null;
            }
        }

        public bool IsActivated { get { return Ability.IsActivated; } }
        public virtual bool RequiresInfoFromView { get { return false; } }
        public int DefinitionIndex { get; private set; }
        /// <summary>
        /// Picks the DefinitionIndex-th entry of Ability.Definitions. ElementAt throws when the
        /// index is past the end. Description and UseAbility read Ability.Definition instead, and
        /// ToFriendlyString reads this one.
        /// </summary>
        public AbilityDefinition Definition { get { return Ability.Definitions.ElementAt(DefinitionIndex); } }
        public virtual string Description { get { return Ability.Definition.Body; } }
        public IEnumerable<Activation> SubdividedActivations { get; protected set; }
        /// <summary>
        /// The base version only logs a warning naming the class type, so an ability that must act
        /// overrides this.
        /// </summary>
        public virtual void UseAbility()
        {
            Log.Warning("Unimplemented UseAbility() for ClassType: " + Ability.Definition.AbilityClassType);
        }
        /// <summary>
        /// Starts at 1 from the constructor.
        /// </summary>
        public int NumberOfUsesGrantedWhenAwarded { get; protected set; }
        public int MaximumNumberOfUsesIfSpecial { get; protected set; }
        protected BatterCardController ActiveBatterCardController { get { return GameController.ActiveBatterCardController; } }
        protected PitcherCardController ActivePitcherCardController { get { return GameController.ActivePitcherCardController; } }
        /// <summary>
        /// Both team properties go through the currently active batter or pitcher controller, so
        /// they need one to be set.
        /// </summary>
        protected Team BattingTeam { get { return (this.ActiveBatterCardController.Team); } }
        protected Team PitchingTeam { get { return (this.ActivePitcherCardController.Team); } }
        public virtual bool AutoUseWhenActivated { get { return false; } }
        public bool IsOptionalWhileInEffect { get; protected set; }
        public bool IsTrait { get { return Ability.IsTrait; } }
        public bool IsInfluence { get { return Ability.IsInfluence; } }
        public bool IsTraitOrInfluence { get { return IsTrait || IsInfluence; } }
        public AbilityStatus AbilityStatus { get { return Ability.AbilityStatus; } }
        public virtual bool ActivateTraitEvenWhenNotOptional { get { return (false); } } // override this to return true if you need an optional trait to go into effect even when not optional. Clone Track does this as an example (so the clone card is in effect from game start).
        public virtual void Reset()
        {

        }

        public bool IsInEffect { get { return (IsInEffectByController || Ability.IsInEffect); } } // also takes into account inherent effects of this ability
        /// <summary>
        /// Stored in the Ability's property bag under a fixed key rather than in a field, and read
        /// as false when the key is unset. A clone built from this controller wraps the same
        /// Ability, so it sees and changes the same value.
        /// </summary>
        public bool IsInEffectByController
        {
            get { return (this.GetPropertyBool("IsInEffectByController", false)); }
            set { this.SetProperty("IsInEffectByController", value); }
        }
        /// <summary>
        /// SetToInEffect and SetToNotInEffect do nothing for these, so a mandatory trait keeps the
        /// in-effect state the constructor gave it.
        /// </summary>
        public bool IsMandatoryTrait { get { return (IsTrait && IsOptionalWhileInEffect == false); } }
        public Journal Journal { get { return GameController.Game.Journal; } }
        public NumericalDie SwingDie { get { return (GameController.Game.SwingDie); } }
        public Die<PitchType?> PitchDie { get { return (GameController.Game.PitchDie); } }
        public NumericalDie ControlDie { get { return (GameController.Game.ControlDie); } }
        public virtual bool ShouldResetInEffectOnNewPitch { get { return true; } } // set to false on cards where ability stays in effect until it no longer applies
        /// <summary>
        /// Only clears state that this controller turned on, and only when the subclass leaves
        /// ShouldResetInEffectOnNewPitch true. SetToNotInEffect then clears the Ability's flag as
        /// well.
        /// </summary>
        public virtual void ResetOnNewPitch()
        {
            if (IsInEffectByController && ShouldResetInEffectOnNewPitch)
            {
                SetToNotInEffect();

            }
        }

        public virtual bool IsWatchingForCustomState { get { return false; } } // set to true in a class, to indicate that it adds a custom state it is watching for
        /// <summary>
        /// An ability qualifies if it has a positive TotalUsableCount, or if it is a Trait; a null
        /// count only qualifies for traits. After that, pitcher cards pass only in ModifyPitchRoll
        /// and batter cards only in ModifySwingRoll. For example, a batter ability with 2 uses
        /// gives false during ModifyPitchRoll and true during ModifySwingRoll.
        /// </summary>
        public virtual bool CanBeActivatedNow(StateController currentStateController)
        {
            bool ok = false;
            if ((Ability.TotalUsableCount.HasValue && Ability.TotalUsableCount.Value > 0) || this.AbilityType == AbilityType.Trait )
            {
                if (this.CardController.IsPitcher && currentStateController.StateType == StateType.ModifyPitchRoll)
                {
                    ok = true;
                }
                else if (this.CardController.IsBatter && currentStateController.StateType == StateType.ModifySwingRoll)
                {
                    ok = true;
                }
            }
            return (ok);

        }

        public virtual bool SetAbilityCountToZeroOnDeactivation { get { return (true); } } // set to false if the count should change, but the ability should stay active until it naturally deactivates


        /// <summary>
        /// The base versions of these action and activation hooks do nothing. Overrides inspect the
        /// passed action with helpers such as HasSwingRollChanged or IsGoingToState.
        /// </summary>
        public virtual void BeforeAction(GameAction action)
        {


        }

        public virtual void AfterAction(GameAction action)
        {


        }

        /// <summary>
        /// Like the action hooks, this is empty and exists for overrides that need the activation
        /// itself.
        /// </summary>
        public virtual void BeforeActivation(Activation activation)
        {


        }
        public virtual void AfterActivation(Activation activation)
        {


        }
        protected bool IsPitchDieSetToValue(PitchType value)
        {
            return (GameController.IsPitchDieSetToValue(value));
        }

        /// <summary>
        /// Gives false when the pitch die has no current value, even if the list is non-empty, and
        /// also for an empty list.
        /// </summary>
        protected bool IsPitchDieSetToAnyOfTheseValues(IEnumerable<PitchType> values)
        {
            PitchType? pitchvalue = this.PitchDie.CurrentValue;
            return pitchvalue.HasValue && values.Contains(pitchvalue.Value);
        }

        /// <summary>
        /// A runner on first alone does not count; only second or third does.
        /// </summary>
        protected bool AreRunnersInScoringPosition()
        {
            return GameController.Game.SecondBaseRunner != null || GameController.Game.ThirdBaseRunner != null;
        }

        /// <summary>
        /// Treats a swing roll, a swing reroll, or a direct set with the SwingSet reason as a
        /// change. IsSwingRoll accepts the same roll reasons but ignores set actions.
        /// </summary>
        protected bool HasSwingRollChanged(GameAction action)
        {
            if (action is RollDiceAction)
            {
                RollDiceAction rda = action as RollDiceAction;
                return (rda.RollDiceReason == RollDiceReason.SwingRoll || rda.RollDiceReason == RollDiceReason.RerollSwing);
            }
            if (action is SetDieValueAction)
            {
                return ((action as SetDieValueAction).SetDieReason == SetDieReason.SwingSet);
            }
            return false;
        }

        /// <summary>
        /// Only the PitchRoll reason counts for rolls; no reroll reason is checked here, unlike the
        /// swing version.
        /// </summary>
        protected bool HasPitchDieChanged(GameAction action)
        {
            if (action is RollDiceAction)
            {
                return ((action as RollDiceAction).RollDiceReason == RollDiceReason.PitchRoll);
            }
            if (action is SetDieValueAction)
            {
                return ((action as SetDieValueAction).SetDieReason == SetDieReason.PitchSet);
            }
            return false;
        }

        /// <summary>
        /// Gives false for a null die, a null or empty range, or a die that is not numerical.
        /// Example: current 7, natural 5, range {5, 6}. With mustBeNatural the result is true;
        /// without it the result is false. An unset value of the chosen kind also gives false.
        /// </summary>
        protected bool IsDieWithinRange(IDie die, IEnumerable<int> range, bool mustBeNatural = false)
        {
            if (die != null && range != null && range.Count() > 0 && die is NumericalDie)
            {
                var nd = (NumericalDie)die;

                if (mustBeNatural)
                {
                    if (nd.NaturalValue.HasValue)
                    {
                        return (range.Contains(nd.NaturalValue.Value));
                    }
                    return false;
                }
                else
                {
                    if (nd.CurrentValue.HasValue)
                    {
                        return (range.Contains(nd.CurrentValue.Value));
                    }
                    return false;

                }
            }
            return false;
        }

        /// <summary>
        /// The as-cast cannot yield null here, because &amp;&amp; only evaluates it after
        /// IsThrowPitch has matched.
        /// </summary>
        protected bool IsCrush(GameAction action)
        {
            return (IsThrowPitch(action) && (action as ThrowPitchAction).PitchResult == PitchResult.Crush);
        }

        protected bool IsThrowPitch(GameAction action)
        {
            return (action is ThrowPitchAction);
        }

        /// <summary>
        /// All the property helpers forward to the Ability's store, so values live with the Ability
        /// rather than with this controller and are shared with its clones.
        /// </summary>
        protected void SetProperty(string key, int value)
        {
            Ability.SetProperty(key, value);
        }

        public void SetProperty(string key, bool value)
        {
            Ability.SetProperty(key, value);
        }

        protected void SetPropertyInt(string key, int? value)
        {
            Ability.SetPropertyInt(key, value);
        }

        protected void IncrementProperty(string key)
        {
            Ability.IncrementProperty(key);
        }

        protected int? GetPropertyInt(string key)
        {
            return Ability.GetPropertyInt(key);
        }

        /// <summary>
        /// valueIfNotSet is returned only when the key has never been set; a stored false is
        /// returned as false.
        /// </summary>
        protected bool GetPropertyBool(string key, bool valueIfNotSet)
        {
            bool? value = Ability.GetPropertyBool(key);
            if (value.HasValue)
            {
                return value.Value;
            }
            return (valueIfNotSet);
        }

        /// <summary>
        /// Null means this ability requests no next state.
        /// </summary>
        public virtual StateType? GetNextState()
        {
            return null;
        }
        /// <summary>
        /// Checks the controller passed in, which need not be this one; HasBeenUsedThisGame always
        /// checks this.
        /// </summary>
        public bool HasBeenUsedThisPitch(AbilityController abilityController)
        {
            return GameController.HasAbilityBeenUsedThisPitch(abilityController);
        }
        public bool HasBeenUsedThisGame()
        {
            return GameController.HasAbilityBeenUsedThisGame(this);
        }

        /// <summary>
        /// Matches journal entries by Ability and current PitchNumber, so an entry logged through
        /// any controller wrapping the same Ability counts.
        /// </summary>
        public bool HasTakenEffectThisPitch(AbilityController abilityController)
        {
            return GameController.Game.Journal.FindAbilityTakesEffectEntriesWhere(e => e.PitchNumber == GameController.Game.PitchNumber && e.Ability == abilityController.Ability).Count() > 0;
        }

        /// <summary>
        /// Sets both the controller flag and the Ability flag. IsInEffect is true if either one is
        /// set.
        /// </summary>
        protected void SetToInEffect()
        {
            if (IsMandatoryTrait == false)
            {
                IsInEffectByController = true;
                Ability.SetInEffect(true);
            }
        }

        public void SetToNotInEffect()
        {
            if (IsMandatoryTrait == false)
            { // traits always in effect
                IsInEffectByController = false;
                Ability.SetInEffect(false);
            }
        }

        /// <summary>
        /// Uses the body of the indexed Definition. When that is null it falls back to ToString,
        /// which prints the runtime type name and the Ability, such as "[AbilityController:
        /// Ability=...]".
        /// </summary>
        public virtual string ToFriendlyString()
        {
            if (Definition.Body != null)
            {
                return Definition.Body;
            }
            return ToString();
        }

        public override string ToString()
        {
            return string.Format("[{0}: Ability={1}]", GetType().Name, Ability);
        }

        /// <summary>
        /// Passes this as both the ability and the source of the effect. remainInEffect goes
        /// through to GameController unchanged.
        /// </summary>
        public void TakeEffect(bool remainInEffect = false)
        {
            GameController.AbilityTakesEffect(this, remainInEffect, this);
        }

        /// <summary>
        /// False for any action that is not a StateChangeAction, including null, and for one with
        /// no target state.
        /// </summary>
        public bool IsGoingToState(GameAction action, StateType stateType)
        {
            if (action is StateChangeAction)
            {
                var sca = action as StateChangeAction;
                if (sca.ToStateController != null)
                {
                    return sca.ToStateController.StateType == stateType;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors IsGoingToState but checks the state being left.
        /// </summary>
        public bool IsComingFromState(GameAction action, StateType stateType)
        {
            if (action != null && action is StateChangeAction)
            {
                var sca = action as StateChangeAction;
                if (sca.FromStateController != null)
                {
                    return sca.FromStateController.StateType == stateType;
                }
            }
            return false;
        }

        /// <summary>
        /// Both dice must match. naturalValue applies only to the control die check.
        /// </summary>
        public bool ArePitchDiceSetToValues(PitchType pitchType, int control, bool naturalValue = false)
        {
            return IsPitchDieSetToValue(pitchType) && IsControlDieSetToValue(control, naturalValue);
        }

        public bool IsControlDieSetToValue(int control, bool naturalValue = false)
        {
            return GameController.IsControlDieSetToValue(control, naturalValue);
        }

        /// <summary>
        /// Works from GameController.DeterminePitchResult for the current dice, not from a specific
        /// action.
        /// </summary>
        public bool IsContact()
        {
            var result = GameController.DeterminePitchResult();
            return IsContact(result);
        }

        /// <summary>
        /// Non-evaluate actions give false. For an EvaluatePitchResultAction, the typed overload
        /// may run it.
        /// </summary>
        public bool IsContact(GameAction action)
        {
            if (IsEvaluatePitchAction(action))
            {
                var eval = (EvaluatePitchResultAction)action;
                return (IsContact(eval));
            }
            return (false);
        }

        /// <summary>
        /// A null die or an unset value gives false.
        /// </summary>
        public bool IsSwingDieCurrentValue(int value)
        {
            if (SwingDie != null && SwingDie.CurrentValue != null && SwingDie.CurrentValue == value)
            {
                return (true);
            }
            return (false);
        }

        public bool IsSwingDieCurrentValueLessThanOrEqualTo(int value)
        {
            if (SwingDie != null && SwingDie.CurrentValue != null && SwingDie.CurrentValue <= value)
            {
                return (true);
            }
            return (false);
        }

        public bool IsFoul(GameAction action)
        {
            if (IsEvaluatePitchAction(action))
            {
                var eval = (EvaluatePitchResultAction)action;
                return (IsFoul(eval));
            }
            return (false);
        }

        /// <summary>
        /// When the action has not been evaluated yet, this runs DoAction on it first. Asking the
        /// question therefore evaluates the pitch as a side effect. No result after that gives
        /// false.
        /// </summary>
        public bool IsContact(EvaluatePitchResultAction eval)
        {
            if (eval.HasBeenEvaluated == false)
            {
                eval.DoAction();
            }
            if (eval.PitchResult.HasValue)
            {
                return eval.PitchResult.Value == PitchResult.Contact;
            }
            return false;
        }

        /// <summary>
        /// These nullable overloads treat a null result as neither contact nor crush.
        /// </summary>
        public bool IsContact(PitchResult? result)
        {
            return result.HasValue && result.Value == PitchResult.Contact;
        }

        public bool IsCrush(PitchResult? result)
        {
            return result.HasValue && result.Value == PitchResult.Crush;
        }

        public bool IsContactOrCrush(PitchResult? result)
        {
            return this.IsContact(result) || this.IsCrush(result);
        }

        /// <summary>
        /// Same evaluate-if-needed pattern as IsContact, but matching Foul.
        /// </summary>
        public bool IsFoul(EvaluatePitchResultAction eval)
        {

            if (eval.HasBeenEvaluated == false)
            {
                eval.DoAction();
            }
            if (eval.PitchResult.HasValue)
            {
                return eval.PitchResult.Value == PitchResult.Foul;
            }
            return false;
        }

        /// <summary>
        /// Records this ability as the source of the state change.
        /// </summary>
        public void SetNextState(StateType stateType)
        {
            GameController.SetNextState(stateType, this);
        }
        public StateController FindStateController(StateType stateType)
        {
            return GameController.FindStateController(stateType);
        }

        /// <summary>
        /// Both dice need at least one roll entry in the journal this pitch. Each query uses its
        /// die's value type: PitchType? for the pitch die and int? for the control die. Values set
        /// by a set action are not roll entries, so they do not count.
        /// </summary>
        public bool HavePitchDiceBeenRolledThisPitch()
        {
            var pitchCount = Journal.FindRollDieEntriesThisPitch<PitchType?>()
                                        .Where(e => e.Die.DieType == DieType.Pitch).Count();
            var controlCount = Journal.FindRollDieEntriesThisPitch<int?>()
                                        .Where(e => e.Die.DieType == DieType.Control).Count();


            return pitchCount > 0 && controlCount > 0;
        }



        /// <summary>
        /// True once any swing-die roll entry exists in the journal for the current pitch.
        /// </summary>
        public bool HasSwingDieBeenRolledThisPitch()
        {
            var swingCount = Journal.FindRollDieEntriesThisPitch<int?>()
                                        .Where(e => e.Die.DieType == DieType.Swing).Count();

            return swingCount > 0;
        }

        /// <summary>
        /// When both IfDie and IfNaturalNumberRange are set, the answer comes only from the
        /// natural-value range check. For example, a range of {1, 2, 3} with a natural 2 gives
        /// true. Otherwise a support-card ability with no resolved Team gives false, and everything
        /// else gives true.
        /// </summary>
        public virtual bool CanBeUsedNow()
        {
            if (this.IfDie != null && this.IfNaturalNumberRange != null)
            { // this is just for convenience on return card definitions
                return IsDieWithinRange(this.IfDie, this.IfNaturalNumberRange, true);
            }
            else if (this.CardController.IsSupport && this.Team == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null by default; an override returns true or false to answer the question.
        /// </summary>
        public virtual bool? AskIfPitchIsCrushable()
        {
            return null;
        }

        /// <summary>
        /// Needs both current values, else false. Equal values pass both this check and the
        /// greater-than-or-equal check.
        /// </summary>
        public bool IsSwingDieLessThanOrEqualToControlDie()
        {
            if (SwingDie.CurrentValue.HasValue && ControlDie.CurrentValue.HasValue)
            {
                return SwingDie.CurrentValue.Value <= ControlDie.CurrentValue.Value;
            }
            return false;
        }

        public bool IsSwingDieGreaterThanOrEqualToControlDie()
        {
            if (SwingDie.CurrentValue.HasValue && ControlDie.CurrentValue.HasValue)
            {
                return SwingDie.CurrentValue.Value >= ControlDie.CurrentValue.Value;
            }
            return false;
        }


        /// <summary>
        /// Can call DeterminePitchResult twice, once for Contact and once for Crush.
        /// </summary>
        public bool IsPitchResultContactOrCrush()
        {
            return (
                IsPitchResult(PitchResult.Contact) ||
                IsPitchResult(PitchResult.Crush)
                );
        }

        public bool IsPitchResult(PitchResult pitchResult)
        {
            var result = GameController.DeterminePitchResult();
            return (result.HasValue && result.Value == pitchResult);
        }

        /// <summary>
        /// False when there is no current state controller.
        /// </summary>
        public bool IsCurrentState(StateType stateType)
        {
            return GameController.CurrentStateController != null && GameController.CurrentStateController.StateType == stateType;
        }

        public bool IsNextState(StateType stateType)
        {
            var nextStateController = GameController.FindNextStateController(true);
            if (nextStateController != null && nextStateController.StateType == stateType)
            {
                return (true);
            }
            return (false);
        }
        public bool IsState(StateController stateController, StateType stateType)
        {
            return stateController.StateType == stateType;
        }

        /// <summary>
        /// Gated by the class-level IsWatchingForCustomState flag rather than by in-effect state.
        /// Logs the effect first and then redirects the next state.
        /// </summary>
        public void ChangeNextStateIfInWaitingForCustomState(GameAction action, StateType originalToState, StateType newToState, bool remainInEffect = false)
        {
            if (IsGoingToState(action, originalToState) && IsWatchingForCustomState)
            {
                this.TakeEffect(remainInEffect);
                this.SetNextState(newToState);
            }
        }


        /// <summary>
        /// Gated only by IsInEffectByController. An Ability that is in effect from the constructor,
        /// such as a mandatory trait, does not trigger this on that alone.
        /// </summary>
        public void ChangeNextStateIfInEffect(GameAction action, StateType originalToState, StateType newToState, bool remainInEffect = false)
        {
            if (IsGoingToState(action, originalToState) && IsInEffectByController)
            {
                this.TakeEffect(remainInEffect);
                this.SetNextState(newToState);
            }
        }

        /// <summary>
        /// With no team role, any PitchTokensActivation matches. With one, the tokens' team must
        /// have that role.
        /// </summary>
        public bool IsChoosePitchTokensActivation(Activation activation, TeamRole? forTeamRole = null)
        {
            bool isIt = (activation is PitchTokensActivation);
            if (isIt && forTeamRole != null)
            {
                isIt &= forTeamRole == (activation as PitchTokensActivation).PitchTokens.Team.TeamRole;
            }
            return (isIt);
        }

        /// <summary>
        /// BatterCard values are stored in the same Ability property store as the int and bool
        /// values.
        /// </summary>
        public void SetProperty(string key, BatterCard batterCard)
        {
            Ability.SetProperty(key, batterCard);

        }


        public void ClearProperty(string key)
        {
            Ability.ClearProperty(key);
        }

        public BatterCard GetPropertyBatterCard(string key)
        {
            return (Ability.GetPropertyBatterCard(key));
        }

        /// <summary>
        /// Matches only actual rolls with the SwingRoll or RerollSwing reason, not set actions.
        /// </summary>
        public bool IsSwingRoll(GameAction action)
        {
            if (action is RollDiceAction)
            {
                RollDiceAction rda = (RollDiceAction)action;
                if (rda.RollDiceReason == RollDiceReason.SwingRoll || rda.RollDiceReason == RollDiceReason.RerollSwing)
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// The natural value must always be at least value. When naturalValueOnly is false, the
        /// current value must be as well. With value 5: natural 6 and current 4 gives true only for
        /// naturalValueOnly; natural 3 and current 6 gives false either way.
        /// </summary>
        public bool IsSwingDieGreaterThanOrEqualTo(int value, bool naturalValueOnly)
        {
            if (SwingDie.NaturalValue.HasValue && SwingDie.NaturalValue.Value >= value)
            {
                if (naturalValueOnly)
                {
                    return true;
                }
                else if (SwingDie.CurrentValue.HasValue)
                {
                    return SwingDie.CurrentValue.Value >= value;
                }
            }
            return false;
        }

        public int GetStrikeCount()
        {
            return GameController.Game.Strikes;
        }

        /// <summary>
        /// Counts whatever Game.Runners holds.
        /// </summary>
        public int GetNumberOfRunnersOnBase()
        {
            return (this.GameController.Game.Runners.Count());

        }
        public bool IsEvaluatePitchAction(GameAction action)
        {
            return (action is EvaluatePitchResultAction);
        }

        /// <summary>
        /// A null batterIsRunning skips the running check, so any move to RunRolls matches.
        /// </summary>
        public bool IsGoingToRunRolls(GameAction action, bool? batterIsRunning = null)
        {
            bool result = IsGoingToState(action, StateType.RunRolls);
            if (result && batterIsRunning.HasValue)
            {
                // This cast is safe because IsGoingToState already confirmed a StateChangeAction
                // with a non-null target. The target must be a RunRollsStateController, or runRollsState is
                // null and reading it throws.
                var runRollsState = ((action as StateChangeAction).ToStateController as RunRollsStateController);
                result &= batterIsRunning.Value == runRollsState.IsBatterRunning;
            }
            return (result);
        }

        /// <summary>
        /// Null for actions that are not state changes.
        /// </summary>
        public StateController ToStateController(GameAction action)
        {
            if (action is StateChangeAction)
            {
                return (action as StateChangeAction).ToStateController;
            }
            else
            {
                return null;
            }
        }

        public bool IsPowerPitcher(PitcherCardController pitcher)
        {
            return pitcher.PitcherCard.IsPowerPitcher;
        }

        public bool IsFinessePitcher(PitcherCardController pitcher)
        {
            return pitcher.PitcherCard.IsFinessePitcher;
        }

        public virtual PitchType? AskIfPitchTypeIsChanged(PitchType pitchType)
        {
            return null;
        }

        /// <summary>
        /// Empty means NumberOfEmptyBases equals 3, with no runner on first, second or third.
        /// </summary>
        protected bool AreBasesEmpty()
        {
            return GameController.Game.NumberOfEmptyBases == 3;
        }

        /// <summary>
        /// A state change whose target is a custom state of source counts as coming from source.
        /// Otherwise the action's AbilitySource reference must equal source.
        /// </summary>
        protected bool IsAbilitySource(GameAction action, AbilityController source)
        {
            if (action is StateChangeAction && (action as StateChangeAction).ToStateController.IsCustomStateOf(source))
            {
                return true;
            }
            return action.AbilitySource == source;
        }

        /// <summary>
        /// Any RollDiceAction matches unless filtered. A given reason must equal the roll's reason,
        /// and given dice are tested with ContainsAll on the rolled dice.
        /// </summary>
        protected bool IsRollDieAction(GameAction action, RollDiceReason? reason = null, IEnumerable<IDie> dice = null)
        {
            bool result = false;
            if (action is RollDiceAction)
            {
                var rda = action as RollDiceAction;
                result = true;
                if (reason != null)
                {
                    result &= rda.RollDiceReason == reason.Value;
                }
                if (result && dice != null)
                {
                    result &= rda.Dice.ContainsAll(dice);
                }
                return result;
            }
            return false;
        }

        /// <summary>
        /// Requires both direction and location fatigue to equal Constants.MaximumPitcherFatigue.
        /// </summary>
        public bool IsPitcherFullyFatigued()
        {
            return GameController.ActivePitcherCardController.PitcherCard.DirectionFatigue == Constants.MaximumPitcherFatigue &&
                GameController.ActivePitcherCardController.PitcherCard.LocationFatigue == Constants.MaximumPitcherFatigue;
        }
        protected bool IsControlDieLessThanOrEqualTo(int value, bool mustBeNatural)
        {
            return IsDieValueLessThanOrEqualTo(GameController.Game.ControlDie, value, mustBeNatural);
        }

        /// <summary>
        /// With mustBeNatural and a natural value, that value is compared. Without a natural value,
        /// the check falls through to the current value. For example, mustBeNatural with no natural
        /// value, current 3 and value 4 gives true.
        /// </summary>
        protected bool IsDieValueLessThanOrEqualTo(NumericalDie die, int value, bool mustBeNatural)
        {
            if (mustBeNatural)
            {
                if (die.NaturalValue.HasValue)
                {
                    return die.NaturalValue.Value <= value;
                }
            }
            if (die.CurrentValue.HasValue)
            {
                return die.CurrentValue.Value <= value;
            }
            return false;
        }

        /// <summary>
        /// Forwards to GameController with null for the third argument and this as the source.
        /// </summary>
        protected void SetDieValue(NumericalDie die, int value, bool alsoSetNatural, SetDieReason reason, bool alsoPreventsAbilities)
        {
            GameController.SetDieValue(die, value, null, alsoSetNatural, reason, alsoPreventsAbilities, this);
        }

        /// <summary>
        /// DeactivateContinue and ActivateContinue pass the team through with this as the source.
        /// </summary>
        protected ContinueActivation DeactivateContinue(Team team)
        {
            return GameController.DeactivateContinue(team, this);
        }

        protected void ActivateContinue(Team team)
        {
            GameController.ActivateContinue(team, this);
        }

        protected int GetNumberOfBallsInPitchCount()
        {
            return GameController.Game.Balls;
        }

        /// <summary>
        /// Passes the amount with a null second argument and this as the source.
        /// </summary>
        protected void GivePitcherRelief(int amount)
        {
            GameController.ActivateRelief(amount, null, this);
        }

        public virtual bool? AskIfPitcherCanBeEjected(PitcherCardController pitcher)
        {
            return null;
        }

        /// <summary>
        /// returns true if directly fatigued; false if it needs ability activation (Generally, this means ability decision will be needed)
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="decidingTeam"></param>
        /// <returns></returns>
        public bool FatiguePitcher(int amount, Team decidingTeam)
        {
            // When one fatigue track is already full, the whole amount goes straight onto the
            // other one: IncreaseFatigue(0, amount) here and IncreaseFatigue(amount, 0) below.
            // When both are full, nothing happens and the result is still false. When neither is
            // full, ActivateFatigue receives the amount and deciding team and the result is true.
            if (this.GameController.IsPitcherLocationFatigued())
            {
                if (this.GameController.IsPitcherDirectionFatigued())
                {
                    //take no further action
                }
                else
                {
                    GameController.IncreaseFatigue(0, amount, this);
                }
                return false;
            }
            else if (this.GameController.IsPitcherDirectionFatigued())
            {
                GameController.IncreaseFatigue(amount, 0, this);
                return false;
            }
            else
            {
                GameController.ActivateFatigue(amount, decidingTeam, this);
                return true;
            }
        }

        /// <summary>
        /// Only an out with the ThreeStrikes reason counts.
        /// </summary>
        public bool IsStrikeOut(GameAction gameAction)
        {
            if (gameAction is IncreaseOutsAction && (gameAction as IncreaseOutsAction).OutReason == OutReason.ThreeStrikes)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Die adjustment is off by default, with a maximum of 0.
        /// </summary>
        public virtual bool CanAdjustDie(NumericalDie die, PositiveNegative direction)
        {
            return (false); // override for those that allow die adjustment
        }

        public virtual int MaximumDieAdjustment(NumericalDie die, PositiveNegative direction)
        {
            return (0); // override for those that allow die adjustment
        }

        /// <summary>
        /// These hooks return null or true by default; overrides narrow which abilities and dice
        /// results are possible.
        /// </summary>
        public virtual bool? AskIfThisAbilityMakesAnotherAbilityPossibleToUse(AbilityController abilityController)
        {
            return (null); //(e.g. Bases Are Loaded; Nope.;)
        }
        public virtual bool IsAbilityPossibleToUseThisPitch()
        {
            return (true); // override this to return false if the ability can't be used this pitch, so the other player doesn't get a choice to use it.
        }
        public virtual bool? AskIfPitchDieResultIsAttainable(PitchType pitchType)
        {
            return (null); //return true if the die type specified is able to be set in focused bat (e.g. by the batter's active abilities cards)
        }

        public virtual bool? AskIfControlDieResultIsAttainable(int minValue, int maxValue, bool mustBeNatural)
        {
            return (null); //return true if the control die specified is able to be set in focused bat (e.g. by the batter's active abilities cards), and should be kept in the control die range

        }

        /// <summary>
        /// False by default, meaning the ability claims no effect on any die.
        /// </summary>
        public virtual bool DoesModifyDie(IDie die, bool requirePredictableResult)
        {
            return (false);
        }

        /// <summary>
        /// Static, so one counter is shared by every instance of this class and all subclasses.
        /// </summary>
        protected static int InstanceIndexCount;
        /// <summary>
        /// Builds a plain AbilityController from the same GameController, Ability, DefinitionIndex
        /// and optional flag, and sets CloneIndex to this controller's InstanceIndex. The
        /// constructor runs again, so the clone gets a new InstanceIndex and the constructor
        /// defaults for the protected-set properties.
        /// </summary>
        public virtual object Clone()
        {
            return new AbilityController(GameController, Ability, DefinitionIndex, IsOptionalWhileInEffect){ CloneIndex = this.InstanceIndex };
        }

        public virtual void CopyGivenInfo(AbilityController abilityController)
        {
            return; // override if needed for couplings
        }

        public virtual void AbilityBecomesAvailable()
        {
            return; // override if needed for couplings
        }

        /// <summary>
        /// Null by default; overrides list outcomes for the given starting dice values and use
        /// count.
        /// </summary>
        public virtual IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            return null;  // override if needed to provide better brianing outcome possibilities
        }
        /// <summary>
        /// By default the only possibility is this controller itself.
        /// </summary>
        public virtual IEnumerable<AbilityController> GenerateAllGiveInfoPossibilities(PitchType? pitchType, int? number)
        {
            return (new[] { this }); // override if needed to provide all available briain choices
        }

        public int InstanceIndex { get; private set; }
        public int? CloneIndex { get; set; }
        public virtual int? NumberOfUsesPerPitch { get { return null; } }
        /// <summary>
        /// True for a trait or influence that is not optional. The constructor puts such an Ability
        /// in effect.
        /// </summary>
        public bool IsAlwaysInEffect { get { return IsTraitOrInfluence && IsOptionalWhileInEffect == false; } }
        /// <summary>
        /// A player card's team wins. Otherwise, for a support card, a HomeInfluence ability gives
        /// the home team only if the card influences the home team, and an AwayInfluence ability
        /// gives the away team likewise. Every other case gives null. For example, an AwayInfluence
        /// ability on a home-only card gives null, which makes CanBeUsedNow return false.
        /// </summary>
        public Team Team
        {
            get
            {
                if (this.PlayerCardController != null)
                {
                    return this.PlayerCardController.Team;
                }
                else
                {
                    if (this.CardController.IsSupport)
                    {
                        var supportCard = (SupportCard)this.CardController.Card;
                        if ((this.AbilityType == AbilityType.HomeInfluence) && supportCard.InfluencesHomeTeam)
                        {
                            return GameController.Game.HomeTeam;
                        }
                        if ((AbilityType == AbilityType.AwayInfluence) && supportCard.InfluencesAwayTeam)
                        {
                            return GameController.Game.AwayTeam;
                        }
                    }
                    return (null);

                }
            }
        }
        /// <summary>
        /// Rerolls are off by default, with a maximum of 0.
        /// </summary>
        public virtual bool CanRerollDie(IDie die)
        {
            return (false); // indicate if an ability can reroll a die on some card other than the focused bat
        }
        public virtual int MaximumNumberOfDieRerolls(IDie die)
        {
            return (0); // indicate what the maximum number of rolls is at a max, for a die (as applicable)
        }


        /// <summary>
        /// Only bases 1 to 3 are recognized. Any other number, such as 0 or 4, gives false rather
        /// than true.
        /// </summary>
        public bool IsBaseEmpty(int baseNumber)
        {
            if (baseNumber == 1)
            {
                return (GameController.Game.FirstBaseRunner == null);
            }
            if (baseNumber == 2)
            {
                return (GameController.Game.SecondBaseRunner == null);
            }
            if (baseNumber == 3)
            {
                return (GameController.Game.ThirdBaseRunner == null);
            }
            return (false);
        }
        /// <summary>
        /// Null by default; an override returns a replacement pitch result.
        /// </summary>
        public virtual PitchResult? AskIfPitchResultIsChanged(PitchType? incomingPitchType, int? incomingControlValue, int? incomingNaturalControlValue, int? swingValue, int? naturalSwingValue)
        {
            return (null); // override to see if pitch result is replaced
        }

        /// <summary>
        /// An empty array by default, meaning no adjustments.
        /// </summary>
        public virtual IEnumerable<int> GetAllDieAdjustments()
        {
            return (new int[0]); // override to see if die is adjustable, and what the adjustments are.
        }

        public virtual int? AskForInitialPitcherFatigue(bool isStartingPitcher)
        {
            return (null);  // override to see if pitcher gets initial fatigue (e.g. The Sign Stealer), and return how much fatigue (e.g. 2 - could also be a die value, like Cannot Be Controlled, etc.)
        }

        /// <summary>
        /// False while there is no run-winning team.
        /// </summary>
        public bool IsRunWinningTeam(TeamRole teamRole)
        {
            return GameController.Game.RunWinningTeam != null && GameController.Game.RunWinningTeam.TeamRole == teamRole;
        }

        protected PitchResult? AskIfPitchResultIsChanged(EvaluatePitchResultAction eval)
        {
            // The natural swing argument is taken from the swing die's natural value, so
            // overrides see the roll before any adjustments.
            return AskIfPitchResultIsChanged(eval.PitchType, eval.Control, eval.NaturalControl, eval.Swing, eval.SwingDie.NaturalValue);
        }

        /// <summary>
        /// A null pitch type is not a ball.
        /// </summary>
        public bool IsBall(PitchType? pitchType)
        {
            return (pitchType.HasValue && pitchType.Value == PitchType.Ball);
        }
        /// <summary>
        /// Requires a RollDiceAction marked IsRerolling whose dice include this die.
        /// </summary>
        public bool IsRerollingDie(IDie die, GameAction action)
        {
            if (action is RollDiceAction)
            {
                RollDiceAction rda = action as RollDiceAction;
                if (rda.IsRerolling)
                {
                    if (rda.Dice.Contains(die))
                    {
                        return (true);
                    }
                }
            }
            return (false);
        }

        /// <summary>
        /// outCriteria is only called for an IncreaseOutsAction; every other action gives false.
        /// </summary>
        protected bool IsOut(GameAction action, Func<IncreaseOutsAction, bool> outCriteria)
        {
            if (action is IncreaseOutsAction)
            {
                IncreaseOutsAction ioa = action as IncreaseOutsAction;
                return outCriteria(ioa);
            }
            return (false);
        }

    }
}

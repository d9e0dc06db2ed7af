/*
 * Chooses the one-line hint shown to the player for the current game state or pending activation,
 * and resizes its own panel. ShowHintForState maps a state type to text, using a "you" wording
 * when the local player is the team that acts and a waiting wording otherwise.
 * ShowHintForActivation does the same for pitch tokens, relief, fatigue, handedness and dice
 * rolls. Both pass the text through TextHelper.ReplaceTemplates before display. They differ when
 * there is no hint: the state version may hide the panel, while the activation version leaves its
 * visibility alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using TMPro;
using DG.Tweening;
using System.Linq;

namespace Handelabra.Bot9.View
{
    public class HintPanel : MonoBehaviour
    {
        public TextMeshProUGUI HintLabel;
        /// <summary>
        /// Target sizes for the RectTransform's sizeDelta; ShowNormalSize and ShowNarrowSize tween
        /// toward them.
        /// </summary>
        public Vector2 NormalSize;
        public Vector2 NarrowSize;

        public void ShowNarrowSize()
        {
            var rect = GetComponent<RectTransform>();
            // The size is tweened rather than set, over GameConstants.PanelSizeChangeDuration with
            // a cubic ease in and out.
            rect.DOSizeDelta(NarrowSize, GameConstants.PanelSizeChangeDuration).SetEase(Ease.InOutCubic);
        }

        public void ShowNormalSize()
        {
            var rect = GetComponent<RectTransform>();
            rect.DOSizeDelta(NormalSize, GameConstants.PanelSizeChangeDuration).SetEase(Ease.InOutCubic);
        }

        public void ShowHintForState(StateController stateController)
        {
            // A null hint with shouldHidePanel still true hides the panel; that covers a null
            // stateController and any state type not listed in the switch.
            string hint = null;
            var shouldHidePanel = true;

            if (stateController != null)
            {
                var awayTeam = stateController.GameController.Game.AwayTeam;
                var homeTeam = stateController.GameController.Game.HomeTeam;

                // In these messages the away team is the pitching side and the home team the
                // batting side, so each case checks whichever of the two makes the decision.
                switch (stateController.StateType)
                {
                    case StateType.ChallengeCall:
                        if (awayTeam.IsLocalPlayer)
                        {
                            hint = "You can challenge the call with the umpire, or let it stand.";
                        }
                        else
                        {
                            hint = "The pitching team is deciding whether to challenge the call...";
                        }
                        break;
                    case StateType.ChoosePinchHitter:
                        if (homeTeam.IsLocalPlayer)
                        {
                            // The next batter is looked up only for the local batting team, whose
                            // hint names that batter's Title.
                            var nextBatter = stateController.GameController.GetNextBatter();
                            hint = string.Format("{0} is next up to bat. Substitite a pinch hitter or continue.", nextBatter.Title);
                        }
                        else
                        {
                            hint = "The batting team is deciding whether to substitite a pinch hitter...";
                        }
                        break;
                    case StateType.ModifyPitchRoll:
                        if (awayTeam.IsLocalPlayer)
                        {
                            hint = "Modify the pitch roll using your abilities.";
                            // Only Ball and Strike add a line about which rolls help; any other
                            // pitch type gets the general sentence alone.
                            var pitchType = awayTeam.Game.PitchDie.CurrentValue;
                            if (pitchType == PitchType.Ball)
                            {
                                // {B} and {S} are template tokens left for
                                // TextHelper.ReplaceTemplates to process.
                                hint += " For {B}, a lower number is better.";
                            }
                            else if (pitchType == PitchType.Strike)
                            {
                                hint += " For {S}, a higher number is better.";
                            }
                        }
                        else
                        {
                            hint = "The pitcher can use their abilities...";
                        }
                        break;
                    case StateType.ModifySwingRoll:
                        if (homeTeam.IsLocalPlayer)
                        {
                            hint = "Modify the swing roll using your abilities.";
                            var pitchType = awayTeam.Game.PitchDie.CurrentValue;
                            // The control die value sets the target the swing must meet, and the
                            // pitch type decides how it is compared.
                            var controlDieValue = awayTeam.Game.ControlDie.CurrentValue;
                            // For a Ball the swing needs the control value or lower: a control of
                            // 4 gives "You need 4 or lower to get a ball.", a 6 means any face
                            // works, and a 1 leaves only a 1.
                            if (pitchType == PitchType.Ball)
                            {
                                if (controlDieValue == 6)
                                {
                                    hint += " Any number will get a ball (6 or lower).";
                                }
                                else if (controlDieValue > 1)
                                {
                                    hint += " You need " + controlDieValue + " or lower to get a ball.";
                                }
                                else
                                {
                                    hint += " You need 1 to get a ball.";
                                }
                            }
                            else if (pitchType == PitchType.Strike)
                            {
                                // For a Strike the swing must beat the control value, so a control
                                // of 3 asks for higher than 3; at 6 nothing is higher, so the hint
                                // points to a 6 for a foul instead.
                                if (controlDieValue < 6)
                                {
                                    hint += " You need higher than " + controlDieValue + " to make contact.";
                                }
                                else
                                {
                                    hint += " The best you can do here is a 6 to get a foul.";
                                }
                            }
                            else if (pitchType == PitchType.Corner)
                            {
                                // A Corner pitch needs the swing to match the control value
                                // exactly, e.g. exactly 5 for a control of 5.
                                hint += " You need exactly " + controlDieValue + " to make contact.";
                            }
                        }
                        else
                        {
                            hint = "The batter can use their abilities...";
                        }
                        break;
                    case StateType.TakePitch:
                        if (homeTeam.IsLocalPlayer)
                        {
                            hint = "You may announce that you are taking the pitch and not swing...";
                        }
                        else
                        {
                            hint = "The batter is deciding whether to take the pitch...";
                        }
                        break;
                    case StateType.RunRolls:
                    case StateType.UnopposedRunRoll:
                        // Run roll states keep whatever the panel already shows: no hint is set,
                        // and clearing shouldHidePanel stops the panel from being hidden.
                        shouldHidePanel = false;
                        break;
                    case StateType.RerollCrushRoll:
                        if (homeTeam.IsLocalPlayer)
                        {
                            hint = "You may re-roll for crush if you wish.";
                        }
                        else
                        {
                            hint = "The batter is deciding whether to re-roll for crush...";
                        }
                        break;
                }
            }

            // A hint always shows the panel; without one, the panel is hidden unless a run roll
            // state asked to keep it.
            if (hint != null)
            {
                HintLabel.text = TextHelper.ReplaceTemplates(hint);
                gameObject.SetActive(true);
            }
            else if (shouldHidePanel)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When overrideAutoRollPref is given, it replaces the stored automatic rolling preference
        /// in choosing between the tap wording and the rolling wording of dice hints.
        /// </summary>
        public void ShowHintForActivation(Activation activation, bool? overrideAutoRollPref = null)
        {
            string hint = null;
            // An activation with no team counts as not for the local player, so it gets the
            // waiting wording where there is one.
            var isForLocalPlayer = activation.Team != null && activation.Team.IsLocalPlayer;

            // Pitch token hints go only to the local player; for the other side no branch matches
            // and no hint is produced.
            if (activation is PitchTokensActivation && isForLocalPlayer)
            {
                // Hit Map (set direction/location)
                var ssa = activation as PitchTokensActivation;
                // The acting player card decides the wording: the pitcher picks the pitch, while
                // the other side guesses it.
                if (ssa.PlayerCardController.IsPitcher)
                {
                    hint = "Secretly choose the direction and location of your pitch.";
                }
                else
                {
                    hint = "Secretly choose the direction and location you think the pitch will be.";
                }
            }
            else if (activation is PitcherReliefActivation)
            {
                // Pitcher Relief
                var pra = activation as PitcherReliefActivation;
                var canGainRelief = pra.AmountOfReliefToUse > 0;
                // A null relief pitcher list counts the same as an empty one.
                var hasSecondPitcher = pra.ReliefPitchers != null && pra.ReliefPitchers.Count() > 0;

                // The three branches cover relief with a possible switch, relief alone and a
                // switch alone; with no relief to gain and no second pitcher no hint is set.
                if (canGainRelief && hasSecondPitcher)
                {
                    if (isForLocalPlayer)
                    {
                        hint = string.Format("Tap the fatigue track and confirm to gain up to {0} relief, or switch to your second pitcher.", pra.AmountOfReliefToUse);
                    }
                    else
                    {
                        hint = string.Format("The pitching team is deciding whether to gain up to {0} relief or switch to their second pitcher...", pra.AmountOfReliefToUse);
                    }
                }
                else if (canGainRelief && !hasSecondPitcher)
                {
                    if (isForLocalPlayer)
                    {
                        hint = string.Format("Tap the fatigue track and confirm to gain up to {0} relief.", pra.AmountOfReliefToUse);
                    }
                    else
                    {
                        hint = string.Format("The pitching team is deciding how to assign up to {0} relief...", pra.AmountOfReliefToUse);
                    }
                }
                else if (!canGainRelief && hasSecondPitcher)
                {
                    if (isForLocalPlayer)
                    {
                        hint = "You cannot gain relief, but you may switch to your second pitcher.";
                    }
                    else
                    {
                        hint = "The pitching team may not gain relief, but may switch to their second pitcher...";
                    }
                }
            }
            else if (activation is PitcherFatigueActivation)
            {
                var pfa = activation as PitcherFatigueActivation;

                if (isForLocalPlayer)
                {
                    // The fatigue amount from the activation appears in both wordings, so the
                    // opponent also sees how much will be applied.
                    hint = string.Format("Tap the fatigue track and confirm to apply {0} fatigue.", pfa.AmountOfFatigueToApply);
                }
                else
                {
                    hint = string.Format("The pitcher will be fatigued by {0}...", pfa.AmountOfFatigueToApply);
                }
            }
            else if (activation is HandednessActivation)
            {
                // Switch-Hitter Choice
                if (isForLocalPlayer)
                {
                    hint = "This is a switch hitter; choose which side to hit from.";
                }
                else
                {
                    hint = "The batter is choosing which side to hit from...";
                }
            }
            else if (activation is RollDiceActivation)
            {
                // Roll Dice
                var rda = activation as RollDiceActivation;
                // An explicit override wins; otherwise the "AutomaticRolling" preference is used,
                // defaulting to false. The preference is read as an argument to GetValueOrDefault,
                // so it is read even when an override is given.
                var autoroll = overrideAutoRollPref.GetValueOrDefault(PlayerPrefsX.GetBool("AutomaticRolling", false));

                // Each reason has three wordings: the opponent's roll, a tap prompt when the local
                // player rolls by hand, and a progress message when rolling is automatic. Reasons
                // not listed produce no hint.
                switch (rda.RollDiceReason)
                {
                    case RollDiceReason.PitchRoll:
                        if (!isForLocalPlayer)
                        {
                            hint = "The pitcher will roll the pitch...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the dice to roll the pitch.";
                        }
                        else
                        {
                            hint = "Rolling the pitch...";
                        }
                        break;
                    case RollDiceReason.SwingRoll:
                        if (!isForLocalPlayer)
                        {
                            hint = "The batter will roll the swing...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to roll the swing.";
                        }
                        else
                        {
                            hint = "Rolling the swing...";
                        }
                        break;
                    case RollDiceReason.CrushRoll:
                        if (!isForLocalPlayer)
                        {
                            hint = "The batter will roll to see how hard they crushed the ball...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to roll to see how hard you crushed the ball!";
                        }
                        else
                        {
                            hint = "Rolling to see how hard you crushed the ball...";
                        }
                        break;
                    case RollDiceReason.FieldingCheck:
                        if (!isForLocalPlayer)
                        {
                            hint = "The pitching team will try to prevent a home run...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to try to prevent a home run!";
                        }
                        else
                        {
                            hint = "Rolling to try to prevent a home run...";
                        }
                        break;
                    case RollDiceReason.RerollCrush:
                        if (!isForLocalPlayer)
                        {
                            hint = "The batter will re-roll for crush...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to re-roll for crush!";
                        }
                        else
                        {
                            hint = "Re-rolling for crush...";
                        }
                        break;
                    case RollDiceReason.UnopposedRunRoll:
                        if (!isForLocalPlayer)
                        {
                            hint = "The batter will make an unopposed run roll...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die for your unopposed run roll and see if you made it safe!";
                        }
                        else
                        {
                            hint = "Rolling your unopposed run roll...";
                        }
                        break;
                    case RollDiceReason.EjectionRoll:
                        if (!isForLocalPlayer)
                        {
                            hint = "The pitcher will roll to see if they are ejected...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to see if the pitcher is ejected!";
                        }
                        else
                        {
                            hint = "Rolling to see if the pitcher is ejected...";
                        }
                        break;
                    case RollDiceReason.RunRoll:
                        if (!isForLocalPlayer)
                        {
                            // Run rolls are made by both sides, so the roller's team role picks
                            // between trying to reach base safely and trying to get the runner
                            // out.
                            if (rda.Team.TeamRole == TeamRole.Batting)
                            {
                                hint = "The batter will roll to try to make it safe...";
                            }
                            else
                            {
                                hint = "The pitcher will roll to try to get the runner out...";
                            }
                        }
                        else if (!autoroll)
                        {
                            if (rda.Team.TeamRole == TeamRole.Batting)
                            {
                                hint = "Tap the die for your run roll to try to make it safe.";
                            }
                            else
                            {
                                hint = "Tap the die for your run roll to try to get the runner out.";
                            }
                        }
                        else
                        {
                            if (rda.Team.TeamRole == TeamRole.Batting)
                            {
                                hint = "Rolling to try to make it safe...";
                            }
                            else
                            {
                                hint = "Rolling to try to get the runner out...";
                            }
                        }
                        break;
                    case RollDiceReason.ChallengeCall:
                        if (!isForLocalPlayer)
                        {
                            hint = "The pitcher will roll to challenge the call...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to challenge the call.";
                        }
                        else
                        {
                            hint = "Rolling to challenge the call...";
                        }
                        break;
                    case RollDiceReason.RerollSwing:
                        if (!isForLocalPlayer)
                        {
                            hint = "The batter must reroll their swing...";
                        }
                        else if (!autoroll)
                        {
                            hint = "Tap the die to reroll your swing.";
                        }
                        else
                        {
                            hint = "Rolling the swing...";
                        }
                        break;
                }
            }

            // Without a hint the panel keeps its current text and visibility, unlike
            // ShowHintForState, which can hide it.
            if (hint != null)
            {
                HintLabel.text = TextHelper.ReplaceTemplates(hint);
                gameObject.SetActive(true);
            }
        }
    }
}

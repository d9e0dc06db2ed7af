/*
 * Turns one definition of an Ability into the matching AbilityController subclass. It copies every
 * parameter off the definition and looks up the definition's die references as live dice through
 * the GameController. It then branches on AbilityClassType: each branch checks the parameters it
 * needs and either builds its controller or logs a warning and leaves the result null. Class types
 * with no branch of their own are built by reflection, from a class name made out of the enum
 * value. Callers must be ready for null whenever the ability, the definition or a required
 * parameter is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AbilityControllerFactory
    {
        /// <summary>
        /// definitionIndex picks one entry of ability.Definitions, and ElementAt throws if the
        /// index is past the end, so it must be smaller than the number of definitions. The method
        /// returns null for a null ability, a null definition, missing parameters, a failed
        /// reflective build, or AbilityClassType.None, which matches no branch.
        /// </summary>
        public static AbilityController CreateInstance(GameController gameController, Ability ability, int definitionIndex = 0)
        {
            if(ability != null)
            {
                AbilityDefinition definition = ability.Definitions.ElementAt(definitionIndex);
                AbilityController abilityController = null;
                if (definition != null)
                {
                    // Plain values are copied straight off the definition and may be null. The
                    // three die variables start null and are only filled below, when the
                    // definition names a die.
                    IEnumerable<IDie> diceChoice = null;
                    IDie die = null;
                    IEnumerable<int> numberChoices = definition.NumberChoices;
                    int? number = definition.Number;
                    IEnumerable<AbilityType> abilityChoices = definition.AbilityChoices;
                    AndOr? andOr = definition.AndOr;
                    IDie ifDie = null;
                    IEnumerable<int> ifNaturalNumberRange = definition.IfNaturalNumberRange;
                    Handedness? ifHandedness = definition.IfHandedness;
                    AbilityType? abilityToGain = definition.AbilityToGain;
                    int? adjustment = definition.Adjustment;
                    HigherLower? higherLower = definition.HigherLower;
                    IEnumerable<PitchDicePair> ifPitchDicePairs = definition.IfPitchDicePairs;
                    PitchDicePair pitchDicePair = definition.PitchDicePair;
                    int? ifNoOneOnBaseNumber = definition.IfNoOneOnBaseNumber;
                    IEnumerable<PitchType> ifPitchTypes = definition.IfPitchTypes;

                    // The definition's die references are turned into the game's own die objects,
                    // so each controller reads and rolls the dice that are actually in play.
                    if (definition.DieChoices != null)
                    {
                        diceChoice = gameController.FindDice(definition.DieChoices);
                    }
                    if (definition.Die != null)
                    {
                        die = gameController.FindDie(definition.Die);
                    }
                    if (definition.IfDie != null)
                    {
                        ifDie = gameController.FindDie(definition.IfDie);
                    }

                    if (definition.AbilityClassType == AbilityClassType.ChooseAny)
                    {
                        if (number.HasValue && abilityChoices != null)
                        {
                            // No AndOr is passed here, so IsAnd and IsOr on the new controller
                            // both return false.
                            abilityController = new ChooseAnyAbilityController(gameController, ability, definitionIndex, number.Value, abilityChoices, null);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create ChooseAny ability because parameter \"number\" or \"abilityChoices\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.RerollPitch
                        || definition.AbilityClassType == AbilityClassType.RerollSwing)
                    {
                        // A list of dice or a single die is enough. A lone die is wrapped in a
                        // one-element array so the reroll controller always gets a collection.
                        // With one element, that controller preselects the die itself.
                        if (diceChoice != null || die != null)
                        {
                            if (diceChoice == null)
                            {
                                diceChoice = new IDie[] { die };
                            }
                            abilityController = new RerollDiceAbilityController(gameController, ability, definitionIndex, diceChoice, ifDie, ifNaturalNumberRange, ifPitchTypes);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create RerollDie ability because parameter \"die\" or \"dieChoices\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.ForceReroll)
                    {
                        // A forced reroll needs the die to reroll, the condition die and the
                        // natural-number range that gates it. ifPitchTypes is optional and may be
                        // null.
                        if (die != null && ifDie != null && ifNaturalNumberRange != null)
                        {
                            if (diceChoice == null)
                            {
                                diceChoice = new IDie[] { die };
                            }
                            abilityController = new ForceRerollAbilityController(gameController, ability, definitionIndex, die, ifDie, ifNaturalNumberRange, ifPitchTypes);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create ForceDie ability because parameter \"die\" or \"ifDie\" or \"ifNaturalNumberRange\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.AdjustControl
                        || definition.AbilityClassType == AbilityClassType.AdjustSwing
                        || definition.AbilityClassType == AbilityClassType.AdjustDie)
                    {
                        // Adjusting changes a number, so the die must be a NumericalDie. Any other
                        // kind of die is logged as invalid. numberChoices becomes the set of
                        // signed amounts the player may pick from.
                        if (die != null && die is NumericalDie && numberChoices != null)
                        {
                            NumericalDie numericalDie = (NumericalDie)die;
                            abilityController = new AdjustDieAbilityController(gameController, ability, definitionIndex, numericalDie, numberChoices);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create AdjustDie ability because parameter \"die\" or \"numberChoices\" was missing or invalid.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.FieldingChooseAny)
                    {
                        // Besides the choose-any values, this type needs an AndOr, which decides
                        // whether the choose-any part also runs, and the adjustment that is
                        // applied to fielding.
                        if (number.HasValue && abilityChoices != null && andOr.HasValue && adjustment.HasValue)
                        {
                            abilityController = new FieldingChooseAnyAbilityController(gameController, ability, definitionIndex, andOr.Value, number.Value, abilityChoices, adjustment.Value);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create FieldingChooseAny ability because parameter \"number\", \"andOr\", \"adjustment\" or \"abilityChoices\", was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.LeadOffChooseAny)
                    {
                        if (number.HasValue && abilityChoices != null && ifNoOneOnBaseNumber.HasValue)
                        {
                            abilityController = new LeadOffChooseAnyAbilityController(gameController, ability, definitionIndex, number.Value, abilityChoices, ifNoOneOnBaseNumber.Value);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create LeadOffChooseAny ability because parameter \"number\", and/or \"ifNoOneOnBase\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.GainAbilityVersusHandedness)
                    {
                        if (ifHandedness.HasValue && abilityToGain.HasValue)
                        {
                            abilityController = new GainAbilityVersusHandednessAbilityController(gameController, ability, definitionIndex, ifHandedness.Value, abilityToGain.Value);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create " + definition.AbilityClassType + " ability because parameter \"ifHandedness\" or \"abilityToGain\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.NotFallingForIt)
                    {
                        // NotFallingForIt needs only the higher-or-lower setting.
                        if (higherLower.HasValue)
                        {
                            abilityController = new NotFallingForItAbilityController(gameController, ability, definitionIndex, higherLower.Value);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create " + definition.AbilityClassType + " ability because parameter \"higherLower\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.FlipDie)
                    {
                        // Only the die is required here. ifDie and ifNaturalNumberRange are passed
                        // on even when they are null.
                        if (die != null)
                        {
                            abilityController = new FlipDieAbilityController(gameController, ability, definitionIndex, die, ifDie, ifNaturalNumberRange);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create " + definition.AbilityClassType + " ability because parameter \"die\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType == AbilityClassType.ChangeDice)
                    {
                        // Both the condition pairs and the replacement pair must be present.
                        if (ifPitchDicePairs != null && pitchDicePair != null)
                        {
                            abilityController = new ChangeDiceAbilityController(gameController, ability, definitionIndex, ifPitchDicePairs, pitchDicePair);
                        }
                        else
                        {
                            Log.Warning(ability.PlayerCard.Title + " could not create " + definition.AbilityClassType + " ability because parameter \"ifPitchDicePairs\" or \"pitchDicePair\" was missing.");
                        }
                    }
                    else if (definition.AbilityClassType != AbilityClassType.None)
                    {
                        string abilityControllerName = string.Format("Handelabra.Bot9.Engine.Controller.{0}AbilityController", definition.AbilityClassType);
                        try
                        {
                            // A type name with a namespace but no assembly name is searched for
                            // only in the executing assembly and the core library, so the class
                            // must live in this engine's assembly.
                            Type type = Type.GetType(abilityControllerName);
                            if (type != null)
                            {
                                object obj = null;
                                // Types whose enum name contains ChooseAny must offer a
                                // six-argument constructor taking AndOr, count and choices. If any
                                // of these is missing, or the choices are empty, obj stays null
                                // and the method returns null.
                                if (definition.AbilityClassType.ToString().Contains("ChooseAny"))
                                {
                                    if (andOr.HasValue && number.HasValue && abilityChoices != null && abilityChoices.Count() > 0)
                                    {
                                        obj = System.Activator.CreateInstance(type, new object[]{gameController, ability, definitionIndex, andOr.Value,
                                                number.Value, abilityChoices});
                                    }
                                }
                                else
                                {
                                    // Every other reflected type must have a constructor that
                                    // takes just (GameController, Ability, int).
                                    obj = System.Activator.CreateInstance(type, new object[] { gameController, ability, definitionIndex });
                                }

                                // The type check keeps a reflected class that is not an
                                // AbilityController from being returned.
                                if (obj != null && obj is AbilityController)
                                {
                                    abilityController = (AbilityController)obj;
                                }
                            }
                            else
                            {
                                // When no class with that name exists, the caller still gets a
                                // basic AbilityController rather than null, and the gap is only
                                // logged.
                                abilityController = new AbilityController(gameController, ability, definitionIndex, true);
                                Log.Warning("AbilityFactory does not yet support creating ability class type: " + definition.AbilityClassType);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // A missing matching constructor, or an exception thrown inside one,
                            // lands here. It is logged and the method returns null.
                            Log.Error("Could not load AbilityController for " + definition.AbilityClassType + ". Message: " + ex.Message);
                        }
                    }
                }
                else
                {
                    // ElementAt can return a null entry from the definition list. That case is
                    // logged and gives a null result.
                    Log.Warning("An ability definition for " + ability.PlayerCard.Title + " was null.");
                }
                return abilityController;
            }
            else
            {
                return null;
            }
        }
    }
}

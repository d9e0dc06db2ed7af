/*
 * Base class for abilities that modify a fixed set of dice given at construction; whether a die
 * can be modified is decided only by membership in that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class DiceModifierAbilityController : AbilityController
    {
        public DiceModifierAbilityController(GameController gameController, Ability ability, int definitionIndex, bool isOptionalWhileInEffect, IEnumerable<IDie> diceThatCanBeModified) : base(gameController, ability, definitionIndex, isOptionalWhileInEffect)
        {
            this.DiceThatCanBeModified = diceThatCanBeModified;
        }
        /// <summary>
        /// Dice that can be modified by this ability are added here.
        /// </summary>
        public IEnumerable<IDie> DiceThatCanBeModified { get; protected set; }
        public override bool DoesModifyDie(IDie die, bool requirePredictableResult)
        {
            // The requirePredictableResult flag is not consulted. Membership uses the set's
            // Contains, so it depends on the die's equality.
            return this.DiceThatCanBeModified.Contains(die);
        }
    }
}

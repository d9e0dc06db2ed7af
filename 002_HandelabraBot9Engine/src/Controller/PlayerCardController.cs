/*
 * Base controller for batter and pitcher cards. On construction it builds the card's ability
 * controllers from the red, white, double, special and trait abilities and groups them by ability
 * type, so later lookups can fetch them by type and index. It also picks which die the player
 * rolls based on whether the card is a batter or a pitcher. Subclasses supply the minimum winning
 * run roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class PlayerCardController<T> : CardController where T : IPlayerCard
    {
        public abstract int GetMinimumWinningRunRoll();

        public PlayerCardController(GameController gameController, T card)
            : base(gameController, card)
        {
            MakeAbilityControllers();
        }

        public IPlayerCard PlayerCard
        {
            get { return (IPlayerCard)Card; }
        }

        public NumericalDie NumericalDie
        {
            // Batters use the swing die and pitchers the control die; a card that is neither gets
            // null.
            get
            {
                if (IsBatter)
                    return GameController.Game.SwingDie;
                else if (IsPitcher)
                    return GameController.Game.ControlDie;
                else
                    return null;
            }
        }

        public Team Team
        {
            get { return PlayerCard.Team; }
        }

        /// <summary>
        /// A type whose factory call returns null gets no entry at all. Special is added only when
        /// at least one definition yields a controller.
        /// </summary>
        private void MakeAbilityControllers()
        {
            AbilityControllers = new Dictionary<AbilityType, IEnumerable<AbilityController>>();

            AbilityController red = AbilityControllerFactory.CreateInstance(GameController, PlayerCard.RedAbility);
            AbilityController white = AbilityControllerFactory.CreateInstance(GameController, PlayerCard.WhiteAbility);
            AbilityController dble = AbilityControllerFactory.CreateInstance(GameController, PlayerCard.DoubleAbility);

            var specials = new List<AbilityController>();
            // Each special definition gets its own controller by index, and null results are
            // skipped. So if the second of three definitions yields null, Special index 1 holds
            // the third.
            for (int i = 0; i < PlayerCard.SpecialAbility.Definitions.Count(); ++i)
            {
                var specialAbility = AbilityControllerFactory.CreateInstance(GameController, PlayerCard.SpecialAbility, i);
                if (specialAbility != null)
                    specials.Add(specialAbility);
            }
                
            AbilityController trait = AbilityControllerFactory.CreateInstance(GameController, PlayerCard.Trait);

            if (red != null)
                AbilityControllers.Add(AbilityType.Red, new AbilityController[] { red });
            if (white != null)
                AbilityControllers.Add(AbilityType.White, new AbilityController[] { white });
            if (dble != null)
                AbilityControllers.Add(AbilityType.Double, new AbilityController[] { dble });
            if (specials.Count() > 0)
                AbilityControllers.Add(AbilityType.Special, specials);
            if (trait != null)
                AbilityControllers.Add(AbilityType.Trait, new AbilityController[] { trait });
        }

        /// <summary>
        /// Returns null for a missing type or an index out of range, for example index 1 for Red,
        /// which holds at most one controller.
        /// </summary>
        public AbilityController FindAbilityController(AbilityType type, int index = 0)
        {
            if (AbilityControllers.ContainsKey(type))
            {
                var abilities = AbilityControllers[type];
                if (index < abilities.Count())
                    return abilities.ElementAt(index);
            }
            return null;
        }

        public bool IsHandedness(Handedness handedness)
        {
            return PlayerCard.PlayerCardDefinition.Handedness == handedness;
        }
    }

    /// <summary>
    /// Non-generic form for cards typed only as IPlayerCard.
    /// </summary>
    public abstract class PlayerCardController : PlayerCardController<IPlayerCard>
    {
        public PlayerCardController(GameController gameController, IPlayerCard card)
            : base(gameController, card)
        {
        }
    }
}

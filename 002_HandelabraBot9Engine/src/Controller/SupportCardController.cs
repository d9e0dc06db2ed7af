using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// A CardController for <see cref="SupportCard"/>s.
    /// </summary>
    public class SupportCardController : CardController
    {
        /// <summary>
        /// The <see cref="SupportCard"/> this <see cref="CardController"/> controls.
        /// </summary>
        public SupportCard SupportCard { get; private set; }

        /// <summary>
        /// Initializes a new <see cref="SupportCardController"/> for the given <see cref="SupportCard"/>.
        /// </summary>
        /// <param name="gameController">The <see cref="GameController"/>.</param>
        /// <param name="supportCard">The <see cref="SupportCard"/> to control.</param>
        public SupportCardController(GameController gameController, SupportCard supportCard) 
            : base(gameController, supportCard)
        {
            // This must be set before MakeAbilityControllers runs, because that method reads the
            // influences from SupportCard.
            SupportCard = supportCard;

            MakeAbilityControllers();
        }

        /// <summary>
        /// Creates the AbilityControllers dictionary that assigns AbilityType (e.g. HomeInfluence etc.) to Support card
        /// </summary>
        private void MakeAbilityControllers()
        {
            AbilityControllers = new Dictionary<AbilityType, IEnumerable<AbilityController>>();
            AbilityController homeInfluence = AbilityControllerFactory
                .CreateInstance(GameController, SupportCard.HomeInfluence, 0);
            AbilityController awayInfluence = AbilityControllerFactory
                .CreateInstance(GameController, SupportCard.AwayInfluence, 0);

            // A null controller is left out of the dictionary entirely, so callers must handle a
            // missing key rather than an empty list.
            if (homeInfluence != null)
            {
                AbilityControllers.Add(AbilityType.HomeInfluence, new List<AbilityController>() { homeInfluence });
            }
            if (awayInfluence != null)
            {
                AbilityControllers.Add(AbilityType.AwayInfluence, new List<AbilityController>() { awayInfluence });
            }
        }
    }
}

using Handelabra.Bot9.Engine.Model;
using System;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// Action to set a pitch tokens
    /// </summary>
    public class SetPitchTokensAction : GameAction
    {
        /// <summary>
        /// Creates a new set of pitch tokens action.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="pitchTokens">The token to set.</param>
        /// <param name="location">The location to set the token.</param>
        /// <param name="direcation">The direction to set the token.</param>
        /// <param name="abilitySource">Optional instigating ability.</param>
        public SetPitchTokensAction(GameController gameController, PitchTokens pitchTokens, Location location, Direction direcation, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.PitchTokens = pitchTokens;
            this.Location = location;
            this.Direction = direcation;
        }

        /// <summary>
        /// The pitch tokens to set.
        /// </summary>
        public PitchTokens PitchTokens
        {
            get;
            private set;
        }

        /// <summary>
        /// The location to set the pitch tokens to.
        /// </summary>
        public Location Location
        {
            get;
            private set;
        }

        /// <summary>
        /// The direction to set the pitch tokens to.
        /// </summary>
        public Direction Direction
        {
            get;
            private set;
        }

        /// <summary>
        /// The tokens are changed before the journal entry is written, so the journal records the
        /// values now in effect.
        /// </summary>
        public override void DoAction()
        {
            PitchTokens.SetValues(Location, Direction);
            // The entry is filed under the tokens' own team, not the team of the ability source.
            GameController.Game.Journal.RecordPitchTokenEntry(PitchTokens.Team, Location, Direction);
        }
    }
}

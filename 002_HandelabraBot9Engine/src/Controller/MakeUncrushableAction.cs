/*
 * Game action that, once run, sets the given pitch throw's result to Contact in place of whatever
 * result it held.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class MakeUncrushableAction : GameAction
    {
        public ThrowPitchAction ThrowPitchAction { get; private set; }

        public MakeUncrushableAction(GameController gameController, ThrowPitchAction action, AbilityController abilitySource)
            : base(gameController, abilitySource)
        {
            ThrowPitchAction = action;
        }

        public override void DoAction()
        {
            ThrowPitchAction.SetPitchResult(PitchResult.Contact);
        }

    }
}

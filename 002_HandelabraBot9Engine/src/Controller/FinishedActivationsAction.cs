
namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// This action has no effect on the game state. Queuing it only signals that activations are
    /// finished.
    /// </summary>
    public class FinishedActivationsAction : GameAction
    {
    	
    	public FinishedActivationsAction(GameController gameController, AbilityController abilitySource = null) 
    	: base(gameController, abilitySource)
    	{
    		
    	}
    	
    	public override void DoAction()
    	{
    		// The action is just used to indicate that the  activations are complete
    	}
    }
}

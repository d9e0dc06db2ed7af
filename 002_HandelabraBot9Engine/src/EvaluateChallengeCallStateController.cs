/*
 * Declares a controller class whose constructor does nothing and which holds no state.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine
{
    public class EvaluateChallengeCallStateController
    {
        public EvaluateChallengeCallStateController()
        {

        }
    }
}

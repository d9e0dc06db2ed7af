/*
 * A two-way choice between combining conditions with And or with Or.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum AndOr
	{
        And,
        Or,
    }
}

/*
 * A two-way choice between higher and lower.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum HigherLower
	{
        Higher,
        Lower,
    }
}

/*
 * A four-way sign choice: positive, negative, either or neither.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum PositiveNegative
	{
        Positive,
        Negative,
        Either,
        Neither,
    }
}

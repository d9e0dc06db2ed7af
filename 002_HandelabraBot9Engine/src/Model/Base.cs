/*
 * The three bases and home plate, declared in running order.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum Base
	{
        FirstBase,
        SecondBase,
        ThirdBase,
        HomePlate,
    }
}

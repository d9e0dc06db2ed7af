/*
 * Fielding positions, covering specific spots and broad groups such as Infield, Outfield, Utility,
 * and starting or relief pitcher.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum Position
	{
        Pitcher,
        Infield,
        Catcher,
        Outfield,
        LeftField,
        CenterField,
        RightField,
        FirstBase,
        SecondBase,
        ThirdBase,
        Shortstop,
        Utility,
        StartingPitcher,
        ReliefPitcher,
    }
}

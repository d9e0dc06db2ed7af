using System;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class ViewNamesTests
    {
        [Fact]
        public void EveryEnginePositionHasANameAndAnAbbreviation()
        {
            foreach (Position position in Enum.GetValues(typeof(Position)))
            {
                Assert.DoesNotContain("Unknown", GameConstants.GetPositionName(position));
                Assert.DoesNotContain("Unknown", GameConstants.GetPositionName(position, true));
            }
            Assert.Equal("SS", GameConstants.GetPositionName(Position.Shortstop, true));
        }

        [Fact]
        public void EveryEnginePlayerTypeHasAUiName()
        {
            foreach (PlayerType type in Enum.GetValues(typeof(PlayerType)))
            {
                Assert.True(GameConstants.PlayerTypeNames.ContainsKey(type), type.ToString());
            }
        }
    }
}

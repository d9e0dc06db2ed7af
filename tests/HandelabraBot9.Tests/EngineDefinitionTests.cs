/*
 * Exercises the definition parsers on inline JSON and pitch-dice text: a batter card with two
 * specials, a batter missing a required key, an ability with an unknown class type, and the
 * PitchDicePair text forms. The batter JSON omits whiteAbility, isRookie and the red ability's
 * number and die keys, so the assertions show which values come from defaults or from the class
 * type.
 */
using System;
using System.Linq;
using Boomlagoon.JSON;
using Handelabra.Bot9.Engine.Model;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class EngineDefinitionTests
    {
        const string Batter = @"{ ""identifier"": ""T"", ""expansionIdentifier"": ""E"", ""title"": ""T"", ""cardNumber"": ""001"", ""teamIdentifier"": ""X"",
            ""handedness"": ""Left"", ""position"": ""Shortstop"",
            ""redAbility"": { ""classType"": ""AdjustSwing"", ""title"": ""R"", ""body"": ""r"" },
            ""specials"": [ { ""classType"": ""NotFallingForIt"", ""title"": ""S"", ""body"": ""s"", ""higherLower"": ""higher"" },
                            { ""classType"": ""ChangeDice"", ""title"": ""S2"", ""body"": ""s2"", ""ifPitchDicePairs"": [""{S}[6]""], ""pitchDicePair"": ""C 3"" } ] }";

        [Fact]
        public void BatterDefinitionReadsKeysAndDefaultsOptionalOnes()
        {
            var definition = new BatterCardDefinition(JSONObject.Parse(Batter));

            Assert.Equal(Handedness.Left, definition.Handedness);
            Assert.Equal(Position.Shortstop, definition.Position);
            Assert.False(definition.IsRookie);
            Assert.Null(definition.WhiteAbility);
            // The red ability's JSON gives only classType, title and body, so these choices and
            // the swing die come from its AdjustSwing class type.
            Assert.Equal(new[] { 1, -1 }, definition.RedAbility.NumberChoices);
            Assert.Equal("swing", definition.RedAbility.Die);
            var specials = definition.SpecialAbilities.ToList();
            Assert.Equal(HigherLower.Higher, specials[0].HigherLower);
            // The first special lists no ifPitchTypes, which yields an empty sequence rather than
            // null.
            Assert.Empty(specials[0].IfPitchTypes);
            // "{S}[6]" gives a Strike and "C 3" a control of 3, the same text forms the theory
            // below checks.
            Assert.Equal(PitchType.Strike, specials[1].IfPitchDicePairs.Single().PitchType);
            Assert.Equal(3, specials[1].PitchDicePair.Control);
        }

        [Fact]
        public void MissingRequiredKeyThrows()
        {
            // The trailing comma is removed with the key so the remaining JSON still parses.
            var json = JSONObject.Parse(Batter.Replace(@"""position"": ""Shortstop"",", ""));

            // xUnit's Throws matches the exact type, so a subclass of Exception would fail here.
            var ex = Assert.Throws<Exception>(() => new BatterCardDefinition(json));
            Assert.Contains("position", ex.Message);
        }

        [Fact]
        public void UnknownClassTypeIsRejected()
        {
            var json = JSONObject.Parse(@"{ ""classType"": ""NoSuchAbility"", ""title"": ""t"", ""body"": ""b"" }");

            Assert.Throws<ArgumentException>(() => new AbilityDefinition("T", AbilityType.Red, json));
        }

        [Theory]
        [InlineData("{B}[1]", PitchType.Ball, 1, true)]
        [InlineData("{S}6", PitchType.Strike, 6, false)]
        [InlineData("Corner 4", PitchType.Corner, 4, false)]
        public void PitchDicePairParsesAndPrints(string text, PitchType type, int control, bool natural)
        {
            var pair = new PitchDicePair(text);

            Assert.Equal(type, pair.PitchType);
            Assert.Equal(control, pair.Control);
            Assert.Equal(natural, pair.NaturalControl);
            // Printing and reparsing is checked only to keep the pitch type.
            Assert.Equal(type, new PitchDicePair(pair.ToString()).PitchType);
        }

        [Fact]
        public void PitchTypeTextWithoutTypeIsNull()
        {
            // Text with no recognisable pitch type gives null instead of throwing.
            Assert.Null(Definition.ConvertStringToPitchType("xyz"));
        }
    }
}

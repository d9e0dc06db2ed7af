/*
 * Turns {NAME} placeholders in text into TextMeshPro sprite tags and {BR} into line breaks.
 */
using System.Text.RegularExpressions;

namespace Handelabra.Bot9.View
{
    public class TextHelper
    {
        public static string[] TemplateSpriteIndices = new string[]
        {
            "B", // 0
            "S", // 1
            "C", // 2
            "MVP", // 3
            "R", // 4
            "W", // 5
            "1", // 6
            "2", // 7
            "3", // 8
            "4", // 9
            "5", // 10
            "6" // 11
        };

        public static string ReplaceTemplates(string text, string hexColor = null)
        {
            if (hexColor == null)
            {
                hexColor = GameConstants.RedColorHex;
            }

            text = text.Replace("{BR}", System.Environment.NewLine);
            MatchEvaluator sprite = delegate(Match match)
            {
                string name = match.Value.Trim(new char[] { '{', '}' });
                // The earlier Replace only catches "{BR}" exactly, so other casings such as "{br}"
                // are turned into line breaks here.
                if (name.ToLower() == "br")
                    return System.Environment.NewLine;

                // The sprite number is what the lookup in TemplateSpriteIndices returns for the
                // name, as listed beside each entry, so {S} becomes a sprite=1 tag in the given
                // color; names not found keep their braces.
                int? index = TemplateSpriteIndices.IndexOf(name);
                if (index != null)
                    return string.Format("<sprite={0} color=#{1}>", index, hexColor);
                else
                    return match.Value;
            };

            // The lazy pattern stops at the first closing brace, so "{B}{S}" gives two matches,
            // not one.
            string pattern = @"{.*?}";
            string result = Regex.Replace(text, pattern, sprite);
            return result;
        }
    }
}

public static class GenericStringExtensions
{
    /// <summary>
    /// Returns the string with its first character upper-cased.
    /// </summary>
    public static string Capitalize(this string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return s;
        }

        return char.ToUpper(s[0]) + s.Substring(1);
    }
}

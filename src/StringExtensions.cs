/*
 * Two string extensions; the filter hands off to TextUtils.
 */
using System;
using System.Linq;

public static class StringExtensions
{
    // One filter for the whole app: TextUtils.FixAlphaNumeric.
    public static string FilterSpecialCharacters(this string value)
    {
        return TextUtils.FixAlphaNumeric(value);
    }

    public static string RemoveEmptyLinesFromString(this string value)
    {
        string[] lines = value.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        // Whitespace-only lines go too, and every break becomes \n: "a\r\n \r\nb" gives "a\nb".
        return string.Join("\n", lines.Where(line => !string.IsNullOrWhiteSpace(line)));
    }
}

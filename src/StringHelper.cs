using System.Linq;

public class StringHelper
{
	public static bool IsNullOrWhiteSpace(string value)
	{
		// Whitespace-only strings count as blank.
		return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
	}

	public static string AutoCapitalize(string value)
	{
		return string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
	}

	/// <summary>
	/// Filters a string to contain only printable characters.
	/// </summary>
	/// <param name="original">The original string to filter out unprintable characters from.</param>
	/// <param name="maxLength">The maximum number of printable characters that can be returned.</param>
	/// <returns>The original string with only printable characters.</returns>
	public static string GetPrintableCharacters(string original, int? maxLength = null)
	{
		// The filter drops symbols such as "+", "$" and "<", which are not punctuation. A negative
		// maxLength returns an empty string.
		return new string(original
			.Where(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || char.IsPunctuation(c)) // Filter the string.
			.Take(maxLength ?? original.Length).ToArray()); // Return the characters up to the maximum length.
	}
}

/*
 * Recognises a base code point followed by a selector within the range that ivsBases records for
 * that base. ivsBases maps each base to the count of selectors that start at 917760. Invalid
 * surrogates or an out-of-range index make ConvertToUtf32 throw, and that becomes a false or empty
 * result.
 */
using System.Collections.Generic;

internal static partial class IvsSequenceHelper
{
	private static readonly Dictionary<int, int> ivsBases;

	private const int MaxVariationSelector = 917999;

	public static bool TryMatchIvs(string text, int startIndex, out int length)
	{
		length = 0;
		try
		{
			int codePoint = char.ConvertToUtf32(text, startIndex);
			if (ivsBases.ContainsKey(codePoint))
			{
				int selectorCount = ivsBases[codePoint];
				string baseText = char.ConvertFromUtf32(codePoint);
				if (startIndex + baseText.Length < text.Length)
				{
					int selector = char.ConvertToUtf32(text, startIndex + baseText.Length);
					// A base with a count of 3 accepts selectors 917760 to 917762. Selectors this
					// large always take two UTF-16 units, so 2 is added.
					if (selector >= 917760 && selector < 917760 + selectorCount)
					{
						length += baseText.Length;
						length += 2;
						return true;
					}
				}
				return false;
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	public static string ReadIvsBase(string text, int startIndex, ref int length)
	{
		length = 0;
		string result = string.Empty;
		try
		{
			if (startIndex < text.Length)
			{
				int codePoint = char.ConvertToUtf32(text, startIndex);
				length = char.ConvertFromUtf32(codePoint).Length;
				if (ivsBases.ContainsKey(codePoint))
				{
					// Pairs a known base with the first selector, while length counts only the
					// base units.
					result = char.ConvertFromUtf32(codePoint) + char.ConvertFromUtf32(917760);
				}
			}
		}
		catch
		{
		}
		return result;
	}
}

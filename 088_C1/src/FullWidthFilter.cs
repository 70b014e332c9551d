/*
 * Adds three marker characters that, when they appear in a format, accept whole categories of
 * characters: full-width characters, those passing IsShiftJisChar, and those passing IsKanjiChar.
 * ExtractListedChars strips the markers into flags after the base parsing. MatchesAt tests the
 * flags before falling back to the listed characters or to the base matching.
 */
using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
using System;
using System.Text;
using C1.Win.Input;

internal class FullWidthFilter : EscapeTextFilter
{
	[Flags]
	private enum FullWidthFlags
	{
		None = 0,
		FullWidth = 1,
		Combining = 2,
		Ideographic = 4
	}

	private const char FullWidthSymbol = '\uff24';

	private const char CombiningSymbol = '\uff2d';

	private const char IdeographicSymbol = '\uff29';

	private FullWidthFlags flags;

	private bool flagsOnly;

	/// <summary>
	/// Runs before any instance exists and adds the markers to the set shared by every
	/// EscapeTextFilter type.
	/// </summary>
	static FullWidthFilter()
	{
		EscapeTextFilter.SpecialChars.Add('\uff24');
		EscapeTextFilter.SpecialChars.Add('\uff2d');
		EscapeTextFilter.SpecialChars.Add('\uff29');
	}

	public override bool MatchesAt(string text, int index, out int length)
	{
		char current = text[index];
		length = 1;
		if ((flags & FullWidthFlags.FullWidth) == FullWidthFlags.FullWidth && FullWidthFilter.IsFullWidthChar(current))
		{
			return true;
		}
		if ((flags & FullWidthFlags.Combining) == FullWidthFlags.Combining && FullWidthFilter.IsShiftJisChar(current))
		{
			return true;
		}
		if ((flags & FullWidthFlags.Ideographic) == FullWidthFlags.Ideographic && FullWidthFilter.IsKanjiChar(current))
		{
			return true;
		}
		// With a marker-only format, a character outside the flagged categories is checked against
		// CharList alone instead of the base matching.
		if (flagsOnly)
		{
			return base.CharList.Contains(current);
		}
		return base.MatchesAt(text, index, out length);
	}

	protected override string ExtractListedChars(string format)
	{
		flagsOnly = false;
		flags = FullWidthFlags.None;
		if (string.IsNullOrEmpty(format))
		{
			return format;
		}
		format = base.ExtractListedChars(format);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < format.Length; i++)
		{
			switch (format[i])
			{
			case '\uff24':
				flags |= FullWidthFlags.FullWidth;
				break;
			case '\uff2d':
				flags |= FullWidthFlags.Combining;
				break;
			case '\uff29':
				flags |= FullWidthFlags.Ideographic;
				break;
			default:
				stringBuilder.Append(format[i]);
				break;
			}
		}
		string text = stringBuilder.ToString();
		// A format holding only FullWidthSymbol leaves text empty, so flagsOnly becomes true; a
		// caret plus markers leaves "^" and does the same.
		if (text.Length == 0 || text == "^")
		{
			flagsOnly = flags != FullWidthFlags.None;
		}
		else
		{
			flagsOnly = false;
		}
		return text;
	}

	private static bool IsFullWidthChar(char value)
	{
		// Surrogate halves are rejected even when CharHelper reports them as full-width.
		if (CharHelper.IsFullWidth(value) && !char.IsSurrogate(value))
		{
			return true;
		}
		return false;
	}

	private static bool IsShiftJisChar(char value)
	{
		return ExpiredLicense2.IsShiftJisChar(value);
	}

	private static bool IsKanjiChar(char value)
	{
		return ExpiredLicense2.IsKanji(value);
	}
}

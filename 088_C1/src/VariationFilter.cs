/*
 * Adds emoji and ideographic-variation markers on top of FullWidthFilter, with its own flags and
 * flagsOnly kept apart from the base class's private ones. ExtractListedChars lets the base strip
 * the full-width markers first and then strips these two markers. MatchesAt tries emoji and
 * variation sequences, which can span several UTF-16 units, before deferring to FullWidthFilter.
 * BuildFormat turns the union of several filters' flags back into a format string.
 */
using System;
using System.Text;

internal class VariationFilter : FullWidthFilter
{
	[Flags]
	public enum VariationFlags
	{
		None = 0,
		Emoji = 1,
		Ideographic = 2
	}

	private const char EmojiSymbol = '\uff25';

	private const char VariationSymbol = '\uff36';

	private VariationFlags flags;

	private bool flagsOnly;

	static VariationFilter()
	{
		EscapeTextFilter.SpecialChars.Add('\uff36');
	}

	protected override string ExtractListedChars(string format)
	{
		flagsOnly = false;
		flags = VariationFlags.None;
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
			case '\uff25':
				flags |= VariationFlags.Emoji;
				break;
			case '\uff36':
				flags |= VariationFlags.Ideographic;
				break;
			default:
				stringBuilder.Append(format[i]);
				break;
			}
		}
		string text = stringBuilder.ToString();
		if (text.Length == 0 || text == "^")
		{
			flagsOnly = flags != VariationFlags.None;
		}
		else
		{
			flagsOnly = false;
		}
		return text;
	}

	public override bool MatchesAt(string text, int index, out int length)
	{
		length = 1;
		if ((flags & VariationFlags.Emoji) == VariationFlags.Emoji || (flags & VariationFlags.Ideographic) == VariationFlags.Ideographic)
		{
			int matchLength = 0;
			bool isEmoji = false;
			if ((flags & VariationFlags.Emoji) == VariationFlags.Emoji)
			{
				// A match reports the whole sequence length, so the caller can step past every
				// unit of the emoji or variation sequence at once.
				isEmoji = EmojiDetector.TryGetEmojiLength(text, index, out matchLength);
				if (isEmoji)
				{
					length = matchLength;
					return true;
				}
			}
			bool isIvs = false;
			if ((flags & VariationFlags.Ideographic) == VariationFlags.Ideographic)
			{
				isIvs = IvsSequenceHelper.TryMatchIvs(text, index, out matchLength);
				if (isIvs)
				{
					length = matchLength;
					return true;
				}
			}
			// With a marker-only format, a character that starts no enabled sequence is checked as
			// a single char against CharList, which also skips the full-width flag tests.
			if (flagsOnly)
			{
				return base.CharList.Contains(text[index]);
			}
			if (isEmoji)
			{
				return false;
			}
			if (isIvs)
			{
				length = 1;
			}
		}
		return base.MatchesAt(text, index, out length);
	}

	public override string ConvertFormatted(string text, int index, ref int length, out bool handled)
	{
		handled = false;
		int matchLength = 0;
		// An emoji is reported as handled, with an empty result and the emoji's length. A
		// variation sequence returns its base text and leaves handled false.
		if ((flags & VariationFlags.Emoji) == VariationFlags.Emoji && EmojiDetector.TryGetEmojiLength(text, index, out matchLength))
		{
			handled = true;
			length = matchLength;
			return string.Empty;
		}
		if ((flags & VariationFlags.Ideographic) == VariationFlags.Ideographic)
		{
			return VariationFilter.ReadIvs(text, index, ref length);
		}
		return string.Empty;
	}

	private static bool IsEmoji(string text, int index, out int length)
	{
		return EmojiDetector.TryGetEmojiLength(text, index, out length);
	}

	private static bool IsIvs(string text, int index, out int length)
	{
		return IvsSequenceHelper.TryMatchIvs(text, index, out length);
	}

	private static string ReadIvs(string text, int index, ref int length)
	{
		if (VariationFilter.IsIvs(text, index, out var matchLength))
		{
			length = matchLength;
			// Only the base character is returned, one or two units long, while length covers the
			// whole sequence including the selector.
			if (char.IsHighSurrogate(text[index]) && char.IsLowSurrogate(text[index + 1]))
			{
				return text.Substring(index, 2);
			}
			return text.Substring(index, 1);
		}
		// Without a valid selector, ReadIvsBase pairs a known base with the first selector, or
		// returns empty.
		return IvsSequenceHelper.ReadIvsBase(text, index, ref length);
	}

	public static string BuildFormat(VariationFilter[] filters)
	{
		if (filters == null || filters.Length == 0)
		{
			return string.Empty;
		}
		string text = string.Empty;
		bool hasIdeographic = false;
		bool hasEmoji = false;
		foreach (VariationFilter filter in filters)
		{
			if (filter != null)
			{
				// Each marker is added at most once, with emoji before ideographic within one
				// filter. For example, filters [Ideographic, Emoji|Ideographic] give
				// VariationSymbol then EmojiSymbol, and the loop stops once both are present.
				if ((filter.flags & VariationFlags.Emoji) == VariationFlags.Emoji && !hasEmoji)
				{
					hasEmoji = true;
					text += "\uff25";
				}
				if ((filter.flags & VariationFlags.Ideographic) == VariationFlags.Ideographic && !hasIdeographic)
				{
					hasIdeographic = true;
					text += "\uff36";
				}
				if (hasIdeographic && hasEmoji)
				{
					break;
				}
			}
		}
		return text;
	}
}

using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.Bidi
{
	/// <summary>
	/// The bidirectional class of a code point (Unicode Bidi_Class, UAX #9). Code points with a
	/// class of their own come from range tables; marks (Mn, Me) are non-spacing marks, other
	/// punctuation and symbols other neutrals, and the rest left-to-right.
	/// </summary>
	public static class UnicodeClassifier
	{
		// Pairs of first and last code point, in ascending order within each table.
		private static readonly int[] ParagraphSeparator = { 0x0A, 0x0A, 0x0D, 0x0D, 0x1C, 0x1E, 0x85, 0x85, 0x2029, 0x2029 };
		private static readonly int[] SegmentSeparator = { 0x09, 0x09, 0x0B, 0x0B, 0x1F, 0x1F };
		private static readonly int[] WhiteSpace = { 0x0C, 0x0C, 0x20, 0x20, 0x1680, 0x1680, 0x2000, 0x200A, 0x2028, 0x2028, 0x205F, 0x205F, 0x3000, 0x3000 };
		private static readonly int[] BoundaryNeutral =
		{
			0x00, 0x08, 0x0E, 0x1B, 0x7F, 0x84, 0x86, 0x9F, 0xAD, 0xAD, 0x180E, 0x180E, 0x200B, 0x200D,
			0x2060, 0x2064, 0x206A, 0x206F, 0xFEFF, 0xFEFF
		};
		private static readonly int[] EuropeanNumber =
		{
			0x30, 0x39, 0xB2, 0xB3, 0xB9, 0xB9, 0x06F0, 0x06F9, 0x2070, 0x2070, 0x2074, 0x2079, 0x2080, 0x2089,
			0x2488, 0x249B, 0xFF10, 0xFF19, 0x1D7CE, 0x1D7FF
		};
		private static readonly int[] EuropeanSeparator =
		{
			0x2B, 0x2B, 0x2D, 0x2D, 0x207A, 0x207B, 0x208A, 0x208B, 0x2212, 0x2212, 0xFB29, 0xFB29, 0xFE62, 0xFE63,
			0xFF0B, 0xFF0B, 0xFF0D, 0xFF0D
		};
		private static readonly int[] EuropeanTerminator =
		{
			0x23, 0x25, 0xA2, 0xA5, 0xB0, 0xB1, 0x058F, 0x058F, 0x0609, 0x060A, 0x066A, 0x066A, 0x09F2, 0x09F3,
			0x09FB, 0x09FB, 0x0AF1, 0x0AF1, 0x0BF9, 0x0BF9, 0x0E3F, 0x0E3F, 0x17DB, 0x17DB, 0x2030, 0x2034,
			0x20A0, 0x20CF, 0x212E, 0x212E, 0x2213, 0x2213, 0xA838, 0xA839, 0xFE5F, 0xFE5F, 0xFE69, 0xFE6A,
			0xFF03, 0xFF05, 0xFFE0, 0xFFE1, 0xFFE5, 0xFFE6
		};
		private static readonly int[] ArabicNumber =
		{
			0x0600, 0x0605, 0x0660, 0x0669, 0x066B, 0x066C, 0x06DD, 0x06DD, 0x0890, 0x0891, 0x08E2, 0x08E2,
			0x10E60, 0x10E7E
		};
		private static readonly int[] CommonSeparator =
		{
			0x2C, 0x2C, 0x2E, 0x2F, 0x3A, 0x3A, 0xA0, 0xA0, 0x060C, 0x060C, 0x202F, 0x202F, 0x2044, 0x2044,
			0xFE50, 0xFE50, 0xFE52, 0xFE52, 0xFE55, 0xFE55, 0xFF0C, 0xFF0C, 0xFF0E, 0xFF0F, 0xFF1A, 0xFF1A
		};
		// Arabic, Syriac, Thaana and their presentation forms; marks and numbers are found first.
		private static readonly int[] ArabicLetter =
		{
			0x0608, 0x0608, 0x060B, 0x060B, 0x060D, 0x060D, 0x061B, 0x064A, 0x066D, 0x066F, 0x0671, 0x06D5,
			0x06E5, 0x06E6, 0x06EE, 0x06EF, 0x06FA, 0x07BF, 0x0860, 0x08FF, 0xFB50, 0xFDFF, 0xFE70, 0xFEFE,
			0x10D00, 0x10D3F, 0x10EC0, 0x10EFF, 0x10F30, 0x10F6F, 0x1EC70, 0x1ECBF, 0x1ED00, 0x1ED4F,
			0x1EE00, 0x1EEFF
		};
		// Hebrew, NKo, Samaritan, Mandaic and the other right-to-left scripts.
		private static readonly int[] RightToLeft =
		{
			0x0590, 0x05FF, 0x07C0, 0x085F, 0x200F, 0x200F, 0xFB1D, 0xFB4F, 0x10800, 0x10FFF, 0x1E800, 0x1EFFF
		};

		public static UnicodeClass Classify(int codePoint)
		{
			switch (codePoint)
			{
				case 0x202A: return UnicodeClass.EmbedLtr;
				case 0x202B: return UnicodeClass.EmbedRtl;
				case 0x202C: return UnicodeClass.Pop;
				case 0x202D: return UnicodeClass.OverrideLtr;
				case 0x202E: return UnicodeClass.OverrideRtl;
				case 0x061C: return UnicodeClass.ArabicLetter;
			}
			if (In(ParagraphSeparator, codePoint)) return UnicodeClass.ParagraphSeparator;
			if (In(SegmentSeparator, codePoint)) return UnicodeClass.SegmentSeparator;
			if (In(WhiteSpace, codePoint)) return UnicodeClass.WhiteSpace;
			if (In(BoundaryNeutral, codePoint)) return UnicodeClass.BoundaryNeutral;
			if (In(EuropeanNumber, codePoint)) return UnicodeClass.EuropeanNumber;
			if (In(EuropeanSeparator, codePoint)) return UnicodeClass.EuropeanSeparator;
			if (In(EuropeanTerminator, codePoint)) return UnicodeClass.EuropeanTerminator;
			if (In(ArabicNumber, codePoint)) return UnicodeClass.ArabicNumber;
			if (In(CommonSeparator, codePoint)) return UnicodeClass.CommonSeparator;

			var category = codePoint >= 0 && codePoint <= 0x10FFFF && (codePoint < 0xD800 || codePoint > 0xDFFF)
				? CharUnicodeInfo.GetUnicodeCategory(char.ConvertFromUtf32(codePoint), 0)
				: UnicodeCategory.OtherNotAssigned;
			if (category == UnicodeCategory.NonSpacingMark || category == UnicodeCategory.EnclosingMark)
				return UnicodeClass.NonSpacingMark;
			if (In(ArabicLetter, codePoint)) return UnicodeClass.ArabicLetter;
			if (In(RightToLeft, codePoint)) return UnicodeClass.RightToLeft;

			switch (category)
			{
				case UnicodeCategory.OpenPunctuation:
				case UnicodeCategory.ClosePunctuation:
				case UnicodeCategory.InitialQuotePunctuation:
				case UnicodeCategory.FinalQuotePunctuation:
				case UnicodeCategory.OtherPunctuation:
				case UnicodeCategory.DashPunctuation:
				case UnicodeCategory.ConnectorPunctuation:
				case UnicodeCategory.MathSymbol:
				case UnicodeCategory.ModifierSymbol:
				case UnicodeCategory.OtherSymbol:
				case UnicodeCategory.CurrencySymbol:
					return UnicodeClass.OtherNeutral;
			}
			return UnicodeClass.LeftToRight;
		}

		private static bool In(int[] ranges, int codePoint)
		{
			for (int i = 0; i < ranges.Length; i += 2)
			{
				if (codePoint < ranges[i])
					return false;
				if (codePoint <= ranges[i + 1])
					return true;
			}
			return false;
		}
	}
}

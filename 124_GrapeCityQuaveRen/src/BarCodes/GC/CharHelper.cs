using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// Char helper.
	/// </summary>
	internal static class CharHelper
	{
		//
		// Summary:
		//     Blocks of characters defined in Unicode standard.
		[Serializable]
		internal enum Blocks
		{
			//
			// Summary:
			//     Basic Latin character block
			BASIC_LATIN = 0,
			//
			// Summary:
			//     Latin-1 Supplement character block
			LATIN_1_SUPPLEMENT = 1,
			//
			// Summary:
			//     Latin Extended-A character block
			LATIN_EXTENDED_A = 2,
			//
			// Summary:
			//     Latin Extended-B character block
			LATIN_EXTENDED_B = 3,
			//
			// Summary:
			//     IPA Extensions character block
			IPA_EXTENSIONS = 4,
			//
			// Summary:
			//     Spacing Modifier Letters character block
			SPACING_MODIFIER_LETTERS = 5,
			//
			// Summary:
			//     Combining Diacritical Marks character block
			COMBINING_DIACRITICAL_MARKS = 6,
			//
			// Summary:
			//     Greek character block
			GREEK = 7,
			//
			// Summary:
			//     Cyrillic character block
			CYRILLIC = 8,
			//
			// Summary:
			//     Armenian character block
			ARMENIAN = 9,
			//
			// Summary:
			//     Hebrew character block
			HEBREW = 10,
			//
			// Summary:
			//     Arabic character block
			ARABIC = 11,
			//
			// Summary:
			//     Syriac character block
			SYRIAC = 12,
			//
			// Summary:
			//     Thaana character block
			THAANA = 13,
			//
			// Summary:
			//     Devanagari character block
			DEVANAGARI = 14,
			//
			// Summary:
			//     Bengali character block
			BENGALI = 15,
			//
			// Summary:
			//     Gurmukhi character block
			GURMUKHI = 16,
			//
			// Summary:
			//     Gujarati character block
			GUJARATI = 17,
			//
			// Summary:
			//     Oriya character block
			ORIYA = 18,
			//
			// Summary:
			//     Tamil character block
			TAMIL = 19,
			//
			// Summary:
			//     Telugu character block
			TELUGU = 20,
			//
			// Summary:
			//     Kannada character block
			KANNADA = 21,
			//
			// Summary:
			//     Malayalam character block
			MALAYALAM = 22,
			//
			// Summary:
			//     Sinhala character block
			SINHALA = 23,
			//
			// Summary:
			//     Thai character block
			THAI = 24,
			//
			// Summary:
			//     Lao character block
			LAO = 25,
			//
			// Summary:
			//     Tibetan character block
			TIBETAN = 26,
			//
			// Summary:
			//     Myanmar character block
			MYANMAR = 27,
			//
			// Summary:
			//     Georgian character block
			GEORGIAN = 28,
			//
			// Summary:
			//     Hangul Jamo character block
			HANGUL_JAMO = 29,
			//
			// Summary:
			//     Ethiopic character block
			ETHIOPIC = 30,
			//
			// Summary:
			//     Cherokee character block
			CHEROKEE = 31,
			//
			// Summary:
			//     Unified Canadian Aboriginal Syllabics character block
			UNIFIED_CANADIAN_ABORIGINAL_SYLLABIC = 32,
			//
			// Summary:
			//     Ogham character block
			OGHAM = 33,
			//
			// Summary:
			//     Runic character block
			RUNIC = 34,
			//
			// Summary:
			//     Kumer character block
			KUMER = 35,
			//
			// Summary:
			//     Mongolian character block
			MONGOLIAN = 36,
			//
			// Summary:
			//     Latin Extended Additional character block
			LATIN_EXTENDED_ADDITIONAL = 37,
			//
			// Summary:
			//     Greek Extended character block
			GREEK_EXTENDED = 38,
			//
			// Summary:
			//     General Punctuation character block
			GENERAL_PUNCTUATION = 39,
			//
			// Summary:
			//     Superscripts and Subscripts character block
			SUPERSCRIPTS_AND_SUBSCRIPTS = 40,
			//
			// Summary:
			//     Currency Symbols character block
			CURRENCY_SYMBOLS = 41,
			//
			// Summary:
			//     Combining Marks for Symbols character block
			COMBINING_MARKS_FOR_SYMBOLS = 42,
			//
			// Summary:
			//     Letterlike Symbols character block
			LETTERLIKE_SYMBOLS = 43,
			//
			// Summary:
			//     Number Forms character block
			NUMBER_FORMS = 44,
			//
			// Summary:
			//     Arrows character block
			ARROWS = 45,
			//
			// Summary:
			//     Mathematical Operators character block
			MATHEMATICAL_OPERATORS = 46,
			//
			// Summary:
			//     Miscellaneous Technical character block
			MISCELLANEOUS_TECHNICAL = 47,
			//
			// Summary:
			//     Control Pictures character block
			CONTROL_PICTURES = 48,
			//
			// Summary:
			//     Optical Character Recognition character block
			OPTICAL_CHARACTER_RECOGNITION = 49,
			//
			// Summary:
			//     Enclosed Alphanumerics character block
			ENCLOSED_ALPHANUMERICS = 50,
			//
			// Summary:
			//     Box Drawing character block
			BOX_DRAWING = 51,
			//
			// Summary:
			//     Block Elements character block
			BLOCK_ELEMENTS = 52,
			//
			// Summary:
			//     Geometric Shapes character block
			GEOMETRIC_SHAPES = 53,
			//
			// Summary:
			//     Miscellaneous Symbols character block
			MISCELLANEOUS_SYMBOLS = 54,
			//
			// Summary:
			//     Dingbats character block
			DINGBATS = 55,
			//
			// Summary:
			//     Braille Patterns character block
			BRAILLE_PATTERNS = 56,
			//
			// Summary:
			//     CJK Radicals Supplement character block
			CJK_RADICALS_SUPPLEMENT = 57,
			//
			// Summary:
			//     Kangxi Radicals character block
			KANGXI_RADICALS = 58,
			//
			// Summary:
			//     Ideographic Description Characters character block
			IDEOGRAPHIC_DESCRIPTION_CHARACTERS = 59,
			//
			// Summary:
			//     CJK Symbols and Punctuation character block
			CJK_SYMBOLS_AND_PUNCTUATION = 60,
			//
			// Summary:
			//     Hiragana character block
			HIRAGANA = 61,
			//
			// Summary:
			//     Katakana character block
			KATAKANA = 62,
			//
			// Summary:
			//     Bopomofo character block
			BOPOMOFO = 63,
			//
			// Summary:
			//     Hangul Compatibility Jamo character block
			HANGUL_COMPATIBILITY_JAMO = 64,
			//
			// Summary:
			//     Kanbun character block
			KANBUN = 65,
			//
			// Summary:
			//     Bopomofo Extended character block
			BOPOMOFO_EXTENDED = 66,
			//
			// Summary:
			//     Enclosed CJK Letters and Months character block
			ENCLOSED_CJK_LETTERS_AND_MONTHS = 67,
			//
			// Summary:
			//     CJK Compatibility character block
			CJK_COMPATIBILITY = 68,
			//
			// Summary:
			//     CJK Unified Ideographs Extension A character block
			CJK_UNIFIED_IDEOGRAPHS_EXTENSION = 69,
			//
			// Summary:
			//     CJK Unified Ideographs character block
			CJK_UNIFIED_IDEOGRAPHS = 70,
			//
			// Summary:
			//     Yi Syllables character block
			YI_SYLLABLES = 71,
			//
			// Summary:
			//     Yi Radicals character block
			YI_RADICALS = 72,
			//
			// Summary:
			//     Hangul Syllables character block
			HANGUL_SYLLABLES = 73,
			//
			// Summary:
			//     CJK Compatibility Ideographs character block
			CJK_COMPATIBILITY_IDEOGRAPHS = 74,
			//
			// Summary:
			//     Alphabetic Presentation Forms character block
			ALPHABETIC_PRESENTATION_FORMS = 75,
			//
			// Summary:
			//     Arabic Presentation Forms-A character block
			ARABIC_PRESENTATION_FORMS_A = 76,
			//
			// Summary:
			//     Combining Half Marks character block
			COMBINING_HALF_MARKS = 77,
			//
			// Summary:
			//     CJK Compatibility Forms character block
			CJK_COMPATIBILITY_FORMS = 78,
			//
			// Summary:
			//     Small Form Variants character block
			SMALL_FORM_VARIANTS = 79,
			//
			// Summary:
			//     Arabic Presentation Forms-B character block
			ARABIC_PRESENTATION_FORMS_B = 80,
			//
			// Summary:
			//     Halfwidth and Fullwidth Forms character block
			HALFWIDTH_AND_FULLWIDTH_FORMS = 81,
			//
			// Summary:
			//     Specials character block
			SPECIALS = 82,
		}

		#region Constants
		/// <summary>
		/// The Unicode Null character.
		/// </summary>
		public const char Null = '\0';
		/// <summary>
		/// The Unicode Backspace character.
		/// </summary>
		public const char Backspace = '\b';
		/// <summary>
		/// The Unicode Tab character.
		/// </summary>
		public const char Tab = '\t';
		/// <summary>
		/// The Unicode Space character.
		/// </summary>
		public const char Space = ' ';
		#endregion

		#region Private data
		/// <summary>
		/// This array contains the initial values of blocks of characters.
		/// Each value correspond to the Blocks enum item
		/// </summary>
		private static char[] _charstarts = new char[]
		{
			'\x0000', '\x0080', '\x0100', '\x0180', '\x0250', '\x02B0', '\x0300',
			'\x0370', '\x0400', '\x0530', '\x0590', '\x0600', '\x0700', '\x0780',
			'\x0900', '\x0980', '\x0A00', '\x0A80', '\x0B00', '\x0B80', '\x0C00',
			'\x0C80', '\x0D00', '\x0D80', '\x0E00', '\x0E80', '\x0F00', '\x1000',
			'\x10A0', '\x1100', '\x1200', '\x13A0', '\x1400', '\x1680', '\x16A0',
			'\x1780', '\x1800', '\x1E00', '\x1F00', '\x2000', '\x2070', '\x20A0',
			'\x20D0', '\x2100', '\x2150', '\x2190', '\x2200', '\x2300', '\x2400',
			'\x2440', '\x2460', '\x2500', '\x2580', '\x25A0', '\x2600', '\x2700',
			'\x2800', '\x2E80', '\x2F00', '\x2FF0', '\x3000', '\x3040', '\x30A0',
			'\x3100', '\x3130', '\x3190', '\x31A0', '\x3200', '\x3300', '\x3400',
			'\x4E00', '\xA000', '\xA490', '\xAC00', '\xF900', '\xFB00', '\xFB50',
			'\xFE20', '\xFE30', '\xFE50', '\xFE70', '\xFF00', '\xFFF0'
		};

		/// <summary>
		/// Array contains initial values of half and full width blocks
		/// </summary>
		private static char[] _fullhalfblocks = new char[]
		{
			'\xFF01', '\xFF10', '\xFF1A', '\xFF21', '\xFF3B', '\xFF41',
			'\xFF5B', '\xFF61', '\xFF65', '\xFFA0', '\xFFE0', '\xFFE8'
		};

		/// <summary>
		/// Array, containing additional info about character types for half and
		/// full width blocks.
		/// Each item corresponds to '_fullhalfblocks' item.
		/// </summary>
		private static CharType[] _mwtable = new CharType[]
		{
			CharType.Punctuation | CharType.FullWidth,
			CharType.Numeric | CharType.FullWidth,
			CharType.Punctuation | CharType.FullWidth,
			CharType.UpperCase | CharType.FullWidth,
			CharType.Punctuation | CharType.FullWidth,
			CharType.LowerCase | CharType.FullWidth,
			CharType.Punctuation | CharType.FullWidth,
			CharType.FarEastPunctation,
			CharType.Katakana,
			CharType.Hangul,
			CharType.Punctuation | CharType.FullWidth,
			CharType.Symbol
		};

		/// <summary>
		/// This array contains symbols, used in quotations in Far East languages.
		/// </summary>
		private static char[] _feQuotes = new char[]
		{
			'‘', '’', '“', '”'
		};
		#endregion

		#region Public methods
		/// <summary>
		/// Returns character type.
		/// </summary>
		/// <param name="c">Character</param>
		public static CharType GetCharType(char c)
		{
			// The Unicode category gives the base type. The block then refines it and may add
			// FullWidth.
			System.Globalization.UnicodeCategory uc = System.Char.GetUnicodeCategory(c);
			CharType ct = CharType.OtherChar;
			CharHelper.Blocks block = CharHelper.BelongTo(c);
			switch (uc)
			{
				case UnicodeCategory.Control:
					ct = CharType.Control;
					break;
				case UnicodeCategory.SpaceSeparator:
					// Need to devide to Halfwidth and fullwidth:
					return CharType.Space | (c == (char)'\u3000' ? CharType.FullWidth : 0);
				case UnicodeCategory.UppercaseLetter:
					ct = CharType.UpperCase;
					break;
				case UnicodeCategory.LowercaseLetter:
					ct = CharType.LowerCase;
					break;
				case UnicodeCategory.DecimalDigitNumber:
					ct = CharType.Numeric;
					break;
				case UnicodeCategory.MathSymbol:
					ct = CharType.MathSymbol;
					break;
				case UnicodeCategory.CurrencySymbol:
					ct = CharType.Symbol;
					break;
				case UnicodeCategory.DashPunctuation:
				case UnicodeCategory.OpenPunctuation:
				case UnicodeCategory.ClosePunctuation:
				case UnicodeCategory.InitialQuotePunctuation:
				case UnicodeCategory.FinalQuotePunctuation:
					ct = CharType.Punctuation;
					break;
				case UnicodeCategory.ModifierLetter:
				case UnicodeCategory.OtherLetter:
				case UnicodeCategory.NonSpacingMark:
				case UnicodeCategory.ConnectorPunctuation:
				case UnicodeCategory.ModifierSymbol:
				case UnicodeCategory.OtherNotAssigned:
					// Letters and marks in the kana blocks get fixed types; in the
					// halfwidth/fullwidth block they use the width table. Elsewhere they stay
					// OtherChar.
					switch (block)
					{
						case Blocks.KATAKANA:
							return CharType.Katakana | CharType.FullWidth;
						case Blocks.HIRAGANA:
							return CharType.Hiragana | CharType.FullWidth;
						case Blocks.HALFWIDTH_AND_FULLWIDTH_FORMS:
							return MultiWidthDetails(c);
					}
					break;
				case UnicodeCategory.OtherSymbol:
					ct = CharType.Symbol;
					break;
				case UnicodeCategory.OtherPunctuation:
					switch (block)
					{
						case Blocks.KATAKANA:
							// The katakana middle dot is typed as katakana rather than as a
							// symbol.
							if (c.CompareTo('・') == 0)
								return CharType.Katakana | CharType.FullWidth;
							break;
						case Blocks.HALFWIDTH_AND_FULLWIDTH_FORMS:
							// The halfwidth middle dot is resolved through the width table, which
							// marks it katakana without FullWidth.
							if (c.CompareTo('･') == 0)
							{
								return MultiWidthDetails(c);
							}
							break;
					}
					ct = CharType.Symbol;
					break;
			}
			// Far-east blocks add FullWidth to any type found above.
			if (IsFarEastBlock(block, c))
				ct = ct | CharType.FullWidth;
			return ct;
		}

		public static bool IsFullWidth(char c)
		{
			Blocks block = CharHelper.BelongTo(c);
			bool result = IsFarEastBlock(block, c);
			// This block mixes both widths, so the width table overrides the block result.
			if (block == Blocks.HALFWIDTH_AND_FULLWIDTH_FORMS)
			{
				result = (MultiWidthDetails(c) & CharType.FullWidth) == CharType.FullWidth;
			}
			return result;
		}

		public static bool IsDigit(char c)
		{
			// The FullWidth bit is masked off so full-width digits also count.
			return (GetCharType(c) & ~CharType.FullWidth) == CharType.Numeric;
		}

		public static bool IsSymbol(char c)
		{
			return (GetCharType(c) & ~CharType.FullWidth) == CharType.Symbol;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Returns info about character belonging to the block.
		/// </summary>
		/// <param name="c">character code.</param>
		private static CharHelper.Blocks BelongTo(char c)
		{
			// Binary search for the last start not above c. _charstarts must stay sorted and in
			// step with the Blocks enum. Example: 'A' (0x41) gives BASIC_LATIN, and 0x3042 gives
			// HIRAGANA.
			int down = 0, up = _charstarts.Length;
			int curr = up >> 1;
			while (up - down > 1)
			{
				if (c >= _charstarts[curr])
					down = curr;
				else
					up = curr;
				curr = (up + down) >> 1;
			}
			return (Blocks)curr;
		}

		/// <summary>
		/// Returns character type information for half- and full-width symbol.
		/// </summary>
		/// <param name="c">Character.</param>
		private static CharType MultiWidthDetails(char c)
		{
			// Same search over _fullhalfblocks; characters below 0xFF01 fall to index 0. Example:
			// 0xFF21 gives UpperCase|FullWidth, and 0xFF71 gives Katakana without FullWidth.
			int down = 0, up = _fullhalfblocks.Length;
			int curr = up >> 1;
			while (up - down > 1)
			{
				if (c >= _fullhalfblocks[curr])
					down = curr;
				else
					up = curr;
				curr = (up + down) >> 1;
			}
			return _mwtable[curr];
		}

		/// <summary>
		/// This method determines if character belong to Far East.
		/// </summary>
		/// <param name="block">Unicode block.</param>
		/// <param name="c">Character code.</param>
		private static bool IsFarEastBlock(CharHelper.Blocks block, char c)
		{
			switch (block)
			{
				case CharHelper.Blocks.HANGUL_COMPATIBILITY_JAMO:
				case CharHelper.Blocks.HANGUL_JAMO:
				case CharHelper.Blocks.KANBUN:
				case CharHelper.Blocks.CJK_SYMBOLS_AND_PUNCTUATION:
				case CharHelper.Blocks.CJK_RADICALS_SUPPLEMENT:
				case CharHelper.Blocks.HIRAGANA:
				case CharHelper.Blocks.KATAKANA:
				case CharHelper.Blocks.BOPOMOFO:
				case CharHelper.Blocks.BOPOMOFO_EXTENDED:
				case CharHelper.Blocks.CJK_COMPATIBILITY:
				case CharHelper.Blocks.CJK_COMPATIBILITY_IDEOGRAPHS:
				case CharHelper.Blocks.CJK_COMPATIBILITY_FORMS:
				case CharHelper.Blocks.CJK_UNIFIED_IDEOGRAPHS:
				case CharHelper.Blocks.CJK_UNIFIED_IDEOGRAPHS_EXTENSION:
				case CharHelper.Blocks.HALFWIDTH_AND_FULLWIDTH_FORMS:
				case CharHelper.Blocks.HANGUL_SYLLABLES:
					return true;
				default:
					// Outside the listed blocks, the result depends on the current thread culture,
					// so the same character can differ between Chinese, Japanese or Korean locales
					// and others.
					switch (System.Globalization.CultureInfo.CurrentCulture.LCID)
					{
						case 0x404:
						case 0x411:
						case 0x412:
						case 0x804:
						case 0x812:
						case 0xC04:
						case 0x1004:
						case 0x1404:
							if (Array.IndexOf<char>(_feQuotes, c) != -1)
							{
								return true;
							}
							// Code page 0 is the system default ANSI code page. A character that
							// takes more than one byte there counts as full width.
							if (System.Text.Encoding.GetEncoding(0).GetByteCount(new char[] { c }) > 1)
							{
								return true;
							}
							// Under these cultures any character above 0xFF also counts as full
							// width.
							if (c > '\x00ff')
							{
								return true;
							}
							break;
					}
					return false;
			}
		}
		#endregion
	}
}

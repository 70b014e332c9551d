using System;

namespace GrapeCity.Win.Core
{
	/// <summary>
	/// Specifies character type.
	/// </summary>
	[Serializable()]
    [Flags]
	internal enum CharType
	{
		/// <summary>
		/// OtherChar
		/// </summary>
		OtherChar = 0,
		/// <summary>
		/// Control
		/// </summary>
		Control = 0x1,
		/// <summary>
		/// Numeric
		/// </summary>
		Numeric = 0x2,
		/// <summary>
		/// MathSymbol
		/// </summary>
		MathSymbol = 0x3,
		/// <summary>
		/// Symbol
		/// </summary>
		Symbol = 0x4,
		/// <summary>
		/// Punctuation
		/// </summary>
		Punctuation = 0x5,
		/// <summary>
		/// Space
		/// </summary>
		Space = 0x6,
		/// <summary>
		/// UpperCase
		/// </summary>
		UpperCase = 0x07,
		/// <summary>
		/// LowerCase
		/// </summary>
		LowerCase = 0x8,
		/// <summary>
		/// Katakana
		/// </summary>
		Katakana = 0x9,
		/// <summary>
		/// Hiragana
		/// </summary>
		Hiragana = 0xA,
		/// <summary>
		/// FarEastPunctation
		/// </summary>
		FarEastPunctation = 0xB,
		/// <summary>
		/// Hangul
		/// </summary>
		Hangul = 0xC,
		/// <summary>
		/// Uses a separate high bit, so it can be combined with any one of the type values below
		/// it, which are plain numbers and not single bits; for example Katakana | FullWidth is
		/// 0x8009.
		/// </summary>
		FullWidth = 0x8000, // CT3_WIDTHIS_FULLWIDTH
	}
}

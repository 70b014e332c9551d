using GrapeCity.Framework.Spread.InputMan.CellType;

/// <summary>
/// The width conversions the address lookups use, on the input controls' CharHelper: the address rows hold full-width
/// digits and letters and half-width katakana readings.
/// </summary>
internal static class CharConverter
{
	/// <summary>A digit of a number read from kanji, in the full-width form of the address rows.</summary>
	public static char ai(char c)
	{
		return CharHelper.ToFullWidth(c);
	}

	public static bool IsHankaku(char c)
	{
		return !CharHelper.IsFullWidth(c);
	}

	public static char ToZenkaku(char c)
	{
		return CharHelper.ToFullWidth(c);
	}

	/// <summary>Kana are what a reading keyword is normalized in.</summary>
	public static bool IsTarget(char c)
	{
		return CharHelper.IsHiragana(c) || CharHelper.IsKatakana(c);
	}

	/// <summary>Only full-width kana have another (half-width katakana) form.</summary>
	public static bool CanConvert(char c)
	{
		return CharHelper.IsFullWidth(c);
	}

	/// <summary>The half-width katakana of a kana; a voiced kana gives two characters (the kana and its mark).</summary>
	public static string Convert(char c)
	{
		return new string(CharHelper.ToHalfWidthEx(CharHelper.ToKatakana(c)));
	}
}

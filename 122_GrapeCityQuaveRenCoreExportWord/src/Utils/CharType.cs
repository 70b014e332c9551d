namespace GrapeCity.QuaveRen.Core.Export.Word.Utils
{
	/// <summary>
	/// Script class of a character, which picks the font slot of a Word run (written from its
	/// callers).
	/// </summary>
	internal enum CharType
	{
		None,
		ASCII,
		ComplexScript,
		EastAsian
	}
}

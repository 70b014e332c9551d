/*
 * Declares fill and value-classification enums, plus the theme color set and font set contracts,
 * each of which can clone itself.
 */
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    #region XlTextFormatInfo

    internal enum FillKind
    {
		Unknown,
		SolidColor,
		ColorTransparent,
		TransparentColor,
		Transparent
	}

	enum ValueClassification
	{
		Unknown,
		Zero,
		NonZero,
		Nop
	}

    internal interface IThemeColorSet
    {
		string Name { get; set; }
		/// <summary>
		/// IndexerName gives the compiled indexer the property name Colors, while C# callers still
		/// use brackets.
		/// </summary>
		[IndexerName("Colors")]
		Color2 this[ThemeColor index] { get; set; }
		int Count { get; }
		IThemeColorSet Clone();
	}

	#endregion XlTextFormatInfo

	#region XlColorizedText

	internal interface IThemeFontSet
	{
		string Name { get; set; }
		FontSet MajorFont { get; }
		FontSet MinorFont { get; }
		IThemeFontSet Clone();
	}

	#endregion XlColorizedText
}

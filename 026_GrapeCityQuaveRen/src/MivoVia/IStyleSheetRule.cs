using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using MivoVia;

namespace MivoVia
{
	#region Enums
	/// <summary>
	/// A font-style is used to set the style of the font style.
	/// </summary>
	public enum ddFontStyleTypes { Normal, Italic, Oblique, Inherit }

	/// <summary>
	/// Indicates the boldness of the font.
	/// </summary>
	public enum ddFontWeightTypes
	{
		/// <summary>
		/// The first five members have implicit values 0 to 4 and do not overlap the numeric
		/// weights from 100 up.
		/// </summary>
		Lighter,
		Bolder,
		Bold,
		Normal,
		Inherit,
		/// <summary>
		/// Numeric weights store their CSS weight as the enum value, so a cast to int gives 100 to
		/// 900 directly.
		/// </summary>
		Weight100 = 100,
		Weight200 = 200,
		Weight300 = 300,
		Weight400 = 400,
		Weight500 = 500,
		Weight600 = 600,
		Weight700 = 700,
		Weight800 = 800,
		Weight900 = 900
	}

	/// <summary>
	/// Contains the information for the line break rules applied to text.
	/// </summary>
	public enum ddKinsokuTypes
	{
		/// <summary>
		/// Numbering starts at 1, so default(ddKinsokuTypes) is 0, which is none of the named
		/// values.
		/// </summary>
		Auto = 1,
		None = 2,
		True = 3
	}
	#endregion
	#region Structures
	/// <summary>
	/// Holds a property name, value and key as plain strings and an int; an instance is not tied to
	/// the rule that holds it.
	/// </summary>
	internal struct UnknownProp
	{
		public string sPropName;
		public string sPropValue;
		public int    iPropKey;
	}
	#endregion Structures

	/// <summary>
	/// Summary description for StyleSheetRule.
	/// </summary>
	public interface IStyleSheetRule
	{
		string FontFamily { get; set; }
		float FontSize { get; set; }
		GraphicsUnit FontUnit { get; set; }
		ddFontStyleTypes FontStyle { get; set; }
		ddFontWeightTypes FontWeight { get; set; }
		ddTextDecorationTypes TextDecoration { get; set; }
		Font Font { get; set; }
		ddShrinkToFitTypes ShrinkToFit { get; set; }
		Color BackColor { get; set; }
		Color ForeColor { get; set; }
		ddTextAlignTypes TextAlign { get; set; }
		ddVerticalAlignTypes VerticalAlign { get; set; }
		ddTextJustifyTypes TextJustify { get; set; }
		ddWhiteSpaceTypes WhiteSpace { get; set; }
		ddWrapModeTypes WrapMode { get; set; }
		ddKinsokuTypes Kinsoku { get; set; }
		string CSSText { get; set; }
		/// <summary>
		/// Rules can chain to a parent rule, which lets values such as Inherit be looked up from
		/// it.
		/// </summary>
		IStyleSheetRule ParentStyleSheetRule { get; set; }
		StyleSheet ParentStyleSheet { get; }
		string ClassName { get; set; }
		CSSDeclaration Declaration { get; }
		string DdCharset { get; set; }
		ddVerticalFontStyles DdVerticalFont { get; set; }
	}
}

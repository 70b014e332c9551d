using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;
using static System.Net.Mime.MediaTypeNames;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// This interface is used to format a Single value into a string using certain specification.
	/// </summary>
	internal interface IFormatter
	{
		/// <summary>
		/// Formats a value of any type into its display text.
		/// </summary>
		string FormatText(object value);
		bool HasColor { get; }
		/// <summary>
		/// width is the space available in the cell, for formats that repeat or fill text.
		/// </summary>
		string FormatNumber(object value, double width);
		PaletteColor? GetFormatColor(object value);
		HorizontalAlignment2 GetAlignment(object value);
		string FormatCode { get; }
		INumberFormatter GetSectionInfo();
		bool IsDateFormat { get; }
	}

	/// <summary>
	/// This interface is used to format a Single value into a string using certain specification.
	/// </summary>
	internal interface INumberFormatter
	{
		bool HasCondition { get; }
		/// <summary>
		/// Formats a value and returns the formatted result together with its symbols. What the
		/// flag does is not set out here.
		/// </summary>
		FormatSymbolInfo FormatWithFlag(double value, bool flag);
		FormatSymbolInfo Format(double value);
		FormatSymbolInfo FormatWithContext(double value, INumberParser parser, double width);
		FormatSymbolInfo FormatString(string text);
		/// <summary>
		/// Returns the format parts that would be used for this value.
		/// </summary>
		IReadOnlyList<FormatPart2> GetTokens(double value);
		/// <summary>
		/// The out parameter is null when the chosen section sets no color.
		/// </summary>
		string FormatWithColor(double value, out PaletteColor? color);
		string FormatWithFlagText(double value, bool flag);
		string FormatText(double value);
		string FormatTextWithContext(double value, INumberParser parser, double width);
		string FormatPlainText(string text);
		CellFormatKind Kind { get; }
		string Pattern { get; }
		bool IsPositive(double value);
		bool IsNegative(double value);
		bool IsZero(double value);
		bool IsScientific(double value);
		PaletteColor? GetColor(double value);
		PaletteColor? GetColorByName(string text);
		HorizontalAlignment2 GetAlignmentFor(double value);
		/// <summary>
		/// The sections defined by this format.
		/// </summary>
		ParsedValueKind Sections { get; }
		/// <summary>
		/// The formatter for the section that handles this value.
		/// </summary>
		INumberFormatter GetSubFormatter(double value);
		bool HasText { get; }
		CellFormatKind GetDisplayKind(double value);
		CellFormatKind GetDisplayKindByText(string text);
	}

	/// <summary>
	/// Horizontal alignment of a value when rendering the content of a cell.
	/// </summary>
	internal enum HorizontalAlignment2
	{
		/// <summary>
		/// Align the content with the left edge of the cell.
		/// </summary>
		Left,
		/// <summary>
		/// Align the content with the center of the cell.
		/// </summary>
		Center,
		/// <summary>
		/// Align the content with the right edge of the cell.
		/// </summary>
		Right,
		/// <summary>
		/// Repeat the content to fill the width of the cell.
		/// </summary>
		Stretch
	}

	/// <summary>
	/// Parses text or a character buffer into a double. Scale and IsRounded describe how the parsed
	/// result was produced.
	/// </summary>
	internal interface INumberParser
	{
		double ParseText(string text);

		double ParseBuffer(ICharBuffer buffer);

		double Scale { get; }

		bool IsRounded { get; }
	}

	/// <summary>
	/// A read-only character source. CopyTo copies all Length characters, so the destination must
	/// hold at least Length chars.
	/// </summary>
	internal interface ICharBuffer
	{
		int Length { get; }

		/// <summary>
		/// IndexerName changes only the indexer's metadata name, seen by other .NET languages; C#
		/// callers still use [].
		/// </summary>
		[IndexerName("Chars")]
		char this[int index] { get; }

		void CopyTo(char[] destination);
	}

	internal enum PaletteColor
	{
		Black,
		White,
		Red,
		Green,
		Blue,
		Yellow,
		Magenta,
		Cyan,

		/// <summary>
		/// Color1 to Color8 are aliases that share values with the eight named colors, so Color1
		/// equals Black. A switch on this enum cannot list both an alias and its named color.
		/// </summary>
		Color1 = Black,
		Color2 = White,
		Color3 = Red,
		Color4 = Green,
		Color5 = Blue,
		Color6 = Yellow,
		Color7 = Magenta,
		Color8 = Cyan,
		/// <summary>
		/// Color9 is implicitly Cyan plus one, so Color9 to Color56 are 8 to 55 in sequence.
		/// Inserting a member above here would shift every one of them.
		/// </summary>
		Color9,
		Color10,
		Color11,
		Color12,
		Color13,
		Color14,
		Color15,
		Color16,
		Color17,
		Color18,
		Color19,
		Color20,
		Color21,
		Color22,
		Color23,
		Color24,
		Color25,
		Color26,
		Color27,
		Color28,
		Color29,
		Color30,
		Color31,
		Color32,
		Color33,
		Color34,
		Color35,
		Color36,
		Color37,
		Color38,
		Color39,
		Color40,
		Color41,
		Color42,
		Color43,
		Color44,
		Color45,
		Color46,
		Color47,
		Color48,
		Color49,
		Color50,
		Color51,
		Color52,
		Color53,
		Color54,
		Color55,
		Color56,
		/// <summary>
		/// Transparent is pinned at 255, well above Color56 (55), so growing the numbered palette
		/// does not move it.
		/// </summary>
		Transparent = 255,
	}

	/// <summary>
	/// Layout kind of a formatted result.
	/// </summary>
	internal enum CellFormatKind
	{
		/// <summary>
		/// the result contains text which may be numeric or string.
		/// </summary>
		NumberOrText,
		/// <summary>
		/// Has no doc comment, unlike its neighbours; the shown code does not say how it differs
		/// from ColorizedSections.
		/// </summary>
		Color,
		/// <summary>
		/// the result contains colorized sections.
		/// </summary>
		ColorizedSections,
		/// <summary>
		/// the result contains text which may be Date/Time or string.
		/// </summary>
		DateOrText,
		/// <summary>
		/// the result wants a multiline text layout.
		/// </summary>
		TextLayout,
		/// <summary>
		/// the result wants a multiline DateTime layout. 
		/// </summary>
		DateTimeLayout,
		/// <summary>
		/// the result represents pure text that has the multiline nature.
		/// </summary>
		General,
		/// <summary>
		/// the result represents pure text that has the multiline nature and has a general layout
		/// </summary>
		GeneralLayout,
		/// <summary>
		/// all the other layout types are supported.
		/// </summary>
		Dynamic
	}

	/// <summary>
	/// Caches formatters by format string. GetFormatterOrDefault returns a fallback where
	/// GetFormatter might fail.
	/// </summary>
	interface IFormatCache
	{
		IFormatSectionHolder Sections { get; }
		IFormatter GetFormatter(string format, InvariantFormats formats);
		IFormatter GetFormatterOrDefault(string format, InvariantFormats formats);
	}
}

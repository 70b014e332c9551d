/*
 * Holds one workbook's named cell styles and merges the layers that make up a cell's final
 * appearance. A static constructor fills a shared preset storage with fonts, fills and borders,
 * and each instance builds a table of 54 built-in style templates. A template is copied into the
 * workbook's own storage only when something first asks for it. The render paths take a cell's
 * stored style data and layer on the normal style, alternating shading, a low-layer compositor,
 * list-table or pivot formats, hyperlink colour, conditional formats and visualizers. The order of
 * those steps decides which layer wins. Range queries walk the cell, row and column style layers
 * to find the borders and formatting a whole range has in common. Pens, brushes and column and row
 * metrics are derived from the same data, scaled to 96 DPI.
 */
namespace GrapeCity.Spreadsheet
{
	using System;
	using System.Globalization;
	using System.Collections.Generic;
	using GrapeCity.Core;
	using GrapeCity.CalcEngine;
	using GrapeCity.Drawing;
	using GrapeCity.Native;
	using GrapeCity.Spreadsheet.API;
	using GrapeCity.Spreadsheet.UI;
	using GrapeCity.Spreadsheet.Conditional;
	using GrapeCity.Spreadsheet.IO.Exchangeable;
	using GrapeCity.Spreadsheet.IO.OpenXml;
	using GrapeCity.Spreadsheet.Localization;
	using GrapeCity.Spreadsheet.Skins;
	using GrapeCity.Spreadsheet.Printing;
	using GrapeCity.Spreadsheet.PivotTables;
	using System.Linq;
	using System.ComponentModel;

	/// <summary>
	/// Throughout the class, int.MinValue is the sentinel for "no id" in style data, fonts, fills,
	/// borders, number formats, differential formats and the built-in-to-storage map, and the
	/// checks depend on it. StyleFormat._attributes bits are paired as 2 font, 4 fill, 8 border, 16
	/// number format, 32 alignment, 64 protection, 128 extended data, 256 when any applyment is set
	/// and 512 a parent style id. The sign bit marks a format made only from the normal style.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Styles : IStyles, IDisposable, IExtensibleObject<Styles>
	{
		/// <summary>
		/// The two indexed colours are what conditional-format fill merging puts in when a side of
		/// a pattern has no colour of its own: 0x40 for the pattern foreground and 0x41 for the
		/// background. isEqaulBorderLine also treats indexed colour 0x40 as equal to an automatic
		/// colour.
		/// </summary>
		internal const int WINDOW_TEXT_INDEXED_COLOR = 0x40;
		internal const int WINDOW_INDEXED_COLOR = 0x41;
		internal const int CELL_COMPOSITOR = 0;
		internal const int ROW_COMPOSITOR = 1;
		/// <summary>
		/// 126 is 2+4+8+16+32+64, the font, fill, border, number format, alignment and protection
		/// bits. Normalize checks for any of them to pick NormalizeFrom over NormalizeCopy.
		/// </summary>
		internal const int ATTR_NORMALIZE = 126;
		/// <summary>
		/// Passing -1 as the border sides to the differential-format Composite or CompositeBorder
		/// overloads skips border merging entirely.
		/// </summary>
		internal const BorderSides IGNORE_COMPOSITE_BORDER = (BorderSides)(-1);
		/// <summary>
		/// Built-in ids run from 0 to 53. InitializeStyleTable fills exactly this many template
		/// slots, and RebuildLocalizedNames reads this many names from each name array.
		/// </summary>
		internal const int BUILTIN_STYLE_COUNT = 54;
		/// <summary>
		/// This equals BUILTIN_STYLE_COUNT, so it is the first id after the last built-in id, 53.
		/// </summary>
		internal const int IMPLICIT_STYLE_TABLE_STYLE_LIGHT1 = BUILTIN_STYLE_COUNT;

		/// <summary>
		/// This preset storage is shared by every instance and filled once by the static
		/// constructor. CreateStyle also checks it, so a custom style cannot reuse a name that
		/// already exists in it.
		/// </summary>
		internal static WorkbookStyleStorage _presetStorage = new WorkbookStyleStorage(null, GrapeCity.Spreadsheet.Factory.Default, true);

		/// <summary>
		/// These are per-instance template records indexed by built-in id. They become real entries
		/// in the workbook's named style storage only through AddBuildInStyleToConcreteStorage, and
		/// that call is made lazily by GetStyleId, GetNamedStyleDataID and CreateStyle.
		/// </summary>
		internal NamedStyleData[] _builtInStyleDatas;
		/// <summary>
		/// This starts at 52, which is the 54 templates minus ids 1 and 2, the two that
		/// InternNamedStyle marks hidden. CreateStyle adds one each time it unhides a built-in.
		/// IStyles.Count adds the custom style count to this value.
		/// </summary>
		internal int _builtInStyleDataVisibleCount;
		/// <summary>
		/// Maps a built-in style name to its id using ordinal case-insensitive keys. It holds
		/// localized names and also the default names that no localized name has taken, so both
		/// kinds resolve.
		/// </summary>
		internal Dictionary<string, int> _lookupBuiltInName;

		/// <summary>
		/// This is computed once in the static constructor from the width of the preset window
		/// font's "0" digit, using GetDefaultColumnWidth with padding.
		/// </summary>
		internal static int DEFAULT_COLUMN_WIDTH;
		internal const int DEFAULT_ROW_HEIGHT = 0x14;
		internal const float BORDER_THIN_SIZE = 1f;
		internal const float BORDER_MEDIUM_SIZE = 2f;
		internal const float BORDER_THICK_SIZE = 3f;

		/// <summary>
		/// Returns the normal named style's font as cached by UpdateStyleInfomation. Theme fonts
		/// there have already been resolved to render fonts.
		/// </summary>
		internal Font ControlFont
		{
			get
			{
				return _workbookStyleStorage._normalNamedFont;
			}
		}
		/// <summary>
		/// When set through AddLowLayerTableCompositor, the render paths ask this compositor for
		/// the base format instead of starting from the normal style. Alternating row and column
		/// shading is then not applied.
		/// </summary>
		IStyleFormatCompositor _lowLayerCompositor;
		/// <summary>
		/// Holds one optional compositor per CompositeSteps slot and is passed to GetCompositeInfo.
		/// While it is null, IsFlattenStyles reports true.
		/// </summary>
		internal IStyleCompositor[] _compositors;
		/// <summary>
		/// This is set by UpdateStyleInfomation from the normal font's average character width, so
		/// it stays 0 until that method runs with normalFontChanged set.
		/// </summary>
		int _pixelsPerIndent;
		/// <summary>
		/// Lazily computed caches for GetPreferredNormalLineHeight. A value of 0 or less means the
		/// height has not been computed yet. NotifyNormalFontChanged resets both fields.
		/// </summary>
		int _preferredNormalLineHeight;
		int _autoFitPreferredNormalLineHeight;
		internal WorkbookStyleStorage _workbookStyleStorage;
		internal UnitConverter _unitConverter;
		internal Theme _theme;
		internal Skin _skin;
		internal ExtensionCollection<Styles> _extensions;

		/// <summary>
		/// Fills the shared preset storage. Fonts, fills and borders are interned in a fixed order,
		/// so the ids they receive depend on this order. The default column width is also set here
		/// from a measured digit width.
		/// </summary>
		static Styles()
		{
			Font fontWindow, baseColumnFont;
			Fill fill;
			Border border;
			BorderLine borderLine;
			Theme.GetPresetFonts(out fontWindow, out baseColumnFont);
			double baseFontSize = fontWindow.Size;
			Font baseFont = fontWindow;
			// A null workbook is passed here, so measuring uses whatever graphics
			// GetMeasuringGraphics returns for null and no theme.
			float charWidth = GetMaxDigitWidth(null, ref baseFont);
			// The column width is computed from the preset window font's character set and the
			// width of its "0" digit. GetDefaultColumnWidth is given no Styles instance.
			DEFAULT_COLUMN_WIDTH = GetDefaultColumnWidth(null, fontWindow._fontCharSet, charWidth);

			// preset fonts
			fontWindow._attributes |= FontAttributes.IsStatic;
			// Only this first entry is interned with IsStatic set. The flag is cleared right
			// after, so later variants are interned without it.
			_presetStorage._fonts.Intern(fontWindow, 0);
			// From here on, one font variable is edited and interned again and again. Each entry
			// keeps every field that was not reset since the last Intern call, so changing the
			// order of these lines changes the resulting fonts.
			fontWindow._attributes &= ~FontAttributes.IsStatic;
			fontWindow._color = Color.FromThemeColor(ThemeColors.Background1, 0);
			fontWindow._fontFamily = FontFamily.Swiss;
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._color = Color.FromArgb(0xFF9C0006);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontStyle = FontStyle.Bold;
			fontWindow._color = Color.FromArgb(0xFFFA7D00);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._color = Color.FromThemeColor(ThemeColors.Background1, 0);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontStyle = FontStyle.Italic;
			fontWindow._color = Color.FromArgb(0xFF7F7F7F);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontStyle = FontStyle.Regular;
			fontWindow._color = Color.FromArgb(0xFF006100);
			_presetStorage._fonts.Intern(fontWindow, 0);
			// Heading sizes scale from the base size and round up. For a base of 11 they give 15
			// and then 13. For a base of 10 they give ceil(13.64)=14 and ceil(11.82)=12.
			fontWindow._fontSize = Math.Ceiling(baseFontSize * 15 / 11);
			fontWindow._fontStyle = FontStyle.Bold;
			fontWindow._color = Color.FromThemeColor(ThemeColors.Text2, 0);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontSize = Math.Ceiling(baseFontSize * 13 / 11);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontSize = baseFontSize;
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontStyle = FontStyle.Regular;
			fontWindow._color = Color.FromArgb(0xFF3F3F76);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._color = Color.FromArgb(0xFFFA7D00);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._color = Color.FromArgb(0xFF9C5700);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontStyle = FontStyle.Bold;
			fontWindow._color = Color.FromArgb(0xFF3F3F3F);
			_presetStorage._fonts.Intern(fontWindow, 0);
			// The column base font is sized with the same rounding at 18/11 of the base size, for
			// example 18 when the base is 11, and set to regular style before interning.
			baseColumnFont._fontSize = Math.Ceiling(baseFontSize * 18 / 11);
			baseColumnFont._fontStyle = FontStyle.Regular;
			_presetStorage._fonts.Intern(baseColumnFont, 0);
			fontWindow._fontSize = baseFontSize;
			fontWindow._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text1, 0);
			fontWindow._fontStyle = FontStyle.Bold;
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._fontStyle = FontStyle.Regular;
			fontWindow._color = Color.FromArgb(0xFFFF0000);
			_presetStorage._fonts.Intern(fontWindow, 0);
			// The single underline set here stays on the variable, so the followed-hyperlink font
			// interned next is also underlined.
			fontWindow._fontUnderline = UnderlineStyle.Single;
			fontWindow._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Hyperlink, 0);
			_presetStorage._fonts.Intern(fontWindow, 0);
			fontWindow._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.FollowedHyperlink, 0);
			_presetStorage._fonts.Intern(fontWindow, 0);

			// accent backgrounds
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0));
			// Fills are interned with a reference count of 1, while the preset fonts and borders
			// above use 0. The fills run as Accent1 to Accent6, each at tint 0, 0.8, 0.6 and 0.4,
			// which gives 24 entries in that order.
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.8));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.6));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.4));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0.8));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0.6));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0.4));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0.8));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0.6));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0.4));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0.8));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0.6));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0.4));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0.8));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0.6));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0.4));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0.8));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0.6));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0.4));
			_presetStorage._fills.Intern(ref fill, 1);

			// solid backgrounds of the built-in cell styles
			fill = new Fill(Color.FromArgb(0xFFFFC7CE));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromArgb(0xFFF2F2F2));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromArgb(0xFFA5A5A5));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromArgb(0xFFC6EFCE));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromArgb(0xFFFFCC99));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromArgb(0xFFFFEB9C));
			_presetStorage._fills.Intern(ref fill, 1);
			fill = new Fill(Color.FromArgb(0xFFFFFFCC));
			_presetStorage._fills.Intern(ref fill, 1);
			// NoFillInternal is passed by ref, so Intern may write to that shared static value.
			_presetStorage._fills.Intern(ref Fill.NoFillInternal, 1);

			// thin border on all sides
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Thin;
			borderLine._color = Color.FromArgb(0xFF7F7F7F);
			border._left = borderLine;
			border._right = borderLine;
			border._top = borderLine;
			border._bottom = borderLine;
			// Each preset border is built by starting from Border.Empty and setting only the sides
			// listed. Sides not assigned keep their Border.Empty values.
			_presetStorage._borders.Intern(border, 0);

			// thin dark border on all sides
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Thin;
			borderLine._color = Color.FromArgb(0xFF3F3F3F);
			border._left = borderLine;
			border._right = borderLine;
			border._top = borderLine;
			border._bottom = borderLine;
			_presetStorage._borders.Intern(border, 0);

			// thick bottom border in accent color
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Thick;
			borderLine._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0);
			border._left = BorderLine.NoLine;
			border._right = BorderLine.NoLine;
			border._top = BorderLine.NoLine;
			border._bottom = borderLine;
			_presetStorage._borders.Intern(border, 0);

			// thick bottom border in lighter accent color
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Thick;
			borderLine._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.499984740745262);
			border._left = BorderLine.NoLine;
			border._right = BorderLine.NoLine;
			border._top = BorderLine.NoLine;
			border._bottom = borderLine;
			_presetStorage._borders.Intern(border, 0);

			// medium bottom border in lighter accent color
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Medium;
			borderLine._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.3999755851924192);
			border._left = BorderLine.NoLine;
			border._right = BorderLine.NoLine;
			border._top = BorderLine.NoLine;
			border._bottom = borderLine;
			_presetStorage._borders.Intern(border, 0);

			// double bottom border
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Double;
			borderLine._color = Color.FromArgb(0xFFFF8001);
			border._left = BorderLine.NoLine;
			border._right = BorderLine.NoLine;
			border._top = BorderLine.NoLine;
			border._bottom = borderLine;
			_presetStorage._borders.Intern(border, 0);

			// thin light border on all sides
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Thin;
			borderLine._color = Color.FromArgb(0xFFB2B2B2);
			border._left = borderLine;
			border._right = borderLine;
			border._top = borderLine;
			border._bottom = borderLine;
			_presetStorage._borders.Intern(border, 0);

			// thin top and double bottom border in accent color
			border = Border.Empty;
			borderLine = BorderLine.NoLine;
			borderLine._style = BorderLineStyle.Double;
			borderLine._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0);
			BorderLine topLine;
			// Every field of topLine is assigned before use, because it is declared without an
			// initializer. Its size of -1 is whatever value Intern compares on.
			topLine._size = -1;
			topLine._style = BorderLineStyle.Thin;
			topLine._color = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0);
			border._left = BorderLine.NoLine;
			border._right = BorderLine.NoLine;
			border._top = topLine;
			border._bottom = borderLine;
			// This is the only preset border whose top and bottom lines differ: a thin top line
			// and a double bottom line, both in the Accent1 theme colour.
			_presetStorage._borders.Intern(border, 0);

			// border for no border
			_presetStorage._borders.Intern(Border.NoBorder, 1);
		}
		/// <summary>
		/// The order here matters. InitializeStyleTable and RebuildLocalizedNames(false) only need
		/// the workbook set and must run before the storage is created, because the false path of
		/// RebuildLocalizedNames never reads _workbookStyleStorage.
		/// </summary>
		protected internal Styles(Workbook workbook)
		{
			WorkbookSet workbookSet = workbook._workbookSet;
			InitializeStyleTable(workbookSet);
			RebuildLocalizedNames(false);
			// The workbook gets its reference to this instance before the storage is created, so
			// the storage constructor can already find workbook._styles.
			workbook._styles = this;
			_workbookStyleStorage = new WorkbookStyleStorage(workbook, workbookSet._factory, false);
			_workbookStyleStorage._workbookSet = workbookSet;
			_unitConverter = UnitConverter.DefaultInternal;
			// Starting with no compositors makes IsFlattenStyles true until InjectCompositor is
			// called.
			_compositors = null;
			_skin = Skin.Default;
		}
		protected Workbook Workbook
		{
			get
			{
				return _workbookStyleStorage._workbook;
			}
		}
		/// <summary>
		/// The base class returns -1 and has no width of its own. Subclasses may override this
		/// method.
		/// </summary>
		protected internal virtual int GetDefaultRowHeaderWidth()
		{
			return -1;
		}

		/// <summary>
		/// Measures the width of the "0" digit in pixels and scales it to 96 DPI. For example, 10.5
		/// px measured at 144 DPI becomes 10.5*96/144 = 7. At 96 DPI the value is returned
		/// unchanged.
		/// </summary>
		internal static float GetMaxDigitWidth(Workbook workbook, ref Font font)
		{
			WindowsGraphics wg = WindowsGraphics.GetMeasuringGraphics(workbook);
			float maxDigitWidthForPixel;
			maxDigitWidthForPixel = wg.MeasureText("0", ref font, TextFormatFlags.SingleLine, workbook?.Theme, out int maxDigitWidthInLogical);
			int dpi = wg.DeviceDpiY;
			if (dpi != 96)
			{
				return maxDigitWidthForPixel * 96 / dpi;
			}
			return maxDigitWidthForPixel;
		}

		/// <summary>
		/// Converts a digit width into a column width in pixels. The width is charWidth times a
		/// factor, rounded up to a multiple of 4, and 4 pixels of padding are added for
		/// non-negative input. With charWidth 7 and factor 8.43: ceil(59.01)=60, (60+3)&amp;~3=60,
		/// plus 4 gives 64. A negative charWidth uses its absolute value and adds no padding, so -7
		/// gives 60.
		/// </summary>
		internal static int GetDefaultColumnWidth(Styles styles, CharacterSet charSet, float charWidth)
		{
			float numCharFactor;
			switch (charSet)
			{
				case CharacterSet.Default:
					// For the Default character set, the factor depends on the current culture's
					// two-letter language code instead of on the font.
					string twoLetterISOLanguageName = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
					if (twoLetterISOLanguageName == "ja" || twoLetterISOLanguageName == "zh" || twoLetterISOLanguageName == "ko")
					{
						numCharFactor = 8.38f;
					}
					else
					{
						numCharFactor = 8.43f;
					}
					break;
				case CharacterSet.ShiftJis:
				case CharacterSet.Hangul:
				case CharacterSet.Gb2312:
				case CharacterSet.ChineseBig5:
					numCharFactor = 8.38f;
					break;
				default:
					numCharFactor = 8.43f;
					break;
			}
			if (charWidth >= 0)
			{
				// In C#, + binds tighter than &, so this computes (ceil+3)&~3, which rounds up to
				// the next multiple of 4 before the padding is added.
				return ((int)Math.Ceiling(charWidth * numCharFactor) + 3 & ~3) + 4/*padding*/;
			}
			else
			{
				return (int)Math.Ceiling(-charWidth * numCharFactor) + 3 & ~3;
			}
		}

		/// <summary>
		/// Builds the 54 built-in templates and their name lookup. The arguments are font, fill,
		/// border and number format ids plus the parts each style applies.
		/// </summary>
		void InitializeStyleTable(WorkbookSet workbookSet)
		{
			_builtInStyleDatas = new NamedStyleData[BUILTIN_STYLE_COUNT];
			_lookupBuiltInName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			// The number format ids of built-ins 4 and 7 depend on whether the workbook set's
			// culture LCID is 1041.
			bool isPT = workbookSet.Culture.LCID == 1041;
			// Ids 0 to 2 apply all parts. Ids 3 to 7 apply only a number format. The rest mix
			// font, fill and border.
			InternNamedStyle(workbookSet, 0, 0, 31, 8, 0, StyleFormatApplyment.All);
			InternNamedStyle(workbookSet, 1, 0, 31, 8, 0, StyleFormatApplyment.All);
			InternNamedStyle(workbookSet, 2, 0, 31, 8, 0, StyleFormatApplyment.All);
			InternNamedStyle(workbookSet, 3, 0, 31, 8, 43, StyleFormatApplyment.NumberFormat);
			InternNamedStyle(workbookSet, 4, 0, 31, 8, isPT ? 8 : 44, StyleFormatApplyment.NumberFormat);
			InternNamedStyle(workbookSet, 5, 0, 31, 8, 9, StyleFormatApplyment.NumberFormat);
			InternNamedStyle(workbookSet, 6, 0, 31, 8, 41, StyleFormatApplyment.NumberFormat);
			InternNamedStyle(workbookSet, 7, 0, 31, 8, isPT ? 6 : 42, StyleFormatApplyment.NumberFormat);
			InternNamedStyle(workbookSet, 8, 17, 0, 0, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 9, 18, 0, 0, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 10, 0, 30, 6, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 11, 16, 31, 8, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 12, 0, 0, 0, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 13, 0, 0, 0, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 14, 0, 0, 0, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 15, 14, 31, 8, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 16, 7, 31, 2, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 17, 8, 31, 3, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 18, 9, 31, 4, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 19, 9, 31, 8, 0, StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 20, 10, 28, 0, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 21, 13, 25, 1, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 22, 3, 25, 0, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 23, 4, 26, 1, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 24, 11, 31, 5, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 25, 15, 31, 7, 0, StyleFormatApplyment.Border | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 26, 6, 27, 8, 0, StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 27, 2, 24, 8, 0, StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			InternNamedStyle(workbookSet, 28, 12, 29, 8, 0, StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			// Ids 29 to 52 are generated. The fill id walks through 0 to 23 as (i-29)%24. Font id
			// 1 goes to every id with i&3==1, which means 29, 33, 37 and so on, and all others use
			// font 0.
			for (int i = 29; i <= 52; ++i)
			{
				InternNamedStyle(workbookSet, i, (i & 3) == 1 ? 1 : 0, (i - 29) % 24, 8, 0, StyleFormatApplyment.Fill | StyleFormatApplyment.Font);
			}
			InternNamedStyle(workbookSet, 53, 5, 31, 8, 0, StyleFormatApplyment.Font);

			// Set to 52 because InternNamedStyle hid ids 1 and 2 above.
			_builtInStyleDataVisibleCount = 52;
		}

		/// <summary>
		/// Reloads the cached normal style from style data 0. When the normal font changed, it also
		/// refreshes the normal named font, the cached line heights and the indent width, and those
		/// depend on the workbook's theme and measuring graphics.
		/// </summary>
		internal void UpdateStyleInfomation(bool normalFontChanged)
		{
			WorkbookStyleStorage wss = _workbookStyleStorage;
			Workbook workbook = wss._workbook;
			// Style data slot 0 is treated as the normal cell format, and a StyleFormat is rebuilt
			// from it each time this method runs.
			wss._normalStyleData = wss._styleDatas.Get(0);
			wss._normalStyleFormat = new StyleFormat(wss, ref wss._normalStyleData);

			if (normalFontChanged)
			{
				// The storage slot of the Normal built-in comes from _builtInStyleIdMap. It is not
				// looked up by name.
				int normalStyleIdStorageIndex = wss._builtInStyleIdMap[(int)BuiltInStyle.Normal];
				StyleData normalNamedStyleData = wss._namedStyleDatas.Get(normalStyleIdStorageIndex)._styleData;
				wss._normalNamedStyleData = normalNamedStyleData;
				int fontId = normalNamedStyleData._fontID;
				Font normalNamedFont = wss._fonts.Get(fontId);
				ThemeFont themeFont = normalNamedFont._themeFont;
				// For a theme font, the font is resolved to a render font and written back into
				// the font table and the normal format. The theme font id is put back afterwards,
				// so both still carry the theme link.
				if (themeFont != 0)
				{
					workbook.Theme.GetRenderFont(workbook, ref normalNamedFont);
					normalNamedFont._themeFont = themeFont;
					wss._fonts._valueLookup[fontId] = normalNamedFont;
					workbook.Theme.GetRenderFont(workbook, ref wss._normalStyleFormat._font);
					wss._normalStyleFormat._font._themeFont = themeFont;
				}
				wss._normalNamedFont = normalNamedFont;
				// Clears both line-height caches so the next GetPreferredNormalLineHeight call
				// measures again with the new font.
				NotifyNormalFontChanged();
				// This second resolve works on the local copy, so the indent below is measured
				// with the rendered face.
				if (normalNamedFont._themeFont != 0)
				{
					workbook.Theme.GetRenderFont(workbook, ref normalNamedFont);
				}

				WindowsFont windowsFont = WindowsGraphics.GetMeasuringGraphics(workbook).GetWindowsFont(normalNamedFont, 0, true);
				// The indent width is taken from the font's average character width in its outline
				// text metrics, and the native font is disposed right after.
				_pixelsPerIndent = windowsFont.GetOutlineTextMetric().otmTextMetrics.tmAveCharWidth;
				windowsFont.Dispose();

				// When the metric is 0, the width of three spaces is measured instead.
				if (_pixelsPerIndent == 0)
				{
					_pixelsPerIndent = WindowsGraphics.GetMeasuringGraphics(workbook).MeasureText("   ", ref normalNamedFont, TextFormatFlags.SingleLine, workbook.Theme, out int dummy);
				}
			}
		}

		/// <summary>
		/// Call this whenever the normal font changes. The cached heights are only recomputed when
		/// a field is 0 or less.
		/// </summary>
		internal void NotifyNormalFontChanged()
		{
			_preferredNormalLineHeight = 0;
			_autoFitPreferredNormalLineHeight = 0;
		}
		/// <summary>
		/// Returns a cached row height for the normal named font and computes it on first use. The
		/// autoFit flag chooses which of the two separate caches is used. Both are computed from a
		/// copy of the font reset with a fixed attribute mask.
		/// </summary>
		internal int GetPreferredNormalLineHeight(bool autoFit = false)
		{
			if (autoFit)
			{
				int autoFitPreferredNormalLineHeight = _autoFitPreferredNormalLineHeight;
				if (autoFitPreferredNormalLineHeight <= 0)
				{
					var normalFont = _workbookStyleStorage._normalNamedFont;
					// Reset is applied to a local copy, so the cached _normalNamedFont keeps its
					// attributes.
					normalFont.Reset((FontAttributes)(-2147482368));
					_autoFitPreferredNormalLineHeight = autoFitPreferredNormalLineHeight = GetPreferredRowHeight(ref normalFont);
				}
				return autoFitPreferredNormalLineHeight;
			}
			else
			{
				int workbookPreferredNormalLineHeight = this._preferredNormalLineHeight;
				if (workbookPreferredNormalLineHeight <= 0)
				{
					var normalFont = _workbookStyleStorage._normalNamedFont;
					normalFont.Reset((FontAttributes)(-2147482368));
					this._preferredNormalLineHeight = workbookPreferredNormalLineHeight = GetPreferredRowHeight(ref normalFont);
				}
				return workbookPreferredNormalLineHeight;
			}
		}
		/// <summary>
		/// Creates a native font, asks the measuring graphics for its preferred row height and
		/// scales the result to 96 DPI, rounding up. For example, 30 px at 144 DPI gives
		/// ceil(20.0)=20. The native font is deleted before returning.
		/// </summary>
		protected internal virtual int GetPreferredRowHeight(ref Font font, bool autoFit = false)
		{
			WindowsGraphics wg = WindowsGraphics.GetMeasuringGraphics(_workbookStyleStorage._workbook);
			WindowsFont windowsFont = wg.GetWindowsFont(font, 0, true);

			int h = wg.GetPreferredRowHeight(windowsFont);
			int dpi = wg.DeviceDpiY;
			if (dpi != 96)
			{
				h = (int)Math.Ceiling(h * 96f / dpi);
			}
			wg.Delete(windowsFont);
			return h;
		}

		/// <summary>
		/// Puts a compositor into the slot for the given step. The five-slot array is created on
		/// first use, and replacing a slot overwrites the earlier compositor.
		/// </summary>
		internal void InjectCompositor(CompositeSteps step, IStyleCompositor styleCompositor)
		{
			IStyleCompositor[] compositors = _compositors;
			if (compositors == null)
			{
				_compositors = compositors = new IStyleCompositor[5];
			}
			compositors[(int)step] = styleCompositor;
		}
		/// <summary>
		/// Clears one step's compositor. When every slot is empty, the array is dropped so
		/// IsFlattenStyles becomes true again. A call made before any injection does nothing.
		/// </summary>
		internal void RejectCompositor(CompositeSteps step)
		{
			IStyleCompositor[] compositors = _compositors;
			if (compositors != null)
			{
				compositors[(int)step] = null;
				for (int i = 0; i < compositors.Length; ++i)
				{
					if (compositors[i] != null)
					{
						return;
					}
				}
				_compositors = null;
			}
		}

		public StyleFormat NormalStyle
		{
			get
			{
				return _workbookStyleStorage._normalStyleFormat;
			}
		}

		/// <summary>
		/// You want to execute styling with the high frequency, can access to the normal style directly to avoid the boxing cost.
		/// </summary>
		/// <returns> A reference variable referring to the CLR normal style. </returns>
		public ref StyleFormat GetNormalStyleRef()
		{
			// A write through this reference changes the workbook's shared normal format, which
			// every render path uses as its base layer.
			return ref _workbookStyleStorage._normalStyleFormat;
		}

		public NumberFormat GetNumberFormat(int id)
		{
			return _workbookStyleStorage._numberFormats.Get(id);
		}
		/// <summary>
		/// Compares the given font with the normal format's font through Font.Equals.
		/// </summary>
		public bool IsSameAsNormalFont(ref Font font)
		{
			return _workbookStyleStorage._normalStyleFormat._font.Equals(ref font);
		}

		/// <summary>
		/// The rule depends on the normal fill's pattern type. None and Automatic only need the
		/// same type. Solid also compares the pattern colour. Hatch patterns compare the type and
		/// both colours.
		/// </summary>
		public bool IsSameAsNormalFill(ref Fill fill)
		{
			Fill normalFill = _workbookStyleStorage._normalStyleFormat._fill;
			switch (normalFill._patternType)
			{
				case PatternType.None:
					return fill._patternType == PatternType.None;
				case PatternType.Automatic:
					return fill._patternType == PatternType.Automatic;
				case PatternType.Solid:
					if (fill._patternType == PatternType.Solid)
					{
						return normalFill._patternColor.Equals(ref fill._patternColor);
					}
					return false;
				case PatternType.LinearGradient:
				case PatternType.RectangularGradient:
					// For gradient patterns, only the interned gradient effect id is compared.
					return normalFill._gradientEffectId == fill._gradientEffectId;
				default:
					return
					normalFill._patternType == fill._patternType
						&& normalFill._patternColor.Equals(ref fill._patternColor)
						&& normalFill._backgroundColor.Equals(ref fill._backgroundColor);
			}
		}


		public int PixelsPerIndent
		{
			get
			{
				return this._pixelsPerIndent;
			}
		}

		/// <summary>
		/// A style that is not a NamedStyleImpl, including null, counts as not hidden.
		/// </summary>
		public static bool IsHidden(IStyle style)
		{
			NamedStyleImpl namedStyle = style as NamedStyleImpl;
			return namedStyle != null && namedStyle.Hidden;
		}

		/// <summary>
		/// Builds one template and records its name. Because the name dictionary uses Add, a second
		/// built-in with the same name, ignoring case, throws.
		/// </summary>
		void InternNamedStyle(WorkbookSet workbookSet, int builtInID, int fontId, int fillId, int borderId, int numFmtId, StyleFormatApplyment applyment)
		{
			NamedStyleData namedStyleData = NamedStyleData.Empty;
			// The unsigned cast makes this true only for ids 1 and 2. For id 0, 0-1 wraps to
			// uint.MaxValue.
			if ((uint)(builtInID - 1) <= 1u)
			{
				namedStyleData._state |= NamedStyleDataState.Hidden;
			}
			namedStyleData._styleData._fontID = fontId;
			namedStyleData._styleData._fillID = fillId;
			namedStyleData._styleData._borderID = borderId;
			namedStyleData._styleData._numberFormatID = numFmtId;
			// Localized names come from the language package when it has them, otherwise from the
			// default name array, indexed by built-in id.
			namedStyleData._styleData._name = (workbookSet.LanguagePackage.BuiltInStyleNames ?? LanguagePackage.DefaultBuiltInStyleNames)[builtInID];
			namedStyleData._builtInID = builtInID;
			namedStyleData._styleData._applyment = applyment;
			// Only the Alignment and Protection bits of the applyment are checked. A style that
			// applies alignment gets the culture default alignment, and one that applies
			// protection gets CellProtection.ImportEmpty.
			switch (applyment & (StyleFormatApplyment.Alignment | StyleFormatApplyment.Protection))
			{
				case StyleFormatApplyment.Alignment:
					namedStyleData._styleData._alignment = DefaultAlignment(workbookSet);
					break;
				case StyleFormatApplyment.Protection:
					namedStyleData._styleData._protection = CellProtection.ImportEmpty;
					break;
				case StyleFormatApplyment.Alignment | StyleFormatApplyment.Protection:
					namedStyleData._styleData._alignment = DefaultAlignment(workbookSet);
					namedStyleData._styleData._protection = CellProtection.ImportEmpty;
					break;
			}
			_builtInStyleDatas[builtInID] = namedStyleData;
			_lookupBuiltInName.Add(namedStyleData._styleData._name, builtInID);
		}

		/// <summary>
		/// Returns ImportEmpty alignment, with vertical centring added only when the culture LCID
		/// is 1041. A null workbook set gives plain ImportEmpty.
		/// </summary>
		public static Alignment DefaultAlignment(IWorkbookSet workbookSet)
		{
			Alignment alignment = Alignment.ImportEmpty;
			if (workbookSet != null && workbookSet.Culture.LCID == 1041)
			{
				alignment.VAlignment = VerticalAlignment.Center;
			}
			return alignment;
		}

		/// <summary>
		/// The public overloads intern the fill with a reference count of 1 and discard its id. The
		/// internal overloads let the caller choose the count and get the id back.
		/// </summary>
		public Fill CreateGradientFill(double top, double left, double bottom, double right, Color color1, Color color2)
		{
			int fillId;
			return CreateGradientFill(top, left, bottom, right, color1, color2, 1, out fillId);
		}

		internal Fill CreateGradientFill(double top, double left, double bottom, double right, Color color1, Color color2, int refCount, out int fillId)
		{
			GradientFillEffect gradientFillEffect
				= GradientFillEffect.Create(top, left, bottom, right, color1, color2);
			// The gradient effect is always interned with a reference count of 0. The fill holds
			// the effect id, and two corner-based overloads use the RectangularGradient pattern.
			Fill fill = new Fill(_workbookStyleStorage._gradientFillEffects.Intern(ref gradientFillEffect, 0), PatternType.RectangularGradient);
			fillId = _workbookStyleStorage._fills.Intern(ref fill, refCount);
			return fill;
		}

		public Fill CreateGradientFill(double top, double left, double bottom, double right, GradientStop[] gradientStops)
		{
			GradientFillEffect gradientFillEffect
				= GradientFillEffect.Create(top, left, bottom, right, gradientStops);
			Fill fill = new Fill(_workbookStyleStorage._gradientFillEffects.Intern(ref gradientFillEffect, 0), PatternType.RectangularGradient);
			_workbookStyleStorage._fills.Intern(ref fill, 1);
			return fill;
		}

		public Fill CreateGradientFill(double degree, Color color1, Color color2)
		{
			int fillId;
			return CreateGradientFill(degree, color1, color2, 1, out fillId);
		}
		internal Fill CreateGradientFill(double degree, Color color1, Color color2, int refCount, out int fillId)
		{
			GradientFillEffect gradientFillEffect
				= GradientFillEffect.Create(degree, color1, color2);
			Fill fill = new Fill(_workbookStyleStorage._gradientFillEffects.Intern(ref gradientFillEffect, 0), PatternType.LinearGradient);
			fillId = _workbookStyleStorage._fills.Intern(ref fill, refCount);
			return fill;
		}

		public Fill CreateGradientFill(double degree, GradientStop[] gradientStops)
		{
			GradientFillEffect gradientFillEffect
				= GradientFillEffect.Create(degree, gradientStops);
			Fill fill = new Fill(_workbookStyleStorage._gradientFillEffects.Intern(ref gradientFillEffect, 0), PatternType.LinearGradient);
			_workbookStyleStorage._fills.Intern(ref fill, 1);
			return fill;
		}
		public Fill CreateGradientFill(GradientFillEffect gradientFillEffect)
		{
			Fill fill = new Fill(_workbookStyleStorage._gradientFillEffects.Intern(ref gradientFillEffect, 0), gradientFillEffect._gradientType == GradientType.Linear ? PatternType.LinearGradient : PatternType.RectangularGradient);
			_workbookStyleStorage._fills.Intern(ref fill, 1);
			return fill;
		}
		internal Fill CreateGradientFill(ref GradientFillEffect gradientFillEffect, int refCount)
		{
			Fill fill = new Fill(_workbookStyleStorage._gradientFillEffects.Intern(ref gradientFillEffect, 0), gradientFillEffect._gradientType == GradientType.Linear ? PatternType.LinearGradient : PatternType.RectangularGradient);
			_workbookStyleStorage._fills.Intern(ref fill, refCount);
			return fill;
		}

		public GradientFillEffect GetGradientEffect(Fill fill)
		{
			return _workbookStyleStorage._gradientFillEffects.Get(fill._gradientEffectId);
		}

		/// <summary>
		/// int.MinValue as the id means this differential format is not yet stored in the
		/// workbook's table.
		/// </summary>
		public DifferentialFormat CreateDifferentialFormat()
		{
			return new DifferentialFormat(_workbookStyleStorage._differentialFormats, int.MinValue);
		}

		/// <summary>
		/// The base implementation formats with the workbook set's language package and no
		/// conversion mode. Subclasses may override it.
		/// </summary>
		internal virtual IFormatter GetFormatter(ref NumberFormat numFmt, CultureInfo culture)
		{
			return numFmt.GetFormatterInternal(_workbookStyleStorage._numberFormats, culture, _workbookStyleStorage._workbookSet.LanguagePackage, NumberFormatConvertMode.None);
		}
		internal IFormatter GetFormatter(int numberFormatId, CultureInfo culture)
		{
			return GetFormatter(ref _workbookStyleStorage._numberFormats.GetRef(numberFormatId), culture);
		}
		/// <summary>
		/// The base class ignores belowNumFmtId and formats with numberFormatId alone.
		/// </summary>
		internal virtual IFormatter GetFormatter(int numberFormatId, int belowNumFmtId, CultureInfo culture)
		{
			return GetFormatter(numberFormatId, culture);
		}
		/// <summary>
		/// The base class ignores the cell, row and column style ids and returns the General
		/// formatter for the culture.
		/// </summary>
		internal virtual IFormatter GetGeneralFormatter(Worksheet worksheet, int cellStyleID, int rowStyleID, int columnNumberFormatId, CultureInfo culture)
		{
			return Formatter.GetGeneral(culture, worksheet._workbookSet.LanguagePackage, worksheet._workbookSet);
		}

		public IFormatter GeneralFormatter
		{
			get
			{
				WorkbookSet workbookSet = _workbookStyleStorage._workbookSet;
				return Formatter.GetGeneral(workbookSet.Culture, workbookSet.LanguagePackage, workbookSet);
			}
		}

		#region IStyles :

		/// <summary>
		/// The name is passed on to CreateStyle, which returns null for a blank name or one already
		/// in use.
		/// </summary>
		public IStyle Add(string name, string duplicatedStyle = null)
		{
			return CreateStyle(name, duplicatedStyle);
		}
		/// <summary>
		/// Hidden built-ins are not counted, so indexing past Count returns null.
		/// </summary>
		int IStyles.Count
		{
			get { return _builtInStyleDataVisibleCount + _workbookStyleStorage._namedStyleDatas.CustomStyleCount; }
		}

		public int BuiltInVisibleCount
		{
			get
			{
				return _builtInStyleDataVisibleCount;
			}
		}
		/// <summary>
		/// Visible built-ins come first, in id order, followed by live custom styles, meaning those
		/// with a reference count above 0 and no built-in id. A negative or out-of-range index
		/// gives null.
		/// </summary>
		IStyle IStyles.this[int index]
		{
			get
			{
				NamedStyleData[] builtInNamedStyleDatas = this._builtInStyleDatas;
				int nonHiddenBuiltInNamedStyleCount = 0;
				WorkbookStyleStorage wss = this._workbookStyleStorage;
				NamedStyleData[] namedStyleDatas = wss._namedStyleDatas._valueLookup;
				for (int i = 0; i < builtInNamedStyleDatas.Length; ++i)
				{
					// If a built-in has already been copied into storage, its stored Hidden flag
					// decides. Otherwise the template's flag decides.
					int customStyleIndexed = wss._builtInStyleIdMap[i];
					if (customStyleIndexed == int.MinValue)
					{
						if (builtInNamedStyleDatas[i].Hidden)
						{
							continue;
						}
					}
					else
					{
						if (namedStyleDatas[customStyleIndexed].Hidden)
						{
							continue;
						}
					}
					if (index == nonHiddenBuiltInNamedStyleCount)
					{
						// GetStyle may copy the built-in into workbook storage as a side effect of
						// this getter.
						return GetStyle((BuiltInStyle)i);
					}
					++nonHiddenBuiltInNamedStyleCount;
				}
				// Built-in positions are subtracted so the index counts only custom styles. For
				// example, with 52 visible built-ins, index 53 becomes 1, which is the second live
				// custom entry.
				index -= nonHiddenBuiltInNamedStyleCount;
				NamedStyleDataStorage namedStyleDataStorage = this._workbookStyleStorage._namedStyleDatas;
				namedStyleDatas = namedStyleDataStorage._valueLookup;
				long[] refCounts = namedStyleDataStorage._refCounts;
				int namedStyleDataCount = namedStyleDataStorage._valuesLength;

				if (index < namedStyleDataCount)
				{
					for (int i = 0; i < namedStyleDataCount; ++i)
					{
						if (refCounts[i] > 0 && namedStyleDatas[i]._builtInID == int.MinValue)
						{
							// The index is decremented on each custom entry and matches when it
							// reaches -1, so index 0 returns the first live custom style.
							if ((index -= 1) == -1)
							{
								return new NamedStyleImpl(i, this, null);
							}
						}
					}
				}
				return null;
			}
		}

		void IStyles.Merge(IWorkbook wb, YesNoCancel overwrite)
		{
			Merge(wb, overwrite);
		}

		/// <summary>
		/// Imports named styles from the given workbook into this one. Custom styles to import are
		/// chosen according to duplicate. Then every built-in the other workbook has copied to
		/// storage and not hidden is imported with replace, and finally the chosen custom styles
		/// are imported without replacing.
		/// </summary>
		public void Merge(IWorkbook workbook, YesNoCancel duplicate, bool replace = false)
		{
			// Despite the variable names, this reads the storage of the passed workbook, which is
			// the source. namedStyleStorageOfSorce is this workbook's storage and receives the
			// imports.
			WorkbookStyleStorage workbookStyleStorageOfTargetStyles = ((Workbook)workbook)._styles._workbookStyleStorage;
			NamedStyleDataStorage namedStyleDataStorage = workbookStyleStorageOfTargetStyles._namedStyleDatas;
			NamedStyleData[] namedStyleDatas = namedStyleDataStorage._valueLookup;
			long[] refCounts = namedStyleDataStorage._refCounts;
			int namedStyleDataCount = namedStyleDataStorage._valuesLength;
			var duplicatedIds = new DynamicArray<int>(0);
			NamedStyleDataStorage namedStyleStorageOfSorce = _workbookStyleStorage._namedStyleDatas;
			for (int i = 0; i < namedStyleDataCount; ++i)
			{
				if (refCounts[i] > 0 && namedStyleDatas[i]._builtInID == int.MinValue)
				{
					// With Yes every custom style is queued. With No, names already in this
					// workbook are skipped. With Cancel, any name clash returns before anything is
					// imported, because the imports only happen after this loop.
					switch (duplicate)
					{
						case YesNoCancel.Yes:
							duplicatedIds.Add(i);
							break;
						case YesNoCancel.No:
							if (CheckIdentity(namedStyleDatas[i]._styleData._name, out int _))
							{
								// do nothing
							}
							else
							{
								duplicatedIds.Add(i);
							}
							break;
						case YesNoCancel.Cancel:
							if (CheckIdentity(namedStyleDatas[i]._styleData._name, out int _))
							{
								return;
							}
							else
							{
								duplicatedIds.Add(i);
							}
							break;
					}
				}
			}
			// Built-ins are imported before custom styles, and only those the source workbook has
			// already copied to storage and not hidden.
			foreach (int builtInStyleId in workbookStyleStorageOfTargetStyles._builtInStyleIdMap)
			{
				if (builtInStyleId != int.MinValue && !namedStyleDatas[builtInStyleId].Hidden)
				{
					namedStyleStorageOfSorce.Import(workbookStyleStorageOfTargetStyles, builtInStyleId, true, replace);
				}
			}
			{
				// The queued custom styles are imported in source storage order, always with
				// replace set to false.
				int[] duplicatedIdArray = duplicatedIds._innerArray;
				for (int i = 0, len = duplicatedIds._size; i != len; ++i)
				{
					namedStyleStorageOfSorce.Import(workbookStyleStorageOfTargetStyles, duplicatedIdArray[i], true, false);
				}
			}
		}

		IStyle IStyles.this[string name]
		{
			get
			{
				return GetStyle(name);
			}
		}

		IStyle IStyles.this[BuiltInStyle builtInStyle]
		{
			get
			{
				return GetStyle(builtInStyle);
			}
		}

		#endregion

		/// <summary>
		/// Creates a custom named style, or unhides a built-in when the name belongs to one. It
		/// returns null when the name is blank after trimming, or when a built-in of that name is
		/// already in storage. It also returns null when a named style with that name exists here
		/// or in the preset storage.
		/// </summary>
		internal IStyle CreateStyle(string name, string duplicatedStyle, int duplicatedStyleId = int.MinValue)
		{
			// The name is trimmed before any lookup, so " Note " and "Note" resolve the same way.
			if (string.IsNullOrEmpty(name) || (name = name.Trim()).Length == 0)
			{
				return null;
			}
			WorkbookStyleStorage wss = _workbookStyleStorage;
			BuiltInStyle tempBuiltInStyle;

			// Built-in names, localized or default and compared ignoring case, never produce a
			// custom style.
			if (TryGetBuiltInStyle(name, out tempBuiltInStyle))
			{
				var builtInStyle = _lookupBuiltInName[name];
				var customStyleId = wss._builtInStyleIdMap[builtInStyle];
				// A built-in already in storage counts as existing, so null tells the caller
				// nothing new was created.
				if (customStyleId >= 0)
				{
					return null;
				}
				ref NamedStyleData builtInStyleData = ref _builtInStyleDatas[builtInStyle];
				// Unhiding makes the built-in visible and copies it into storage right away. A
				// built-in that is not hidden is copied by GetStyle through GetStyleId instead.
				if (builtInStyleData.Hidden)
				{
					builtInStyleData._state &= ~NamedStyleDataState.Hidden;
					++_builtInStyleDataVisibleCount;
					var customStyleIndex = _workbookStyleStorage.AddBuildInStyleToConcreteStorage(builtInStyleData);
					_workbookStyleStorage._builtInStyleIdMap[builtInStyle] = customStyleIndex;
				}
				return GetStyle(tempBuiltInStyle);
			}
			NamedStyleDataStorage namedStyleDataStorage = wss._namedStyleDatas;
			NamedStyleData namedStyleData = NamedStyleData.Empty;
			namedStyleData._styleData._name = name;

			// The name is the only field filled in the probe, so this lookup is by name. A match
			// in either storage refuses the new style.
			if (namedStyleDataStorage.TryGetId(ref namedStyleData, out int valueIndex)
				|| _presetStorage._namedStyleDatas.TryGetId(ref namedStyleData, out valueIndex))
			{
				return null;
			}

			// An explicit source id wins over a source style name. An unknown or empty source name
			// gives int.MinValue, and the new style then copies the normal style data.
			int duplicatedStyleIndex = duplicatedStyleId != int.MinValue ?
				duplicatedStyleId :
				string.IsNullOrEmpty(duplicatedStyle) ?
					int.MinValue :
					GetNamedStyleDataID(duplicatedStyle);
			if (duplicatedStyleIndex != int.MinValue)
			{
				namedStyleData = namedStyleDataStorage.Get(duplicatedStyleIndex);
				// A hidden source is not copied. Storage entry 0 is copied in its place, and the
				// copy loses its built-in id and state flags.
				if ((namedStyleData._state & NamedStyleDataState.Hidden) != 0)
				{
					namedStyleData = namedStyleDataStorage.Get(0);
				}
				namedStyleData._builtInID = int.MinValue;
				namedStyleData._styleData._name = name;
				namedStyleData._state = NamedStyleDataState.None;
			}
			else
			{
				namedStyleData._styleData = _workbookStyleStorage._normalStyleData;
				namedStyleData._styleData._name = name;
				namedStyleData._styleData._applyment = StyleFormatApplyment.All;
			}
			// Font id 0 is the slot that Modify rewrites in place for the Normal style. The new
			// style gets its own interned copy, without IsStatic, so later changes to the normal
			// font do not move into it.
			if (namedStyleData._styleData._fontID == 0)
			{
				Font font = wss._normalNamedFont;
				font._attributes &= ~FontAttributes.IsStatic;
				namedStyleData._styleData._fontID = wss._fonts.Intern(ref font, 0);
			}
			// The entry is interned with a reference count of 1. Its own storage index is then
			// stored as _xfId and written back without changing other entries.
			int xfId = namedStyleDataStorage.Intern(namedStyleData, 1);
			namedStyleData._styleData._xfId = xfId;
			namedStyleDataStorage.UpdateWithoutAffectMember(xfId, ref namedStyleData);
			return new NamedStyleImpl(xfId, this, null);
		}

		/// <summary>
		/// Resolves a style by built-in or custom name and skips stored entries marked hidden. When
		/// create is true and nothing matched, it builds a new style that copies storage entry 0.
		/// </summary>
		public IStyle GetStyle(string styleName, bool create = false)
		{
			NamedStyleImpl style;
			int valueIndex = GetNamedStyleDataID(styleName, true);

			if (valueIndex != int.MinValue)
			{
				if ((_workbookStyleStorage._namedStyleDatas._valueLookup[valueIndex]._state & NamedStyleDataState.Hidden) != 0)
				{
					return null;
				}
				return new NamedStyleImpl(valueIndex, this, null);
			}
			if (!create)
			{
				return null;
			}

			// The cast gives null when CreateStyle refuses the name, for example one that exists
			// in the preset storage.
			style = (NamedStyleImpl)CreateStyle(styleName, null, 0);
			return style;
		}

		/// <summary>
		/// Copies the built-in into storage if needed. It returns null when the template is hidden
		/// or the stored entry is hidden.
		/// </summary>
		public IStyle GetStyle(BuiltInStyle builtInStyle)
		{
			int valueIndex = GetStyleId(builtInStyle);
			if (valueIndex != int.MinValue && (_workbookStyleStorage._namedStyleDatas._valueLookup[valueIndex]._state & NamedStyleDataState.Hidden) == 0)
			{
				return new NamedStyleImpl(valueIndex, this, null);
			}
			return null;
		}

		/// <summary>
		/// Converts the fill, font colour and border colours of a built-in style to grayscale. Each
		/// part is written through the style's wrappers only when grayscale changed it, and a style
		/// that cannot be resolved is left alone.
		/// </summary>
		public void ToGrayscale(BuiltInStyle builtInStyle)
		{
			Workbook workbook = _workbookStyleStorage._workbook;
			NamedStyleImpl namedStyle = (NamedStyleImpl)GetStyle(builtInStyle);
			if (namedStyle == null)
			{
				return;
			}
			StyleData styleData = _workbookStyleStorage._namedStyleDatas._valueLookup[namedStyle._namedStyleDataId]._styleData;
			int fillId = styleData._fillID;
			if (fillId != int.MinValue)
			{
				Fill prevFill = _workbookStyleStorage._fills._valueLookup[styleData._fillID];
				// The swap is applied to the local copy of a solid fill before conversion. The
				// result is compared against this swapped copy.
				if (prevFill._patternType == PatternType.Solid)
				{
					prevFill.SwapColors();
				}
				GradientFillEffect newGradientFillEffect;
				Fill fill = prevFill.ToGrayscale(workbook, out newGradientFillEffect);
				// Gradient fills are changed through their new effect, which the ToGrayscale
				// output parameter supplies. Other fills are replaced only when the converted fill
				// differs.
				if (prevFill._gradientEffectId != int.MinValue)
				{
					((NamedStyleImpl.NamedStyleFillImpl)namedStyle.Interior).ApplyChanged(ref newGradientFillEffect);
				}
				else if (!fill.Equals(ref prevFill))
				{
					((NamedStyleImpl.NamedStyleFillImpl)namedStyle.Interior).ApplyInterior(fill);
				}
			}
			// Only the font colour is converted, and the font is applied again through the style's
			// font wrapper with false as its second argument.
			int fontId = styleData._fontID;
			if (fontId != int.MinValue)
			{
				Font font = _workbookStyleStorage._fonts._valueLookup[styleData._fontID];
				Color c = font.Color;
				Color color = c.ToGrayscale(workbook);
				if (!color.Equals(ref c))
				{
					font._color = color;
					((NamedStyleImpl.NamedStyleFontImpl)namedStyle.Font).Apply(ref font, false);
				}
			}

			// All seven border lines are converted: the four outer sides, the inside vertical and
			// horizontal lines, and the diagonal.
			int borderId = styleData._borderID;
			if (borderId != int.MinValue)
			{
				Border border = _workbookStyleStorage._borders._valueLookup[styleData._borderID];
				Border grayscaleBorder;
				grayscaleBorder = border;
				grayscaleBorder._top._color = border._top._color.ToGrayscale(workbook);
				grayscaleBorder._left._color = border._left._color.ToGrayscale(workbook);
				grayscaleBorder._bottom._color = border._bottom._color.ToGrayscale(workbook);
				grayscaleBorder._right._color = border._right._color.ToGrayscale(workbook);
				grayscaleBorder._vertical._color = border._vertical._color.ToGrayscale(workbook);
				grayscaleBorder._horizontal._color = border._horizontal._color.ToGrayscale(workbook);
				grayscaleBorder._diagonal._color = border._diagonal._color.ToGrayscale(workbook);

				if (!grayscaleBorder.Equals(ref border))
				{
					((NamedStyleImpl.NamedStyleBordersImpl)namedStyle.Borders).ApplyBorder(grayscaleBorder);
				}
			}
		}

		/// <summary>
		/// Maps a built-in id to its storage index and copies the template into storage on first
		/// use. A hidden template keeps the int.MinValue mapping.
		/// </summary>
		internal int GetStyleId(BuiltInStyle builtInStyle)
		{
			int builtInStyleId = (int)builtInStyle;
			int namedStyleDataId = _workbookStyleStorage._builtInStyleIdMap[builtInStyleId];
			if (namedStyleDataId == int.MinValue)
			{
				if ((_builtInStyleDatas[builtInStyleId]._state & NamedStyleDataState.Hidden) != 0)
				{
					namedStyleDataId = int.MinValue;
				}
				else
				{
					namedStyleDataId = _workbookStyleStorage.AddBuildInStyleToConcreteStorage(_builtInStyleDatas[builtInStyleId]);
				}
				_workbookStyleStorage._builtInStyleIdMap[builtInStyleId] = namedStyleDataId;
			}
			return namedStyleDataId;
		}


		/// <summary>
		/// Any of the font, fill, border, number format, alignment or protection bits picks
		/// NormalizeFrom. A format with only other bits uses NormalizeCopy. For example, attributes
		/// 512 gives 512&amp;126 = 0, so NormalizeCopy is used.
		/// </summary>
		public void Normalize(ref StyleFormat styleFormat)
		{
			if ((styleFormat._attributes & ATTR_NORMALIZE) != 0)
			{
				styleFormat.NormalizeFrom(ref _workbookStyleStorage._normalStyleFormat);
			}
			else
			{
				styleFormat.NormalizeCopy(ref _workbookStyleStorage._normalStyleFormat);
			}
		}

		/// <summary>
		/// Same rule as the StyleFormat overload, applied to the conditional-format result's
		/// Format.
		/// </summary>
		public void Normalize(ref CfExecutedResult renderStyle)
		{
			if ((renderStyle.Format._attributes & ATTR_NORMALIZE) != 0)
			{
				renderStyle.Format.NormalizeFrom(ref _workbookStyleStorage._normalStyleFormat);
			}
			else
			{
				renderStyle.Format.NormalizeCopy(ref _workbookStyleStorage._normalStyleFormat);
			}
		}
		/// <summary>
		/// Replaces the formatting of a built-in style, creating its storage entry if it has none,
		/// and marks it BuiltInCustomized. For Normal, font slot 0 is also rewritten in place, and
		/// every style still pointing at that slot follows the change.
		/// </summary>
		public void Modify(BuiltInStyle builtInStyle, StyleFormat styleFormat, bool autoDetect = false)
		{
			int builtInStyleId = (int)builtInStyle;

			bool hasFont = !styleFormat.Font.IsEmpty();

			// The font stored in slot 0 gets the IsStatic flag, and the font bit 2 is set on the
			// format.
			if (builtInStyle == BuiltInStyle.Normal)
			{
				styleFormat._font._attributes |= FontAttributes.IsStatic;
				styleFormat._attributes |= 2;
				_workbookStyleStorage._fonts.Update(0, styleFormat._font);
			}

			// With autoDetect, each non-empty part adds its applyment flag. Bit 256 is then set if
			// any flag is present and cleared otherwise.
			if (autoDetect)
			{
				var fill = styleFormat.Fill;
				if (!fill.IsEmpty())
				{
					styleFormat._applyment |= StyleFormatApplyment.Fill;
				}

				if (hasFont)
				{
					styleFormat._applyment |= StyleFormatApplyment.Font;
				}

				var border = styleFormat.Border;
				if (!border.IsEmpty())
				{
					styleFormat._applyment |= StyleFormatApplyment.Border;
				}

				if (!string.IsNullOrEmpty(styleFormat.NumberFormatCode))
				{
					styleFormat._applyment |= StyleFormatApplyment.NumberFormat;
				}

				if (!styleFormat._alignment.IsEmpty())
				{
					styleFormat._applyment |= StyleFormatApplyment.Alignment;
				}

				if (!styleFormat._protection.IsEmpty())
				{
					styleFormat._applyment |= StyleFormatApplyment.Protection;
				}

				if (styleFormat._applyment == 0)
				{
					styleFormat._attributes &= ~256;
				}
				else
				{
					styleFormat._attributes |= 256;
				}
			}

			int namedStyleDataId = _workbookStyleStorage._builtInStyleIdMap[builtInStyleId];

			// A built-in not yet in storage gets a new entry built from the format alone, on top
			// of NamedStyleData.Empty.
			if (namedStyleDataId == int.MinValue)
			{
				NamedStyleData namedStyleData = _workbookStyleStorage.CreateStyleDataForNamedStyle(ref styleFormat, NamedStyleData.Empty);
				namedStyleData._builtInID = builtInStyleId;
				namedStyleData._state |= NamedStyleDataState.BuiltInCustomized;
				namedStyleDataId = _workbookStyleStorage.AddBuildInStyleToConcreteStorage(namedStyleData);
				_workbookStyleStorage._builtInStyleIdMap[builtInStyleId] = namedStyleDataId;
			}
			else
			{
				// An existing entry is rebuilt on top of its previous data and keeps its stored
				// name and its own index as _xfId.
				NamedStyleData prevNamedStyleData = _workbookStyleStorage._namedStyleDatas.Get(namedStyleDataId);
				NamedStyleData namedStyleData = _workbookStyleStorage.CreateStyleDataForNamedStyle(ref styleFormat, prevNamedStyleData);
				namedStyleData._builtInID = builtInStyleId;
				namedStyleData._state |= NamedStyleDataState.BuiltInCustomized;
				namedStyleData._styleData._name = _workbookStyleStorage._namedStyleDatas._valueLookup[namedStyleDataId]._styleData._name;
				namedStyleData._styleData._xfId = namedStyleDataId;
				_workbookStyleStorage._namedStyleDatas.Update(namedStyleDataId, ref namedStyleData, false);
			}
		}

		/// <summary>
		/// Replaces the formatting of a named style looked up by name. It returns false when no
		/// style matched. Unless showBuiltIn is set, hidden stored styles do not match, and with
		/// showBuiltIn a matching built-in is unhidden.
		/// </summary>
		public bool Modify(string namedStyle, StyleFormat styleFormat, bool showBuiltIn = false)
		{
			int namedStyleDataId = this.GetNamedStyleDataID(namedStyle, !showBuiltIn);

			// Storage entry 0 gets the same font slot 0 update as the Normal built-in in the other
			// overload.
			if (namedStyleDataId == 0)
			{
				Font font = styleFormat._font;
				font._attributes |= FontAttributes.IsStatic;
				styleFormat._font = font;
				styleFormat._attributes |= 2;
				_workbookStyleStorage._fonts.Update(0, font);
			}

			if (namedStyleDataId == int.MinValue)
			{
				return false;
			}

			{
				NamedStyleData prevNamedStyleData = _workbookStyleStorage._namedStyleDatas.Get(namedStyleDataId);
				NamedStyleData namedStyleData = _workbookStyleStorage.CreateStyleDataForNamedStyle(ref styleFormat, prevNamedStyleData);
				// Only entries carrying a built-in id get the BuiltInCustomized flag or are
				// unhidden. The visible built-in count is not changed here.
				if (namedStyleData._builtInID >= 0)
				{
					namedStyleData._state |= NamedStyleDataState.BuiltInCustomized;
					if (showBuiltIn)
					{
						namedStyleData._state &= ~NamedStyleDataState.Hidden;
					}
				}
				namedStyleData._styleData._name = _workbookStyleStorage._namedStyleDatas._valueLookup[namedStyleDataId]._styleData._name;
				namedStyleData._styleData._xfId = namedStyleDataId;
				_workbookStyleStorage._namedStyleDatas.Update(namedStyleDataId, ref namedStyleData, false);
			}
			return true;
		}

		/// <summary>
		/// Public wrapper that discards which border sides were applied.
		/// </summary>
		public static void Composite(ref StyleFormat currentStyle, DifferentialFormat aboveDxf, BorderSides borderSides = BorderSides.Default, bool markCfColor = false)
		{
			BorderSides appliedBorderSide;
			Composite(ref currentStyle, aboveDxf, out appliedBorderSide, borderSides, markCfColor);
		}

		/// <summary>
		/// Layers a differential format over currentStyle, one part at a time, and sets the
		/// matching attribute bit for each part it uses. A differential format with the
		/// int.MinValue id leaves everything unchanged. appliedBordersides reports the sides the
		/// border merge took.
		/// </summary>
		internal static void Composite(ref StyleFormat currentStyle, DifferentialFormat aboveDxf, out BorderSides appliedBordersides, BorderSides borderSides = BorderSides.Default, bool markCfColor = false)
		{
			appliedBordersides = BorderSides.None;
			if (aboveDxf._dxfId != int.MinValue)
			{
				// Clears the sign bit, since a format with a dxf layered on is no longer plain
				// normal style.
				currentStyle._attributes &= int.MaxValue;
				StyleData styleData = aboveDxf._styleData;

				// Passing IGNORE_COMPOSITE_BORDER as borderSides skips this step, so
				// appliedBordersides stays None.
				if (borderSides != (BorderSides)(-1) && styleData._borderID != int.MinValue)
				{
					currentStyle._border.Composite(ref aboveDxf._storage._workbookStyleStorage._borders._valueLookup[styleData._borderID], borderSides, out appliedBordersides);

					currentStyle._attributes |= 8;
				}

				if (styleData._fillID != int.MinValue)
				{
					Fill fill = aboveDxf.Fill;
					// The format keeps the stored fill id only when CompositeCfFill returns true.
					// A blended result matches no stored fill, so its id is cleared to
					// int.MinValue.
					if (CompositeCfFill(ref currentStyle._fill, ref fill))
					{
						currentStyle._fillId = styleData._fillID;
					}
					else
					{
						currentStyle._fillId = int.MinValue;
					}

					currentStyle._attributes |= 4;
				}

				if (styleData._fontID != int.MinValue)
				{
					// An empty font is replaced by the differential font outright and marked
					// CfColor when requested and the font sets a colour. Otherwise the two fonts
					// are composited.
					if (currentStyle._font.IsEmpty())
					{
						currentStyle._font = aboveDxf.Font;
						if (markCfColor && (currentStyle._font._attributes & FontAttributes.Color) != 0)
						{
							currentStyle._font._attributes |= FontAttributes.CfColor;
						}
					}
					else
					{
						currentStyle._font.Composite(
							ref aboveDxf._storage._workbookStyleStorage._fonts._valueLookup[styleData._fontID],
							false, markCfColor);
					}


					currentStyle._attributes |= 2;
				}

				// The number format is replaced as a whole and never merged.
				if (styleData._numberFormatID != int.MinValue)
				{
					currentStyle._numFmt = aboveDxf.NumberFormatRaw;
					currentStyle._attributes |= 16;
				}

				if (!styleData._alignment.IsEmpty())
				{
					currentStyle._alignment.Composite(ref styleData._alignment);
					currentStyle._attributes |= 32;
				}

				if (!styleData._protection.IsEmpty())
				{
					currentStyle._protection.Composite(ref styleData._protection);
					currentStyle._attributes |= 64;
				}

				// The differential format's xfId becomes the parent style id and sets bit 512.
				if (styleData._xfId != int.MinValue)
				{
					currentStyle._parrentStyleID = styleData._xfId;
					currentStyle._attributes |= 512;
				}

				// Extended data is shared when reusable and cloned otherwise, so a later Composite
				// on currentStyle cannot change the differential format's copy.
				if (styleData._extended != null)
				{
					if (currentStyle._extended == null)
					{
						if (styleData._extended.IsReusable)
						{
							currentStyle._extended = styleData._extended;
						}
						else
						{
							currentStyle._extended = styleData._extended.Clone();
						}
					}
					else
					{
						currentStyle._extended.Composite(styleData._extended);
					}
					currentStyle._attributes |= 128;
				}
			}
		}

		/// <summary>
		/// Border-only form of the differential Composite, with the same int.MinValue and -1 rules.
		/// </summary>
		internal static void CompositeBorder(ref Border currentBorder, DifferentialFormat aboveDxf, BorderSides borderSides = BorderSides.Default)
		{
			if (aboveDxf._dxfId != int.MinValue)
			{
				StyleData styleData = aboveDxf._styleData;

				if (borderSides != (BorderSides)(-1) && styleData._borderID != int.MinValue)
				{
					currentBorder.Composite(ref aboveDxf._storage._workbookStyleStorage._borders._valueLookup[styleData._borderID], borderSides);
				}
			}
		}

		/// <summary>
		/// Merges a conditional-format fill into a cell fill. It returns true when the caller may
		/// treat the differential fill's id as the result's id: the cell took the whole
		/// differential fill, or an Automatic cell took its colours. It returns false when the
		/// result is a blend.
		/// </summary>
		public static bool CompositeCfFill(ref Fill cellFill, Fill cfFill)
		{
			return CompositeCfFill(ref cellFill, ref cfFill);
		}
		public static bool CompositeCfFill(ref Fill cellFill, ref Fill cfFill)
		{
			switch (cfFill._patternType)
			{
				// An Automatic differential fill only adds colours. For example, an Automatic cell
				// takes its pattern colour, and None or gradient cells get a new fill generated
				// from it.
				case PatternType.Automatic:
					if (cfFill._backgroundColor.IsEmpty())
					{
						switch (cellFill._patternType)
						{
							case PatternType.Automatic:
								if (!cfFill._patternColor.IsEmpty())
								{
									cellFill._patternColor = cfFill._patternColor;
								}
								return false;
							case PatternType.Solid:
								break;
							case PatternType.None:
							case PatternType.RectangularGradient:
							case PatternType.LinearGradient:
								cellFill.GenerateFill(cfFill._patternColor, true, false);
								break;
							default:
								cellFill._patternColor = cfFill._patternColor;
								break;
						}
					}
					else
					{
						// With a background colour, an Automatic cell takes the background, or the
						// whole fill if a pattern colour is also set, and returns true. Hatched
						// cells keep their pattern and take the new colours.
						switch (cellFill._patternType)
						{
							case PatternType.Automatic:
								if (cfFill._patternColor.IsEmpty())
								{
									cellFill._backgroundColor = cfFill._backgroundColor;
								}
								else
								{
									cellFill = cfFill;
								}
								return true;

							case PatternType.None:
							case PatternType.Solid:
							case PatternType.RectangularGradient:
							case PatternType.LinearGradient:
								cellFill.GenerateFill(cfFill._backgroundColor, false, false);
								break;
							default:
								cellFill._backgroundColor = cfFill._backgroundColor;
								if (!cfFill._patternColor.IsEmpty())
								{
									cellFill._patternColor = cfFill._patternColor;
								}
								break;
						}
					}
					return false;
				// A Solid differential fill makes the cell Solid. The checks rely on hatch
				// patterns lying between Solid and LinearGradient in PatternType, with gradients
				// at LinearGradient and above.
				case PatternType.Solid:
					if (cfFill._backgroundColor.IsEmpty())
					{
						// Hatched cells swap their colours. Gradient cells drop their effect id. A
						// None cell gets indexed colour 0x41 as its pattern colour before becoming
						// Solid.
						if (cellFill._patternType > PatternType.Solid)
						{
							if (cellFill._patternType < PatternType.LinearGradient)
							{
								cellFill.SwapColors();
							}
							else
							{
								cellFill._gradientEffectId = int.MinValue;
							}
						}
						else if (cellFill._patternType == PatternType.None)
						{
							cellFill._patternColor = Color.FromIndexedColorInternal(WINDOW_INDEXED_COLOR, 0);
						}
						cellFill._patternType = PatternType.Solid;
						cellFill._backgroundColor = cfFill._patternColor;
						return false;
					}
					else if (cfFill._patternColor.IsEmpty())
					{
						// With only a background colour, the result is Solid, with that colour as
						// the pattern colour, an empty background and no gradient.
						cellFill._gradientEffectId = int.MinValue;

						cellFill._patternType = PatternType.Solid;
						cellFill._backgroundColor = Color.EmptyInternal;
						cellFill._patternColor = cfFill._backgroundColor;
						return false;
					}
					else
					{
						// With both colours set, the differential fill is copied and then its
						// colours are swapped.
						cellFill = cfFill;
						cellFill.SwapColors();
						return true;
					}
				// None and gradient differential fills always replace the cell fill outright.
				case PatternType.None:
				case PatternType.LinearGradient:
				case PatternType.RectangularGradient:
					cellFill = cfFill;
					return true;
				// A hatch-pattern differential fill forces its pattern onto the cell and fills in
				// colours the cell lacks from indexed colours 0x40 and 0x41. A gradient cell loses
				// its effect id.
				default:
					if (cfFill._backgroundColor.IsEmpty())
					{
						switch (cellFill._patternType)
						{
							case PatternType.Automatic:
								cellFill._patternType = cfFill._patternType;
								break;
							case PatternType.Solid:
								{
									cellFill.SwapColors();
								}
								break;
							case PatternType.None:
								{
									cellFill._patternColor = Color.FromIndexedColorInternal(WINDOW_TEXT_INDEXED_COLOR, 0);
									cellFill._backgroundColor = Color.FromIndexedColorInternal(WINDOW_INDEXED_COLOR, 0);
								}
								break;
							case PatternType.LinearGradient:
							case PatternType.RectangularGradient:
								{
									cellFill._patternColor = Color.FromIndexedColorInternal(WINDOW_TEXT_INDEXED_COLOR, 0);
									cellFill._backgroundColor = Color.FromIndexedColorInternal(WINDOW_INDEXED_COLOR, 0);
									cellFill._gradientEffectId = int.MinValue;
								}
								break;
						}
						// The pattern type is overwritten after the switch, whatever the cell had
						// before.
						cellFill._patternType = cfFill._patternType;
						if (cfFill._patternColor.IsEmpty())
						{
							if (cellFill._patternType == PatternType.Solid)
							{
								cellFill._patternColor = Color.FromIndexedColorInternal(WINDOW_TEXT_INDEXED_COLOR, 0);
							}
						}
						else
						{
							cellFill._patternColor = cfFill._patternColor;
						}
					}
					else if (cfFill._patternColor.IsEmpty())
					{
						// With only a background colour, a Solid cell reuses its own background as
						// the new pattern colour. Other cells get indexed colour 0x40.
						switch (cellFill._patternType)
						{
							case PatternType.Automatic:
							case PatternType.None:
								cellFill._patternColor = Color.FromIndexedColorInternal(WINDOW_TEXT_INDEXED_COLOR, 0);
								break;
							case PatternType.Solid:
								cellFill._patternColor = cellFill._backgroundColor;
								break;
							case PatternType.LinearGradient:
							case PatternType.RectangularGradient:
								cellFill._patternColor = Color.FromIndexedColorInternal(WINDOW_TEXT_INDEXED_COLOR, 0);
								cellFill._gradientEffectId = int.MinValue;
								break;
						}
						cellFill._patternType = cfFill._patternType;
						cellFill._backgroundColor = cfFill._backgroundColor;
					}
					else
					{
						cellFill = cfFill;
						return true;
					}
					return false;
			}
		}

		/// <summary>
		/// Layers one full format over another using the attribute bits of aboveStyle. The order is
		/// alignment, protection, border, extended data, fill, font, number format and then parent
		/// id. Parts whose bit is clear in aboveStyle leave currentStyle unchanged.
		/// </summary>
		public static void Composite(ref StyleFormat currentStyle, ref StyleFormat aboveStyle)
		{
			if ((aboveStyle._attributes & 32) != 0)
			{
				currentStyle._alignment.Composite(ref aboveStyle._alignment);
				currentStyle._attributes |= 32;
			}

			if ((aboveStyle._attributes & 64) != 0)
			{
				currentStyle._protection.Composite(ref aboveStyle._protection);
				currentStyle._attributes |= 64;
			}

			if ((aboveStyle._attributes & 8) != 0)
			{
				currentStyle._border.Composite(ref aboveStyle._border, BorderSides.Default);
				currentStyle._attributes |= 8;
			}

			if (aboveStyle._extended != null)
			{
				if (currentStyle._extended == null)
				{
					if (aboveStyle._extended.IsReusable)
					{
						currentStyle._extended = aboveStyle._extended;
					}
					else
					{
						currentStyle._extended = aboveStyle._extended.Clone();
					}
				}
				else if (((IExtendedData)currentStyle._extended).IsEmpty()) // for table overwriting behavior. 
				{
					if (aboveStyle._extended.IsReusable)
					{
						currentStyle._extended = aboveStyle._extended;
					}
					else
					{
						currentStyle._extended.Composite(aboveStyle._extended);
					}
				}
				else
				{
					currentStyle._extended.Composite(aboveStyle._extended);
				}
				currentStyle._attributes |= 128;
			}

			if ((aboveStyle._attributes & 4) != 0)
			{
				// An Automatic fill above replaces a Solid, None, gradient or Automatic cell fill
				// with a solid fill of the background colour, or of indexed colour 0x41 if it has
				// none. Hatched fills only take the colour. Other fill types replace the fill and
				// its id outright.
				if (aboveStyle._fill._patternType == PatternType.Automatic)
				{
					if (aboveStyle._fill._backgroundColor.IsEmpty())
					{
						switch (currentStyle._fill._patternType)
						{
							case PatternType.Automatic:
							case PatternType.None:
							case PatternType.Solid:
							case PatternType.LinearGradient:
							case PatternType.RectangularGradient:
								currentStyle._fill = new Fill(Color.FromIndexedColorInternal(WINDOW_INDEXED_COLOR, 0));
								break;
							default:
								currentStyle._fill._patternColor = aboveStyle._fill._patternColor;
								break;
						}
					}
					else
					{
						switch (currentStyle._fill._patternType)
						{
							case PatternType.Automatic:
							case PatternType.None:
							case PatternType.Solid:
							case PatternType.LinearGradient:
							case PatternType.RectangularGradient:
								currentStyle._fill = new Fill(aboveStyle._fill._backgroundColor);
								break;
							default:
								currentStyle._fill._backgroundColor = aboveStyle._fill._backgroundColor;
								break;
						}
					}
				}
				else
				{
					currentStyle._fill = aboveStyle._fill;
					currentStyle._fillId = aboveStyle._fillId;
				}
				currentStyle._attributes |= 4;
			}

			// An empty font takes the upper font outright. Otherwise the two fonts are composited
			// with false as the flag.
			if ((aboveStyle._attributes & 2) != 0)
			{
				if (currentStyle._font.IsEmpty())
				{
					currentStyle._font = aboveStyle._font;
				}
				else
				{
					currentStyle._font.Composite(ref aboveStyle._font, false);
				}
				currentStyle._attributes |= 2;
			}

			if ((aboveStyle._attributes & 16) != 0)
			{
				currentStyle._numFmt = aboveStyle._numFmt;
				currentStyle._attributes |= 16;
			}

			// Unlike the other parts, the parent style id is copied whenever it is set, without
			// checking bit 512 on aboveStyle.
			if (aboveStyle._parrentStyleID != int.MinValue)
			{
				currentStyle._parrentStyleID = aboveStyle._parrentStyleID;
				currentStyle._attributes |= 512;
			}
		}

		/// <summary>
		/// Merges aboveStyle's border into the given border only when its border bit 8 is set.
		/// </summary>
		public static void CompositeBorder(ref Border currentBorder, ref StyleFormat aboveStyle)
		{
			if ((aboveStyle._attributes & 8) != 0)
			{
				currentBorder.Composite(ref aboveStyle._border, BorderSides.Default);
			}
		}
		/// <summary>
		/// Table variant of Composite that layers b over a. Borders go through
		/// CompositeTableBorder, and the fill is replaced without colour blending. Bold and italic
		/// from a are kept. A cell type on a's number format also survives when b's number format
		/// has none.
		/// </summary>
		static void CompositeForTable(ref StyleFormat a, ref StyleFormat b)
		{
			if ((b._attributes & 32) != 0)
			{
				a._alignment.Composite(ref b._alignment);
				a._attributes |= 32;
			}

			if ((b._attributes & 64) != 0)
			{
				a._protection.Composite(ref b._protection);
				a._attributes |= 64;
			}

			if ((b._attributes & 8) != 0)
			{
				BorderSides appliedBorderSides = BorderSides.Default;
				a._border.CompositeTableBorder(ref b._border, BorderSides.Default, ref appliedBorderSides);
				a._attributes |= 8;
			}

			if (b._extended != null)
			{
				if (a._extended == null)
				{
					if (b._extended.IsReusable)
					{
						a._extended = b._extended;
					}
					else
					{
						a._extended = b._extended.Clone();
					}
				}
				else if (((IExtendedData)a._extended).IsEmpty()) // for table overwriting behavior. 
				{
					if (b._extended.IsReusable)
					{
						a._extended = b._extended;
					}
					else
					{
						a._extended.Composite(b._extended);
					}
				}
				else
				{
					a._extended.Composite(b._extended);
				}
				a._attributes |= 128;
			}

			if ((b._attributes & 4) != 0)
			{
				a._fill = b._fill;
				a._attributes |= 4;
			}

			if ((b._attributes & 2) != 0)
			{
				if (a._font.IsEmpty())
				{
					a._font = b._font;
				}
				else
				{
					// The old font style and bold/italic flags are ORed back after compositing, so
					// a layer above can add bold or italic but never remove them. For example, a
					// bold cell under a regular table font stays bold.
					FontStyle prevFontStyle = a._font._fontStyle;
					FontAttributes prevBoldItalicAttribute = a._font._attributes & (FontAttributes.Bold | FontAttributes.Italic);
					a._font.Composite(ref b._font, true);
					a._font._fontStyle |= prevFontStyle;
					a._font._attributes |= prevBoldItalicAttribute;
				}
				a._attributes |= 2;
			}

			if ((b._attributes & 16) != 0)
			{
				// The cell type of a's number format is restored when b's number format has none.
				var lastCellType = a._numFmt._cellType;
				a._numFmt = b._numFmt;
				a._attributes |= 16;
				if (b._numFmt._cellType == null && lastCellType != null)
				{
					a._numFmt._cellType = lastCellType;
				}
			}

			if (b._parrentStyleID != int.MinValue)
			{
				a._parrentStyleID = b._parrentStyleID;
				a._attributes |= 512;
			}
		}

		/// <summary>
		/// Skips the merge when b is empty, so an empty cell border leaves the table border as it
		/// is.
		/// </summary>
		static void CompositeBorderForTable(ref Border a, ref Border b, ref BorderSides appliedBorderSides)
		{
			if (!b.IsEmpty())
			{
				a.CompositeTableBorder(ref b, BorderSides.Default, ref appliedBorderSides);
			}
		}

		/// <summary>
		/// Fills gaps in a cell's style data from its named style at the given index. Alignment,
		/// protection, border, fill, font and number format are copied only when the cell lacks
		/// them and the named style applies that part. Extended data is merged, and the named
		/// style's xfId is copied when the cell has none.
		/// </summary>
		static void MergeFont(WorkbookStyleStorage wss, ref StyleData styleData, int cellStyleDataId)
		{
			StyleData cellStyle = wss._namedStyleDatas._valueLookup[cellStyleDataId]._styleData;
			if ((cellStyle._applyment & StyleFormatApplyment.Alignment) != 0
				&& styleData._alignment.IsEmpty()
				&& (styleData._applyment & StyleFormatApplyment.Alignment) == 0)
			{
				styleData._alignment = cellStyle._alignment;
			}

			if ((cellStyle._applyment & StyleFormatApplyment.Protection) != 0
				&& styleData._protection.IsEmpty()
				&& (styleData._applyment & StyleFormatApplyment.Protection) == 0)
			{
				styleData._protection = cellStyle._protection;
			}

			if (styleData._borderID == int.MinValue
				&& cellStyle._borderID != int.MinValue
				&& (cellStyle._applyment & StyleFormatApplyment.Border) != 0)
			{
				styleData._borderID = cellStyle._borderID;
			}

			// A cell with no extended data takes the named style's object itself. It is not cloned
			// here.
			if (styleData._extended == null)
			{
				styleData._extended = cellStyle._extended;
			}
			else
			{
				styleData._extended.Merge(cellStyle._extended);
			}

			if (styleData._fillID == int.MinValue
				&& cellStyle._fillID != int.MinValue
				&& (cellStyle._applyment & StyleFormatApplyment.Fill) != 0)
			{
				styleData._fillID = cellStyle._fillID;
			}

			if (styleData._fontID == int.MinValue
				&& cellStyle._fontID != int.MinValue
				&& (cellStyle._applyment & StyleFormatApplyment.Font) != 0)
			{
				styleData._fontID = cellStyle._fontID;
			}

			if (styleData._numberFormatID == int.MinValue
				&& cellStyle._numberFormatID != int.MinValue
				&& (cellStyle._applyment & StyleFormatApplyment.NumberFormat) != 0)
			{
				styleData._numberFormatID = cellStyle._numberFormatID;
			}

			if (styleData._xfId == int.MinValue)
			{
				styleData._xfId = cellStyle._xfId;
			}
		}
		/// <summary>
		/// Border-only variant of MergeFont, used by GetFlatRenderBorder.
		/// </summary>
		static void MergeBorder(WorkbookStyleStorage wss, ref StyleData styleData, int cellStyleDataId)
		{
			StyleData cellStyle = wss._namedStyleDatas._valueLookup[cellStyleDataId]._styleData;
			if (styleData._borderID == int.MinValue
				&& cellStyle._borderID != int.MinValue
				&& (cellStyle._applyment & StyleFormatApplyment.Border) != 0)
			{
				styleData._borderID = cellStyle._borderID;
			}
		}

		/// <summary>
		/// Rebuilds the name-to-id map. With true, the map is cleared and refilled from the
		/// language package's localized names, skipping empty ones. Default names are then added
		/// for any id whose name is not taken yet, unless the localized array is the default array
		/// itself.
		/// </summary>
		internal void RebuildLocalizedNames(bool rebuildLocalizedStyles = true)
		{
			string[] names;
			Dictionary<string, int> nameMap = _lookupBuiltInName;
			// Add throws if two localized names collide, ignoring case.
			if (rebuildLocalizedStyles)
			{
				nameMap.Clear();
				var languagePackage = _workbookStyleStorage._workbookSet.LanguagePackage;
				names = languagePackage.BuiltInStyleNames;
				if (names != null)
				{
					for (int i = 0; i != BUILTIN_STYLE_COUNT; ++i)
					{
						string localizedsName = names[i];
						if (!string.IsNullOrEmpty(localizedsName))
						{
							nameMap.Add(localizedsName, i);
						}
					}
				}
			}
			else
			{
				// With false, the map is not cleared. names stays null, so the default names are
				// added below where missing.
				names = null;
			}

			// When the localized array is the default array itself, every default name is already
			// in the map, so this pass is skipped.
			if (!ReferenceEquals(names, LanguagePackage.DefaultBuiltInStyleNames))
			{
				names = LanguagePackage.DefaultBuiltInStyleNames;
				for (int i = 0; i != BUILTIN_STYLE_COUNT; ++i)
				{
					string localizedsName = names[i];
					if (!nameMap.ContainsKey(localizedsName))
					{
						nameMap.Add(localizedsName, i);
					}
				}
			}
		}

		/// <summary>
		/// On failure the out value is Normal, so callers must check the return value before using
		/// it.
		/// </summary>
		public bool TryGetBuiltInStyle(string name, out BuiltInStyle builtInStyle)
		{
			if (_lookupBuiltInName.TryGetValue(name, out int builtInStyleId))
			{
				builtInStyle = (BuiltInStyle)builtInStyleId;
				return true;
			}
			builtInStyle = BuiltInStyle.Normal;
			return false;
		}

		/// <summary>
		/// Looks a style up by name only, using a probe that has just the name set. On failure
		/// valueIndex is int.MinValue.
		/// </summary>
		bool CheckIdentity(string name, out int valueIndex)
		{
			NamedStyleData identityStyle = NamedStyleData.Empty;
			identityStyle._styleData._name = name;
			if (_workbookStyleStorage._namedStyleDatas.TryGetId(ref identityStyle, out valueIndex))
			{
				return true;
			}
			else
			{
				valueIndex = int.MinValue;
				return false;
			}
		}

		/// <summary>
		/// Resolves a name to a storage index. A built-in name whose template is visible is copied
		/// into storage and returned, unless skipHidden is set and the stored entry is hidden.
		/// Every other case falls back to a name lookup, which gives int.MinValue when nothing
		/// matches.
		/// </summary>
		internal int GetNamedStyleDataID(string name, bool skipHidden = false)
		{
			int valueIndex;

			if (TryGetBuiltInStyle(name, out BuiltInStyle builtInStyle))
			{
				var builtInStyleId = (int)builtInStyle;
				// Built-ins with hidden templates, ids 1 and 2 at first, fall through to the plain
				// name lookup.
				if ((_builtInStyleDatas[builtInStyleId]._state & NamedStyleDataState.Hidden) == 0)
				{
					valueIndex = GetNamedStyleDataID(builtInStyle);
					if (skipHidden == false || (_workbookStyleStorage._namedStyleDatas._valueLookup[valueIndex]._state & NamedStyleDataState.Hidden) == 0)
					{
						return valueIndex;
					}
				}
			}

			// The result of CheckIdentity is ignored because the index it returns is already
			// int.MinValue on failure.
			CheckIdentity(name, out valueIndex);
			return valueIndex;
		}

		/// <summary>
		/// Same mapping as GetStyleId, except that a hidden template returns int.MinValue without
		/// touching the map.
		/// </summary>
		internal int GetNamedStyleDataID(BuiltInStyle builtInStyle)
		{
			int builtInStyleId = (int)builtInStyle;
			int customStyleId = _workbookStyleStorage._builtInStyleIdMap[builtInStyleId];
			if (customStyleId >= 0)
			{
				return customStyleId;
			}
			if ((_builtInStyleDatas[builtInStyleId]._state & NamedStyleDataState.Hidden) != 0)
			{
				return int.MinValue;
			}
			customStyleId = _workbookStyleStorage.AddBuildInStyleToConcreteStorage(_builtInStyleDatas[builtInStyleId]);
			_workbookStyleStorage._builtInStyleIdMap[builtInStyleId] = customStyleId;
			return customStyleId;
		}

		/// <summary>
		/// Builds a cell's format with a table style layered in. The base comes from the normal
		/// style, the cell's named style or the low-layer compositor, and the table format goes
		/// over it. The cell's own direct formatting goes on top through CompositeForTable, so it
		/// wins over the table.
		/// </summary>
		internal StyleFormat MergeTableStyleFormat(Worksheet worksheet, int row, int column, ref StyleFormat tableStyleFormat)
		{
			StyleData compositedStyleData = StyleData.Empty;
			WorksheetStyleStorage wbss = worksheet._styleStorage;
			// The final argument true is passed to GetCompositeInfo here, as in GetRenderStyle.
			// GetDisplayNumberFormatId passes false.
			wbss.GetCompositeInfo(wbss._workbookStyleStorage._styles._compositors, row, column, ref compositedStyleData, true);

			StyleFormat returnValue;
			// A cell with no style data gets the table format straight over the base, with no cell
			// layer.
			if (compositedStyleData.IsEmpty())
			{
				if (_lowLayerCompositor == null)
				{
					returnValue = worksheet._workbook._styles._workbookStyleStorage._normalStyleFormat;
				}
				else
				{
					returnValue = _lowLayerCompositor.Composite(worksheet, row, column);
				}
				Styles.Composite(ref returnValue, ref tableStyleFormat);
				return returnValue;
			}
			else
			{
				WorkbookStyleStorage wsssAtFormatCondition = worksheet._workbook._styles._workbookStyleStorage;
				StyleFormat cellStyle;
				if (_lowLayerCompositor == null)
				{
					// With xfId 0, the data the cell shares with the normal named style is removed
					// first, so only real overrides end up in the top layer. The table goes over
					// the plain normal format.
					if (compositedStyleData._xfId == 0)
					{
						compositedStyleData.RemoveSimilarData(ref wsssAtFormatCondition._normalNamedStyleData);
						returnValue = wsssAtFormatCondition._normalStyleFormat;
						cellStyle = new StyleFormat(wsssAtFormatCondition, ref compositedStyleData);
						if (compositedStyleData._fontID != wsssAtFormatCondition._normalNamedStyleData._fontID)
						{
							cellStyle._font.RemoveSimilarData(ref returnValue._font);
						}
						Styles.Composite(ref returnValue, ref tableStyleFormat);
					}
					else if (compositedStyleData._xfId > 0)
					{
						// With a named style, the cell's named style becomes the base layer and
						// alternating shading is applied to it. Data the cell shares with the
						// named style and the normal style is stripped from the top layer.
						StyleData cellStyleData = wsssAtFormatCondition._namedStyleDatas._valueLookup[compositedStyleData._xfId]._styleData;
						compositedStyleData.RemoveSimilarData(ref cellStyleData, ref wsssAtFormatCondition._normalNamedStyleData, ref wsssAtFormatCondition._normalStyleData);
						returnValue = new StyleFormat(wsssAtFormatCondition, ref cellStyleData);
						cellStyle = new StyleFormat(wsssAtFormatCondition, ref compositedStyleData);
						if (compositedStyleData._fontID != int.MinValue && compositedStyleData._fontID != wsssAtFormatCondition._normalNamedStyleData._fontID)
						{
							cellStyle._font.RemoveSimilarData(ref wsssAtFormatCondition._normalStyleFormat._font);
						}
						WorksheetStyles ws = worksheet._styles;
						if (ws.IsAlternatingStyleAvailable)
						{
							ws.CompositeAlternatingStyle(row, column, ref returnValue);
						}
						// If the cell style does not apply a font and the normal font is not
						// regular, matching font styles are removed from the cell layer. Otherwise
						// the base font's attribute flags are cleared.
						if ((cellStyle._applyment & StyleFormatApplyment.Font) == 0 && wsssAtFormatCondition._normalNamedFont._fontStyle != FontStyle.Regular)
						{
							cellStyle._font.RemoveSimilarFontStyle(ref returnValue._font, ref wsssAtFormatCondition._normalNamedFont);
						}
						else
						{
							returnValue._font._attributes = FontAttributes.None;
						}
						Styles.Composite(ref returnValue, ref tableStyleFormat);
					}
					else
					{
						// With a negative xfId, meaning no named style, the table format is the
						// whole base.
						returnValue = tableStyleFormat;
						cellStyle = new StyleFormat(wsssAtFormatCondition, ref compositedStyleData);
					}
				}
				else
				{
					// The low-layer compositor supplies the base and also decides which of the
					// cell's data it duplicates.
					returnValue = _lowLayerCompositor.Composite(worksheet, row, column);
					cellStyle = new StyleFormat(wsssAtFormatCondition, ref compositedStyleData);
					_lowLayerCompositor.RemoveSimilarData(ref cellStyle, ref returnValue);
					Styles.Composite(ref returnValue, ref tableStyleFormat);
				}
				// The cell layer goes on last, so bold and italic from the layers below survive,
				// as CompositeForTable keeps them.
				Styles.CompositeForTable(ref returnValue, ref cellStyle);
				return returnValue;
			}
		}

		/// <summary>
		/// Returns the number format id from the cell's composite style data, or the normal style's
		/// id when the cell has none. Tables and conditional formats are not consulted.
		/// </summary>
		internal int GetDisplayNumberFormatId(Worksheet worksheet, int row, int column)
		{
			StyleData compositedStyleData = StyleData.Empty;
			worksheet._styleStorage.GetCompositeInfo(this._compositors, row, column, ref compositedStyleData, false);
			if (compositedStyleData._numberFormatID == int.MinValue)
			{
				return _workbookStyleStorage._normalStyleData._numberFormatID;
			}
			else
			{
				return compositedStyleData._numberFormatID;
			}
		}
		/// <summary>
		/// Returns the name as given when no table style uses it. Otherwise it asks that style's
		/// storage for a unique variant.
		/// </summary>
		public string GenerateUniqueTableStyleName(string name)
		{
			ITableStyle ts = Workbook.TableStyles[name];
			if (ts != null)
			{
				return ((TableStyle)ts)._styleStorage.TableStyles.GenerateUniqueName(name);
			}
			return name;
		}

		/// <summary>
		/// Gives a visited hyperlink the FollowedHyperlink built-in's font colour, unless the
		/// format already applies a font with an explicit colour. Font ids 0 and below leave the
		/// format unchanged. This call may copy the built-in into storage.
		/// </summary>
		void ApplyFollowedHyperlinkColor(ref StyleFormat render)
		{
			if ((render._applyment & StyleFormatApplyment.Font) == 0 || (render._font._attributes & FontAttributes.Color) == 0)
			{
				WorkbookStyleStorage wss = _workbookStyleStorage;
				int namedStyleId = GetNamedStyleDataID(BuiltInStyle.FollowedHyperlink);
				int fontId = wss._namedStyleDatas._valueLookup[namedStyleId]._styleData._fontID;
				if (fontId > 0)
				{
					render._font.Color = wss._fonts._valueLookup[fontId]._color;
					render._applyment |= StyleFormatApplyment.Font;
				}
			}
		}

		/// <summary>
		/// Builds the final render format for a cell in a fixed order. The order is: stored style
		/// data, base (normal with alternating shading, or the low-layer compositor), list-table or
		/// pivot format, followed-hyperlink colour, then conditional formats, then a function
		/// visualizer. The return is true only when the cell had style data and no low-layer
		/// compositor was set.
		/// </summary>
		public bool GetRenderStyle(Worksheet worksheet, int row, int column, CellRenderOptions options, out CfExecutedResult result)
		{
			StyleFormat render;
			StyleData compositedStyleData = StyleData.Empty;
			FormatConditions cfs = worksheet._formatConditions;
			WorksheetStyleStorage wbss = worksheet._styleStorage;
			WorkbookStyleStorage wss = _workbookStyleStorage;

			// Printing reads the manually flattened style data id instead of running the
			// compositors. A missing id leaves the data empty.
			if (options == CellRenderOptions.Print)
			{
				var renderStyleId = wbss.GetManualFlattenStyleDataId(row, column);
				if (renderStyleId != int.MinValue)
				{
					compositedStyleData = _workbookStyleStorage._styleDatas.Get(renderStyleId);
				}
				else
				{
					compositedStyleData = StyleData.Empty;
				}
			}
			else
			{
				wbss.GetCompositeInfo(this._compositors, row, column, ref compositedStyleData, true);
			}
			PivotTable pt = null;
			IStyleFormatCompositor formatHandler = _lowLayerCompositor;
			bool isNoTableStyleSituation = formatHandler == null;
			// Negative rows or columns stand for whole columns or rows. Cell values, tables,
			// pivots and conditional formats are only consulted for real cells.
			bool isIndexedCell = row >= 0 && column >= 0;
			object value = isIndexedCell ? worksheet.GetValue(row, column) : null;
			Tables listTables = worksheet._listTables;
			Table ltbl = isIndexedCell && listTables != null && (options & CellRenderOptions.ExcludeTable) == 0 ? listTables.Find(row, column) : null;
			// A list table without a table style is ignored. Pivot tables are searched only when
			// no list table covers the cell.
			if (ltbl != null)
			{
				if (ltbl._tableStyle == null)
				{
					ltbl = null;
				}
			}
			else
			{
				if (row >= 0 && column >= 0)
				{
					pt = worksheet.FindPivotTable(row, column, true);
				}
			}
			Hyperlink hl = worksheet.GetHyperlink(row, column);
			bool visited = hl != null && hl._visited;
			WorksheetStyles ws = worksheet._styles;
			// Alternating shading applies only when there is no low-layer compositor.
			bool checkShadingStyle = isNoTableStyleSituation && ws.IsAlternatingStyleAvailable;
			// When the cell has no style data of its own, the normal or compositor base is used.
			if (compositedStyleData.IsEmpty())
			{
				bool isEmptyAllLayer = true;
				if (isNoTableStyleSituation)
				{
					render = wss._normalStyleFormat;
					if (checkShadingStyle && column >= 0)
					{
						// For a negative row, the worksheet row count is passed as the row index
						// for alternating shading.
						ws.CompositeAlternatingStyle(row < 0 ? worksheet._rowCount : row, column, ref render);
						isEmptyAllLayer = false;
					}
				}
				else
				{
					render = formatHandler.Composite(worksheet, row, column);
				}

				if (ltbl != null)
				{
					StyleFormat tableStyle = ltbl.GetStyleFormatInternal(row, column, false);
					Styles.Composite(ref render, ref tableStyle);
					isEmptyAllLayer = false;
				}
				else if (pt != null)
				{
					TabularStyleElementType[] dummy;
					StyleFormat pivotStyle = pt.GetStyleFormatInternal(row, column, false, out dummy);
					Styles.Composite(ref render, ref pivotStyle);
					isEmptyAllLayer = false;
				}

				if (visited)
				{
					ApplyFollowedHyperlinkColor(ref render);
				}
				// The sign bit marks a format that is pure normal style. Composite with a
				// differential format clears it once a layer is added.
				if (isEmptyAllLayer)
				{
					render._attributes |= int.MinValue;
				}

				if (isIndexedCell
					&& cfs != null && cfs.IsAvailable(true))
				{
					result = CfExecutedResult.EmptyInternal;
					// In flattened mode, Execute is left to write both render and result.
					// Otherwise a matching stylish rule is layered over render, and render becomes
					// the result format.
					if (this.IsFlattenStyles)
					{
						cfs.Execute(row, column, ref render, ref result);
					}
					else
					{
						cfs.Execute(row, column, ref render, ref result);
						if (result.Success && result._isMatchedStylishRule)
						{
							Composite(ref render, ref result.Format);
						}
						result.Format = render;
					}
				}
				else
				{
					result = CfExecutedResult.EmptyInternal;
					result.Format = render;
				}
			}
			else
			{
				// Any of shading, a table or a pivot needs the layered path. There the cell's own
				// data is split from its named style so that CompositeForTable can put it on top.
				if (checkShadingStyle || ltbl != null || pt != null)
				{
					StyleFormat cellStyle;
					// xfId 0 strips data shared with the normal named style. xfId above 0 uses the
					// named style as the base. A negative xfId starts from the table, the pivot or
					// an empty format.
					if (compositedStyleData._xfId == 0)
					{
						if (isNoTableStyleSituation)
						{
							render = wss._normalStyleFormat;
							compositedStyleData.RemoveSimilarData(ref wss._normalNamedStyleData);
							cellStyle = new StyleFormat(wss, ref compositedStyleData);
							if (compositedStyleData._fontID != int.MinValue && compositedStyleData._fontID != wss._normalNamedStyleData._fontID)
							{
								cellStyle._font.RemoveSimilarData(ref render._font);
							}
							if (checkShadingStyle && column >= 0)
							{
								ws.CompositeAlternatingStyle(row < 0 ? worksheet._rowCount : row, column, ref render);
							}
						}
						else
						{
							cellStyle = new StyleFormat(wss, ref compositedStyleData);
							render = formatHandler.Composite(worksheet, row, column);
							formatHandler.RemoveSimilarData(ref cellStyle, ref render);
						}
						if (ltbl != null)
						{
							StyleFormat tableStyle = ltbl.GetStyleFormatInternal(row, column, false);
							Styles.Composite(ref render, ref tableStyle);
						}
						else if (pt != null)
						{
							TabularStyleElementType[] dummy;
							StyleFormat pivotStyle = pt.GetStyleFormatInternal(row, column, false, out dummy);
							Styles.Composite(ref render, ref pivotStyle);
						}
					}
					else if (compositedStyleData._xfId > 0)
					{
						StyleData cellStyleData = wss._namedStyleDatas._valueLookup[compositedStyleData._xfId]._styleData;
						compositedStyleData.RemoveSimilarData(ref cellStyleData, ref wss._normalNamedStyleData, ref wss._normalStyleData);
						cellStyle = new StyleFormat(wss, ref compositedStyleData);
						if (isNoTableStyleSituation)
						{
							render = new StyleFormat(wss, ref cellStyleData);
							if (compositedStyleData._fontID != int.MinValue && compositedStyleData._fontID != wss._normalNamedStyleData._fontID)
							{
								cellStyle._font.RemoveSimilarData(ref wss._normalStyleFormat._font);
							}
							if (checkShadingStyle && column >= 0)
							{
								ws.CompositeAlternatingStyle(row < 0 ? worksheet._rowCount : row, column, ref render);
							}
						}
						else
						{
							render = formatHandler.Composite(worksheet, row, column);
						}

						// As in MergeTableStyleFormat, either matching font styles are removed
						// from the cell layer or the base font's attribute flags are cleared.
						if ((cellStyle._applyment & StyleFormatApplyment.Font) == 0 && wss._normalNamedFont._fontStyle != FontStyle.Regular)
						{
							cellStyle._font.RemoveSimilarFontStyle(ref render._font, ref wss._normalNamedFont);
						}
						else
						{
							render._font._attributes = FontAttributes.None;
						}
						if (ltbl != null)
						{
							StyleFormat tableStyle = ltbl.GetStyleFormatInternal(row, column, false);
							Styles.Composite(ref render, ref tableStyle);
						}
						else if (pt != null)
						{
							TabularStyleElementType[] dummy;
							StyleFormat pivotStyle = pt.GetStyleFormatInternal(row, column, false, out dummy);
							Styles.Composite(ref render, ref pivotStyle);
						}
					}
					else
					{
						if (isNoTableStyleSituation)
						{
							if (ltbl != null)
							{
								render = ltbl.GetStyleFormatInternal(row, column, false);
							}
							else if (pt != null)
							{
								TabularStyleElementType[] dummy;
								render = pt.GetStyleFormatInternal(row, column, false, out dummy);
							}
							else
							{
								render = StyleFormat.EmptyInternal;
							}
						}
						else
						{
							// With a compositor and a negative xfId, the table or pivot format
							// goes over the compositor's base. The pivot is used when there is no
							// list table.
							render = formatHandler.Composite(worksheet, row, column);
							TabularStyleElementType[] dummy;
							StyleFormat tableCellsFormat = ltbl != null
								? ltbl.GetStyleFormatInternal(row, column, false)
								: pt.GetStyleFormatInternal(row, column, false, out dummy);
							Styles.Composite(ref render, ref tableCellsFormat);
						}

						cellStyle = new StyleFormat(wss, ref compositedStyleData);
					}

					if (visited)
					{
						ApplyFollowedHyperlinkColor(ref cellStyle);
					}

					// The followed-hyperlink colour is applied to the cell layer before it goes on
					// top, so it is not hidden by a table font colour.
					CompositeForTable(ref render, ref cellStyle);
				}
				else if (isNoTableStyleSituation)
				{
					// A plain cell whose data does not apply every part first borrows the missing
					// parts from its named style.
					if (compositedStyleData._applyment != StyleFormatApplyment.All && compositedStyleData._xfId >= 0)
					{
						MergeFont(wss, ref compositedStyleData, compositedStyleData._xfId);
					}
					render = new StyleFormat(wss, ref compositedStyleData);
					if (visited)
					{
						ApplyFollowedHyperlinkColor(ref render);
					}
				}
				else
				{
					// A compositor with no table or shading takes the composite data directly.
					render = formatHandler.Composite(worksheet, row, column, ref compositedStyleData);
				}

				result = CfExecutedResult.EmptyInternal;
				result.Format = render;

				// Conditional formats here run through ExecuteInternal with a MatchData bound to
				// this cell, and they modify result in place.
				if (isIndexedCell
					&& cfs != null && cfs.IsAvailable(true))
				{

					MatchData tempMatchData = MatchData.Create();
					tempMatchData.SetContextCell(worksheet, row, column);
					cfs.ExecuteInternal(row, column, ref tempMatchData, ref result, null);
					// A gradient fill from a conditional format whose effect has not been loaded,
					// where the gradient type is None, is filled in from the workbook's gradient
					// effect table.
					if (result.Format._fill._patternType >= PatternType.LinearGradient
						&& result.Format._gradientFillEffect._gradientType == GradientType.None)
					{
						result.Format._gradientFillEffect = wss._gradientFillEffects._valueLookup[result.Format._fill._gradientEffectId];
					}
				}
				// A cell value holding VisualizationData gets its visualizer last, after
				// conditional formats.
				if (isIndexedCell && value != null)
				{
					if (value is VisualizationData vd)
					{
						SetFunctionVisualizer(ref result, vd);
					}
				}
				// True here means the cell had style data and no low-layer compositor. The branch
				// for cells without style data returns false.
				return isNoTableStyleSituation;
			}
			if (isIndexedCell && value != null)
			{
				if (value is VisualizationData vd)
				{
					SetFunctionVisualizer(ref result, vd);
				}
			}
			return false;
		}

		/// <summary>
		/// A visual visualizer is attached to the result for drawing. A non-visual one changes the
		/// result format instead.
		/// </summary>
		void SetFunctionVisualizer(ref CfExecutedResult result, VisualizationData value)
		{
			var visualizer = value.DataVisualizer;
			if (visualizer != null)
			{
				if (visualizer.IsVisual)
				{
					result.FunctionVisualizer = visualizer;
				}
				else
				{
					visualizer.ApplyFormat(value, ref result.Format);
				}
			}
		}

		/// <summary>
		/// Public form that drops the table style elements output.
		/// </summary>
		public virtual Border GetFlatRenderBorder(Worksheet worksheet, int row, int column, out BorderSides borderFromCf, out BorderSides borderFromTable, bool allLayers = true)
		{
			return GetFlatRenderBorder(worksheet, row, column, out borderFromCf, out borderFromTable, out _, allLayers);
		}

		/// <summary>
		/// Border-only counterpart of GetRenderStyle. It always starts from the manually flattened
		/// style data, never the compositors. With allLayers false, tables, pivots and conditional
		/// formats are skipped. The output parameters report which sides came from a table and
		/// which from conditional formats.
		/// </summary>
		internal virtual Border GetFlatRenderBorder(Worksheet worksheet, int row, int column, out BorderSides borderFromCf, out BorderSides borderFromTable, out TabularStyleElementType[] tableStyleElements, bool allLayers = true)
		{
			tableStyleElements = null;
			Border render;
			StyleData compositedStyleData = StyleData.Empty;
			WorksheetStyleStorage wbss = worksheet._styleStorage;
			PivotTable pt = null;
			WorkbookStyleStorage wss = _workbookStyleStorage;


			// Unlike GetRenderStyle, the flattened data is used for every call, not only for
			// printing.
			int manualStyleDataId = wbss.GetManualFlattenStyleDataId(row, column);
			if (manualStyleDataId != int.MinValue)
			{
				compositedStyleData = _workbookStyleStorage._styleDatas._valueLookup[manualStyleDataId];
			}

			bool isIndexedCell = row >= 0 && column >= 0;

			Tables listTables = worksheet._listTables;
			// Tables and pivots count only for real cells and when allLayers is set. A list table
			// without a style is dropped.
			Table ltbl = isIndexedCell && allLayers && listTables != null ? listTables.Find(row, column) : null;
			if (ltbl != null)
			{
				if (ltbl._tableStyle == null)
				{
					ltbl = null;
				}
			}
			else if (isIndexedCell && allLayers)
			{
				pt = worksheet.FindPivotTable(row, column, true);
			}
			borderFromTable = BorderSides.None;
			borderFromCf = BorderSides.None;
			WorksheetStyles ws = worksheet._styles;
			bool checkShadingStyle = ws.IsAlternatingStyleAvailable;
			bool isTable = ltbl != null;
			bool isPivot = pt != null;
			// With no style data, the normal border is the base, shading is applied, and then the
			// table or pivot border if its border bit is set.
			if (compositedStyleData.IsEmpty())
			{
				render = wss._normalStyleFormat._border;
				if (checkShadingStyle && column >= 0)
				{
					ws.CompositeAlternatingBorder(row < 0 ? worksheet._rowCount : row, column, ref render);
				}
				if (isTable | isPivot)
				{
					StyleFormat tableLayerStyle =
						isTable ? ltbl.GetStyleFormatInternal(row, column, false)
						: pt.GetStyleFormatInternal(row, column, false, out tableStyleElements);
					if ((tableLayerStyle._attributes & 8) != 0)
					{
						render.CompositeTableCellBorder(ref tableLayerStyle._border, BorderSides.Default, ref borderFromTable);
					}
				}

				// Conditional-format borders are applied last and report the sides they changed.
				if (allLayers && isIndexedCell)
				{
					FormatConditions cfs;
					if ((cfs = worksheet._formatConditions) != null && cfs.IsAvailable(true))
					{
						borderFromCf = cfs.ExecuteBorder(row, column, ref render);
					}
				}
			}
			else
			{
				// In the layered case, the cell's own border is kept apart and merged over the
				// base border at the end through CompositeBorderForTable.
				if (checkShadingStyle || isTable || isPivot)
				{
					Border customCellBorder;
					if (compositedStyleData._xfId == 0)
					{
						render = wss._normalStyleFormat._border;
						compositedStyleData.RemoveSimilarBorder(ref wss._normalNamedStyleData);
						// A negative border id after stripping means the cell has no border of its
						// own, so an empty border is used.
						customCellBorder = compositedStyleData._borderID < 0 ? Border.Empty : wss._borders._valueLookup[compositedStyleData._borderID];

						if (checkShadingStyle && column >= 0)
						{
							ws.CompositeAlternatingBorder(row < 0 ? worksheet._rowCount : row, column, ref render);
						}
						if (isTable | isPivot)
						{
							StyleFormat tableLayerStyle =
								isTable ? ltbl.GetStyleFormatInternal(row, column, false)
								: pt.GetStyleFormatInternal(row, column, false, out tableStyleElements);
							if ((tableLayerStyle._attributes & 8) != 0)
							{
								render.CompositeTableCellBorder(ref tableLayerStyle._border, BorderSides.Default, ref borderFromTable);
							}
						}
					}
					else if (compositedStyleData._xfId > 0)
					{
						StyleData cellStyleData = wss._namedStyleDatas._valueLookup[compositedStyleData._xfId]._styleData;
						compositedStyleData.RemoveSimilarBorder(ref cellStyleData, ref wss._normalNamedStyleData, ref wss._normalStyleData);
						customCellBorder = compositedStyleData._borderID < 0 ? Border.Empty : wss._borders._valueLookup[compositedStyleData._borderID];
						// With a named style, the named style's border is the base. A negative id
						// gives Border.Empty.
						render = cellStyleData._borderID < 0 ? Border.Empty : wss._borders._valueLookup[cellStyleData._borderID];

						if (checkShadingStyle && column >= 0)
						{
							ws.CompositeAlternatingBorder(row < 0 ? worksheet._rowCount : row, column, ref render);
						}
						if (isTable | isPivot)
						{
							StyleFormat tableLayerStyle =
								isTable ? ltbl.GetStyleFormatInternal(row, column, false)
								: pt.GetStyleFormatInternal(row, column, false, out tableStyleElements);
							if ((tableLayerStyle._attributes & 8) != 0)
							{
								render.CompositeTableCellBorder(ref tableLayerStyle._border, BorderSides.Default, ref borderFromTable);
							}
						}
					}
					else
					{
						if (isTable | isPivot)
						{
							render = isTable ? ltbl.GetStyleFormatInternal(row, column, false)._border : pt.GetStyleFormatInternal(row, column, false, out tableStyleElements)._border;
						}
						else
						{
							render = Border.Empty;
						}
						customCellBorder = compositedStyleData._borderID < 0 ? Border.Empty : wss._borders._valueLookup[compositedStyleData._borderID];
					}

					// The cell's own border goes over shading and table borders, and the sides it
					// takes are added to borderFromTable.
					CompositeBorderForTable(ref render, ref customCellBorder, ref borderFromTable);
				}
				else
				{
					// A plain cell takes a missing border from its named style before the border
					// is looked up.
					if (compositedStyleData._applyment != StyleFormatApplyment.All && compositedStyleData._xfId >= 0)
					{
						MergeBorder(wss, ref compositedStyleData, compositedStyleData._xfId);
					}
					render = compositedStyleData._borderID < 0 ? Border.Empty : wss._borders._valueLookup[compositedStyleData._borderID];
				}

				if (allLayers && row >= 0 && column >= 0)
				{
					FormatConditions cfs;
					if ((cfs = worksheet._formatConditions) != null && cfs.IsAvailable(true))
					{
						borderFromCf = cfs.ExecuteBorder(row, column, ref render);
					}
				}
			}

			return render;
		}

		/// <summary>
		/// Finds the border lines that a whole range has in common. A side is kept only if every
		/// cell along it has an equal line. The range is first narrowed to the styled area plus one
		/// neighbouring row and column, and the diagonal flags and line are found by visiting each
		/// cell.
		/// </summary>
		public static Border GetCommonBorder(IRange ranges)
		{
			Worksheet worksheet = (Worksheet)ranges.Worksheet;
			WorksheetStyleStorage wss = worksheet._styleStorage;
			int rangeRow = ranges.Row;
			int range2Row = ranges.Row2;
			int rangeColumn = ranges.Column;
			int range2Column = ranges.Column2;

			int columnReference1;
			int columnReference2;

			int rowReference1;
			int rowReference2;

			int temp;
			// A negative first non-empty column means no column has cell styles. The first column
			// stands in for the range, widened to cover one alternating-column period when
			// alternating columns are on.
			columnReference1 = wss.FirstNonEmptyColumn(out temp);
			if (columnReference1 < 0)
			{
				columnReference1 = rangeColumn;
				if (worksheet._styles.IsAlternatingColumnsAvailable())
				{
					int period = worksheet._styles.AlternatingColumns.Count;
					// For example, columns 4..13 (count 10) with period 3 give 4+3+(10%3)-1 = 7,
					// so columns 4..7 are examined.
					columnReference2 = Math.Min(range2Column, columnReference1 + period + ranges.ColumnCount % period - 1);
				}
				else
				{
					columnReference2 = columnReference1;
				}
			}
			else
			{
				// The first styled column is clamped into the range, and the last is clamped
				// between it and the range end.
				if (columnReference1 < rangeColumn)
				{
					columnReference1 = rangeColumn;
				}
				else if (columnReference1 > range2Column)
				{
					columnReference1 = range2Column;
				}
				columnReference2 = Math.Max(columnReference1, Math.Min(wss.LastNonEmptyColumn(out temp), range2Column));
				// One extra unstyled column is added on each side where the range allows, so it
				// stands for the cells without styles. For example, range 0..10 with styled
				// columns 3..5 examines columns 2..6.
				if (columnReference1 > rangeColumn)
				{ columnReference1--; }
				if (columnReference2 < range2Column)
				{ columnReference2++; }
			}

			rowReference1 = wss.FirstNonEmptyRow();
			if (rowReference1 < 0)
			{
				rowReference1 = rangeRow;
				if (worksheet._styles.IsAlternatingRowsAvailable())
				{
					int period = worksheet._styles.AlternatingRows.Count;
					rowReference2 = Math.Min(range2Row, rowReference1 + period + ranges.RowCount % period - 1);
				}
				else
				{
					rowReference2 = rowReference1;
				}
			}
			else
			{
				if (rowReference1 < rangeRow)
				{
					rowReference1 = rangeRow;
				}
				else if (rowReference1 > range2Row)
				{
					rowReference1 = range2Row;
				}
				rowReference2 = Math.Max(rowReference1, Math.Min(wss.LastNonEmptyRow(), range2Row));
				if (rowReference1 > rangeRow)
				{ rowReference1--; }
				if (rowReference2 < range2Row)
				{ rowReference2++; }
			}

			// The range is replaced only when narrowing changed it, and each join below works on
			// the narrowed range.
			if (rowReference1 != rangeRow || rowReference2 != range2Row
				|| columnReference1 != rangeColumn || columnReference2 != range2Column)
			{
				ranges = worksheet.Range(rowReference1, columnReference1, rowReference2, columnReference2, true);
			}

			Border border = Border.Empty;
			// One layout engine is shared by the four outer sides. The inside lines are read from
			// GetFlatRenderBorder instead.
			BorderLayoutEngine e = new BorderLayoutEngine(worksheet, 1d, true, false);
			border.Top = join(e, ranges, BordersIndex.Top);
			border.Left = join(e, ranges, BordersIndex.Left);
			border.Right = join(e, ranges, BordersIndex.Right);
			border.Bottom = join(e, ranges, BordersIndex.Bottom);
			border.Horizontal = join(e, ranges, BordersIndex.InsideHorizontal);
			border.Vertical = join(e, ranges, BordersIndex.InsideVertical);

			// The first cell sets the diagonal flags and line. A later cell whose up or down flag
			// differs forces that flag to true and clears the common line. Matching flags with a
			// different line also clear the line.
			bool isFirstDiagonal = true;
			BorderLine diagnal = BorderLine.Empty;
			for (int row = rowReference1; row <= rowReference2; row++)
			{
				for (int column = columnReference1; column <= columnReference2; column++)
				{
					Border prevBorder = worksheet.Workbook.Styles.GetFlatRenderBorder(worksheet, row, column, out BorderSides c, out BorderSides t, false);
					if (isFirstDiagonal)
					{
						border.DiagonalUp = prevBorder.DiagonalUp;
						border.DiagonalDown = prevBorder.DiagonalDown;
						diagnal = prevBorder.Diagonal;
						isFirstDiagonal = false;
					}
					else
					{
						if (border.DiagonalUp ^ prevBorder.DiagonalUp)
						{
							diagnal = BorderLine.Empty;
							border.DiagonalUp = true;
							if (border.DiagonalDown ^ prevBorder.DiagonalDown)
							{
								border.DiagonalDown = true;
							}
						}
						else if (border.DiagonalDown ^ prevBorder.DiagonalDown)
						{
							diagnal = BorderLine.Empty;
							border.DiagonalDown = true;
						}
						else if (border.DiagonalUp && !isEqaulBorderLine(ref diagnal, prevBorder.Diagonal))
						{
							diagnal = BorderLine.Empty;
						}
					}
				}
			}

			border.Diagonal = diagnal;

			return border;
		}

		/// <summary>
		/// Two lines match when style and size match and their colours match. An automatic colour
		/// also matches indexed colour 0x40 in either order.
		/// </summary>
		static bool isEqaulBorderLine(ref BorderLine a, BorderLine b)
		{
			if (a._style == b._style && a._size == b._size)
			{
				if (a._color.IsAutoColor())
				{
					return b._color.IsAutoColor() || b._color._colorType == ColorType.Index && b._color._index == Styles.WINDOW_TEXT_INDEXED_COLOR;
				}
				if (b._color.IsAutoColor())
				{
					return a._color._colorType == ColorType.Index && a._color._index == Styles.WINDOW_TEXT_INDEXED_COLOR;
				}
				return a._color.Equals(ref b._color);
			}
			return false;
		}

		/// <summary>
		/// Returns the line shared along one side of the range. It returns BorderLine.Empty when
		/// any cell differs, and BorderLine.NoLine for an inside side that does not exist because
		/// the range is one column or one row wide.
		/// </summary>
		private static BorderLine join(BorderLayoutEngine engine, IRange range, BordersIndex borderIndex)
		{
			Worksheet worksheet = (Worksheet)range.Worksheet;
			BorderLine b;
			int rowCount = worksheet.RowCount;
			int colCount = worksheet.ColumnCount;
			int sr = range.Row;
			int sr2 = range.Row2;
			int sc = range.Column;
			int sc2 = range.Column2;
			LayoutManager lm = worksheet.LayoutManager;

			switch (borderIndex)
			{
				case BordersIndex.Top:
				case BordersIndex.Bottom:
					// Top and bottom walk the columns of the first or last row and compare each
					// cell's line through the layout engine.
					int row2 = borderIndex == BordersIndex.Top ? sr : sr2;

					b = engine.GetBorderLine(worksheet, (IMergeCellSupport)lm, (IWorksheetNavigator)lm, row2, sc, 0, 0, rowCount - 1, colCount - 1, borderIndex, false, BordersIndex.Left);
					for (int column = sc + 1; column <= sc2; column++)
					{
						if (!isEqaulBorderLine(ref b, engine.GetBorderLine(worksheet, (IMergeCellSupport)lm, (IWorksheetNavigator)lm, row2, column, 0, 0, rowCount - 1, colCount - 1, borderIndex, false, BordersIndex.Left)))
						{
							return BorderLine.Empty;
						}
					}
					break;
				case BordersIndex.Left:
				case BordersIndex.Right:
					int column2 = borderIndex == BordersIndex.Left ? sc : sc2;

					b = engine.GetBorderLine(worksheet, (IMergeCellSupport)lm, (IWorksheetNavigator)lm, sr, column2, 0, 0, rowCount - 1, colCount - 1, borderIndex, false, BordersIndex.Left);
					for (int rowIndex = sr + 1; rowIndex <= sr2; rowIndex++)
					{
						if (!isEqaulBorderLine(ref b, engine.GetBorderLine(worksheet, (IMergeCellSupport)lm, (IWorksheetNavigator)lm, rowIndex, column2, 0, 0, rowCount - 1, colCount - 1, borderIndex, false, BordersIndex.Left)))
						{
							return BorderLine.Empty;
						}
					}
					break;
				case BordersIndex.InsideVertical:
					// A single-column range has no inside vertical line, so NoLine is returned
					// instead of Empty.
					if (sc == sc2)
					{
						return BorderLine.NoLine;
					}
					// The first cell's right line is the reference. The first column compares
					// right lines, other columns their left lines, and middle columns also their
					// right lines. The last column's right line is never compared, since it is an
					// outer edge.
					bool isNotFirst = true;
					b = default(BorderLine);
					for (int row = sr; row <= sr2; row++)
					{
						for (int column = sc; column <= sc2; column++)
						{
							Border prevBorder = worksheet.Workbook.Styles.GetFlatRenderBorder(worksheet, row, column, out BorderSides a, out BorderSides ai, false);
							if (isNotFirst)
							{
								b = prevBorder.Right;
								isNotFirst = false;
							}
							else if (
									!isEqaulBorderLine(ref b, column == sc ? prevBorder.Right : prevBorder.Left)
									|| column > sc && column < sc2 && !isEqaulBorderLine(ref b, prevBorder.Right))
							{
								// One differing line ends the search at once, so the rest of the
								// range is not read.
								return BorderLine.Empty;
							}
						}
					}
					break;
				case BordersIndex.InsideHorizontal:
					if (sr == sr2)
					{
						return BorderLine.NoLine;
					}
					isNotFirst = true;
					b = default(BorderLine);
					for (int row = sr; row <= sr2; row++)
					{
						for (int column = sc; column <= sc2; column++)
						{
							Border prevBorder = worksheet.Workbook.Styles.GetFlatRenderBorder(worksheet, row, column, out BorderSides a, out BorderSides ai, false);
							if (isNotFirst)
							{
								b = prevBorder.Bottom;
								isNotFirst = false;
							}
							else if (
									!isEqaulBorderLine(ref b, row == sr ? prevBorder.Bottom : prevBorder.Top)
									|| row > sr && row < sr2 && !isEqaulBorderLine(ref b, prevBorder.Bottom))
							{
								return BorderLine.Empty;
							}
						}
					}
					break;
				default:
					return BorderLine.Empty;
			}
			return b;
		}

		/// <summary>
		/// Finds the formatting common to every area of the range and reports the font state
		/// through isNormalFont. Each area becomes a Reference, and borderOnly is false.
		/// </summary>
		public static StyleFormat GetCommonStyle(IRange ranges, out bool? isNormalFont)
		{
			Worksheet worksheet = (Worksheet)ranges.Worksheet;
			int count = ranges.Areas.Count;
			Reference[] references = new Reference[count];
			for (int i = 0; i < count; ++i)
			{
				var area = ranges.Areas[i];
				references[i] = new Reference(area.Row, area.Column, area.Row2, area.Column2);
			}
			return GetCommonStyle(worksheet, references, false, out isNormalFont);
		}
		/// <summary>
		/// Single-rectangle form. It passes borderOnly to the shared worker.
		/// </summary>
		public static StyleFormat GetCommonStyle(Worksheet worksheet, int row, int column, int row2, int column2, out bool? isNormalFont, bool borderOnly = false)
		{
			return GetCommonStyle(worksheet, new Reference[] { new Reference(row, column, row2, column2) }, borderOnly, out isNormalFont);
		}
		/// <summary>
		/// Walks the column, cell and row style layers over each reference. It collects each
		/// distinct style data id in first-seen order and merges every block's border into one
		/// result. One id gives that style in full. Several ids give either the border alone or the
		/// fields and font parts they all share.
		/// </summary>
		static StyleFormat GetCommonStyle(Worksheet worksheet, Reference[] refs, bool borderOnly, out bool? isNormalFont)
		{
			WorksheetStyleStorage wss = worksheet._styleStorage;
			WorkbookStyleStorage wbss = wss._workbookStyleStorage;

			// Ids keeps first-seen order while styleDataIndices drops repeats. Style data and font
			// tables are read directly from storage arrays.
			DynamicArray<int> Ids = new DynamicArray<int>(0);
			StyleData[] styleDataArray = wbss._styleDatas._valueLookup;
			SparseArray<IntervalArray<int>> cellStyles = wss._cellStyles;
			IntervalArray<int> columnStyles = wss._columnStyles;
			IntervalArray<int> rowStyles = wss._rowStyles;
			HashSet<int> styleDataIndices = new HashSet<int>();
			HashSet<int> fontDataIndices = new HashSet<int>();

			Border[] borders = wbss._borders._valueLookup;
			Border normalBorder = wbss._normalStyleFormat._border;
			Border border = Border.Empty;
			BorderSides appliedBorderSides = BorderSides.None;

			bool hasCellLayer;
			bool hasRowLayer;
			int row, row2, column, column2;
			for (int i = 0, len = refs.Length; i < len; ++i)
			{
				Reference refr = refs[i];
				row = refr.Row;
				column = refr.Column;
				row2 = refr.Row2;
				column2 = refr.Column2;

				worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

				// With no row styles over these rows, or for a whole-column reference (row -1),
				// hasCellLayer starts true and the row layer is not walked. hasRowLayer is always
				// its opposite at the start.
				hasCellLayer = row == -1 || rowStyles.IsEmpty(row, row2);
				hasRowLayer = !hasCellLayer;
				// True when some row in the span has no row style, so column or cell styles must
				// also be read.
				bool hasCellOrColumnLayer = row == -1 || rowStyles.ContainsEmpty(row, row2);
				// A whole-row reference (column -1) has no column layer and only walks the row
				// layer.
				if (column != -1)
				{
					int t0 = column - 1;

					int blockRef, blockRow, blockRow2;
					// NextNonEmptyBlockByIndex gives the start, end and style data id of each
					// column-style block. The code uses blockRef as the start, blockRow as the end
					// and blockRow2 as the id.
					int columnStyleDataId = columnStyles.NextNonEmptyBlockByIndex(t0, out blockRef, out blockRow, out blockRow2);
					while (columnStyleDataId >= 0 && blockRef <= column2)
					{
						if (blockRow > column2)
						{
							blockRow = column2;
						}
						// Gaps before a column block are refined with style data id 0 as their
						// column style.
						if (t0 + 1 < blockRef)
						{
							Refine(t0 + 1, blockRef - 1, 0);
						}
						Refine(blockRef, blockRow, blockRow2);
						t0 = blockRow;
						columnStyleDataId = columnStyles.NextNonEmptyBlock(columnStyleDataId, out blockRef, out blockRow, out blockRow2);
					}
					if (t0 < column2)
					{
						Refine(t0 + 1, column2, 0);
					}
				}
				else
				{
					doColumn(row, row2, -1, -1, 0);
				}

				#region local functions

				// Handles the columns cellColumn1..cellColumn2, which share one column style.
				// Columns that have cell styles are walked block by block in their rows. Gaps fall
				// back to the row layer or to the column style, and each block's border goes to
				// DoCell.
				void Refine(int cellColumn1, int cellColumn2, int columnStyleDataId)
				{
					int t0 = cellColumn1 - 1;

					// Each key gives the next column with cell styles as k2, with intervalArray
					// holding that column's cell blocks by row.
					long key = cellStyles.NextNonEmptyQuickAccessKey(t0, out IntervalArray<int> intervalArray, out int k2);
					while (key != -1 && k2 <= cellColumn2)
					{
						if (t0 + 1 < k2)
						{
							// The row layer is walked only for the first gap without cell styles.
							// hasCellLayer is set true afterwards, so later gaps skip it.
							if (!hasCellLayer)
							{
								doColumn(row, row2, t0 + 1, k2 - 1, columnStyleDataId);
								hasCellLayer = true;
							}
							// Gap columns also count the column style when some rows in the span
							// lack a row style.
							if (hasCellOrColumnLayer)
							{
								if (styleDataIndices.Add(columnStyleDataId))
								{
									Ids.Add(columnStyleDataId);
								}
								int borderId = styleDataArray[columnStyleDataId]._borderID;
								var border2 = borderId == int.MinValue ? normalBorder : borders[borderId];
								border2.Normalize();
								DoCell(row, row2, t0 + 1, k2 - 1, ref border2);
							}
						}

						int r1 = row - 1;
						int blockRef, blockRow, blockRow2;
						// Within one cell column, the rows between cell blocks use the row layer
						// or the column style. Each cell block's own style id is always counted.
						int id2 = intervalArray.NextNonEmptyBlockByIndex(r1, out blockRef, out blockRow, out blockRow2);
						while (id2 >= 0 && blockRef <= row2)
						{
							if (r1 + 1 < blockRef)
							{
								if (hasRowLayer)
								{
									if (!hasCellLayer)
									{
										doColumn(r1 + 1, blockRef - 1, k2, k2, columnStyleDataId);
									}
								}
								else
								{
									if (styleDataIndices.Add(columnStyleDataId))
									{
										Ids.Add(columnStyleDataId);
									}
									int ss = styleDataArray[columnStyleDataId]._borderID;
									var sds = ss == int.MinValue ? normalBorder : borders[ss];
									sds.Normalize();
									DoCell(r1 + 1, blockRef - 1, k2, k2, ref sds);
								}
							}
							// blockRow2 holds the style data id of this cell block, as with the
							// column blocks above.
							if (styleDataIndices.Add(blockRow2))
							{
								Ids.Add(blockRow2);
							}
							int borderId = styleDataArray[blockRow2]._borderID;
							var border2 = borderId == int.MinValue ? normalBorder : borders[borderId];
							border2.Normalize();
							DoCell(blockRef, Math.Min(blockRow, row2), k2, k2, ref border2);
							r1 = blockRow;
							id2 = intervalArray.NextNonEmptyBlock(id2, out blockRef, out blockRow, out blockRow2);
						}
						if (r1 < row2)
						{
							if (hasRowLayer)
							{
								if (!hasCellLayer)
								{
									doColumn(r1 + 1, row2, k2, k2, columnStyleDataId);
								}
							}
							else
							{
								if (styleDataIndices.Add(columnStyleDataId))
								{
									Ids.Add(columnStyleDataId);
								}
								int container = styleDataArray[columnStyleDataId]._borderID;
								var border3 = container == int.MinValue ? normalBorder : borders[container];
								border3.Normalize();
								DoCell(r1 + 1, row2, k2, k2, ref border3);
							}
						}

						t0 = k2;
						key = cellStyles.NextNonEmptyQuickAccessKey(key, out intervalArray, out k2);
					}

					if (t0 < cellColumn2)
					{
						if (!hasCellLayer)
						{
							doColumn(row, row2, t0 + 1, cellColumn2, columnStyleDataId);
							hasCellLayer = true;
						}
						if (hasCellOrColumnLayer)
						{
							if (styleDataIndices.Add(columnStyleDataId))
							{
								Ids.Add(columnStyleDataId);
							}
							int borderId = styleDataArray[columnStyleDataId]._borderID;
							var border2 = borderId == int.MinValue ? normalBorder : borders[borderId];
							border2.Normalize();
							DoCell(row, row2, t0 + 1, cellColumn2, ref border2);
						}
					}
				}

				// Walks the row-style blocks between the given rows. Rows with a row style count
				// that style, and gap rows count the given column style. Each block's border goes
				// to DoCell for the given columns.
				void doColumn(int startCellRow, int endCellRow, int startCellColumn, int endCellColumn, int columnStyleDataId)
				{
					int t0 = startCellRow - 1;

					int blockRef, blockRow, blockRow2;
					int id2 = rowStyles.NextNonEmptyBlockByIndex(t0, out blockRef, out blockRow, out blockRow2);
					while (id2 >= 0 && blockRef <= endCellRow)
					{
						if (t0 + 1 < blockRef)
						{
							if (styleDataIndices.Add(columnStyleDataId))
							{
								Ids.Add(columnStyleDataId);
							}
							int endsheet = styleDataArray[columnStyleDataId]._borderID;
							var borders2 = endsheet == int.MinValue ? normalBorder : borders[endsheet];
							borders2.Normalize();
							DoCell(t0 + 1, blockRef - 1, startCellColumn, endCellColumn, ref borders2);
						}
						if (styleDataIndices.Add(blockRow2))
						{
							Ids.Add(blockRow2);
						}
						int borderId = styleDataArray[blockRow2]._borderID;
						var border2 = borderId == int.MinValue ? normalBorder : borders[borderId];
						border2.Normalize();
						DoCell(blockRef, blockRow, startCellColumn, endCellColumn, ref border2);
						t0 = blockRow;
						id2 = rowStyles.NextNonEmptyBlock(id2, out blockRef, out blockRow, out blockRow2);
					}
					if (t0 < endCellRow)
					{
						if (styleDataIndices.Add(columnStyleDataId))
						{
							Ids.Add(columnStyleDataId);
						}
						int jobs = styleDataArray[columnStyleDataId]._borderID;
						var eventBorders = jobs == int.MinValue ? normalBorder : borders[jobs];
						eventBorders.Normalize();
						DoCell(t0 + 1, endCellRow, startCellColumn, endCellColumn, ref eventBorders);
					}
				}

				// Merges one block's border into the shared result. An outer side is touched only
				// by a block reaching that edge. The first contributor to a side copies its line,
				// and later ones merge through mergeBorderLine, which marks any disagreement. A
				// diagonal flag becomes 255 once blocks disagree.
				void DoCell(int startRow, int endRow, int startCellColumn, int endCellColumn, ref Border border2)
				{
					// A block starting at the first row contributes its top line to the range's
					// top side.
					if (startRow == row)
					{
						if ((appliedBorderSides & BorderSides.Top) == 0)
						{
							border._top = border2._top;
							appliedBorderSides |= BorderSides.Top;
						}
						else
						{
							mergeBorderLine(ref border, border2._top, BorderSides.Top);
						}
					}
					if (endRow == row2)
					{
						if ((appliedBorderSides & BorderSides.Bottom) == 0)
						{
							border._bottom = border2._bottom;
							appliedBorderSides |= BorderSides.Bottom;
						}
						else
						{
							mergeBorderLine(ref border, border2._bottom, BorderSides.Bottom);
						}
					}
					// Inside horizontal lines exist only for multi-row references. A block's inner
					// top or bottom line is merged into the shared inside line.
					if (row != row2)
					{
						if (endRow > row)
						{
							if ((appliedBorderSides & BorderSides.InsideHorizontal) == 0)
							{
								border._horizontal = startRow == row ? border2._bottom : border2._top;
								appliedBorderSides |= BorderSides.InsideHorizontal;
							}
							else
							{
								mergeBorderLine(ref border, startRow == row ? border2._bottom : border2._top, BorderSides.InsideHorizontal);
							}
						}
						else
						{
							border._horizontal = startRow == row ? border2._bottom : border2._top;
							appliedBorderSides |= BorderSides.InsideHorizontal;
						}
						if (startRow < row2)
						{
							mergeBorderLine(ref border, border2._bottom, BorderSides.InsideHorizontal);
						}
					}

					if (startCellColumn == column)
					{
						if ((appliedBorderSides & BorderSides.Left) == 0)
						{
							border._left = border2._left;
							appliedBorderSides |= BorderSides.Left;
						}
						else
						{
							mergeBorderLine(ref border, border2._left, BorderSides.Left);
						}
					}
					if (endCellColumn == column2)
					{
						if ((appliedBorderSides & BorderSides.Right) == 0)
						{
							border._right = border2._right;
							appliedBorderSides |= BorderSides.Right;
						}
						else
						{
							mergeBorderLine(ref border, border2._right, BorderSides.Right);
						}
					}
					if (column != column2)
					{
						if (endCellColumn > column)
						{
							if ((appliedBorderSides & BorderSides.InsideVertical) == 0)
							{
								border._vertical = startCellColumn == column ? border2._right : border2._left;
								appliedBorderSides |= BorderSides.InsideVertical;
							}
							else
							{
								mergeBorderLine(ref border, startCellColumn == column ? border2._right : border2._left, BorderSides.InsideVertical);
							}
						}
						else
						{
							border._vertical = startCellColumn == column ? border2._right : border2._left;
							appliedBorderSides |= BorderSides.InsideVertical;
						}
						if (startCellColumn < column2)
						{
							mergeBorderLine(ref border, border2._right, BorderSides.InsideVertical);
						}
					}

					// Diagonal flags that differ between blocks become 255 for good, because the
					// check skips flags already set to 255.
					if (border._diagonalDown != 255 && border._diagonalDown != border2._diagonalDown)
					{
						border._diagonalDown = 255;
					}
					if (border._diagonalUp != 255 && border._diagonalUp != border2._diagonalUp)
					{
						border._diagonalUp = 255;
					}

					// The first contributor copies the diagonal line and both flags. Later blocks
					// merge their diagonal line into it.
					if ((appliedBorderSides & BorderSides.Diagonal) == 0)
					{
						border._diagonal = border2._diagonal;
						border._diagonalDown = border2._diagonalDown;
						border._diagonalUp = border2._diagonalUp;
						appliedBorderSides |= BorderSides.Diagonal;
					}
					else
					{
						if (border._diagonalDown != 255 && border._diagonalDown != border2._diagonalDown)
						{
							border._diagonalDown = 255;
						}
						if (border._diagonalUp != 255 && border._diagonalUp != border2._diagonalUp)
						{
							border._diagonalUp = 255;
						}
						mergeBorderLine(ref border._diagonal, ref border2._diagonal);
					}
				}

				#endregion
			}

			// One distinct style id means every cell shares it, so it is returned in full with the
			// merged border.
			int idCount = Ids._size;
			if (idCount == 1)
			{
				StyleData resultStyle = styleDataArray[Ids._innerArray[0]];

				// isNormalFont is true only when the style's font id equals the normal style
				// data's font id.
				isNormalFont = resultStyle._fontID == wbss._normalStyleData._fontID
					? (bool?)true : (bool?)false;

				var styleFormat = new StyleFormat(wbss, ref resultStyle);

				if (styleFormat._font._themeFont != 0)
				{
					var wb = worksheet._workbook;
					wb.Theme.GetRenderFont(wb, ref styleFormat._font);
				}

				// The theme font is resolved first, so the font is normalized against the normal
				// format as a render font.
				styleFormat.NormalizeFrom(ref wbss._normalStyleFormat);

				styleFormat.Border = border;

				return styleFormat;
			}
			else
			{
				// With several styles and borderOnly, only the merged border is returned, and
				// isNormalFont is null.
				if (borderOnly)
				{
					isNormalFont = null;

					var styleFormat = StyleFormat.EmptyInternal;
					styleFormat._border = border;
					return styleFormat;
				}
				else
				{
					Workbook workbook = worksheet._workbook;
					Theme theme = workbook.Theme;
					Font[] freshFontDatas = wbss._fonts._valueLookup;
					bool hasCompactedFont = false;
					bool hasDifferentFont = false;
					int normalStyleIdStorageIndex = wbss._normalStyleData._fontID;

					// The first style is the reference that every other style is intersected with,
					// field by field.
					StyleData styleData = styleDataArray[Ids._innerArray[0]];

					Fill tempFill;
					Font fontCommon;
					Font normalFont = wbss._normalStyleFormat._font;

					// A missing font or the normal font counts as normal. Any other font becomes
					// the starting font after theme resolution and normalization.
					if (styleData._fontID == int.MinValue || styleData._fontID == normalStyleIdStorageIndex)
					{
						hasCompactedFont = true;
						fontCommon = normalFont;
					}
					else
					{
						hasDifferentFont = true;
						fontCommon = freshFontDatas[styleData._fontID];
						if (fontCommon._themeFont != 0)
						{
							theme.GetRenderFont(workbook, ref fontCommon);
						}
						fontCommon.Normalize(ref normalFont);
						fontDataIndices.Add(styleData._fontID);
					}

					tempFill = styleData._fillID == int.MinValue ? wbss._normalStyleFormat._fill : wbss._fills.Get(styleData._fillID);

					// All font attributes start as set, so each RemoveDifferentData call below
					// clears only the parts that differ.
					fontCommon._attributes = FontAttributes.All;
					int savedRefCounter;
					for (savedRefCounter = 1; savedRefCounter < idCount; ++savedRefCounter)
					{
						StyleData jobStyle = styleDataArray[Ids._innerArray[savedRefCounter]];
						// The fill intersection runs on tempFill, a separate local copy of the
						// fill.
						if (jobStyle._fillID != styleData._fillID)
						{
							Fill tempFill2 = jobStyle._fillID == int.MinValue ? wbss._normalStyleFormat._fill : wbss._fills.Get(jobStyle._fillID);
							tempFill.RemoveDifferentData(tempFill2);
						}
						// Fields that differ from the reference style data are removed from it.
						styleData.RemoveDifferentData(ref jobStyle);

						// A missing font counts as the normal font, so it takes part in the font
						// intersection like the normal font does.
						if (jobStyle._fontID == int.MinValue)
						{
							jobStyle._fontID = normalStyleIdStorageIndex;
							hasCompactedFont = true;
						}
						else if (jobStyle._fontID == normalStyleIdStorageIndex)
						{
							hasCompactedFont = true;
						}
						else
						{
							hasDifferentFont = true;
						}

						// Each distinct font id is intersected once, after theme resolution and
						// normalization against the normal font.
						if (fontDataIndices.Add(jobStyle._fontID))
						{
							Font tempFont = jobStyle._fontID == normalStyleIdStorageIndex ? normalFont : freshFontDatas[jobStyle._fontID];

							if (tempFont._themeFont != 0)
							{
								theme.GetRenderFont(workbook, ref tempFont);
							}
							tempFont.Normalize(ref normalFont);
							fontCommon.RemoveDifferentData(ref tempFont);
						}
					}

					// All normal fonts give true, and all non-normal fonts give false. A mix of
					// both gives null.
					isNormalFont = hasCompactedFont
						? (hasDifferentFont ? (bool?)null : (bool?)true)
						: (hasDifferentFont ? (bool?)false : (bool?)null);

					// The border and font ids are cleared because the returned format sets _font
					// and _border from the merged values.
					styleData._borderID = int.MinValue;
					styleData._fontID = int.MinValue;
					return new StyleFormat(wbss, ref styleData) { _font = fontCommon, _border = border };
				}
			}
		}

		/// <summary>
		/// Reads the named style through its own storage but builds the StyleFormat with this
		/// workbook's storage. Anything that is not a NamedStyleImpl gives StyleFormat.Empty.
		/// </summary>
		public StyleFormat GetStyleFormat(IStyle style)
		{
			NamedStyleImpl namedStyle = style as NamedStyleImpl;
			if (namedStyle != null)
			{
				NamedStyleData namedStyleData = namedStyle._namedStyleDatas.Get(namedStyle._namedStyleDataId);
				StyleFormat styleFormat = new StyleFormat(_workbookStyleStorage, ref namedStyleData._styleData);
				return styleFormat;
			}
			return StyleFormat.Empty;
		}

		/// <summary>
		/// Chooses the field for one side. Sides other than the six handled here, such as diagonal,
		/// leave the border unchanged.
		/// </summary>
		private static void mergeBorderLine(ref Border a, BorderLine b, BorderSides sides)
		{
			switch (sides)
			{
				case BorderSides.Bottom:
					mergeBorderLine(ref a._bottom, ref b);
					return;
				case BorderSides.Left:
					mergeBorderLine(ref a._left, ref b);
					return;
				case BorderSides.Right:
					mergeBorderLine(ref a._right, ref b);
					return;
				case BorderSides.Top:
					mergeBorderLine(ref a._top, ref b);
					return;
				case BorderSides.InsideHorizontal:
					mergeBorderLine(ref a._horizontal, ref b);
					return;
				case BorderSides.InsideVertical:
					mergeBorderLine(ref a._vertical, ref b);
					return;
			}
		}
		/// <summary>
		/// Disagreement is sticky. A style that differs becomes Unset, a colour that differs
		/// becomes empty, and a line that is already Unset or without a colour stays so. For
		/// example, Thin then Medium gives Unset.
		/// </summary>
		private static void mergeBorderLine(ref BorderLine a, ref BorderLine b)
		{
			if (a._style != BorderLineStyle.Unset)
			{
				if (a._style != b._style)
				{
					a._style = BorderLineStyle.Unset;
				}
			}
			if (a._color._colorType != ColorType.None)
			{
				if (!a._color.Equals(ref b._color))
				{
					a._color = Color.EmptyInternal;
				}
			}
		}

		/// <summary>
		/// Setting the compositor changes every later render. The base now comes from the
		/// compositor and alternating shading is skipped. A later call replaces the earlier
		/// compositor.
		/// </summary>
		internal void AddLowLayerTableCompositor(IStyleFormatCompositor compositor)
		{
			_lowLayerCompositor = compositor;
		}

		/// <summary>
		/// The collector type follows the worksheet's workbook: flattened when no compositors are
		/// injected, composite otherwise.
		/// </summary>
		internal virtual void CollectCellStyleByColumn(Worksheet worksheet, int row, int row2, int column, StyleType type, ref StyleEntry[] styleEntries)
		{
			ColumnStyleCollector csc;
			if (worksheet._workbook._styles.IsFlattenStyles)
			{
				csc = new FlattenColumnStyleCollector(worksheet, column, row, row2, type);
			}
			else
			{
				csc = new CompositeColumnStyleCollector(worksheet, column, row, row2, type);
			}
			csc.Process();
			styleEntries = csc.StyleEntries;
		}

		/// <summary>
		/// Builds one StyleEntry per column from column to column2 in the given row. Each entry is
		/// the cell's style format with any stylish conditional-format match layered on.
		/// </summary>
		internal virtual void CollectCellStyleByRow(Worksheet worksheet, int column, int column2, int row, StyleType type, ref StyleEntry[] styleEntries)
		{
			int count = column2 - column + 1;
			// An array is created only when the caller passes null. An existing array must hold at
			// least column2-column+1 entries.
			if (styleEntries == null)
			{
				styleEntries = new StyleEntry[count];
			}

			Workbook workbook = worksheet._workbook;

			CfExecutedResult tempFormat;
			FormatConditions cfs = worksheet._formatConditions;
			StyleFormat render;
			// The range check runs once for the whole row span. Each cell is then checked again
			// unless color filter plugins are on, and those force execution for every cell.
			bool checkCf = cfs != null && cfs.IsAvailable(row, column, row, column2);
			bool checkColorFilterPlugin = worksheet.IsColorFilterPluginsAvailable();
			for (int c = column; c <= column2; ++c)
			{
				render = worksheet.GetStyleFormat(row, c);
				// With plugins on but no conditional formats, an empty result is used and the cell
				// format alone is stored.
				if (checkColorFilterPlugin || checkCf && cfs.IsAvailable(row, c, row, c))
				{
					tempFormat = cfs != null ? cfs.Execute(row, c, null) : CfExecutedResult.EmptyInternal;
					if (tempFormat.Success && tempFormat._isMatchedStylishRule)
					{
						StyleFormat cfFormat = tempFormat.Format;
						Styles.Composite(ref render, ref cfFormat);
					}
				}
				else
				{
					tempFormat = CfExecutedResult.EmptyInternal;
				}
				tempFormat.Format = render;
				styleEntries[c - column] = new StyleEntry(ref tempFormat, type, workbook);
			}
		}
		/// <summary>
		/// Builds a gradient brush from the effect's stops, converted to scheme colours. Linear
		/// gradients use the effect's angle. Rectangular ones pass the corner fractions scaled by
		/// 100000, so 0.5 becomes 50000.
		/// </summary>
		internal Brush GetBrush(ref GradientFillEffect gradientFillEffect)
		{
			Workbook workbook = _workbookStyleStorage._workbook;
			GradientStop[] stops = gradientFillEffect._stops.ToArray();
			SchemeGradientStop[] schemeGradientStop = new SchemeGradientStop[stops.Length];
			if (gradientFillEffect._gradientType == GradientType.Linear)
			{
				for (int l = 0; l < schemeGradientStop.Length; l++)
				{
					schemeGradientStop[l] = new SchemeGradientStop(stops[l].Color.ToSchemeColor(workbook), stops[l].Position);
				}
				return new GradientBrush(true, gradientFillEffect._degree, schemeGradientStop);
			}
			else
			{
				for (int l = 0; l < schemeGradientStop.Length; l++)
				{
					schemeGradientStop[l] = new SchemeGradientStop(stops[l].Color.ToSchemeColor(workbook), stops[l].Position);
				}
				return new GradientBrush(gradientFillEffect._left * 100000, gradientFillEffect._top * 100000, gradientFillEffect._right * 100000, gradientFillEffect._bottom * 100000, schemeGradientStop);
			}
		}
		/// <summary>
		/// A gradient effect id always wins over the pattern type. Automatic and None give no
		/// brush. Solid and hatch fills get their display colours generated before the brush is
		/// built.
		/// </summary>
		internal Brush GetBrush(ref Fill fill)
		{
			if (fill._gradientEffectId != int.MinValue)
			{
				return GetBrush(ref _workbookStyleStorage._gradientFillEffects._valueLookup[fill._gradientEffectId]);
			}
			Workbook workbook = _workbookStyleStorage._workbook;
			switch (fill._patternType)
			{
				case PatternType.Automatic:
				case PatternType.None:
					return null;
				case PatternType.Solid:
					fill.GenerateDisplayColors();
					return new SolidColorBrush(fill._patternColor.ToSchemeColor(workbook));
				default:
					// Hatch patterns with no drawing equivalent map to Unspecified and give no
					// brush.
					GrapeCity.Drawing.PatternType tempPatternType = PatternBrush.MapPatternType(fill._patternType);
					if (tempPatternType == GrapeCity.Drawing.PatternType.Unspecified)
					{
						return null;
					}
					fill.GenerateDisplayColors();
					return new PatternBrush(tempPatternType, fill._backgroundColor.ToSchemeColor(workbook), fill._patternColor.ToSchemeColor(workbook));
			}
		}
		/// <summary>
		/// The widths come from the BORDER_*_SIZE constants: Thick and Double 3, the medium styles
		/// and SlantDashDot 2, None 0 and every other style 1.
		/// </summary>
		public static float GetBorderLineWidth(BorderLineStyle borderLineStyle)
		{
			switch (borderLineStyle)
			{
				case BorderLineStyle.None:
					return 0;
				case BorderLineStyle.Thick:
				case BorderLineStyle.Double:
					return BORDER_THICK_SIZE;
				case BorderLineStyle.Medium:
				case BorderLineStyle.MediumDashed:
				case BorderLineStyle.MediumDashDot:
				case BorderLineStyle.MediumDashDotDot:
				case BorderLineStyle.SlantDashDot:
					return BORDER_MEDIUM_SIZE;
				default:
					return BORDER_THIN_SIZE;
			}
		}
		/// <summary>
		/// None and Unset give no pen. Other styles get a solid brush in the line's scheme colour
		/// and the width and dash from ApplyStyle.
		/// </summary>
		internal Pen GetPen(ref BorderLine borderline)
		{
			BorderLineStyle borderLineStyle = borderline.Style;
			if (borderLineStyle == BorderLineStyle.None || borderLineStyle == BorderLineStyle.Unset)
			{
				return null;
			}
			Pen pen = new Pen();
			pen.Brush = new SolidColorBrush(borderline.Color.ToSchemeColor(_workbookStyleStorage._workbook));
			ApplyStyle(ref pen, borderLineStyle);
			return pen;
		}
		/// <summary>
		/// Sets width, dash and line style for each border style. Double is drawn as a 3-wide
		/// ThinThin line. Thin and Hair share the same 1-wide solid pen.
		/// </summary>
		internal static void ApplyStyle(ref Pen pen, BorderLineStyle borderLineStyle)
		{
			if (pen == null)
			{
				return;
			}
			switch (borderLineStyle)
			{
				case BorderLineStyle.Double:
					pen.Width = BORDER_THICK_SIZE;
					pen.DashStyle = DashStyle.Solid;
					pen.Style = LineStyle.ThinThin;
					return;
				case BorderLineStyle.Medium:
					pen.Width = BORDER_MEDIUM_SIZE;
					pen.DashStyle = DashStyle.Solid;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.Dashed:
					pen.Width = 1f;
					pen.DashStyle = DashStyle.Dash;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.Dotted:
					pen.Width = 1f;
					pen.DashStyle = DashStyle.Dot;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.Thick:
					pen.Width = BORDER_THICK_SIZE;
					pen.DashStyle = DashStyle.Solid;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.MediumDashed:
					pen.Width = BORDER_MEDIUM_SIZE;
					pen.DashStyle = DashStyle.Dash;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.DashDot:
					pen.Width = 1f;
					pen.DashStyle = DashStyle.DashDot;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.MediumDashDot:
					pen.Width = BORDER_MEDIUM_SIZE;
					pen.DashStyle = DashStyle.DashDot;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.DashDotDot:
					pen.Width = 1f;
					pen.DashStyle = DashStyle.RoundDashDotDot;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.MediumDashDotDot:
					pen.Width = BORDER_MEDIUM_SIZE;
					pen.DashStyle = DashStyle.RoundDashDotDot;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.SlantDashDot:
					pen.Width = BORDER_MEDIUM_SIZE;
					pen.DashStyle = DashStyle.LargeDashDot;
					pen.Style = LineStyle.Single;
					return;
				case BorderLineStyle.Thin:
				case BorderLineStyle.Hair:
					pen.Width = 1f;
					pen.DashStyle = DashStyle.Solid;
					pen.Style = LineStyle.Single;
					return;
			}
			// A style not listed above sets the caller's pen to null, because pen is passed by
			// ref.
			pen = null;
		}

		/// <summary>
		/// True while no compositor is injected. The column collector and the conditional-format
		/// step in GetRenderStyle switch behaviour on this value.
		/// </summary>
		public bool IsFlattenStyles
		{
			get
			{
				return _compositors == null;
			}
		}

		IExtension<Styles> IExtensibleObject<Styles>.CreateExtension(System.Xml.XmlReader reader, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, Guid key)
		{
			return CreateExtension(reader, context, key);
		}
		/// <summary>
		/// The base class creates no extensions for imported XML. Subclasses may override this
		/// method.
		/// </summary>
		protected virtual IExtension<Styles> CreateExtension(System.Xml.XmlReader reader, ImportContext context, Guid key)
		{
			return null;
		}

		IExtensionCollection<Styles> IExtensibleObject<Styles>.Extensions
		{
			get { return _extensions; }
		}

		bool _disposed;

		/// <summary>
		/// Only the disposed flag is set here. The base class releases nothing on either path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				_disposed = true;
			}
		}

		/// <summary>
		/// The finalizer calls Dispose(false). Dispose() suppresses finalization after
		/// Dispose(true).
		/// </summary>
		~Styles()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}

/*
 * Writes one report item's layout area into a spreadsheet cell range: the cell value in
 * RenderBeforeContent; background, borders, font, text angle, alignment, indent, number format and
 * wrap in RenderBackground; and the link in RenderHyperlink. Most of the code turns .NET standard
 * and custom number and date format strings into Excel number format codes. Number formats go
 * through per-culture NumberFormatSpec templates. Date formats are expanded through a per-culture
 * map, split into literal and plain runs, and rewritten token by token. All per-culture maps are
 * cached in static dictionaries keyed by culture name and filled under a lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GrapeCity.SharpCells;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Export.Excel.DDR;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class CellRenderer : RendererBase
	{
		/// <summary>
		/// Marker put before a check box's text in GetValue; Unchecked is used when the box is not
		/// checked.
		/// </summary>
		private const char Checked = '☑';

		private const char Unchecked = '☐';

		/// <summary>
		/// Compared case-insensitively with the style's wrap mode; any other non-empty mode turns
		/// wrapping on.
		/// </summary>
		private const string NoWrap = "NoWrap";

		/// <summary>
		/// Only text items get a value. Title or Description text boxes capture a delayed context
		/// from the range now, and their value is computed only when the context runs its delayed
		/// actions; every other text item gets its value at once.
		/// </summary>
		protected override void RenderBeforeContent(ExportContext context, PageMapState sheetContext, ICellOverflowInfo renderingArea, ILayoutArea layoutArea)
		{
			var sheet = context;
			var layoutarea = layoutArea;

			var reportItem = layoutarea.ReportItem;
			var reportTextItem = reportItem as ITextItem;
			if (reportTextItem != null)
			{
				var textBox = reportTextItem as ITextBox;
				if (textBox != null
					&& (textBox.Characteristics & (GrapeCity.QuaveRen.Extensibility.Rendering.Components.TextCharacteristics.Description
												   | GrapeCity.QuaveRen.Extensibility.Rendering.Components.TextCharacteristics.Title)) != 0)
				{
					var dctx = renderingArea.Range.GetDelayedContext();


					sheet.AddDelayedAction(() => { dctx.SetValue(GetValue(context, renderingArea, layoutArea, reportTextItem)); });
				}
				else
				{
					renderingArea.Range.SetValue(GetValue(context, renderingArea, layoutArea, reportTextItem));
				}
			}
		}

		/// <summary>
		/// TOC items resolve their text using the range's font size; other items are formatted
		/// normally. A value that NeedsConverted is turned into a string with the item's culture. A
		/// check box gets its marker, a space and the value, or an empty string if the value is
		/// null.
		/// </summary>
		private static object GetValue(ExportContext context, ICellOverflowInfo range, ILayoutArea layoutArea, ITextItem textItem)
		{
			object val;
			var tocItem = layoutArea.ReportItem as ITocItem;
			val = tocItem != null ?
					  ReportItemHelper.ResolveTocItemText(context, layoutArea, (float)range.Range.FontSize, tocItem)
					: ReportItemHelper.FormatTextValue(context, textItem, layoutArea);

			if (ReportItemHelper.NeedsConverted(val))
			{
				var currCultureInfo = ReportItemHelper.GetCultureForReportItem(textItem, forNumberType: false);
				val = Convert.ToString(val, currCultureInfo);
			}

			var checkbox = textItem as ICheckBox;
			if (checkbox != null)
			{
				val = (checkbox.Checked ? Checked : Unchecked) + " " + (val ?? string.Empty);
			}

			return val;
		}

		/// <summary>
		/// Color falls back to black. An extended style's FontInfo wins over one built from the
		/// plain style, and the family goes through the font name resolver. Size is set only when
		/// the style size is valid and positive. Weight 600 or more is bold, so 700 is bold and 400
		/// is not. Each decoration flag is tested separately, so Underline|LineThrough sets both.
		/// </summary>
		internal static FontInfo2 CreateCellFont(IStyle style, IFontNameResolver installedFonts)
		{
			var fontOptions = new FontInfo2()
			{
				Color = style.Color.ToColor(System.Drawing.Color.Black)
			};
			var fontInfo = (style as IStyleExtended)?.FontInfo
						   ?? new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration);
			fontOptions.FontStyle = installedFonts.ResolveFontName(fontInfo.Family);
			var fontSize = style.FontSize;
			if (fontSize.IsValid && fontInfo.Size > 0)
			{
				fontOptions.Size = fontInfo.Size;
			}

			fontOptions.Italic = fontInfo.Style == GrapeCity.QuaveRen.Drawing.FontStyle.Italic;
			fontOptions.Bold = (int)fontInfo.Weight >= 600;
			if (fontInfo.Decoration != FontDecoration.None)
			{
				fontOptions.Underline = (fontInfo.Decoration & FontDecoration.Underline) != FontDecoration.None;
				fontOptions.DoubleUnderline = (fontInfo.Decoration & FontDecoration.DoubleUnderline) != FontDecoration.None;
				fontOptions.Strikethrough = (fontInfo.Decoration & FontDecoration.LineThrough) != FontDecoration.None;
			}

			return fontOptions;
		}

		protected override void RenderBackground(ExportContext context, PageMapState sheetContext, ICellOverflowInfo renderingArea, ILayoutArea layoutArea)
		{
			var reportItem = layoutArea.ReportItem;
			var style = layoutArea.GetStyle();
			if (style == null)
			{
				return;
			}

			var range = renderingArea.Range;
			range.SetBackgroundColor(style.BackgroundColor.ToColor());
			var reportBackrgoundImage = style.BackgroundImageValue;
			// A data visualizer background is drawn by the item's image renderer as PNG with a
			// 96x96 size argument, and only a PNG stream with that MIME type is placed on the
			// range.
			if (reportBackrgoundImage is DataVisualizerInfo)
			{
				var rendererFactory = context.RenderersFactory;
				var imgRenderer = rendererFactory?.GetRenderer<IImageRenderer>(reportItem);
				if (imgRenderer != null)
				{
					var imgInfo = imgRenderer.RenderBackground(layoutArea, "image/png", new System.Drawing.SizeF(96, 96));

					if (imgInfo != null && imgInfo.Stream != null && imgInfo.MimeType == "image/png")
					{
						renderingArea.Range.SetImage(imgInfo.Stream.ToArray(), System.Drawing.Color.Transparent, true);
					}
				}
			}

			// Borders are drawn for overflow parts too, using their overflow flags and the
			// right-to-left setting; everything after this applies only to the cell that is not
			// overflow.
			ReportItemHelper.RenderPartialBorders(layoutArea, style, range, renderingArea.HasOverflowVertical, renderingArea.HasOverflowHorizontal, context.Settings.RightToLeft);
			if (renderingArea.HasOverflow)
			{
				// we don't need to set rest of the values for non-rendered areas.
				return;
			}

			// set the font
			var font = CreateCellFont(style, context.FontNameResolver);
			range.SetFont(font);
			// set text orientation
			bool reverseReport = false;
			var textBox = reportItem as ITextBox;
			if (textBox != null)
			{

				// Folds the angle into -90..90. The cast drops any fraction, and % keeps the sign.
				// For example, 270 becomes -90, -270 becomes 90, 200 becomes -160 and is clipped
				// to 90, and -200 becomes 160 and is clipped to -90.
				var textBoxAngle = (int)textBox.Style.Angle % 360;

				if (textBoxAngle < -90)
				{
					textBoxAngle = textBoxAngle + 360;
					if (textBoxAngle > 90)
					{
						// clipping
						textBoxAngle = -90;
					}
				}

				if (textBoxAngle > 90)
				{
					textBoxAngle = textBoxAngle - 360;

					if (textBoxAngle < -90)
					{
						// clipping
						textBoxAngle = 90;
					}
				}

				// Right-to-left mirrors angles that are not vertical: 30 becomes -30 and marks the
				// report as reversed, while 0 stays 0 and is not marked.
				if (context.Settings.RightToLeft && textBoxAngle != 90 && textBoxAngle != -90)
				{
					textBoxAngle = textBoxAngle * (-1);
					reverseReport = textBoxAngle != 0 ? true : false;
				}				

				range.SetOrientation(textBoxAngle);
			}

			var checkbox = layoutArea.ReportItem as ICheckBox;
			var halign = checkbox == null ? AlignmentResolver.ResolveHorizontalAlign(context, layoutArea, style) : AlignmentResolver.CheckBoxHorizontalAlign(checkbox);
			range.SetHorizontalAlignment(halign);
			range.SetDirection(style.Direction);
			// Left and right alignment swap when the cell reads right-to-left or a non-check-box
			// angle was mirrored; other alignments are kept.
			if (range.Direction == ReadingOrder.RightToLeft
				|| ((reverseReport) && checkbox == null))
			{
				if (range.HorizontalAlignment == HAlign.Left)
				{
					range.SetHorizontalAlignment(CellHorizontalAlign.Right);
				}
				else if (range.HorizontalAlignment == HAlign.Right)
				{
					range.SetHorizontalAlignment(CellHorizontalAlign.Left);
				}
			}

			var valign = checkbox == null ? AlignmentResolver.ResolveVerticalAlign(style.VerticalAlign) : AlignmentResolver.CheckBoxVerticalAlign(checkbox);
			range.SetVerticalAlignment(valign);
			// TOC items get no indent. Otherwise the padding on the aligned side is in inches and
			// is multiplied by the context's characters per inch, then floored. With 0.3 in of
			// left padding and 8 characters per inch, the indent is 2.
			var indentLevel = reportItem is ITocItem ? 0 : (int)Math.Floor((halign == CellHorizontalAlign.Right ? style.PaddingRight.ToInches() : style.PaddingLeft.ToInches()) * context.DefaultCharactersPerInch);
			range.SetIndentLevel(indentLevel);
			// A numeric value with a hex format is replaced by text from ApplyNumberFormat, so the
			// cell shows the .NET hex digits. This reads the value already on the range.
			if (IsHexFormatPrefix(style.Format)
				&& ReportItemHelper.IsNumeric(range.Value))
			{
				range.SetValue(ApplyNumberFormat(range.Value, style.Format));
			}

			var currCultureInfo = ReportItemHelper.GetCultureForReportItem(reportItem, forNumberType: false);
			// The Excel format follows the text item's own Value type: a DateTime uses date
			// mapping and anything else uses number mapping.
			var numberFormat = ConvertToExcelFormat((reportItem as ITextItem).Value, style.Format, currCultureInfo);
			range.SetNumberFormat(numberFormat);

			// An empty or missing wrap mode means wrapping on.
			if (string.IsNullOrEmpty(style.WrapMode))
			{
				range.SetWrapText(true);
			}
			else
			{
				range.SetWrapText(!style.WrapMode.Equals(NoWrap, StringComparison.InvariantCultureIgnoreCase));
			}
		}

		/// <summary>
		/// Adds a link only when there is a range and the action type is Hyperlink; the link's
		/// display text is the range's current text.
		/// </summary>
		protected override void RenderHyperlink(ExportContext context, PageMapState sheetContext, ICellOverflowInfo renderingArea, ILayoutArea layoutArea)
		{
			if (renderingArea.Range == null)
			{
				return;
			}

			var action = layoutArea.ReportItem.Action;
			if (action == null)
			{
				return;
			}

			if (action.ActionType == ActionType.Hyperlink)
			{
				var link = action.HyperLink;
				renderingArea.Range.AddHyperlink(link, renderingArea.Range.Text);
			}
		}

		/// <summary>
		/// .NET hex formats take only integral values, so floats round to int and decimals to long
		/// before formatting. Math.Round rounds midpoints to even. For example, 254.6 with "X"
		/// becomes 255, giving "FF".
		/// </summary>
		private static object ApplyNumberFormat(object value, string format)
		{
			var code = Type.GetTypeCode(value.GetType());
			switch (code)
			{
				case TypeCode.Single:
				case TypeCode.Double:
					value = (int)Math.Round(Convert.ToDouble(value));
					break;
				case TypeCode.Decimal:
					value = (long)Math.Round((decimal)value);
					break;
			}

			return string.Format("{0:" + format + "}", value);
		}

		/// <summary>
		/// Cache of number format maps keyed by culture name and filled in ConvertNumberFormat
		/// under a lock on this dictionary.
		/// </summary>
		private static readonly IDictionary<string, IDictionary<string, NumberFormatSpec>> _numberFormatMaps = new Dictionary<string, IDictionary<string, NumberFormatSpec>>();

		/// <summary>
		/// Indexed by NumberFormatInfo.CurrencyPositivePattern; "$" stands for the currency symbol
		/// and "n" for the number.
		/// </summary>
		private static readonly string[] positiveCurrencyPatterns = new[] { "$n", "n$", "$ n", "n $" };

		private static readonly string[] negativeCurrencyPatterns = new[]
		{
			// from NumberFormatInfo.CurrencyNegativePattern
			"($n)", "-$n", "$-n", "$n-", "(n$)", "-n$", "n-$", "n$-", "-n $", "-$ n", "n $-", "$ n-", "$ -n", "n- $", "($ n)",
			"(n $)"
		};

		// From NumberFormatInfo.NumberNegativePattern
		private static readonly string[] negativeNumberPatterns = { "(n)", "-n", "- n", "n-", "n -" };

		/// <summary>
		/// Format holds a {0} slot for the fraction part. DefaultPrecision is used when no digits
		/// follow the specifier letter. When IsIntegral is set, the zeros are added without a
		/// decimal point, so "D5" yields "00000;-00000" as a minimum digit count.
		/// </summary>
		private struct NumberFormatSpec
		{
			public readonly string Format;
			public readonly int DefaultPrecision;
			public readonly bool IsIntegral;

			public NumberFormatSpec(string format, int precision, bool isIntegral)
			{
				this.Format = format;
				this.DefaultPrecision = precision;
				this.IsIntegral = isIntegral;
			}

			/// <summary>
			/// A default precision of 0 makes the spec integral.
			/// </summary>
			public NumberFormatSpec(string format, int precision)
				: this(format, precision, precision == 0)
			{
			}

			/// <summary>
			/// Integral specs default to one digit, giving "0" rather than an empty slot; other
			/// specs default to none.
			/// </summary>
			public NumberFormatSpec(string format, bool isIntegral)
				: this(format, isIntegral ? 1 : 0, isIntegral)
			{
			}
		}

		/// <summary>
		/// The translated format has single quotes turned into double quotes. A null or empty
		/// result falls back to InferFormat on the value.
		/// </summary>
		internal static string ConvertToExcelFormat(object value, string format, CultureInfo cultureInfo)
		{
			var typeHint = value as DateTime? != null ? GetFormatMapForDate(format, cultureInfo) : ConvertNumberFormat(format, cultureInfo);
			if (!string.IsNullOrEmpty(typeHint))
			{
				return ConvertQuoteFormat(typeHint);
			}

			return InferFormat(value, cultureInfo);
		}

		/// <summary>
		/// DateTime values use the culture's "G" pattern; numbers and other objects get General.
		/// </summary>
		private static string InferFormat(object value, CultureInfo cultureInfo)
		{
			if (value as DateTime? != null)
			{
				return GetFormatMapForDate("G", cultureInfo);
			}

			if (ReportItemHelper.IsNumeric(value))
			{
				return "General"; // don't recognize the format, let Excel infer it.
			}

			var formatStr = value as string;
			if (formatStr != null)
			{
				double tmp;
				// Text that parses as a number in the invariant culture stays General; any other
				// text gets the Text format "@".
				if (!double.TryParse(formatStr, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp))
				{
					return "@"; // default to Text format for string.
				}

				return "General";
			}

			return "General"; // default to General
		}

		// Converts single quotes to double quotes so these expressions can be used inside of formulas; escaped characters are left as they are.
		private static string ConvertQuoteFormat(string formatString)
		{
			// The buffer has the same length as the input, so indexes match. A backslash skips the
			// next character, so a\'b'c becomes a\'b"c.
			var buffer = new StringBuilder(formatString);
			for (var i = 0; i < buffer.Length; i++)
			{
				var currentChar = formatString[i];
				if (currentChar == '\\')
				{
					i++;
				}
				else if (currentChar == '\'')
				{
					buffer[i] = '"';
				}
			}

			return buffer.ToString();
		}

		/// <summary>
		/// Keys are lowercase so that ConvertNumberFormat can match "N2" and "n2" alike. The "g",
		/// "r" and "x" entries map to General.
		/// </summary>
		private static IDictionary<string, NumberFormatSpec> CreateNumberFormatMap(NumberFormatInfo info)
		{
			var numberFormatMap = new Dictionary<string, NumberFormatSpec>();
			numberFormatMap["c"] = new NumberFormatSpec(StandardCurrencyPattern(info), info.CurrencyDecimalDigits, false);
			numberFormatMap["d"] = new NumberFormatSpec(StandardIntegralPattern(info, "{0}"), true);
			numberFormatMap["e"] = new NumberFormatSpec("0{0}E+000", 6);
			numberFormatMap["f"] = new NumberFormatSpec(StandardIntegralPattern(info, "0{0}"), info.NumberDecimalDigits);
			numberFormatMap["g"] = new NumberFormatSpec("General", false);
			numberFormatMap["n"] = new NumberFormatSpec(StandardIntegralPattern(info, "#,##0{0}"), info.NumberDecimalDigits);
			numberFormatMap["p"] = new NumberFormatSpec("#,##0{0}%", info.PercentDecimalDigits);
			numberFormatMap["r"] = new NumberFormatSpec("General", false);
			numberFormatMap["x"] = new NumberFormatSpec("General", true);
			return numberFormatMap;
		}

		/// <summary>
		/// A known letter alone or followed by digits is a standard format. For example, with
		/// negative pattern 1, "N2" maps to "#,##0{0};-#,##0{0}"; the precision 2 gives ".00",
		/// producing "#,##0.00;-#,##0.00". Anything else, such as "nn" or "0.0e+0", is treated as
		/// custom and only has its exponent markers rewritten.
		/// </summary>
		internal static string ConvertNumberFormat(string formatString, CultureInfo cultureInfo)
		{
			if (string.IsNullOrEmpty(formatString))
			{
				return null;
			}

			IDictionary<string, NumberFormatSpec> map;
			lock (_numberFormatMaps)
			{
				if (!_numberFormatMaps.TryGetValue(cultureInfo.Name, out map))
				{
					map = CreateNumberFormatMap(cultureInfo.NumberFormat);
					_numberFormatMaps.Add(cultureInfo.Name, map);
				}
			}

			// An empty suffix ("N") or digits too long for int fall back to the default precision.
			if (map.TryGetValue(formatString[0].ToString().ToLower(), out NumberFormatSpec result)
				&& (formatString.Length == 1 || char.IsDigit(formatString[1])))
			{
				int precision;
				if (!int.TryParse(formatString.Substring(1), out precision))
				{
					precision = result.DefaultPrecision;
				}

				var fractionPart = precision > 0 ? new string('0', precision) : string.Empty;
				if (!result.IsIntegral && precision > 0)
				{
					fractionPart = "." + fractionPart;
				}

				return string.Format(result.Format, fractionPart);
			}

			return formatString.Replace("e+0", "E+0").Replace("e-0", "E-0").Replace("E0", "E-0").Replace("e0", "E-0");
		}

		/// <summary>
		/// For positive pattern 0 and negative pattern 0, "$n;($n)" becomes
		/// "'$'#,##0{0};('$'#,##0{0})". The quotes later become double quotes, and the negative
		/// sign is escaped with a backslash. An index past either table uses the first entry.
		/// </summary>
		private static string StandardCurrencyPattern(NumberFormatInfo info)
		{
			var pattern = new StringBuilder();
			pattern.Append(info.CurrencyPositivePattern < positiveCurrencyPatterns.Length
					   ? positiveCurrencyPatterns[info.CurrencyPositivePattern]
					   : positiveCurrencyPatterns[0]);
			pattern.Append(";");
			pattern.Append(info.CurrencyNegativePattern < negativeCurrencyPatterns.Length
						   ? negativeCurrencyPatterns[info.CurrencyNegativePattern]
						   : negativeCurrencyPatterns[0]);
			// Replaced first so an "n" inside the symbol or sign is not turned into digits.
			pattern.Replace("n", "#,##0{0}");
			pattern.Replace("$",
							string.Format("'{0}'",
										  info.CurrencySymbol));
			pattern.Replace("-",
							string.Format("\\{0}",
										  info.NegativeSign));
			return pattern.ToString();
		}

		/// <summary>
		/// An index past the table uses "-n". With pattern 1 and "0{0}", the result is
		/// "0{0};-0{0}", using the culture's negative sign.
		/// </summary>
		private static string StandardIntegralPattern(NumberFormatInfo info, string fractionalPattern)
		{
			var pattern = new StringBuilder("n;");
			pattern.Append(info.NumberNegativePattern < negativeNumberPatterns.Length
						   ? negativeNumberPatterns[info.NumberNegativePattern]
						   : negativeNumberPatterns[1]);

			pattern.Replace("-",
							info.NegativeSign);
			pattern.Replace("n", fractionalPattern);
			return pattern.ToString();
		}

		/// <summary>
		/// True for "X", "x" or either followed by a digit, such as "X4"; false for "Xy" or an
		/// empty string.
		/// </summary>
		internal static bool IsHexFormatPrefix(string formatString)
		{
			return !string.IsNullOrEmpty(formatString) && ((formatString[0] == 'x' || formatString[0] == 'X')
														   && (formatString.Length == 1 || char.IsDigit(formatString[1])));
		}

		/// <summary>
		/// Cache of standard date specifier expansions per culture name, filled under a lock in
		/// GetFormatMapForDate.
		/// </summary>
		private static readonly IDictionary<string, IDictionary<string, string>> _dateFormatMaps = new Dictionary<string, IDictionary<string, string>>();
		/// <summary>
		/// Cache of the per-culture replacement list used by FormatToken, filled under its own
		/// lock.
		/// </summary>
		private static readonly IDictionary<string, IList<DateFormatReplacement>> _formatReplacements = new Dictionary<string, IList<DateFormatReplacement>>();

		/// <summary>
		/// A standard specifier (matched case-sensitively) is replaced by the culture's full
		/// pattern. A custom format used with a culture other than the current one gets a locale
		/// prefix in hex, so LCID 1033 gives "[$-409]".
		/// </summary>
		private static string GetFormatMapForDate(string formatString, CultureInfo cultureInfo)
		{
			if (string.IsNullOrEmpty(formatString))
			{
				return null;
			}

			IDictionary<string, string> map;
			lock (_dateFormatMaps)
			{
				if (!_dateFormatMaps.TryGetValue(cultureInfo.Name, out map))
				{
					map = CreateDateFormatMap(cultureInfo.DateTimeFormat);
					_dateFormatMaps[cultureInfo.Name] = map;
				}
			}

			// read the actual .Net format
			var dotnetFormat = string.Empty;

			var prefix = string.Empty;
			if (map.TryGetValue(formatString, out dotnetFormat))
			{
				formatString = dotnetFormat;
			}
			else if (cultureInfo != System.Globalization.CultureInfo.CurrentCulture)
			{
				// don't need prefix if we are using current format.
				prefix = string.Format("[$-{0:x}]", cultureInfo.LCID);
			}

			// read the equivalent excel for the replacements
			IList<DateFormatReplacement> replacements;
			lock (_formatReplacements)
			{
				if (!_formatReplacements.TryGetValue(cultureInfo.Name, out replacements))
				{
					replacements = PopulateExcelFormatReplacements(cultureInfo.DateTimeFormat);
					_formatReplacements.Add(cultureInfo.Name, replacements);
				}
			}

			// Quotes are converted first so that ConvertDotNetToExcelFormat finds literals by
			// double quotes.
			return ConvertDotNetToExcelFormat(ConvertQuoteFormat(formatString), replacements, prefix);
		}

		private static IDictionary<string, string> CreateDateFormatMap(DateTimeFormatInfo info)
		{
			var map = new Dictionary<string, string>();
			map.Add("d", info.ShortDatePattern);
			map.Add("D", info.LongDatePattern);
			map.Add("f", string.Format("{0} {1}", info.LongDatePattern, info.ShortTimePattern));
			map.Add("F", info.FullDateTimePattern);
			map.Add("g", string.Format("{0} {1}", info.ShortDatePattern, info.ShortTimePattern));
			map.Add("G", string.Format("{0} {1}", info.ShortDatePattern, info.LongTimePattern));
			map.Add("m", info.MonthDayPattern);
			map.Add("M", info.MonthDayPattern);
			map.Add("r", info.RFC1123Pattern);
			map.Add("R", info.RFC1123Pattern);
			map.Add("s", info.SortableDateTimePattern);
			map.Add("t", info.ShortTimePattern);
			map.Add("T", info.LongTimePattern);
			map.Add("u", info.UniversalSortableDateTimePattern);
			map.Add("U", info.FullDateTimePattern);
			map.Add("y", info.YearMonthPattern);
			map.Add("Y", info.YearMonthPattern);
			return map;
		}

		/// <summary>
		/// One .NET date token and the Excel text that replaces it.
		/// </summary>
		private struct DateFormatReplacement
		{
			private readonly string _dotNetFormat;
			private readonly string _excelFormat;

			internal DateFormatReplacement(string dotNetFormat, string excelFormat)
			{
				this._dotNetFormat = dotNetFormat;
				this._excelFormat = excelFormat;
			}

			public string Excel
			{
				get
				{
					return this._excelFormat;
				}
			}

			public string DotNet
			{
				get
				{
					return this._dotNetFormat;
				}
			}
		}

		/// <summary>
		/// FormatToken applies these entries in list order, each to the output of the previous one.
		/// For example, "HH:mm" becomes "hh:mm" and then takes the culture's time separator. With
		/// both designators empty, "tt" and "t" are removed.
		/// </summary>
		private static IList<DateFormatReplacement> PopulateExcelFormatReplacements(DateTimeFormatInfo info)
		{
			IList<DateFormatReplacement> replacements = new List<DateFormatReplacement>();
			replacements.Add(new DateFormatReplacement("gg", "g"));
			replacements.Add(new DateFormatReplacement("g", "ggg"));
			replacements.Add(new DateFormatReplacement("f", "0")); // fractional seconds not supported.
			replacements.Add(new DateFormatReplacement("F", "0"));
			replacements.Add(new DateFormatReplacement("M", "m")); // Excel uses lower case m for Month instead of M
			replacements.Add(new DateFormatReplacement("H", "h")); // Excel uses lower case h for 24 hour format instead of H

			// Separators run before the AM/PM designators so the slash in those markers is not
			// altered by them.
			replacements.Add(new DateFormatReplacement(":", info.TimeSeparator));
			replacements.Add(new DateFormatReplacement("/", info.DateSeparator));

			if (string.IsNullOrEmpty(info.AMDesignator) && string.IsNullOrEmpty(info.PMDesignator))
			{
				replacements.Add(new DateFormatReplacement("tt", string.Empty));
				replacements.Add(new DateFormatReplacement("t", string.Empty)); // Excel doesn't have an Equivalent.
			}
			else
			{
				replacements.Add(new DateFormatReplacement("tt", "AM/PM"));
				replacements.Add(new DateFormatReplacement("t", "A/P"));
			}

			return replacements;
		}

		/// <summary>
		/// Walks the format and copies quoted or backslash-escaped runs as they are, while plain
		/// runs are rewritten by FormatToken. For example, HH "h" mm becomes hh "h" mm. Every run
		/// is at least one character long, so the loop always advances. The prefix is added last.
		/// </summary>
		private static string ConvertDotNetToExcelFormat(string format, IList<DateFormatReplacement> replacements, string formatPrefix)
		{
			if (string.IsNullOrEmpty(format))
			{
				return string.Empty;
			}

			var excelFormat = new StringBuilder();
			var startIndex = 0;
			while (startIndex < format.Length)
			{
				var isLiteral = format[startIndex] == '"' || format[startIndex] == '\\';
				var excelToken = isLiteral ? ReadLiteral(format.Substring(startIndex)) : ReadToken(format.Substring(startIndex));
				excelFormat.Append(isLiteral ? excelToken : FormatToken(excelToken, replacements));
				startIndex = startIndex + excelToken.Length;
			}

			return excelFormat.Insert(index: 0, value: formatPrefix).ToString();
		}

		/// <summary>
		/// A backslash returns itself and the next character, or just itself at the end. A quoted
		/// run returns up to and including the closing quote, skipping escaped characters. An
		/// unclosed quote takes the rest of the string.
		/// </summary>
		private static string ReadLiteral(string s)
		{
			var startIndex = 0;

			// skip escape character
			if (s[startIndex] == '\\')
			{
				// need to ensure a zero length is not passed!
				return s.Substring(0, Math.Min(s.Length, 2));
			}

			// skip quote
			startIndex++;
			var isEscaped = false;
			for (; startIndex < s.Length; startIndex++)
			{
				if (isEscaped)
				{
					// skip escape character
					isEscaped = false;
				}
				else if (s[startIndex] == '\\')
				{
					isEscaped = true;
				}
				else if (s[startIndex] == '"')
				{
					// skip quote
					startIndex++;
					return s.Substring(0, startIndex);
				}
			}

			// quote close not found
			return s;
		}

		/// <summary>
		/// Starts at index 1, so the first character is always included, and stops before the next
		/// backslash or quote.
		/// </summary>
		private static string ReadToken(string s)
		{
			var startIndex = 1;
			for (; startIndex < s.Length; startIndex++)
			{
				if (s[startIndex] == '\\' || s[startIndex] == '"')
				{
					return s.Substring(0, startIndex);
				}
			}

			return s;
		}

		// replaces a token from the dot net format with an excel one
		private static string FormatToken(string token, IList<DateFormatReplacement> replacements)
		{
			for (var i = 0; i < replacements.Count; i++)
			{
				token = token.Replace(replacements[i].DotNet, replacements[i].Excel);
			}

			return token;
		}
	}
}

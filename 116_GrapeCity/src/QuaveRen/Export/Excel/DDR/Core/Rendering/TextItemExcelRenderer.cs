/*
 * Writes a text item's value into an Excel range, either at once or through a delayed action for
 * items with delayed content. It then applies the background, borders, font, orientation,
 * alignment, indent, number format and wrapping, and adds a hyperlink action when there is one.
 * The second half converts .NET numeric and date format strings into Excel number formats. It
 * builds per-culture lookup tables and replacement lists once for each culture name and caches
 * them in static dictionaries, locking each dictionary while it is read or filled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Linq;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.SharpCells;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal class TextItemExcelRenderer : BaseExcelRenderer
	{
		#region NumberFormatMaps
		/// <summary>
		/// Format is a composite string whose {0} slot receives the decimal digits.
		/// DefaultPrecision applies when the specifier has no digits after it. IsIntegral means the
		/// digits are not preceded by a decimal point.
		/// </summary>
		private struct FormatMapEntry
		{
			public readonly string Format;
			public readonly int DefaultPrecision;
			public readonly bool IsIntegral;

			public FormatMapEntry(string format, int precision, bool isIntegral)
			{
				Format = format;
				DefaultPrecision = precision;
				IsIntegral = isIntegral;
			}

			/// <summary>
			/// A precision of 0 makes the entry integral; "e" with precision 6 is not.
			/// </summary>
			public FormatMapEntry(string format, int precision) : this(format, precision, precision == 0)
			{ }

			/// <summary>
			/// Integral entries default to one digit, so "d" gives "0" and "d3" gives "000".
			/// </summary>
			public FormatMapEntry(string format, bool isIntegral) : this(format, isIntegral ? 1 : 0, isIntegral)
			{ }
		}
		/// <summary>
		/// Keyed by CultureInfo.Name and filled lazily by MapNumberFormat.
		/// </summary>
		private static readonly IDictionary<string, IDictionary<string, FormatMapEntry>> _numberFormatMaps = new Dictionary<string, IDictionary<string, FormatMapEntry>>();

		/// <summary>
		/// These are indexed by the culture's pattern numbers. "$" marks the symbol, "n" the number
		/// and "-" the sign; out-of-range indexes fall back to a fixed entry.
		/// </summary>
		private static readonly string[] positiveCurrencyPatterns = new string[] { "$n", "n$", "$ n", "n $" };
		private static readonly string[] negativeCurrencyPatterns = new string[] { "($n)", "-$n", "$-n", "$n-", "(n$)", "-n$", "n-$", "n$-", "-n $", "-$ n", "n $-", "$ n-", "$ -n", "n- $", "($ n)", "(n $)" };
		private static readonly string[] negativeNumberPatterns = new string[] { "(n)", "-n", "- n", "n-", "n -" };
		#endregion
		#region DateFormatMaps
		private static readonly IDictionary<string, IDictionary<string, string>> _dateFormatMaps = new Dictionary<string, IDictionary<string, string>>();
		/// <summary>
		/// Pairs a .NET date token with its Excel token; the pairs are applied in list order by
		/// ReplaceDotNetWithExcelFormat.
		/// </summary>
		private struct FormatReplacement
		{
			private readonly string _dotNet;
			private readonly string _excel;

			internal FormatReplacement(string dotNet, string excel)
			{
				_dotNet = dotNet;
				_excel = excel;
			}

			public string Excel => _excel;
			public string DotNet => _dotNet;
		}
		private static readonly IDictionary<string, IList<FormatReplacement>> _formatReplacements = new Dictionary<string, IList<FormatReplacement>>();
		#endregion
		private const char Checked = '☑';
		private const char Unchecked = '☐';
		private const string NoWrap = "NoWrap";

		/// <summary>
		/// Non-text items write nothing. For delayed content, the range's delayed context is taken
		/// now, but the value is computed only when the context runs the registered action.
		/// </summary>
		protected override void RenderImplementation(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			IReportItem item = layoutArea.ReportItem;
			var textItem = item as ITextItem;
			if (textItem == null)
				return;

			if (textItem is ITextBox txtItem && (txtItem.Characteristics & Characteristics.HasDelayedContent) != 0)
			{
				var delayedContext = renderingArea.Range.GetDelayedContext();
				context.AddDelayedAction(() => delayedContext.SetValue(GetTextValue(context, renderingArea, layoutArea, textItem)));
			}
			else
			{
				renderingArea.Range.SetValue(GetTextValue(context, renderingArea, layoutArea, textItem));
			}
		}

		/// <summary>
		/// TOC items are resolved using the range's font size, and other items through their value.
		/// Values that Utils.NeedsConverted flags become strings in the item's culture, and a
		/// checkbox gets a glyph prefix, e.g. "☑ Yes".
		/// </summary>
		private static object GetTextValue(ExcelRenderingContext context, IRenderingArea renderingArea, ILayoutArea layoutArea, ITextItem textItem)
		{
			var value = layoutArea.ReportItem is ITocItem tocArea ? Utils.ResolveTocItemText(context, layoutArea, (float) renderingArea.Range.FontSize, tocArea) : Utils.ResolveTextItemValue(context, textItem, layoutArea);

			if (Utils.NeedsConverted(value))
			{
				var culture = Utils.GetCultureForReportItem(textItem, false);
				value = Convert.ToString(value, culture);
			}

			if (textItem is ICheckBox checkBox)
				value = $"{(checkBox.Checked ? Checked : Unchecked)} {value}";

			return value;
		}

		/// <summary>
		/// A null style leaves the range untouched. The font colour defaults to black when the
		/// style colour cannot be converted.
		/// </summary>
		protected override void RenderStyles(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			IReportItem item = layoutArea.ReportItem;
			IStyle itemStyle = layoutArea.GetStyle();
			IExcelRange range = renderingArea.Range;

			if(itemStyle == null)
			{
				return;
			}

			ExcelFontInfo fontInfo = new ExcelFontInfo
			{
				Color = itemStyle.Color.ToColor(Color.Black)
			};

			range.SetBackgroundColor(itemStyle.BackgroundColor.ToColor());

			// The background image is rendered only for DataVisualizerInfo values, as a 96x96 PNG,
			// and it is set only when a PNG stream actually comes back.
			if(itemStyle.BackgroundImageValue is DataVisualizerInfo)
			{
				var rendererFactory = context.RenderersFactory;
				if (rendererFactory != null)
				{
					var imageRenderer = rendererFactory.GetRenderer<IImageRenderer>(item);
					if(imageRenderer != null)
					{
						var image = imageRenderer.RenderBackground(layoutArea, "image/png", new System.Drawing.SizeF(96, 96));
						if (image != null && image.Stream != null && image.MimeType == "image/png")
							renderingArea.Range.SetImage(image.Stream.ToArray(), Color.Transparent, true);
					}
				}
			}

			// Borders are drawn even for overflowing areas; everything after this check is skipped
			// for them.
			Utils.RenderPartialBorders(layoutArea, itemStyle, range, renderingArea.HasOverflowVertical, renderingArea.HasOverflowHorizontal, context.Settings.RightToLeft);
			if (renderingArea.HasOverflow)
				return;

			var fontInfoProvider = itemStyle as IStyleExtended;
			var font = fontInfoProvider?.FontInfo ?? new FontInfo(itemStyle.FontFamily, itemStyle.FontSize.ToPoints(), itemStyle.FontStyle, itemStyle.FontWeight, itemStyle.TextDecoration);
			fontInfo.FontStyle = font.Family;
			if (itemStyle.FontSize.IsValid && font.Size > 0f)
				fontInfo.Size = font.Size;
			fontInfo.Italic = font.Style == FontStyle.Italic;
			fontInfo.Bold = (int) font.Weight >= 600; // bold weight
			// With no decoration, the underline and strikethrough flags are left as set by the
			// initializer.
			if (font.Decoration != FontDecoration.None)
			{
				fontInfo.Underline = (font.Decoration & FontDecoration.Underline) != 0;
				fontInfo.Strikethrough = (font.Decoration & FontDecoration.Linethrough) != 0;
			}

			range.SetFont(fontInfo);

			var hasAngle = false;
			if (item is ITextBox textBox)
			{
				// Normalises the angle into [-90, 90]: -300 becomes 60 and 300 becomes -60, while
				// angles that land between 90 and 270 are clamped. For example, -100 becomes 260
				// and then -90, and 100 becomes -260 and then 90.
				var angle = (int) textBox.Style.Angle % 360;
				if (angle < -90)
				{
					angle += 360;
					if (angle > 90)
						angle = -90;
				}
				if (angle > 90)
				{
					angle -= 360;
					if (angle < -90)
						angle = 90;
				}

				// In right-to-left output, non-vertical angles are mirrored, so 30 becomes -30.
				// hasAngle is set only on this path and drives the left/right swap below.
				if (context.Settings.RightToLeft && angle != 90 && angle != -90)
				{
					angle = -1 * angle;
					hasAngle = angle != 0;
				}
				range.SetOrientation(angle);
			}

			CellHorizontalAlign horAlign = layoutArea.ReportItem is ICheckBox checkBox
				? StyleTransformer.ResolveCheckBoxHorizontalAlign(checkBox)
				: StyleTransformer.ResolveHorizontalAlign(context, layoutArea, itemStyle);
			range.SetHorizontalAlignment(horAlign);
			range.SetDirection(itemStyle.Direction);
			// Left and right alignment are swapped for right-to-left reading order, or for a
			// mirrored non-zero angle on items other than checkboxes; centre and other alignments
			// are unchanged.
			if(range.Direction == ReadingOrder.RightToLeft || (hasAngle && layoutArea.ReportItem is ICheckBox == false))
			{
				if (range.HorizontalAlignment == HAlign.Left)
					range.SetHorizontalAlignment(CellHorizontalAlign.Right);
				else if (range.HorizontalAlignment == HAlign.Right)
					range.SetHorizontalAlignment(CellHorizontalAlign.Left);
			}

			CellVerticalAlign verticalAlign = layoutArea.ReportItem is ICheckBox 
				? StyleTransformer.ResolveCheckBoxVerticalAlign((ICheckBox)item) 
				: StyleTransformer.ResolveVerticalAlign(itemStyle.VerticalAlign);
			range.SetVerticalAlignment(verticalAlign);

			// The padding on the aligned side, in inches, is multiplied by
			// DefaultCharactersPerInch and floored. For example, 0.3 in at 10 characters per inch
			// gives indent 3. TOC items always get 0.
			var indent = item is ITocItem ? 0 : (int)Math.Floor(((horAlign == CellHorizontalAlign.Right ? itemStyle.PaddingRight : itemStyle.PaddingLeft).ToInches() * context.DefaultCharactersPerInch));
			range.SetIndentLevel(indent);

			// For hex formats the cell value itself is replaced by the formatted string; the
			// mapped number format for "x" is "General".
			if (IsHexFormat(itemStyle.Format) && Utils.IsNumeric(range.Value))
			{
				range.SetValue(FormatIntValue(range.Value, itemStyle.Format));
			}

			CultureInfo culture = Utils.GetCultureForReportItem(item, false);
			// The item's Value decides between date and number mapping, not the value already
			// written to the range.
			string excelNumberFormat = ConvertFormatString(((ITextItem)item).Value, itemStyle.Format, culture);
			range.SetNumberFormat(excelNumberFormat);

			// Text wraps by default and is turned off only when WrapMode equals "NoWrap", ignoring
			// case.
			if (string.IsNullOrEmpty(itemStyle.WrapMode) )
			{
				range.SetWrapText(true);
			}
			else
			{
				range.SetWrapText(!itemStyle.WrapMode.Equals(NoWrap, StringComparison.InvariantCultureIgnoreCase));
			}
		}

		/// <summary>
		/// Only hyperlink actions are exported, using the range's current text as the link's
		/// display text.
		/// </summary>
		protected override void RenderActions(ExcelRenderingContext context, SheetRenderingContext sheetContext, IRenderingArea renderingArea, ILayoutArea layoutArea)
		{
			if (renderingArea.Range == null)
				return;

			var action = layoutArea.ReportItem.Action;
			if (action == null)
				return;

			if (action.ActionType == ActionType.HyperLink)
			{
				string link = action.HyperLink;
				renderingArea.Range.AddHyperlink(link, renderingArea.Range.Text);
			}
		}

		/// <summary>
		/// Floating values are rounded to int and decimals to long before formatting, so 254.6 with
		/// "X4" gives "00FF". Math.Round rounds halves to even, so 2.5 becomes 2. Other types are
		/// formatted unchanged.
		/// </summary>
		private static object FormatIntValue(object value, string format)
		{
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			switch (typeCode)
			{
				case TypeCode.Double:
				case TypeCode.Single:
					value = (int)Math.Round(Convert.ToDouble(value));
					break;
				case TypeCode.Decimal:
					value = (long)Math.Round((decimal)value);
					break;
			}
			return string.Format("{0:" + format + "}", value);
		}

		#region Experimental. Formatting
		/// <summary>
		/// A non-empty mapped format has its single quotes turned into double quotes; a null or
		/// empty result falls back to a default based on the value's type.
		/// </summary>
		internal static string ConvertFormatString(object value, string format, CultureInfo cultureInfo)
		{
			string excelFormat;
			if (value is DateTime)
				excelFormat = MapDateFormat(format, cultureInfo);
			else
				excelFormat = MapNumberFormat(format, cultureInfo);

			if (!string.IsNullOrEmpty(excelFormat))
				return ReplaceSingleQuotes(excelFormat);

			return GetDefaultFormatString(value, cultureInfo);
		}

		/// <summary>
		/// A DateTime uses the culture's "G" pattern. Numbers, and strings that parse as a double
		/// under the invariant culture such as "12.5", get "General". Other strings such as "abc"
		/// get "@", which is text.
		/// </summary>
		private static string GetDefaultFormatString(object value, CultureInfo cultureInfo)
		{
			if (value is DateTime)
				return MapDateFormat("G", cultureInfo);

			if (Utils.IsNumeric(value))
				return "General";

			if (value is string stringValue)
			{
				if (double.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out _))
					return "General";
				return "@";
			}

			return "General";
		}

		/// <summary>
		/// Characters are read from the unchanged input and written at the same index in the
		/// builder, whose length never changes. A backslash skips the next character, so an escaped
		/// quote stays as it is: "'kg' 0" becomes "\"kg\" 0".
		/// </summary>
		private static string ReplaceSingleQuotes(string format)
		{
			StringBuilder newFormat = new StringBuilder(format);
			for (int i = 0; i < newFormat.Length; i++)
			{
				char currentChar = format[i];
				if (currentChar == '\\')
				{
					//skip next char, it's a "as is" char and cannot be ' or " or \
					i++;
				}
				else if (currentChar == '\'')
				{
					newFormat[i] = '\"';
				}
			}

			return newFormat.ToString();
		}

		/// <summary>
		/// Keys are lowercase because MapNumberFormat lowercases the specifier. For example, "e"
		/// yields "0.000000E+000", and "n2" with NumberNegativePattern 1 yields
		/// "#,##0.00;-#,##0.00".
		/// </summary>
		private static IDictionary<string, FormatMapEntry> BuildNumberFormatMap(NumberFormatInfo numberFormatInfo)
		{
			var numberFormatMap = new Dictionary<string, FormatMapEntry>
			{
				{ "c", new FormatMapEntry(GenerateCurrencyFormat(numberFormatInfo), numberFormatInfo.CurrencyDecimalDigits, false) },
				{ "d", new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "{0}"), true) },
				{ "e", new FormatMapEntry("0{0}E+000", 6) },
				{ "f", new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "0{0}"), numberFormatInfo.NumberDecimalDigits) },
				{ "g", new FormatMapEntry("General", false) },
				{ "n", new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "#,##0{0}"), numberFormatInfo.NumberDecimalDigits) },
				{ "p", new FormatMapEntry("#,##0{0}%", numberFormatInfo.PercentDecimalDigits) },
				{ "r", new FormatMapEntry("General", false) },
				{ "x", new FormatMapEntry("General", true) }
			};
			return numberFormatMap;
		}

		/// <summary>
		/// Empty formats map to null. A standard specifier is a known first letter followed by
		/// nothing or a digit; a bare "n" fails to parse its empty suffix and uses the default
		/// precision. Anything else is treated as a custom format and passed through with its
		/// exponent letters upper-cased: "0.00e+0" becomes "0.00E+0" and "0.0E0" becomes "0.0E-0".
		/// </summary>
		internal static string MapNumberFormat(string dotNetNumberFormat, CultureInfo cultureInfo)
		{
			if (string.IsNullOrEmpty(dotNetNumberFormat))
				return null;

			IDictionary<string, FormatMapEntry> formatMap;
			lock(_numberFormatMaps)
			{
				if (!_numberFormatMaps.TryGetValue(cultureInfo.Name, out formatMap))
				{
					formatMap = BuildNumberFormatMap(cultureInfo.NumberFormat);
					_numberFormatMaps.Add(cultureInfo.Name, formatMap);
				}
			}
			if (formatMap.TryGetValue(dotNetNumberFormat[0].ToString().ToLower(), out var formatMapEntry) &&
				(dotNetNumberFormat.Length == 1 || Char.IsDigit(dotNetNumberFormat[1])))
			{
				if (!Int32.TryParse(dotNetNumberFormat.Substring(1), out var precision))
					precision = formatMapEntry.DefaultPrecision;

				string decimalDigits = precision > 0 ? new string('0', precision) : String.Empty;
				if (!formatMapEntry.IsIntegral && precision > 0)
					decimalDigits = "." + decimalDigits;

				return String.Format(formatMapEntry.Format, decimalDigits);
			}
			return dotNetNumberFormat.Replace("e+0", "E+0").Replace("e-0", "E-0").Replace("E0", "E-0").Replace("e0", "E-0");
		}

		/// <summary>
		/// With positive pattern 0 and negative pattern 1, "$n;-$n" becomes
		/// "'$'#,##0{0};\-'$'#,##0{0}". The sign is escaped with a backslash and the symbol is
		/// single-quoted; the quotes are later turned into double quotes.
		/// </summary>
		private static string GenerateCurrencyFormat(NumberFormatInfo numberFormatInfo)
		{
			var builder = new StringBuilder();

			builder.Append(numberFormatInfo.CurrencyPositivePattern < positiveCurrencyPatterns.Length
				? positiveCurrencyPatterns[numberFormatInfo.CurrencyPositivePattern]
				: positiveCurrencyPatterns[0]);
			builder.Append(";");
			builder.Append(numberFormatInfo.CurrencyNegativePattern < negativeCurrencyPatterns.Length
				? negativeCurrencyPatterns[numberFormatInfo.CurrencyNegativePattern]
				: negativeCurrencyPatterns[0]);

			// The {0} slot receives the decimal digits later in MapNumberFormat. Replaced first so an
			// "n" inside the symbol or sign is not turned into digits.
			builder.Replace("n", "#,##0{0}");
			builder.Replace("$", String.Format("'{0}'", numberFormatInfo.CurrencySymbol));
			builder.Replace("-", String.Format(@"\{0}", numberFormatInfo.NegativeSign));

			return builder.ToString();
		}

		/// <summary>
		/// The positive section is always the bare number. The negative section comes from
		/// NumberNegativePattern, falling back to "-n". With "{0}" and a "-" sign this gives
		/// "{0};-{0}", and "d" then yields "0;-0".
		/// </summary>
		private static string GenerateNumberFormat(NumberFormatInfo numberFormatInfo, string number)
		{
			var builder = new StringBuilder("n;");

			builder.Append(numberFormatInfo.NumberNegativePattern < negativeNumberPatterns.Length
				? negativeNumberPatterns[numberFormatInfo.NumberNegativePattern]
				: negativeNumberPatterns[1]);

			builder.Replace("-", numberFormatInfo.NegativeSign);
			builder.Replace("n", number);

			return builder.ToString();
		}

		/// <summary>
		/// "X" and "x4" count as hex, while "Xyz" does not.
		/// </summary>
		internal static bool IsHexFormat(string dotNetNumberFormat)
		{
			if (!string.IsNullOrEmpty(dotNetNumberFormat))
			{
				if (dotNetNumberFormat[0] == 'x' || dotNetNumberFormat[0] == 'X')
				{
					return dotNetNumberFormat.Length == 1 || Char.IsDigit(dotNetNumberFormat[1]);
				}
			}

			return false;
		}

		/// <summary>
		/// Standard specifiers, matched case-sensitively, are expanded to the culture's own pattern
		/// with no locale tag. Custom formats get a "[$-&lt;LCID in hex&gt;]" prefix unless the
		/// culture is the same instance as CurrentCulture, checked by reference; for example, LCID
		/// 1031 gives "[$-407]".
		/// </summary>
		private static string MapDateFormat(string dotNetDateFormat, CultureInfo cultureInfo)
		{
			if (string.IsNullOrEmpty(dotNetDateFormat))
				return null;

			IDictionary<string, string> formatMaps;
			IList<FormatReplacement> formatReplacements;
			lock (_dateFormatMaps)
			{
				if (!_dateFormatMaps.TryGetValue(cultureInfo.Name, out formatMaps))
				{
					formatMaps = BuildDateFormatMap(cultureInfo.DateTimeFormat);
					_dateFormatMaps[cultureInfo.Name] = formatMaps;
				}
			}

			string locale = string.Empty;
			if (formatMaps.TryGetValue(dotNetDateFormat, out var dotNetFormatMapEntry))
			{
				dotNetDateFormat = dotNetFormatMapEntry;
			}
			else //Generate locale tag for non-current culture
			{
				if (!ReferenceEquals(cultureInfo, CultureInfo.CurrentCulture))
				{
					locale = string.Format("[$-{0:x}]", cultureInfo.LCID);
				}
			}

			lock (_formatReplacements)
			{
				if (!_formatReplacements.TryGetValue(cultureInfo.Name, out formatReplacements))
				{
					formatReplacements = BuildFormatReplacement(cultureInfo.DateTimeFormat);
					_formatReplacements.Add(cultureInfo.Name, formatReplacements);
				}
			}

			return ConvertToExcelFormat(ReplaceSingleQuotes(dotNetDateFormat), formatReplacements, locale);
		}

		/// <summary>
		/// The single-letter .NET standard date specifiers are expanded to this culture's patterns;
		/// "f", "g" and "G" join a date and a time pattern with a space.
		/// </summary>
		private static IDictionary<string, string> BuildDateFormatMap(DateTimeFormatInfo dtfi)
		{
			var dateFormatMap = new Dictionary<string, string>();
			// Define .NET Default IFormatProvider.DateTimeFormat Format Specifiers and
			// their equivalence in terms of Format strings
			dateFormatMap.Add("d", dtfi.ShortDatePattern);
			dateFormatMap.Add("D", dtfi.LongDatePattern);
			dateFormatMap.Add("f", string.Format("{0} {1}", dtfi.LongDatePattern, dtfi.ShortTimePattern));
			dateFormatMap.Add("F", dtfi.FullDateTimePattern);
			dateFormatMap.Add("g", string.Format("{0} {1}", dtfi.ShortDatePattern, dtfi.ShortTimePattern));
			dateFormatMap.Add("G", string.Format("{0} {1}", dtfi.ShortDatePattern, dtfi.LongTimePattern));
			dateFormatMap.Add("m", dtfi.MonthDayPattern);
			dateFormatMap.Add("M", dtfi.MonthDayPattern);
			dateFormatMap.Add("r", dtfi.RFC1123Pattern);
			dateFormatMap.Add("R", dtfi.RFC1123Pattern);
			dateFormatMap.Add("s", dtfi.SortableDateTimePattern);
			dateFormatMap.Add("t", dtfi.ShortTimePattern);
			dateFormatMap.Add("T", dtfi.LongTimePattern);
			dateFormatMap.Add("u", dtfi.UniversalSortableDateTimePattern);
			dateFormatMap.Add("U", dtfi.FullDateTimePattern);
			dateFormatMap.Add("y", dtfi.YearMonthPattern);
			dateFormatMap.Add("Y", dtfi.YearMonthPattern);

			return dateFormatMap;
		}

		/// <summary>
		/// Order matters because each pair replaces across the whole segment. "gg" becomes "g" and
		/// then "ggg", as does a lone "g". "tt" is handled before "t" so it becomes a single
		/// "AM/PM". Empty designators remove both tokens.
		/// </summary>
		private static IList<FormatReplacement> BuildFormatReplacement(DateTimeFormatInfo dtfi)
		{
			IList<FormatReplacement> l = new List<FormatReplacement>();

			l.Add(new FormatReplacement("gg", "g"));
			l.Add(new FormatReplacement("g", "ggg"));

			l.Add(new FormatReplacement("f", "0"));
			l.Add(new FormatReplacement("F", "0"));

			l.Add(new FormatReplacement("M", "m"));

			l.Add(new FormatReplacement("H", "h"));

			// Separators run before the AM/PM designators so the slash in those markers is not
			// altered by them.
			l.Add(new FormatReplacement(":", dtfi.TimeSeparator));
			l.Add(new FormatReplacement("/", dtfi.DateSeparator));

			if (string.IsNullOrEmpty(dtfi.AMDesignator) && string.IsNullOrEmpty(dtfi.PMDesignator))
			{
				l.Add(new FormatReplacement("tt", string.Empty));
				l.Add(new FormatReplacement("t", string.Empty));
			}
			else
			{
				l.Add(new FormatReplacement("tt", "AM/PM"));
				l.Add(new FormatReplacement("t", "A/P"));
			}
			return l;
		}

		/// <summary>
		/// Each replacement runs over the output of the previous ones, so later pairs also see text
		/// that earlier pairs inserted.
		/// </summary>
		private static string ReplaceDotNetWithExcelFormat(string format, IList<FormatReplacement> formatReplacements)
		{
			for (int i = 0; i < formatReplacements.Count; i++)
			{
				format = format.Replace(formatReplacements[i].DotNet, formatReplacements[i].Excel);
			}
			return format;
		}

		/// <summary>
		/// The string is split into literal runs, meaning quoted text or a backslash escape, which
		/// are copied unchanged, and other runs that get the token replacements. The locale tag is
		/// then prefixed; an empty input returns empty with no tag.
		/// </summary>
		private static string ConvertToExcelFormat(string value, IList<FormatReplacement> formatReplacements, string locale)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			int index = 0;
			while (index < value.Length)
			{
				bool isLiteralString = ((value[index] == '\"') || (value[index] == '\\'));
				string formatItem = isLiteralString ? GetLiteral(value.Substring(index)) : GetNonLiteral(value.Substring(index));
				sb.Append(isLiteralString ? formatItem : ReplaceDotNetWithExcelFormat(formatItem, formatReplacements));
				index = index + formatItem.Length;
			}
			return sb.Insert(0, locale).ToString();
		}

		/// <summary>
		/// A backslash yields itself plus the next character, or just itself at the end. A quoted
		/// run ends at the next unescaped double quote, so "\"h\" mm" yields "\"h\"". An
		/// unterminated quote takes the rest of the string.
		/// </summary>
		private static string GetLiteral(string value)
		{
			int i = 0;
			if(value[i] == '\\')
			{
				return value.Substring(0, Math.Min(value.Length, 2));
			}
			i++; //skip first ' or "

			bool skipEscapeChar = false;
			while ( i < value.Length )
			{
				if(skipEscapeChar)
				{
					skipEscapeChar = false;
				}
				else if(value[i] == '\\')
				{
					skipEscapeChar = true;				}
				else if ((value[i] == '\"' ))
				{
					return value.Substring(0, i+1);
				}
				i++;
			}
			return value;
		}

		/// <summary>
		/// The scan starts at index 1, so at least one character is always consumed and the
		/// caller's loop always advances; the run stops before the next quote or backslash.
		/// </summary>
		private static string GetNonLiteral(string value)
		{
			for (int i = 1; i < value.Length; i++)
			{
				if ((value[i] == '\\') || (value[i] == '\"'))
				{
					return value.Substring(0, i);
				}
			}
			return value;
		}
		#endregion
	}
}

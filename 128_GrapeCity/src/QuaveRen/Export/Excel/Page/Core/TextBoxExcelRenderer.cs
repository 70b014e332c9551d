/*
 * Writes a text box's value into an Excel cell range and turns its style properties into Excel
 * range settings, including a number format code built from the .NET format string. Render reads
 * the range's current text before overwriting the value, then hands that text to ApplyStyle.
 * ApplyStyleValue picks the range setter from the property name. The rest of the class converts
 * .NET format strings to Excel codes. MapNumberFormat rewrites standard numeric specifiers from
 * per-culture templates, and MapDateFormat expands standard date specifiers and then rewrites date
 * tokens outside quoted or escaped literals. The per-culture tables are built on first use and
 * cached in static dictionaries, each guarded by its own lock, so every renderer instance shares
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.Utility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	internal sealed partial class TextBoxExcelRenderer : StyledItemExcelRenderer
	{
		#region Local Types

		/// <summary>
		/// One Excel number-format template whose {0} slot takes the decimal digits, the precision
		/// used when the .NET specifier gives none, and whether the digits go in without a decimal
		/// point.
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
			/// The entry counts as integral exactly when its default precision is zero.
			/// </summary>
			public FormatMapEntry(string format, int precision) :
				this(format, precision, precision == 0) { }

			/// <summary>
			/// An integral entry defaults to one digit, a non-integral one to none; for "d" with a
			/// "-n" negative pattern and sign "-", "D" gives precision 1, so the result is "0;-0".
			/// </summary>
			public FormatMapEntry(string format, bool isIntegral) :
				this(format, isIntegral ? 1 : 0, isIntegral) { }
		}

		/// <summary>
		/// Pairs a .NET date token with its Excel replacement; ReplaceDotNetWithExcelFormat applies
		/// the pairs in list order.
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

			public string Excel { get { return _excel; } }
			public string DotNet { get { return _dotNet; } }
		}

		#endregion

		#region Fields
#pragma warning disable IDE0044
		/// <summary>
		/// Created on the first ReplaceSingleQuotes call and reused afterwards.
		/// </summary>
		private static Regex _regexSingleQuote = null;
#pragma warning restore IDE0044
		/// <summary>
		/// Case-insensitive, culture-invariant and compiled matching, where only named groups
		/// capture.
		/// </summary>
		private const RegexOptions DefaultOptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant;
		#endregion

		#region Public methods

        /// <summary>
        /// Render textbox into excel sheet.
        /// </summary>
        public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
        {
            // Types other than ITextBox are ignored and nothing is written.
            var textBox = reportItem as ITextBox;
            if (textBox != null)
            {
                object value = textBox.Value;
               
				// Only values flagged by Utils.NeedsConverted are turned into strings, using the
				// report item's culture, before they are written to the range.
				if (Utils.NeedsConverted(value))
                {
					var cultureInfo = Utils.GetCultureForReportItem(reportItem, false);
					value = Convert.ToString(value, cultureInfo);
                }

                // Read before SetValue, so ApplyStyle receives the text the range held before the
                // value was written.
                string runtimeFormatString = componentRenderingArea.Range.Text;

                componentRenderingArea.Range.SetValue(value);

                this.ApplyStyle(runtimeFormatString, textBox, componentRenderingArea.Range);
            }

        }

		/// <summary>
		/// Applies value for the specified style property.
		/// </summary>
		protected override void ApplyStyleValue(string propertyName, IStyle style, Range range, IReportItem reportItem)
		{
			// Each branch handles one property name; FontFamily, FontStyle, FontWeight and
			// TextDecoration are skipped when the style string is empty, and PaddingLeft is
			// skipped when the length is invalid.
			Trace.TraceInformation("The runtime value of the property {0} is applied according to the template", propertyName);
			if (Utils.StringsAreEqual("Color", propertyName))
			{

				// An empty color string maps to transparent instead of being parsed.
				var color = string.IsNullOrEmpty(style.Color) ? Color.Transparent : style.Color.ToColor();
				range.SetColor(color);
			}
			else if (Utils.StringsAreEqual("BackgroundColor", propertyName))
			{
				Color backgroundColor;
				backgroundColor = string.IsNullOrEmpty(style.BackgroundColor) ? Color.Transparent : style.BackgroundColor.ToColor();


				range.SetBackgroundColor(backgroundColor);
			}
			else if (Utils.StringsAreEqual("FontFamily", propertyName) && !string.IsNullOrEmpty(style.FontFamily))
			{
				range.SetFontName(style.FontFamily);
			}
			else if (Utils.StringsAreEqual("FontSize", propertyName))
			{
				Length fontSize = style.FontSize;
				// Only a valid, positive point size is applied; zero or an invalid length leaves
				// the range's font size as it is.
				if (fontSize.IsValid && fontSize.ToPoints() > 0)
				{
					range.SetFontSize(fontSize.ToPoints());
				}
			}
			else if (Utils.StringsAreEqual("FontStyle", propertyName) && !string.IsNullOrEmpty(style.FontStyle))
			{
				// Any font style other than "italic" clears italic.
				range.SetItalic(Utils.StringsAreEqual("italic", style.FontStyle));
			}
			else if (Utils.StringsAreEqual("FontWeight", propertyName) && !string.IsNullOrEmpty(style.FontWeight))
			{
				// Enum.Parse is case-sensitive here and throws ArgumentException for a string that
				// names no FontWeight member.
				var fontWeight = (FontWeight)Enum.Parse(typeof(FontWeight), style.FontWeight);
				var isBold = false;
				// Only the listed weights set bold; every other weight falls through to default
				// and clears it.
				switch (fontWeight)
				{
					case FontWeight.SemiBold:
					case FontWeight.Bold:
					case FontWeight.Bolder:
					case FontWeight.ExtraBold:
					case FontWeight.ExtraBolder:
					case FontWeight.UltraBold:
						isBold = true;
						break;

					default:
						break;
				}

				range.SetBold(isBold);
			}
			else if (Utils.StringsAreEqual("TextDecoration", propertyName) && !string.IsNullOrEmpty(style.TextDecoration))
			{
				// Both flags are set from one value, so "underline" clears strikethrough,
				// "LineThrough" clears underline, and any other value clears both.
				range.SetUnderline(Utils.StringsAreEqual("underline", style.TextDecoration));
				range.SetStrikethrough(Utils.StringsAreEqual("LineThrough", style.TextDecoration));
			}
			else if (Utils.StringsAreEqual("PaddingLeft", propertyName) && style.PaddingLeft.IsValid)
			{
				// The indent is the left padding in inches times the characters per inch of the
				// range's current font, floored; 0.5 inch at 10 characters per inch gives level 5.
				// The result depends on the font already set on the range.
				range.SetIndentLevel((int)Math.Floor(style.PaddingLeft.ToInches() * ExcelTemplateGenerator.TemplateGenerators.Utils.CharactersPerInchX(range.FontName, (float)range.FontSize)));
			}
			else if (Utils.StringsAreEqual("Borders", propertyName))
			{
				Borders borders = StyleTransformer.GetBorders(style);
				// A whole border set is applied when the rounded-up angle is a multiple of 90
				// (including 0) or the range is not 1 by 1; only a single-cell range at an angle
				// such as 45 draws each side separately.
				var textBoxItem = (ITextBox)reportItem;
				// special case for rotated textboxes only if range is 1x1
				if (Math.Ceiling(textBoxItem.Style.Angle) % 90 == 0 || range.RowsHeight != 1 || range.ColumnWidth != 1)
				{
					
					range.SetBorders(borders);
				}
				else
				{
					DrawBorder(BorderIndex.Top, borders, range);
					DrawBorder(BorderIndex.Bottom, borders, range);
					DrawBorder(BorderIndex.Left, borders, range);
					DrawBorder(BorderIndex.Right, borders, range);
				}
			}
			else if (Utils.StringsAreEqual("NumberFormat", propertyName))
			{
				// For an X or x format on a numeric value, the hexadecimal text produced by .NET
				// formatting replaces the number in the range.
				if (IsHexFormat(style.Format) && Utils.IsNumericValue(range.Value))
				{
					range.SetValue(FormatIntValue(range.Value, style.Format));
				}

				// apply runtime number format
				var cultureInfo = Utils.GetCultureForReportItem(reportItem, false);
				// Uses the text box's own value, not range.Value, which the hex branch above may
				// have replaced with a string.
				var formatString = ConvertFormatString(((ITextBox)reportItem).Value, style.Format, cultureInfo);
				range.SetNumberFormat(formatString);
			}
		}
		#endregion Public methods

		/// <summary>
		/// Draws one side of a rotated single-cell text box as a line, using the border's color,
		/// mapped style and weight.
		/// </summary>
		private static void DrawBorder(BorderIndex borderIndex, Borders borders, Range range)
		{
			Border border = borders[borderIndex];
			// A side with no line style or a non-positive weight draws nothing.
			if (border.LineStyle == LineStyle.None || border.LineWeight <= 0)
				return;
			bool vertical = borderIndex == BorderIndex.Left || borderIndex == BorderIndex.Right;
			bool horizontal = true;
			// Traced per side: Top gives vertical false, horizontal false; Bottom gives false,
			// true; Left gives true, false; Right gives true, true.
			if (borderIndex == BorderIndex.Bottom)
				vertical = vertical && borderIndex == BorderIndex.Right;
			else
				horizontal = horizontal && borderIndex == BorderIndex.Right;
			range.SetLine(border.Color, ConvertLineStyle(border.LineStyle), 1, (float)border.LineWeight, false, vertical, !vertical, false, horizontal);
		}

		/// <summary>
		/// Maps the line style to the integer code passed to SetLine: Dashed 1, Dotted 2, anything
		/// else 0.
		/// </summary>
		private static int ConvertLineStyle(LineStyle lineStyle)
		{
			switch (lineStyle)
			{
				case LineStyle.Dashed:
					return 1;
				case LineStyle.Dotted:
					return 2;
				default:
					return 0;
			}
		}

		/// <summary>
		/// .NET's X and x specifiers accept only integral types, so floating values are rounded
		/// first: float and double to int, decimal to long. Math.Round rounds halves to even, so
		/// 2.5 becomes 2 and 3.5 becomes 4. Then 255.0 with "X4" gives "00FF".
		/// </summary>
		private static object FormatIntValue(object value, string format)
		{		
			// Round value using System.Math.Round
			switch (Type.GetTypeCode(value.GetType()))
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
		/// A DateTime gets the culture's "G" pattern (short date plus long time) converted to
		/// Excel; any other value gets Excel's "General".
		/// </summary>
		private static string GetDefaultFormatString(object value, CultureInfo cultureInfo)
		{
			if (value is System.DateTime)
				return MapDateFormat("G", cultureInfo);
			return "General";
		}

		/// <summary>
		/// Turns each single quote not preceded by a backslash into a double quote, so .NET quoted
		/// literals become Excel quoted literals; HH 'h' becomes HH "h".
		/// </summary>
		private static string ReplaceSingleQuotes(string format)
		{
			if (_regexSingleQuote == null)
				_regexSingleQuote = new Regex(@"(?<!\\)'", DefaultOptions);

			return _regexSingleQuote.Replace(format, "\"");
		}

		#region Number Formatting Support

		/// <summary>
		/// Number templates keyed by culture name, built on the first request for a culture and
		/// read under the lock.
		/// </summary>
		private static readonly IDictionary<string, IDictionary<string, FormatMapEntry>> _numberFormatMaps = new Dictionary<string, IDictionary<string, FormatMapEntry>>();

		/// <summary>
		/// Currency uses the culture's currency digits, f and n use the number digits, p uses the
		/// percent digits, and e uses six; g, r and x all map to General.
		/// </summary>
		private static IDictionary<string, FormatMapEntry> BuildNumberFormatMap(NumberFormatInfo numberFormatInfo)
		{
			return new Dictionary<string, FormatMapEntry>
                {
                    {"c", new FormatMapEntry(GenerateCurrencyFormat(numberFormatInfo), numberFormatInfo.CurrencyDecimalDigits, false)},
                    {"d", new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "{0}"), true)},
                    {"e", new FormatMapEntry("0{0}E+000", 6)},
                    {"f", new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "0{0}"), numberFormatInfo.NumberDecimalDigits)},
                    {"g", new FormatMapEntry("General", false)},
                    {"n", new FormatMapEntry(GenerateNumberFormat(numberFormatInfo, "#,##0{0}"), numberFormatInfo.NumberDecimalDigits)},
                    {"p", new FormatMapEntry("#,##0{0}%", numberFormatInfo.PercentDecimalDigits)},
                    {"r", new FormatMapEntry("General", false)},
                    {"x", new FormatMapEntry("General", true)}
                };
		}

		/// <summary>
		/// Returns null for a null or empty format. Otherwise it looks up the lowercased first
		/// character.
		/// </summary>
		internal static string MapNumberFormat(string dotNetNumberFormat, CultureInfo cultureInfo)
		{
			if (string.IsNullOrEmpty(dotNetNumberFormat))
				return null;

			IDictionary<string, FormatMapEntry> formatMap;
			lock (_numberFormatMaps)
			{
				if (!_numberFormatMaps.TryGetValue(cultureInfo.Name, out formatMap))
				{
					formatMap = BuildNumberFormatMap(cultureInfo.NumberFormat);
					_numberFormatMaps.Add(cultureInfo.Name, formatMap);
				}

			}
			FormatMapEntry mapEntry;
			// A specifier counts as standard only when it is one letter or the letter is followed
			// by a digit, so "N2" and "N" match while "Nx" falls through to the custom-format
			// path.
			if (formatMap.TryGetValue(dotNetNumberFormat[0].ToString().ToLower(),
									  out mapEntry) && (dotNetNumberFormat.Length == 1 || char.IsDigit(dotNetNumberFormat[1])))
			{
				int precision;
				// For a one-letter format Substring(1) is empty, so TryParse fails and the entry's
				// default precision is used; "P1" gives precision 1 and "#,##0.0%".
				if (!int.TryParse(dotNetNumberFormat.Substring(1), out precision))
					precision = mapEntry.DefaultPrecision;

				// Integral entries get bare zeros, so "D3" gives "000;-000". Other entries get a
				// point first, so "N2" with a "-n" pattern gives "#,##0.00;-#,##0.00", and "F0"
				// gives "0;-0".
				var s = precision > 0 ? new string('0', precision) : string.Empty;
				if (!mapEntry.IsIntegral && precision > 0)
					s = ("." + s);

				return string.Format(mapEntry.Format, s);
			}

			// A custom format passes through with its exponent letters normalised: "0.00e+00"
			// becomes "0.00E+00", and an unsigned "E0" or "e0" becomes "E-0".
			return dotNetNumberFormat.Replace("e+0", "E+0").Replace("e-0", "E-0").Replace("E0", "E-0").Replace("e0", "E-0");
		}

		/// <summary>
		/// Builds "positive;negative" sections from the culture's currency pattern indexes; an
		/// index beyond the table falls back to pattern 0.
		/// </summary>
		private static string GenerateCurrencyFormat(NumberFormatInfo numberFormatInfo)
		{
			var sb = new StringBuilder();
			sb.Append(numberFormatInfo.CurrencyPositivePattern < positiveCurrencyPatterns.Length ?
						positiveCurrencyPatterns[numberFormatInfo.CurrencyPositivePattern] : positiveCurrencyPatterns[0]);
			sb.Append(";");
			sb.Append(numberFormatInfo.CurrencyNegativePattern < negativeCurrencyPatterns.Length ?
					  negativeCurrencyPatterns[numberFormatInfo.CurrencyNegativePattern] : negativeCurrencyPatterns[0]);
			// Placeholders are replaced in order: number, then symbol, then sign, so an "n" inside
			// the symbol or sign is not turned into digits. For en-US positive pattern 0 and
			// negative pattern 0, "$n;($n)" becomes "$#,##0{0};($#,##0{0})".
			sb.Replace("n", "#,##0{0}");
			sb.Replace("$", numberFormatInfo.CurrencySymbol);
			sb.Replace("-", numberFormatInfo.NegativeSign);
			return sb.ToString();
		}

		/// <summary>
		/// Indexed by CurrencyPositivePattern; "$" stands for the symbol, "n" for the number, and
		/// spaces are kept as literals.
		/// </summary>
		private static readonly string[] positiveCurrencyPatterns = new[] { "$n", "n$", "$ n", "n $" };

		/// <summary>
		/// Indexed by CurrencyNegativePattern (0 to 15); parentheses or "-" mark the negative form.
		/// </summary>
		private static readonly string[] negativeCurrencyPatterns = new[]
			{
				"($n)", "-$n", "$-n", "$n-",
				"(n$)", "-n$", "n-$", "n$-",
				"-n $", "-$ n", "n $-", "$ n-",
				"$ -n", "n- $", "($ n)", "(n $)"
			};

		/// <summary>
		/// The positive section is always the bare number. The negative one comes from
		/// NumberNegativePattern, falling back to index 1 ("-n") when out of range. The number
		/// argument is the digit template, such as "0{0}" for f.
		/// </summary>
		private static string GenerateNumberFormat(NumberFormatInfo numberFormatInfo, string number)
		{
			var sb = new StringBuilder("n;");
			sb.Append(numberFormatInfo.NumberNegativePattern < negativeNumberPatterns.Length ?
				   negativeNumberPatterns[numberFormatInfo.NumberNegativePattern] : negativeNumberPatterns[1]);
			sb.Replace("-", numberFormatInfo.NegativeSign);
			sb.Replace("n", number);
			return sb.ToString();
		}

		/// <summary>
		/// Indexed by NumberNegativePattern (0 to 4).
		/// </summary>
		private static readonly string[] negativeNumberPatterns = new[]
			{"(n)", "-n", "- n", "n-", "n -"};

		#endregion Number Formatting Support

		#region Hex Format Support

		/// <summary>
		/// True for "X" or "x" alone or followed by a digit, such as "x8"; "Xyz" and the empty
		/// string are false.
		/// </summary>
		internal static bool IsHexFormat(string dotNetNumberFormat)
		{
			if (string.IsNullOrEmpty(dotNetNumberFormat))
				return false;
			switch (dotNetNumberFormat[0])
			{
				case 'X':
				case 'x':
					if (dotNetNumberFormat.Length == 1)
						return true;
					return char.IsDigit(dotNetNumberFormat[1]);
				default:
					return false;
			}
		}

		#endregion Hex Format Support
		#region Date Formatting Support

		/// <summary>
		/// Expanded standard date patterns and token replacement lists, each keyed by culture name
		/// and each locked separately.
		/// </summary>
		private static readonly IDictionary<string, IDictionary<string, string>> _dateFormatMaps = new Dictionary<string, IDictionary<string, string>>();
		private static readonly IDictionary<string, IList<FormatReplacement>> _formatReplacements = new Dictionary<string, IList<FormatReplacement>>();


		/// <summary>
		/// Returns null for an empty format. A standard specifier is expanded to the culture's
		/// pattern; any other string is treated as custom.
		/// </summary>
		private static string MapDateFormat(string dotNetDateFormat, CultureInfo cultureInfo)
		{
			if (string.IsNullOrEmpty(dotNetDateFormat))
				return null;

			IDictionary<string, string> formatMap;
			lock (_dateFormatMaps)
			{
				if (!_dateFormatMaps.TryGetValue(cultureInfo.Name, out formatMap))
				{
					formatMap = BuildDateFormatMap(cultureInfo.DateTimeFormat);
					_dateFormatMaps.Add(cultureInfo.Name, formatMap);
				}
			}

			//Adds the locale prefix of the report culture for custom formats when it differs from the current culture
			string mapToLanguage = string.Empty;
			// The lookup is case-sensitive, so "d" (short date) and "D" (long date) map
			// differently.
			if (formatMap.TryGetValue(dotNetDateFormat, out string excelFormatString))
			{
				dotNetDateFormat = excelFormatString;
			}
			else if (cultureInfo != CultureInfo.CurrentCulture)
			{
				// Only custom formats get the locale prefix, written as the culture's LCID in hex;
				// LCID 0x407 gives "[$-407]".
				mapToLanguage = string.Format("[$-{0:x}]", cultureInfo.LCID);
			}

			IList<FormatReplacement> formatReplacements;
			lock (_formatReplacements)
			{
				if (!_formatReplacements.TryGetValue(cultureInfo.Name, out formatReplacements))
				{
					formatReplacements = BuildFormatReplacement(cultureInfo.DateTimeFormat);
					_formatReplacements.Add(cultureInfo.Name, formatReplacements);
				}
			}
			// Single quotes are rewritten first so that quoted text is seen as a literal by
			// ConvertToExcelFormat and left untouched.
			return ConvertToExcelFormat(ReplaceSingleQuotes(dotNetDateFormat), formatReplacements, mapToLanguage);
		}

		/// <summary>
		/// The f, g and G entries join a date pattern and a time pattern with a space; m/M, r/R and
		/// y/Y share one pattern each.
		/// </summary>
		private static IDictionary<string, string> BuildDateFormatMap(DateTimeFormatInfo dtfi)
		{
				return new Dictionary<string, string>
				{
				   {"d", dtfi.ShortDatePattern},
				   {"D", dtfi.LongDatePattern},
				   {"f", string.Format("{0} {1}", dtfi.LongDatePattern, dtfi.ShortTimePattern)},
				   {"F", dtfi.FullDateTimePattern},
				   {"g", string.Format("{0} {1}", dtfi.ShortDatePattern, dtfi.ShortTimePattern)},
				   {"G", string.Format("{0} {1}", dtfi.ShortDatePattern, dtfi.LongTimePattern)},
				   {"m", dtfi.MonthDayPattern},
				   {"M", dtfi.MonthDayPattern},
				   {"r", dtfi.RFC1123Pattern},
				   {"R", dtfi.RFC1123Pattern},
				   {"s", dtfi.SortableDateTimePattern},
				   {"t", dtfi.ShortTimePattern},
				   {"T", dtfi.LongTimePattern},
				   {"u", dtfi.UniversalSortableDateTimePattern},
				   {"U", dtfi.FullDateTimePattern},
				   {"y", dtfi.YearMonthPattern},
				   {"Y", dtfi.YearMonthPattern}
				};
		}

		/// <summary>
		/// Entries run in list order with plain string.Replace, so later entries also rewrite
		/// earlier output: both "gg" and "g" end as "ggg", "MM" becomes "mm" and "HH" becomes "hh".
		/// </summary>
		private static IList<FormatReplacement> BuildFormatReplacement(DateTimeFormatInfo dtfi)
			{
				IList<FormatReplacement> formatReplacements = new List<FormatReplacement>
                    {
                        new FormatReplacement("gg", "g"),
                        new FormatReplacement( "g" , "ggg" ),
                        new FormatReplacement( "f" , "0" ),
                        new FormatReplacement( "F" , "0" ),
                        new FormatReplacement( "M" , "m" ),
                        new FormatReplacement( "H" , "h" ),
                        // Separators come before the AM/PM designators so the slash in those
                        // markers is not altered.
                        new FormatReplacement(":", dtfi.TimeSeparator),
                        new FormatReplacement("/", dtfi.DateSeparator)
                    };

				// When the culture has neither designator, t and tt are removed; otherwise tt
				// becomes AM/PM and t becomes A/P.
				if (string.IsNullOrEmpty(dtfi.AMDesignator) && string.IsNullOrEmpty(dtfi.PMDesignator))
				{
					formatReplacements.Add(new FormatReplacement("tt", string.Empty));
					formatReplacements.Add(new FormatReplacement("t", string.Empty));
				}
				else
				{
					formatReplacements.Add(new FormatReplacement("tt", "AM/PM"));
					formatReplacements.Add(new FormatReplacement("t", "A/P"));
				}

				return formatReplacements;
			}

		private static string ReplaceDotNetWithExcelFormat(string format, IList<FormatReplacement> formatReplacements)
		{
			for (int i = 0; i < formatReplacements.Count; i++)
			{
				format = format.Replace(formatReplacements[i].DotNet, formatReplacements[i].Excel);
			}
			return format;
		}

		/// <summary>
		/// Empty input returns an empty string with no locale prefix. Fragments starting with a
		/// quote or backslash are copied unchanged, and the others are rewritten; the prefix goes
		/// in front at the end. For dd "de" MMMM, only the parts outside the quotes are rewritten.
		/// </summary>
		private static string ConvertToExcelFormat(string value, IList<FormatReplacement> formatReplacements, string locale)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			var result = new StringBuilder();
			for (var index = 0; index < value.Length;)
			{
				bool isLiteral;
				switch (value[index])
				{
					case '"':
						isLiteral = true;
						break;
					case '\\':
						isLiteral = true;
						break;
					default:
						isLiteral = false;
						break;
				}

				string fragment = isLiteral ? GetLiteral(value.Substring(index)) :
				   GetNonLiteral(value.Substring(index));

				result.Append(isLiteral ? fragment : ReplaceDotNetWithExcelFormat(fragment, formatReplacements));

				// Each fragment has at least one character, so the loop always advances and ends.
				index += fragment.Length;
			}

			return result.Insert(0, locale).ToString();

		}

		/// <summary>
		/// get the literal fragment of "value"
		/// </summary>
		private static string GetLiteral(string value)
		{
			// A backslash escape covers itself and the next character, or only itself at the end.
			// A quoted run stops at the first unescaped closing quote, which is included, so
			// "ab"cd yields "ab" with its quotes.
			if (value[0] == '\\')
				return value.Substring(0, Math.Min(value.Length, 2));

			bool readEscChar = false;

			for (int index = 1; index < value.Length; index++)
			{
				if (readEscChar)
				{
					readEscChar = false;
					continue;
				}

				switch (value[index])
				{
					case '\\':
						readEscChar = true;
						break;

					case '"':
						return value.Substring(0, index + 1);
				}
			}

			// literal text extend to the end of string
			return value;
		}


		/// <summary>
		/// get non literal substring of "value"
		/// </summary>
		private static string GetNonLiteral(string value)
		{
			// Starts scanning at index 1, so the first character is always taken. It stops before
			// the next backslash or quote, so hh"h" yields hh.
			for (int index = 1; index < value.Length; index++)
			{
				switch (value[index])
				{
					case '\\':
						return value.Substring(0, index);

					case '"':
						return value.Substring(0, index);
				}
			}

			return value;

		}

		#endregion Date Formatting Support

	}
}

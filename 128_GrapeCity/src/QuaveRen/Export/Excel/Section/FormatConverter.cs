/*
 * Turns a report value, its .NET-style output format and culture ids into an Excel number format
 * plus a value Excel can store in a cell. GetExcelFormatAndValue first lets named formats such as
 * "currency" or "short date" be rewritten through TextFormat.FormatNamed. It then keys a
 * FormatDefinition on format, value type and both culture ids, and caches the resulting Excel
 * format in a shared concurrent dictionary. The numeric and date/time translators walk the format
 * one character at a time and share ConvertCommonPattern for escapes, quoted literals and
 * punctuation. Whenever a step fails, the caller falls back to the text format "@" with the
 * already formatted output text.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Controls;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	internal static class FormatConverter
	{
		/// <summary>
		/// Cache key for converted formats. Equals and GetHashCode cover all four fields, so
		/// requests differing in any one of them get separate entries; the constructor rejects null
		/// format and type so hashing never meets null.
		/// </summary>
		internal sealed class FormatDefinition
		{
			private readonly string _outputFormat;
			private readonly Type _valueType;
			private readonly int _cultureId;
			private readonly int _currencyCultureId;

			public FormatDefinition(string outputFormat, Type valueType, int cultureId, int currencyCultureId)
			{
				if (outputFormat == null)
					throw new ArgumentNullException("outputFormat");

				if (valueType == null)
					throw new ArgumentNullException("valueType");

				_outputFormat = outputFormat;
				_valueType = valueType;
				_cultureId = cultureId;
				_currencyCultureId = currencyCultureId;
			}

			public string OutputFormat
			{
				get { return _outputFormat; }
			}

			public Type ValueType
			{
				get { return _valueType; }
			}

			public int CultureId
			{
				get { return _cultureId; }
			}

			public int CurrencyCultureId
			{
				get { return _currencyCultureId; }
			}

			public override bool Equals(object obj)
			{
				FormatDefinition other = obj as FormatDefinition;
				return other != null &&
					   OutputFormat == other.OutputFormat &&
					   ValueType.Equals(other.ValueType) &&
					   CultureId == other.CultureId &&
					   CurrencyCultureId == other.CurrencyCultureId;
			}

			public override int GetHashCode()
			{
				return OutputFormat.GetHashCode() ^ ValueType.GetHashCode() ^ CultureId.GetHashCode() ^ CurrencyCultureId.GetHashCode();
			}
		}

		public static readonly string EXCEL_TEXT_FORMAT = "@";

		private static readonly int INVARIANT_CULTURE_LCID = CultureInfo.InvariantCulture.LCID;
		/// <summary>
		/// Dates earlier than this are not turned into numbers: GetExcelValue returns null for them
		/// and the caller writes the output text instead.
		/// </summary>
		private static readonly DateTime DATE_FIRST_VALID = new DateTime(1900, 3, 1);

		private static ConcurrentDictionary<FormatDefinition, string> _convertedFormats;
		private static Dictionary<int, int> _specialCalendarCultures;

		private static readonly object _lockObj = new object();

		/// <summary>
		/// Double-checked locking creates the shared cache once, even when several exports start at
		/// the same time.
		/// </summary>
		private static ConcurrentDictionary<FormatDefinition, string> ConvertedFormats
		{
			get
			{
				if (_convertedFormats == null)
					lock (_lockObj)
					{
						if (_convertedFormats == null)
							_convertedFormats = new ConcurrentDictionary<FormatDefinition, string>();
					}

				return _convertedFormats;
			}
		}

		/// <summary>
		/// A null value, a named format that yields an empty format, a failed conversion or an
		/// unrepresentable value all end in "@" with outputText. For example, "Yes/No" is
		/// recognised by ConvertNamedFormat but leaves convertedFormat empty, so value becomes null
		/// and the text is written.
		/// </summary>
		public static void GetExcelFormatAndValue(string outputFormat, int cultureId, int currencyCultureId, object value, string outputText, out string excelFormat, out object excelValue)
		{
			if (value == null)
			{
				excelFormat = EXCEL_TEXT_FORMAT;
				excelValue = outputText;
				return;
			}

			object convertedValue;
			string convertedFormat;
			// cultureId is passed by ref; for a recognised named format it is replaced by the
			// current culture's LCID before the cache key is built.
			bool converted = ConvertNamedFormat(value, outputFormat, ref cultureId, out convertedFormat, out convertedValue);
			if (converted)
			{
				outputFormat = convertedFormat;
				value = convertedValue;
				if (string.IsNullOrEmpty(convertedFormat))
					value = null;
			}

			if (value == null)
			{
				excelFormat = EXCEL_TEXT_FORMAT;
				excelValue = outputText;
				return;
			}

			var formatDef = new FormatDefinition(outputFormat, value.GetType(), cultureId, currencyCultureId);
			// Failures are cached too, stored as "@". TryAdd means two threads may compute the
			// same key, but only the first result is kept.
			if (!ConvertedFormats.TryGetValue(formatDef, out excelFormat))
			{
				if (!ConvertExcelFormat(formatDef, out excelFormat))
					excelFormat = EXCEL_TEXT_FORMAT;
				ConvertedFormats.TryAdd(formatDef, excelFormat);
			}
			if (string.IsNullOrEmpty(excelFormat))
				excelFormat = EXCEL_TEXT_FORMAT;

			if (excelFormat != EXCEL_TEXT_FORMAT)
			{
				excelValue = GetExcelValue(value);
				if (excelValue == null)
				{
					excelValue = outputText;
					excelFormat = EXCEL_TEXT_FORMAT;
				}
			}
			else
			{
				excelValue = outputText;
			}
		}

		/// <summary>
		/// Returns a boxed double, or null when the value cannot be held exactly; null makes the
		/// caller fall back to text.
		/// </summary>
		private static object GetExcelValue(object objValue)
		{
			double? dblVal = null;

			switch (Convert.GetTypeCode(objValue))
			{
				case TypeCode.Int64:
					long longVal = (long)objValue;
					// Only integers of at most 15 digits are converted; larger magnitudes return
					// null.
					if (longVal <= 999999999999999 && longVal >= -999999999999999)
						dblVal = longVal;
					break;

				case TypeCode.UInt64:
					ulong ulongVal = (ulong)objValue;
					if (ulongVal <= 999999999999999)
						dblVal = ulongVal;
					break;

				case TypeCode.Decimal:
					// Decimals are checked on the invariant string with the sign removed. The
					// integer part may have at most 15 digits: "-1234.5" gives point 4 and is
					// accepted, while a 16-digit integer without a point is rejected.
					string val = Convert.ToString(objValue, CultureInfo.InvariantCulture).TrimStart('+', '-');
					int point = val.IndexOf('.');
					if ((point < 0 && val.Length <= 15) || (point >= 0 && point <= 15))
						dblVal = (double)(decimal)objValue;
					break;

				case TypeCode.DateTime:
					var dateVal = (DateTime)objValue;
					if (DateTime.Compare(DATE_FIRST_VALID, dateVal) <= 0)
					{
						// Excel converts DateTime in more accurate way than we do, so values are 1 ms shifted
						// that does not pass our unit tests when values converted of DateTime.Now
						dateVal = dateVal.AddMilliseconds(-dateVal.Millisecond);
						dblVal = dateVal.ToOADate();
					}
					break;

				default:
					// On the GetExcelFormatAndValue path this is reached only for the remaining
					// numeric types, because other types never get a non-text format from
					// ConvertExcelFormat.
					dblVal = Convert.ToDouble(objValue);
					break;
			}

			return dblVal;
		}

		/// <summary>
		/// Matching is case-insensitive through an invariant lower-casing. A recognised name
		/// returns true even when the inner conversion fails, which leaves convertedFormat empty.
		/// Unknown names return false and leave cultureId untouched.
		/// </summary>
		internal static bool ConvertNamedFormat(object value, string format, ref int cultureId, out string convertedFormat, out object convertedValue)
		{
			convertedFormat = "";
			convertedValue = value;

			CultureInfo culture = GetCultureInfo(cultureId);

			CultureInfo prevCulture = CultureInfo.CurrentCulture;

			string formatFixed = format.ToLower(CultureInfo.InvariantCulture);
			switch (formatFixed)
			{
				case "fixed":
				case "percent":
				case "standard":
				case "currency":
				case "scientific":
				case "general number":
					{
						ConvertNamedFormatForDoubleValue(value, format, culture, ref convertedFormat, ref convertedValue);
						cultureId = prevCulture.LCID;
						return true;
					}

				case "long time":
				case "long date":
				case "short time":
				case "short date":
				case "medium time":
				case "medium date":
				case "general date":
					{
						ConvertNamedFormatForDateTimeValue(value, format, culture, ref convertedFormat, ref convertedValue);
						cultureId = prevCulture.LCID;
						return true;
					}

				case "yes/no":
				case "on/off":
				case "true/false":
					cultureId = prevCulture.LCID;
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Only numeric type codes are handed to TextFormat.FormatNamed, which fills convertedValue
		/// and convertedFormat by ref; any exception it throws becomes false.
		/// </summary>
		private static bool ConvertNamedFormatForDoubleValue(object value, string format, CultureInfo culture, ref string convertedFormat, ref object convertedValue)
		{
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:

					try
					{
						string paramName = null;
						return TextFormat.FormatNamed(value, format, culture, ref paramName, ref convertedValue, ref convertedFormat);
					}
					catch (Exception)
					{
						return false;
					}
			}
			return false;
		}

		/// <summary>
		/// Same as the numeric variant, but only DateTime values are handed to
		/// TextFormat.FormatNamed.
		/// </summary>
		private static bool ConvertNamedFormatForDateTimeValue(object value, string format, CultureInfo culture, ref string convertedFormat, ref object convertedValue)
		{
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.DateTime:

					try
					{
						string paramName = null;
						return TextFormat.FormatNamed(value, format, culture, ref paramName, ref convertedValue, ref convertedFormat);
					}
					catch (Exception)
					{
						return false;
					}
			}

			return false;
		}

		/// <summary>
		/// Picks the translator by value type. Any other type returns false with the output format
		/// unchanged, which the caller replaces with "@".
		/// </summary>
		internal static bool ConvertExcelFormat(FormatDefinition formatDef, out string excelFormat)
		{
			switch (Type.GetTypeCode(formatDef.ValueType))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return ConvertNumberExcelFormat(formatDef, out excelFormat);

				case TypeCode.DateTime:
					return ConvertDateTimeExcelFormat(formatDef, out excelFormat);

				default:
					excelFormat = formatDef.OutputFormat;
					return false;
			}
		}

		/// <summary>
		/// The currency culture wins over the general culture when it is non-zero.
		/// </summary>
		private static bool ConvertNumberExcelFormat(FormatDefinition formatDef, out string excelFormat)
		{
			excelFormat = formatDef.OutputFormat;

			int cultureId;
			if (formatDef.CurrencyCultureId != 0)
				cultureId = formatDef.CurrencyCultureId;
			else
				cultureId = formatDef.CultureId;

			// Matches standard numeric specifiers of one letter and up to two digits, such as "N",
			// "C2" or "P0". A mapping result of "General", or one equal to the input, counts as
			// unsupported.
			if (Regex.IsMatch(excelFormat, "^[A-Za-z]\\d{0,2}$"))
			{
				// handle standard numeric format strings
				CultureInfo culture = GetCultureInfo(cultureId);
				if (culture == null)
					return false;
				string f = Export.Excel.Page.Core.TextBoxExcelRenderer.MapNumberFormat(excelFormat, culture);
				if (f == "General" || f == excelFormat)
					return false;
				excelFormat = f;
			}

			if (!ConvertNumberFormatPattern(cultureId, ref excelFormat))
				return false;

			// An empty format after conversion becomes Excel's "General".
			if (string.IsNullOrEmpty(excelFormat))
				excelFormat = "General";

			return true;
		}

		/// <summary>
		/// The parameter receives whichever culture id ConvertNumberExcelFormat chose. Each
		/// occurrence of that culture's currency symbol becomes a locale-tagged token; with id 1033
		/// the hex part is "409", giving "[$&lt;symbol&gt;-409]".
		/// </summary>
		private static bool ConvertNumberFormatPattern(int currencyCultureId, ref string excelFormat)
		{
			StringBuilder sb = new StringBuilder();
			string chars = excelFormat;

			string currencySymbol = null;
			if (currencyCultureId != 0)
			{
				CultureInfo cultureInfo = GetCultureInfo(currencyCultureId);
				if (cultureInfo != null)
					currencySymbol = cultureInfo.NumberFormat.CurrencySymbol;
			}
			int symbolLen = currencySymbol == null ? 0 : currencySymbol.Length;

			bool appendStarCharNext = false;
			for (int i = 0, len = chars.Length; i < len; i++)
			{
				if (symbolLen > 0 && i + symbolLen - 1 < len && chars.Substring(i, symbolLen) == currencySymbol)
				{
					sb.Append("[$");
					sb.Append(currencySymbol);
					sb.Append("-");
					sb.Append(Convert.ToString(currencyCultureId, 16));
					sb.Append("]");
					i += symbolLen - 1;
					continue;
				}

				var ch = chars[i];
				switch (ch)
				{
					case '#':
					case '.':
					case '0':
						sb.Append(ch);
						// appendStarCharNext marks that a digit placeholder was seen in the
						// current section; only then can a following E or e start an exponent, and
						// ';' resets it for the next section.
						appendStarCharNext = true;
						break;

					case '%':
					case ',':
						sb.Append(ch);
						break;

					case ';':
						sb.Append(ch);
						appendStarCharNext = false;
						break;

					// An exponent needs a digit placeholder before it and digits after an optional
					// sign; otherwise the letter is escaped. For example, "0.00e3" becomes
					// "0.00E-3": the letter is upper-cased and '-' is inserted when no sign is
					// given.
					case 'E':
					case 'e':
						if (!appendStarCharNext)
							sb.Append('\\').Append(ch);
						else
						{
							var sbtemp = new StringBuilder(ch.ToString());
							bool plus_min = false;
							if (i + 1 >= len)
								sb.Append('\\').Append(sbtemp);
							else
							{
								var kc = chars[++i];
								if (kc == ';')
								{
									sb.Append('\\').Append(sbtemp);
									// Steps back so the outer loop's increment lands on the ';'
									// and it is handled as a section separator.
									i--;
								}
								else
								{

									if (kc == '-' || kc == '+')
									{
										plus_min = true;
										sbtemp.Append(kc);
										if (i + 1 >= len)
										{
											sb.Append('\\').Append(sbtemp);
											break;
										}
										else
											kc = chars[++i];
									}

									if (!char.IsNumber(kc))
									{
										sb.Append('\\').Append(sbtemp);
										i--;
									}
									else
									{
										if (!plus_min)
											sbtemp.Append('-');
										sbtemp[0] = 'E';
										while (true)
										{
											sbtemp.Append(kc);
											if (++i >= len)
												break;
											kc = chars[i];
											if (!char.IsNumber(kc))
												break;
										}

										sb.Append(sbtemp);
										// Steps back because the digit loop has already moved past
										// the last digit it consumed.
										i--;
									}
								}
							}
						}

						break;

					default:
						if (!ConvertCommonPattern(ref i, excelFormat, sb))
							return false;
						break;
				}
			}

			excelFormat = sb.ToString();
			return true;
		}

		/// <summary>
		/// Fails on an empty format, an unknown culture or any unsupported specifier. A non-zero
		/// culture, or one of "r", "R", "s" or "u", prefixes "[$-hex]"; those four use the
		/// invariant culture's LCID. For example, CultureId 1041 is not in the calendar table and
		/// gives "[$-411]".
		/// </summary>
		private static bool ConvertDateTimeExcelFormat(FormatDefinition formatDef, out string excelFormat)
		{
			excelFormat = formatDef.OutputFormat;

			if (string.IsNullOrEmpty(excelFormat))
			{
				excelFormat = null;
				return false;
			}

			bool skipCultureEra = false;
			CultureInfo culture = GetCultureInfo(formatDef.CultureId);
			if (culture == null)
				return false;

			// A single character is treated as a .NET standard date/time specifier and expanded to
			// a full custom pattern before translation.
			if (excelFormat.Length == 1)
			{
				if (excelFormat == "r" || excelFormat == "R" || excelFormat == "s" || excelFormat == "u")
					skipCultureEra = true;

				if (!ConvertDateTimeFormatStandard(culture, ref excelFormat))
					return false;
			}

			if (!ConvertDateTimeFormatPattern(culture, ref excelFormat))
				return false;

			if (formatDef.CultureId != 0 || skipCultureEra)
			{
				int eraCultureId = skipCultureEra ? INVARIANT_CULTURE_LCID : formatDef.CultureId;
				excelFormat = string.Format("[$-{0}]", Convert.ToString(ConvertCalendarCultureID(eraCultureId), 16)) + excelFormat;
			}

			return true;
		}

		/// <summary>
		/// "U" is refused outright. For any other letter the first of the culture's patterns is
		/// used, so "d" becomes that culture's first short-date pattern; GetAllDateTimePatterns
		/// throws ArgumentException for unknown letters, which maps to false.
		/// </summary>
		private static bool ConvertDateTimeFormatStandard(CultureInfo culture, ref string excelFormat)
		{
			if (excelFormat == "U")
				return false;
			else
			{
				try
				{
					excelFormat = culture.DateTimeFormat.GetAllDateTimePatterns(excelFormat[0])[0];
				}
				catch (ArgumentException)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// '%' marks the next letter as a single custom specifier. processingPattern records every
		/// pattern letter and inserts an empty quoted literal between adjacent equal letters so
		/// they are not merged. For example, "%d%d" becomes d""d, two single day fields rather than
		/// "dd"; "d%d" gets the same separator through the lastPatternPos check.
		/// </summary>
		private static bool ConvertDateTimeFormatPattern(CultureInfo culture, ref string excelFormat)
		{
			const int undefinedPatternPos = -1;
			bool lastIsSingleCustomFormat = false;

			var sb = new StringBuilder();
			var patterns = new StringBuilder();
			int lastPatternPos = undefinedPatternPos;
			bool inSingleCustomFormat = false;
			bool noAmPmDesignators = string.IsNullOrEmpty(culture.DateTimeFormat.AMDesignator) && string.IsNullOrEmpty(culture.DateTimeFormat.PMDesignator);

			char[] chars = excelFormat.ToCharArray();
			int charIndex = 0;
			int count = chars.Length;

			Action<char> processingPattern = c =>
			{
				if (lastIsSingleCustomFormat)
				{
					if (patterns[patterns.Length - 1] == c)
						sb.Append("\"\"");
				}
				else if (inSingleCustomFormat)
				{
					if (lastPatternPos >= 0 && lastPatternPos == (charIndex - 2) && patterns[patterns.Length - 1] == c)
						sb.Append("\"\"");
				}
				lastIsSingleCustomFormat = inSingleCustomFormat;
				lastPatternPos = charIndex;
				patterns.Append(c);
			};

			while (charIndex < count)
			{
				char ch = chars[charIndex];

				if (ch == '%')
				{
					inSingleCustomFormat = true;
				}
				else
				{
					switch (ch)
					{
						// "g" or "gg" becomes Excel's era token "ggg"; a second 'g' is consumed
						// here.
						case 'g':
							{
								if (charIndex < count - 1 && chars[charIndex + 1] == 'g')
									charIndex++;
								sb.Append("ggg");
								break;
							}

						// Time-zone, offset and fractional-second specifiers have no translation,
						// so the whole conversion fails and the caller writes text.
						case 'z':
						case 'K':
							return false;

						case 't':
							// With no AM/PM designators in the culture, 't' is dropped entirely.
							// Otherwise a single 't' becomes "A/P" and any longer run becomes
							// "AM/PM".
							if (noAmPmDesignators)
								break;

							processingPattern(ch);
							bool boolInfo = true;
							while (charIndex + 1 < count && (chars[charIndex + 1] == 't'))
							{
								boolInfo = false;
								charIndex++;
							}

							if (boolInfo)
								sb.Append("A/P");
							else
								sb.Append("AM/PM");

							break;

						case 'F':
						case 'f':
							return false;

						case 'M':
						case 'd':
						case 'y':
						case 'h':
						case 'H':
						case 'm':
						case 's':
						case 'Y':
							processingPattern(ch);
							sb.Append(ch);
							break;

						case '.':
							sb.Append('\\');
							sb.Append(ch);
							break;

						// Separators are replaced by the culture's own separator strings, each
						// character escaped so Excel prints it literally.
						case '/':
							var dateSeparator = culture.DateTimeFormat.DateSeparator;
							for (int index = 0; index < dateSeparator.Length; index++)
							{
								char sepChar = dateSeparator[index];
								sb.Append('\\');
								sb.Append(sepChar);
							}
							break;

						case ':':
							var timeSeparator = culture.DateTimeFormat.TimeSeparator;
							for (int index = 0; index < timeSeparator.Length; index++)
							{
								char sepChar = timeSeparator[index];
								sb.Append('\\');
								sb.Append(sepChar);
							}
							break;

						default:
							if (!ConvertCommonPattern(ref charIndex, excelFormat, sb))
								return false;
							break;
					}

					inSingleCustomFormat = false;
				}

				charIndex++;
			}

			if (patterns.Length > 0)
			{
				//	if format consists only of 'm':
				//	Month (Excel) or minute (.NET)
				bool onlyMinutes = true;
				string patternChars = patterns.ToString();
				for (int i = 0; i < patternChars.Length; i++)
				{
					if (patternChars[i] != 'm')
					{
						onlyMinutes = false;
						break;
					}
				}

				// So a minutes-only format such as "mm" falls back to text instead of becoming a
				// month.
				if (onlyMinutes)
					return false;
			}

			excelFormat = sb.ToString();
			return true;
		}

		/// <summary>
		/// The table is built lazily under the same lock as the cache. Listed cultures are swapped
		/// for the id stored with them, and all others pass through unchanged.
		/// </summary>
		private static int ConvertCalendarCultureID(int cultureId)
		{
			if (_specialCalendarCultures == null)
				lock (_lockObj)
				{
					if (_specialCalendarCultures == null)
					{
						_specialCalendarCultures = new Dictionary<int, int>();
						_specialCalendarCultures.Add(1025, 0x1060401);
						_specialCalendarCultures.Add(1054, 0x1070000);
						_specialCalendarCultures.Add(1125, 0x1060465);
						_specialCalendarCultures.Add(1164, 0x6048C);
						_specialCalendarCultures.Add(1123, 0x60463);
						_specialCalendarCultures.Add(3076, 0x809);
					}
				}
			int outCultureId;
			if (_specialCalendarCultures.TryGetValue(cultureId, out outCultureId))
				return outCultureId;
			else
				return cultureId;
		}

		/// <summary>
		/// Zero means the invariant culture; any id the CultureInfo constructor rejects yields
		/// null, which callers treat as failure.
		/// </summary>
		private static CultureInfo GetCultureInfo(int cultureId)
		{
			if (cultureId == 0)
				return CultureInfo.InvariantCulture;
			try
			{
				return new CultureInfo(cultureId);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Advances index past everything it consumes; the callers' loops then add one more. A
		/// trailing lone backslash is dropped.
		/// </summary>
		private static bool ConvertCommonPattern(ref int index, string chars, StringBuilder sb)
		{
			char ch = chars[index];

			int count = chars.Length;
			switch (ch)
			{
				case '\\':
					if (++index < count)
					{
						sb.Append(ch);
						sb.Append(chars[index]);
					}
					break;

				// Both quote styles become an Excel double-quoted literal. Inside a single-quoted
				// literal a double quote closes the literal, emits an escaped quote and reopens
				// it, so 'a"b' becomes "a"\""b". An unterminated literal runs to the end and is
				// still closed.
				case '\'':
				case '\"':
					bool isDoubleQuote = ch == '\"';
					sb.Append('\"');
					int indexQuote;
					for (indexQuote = index + 1; indexQuote < count; indexQuote++)
					{
						char chQuote = chars[indexQuote];

						if (isDoubleQuote)
						{
							if (chQuote == '\"')
							{
								indexQuote++;
								break;
							}
						}
						else if (chQuote == '\'')
						{
							indexQuote++;
							break;
						}
						else if (chQuote == '\"')
						{
							sb.Append('\"');
							sb.Append("\\\"");
						}

						sb.Append(chQuote);
					}
					sb.Append('\"');
					index = indexQuote - 1;
					break;

				case ' ':
				case '-':
				case '+':
				case '(':
				case ')':
				case '$':
					sb.Append(ch);
					break;

				// '_' is copied together with the character after it; a trailing '_' is escaped
				// instead.
				case '_':
					if (index + 1 < count)
					{
						sb.Append(ch);
						sb.Append(chars[++index]);
					}
					else
						sb.Append("\\_");
					break;

				case '\0':
					sb.Append("\\0");
					break;

				// Any other character is escaped so Excel shows it literally rather than reading
				// it as a format code.
				default:
					sb.Append('\\');
					sb.Append(ch);
					break;
			}

			return true;
		}
	}
}

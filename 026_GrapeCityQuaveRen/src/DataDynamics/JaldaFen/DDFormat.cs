/*
 * Supplies VB-style formatting, string and conversion helpers for report text, built around
 * Format, which runs a value and a style string through three steps. PreProcessFormatString
 * rewrites each unescaped underscore pair in the style into a marker sequence led by the \x0080
 * character. CoreFormat then produces text through FormatNamed's named styles or .NET format
 * strings. FormatWithSkipCode strips the markers from that text and returns each removed
 * character, keyed by its position, in spaceDic. The currency, number and percent builders derive
 * custom format strings or cloned NumberFormatInfo objects from a culture and TriState options,
 * and the nested DoubleType, BooleanType, DateType and StringType classes do the loose conversions
 * those paths use.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.JpCalendar;

namespace DataDynamics.JaldaFen
{
	internal  class DDFormat
	{
		/// <summary>
		/// Matches an underscore plus the one character after it (any except a newline), but only
		/// when the underscore is not escaped. The lookbehind rejects an underscore that follows an
		/// odd run of backslashes, whether the run starts the string or follows a non-backslash. In
		/// 0_) the pair _) matches; in 0\_) it does not, because the single backslash escapes the
		/// underscore; in 0\\_) it matches again, because the two backslashes escape each other.
		/// </summary>
		private static readonly Regex SKIP_CODE_REG = new Regex(@"(?<!(([^\\](\\\\)*)|(^(\\\\)*))(\\))_.");
		/// <summary>
		/// Marker placed before a skip code in the style so that FormatWithSkipCode can find the
		/// code again in the formatted output.
		/// </summary>
		const char AR_FORMAT_ESCAPE_CHAR = '\x0080';
		const char FORMAT_ESCAPE_CHAR = '\\';
		/// <summary>
		/// The skip code itself: an underscore followed by the character whose width is reserved.
		/// </summary>
		const char SKIP_CODE_CHAR = '_';
		/// <summary>
		/// Separates the positive, negative, zero and null sections of a format string; skip codes
		/// are processed one section at a time.
		/// </summary>
		const char FORMAT_SECTION_SPLIT_CHAR = ';';

		/// <summary>
		/// Replaces a null culture with the current thread's culture through the ref parameter;
		/// many methods below call this before they read culture data.
		/// </summary>
		private static void ValidateCulture(ref CultureInfo culture)
		{
			if (culture == null)
				culture = Thread.CurrentThread.CurrentCulture;
		}

		/// <summary>
		/// Returns the elements of a one-dimensional array that contain Match (Include true) or do
		/// not contain it (Include false), as a new array sized exactly to the hits. Null elements
		/// are skipped in both modes.
		/// </summary>
		public static string[] Filter(string[] Source, string Match, bool Include, CompareMethod Compare, CultureInfo culture)
		{
				string[] Filter;
				CompareInfo ci;
				CompareOptions opt = CompareOptions.None;
				string s;
				int Index;
				int UpperBound;
				int count = 0;

				try
				{
					if (Source.Rank != 1)
					{
                        throw new ArgumentException(GrapeCity.QuaveRen.Resources.DDFormatException1);
					}

					// A null or empty Match gives null rather than an empty array, while no hits
					// gives an empty array.
					if (Match == null || Match.Length == 0)
					{
						return null;
					}

					UpperBound = Source.Length;
					ci = culture.CompareInfo;

					if (Compare == CompareMethod.Text)
						opt = CompareOptions.IgnoreCase;

					// Allocated at the source's size because the hit count is unknown until the
					// loop ends; it is trimmed afterwards.
					string[] lResult = new string[UpperBound - 1 + 1];
					for (Index = 0; Index <= UpperBound - 1; Index++)
					{
						s = Source[Index];
						if (s != null)
						{
							// The substring test is compared with Include, so the same line keeps
							// matches or non-matches. Text comparison ignores case through the
							// culture's CompareInfo; Binary compares with no options.
							if (((ci.IndexOf(s, Match, opt) >= 0) == Include))
							{
								lResult[count] = s;
								count++;
							}
						}
					}

					if (count == 0)
					{
						lResult = new string[0];
						return lResult;
                    }

					//Copy to exact sized array
					if (count == lResult.Length)
						return lResult;
					// CopyArray copies the first count entries, which are the hits in their
					// original order.
					lResult = (string[])(DataDynamics.JaldaFen.DDFormat.Utils.CopyArray(lResult, new string[count - 1 + 1]));
					Filter = lResult;
				}
				catch (Exception exc)
				{
					throw exc;
				}

			return Filter;
		}

		/// <summary>
		/// Formats a numeric value, or a string parsed as a double, as currency using the TriState
		/// options. NumDigitsAfterDecimal above 99 is rejected here; -1 means the culture's
		/// currency digit count.
		/// </summary>
		public static string FormatCurrency(object Expression, int NumDigitsAfterDecimal, TriState IncludeLeadingDigit, TriState UseParensForNegativeNumbers, TriState GroupDigits, CultureInfo culture)
		{
				string FormatCurrency;
				double num;
				IFormatProvider fp = null;
				
				try
				{
					ValidateCulture(ref culture);
					ValidateTriState(IncludeLeadingDigit);
					ValidateTriState(UseParensForNegativeNumbers);
					ValidateTriState(GroupDigits);

					if (NumDigitsAfterDecimal > 99)
					{
                        throw new System.ArgumentException(GrapeCity.QuaveRen.Resources.DDFormatException2, GrapeCity.QuaveRen.Resources.DDFormatException3);
					}

					// A null expression gives an empty string before any type checks.
					if (Expression == null)
						return "";
					
					System.Type typExpr = Expression.GetType();
					// Strings are parsed in the given culture and then formatted as doubles. Any
					// other type must pass Utils.IsNumericType, which also accepts Boolean.
					if (typExpr == typeof(string))
						Expression = DoubleType.FromObject(Expression, culture);
					else if (! DataDynamics.JaldaFen.DDFormat.Utils.IsNumericType(typExpr))
					{
						//Was the string Invalid, or the type itself Invalid?
						throw new InvalidCastException(string.Format(GrapeCity.QuaveRen.Resources.DDFormatException4, typExpr));
					}

					IFormattable fmt = (IFormattable)Expression;

					// Dropping the leading zero only matters for values strictly between -1 and 1.
					// For 12.5 the option is switched to True, and GetCurrencyFormatString then
					// returns the plain C format with its adjusted provider; for 0.5 a custom
					// pattern without a leading zero is built.
					if (IncludeLeadingDigit == TriState.False)
					{							
						num = DoubleType.FromObject (Expression, culture);
						if ((num >= 1d) || (num <= -1d))
							IncludeLeadingDigit = TriState.True;
					}

					// fp is filled by GetCurrencyFormatString with a FormatInfoHolder wrapping the
					// adjusted NumberFormatInfo, so the format string and provider must be used
					// together.
					string f = GetCurrencyFormatString(IncludeLeadingDigit, NumDigitsAfterDecimal, UseParensForNegativeNumbers, GroupDigits, ref fp, culture);
					FormatCurrency = fmt.ToString(f, fp);
				}
				catch (Exception exc)
				{
					throw exc;
				}

			return FormatCurrency;
		}

		/// <summary>
		/// Maps a DateFormat value to a .NET format specifier and formats with the current culture,
		/// because the provider passed is null.
		/// </summary>
		public static string FormatDateTime (DateTime Expression, DateFormat NamedFormat)
		{			
				string FormatDateTime;
				string formatSpecifier;
				try
				{		
					switch (NamedFormat)
					{
						case DateFormat.LongDate:
							formatSpecifier = "D";
							break;
						case DateFormat.ShortDate:
							formatSpecifier = "d";
							break;
						case DateFormat.LongTime:
							formatSpecifier = "T";
							break;
						case DateFormat.ShortTime:
							// ShortTime is a fixed 24-hour hour:minute pattern, not the culture's
							// short-time pattern.
							formatSpecifier = "HH:mm";
							break;
						case DateFormat.GeneralDate:						
							// TimeOfDay equal to the whole tick count means the date part is zero,
							// so only the long time is shown; a value at midnight shows only the
							// short date; anything else uses G.
							if (Expression.TimeOfDay.Ticks == Expression.Ticks)
							{
								formatSpecifier = "T";
							}
							else if (Expression.TimeOfDay.Ticks == 0)
							{
								formatSpecifier = "d";
							}
							else
							{
								formatSpecifier = "G";
							}
							break;
						default:
							throw new System.Exception(GrapeCity.QuaveRen.Resources.DDFormatException5);
					}
					FormatDateTime = Expression.ToString(formatSpecifier, null);
			}
			catch( Exception exc )
			{
				throw exc;
			}

			return FormatDateTime;
		}

		#region Format

		/// <summary>
		/// Indexed by NumberFormatInfo.CurrencyNegativePattern (0 to 15): $ stands for the currency
		/// symbol and n for the number placeholder, which GetCurrencyFormatString replaces.
		/// </summary>
		private static string[] CurrencyNegativeFormatStrings = 
											 new string[] {"($n)", //  0 
																	  "-$n",     //  1
																	  "$-n",   //  2
																	  "$n-",   //  3
																	  "(n$)",    //  4
																	  "-n$",   //  5
																	  "n-$",   //  6
																	  "n$-",   //  7
																	  "-n $", //  8
																	  "-$ n", //  9
																	  "n $-", // 10
																	  "$ n-", // 11
																	  "$- n", // 12
																	  "n- $", // 13
																	  "($ n)", // 14
																	  "(n $)"}; // 15

		/// <summary>
		/// Indexed by NumberFormatInfo.CurrencyPositivePattern (0 to 3), with the same
		/// placeholders.
		/// </summary>
		private static string[] CurrencyPositiveFormatStrings = 
												 new string[] {"$n", // = 0
																		  "n$", // = 1
																		  "$ n", // = 2
																		  "n $"}; // = 3


		/// <summary>
		/// Fixed English texts returned by the yes/no, on/off and true/false named formats; they do
		/// not depend on the culture.
		/// </summary>
		private static string CachedYes = "Yes";
		private static string CachedNo = "No";
		private static string CachedOn = "On";
		private static string CachedOff = "Off";
		private static string CachedTrue = "True";
		private static string CachedFalse = "False";

        /// <summary>
        /// Uses a null culture, which Format replaces with the current thread's culture.
        /// </summary>
        public static string Format(object expression, string style) 
        {
            return Format(expression, style, null);
        }

        /// <summary>
        /// Minimal provider that serves only the wrapped NumberFormatInfo; a request for any other
        /// format service, such as DateTimeFormatInfo, throws ArgumentException.
        /// </summary>
        internal class FormatInfoHolder : IFormatProvider
        {
            private NumberFormatInfo nfi;

            public FormatInfoHolder(NumberFormatInfo nfi)
            {
                this.nfi = nfi;
            }

            object IFormatProvider.GetFormat(Type service)
            {
                if (service == typeof(NumberFormatInfo))
                    return nfi;

                throw new ArgumentException("InternalError");
            }
        }

        public static string Format(object expression, string style, CultureInfo culture) 
        {
            IDictionary<int, string> spaceDic;
            return Format(expression, style, culture, out spaceDic);
        }

        /// <summary>
        /// The order is fixed: the style is marked before formatting, and the markers are stripped
        /// from the result afterwards. spaceDic is null when skip codes were not processed,
        /// otherwise a dictionary (possibly empty) mapping a position in the returned text to the
        /// characters removed there.
        /// </summary>
        public static string Format(object expression, string style, CultureInfo culture, out IDictionary<int, string> spaceDic) 
        {
            ValidateCulture(ref culture);
            style = PreProcessFormatString(expression, style, culture);
            string result = CoreFormat(expression, style, culture);
            return CustomFormat(expression, result, style, culture, out spaceDic);
        }

        #region skipCode
        ///<summary>
        ///Determine whether [skipCode] should be enabled according to the current culture.
        ///</summary>
        ///<param name="culture">the current culture information.</param>
        ///<returns>True if [skipCode] is enabled; otherwise, false.</returns>
        public static bool IsSkipCodeEnabled(CultureInfo culture)
        {

            // Skip codes are disabled for any culture whose number decimal or group separator
            // contains an underscore.
            return !culture.NumberFormat.NumberDecimalSeparator.Contains(SKIP_CODE_CHAR.ToString())
                  && !culture.NumberFormat.NumberGroupSeparator.Contains(SKIP_CODE_CHAR.ToString());
        }

        private static string CustomFormat(object value, string text, string style, CultureInfo culture, out IDictionary<int, string> spaceDic)
        {
            // These are the same conditions PreProcessFormatString tests, so markers are stripped
            // whenever they could have been added.
            if (value == null
                || !(IsSkipCodeEnabled(culture) && !string.IsNullOrEmpty(style)))
            {
                spaceDic = null;
                return text;
            }
            return FormatWithSkipCode(text, out spaceDic);
        }

        /// <summary>
        /// Format the text by removing blanks indicated by skip codes and recording the length of blank.
        /// </summary>
        /// <param name="text">the text, which is formatted.</param>
        /// <param name="spaceDic">the dictionary, recording the length of blank: key is the index of character following blank, and value is the length of blank.</param>
        /// <returns>the string, which is formated with skip code.</returns>
        private static string FormatWithSkipCode(string text, out IDictionary<int, string> spaceDic)
        {
            // Each marker followed by _ and one character is removed, and that character is stored
            // under the marker's index in the shortened text. Example: value 5 with style 0_)
            // becomes 5, marker, _, ) after formatting; index 1 is found, ) is stored under key 1,
            // and 5 is returned.
            spaceDic = new Dictionary<int, string>();

            //The escaped skip code is in fact the combination of shielding character and skip code character.
            String escapedSkipCode = AR_FORMAT_ESCAPE_CHAR.ToString() + SKIP_CODE_CHAR.ToString();
            int len = escapedSkipCode.Length;

            while (true)
            {
                int index = text.IndexOf(escapedSkipCode);
                // A marker at the very end of the text has no following character, so the loop
                // stops and leaves the marker in the result.
                if (index == -1 || index + len == text.Length)
                    break;

                string space = text.Substring(index + len, 1);
                // After each removal the next skip code can land at the same index; for two
                // adjacent codes _a_b the characters are appended, giving ab under one key.
                if (spaceDic.ContainsKey(index))
                    spaceDic[index] += space;
                else
                    spaceDic.Add(index, space);
                //None of AR's escape characters can be left in the pattern string.remove [escapedSkipCode]
                text = text.Remove(index, len + 1);
            }
            return text;

        }

        /// <summary>
        /// Pretreat the pattern string to deal with the format string which contains skip code in order to fit the CLR's norm.
        /// </summary>
        /// <param name="value">value which should be formatted.</param>
        /// <param name="style">the style, containing skip code(s).</param>
        /// <param name="culture">the culture.</param>
        /// <returns>string which is deal with skip code</returns>
        private static string PreProcessFormatString(object value, string style, CultureInfo culture)
        {
            // Leaves the style unchanged under the same conditions CustomFormat checks; otherwise
            // each semicolon section is escaped separately and rejoined with semicolons.
            if (value == null
                || !(IsSkipCodeEnabled(culture)
                    && !string.IsNullOrEmpty(style)))
                return style;

            String[] sections = style.Split(FORMAT_SECTION_SPLIT_CHAR);
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i] = PreProcessFormatSection(sections[i]);
            }
            return String.Join(FORMAT_SECTION_SPLIT_CHAR.ToString(), sections);
        }

        ///<summary>
        ///Format one section string in format string, AR's escaping char is added before [SKIP_CODE_CHAR].
        ///</summary>
        ///<param name="section">the section format string</param>
        ///<returns>the string processing skip code</returns>
        private static String PreProcessFormatSection(String section)
        {
            return EscapeFormatStringWithSkipCode(section);
        }

        ///<summary>
        ///Format [_] with AR's shielding char in format string.
        ///</summary>
        ///<param name="format">the format string</param>
        ///<returns>the string formatted with AR's skip code</returns>
        private static string EscapeFormatStringWithSkipCode(String format)
        {
            // Rebuilds the format by copying text between matches and replacing each match with
            // its escaped form.
            if (string.IsNullOrEmpty(format))
                return format;
            Match m = SKIP_CODE_REG.Match(format);
            const int SKIP_CODE_LENGTH = 2;//'_' and the following character count 2
            int formatIndex = 0;
            String s = String.Empty;
            // Each search runs on the remainder after the last match, so m.Index is relative to
            // formatIndex; formatIndex advances past the text copied plus the two matched
            // characters. Example: 0_)#_x gives matches at remainder offsets 1 and 2, and
            // formatIndex goes to 3, then 6.
            while (m.Success)
            {
                s += format.Substring(formatIndex, m.Index);
                s += EscapeSkipCode(m);
                formatIndex += m.Index + SKIP_CODE_LENGTH;
                m = SKIP_CODE_REG.Match(format.Substring(formatIndex));
            }
            s += format.Substring(formatIndex);
            return s;
        }

        ///<summary>
        ///Escape a skip code, adding AR's shielding char ahead of the skip code.
        ///</summary>
        ///<param name="m">match of a skip code</param>
        ///<returns>the escaped skip code</returns>
        private static string EscapeSkipCode(Match m)
        {
            // Turns _x into marker, _, backslash, x. The backslash makes .NET formatting emit x
            // literally, so the formatted output contains marker, _ and x for FormatWithSkipCode
            // to find.
            if (m == null || m.Length == 0)
                return string.Empty;
            string newStr = m.ToString();
            newStr = AR_FORMAT_ESCAPE_CHAR + newStr;
            newStr = newStr.Insert(2, FORMAT_ESCAPE_CHAR.ToString());
            return newStr;
        }
        #endregion

        /// <summary>
        /// Produces the formatted text for one value and style, ahead of skip-code stripping. Nulls
        /// use the style's fourth section, named formats are tried next, and otherwise the value's
        /// type code picks how the style is applied.
        /// </summary>
        private static string CoreFormat(object expression, string style, CultureInfo culture) 
        {
				string functionReturnValue;
				IFormatProvider provider = null;
				IFormattable objFormat = null;
				
				provider = culture;
				functionReturnValue = null;

				// For a null or DBNull value the text of the fourth semicolon section is returned:
				// the part between its first pair of double quotes, or the whole section when it
				// has no quotes. Example: 0;-0;"zero";"n/a" gives n/a. Fewer than four sections
				// give an empty string.
				if (expression == null || (expression is DBNull))
				{
					if (style == null)
						return "";

					string[] sa = null;
					try
					{
						// The split is limited to four parts, so any further semicolons remain
						// inside the fourth section.
						sa = style.Split(new char[] {';'}, 4);
						if(sa != null && sa.Length>=4)
						{
							if(sa[3]!=null)
							{
								string[] strValue=sa[3].Split(new char[]{'"'});

								if(strValue != null && strValue.Length>1)
									return strValue[1];
								else if (strValue !=null && strValue.Length>0)
									return strValue[0];
								else return "";
							}
							else
								return "";
						}
						else
							return "";
					}
					catch (Exception)
					{
						return "";
					}
				}

				if (expression.GetType() == null)
				{
					return "";
				}
				
				// With no style, the value is converted with StringType.FromObject using the
				// culture's number format.
				if (style == null || style.Length == 0)
				{
					return StringType.FromObject(expression, culture);
				}
		
				var typCode = System.Convert.GetTypeCode(expression);
				if (style.Length > 0)
				{
					try
					{
						// Named styles such as currency or short date are handled first. If their
						// conversion throws, for example a non-date passed to short date, the
						// value's plain string form is returned instead of an error.
						if(DDFormat.FormatNamed(expression, style, ref functionReturnValue, culture))
						{
							return functionReturnValue;
						}
					}
					catch (Exception)
					{
						return StringType.FromObject(expression, culture);
					}
				}

				// A value that is not IFormattable must be a string, DBNull or Boolean; any other
				// type is rejected with ArgumentException.
				if (expression is IFormattable)
				{
					objFormat = (IFormattable)expression;
				}
				else
				{									
					typCode = System.Convert.GetTypeCode(expression);
					if ((typCode != TypeCode.String) && (typCode != TypeCode.DBNull) && (typCode != TypeCode.Boolean))
						throw new System.ArgumentException("Invalid value.", "expression");
				}

				try
				{
					switch (typCode)
					{
						case TypeCode.Boolean:
							// For Boolean the style is used as a composite format string with True
							// or False as argument zero, so a style like Flag: {0} yields Flag:
							// True.
							return string.Format(provider, style, new object[] {StringType.FromBoolean(((IConvertible)expression).ToBoolean(null))});

						case TypeCode.DBNull:
							return "";

						case TypeCode.Double:
							// Float, double and decimal go through ApplyFormat, which retries a
							// rejected style as an integer format.
							double num2 = ((IConvertible)expression).ToDouble(culture);
							if (style == null || style.Length == 0)
							{
								return StringType.FromDouble(num2);
							}
							return ApplyFormat(num2, style, provider);

						case TypeCode.Decimal:
							decimal num4 = ((IConvertible)expression).ToDecimal(culture);
							if (style == null || style.Length == 0)
							{
								return StringType.FromDecimal(num4);
							}
							return ApplyFormat(num4, style, provider);

						case TypeCode.Empty:
							return "";

						case TypeCode.Single:
						{
							float num = ((IConvertible)expression).ToSingle(culture);
							if (style == null || style.Length == 0)
							{
								return StringType.FromSingle(num);
							}
							return ApplyFormat(num, style, provider);
						}

						case TypeCode.String:
							if (expression is IFormattable)
							{
								return ((IFormattable)expression).ToString(style, provider);
							}
							return string.Format(provider, style, new object[] { expression });

						case TypeCode.DateTime:
							if (expression is IConvertible)
							{
								// With a CultureInfo provider the date goes to the FormatJpDate
								// extension from the JpCalendar namespace; only a provider of
								// another type uses DateTime.ToString.
								var cultureInfo = provider as CultureInfo;
								if (cultureInfo != null)
								{
									return cultureInfo.FormatJpDate(((IConvertible)expression).ToDateTime(cultureInfo), style);
								}
								else
								{
									return ((IConvertible)expression).ToDateTime(provider).ToString(style, provider);
								}
							}
							else
							{
								return ((DateTime)objFormat).ToString(style, provider);
							}
					}
					// Types without their own case, such as the integer types, use their
					// IFormattable.ToString with the style and culture.
					return objFormat.ToString(style, provider);
				}
				catch (Exception e)
				{
					// Exceptions of a type named EraConfigurationException are matched by name and
					// rethrown as ReportException with the same message; all others propagate
					// unchanged.
					if (e.GetType().Name.Equals("EraConfigurationException"))
					{
						throw new GrapeCity.QuaveRen.ReportException(e.Message);
					}
					throw;
				}
		}

		
		/// <summary>
		/// Formats a floating-point or decimal value with the style. If .NET rejects the style with
		/// FormatException, the value is converted to Int64 and the style is applied through a
		/// composite format; when that conversion fails with InvalidCastException, the style text
		/// itself is returned.
		/// </summary>
		private static string ApplyFormat(object value, string format, IFormatProvider provider)
		{
			object convertedValue = value;

			try
			{
				return ((IFormattable)value).ToString(format, provider);
			}
			catch(FormatException)
			{
				convertedValue = null;
				//Fallthrough..
			}
			// Reached only after a FormatException; convertedValue is null here, so the integer
			// conversion always runs at this point.
			try
			{
				//Convert to integer, since the information is not to be treated as floating point.
				if (convertedValue == null)
					convertedValue = Convert.ToInt64(value);
			}
			catch (InvalidCastException)
			{
				//Return original string
				return format;
			}
			// Example: format X rejects a double, so 255.0 is converted to 255 and formatted
			// through {0:X} as FF.
			return string.Format(provider, "{0:" + format + "}", convertedValue);
		}

		/// <summary>
		/// Convenience overload that discards the converted value and .NET style that the full
		/// overload reports.
		/// </summary>
		internal static bool FormatNamed(object Expression, string Style, ref string ReturnValue, CultureInfo culture)
		{
			object convertedExpression = null;
			string convertedStyle=null;
			return FormatNamed(Expression, Style, culture, ref ReturnValue, ref convertedExpression, ref convertedStyle);

		}

		/// <summary>
		/// Recognises the VB named formats case-insensitively. On a match it converts the value,
		/// reports the converted value and the equivalent .NET specifier, stores the text in
		/// ReturnValue and returns true; otherwise it returns false with all outputs null.
		/// </summary>
		internal static bool FormatNamed(object Expression, string Style, CultureInfo culture, ref string ReturnValue, ref object convertedExpression, ref string convertedStyle)
		{
			ValidateCulture(ref culture);
			
			int sl = Style.Length;
			DateTime dt;
			double num;
			char b;
			bool cond;

			ReturnValue = null;
			// This function is called for Named Formats only
			convertedExpression = null;
			convertedStyle = null;

			// Dispatch on length and one distinguishing character avoids comparing against every
			// name. Lengths 5 to 14 map to fixed, yes/no or on/off, percent, standard or currency,
			// long time or date, the four ten-letter names, medium time or date, general date and
			// general number.
			switch (sl)
			{
				case 5:
					b = Style[0];
					if (b == 'f' || b == 'F')
					{
						if (string.Equals(Style, "fixed", StringComparison.InvariantCultureIgnoreCase))
						{
							num = DoubleType.FromObject(Expression, culture);
							convertedExpression = num;
							convertedStyle = "0.00";
							// A null provider means the current thread's culture is used here, not
							// the culture argument, which only drives parsing.
							ReturnValue = num.ToString(convertedStyle, null);
							return true;
						}
					}
					break;
				case 6:
					b = Style[0];
					if (b == 'y' || b == 'Y')
					{
						if (string.Equals(Style, "yes/no", StringComparison.InvariantCultureIgnoreCase))
						{
							// yes/no, on/off and true/false all go through BooleanType.FromObject,
							// so a positive integer, a nonzero float or the text True all count as
							// true.
							cond = BooleanType.FromObject(Expression);
							convertedExpression = cond;
							ReturnValue = cond ? CachedYes : CachedNo;
							return true;
						}
					}
					else if (b == 'o' || b == 'O')
					{
						if (string.Equals(Style, "on/off", StringComparison.InvariantCultureIgnoreCase))
						{
							cond = BooleanType.FromObject(Expression);
							convertedExpression = cond;
							ReturnValue = cond ? CachedOn : CachedOff;
							return true;
						}
					}
					break;
				case 7:
					b = Style[0];
					if (b == 'p' || b == 'P')
					{
						if (string.Equals(Style, "percent", StringComparison.InvariantCultureIgnoreCase))
						{
							num = DoubleType.FromObject(Expression, culture);
							convertedExpression = num;
							convertedStyle = "0.00%";
							ReturnValue = num.ToString(convertedStyle, null);
							return true;
						}
					}
					break;
				case 8:
					b = Style[0];
					if (b == 's' || b == 'S')
					{
						if (string.Equals(Style, "standard", StringComparison.InvariantCultureIgnoreCase))
						{
							num = DoubleType.FromObject(Expression, culture);
							convertedExpression = num;
							convertedStyle = "N2";
							ReturnValue = num.ToString(convertedStyle, null);
							return true;
						}
					}
					else if (b == 'c'|| b == 'C')
					{
						if (string.Equals(Style, "currency",  StringComparison.InvariantCultureIgnoreCase))
						{
							num = DoubleType.FromObject(Expression, culture);
							convertedExpression = num;
							convertedStyle = "C";
							// Currency is the only named numeric format that renders with the
							// culture argument rather than the current thread's culture.
							ReturnValue = num.ToString(convertedStyle, culture);
							return true;
						}
					}
					break;
				case 9:
					// Index 5 is the first letter after the space in long time or long date.
					b = Style[5];
					if (b == 't' || b == 'T')
					{
						if (string.Equals(Style, "long time", StringComparison.InvariantCultureIgnoreCase))
						{
							dt = DateType.FromObject(Expression, culture);
							convertedExpression = dt;
							convertedStyle = "T";
							ReturnValue = dt.ToString(convertedStyle, null);
							return true;
						}
					}
					else if (b == 'd' || b == 'D')
					{
						if (string.Equals(Style, "long date", StringComparison.InvariantCultureIgnoreCase))
						{
							dt = DateType.FromObject(Expression, culture);
							convertedExpression = dt;
							convertedStyle = "D";
							ReturnValue = dt.ToString(convertedStyle, null);
							return true;
						}
					}
					break;
				case 10:
					// Index 6 separates the ten-letter names: a in true/false, t in short time, d
					// in short date, i in scientific.
					switch (Style[6])
					{
						case 'A':
						case 'a':
							if (string.Equals(Style, "true/false", StringComparison.InvariantCultureIgnoreCase))
							{
								cond = BooleanType.FromObject(Expression);
								convertedExpression = cond;
								ReturnValue = cond ? CachedTrue : CachedFalse;
								return true;
							}
							break;
						case 'T':
						case 't':
							if (string.Equals(Style, "short time", StringComparison.InvariantCultureIgnoreCase))
							{
								dt = DateType.FromObject(Expression, culture);
								convertedExpression = dt;
								convertedStyle = "t";
								ReturnValue = dt.ToString(convertedStyle, null);
								return true;
							}
							break;
						case 'D':
						case 'd':
							if (string.Equals(Style, "short date", StringComparison.InvariantCultureIgnoreCase))
							{
								dt = DateType.FromObject(Expression, culture);
								convertedExpression = dt;
								convertedStyle = "d";
								ReturnValue = dt.ToString(convertedStyle, null);
								return true;
							}
							break;
						case 'I':
						case 'i':
							if (string.Equals(Style, "scientific", StringComparison.InvariantCultureIgnoreCase))
							{
								num = DoubleType.FromObject(Expression, culture);
								convertedExpression = num;
								// NaN and infinity use G so they print as the culture's NaN or
								// infinity symbol; finite values use two-decimal scientific
								// notation, such as 1234 giving 1.23E+03.
								if (double.IsNaN(num) || double.IsInfinity(num))
									convertedStyle = "G";
								else
									convertedStyle = "0.00E+00";
								ReturnValue = num.ToString(convertedStyle, null);
								return true;
							}
							break;
					}
					break;
				case 11:
					// Index 7 is the first letter after the space in medium time or medium date.
					b = Style[7];
					if (b == 't' || b == 'T')
					{
						if (string.Equals(Style, "medium time", StringComparison.InvariantCultureIgnoreCase))
						{
							dt = DateType.FromObject(Expression, culture);
							convertedExpression = dt;
							// Medium time and medium date use the same long patterns as long time
							// and long date.
							convertedStyle = "T";
							ReturnValue = dt.ToString(convertedStyle, null);
							return true;
						}
					}
					else if (b == 'd' || b == 'D')
					{
						if (string.Equals(Style, "medium date", StringComparison.InvariantCultureIgnoreCase))
						{
							dt = DateType.FromObject(Expression, culture);
							convertedExpression = dt;
							convertedStyle = "D";
							ReturnValue = dt.ToString(convertedStyle, null);
							return true;
						}
					}
					break;
				case 12:
					b = Style[0];
					if (b == 'g' || b == 'G')
					{
						if (string.Equals(Style, "general date", StringComparison.InvariantCultureIgnoreCase))
						{
							dt = DateType.FromObject(Expression, culture);
							convertedExpression = dt;
							convertedStyle = "G";
							ReturnValue = dt.ToString(convertedStyle, null);
							return true;
						}
					}
					break;
				case 14:
					b = Style[0];
					if (b == 'g' || b == 'G')
					{
						if (string.Equals(Style, "general number", StringComparison.InvariantCultureIgnoreCase))
						{
							num = DoubleType.FromObject(Expression, culture);
							convertedExpression = num;
							convertedStyle = "G";
							ReturnValue = num.ToString(convertedStyle, null);
							return true;
						}
					}
					break;
			}
			return false;
		}
		#endregion

		#region FormatNumber

		/// <summary>
		/// Option values as VB encodes them: True is -1 and UseDefault is -2; ValidateTriState
		/// rejects any other number cast to this enum.
		/// </summary>
		public enum TriState
		{
			False = 0,
			True = -1,
			UseDefault = -2
		}
		
		/// <summary>
		/// Formats a number or numeric string with a pattern from GetNumberFormatString. A Boolean
		/// becomes -1 for true and 0 for false before formatting, and the pattern is rendered with
		/// the current thread's culture through the null provider.
		/// </summary>
		private static string FormatNumber(object Expression, int NumDigitsAfterDecimal, TriState IncludeLeadingDigit, TriState UseParensForNegativeNumbers, TriState GroupDigits, CultureInfo culture)
		{
				string FormatNumberRet;

				try
				{	
					ValidateCulture(ref culture);
					ValidateTriState(IncludeLeadingDigit);
					ValidateTriState(UseParensForNegativeNumbers);
					ValidateTriState(GroupDigits);

					if (Expression == null)
						return "";
					
					System.Type typExpr = Expression.GetType();
					if (typExpr == typeof(string))
						Expression = DoubleType.FromObject(Expression, culture);
					else if (typExpr == typeof(bool))
					{
						if (BooleanType.FromObject(Expression))
							Expression = -1;
						else
							Expression = 0;
					}
					else if (! Utils.IsNumericType(typExpr))
					{
						throw new System.InvalidCastException("InvalidCast_FromTo" + typExpr.ToString() + "Currency");
					}

					// The pattern is a custom .NET format such as #,##0.00;-#,##0.00, so the
					// culture only supplies the separators and symbols.
					FormatNumberRet = ((IFormattable)Expression).ToString(GetNumberFormatString(NumDigitsAfterDecimal, IncludeLeadingDigit, UseParensForNegativeNumbers, GroupDigits, culture), null);
				}
				catch (Exception exc)
				{
					throw exc;
				}

			return FormatNumberRet;
		}

		#endregion

		#region FormatPercent
		/// <summary>
		/// Formats a number or numeric string as a percentage with a pattern from GetFormatString,
		/// rendered with the current thread's culture through the null provider.
		/// </summary>
		private static string FormatPercent(object Expression, int NumDigitsAfterDecimal, TriState IncludeLeadingDigit, TriState UseParensForNegativeNumbers, TriState GroupDigits, CultureInfo culture)
		{
			ValidateCulture(ref culture);
			ValidateTriState(IncludeLeadingDigit);
			ValidateTriState(UseParensForNegativeNumbers);
			ValidateTriState(GroupDigits);

			if (Expression == null)
				return "";

			string f;
				
			System.Type typExpr = Expression.GetType();
			if (typExpr == typeof(string))
				Expression = DoubleType.FromObject(Expression, culture);
			else if (! Utils.IsNumericType(typExpr))
			{
				//Was it a string, or was it a totally Invalid type?
				throw new InvalidCastException("InvalidCast_FromTo" + typExpr.ToString() + "numeric");
			}

			IFormattable impFormat = (IFormattable)Expression;

			// A percent-symbol suffix in the pattern makes .NET multiply the value by 100, so 0.25
			// with two digits gives 25.00%.
			f = GetFormatString(NumDigitsAfterDecimal, IncludeLeadingDigit, UseParensForNegativeNumbers, GroupDigits, FormatType.Percent, culture);

			return impFormat.ToString(f, null);
		}
		#endregion

		#region GetCurrencyFormatString(
		/// <summary>
		/// Returns either C or a custom currency pattern, and always sets formatProvider to a
		/// FormatInfoHolder over a modified clone of the culture's NumberFormatInfo. The custom
		/// pattern is built only when IncludeLeadingDigit is False.
		/// </summary>
		static string GetCurrencyFormatString(TriState IncludeLeadingDigit, int NumDigitsAfterDecimal, TriState UseParensForNegativeNumbers, TriState GroupDigits, ref IFormatProvider formatProvider, CultureInfo culture)
		{
			string returnValue = default(string);
			int NegIndex;
			int PosIndex;

			string GeneralFormat = "C";

			ValidateCulture(ref culture);
			 NumberFormatInfo NumberProps = (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
			// The culture's NumberFormatInfo is cloned, so the changes below do not touch the
			// shared culture object.
			NumberProps = (NumberFormatInfo)(NumberProps.Clone());

			// A single group size of zero turns off digit grouping for currency.
			if (GroupDigits == TriState.False)
				NumberProps.CurrencyGroupSizes = new int[1];

			PosIndex = NumberProps.CurrencyPositivePattern;
			NegIndex = NumberProps.CurrencyNegativePattern;

			// With UseDefault the culture's negative pattern is kept unchanged, and the flag
			// becomes True only when that pattern already uses parentheses (0, 4, 14, 15).
			if (UseParensForNegativeNumbers == TriState.UseDefault)
			{
				//We cannot trust that the Default is actually used to display negative numbers.
				//in otherwords UseParensForNegativeNumbers is derived based on currency configuration settings.
				switch (NegIndex)
				{
					case 0:
					case 4:
					case 14:
					case 15:
						UseParensForNegativeNumbers = TriState.True;
						break;
				}
			}
			else if (UseParensForNegativeNumbers == TriState.False)
			{
				// False swaps each parenthesised pattern for its minus-sign counterpart: ($n)
				// becomes -$n, (n$) becomes -n$, ($ n) becomes -$ n, and (n $) becomes n $-.
				switch (NegIndex)
				{
					case 0:
						NegIndex = 1; 
						break;
					case 4:
						NegIndex = 5; 
						break;
					case 14:
						NegIndex = 9; 
						break;
					case 15:
						NegIndex = 10; 
					break;
				}
			}
			else
			{
				//Force a change, so that we can ensure our own setting is being used
				UseParensForNegativeNumbers = TriState.True;

				// Determine the best suitable NegativeFormat to use to indicate negative number
				switch (NegIndex)
				{
					// True maps each minus-sign pattern to the parenthesised one with the same
					// symbol placement and spacing, for example -$n, $-n and $n- become ($n), and
					// -n $ becomes (n $).
					case 1:
					case 2:
					case 3:
						NegIndex = 0; 
						break;
					case 5:
					case 6:
					case 7:
						NegIndex = 4; 
						break;
					case 8:
					case 10:
					case 13:
						NegIndex = 15; 
						break;
					case 9:
					case 12:
					case 11:
						NegIndex = 14; 
					break;
				}
			}

			// The chosen negative pattern is stored in the clone, so the C specifier and the
			// custom pattern agree on it.
			NumberProps.CurrencyNegativePattern = NegIndex;

			// -1 means the culture's own currency decimal digits.
			if (NumDigitsAfterDecimal == -1)
				NumDigitsAfterDecimal = NumberProps.CurrencyDecimalDigits;

			NumberProps.CurrencyDecimalDigits = NumDigitsAfterDecimal;
			// The provider wraps NumberProps itself, so the assignments below still reach it.
			formatProvider = new FormatInfoHolder(NumberProps);
			
			if (IncludeLeadingDigit == TriState.False)
			{
				// To avoid confusion with Negative format always uses Numeric Properties
				NumberProps.NumberGroupSizes = NumberProps.CurrencyGroupSizes;
				NumberProps.NumberNegativePattern = NumberProps.CurrencyNegativePattern;
				NumberProps.NumberDecimalDigits = NumberProps.CurrencyDecimalDigits;
				
				returnValue = CurrencyPositiveFormatStrings[PosIndex] + ";" + CurrencyNegativeFormatStrings[NegIndex];

				// returnValue was assigned just above, and this branch only runs when
				// IncludeLeadingDigit is False, so sub is #,### before decimals are added.
				string sub = returnValue == null ? (IncludeLeadingDigit == TriState.False) ? "#" : "0" : (IncludeLeadingDigit == TriState.False) ? "#,###" : "#,##0"; 

				if(NumDigitsAfterDecimal > 0)
					sub = sub + "." + new string('0', NumDigitsAfterDecimal);

				// Replaces the $ placeholder with the culture's currency symbol. Example: a
				// culture with positive pattern 0, negative pattern 1 and two digits gives
				// $#,###.00;-$#,###.00 with $ replaced by its symbol, so 0.5 prints as .50 after
				// the symbol.
				if(string.CompareOrdinal("$", NumberProps.CurrencySymbol) != 0)
					returnValue = returnValue.Replace("$",NumberProps.CurrencySymbol);

				returnValue = returnValue.Replace("n", sub);
			}
			else
			{
				// Leading digit shown: the standard C specifier is used and the provider carries
				// the digit, grouping and negative-pattern changes.
				return GeneralFormat;
			}

			return returnValue;
		}
		#endregion

		#region GetNumberFormatString

		/// <summary>
		/// Indexed by NumberFormatInfo.NumberNegativePattern (0 to 4); n is replaced with the digit
		/// pattern.
		/// </summary>
		private static string[] NumberNegativeFormatStrings = new string[] { 
												 "(n)", // = 0
												 "-n",  // = 1
												 "- n", // = 2
												 "n-",  // = 3
												 "n -"}; // = 4

		/// <summary>
		/// Builds a custom number pattern of the form positive;negative from the culture's number
		/// settings and the TriState options, replacing n in a template such as n;-n.
		/// </summary>
		static string GetNumberFormatString(int NumDigitsAfterDecimal, TriState IncludeLeadingDigit, TriState UseParensForNegativeNumbers, TriState GroupDigits, CultureInfo culture)
		 {
			string functionReturnValue = default(string);
			int i;
			
			ValidateCulture(ref culture);
			
			functionReturnValue = "";
			NumberFormatInfo NumberProps = (NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
			// -1 takes the culture's default digit count; any other value must be between 0 and
			// 99.
			if (NumDigitsAfterDecimal == -1)
			{
				NumDigitsAfterDecimal = NumberProps.NumberDecimalDigits;
			}
			else if (NumDigitsAfterDecimal > 99 || NumDigitsAfterDecimal < -1)
			{
                throw new ArgumentException("Argument_Range0to99_1", "NumDigitsAfterDecimal");
			}
			// UseDefault groups digits only when the culture defines group sizes.
			if (GroupDigits == TriState.UseDefault)
			{
				if (NumberProps.NumberGroupSizes == null || (NumberProps.NumberGroupSizes).Length == 0)
				{
					GroupDigits = TriState.False;
				}
				else
				{
					GroupDigits = TriState.True;
				}
			}

			string numexp;
			int NegIndex = NumberProps.NumberNegativePattern;
			if (UseParensForNegativeNumbers == TriState.UseDefault)
			{
				if (NegIndex == 0)
				{
					UseParensForNegativeNumbers = TriState.True;
				}
				else
				{
					UseParensForNegativeNumbers = TriState.False;
				}
			}
			else if (UseParensForNegativeNumbers == TriState.False)
			{
				// False only has to remove the parenthesised pattern 0, and falls back to a
				// leading minus.
				if (NegIndex == 0)
				{
					NegIndex = 1;
				}
			}
			else
			{
				UseParensForNegativeNumbers = TriState.True;
				// The unsigned cast folds two range checks into one: NegIndex - 1 at most 3 means
				// NegIndex is 1 to 4, and a negative difference wraps to a large value and fails.
				int tmpselect = NegIndex - 1;
				if ((uint) tmpselect <= 3u)
				{
					NegIndex = 0;
				}
			}
			if (UseParensForNegativeNumbers == TriState.UseDefault)
			{
				UseParensForNegativeNumbers = TriState.True;
			}
			// The positive half is the bare placeholder, so both halves receive the same digit
			// pattern.
			functionReturnValue = "n;" + NumberNegativeFormatStrings[NegIndex];

			if (IncludeLeadingDigit == TriState.False)
			{
				numexp = "#";
			}
			else
			{
				numexp = "0";
			}
			// With one group size of 3 this builds #,###0; with sizes 3 and 2 it builds ##0 first
			// and then ,##,##0. Two decimals then give #,###0.00 in the single-size case.
			if (GroupDigits != TriState.False && (NumberProps.NumberGroupSizes).Length != 0)
			{
				if ((NumberProps.NumberGroupSizes).Length == 1)
				{
					numexp = "#," + new string('#', NumberProps.NumberGroupSizes[0]) + numexp;
				}
				else
				{
					numexp = new string('#', NumberProps.NumberGroupSizes[0] - 1) + numexp;

					int UB = NumberProps.NumberGroupSizes.GetUpperBound(0);
					for (i = 1; i <= UB; i++)
					{
						numexp = "," + new string('#', NumberProps.NumberGroupSizes[i]) + "," + numexp;
					}
				}
			}
			if (NumDigitsAfterDecimal > 0)
			{
				numexp = numexp + "." + new string('0', NumDigitsAfterDecimal);
			}
			// Every n in the template is replaced, starting at position 1 with no count limit; for
			// n;-n with #,##0.00 the result is #,##0.00;-#,##0.00.
			return Replace(functionReturnValue, "n", numexp, 1, -1, CompareMethod.Binary, culture);
		}
		#endregion

		#region GetFormatString(

		/// <summary>
		/// Selects which of the culture's number, percent or currency settings GetFormatString
		/// reads.
		/// </summary>
		public enum FormatType
		{
			Number = 0,
			Percent = 1,
			Currency = 2
		}

		/// <summary>
		/// Builds a simpler custom pattern for number, percent or currency: optional currency
		/// symbol, a digit part, optional decimals and percent symbol, and a parenthesised negative
		/// section when requested.
		/// </summary>
		private static string GetFormatString(int NumDigitsAfterDecimal, TriState IncludeLeadingDigit, TriState UseParensForNegativeNumbers, TriState GroupDigits, FormatType FormatTypeValue, CultureInfo culture)
		{
			StringBuilder retval = new StringBuilder(30);
			ValidateCulture(ref culture);

			NumberFormatInfo num =(NumberFormatInfo)culture.GetFormat(typeof(NumberFormatInfo));
			
			// Digit counts below -1 are rejected; -1 takes the matching default from the culture.
			if (NumDigitsAfterDecimal < -1)
			{
				throw new System.Exception("VbMakeException(5)");
			}
			else if (NumDigitsAfterDecimal == -1)
			{
				if (FormatTypeValue == FormatType.Percent)
				{
					NumDigitsAfterDecimal = num.NumberDecimalDigits;
				}
				else if (FormatTypeValue == FormatType.Number)
				{
					NumDigitsAfterDecimal = num.NumberDecimalDigits;
				}
				else if (FormatTypeValue == FormatType.Currency)
				{
					NumDigitsAfterDecimal = num.CurrencyDecimalDigits;
				}
			}
			
			// UseDefault groups unless the culture's group sizes for the chosen type are null or
			// empty.
			if (GroupDigits == TriState.UseDefault)
			{
				GroupDigits = TriState.True;
				if (FormatTypeValue == FormatType.Percent)
				{
					if (IsArrayEmpty(num.PercentGroupSizes))
					{
						GroupDigits = TriState.False;
					}
				}
				else if (FormatTypeValue == FormatType.Number)
				{
					if (IsArrayEmpty(num.NumberGroupSizes))
					{
						GroupDigits = TriState.False;
					}
				}
				else if (FormatTypeValue == FormatType.Currency)
				{
					if (IsArrayEmpty(num.CurrencyGroupSizes))
					{
						GroupDigits = TriState.False;
					}
				}
			}
			
			// Percent has no negative-pattern check here, so UseDefault leaves parentheses off for
			// percent.
			if (UseParensForNegativeNumbers == TriState.UseDefault)
			{
				UseParensForNegativeNumbers = TriState.False;
				if (FormatTypeValue == FormatType.Number)
				{
					if (num.NumberNegativePattern == 0)
					{
						UseParensForNegativeNumbers = TriState.True;
					}
				}
				else if (FormatTypeValue == FormatType.Currency)
				{
					if (num.CurrencyNegativePattern == 0)
					{
						UseParensForNegativeNumbers = TriState.True;
					}
				}
			}

			string numexps;
			string leadingexp;
			// Grouping is written as #,## in front of the leading digit, giving #,##0 or #,###
			// regardless of the culture's group sizes.
			if (GroupDigits == TriState.True)
			{
				leadingexp = "#,##";
			}
			else
			{
				leadingexp = "";
			}
			if (IncludeLeadingDigit == TriState.False)
			{
				leadingexp = leadingexp + "#";
			}
			else
			{
				leadingexp = leadingexp + "0";
			}
			if (NumDigitsAfterDecimal > 0)
			{
				numexps = "." + new string('0', NumDigitsAfterDecimal);
			}
			else
			{
				numexps = "";
			}
			// Example: Currency with grouping, leading digit, two decimals and parentheses gives
			// symbol#,##0.00;(symbol#,##0.00).
			if (FormatTypeValue == FormatType.Currency)
			{
				retval.Append(num.CurrencySymbol);
			}
			retval.Append(leadingexp);
			retval.Append(numexps);
			if (FormatTypeValue == FormatType.Percent)
			{
				retval.Append(num.PercentSymbol);
			}
			// The negative section copies the whole positive pattern inside parentheses, so
			// negative values show no minus sign.
			if (UseParensForNegativeNumbers == TriState.True)
			{
				string _retval = retval.ToString();
				retval.Append(";(");
				retval.Append(_retval);
				retval.Append(")");
			}

			return retval.ToString();
		}
		#endregion

		#region GetNumberFormatInfo(
		/// <summary>
		/// Returns a provider over a cloned NumberFormatInfo adjusted for digits, grouping and
		/// negative style, for use with the standard numeric specifiers.
		/// </summary>
		internal static IFormatProvider GetNumberFormatInfo(int NumDigitsAfterDecimal, TriState UseParensForNegativeNumbers, TriState GroupDigits, FormatType FormatTypeValue, CultureInfo culture)
		{
			System.Globalization.NumberFormatInfo Props;
			// One zero-length-group array is shared by the currency, percent and number group
			// sizes when grouping is off.
			int[] Syze = new int[1];
			NumberFormatInfo NumberProps;

			ValidateCulture(ref culture);

			NumberProps = (NumberFormatInfo) culture.GetFormat (typeof(NumberFormatInfo));
			NumberProps = (NumberFormatInfo) NumberProps.Clone();

			if (NumDigitsAfterDecimal != -1)
				NumberProps.NumberDecimalDigits = NumDigitsAfterDecimal;
			
			if (GroupDigits == TriState.False)
			{
				Syze[0] = 0;
				NumberProps.CurrencyGroupSizes = Syze;
				NumberProps.PercentGroupSizes = Syze;
				NumberProps.NumberGroupSizes = Syze;
			}
			// Only the number negative pattern is set: 1 for a leading minus and 0 for
			// parentheses.
			if (UseParensForNegativeNumbers != TriState.UseDefault)
			{
				if (UseParensForNegativeNumbers == TriState.False)
					NumberProps.NumberNegativePattern = 1;
				else
					NumberProps.NumberNegativePattern = 0;
			}
			// Also copies the digit count to the percent setting; -1 and 0 leave percent digits at
			// the culture default.
			if (NumDigitsAfterDecimal > 0)
			{
				NumberProps.NumberDecimalDigits = NumDigitsAfterDecimal;
				NumberProps.NumberDecimalDigits = NumDigitsAfterDecimal;
				NumberProps.PercentDecimalDigits = NumDigitsAfterDecimal;
			}

			Props = NumberProps;
			
			return new FormatInfoHolder(Props);
		}
		#endregion

		#region InStr
		/// <summary>
		/// Returns the 1-based position of String2 in String1, or 0 when it is absent or String1 is
		/// null or empty. An empty String2 gives 1, and Text comparison ignores case, kana type and
		/// width.
		/// </summary>
		public static int InStr(string String1, string String2, CompareMethod Compare, CultureInfo culture)
		{
			ValidateCulture(ref culture);

			if (Compare == CompareMethod.Binary)
			{
				return InternalInStrBinary(0, String1, String2) + 1;
			}
			
			return InternalInStrText(0, String1, String2, culture) + 1;
		}
		
		/// <summary>
		/// Same as InStr with a 1-based Start; an empty String2 returns Start when String1 is
		/// non-empty and Start does not exceed its length plus one.
		/// </summary>
		public static int InStr(int Start, string String1, string String2, CompareMethod Compare, CultureInfo culture)
		{
			ValidateCulture(ref culture);

			if (Start < 1)
			{
                throw new System.ArgumentException("Argument_GEZero1", "Start");
			}

			if (Compare == CompareMethod.Binary)
			{
				return InternalInStrBinary(Start - 1, String1, String2) + 1;
			}

			return InternalInStrText(Start - 1, String1, String2, culture) + 1;
		}

		/// <summary>
		/// Searches backward from the 1-based Start, or from the end when Start is -1, and returns
		/// the 1-based position or 0. Example: abcabc, bc, -1 searches all six characters from
		/// index 5, finds index 4 and returns 5.
		/// </summary>
		public static int InStrRev(string StringCheck, string StringMatch, int Start, CompareMethod Compare, CultureInfo culture)
		{
				int result = 0;
				
				if (culture == null)
					culture = System.Threading.Thread.CurrentThread.CurrentCulture;

				try
				{
					// Start must be -1 or positive; 0 and values below -1 are rejected.
					if (Start == 0 || Start < -1)
					{
                        throw new System.ArgumentException("Argument_MinusOneOrGTZero1", "Start");
					}

					int inplen;
					if (StringCheck == null)
						inplen = 0;
					else
						inplen = StringCheck.Length;

					if (Start == -1)
					{
						Start = inplen;
					}
					
					if (Start > inplen || inplen == 0)
					{
						return 0;
					}
					
					// An empty match is found at Start itself.
					if (StringMatch == null || StringMatch.Length == 0)
					{
						return(Start);
					}

					if (Compare == CompareMethod.Binary)
					{
						// The count equals Start, so the backward search covers every character
						// from index Start-1 down to the beginning.
						return CultureInfo.InvariantCulture.CompareInfo.LastIndexOf(StringCheck, StringMatch, Start - 1, Start, CompareOptions.Ordinal) + 1;
					}
					else
					{
						const CompareOptions CompareFlags = 
							CompareOptions.IgnoreCase |
							CompareOptions.IgnoreNonSpace |
							CompareOptions.IgnoreKanaType |
							CompareOptions.IgnoreWidth;

						result = culture.CompareInfo.LastIndexOf(StringCheck, StringMatch, Start - 1, Start, CompareFlags) + 1;
					}
				}
				catch (Exception exc)
				{
					throw exc;
				}

			return result;
		}
		
		/// <summary>
		/// Returns a 0-based ordinal index or -1; callers add 1, turning -1 into the VB not-found
		/// value 0.
		/// </summary>
		private static int InternalInStrBinary(int StartPos, string sSrc, string sFind)
		{
			int lLen = (sSrc != null) ? sSrc.Length: 0;
			
			if (StartPos > lLen || lLen == 0)
			{
				return -1;
			}
			else if (sFind == null || sFind.Length == 0)
			{
				return StartPos;
			}
			else
			{
				return CultureInfo.InvariantCulture.CompareInfo.IndexOf(sSrc, sFind, StartPos, CompareOptions.Ordinal);
			}		
		}

		/// <summary>
		/// Culture-aware version of InternalInStrBinary that ignores case, kana type and width, but
		/// not diacritics.
		/// </summary>
		private static int InternalInStrText(int lStartPos, string sSrc, string sFind, CultureInfo culture)
		{
            ValidateCulture(ref culture);
            int lLen = (sSrc != null) ? sSrc.Length: 0;
			
			if ((lStartPos > lLen) || (lLen == 0))
			{
				return -1;
			}
			else if (sFind == null || sFind.Length == 0)
			{
				return lStartPos;
			}
			else
			{
				return culture.CompareInfo.IndexOf(sSrc, sFind, lStartPos, CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth | CompareOptions.IgnoreCase);
			}
		}
		#endregion

		#region InternalStrReverse
		/// <summary>
		/// Reverses Expression into a buffer of Length characters, filling it from the end.
		/// Characters before SrcIndex are reversed one by one, and from SrcIndex on whole text
		/// elements are reversed, so a base letter stays in front of its combining marks. Example:
		/// abc with SrcIndex 0 and Length 3 gives cba.
		/// </summary>
		private static string InternalStrReverse(string Expression, int SrcIndex, int Length)
		{
			StringBuilder Buffer = new StringBuilder(Length);
			Buffer.Length = Length;
			TextElementEnumerator teEnum;
			teEnum = StringInfo.GetTextElementEnumerator(Expression, SrcIndex);
			if (!teEnum.MoveNext())
			{
				return "";
			}
			
			// Copy from string start to our first glyph start

            int di = 0;
			int si;
			int DestIndex = Length - 1;
			int GlyphStart;
			// These leading characters are treated as single-unit glyphs and written to the last
			// positions of the buffer.
			for (si = 0; si < SrcIndex; si++)
			{
				Buffer[DestIndex] = Expression[si];
				DestIndex--;
			}
			
			GlyphStart = teEnum.ElementIndex;

			// Each pass copies one text element, whose characters run from si to the next element
			// start, keeping their order but moving the element toward the front of the buffer.
			while (DestIndex >= 0)
			{
				si = GlyphStart;
				if (teEnum.MoveNext())
				{
					GlyphStart = teEnum.ElementIndex;
				}
				else
				{
					GlyphStart = Length;
				}
				
				for (di = GlyphStart - 1; di >= si; di--)
				{
					Buffer[DestIndex] = Expression[di];
					DestIndex--;
				}
			} //While
			return Buffer.ToString();
		}
		#endregion

		#region IsArrayEmpty
		static private bool IsArrayEmpty(Array ary)
		{
			if ((ary == null))
				return true;
			return (ary.Length == 0);
		}
		#endregion

		#region IsSpace
		/// <summary>
		/// Recognises only the ASCII space and the ideographic space U+3000.
		/// </summary>
		private static bool IsSpace(char ch)
		{
			const char ChrW12288 = '　';

            if (ch == ' ' || ch == ChrW12288)
				return true;
			else
				return false;
		}
		#endregion
		#region IsValidCodePage
		/// <summary>
		/// Reports whether Encoding.GetEncoding accepts the code page; any exception it throws is
		/// taken as false.
		/// </summary>
		private static bool IsValidCodePage(int codepage)
		{
				try
				{					
					if (Encoding.GetEncoding(codepage) != null)
						return true;

				}
				catch (Exception)
				{
				}
			
			return false;
		}
		#endregion

		#region Join
		
		/// <summary>
		/// Returns null for a null or empty array, unlike String.Join; otherwise it joins with
		/// Delimiter.
		/// </summary>
		public static string Join(string[] SourceArray, string Delimiter)
		{
			string Join;
			
				try
				{
					if (IsArrayEmpty(SourceArray))
					{
						return null;
					}
				
					if (SourceArray.Rank != 1)
					{
                        throw new System.ArgumentException("Argument_RankEQOne1");
					}

					Join = System.String.Join(Delimiter, SourceArray);
				}
				catch (Exception exc)
				{
					throw exc;
				}

			return Join;
		}

		
		/// <summary>
		/// Converts each element with StringType.FromObject before joining; if any conversion
		/// fails, the whole call throws ArgumentException for SourceArray.
		/// </summary>
		public static string Join(object[] SourceArray, string Delimiter)
		{
			int i;
			int UB = Information.UBound(SourceArray, 1);
			string[] stemp = new string[UB + 1];
				try
				{
					for (i = 0; i <= UB; i++)
					{
						stemp[i] = StringType.FromObject(SourceArray[i]);
					}
				}
				catch (Exception)
				{
					throw  new System.ArgumentException("Argument_InvalidValueType2", "SourceArray");
				}
				
                return Join(stemp, Delimiter);
		}
		#endregion

		#region LCase

		
		/// <summary>
		/// Lower-cases with the current thread culture's TextInfo; no culture can be passed in.
		/// </summary>
		public static string LCase(string Value)
		{
			string LCase;
				try
				{
					if (Value == null)
						return null;
					LCase = Thread.CurrentThread.CurrentCulture.TextInfo.ToLower(Value);
				}
				catch (Exception exc)
				{
					throw exc;
				}
			return LCase;
		}

		
		public static char LCase(char Value)
		{
			char LCase;
				try
				{
					LCase = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToLower(Value);
				}
				catch (Exception exc)
				{
					throw exc;
				}
			return LCase;
		}
		#endregion

		#region Left
		/// <summary>
		/// Returns at most Length characters from the start; a null string gives an empty string
		/// rather than null.
		/// </summary>
		public static string Left(string str, int Length)
		{
				if (Length < 0)
				{
                    throw new System.ArgumentException("Argument_GEZero1", "Length");
				}

				if (Length == 0 || str == null)
				{
					return "";
				}
				
				if (Length >= str.Length)
				{
					return str;
				}
				
				return str.Substring(0, Length);
		}
		#endregion

		#region Len
		
		public static int Len(string Expression)
		{
			if (Expression == null)
				return 0;
			return Expression.Length;
		}

		/// <summary>
		/// Each non-string overload returns a fixed size for its type regardless of the value, such
		/// as 8 for a date and 2 for a Boolean or a char.
		/// </summary>
		public static int Len(DateTime Expression)
		{
				return 8;
		}
		
		public static int Len(byte Expression)
		{
			return 1;
		}
		
		public static int Len(char Expression)
		{
			return 2;
		}
		
		public static int Len(short Expression)
		{
			return 2;
		}
		
		public static int Len(int Expression)
		{
			return 4;
		}
		
		public static int Len(long Expression)
		{
			return 8;
		}
		
		public static int Len(float Expression)
		{
			return 4;
		}
		
		public static int Len(double Expression)
		{
			return 8;
		}
		
		public static int Len(bool Expression)
		{
			return 2;
		}

		public static int Len(decimal Expression)
		{
			return 8;
		}
		#endregion

		#region LSet
		
		/// <summary>
		/// Pads on the right or truncates to exactly Length characters; a null source yields Length
		/// spaces.
		/// </summary>
		public static string LSet(string Source, int Length)
		{
				if (Length == 0)
					return "";

				if (Source == null)
				{
					return new string(' ', Length);
				}
				if (Length > Source.Length)
				{
					return Source.PadRight(Length);
				}
				return Source.Substring(0, Length);
		}
		#endregion

		#region LTrim

		
		/// <summary>
		/// Trims leading ASCII and ideographic spaces; the first-character test skips the trim call
		/// when no trimming is needed.
		/// </summary>
		public static string LTrim(string str)
		{
			char ch;
			if (str == null || str.Length == 0)
				return "";
			ch = str[0];
			if (ch == ' ' || ch == '　')
				return str.TrimStart(Utils.m_achIntlSpace);
			else
				return str;
		}
		#endregion

		#region Mid

		
		/// <summary>
		/// Passing the full length as Length returns everything from Start, since Mid clamps a
		/// length that runs past the end.
		/// </summary>
		public static string Mid(string str, int Start)
		{
				try
				{
					if (str == null)
						return null;

					return Mid(str, Start, str.Length);
				}
				catch (Exception exc)
				{
					throw exc;
				}
		}


		
		/// <summary>
		/// Start is 1-based and must be positive; a Start past the end returns an empty string.
		/// </summary>
		public static string Mid(string str, int Start, int Length)
		{
				if (Start <= 0)
				{
                    throw new System.ArgumentException("Argument_GTZero1", "Start");
				}

				if (Length < 0)
				{
                    throw new System.ArgumentException("Argument_GEZero1", "Length");
				}
				
				if (Length == 0 || str == null)
				{
					return "";
				}

				int lLen = str.Length;
				if (Start > lLen)
				{
					//FROM VB.NET:
					//'No, that's exacly what VB6 does.
					//'VB6 returns a NullString if the start position
					//'is greater than the length of the string.
					//'I used to think that Mid should return Nothing, but VB6 is never wrong.
					//'UPDATE 10/8/2002: Start < 0 Now throws an exception.
					return "";
				}
				
				//Example:  ("Hello", 3, 10) returns "llo".
				if (Start + Length > lLen)
				{
					return str.Substring(Start - 1);
				}

				return str.Substring(Start - 1, Length);
		}
		#endregion

		#region PRIMARYLANGID
		/// <summary>
		/// Keeps the low ten bits of a Windows locale identifier, which hold the primary language.
		/// </summary>
		private static int PRIMARYLANGID(int lcid)
		{
			const uint LANG_MASK = 0x3FF;
			return (int) ((uint) lcid & LANG_MASK);
		}
		#endregion
		#region RedimPreserve

		/// <summary>
		/// Creates an array of the same element type with Length elements and copies the first
		/// Length elements; Length must not exceed the source length or Array.Copy throws.
		/// </summary>
		private static Array RedimPreserve(Array SourceArray, int Length)
		{
			Type tArray;
			Array newArray;

			tArray = SourceArray.GetType(); 

			newArray = Array.CreateInstance(SourceArray.GetType().GetElementType(), Length);
			Array.Copy(SourceArray, newArray, Length);
			
			return newArray;
		}
		#endregion

		#region Replace

		
		/// <summary>
		/// Replaces up to Count occurrences of Find by splitting on it and joining with
		/// Replacement. As in VB, the result starts at the 1-based Start and the characters before
		/// Start are dropped; a Start past the end returns null.
		/// </summary>
		public static string Replace(string Expression, string Find, string Replacement, int Start, int Count, CompareMethod Compare, CultureInfo culture)
		{
			ValidateCulture(ref culture);

			string Replace;

				try
				{
					if (Count < -1)
					{
                        throw new System.ArgumentException("Argument_GEMinusOne1", "Count");
					}

					if (Start <= 0)
					{
                        throw new System.ArgumentException("Argument_GTZero1", "Start");
					}

					if (Expression == null || Start > Expression.Length)
						return null;

					if (Start != 1)
						Expression = Expression.Substring(Start - 1);
					
					if (Find == null || Find.Length == 0 || Count == 0)
						return Expression;

					// -1 means no limit: the string length is at least the number of possible
					// matches. Example: Replace of a-b-c, -, +, 1, 1 splits into a and b-c and
					// joins them into a+b-c.
					if (Count == -1)
						Count = Expression.Length;
				
					//Do the Join magic.
					Replace = Join(Split(Expression, Find, Count + 1, Compare, culture), Replacement);
				}
				catch (Exception exc)
				{
					throw exc;
				}

			return Replace;
		}
		#endregion

		#region Right
		
		/// <summary>
		/// Returns the last Length characters, or the whole string when Length is at least its
		/// length.
		/// </summary>
		public static string Right(string str, int Length)
		{
				if (Length < 0)
				{
                    throw new System.ArgumentException("Argument_GEZero1", "Length");
				}

				if (Length == 0 || str == null)
				{
					return "";
				}

				int lLen;
				lLen = str.Length;
				if (Length >= lLen)
				{
					return str;
				}

				return str.Substring(lLen - Length, Length);
		}
		#endregion

		#region RSet
		
		/// <summary>
		/// Pads on the left to Length; a source already longer keeps its first Length characters,
		/// as in LSet.
		/// </summary>
		public static string RSet(string Source, int Length)
		{
				if (Length == 0)
					return "";

				if (Source == null)
				{
					return new string(' ', Length);
				}

				if (Length > Source.Length)
				{
					return Source.PadLeft(Length);
				}
				return Source.Substring(0, Length);
		}
		#endregion

		#region RTrim

		
		/// <summary>
		/// Trims trailing ASCII and ideographic spaces only when the last character is one of them.
		/// </summary>
		public static string RTrim(string str)
		{
			string RTrim;

				try
				{
					if (str == null || str.Length == 0)
						return "";
					char ch;
					ch = str[str.Length - 1];
					if (ch == ' ' || ch == '　')
						RTrim = str.TrimEnd(Utils.m_achIntlSpace);
					else
						RTrim = str;
				}
				catch (Exception exc)
				{
					throw exc;
				}
			return RTrim;
		}
		#endregion

		#region Space
		
		/// <summary>
		/// Builds a string of Number ASCII spaces; negative counts are rejected.
		/// </summary>
		public static string Space(int Number)
		{
			if (Number >= 0)
				return new String(' ', Number);
			else
			{
				throw new System.ArgumentException("Argument_GEZero1", "Number");
			}
		}
		#endregion

		#region Split
		
		/// <summary>
		/// Splits Expression at each Delimiter, returning at most Limit parts with the remainder in
		/// the last one. A null or empty expression gives one empty string, and an empty delimiter
		/// gives the whole expression as one element.
		/// </summary>
		public static string[] Split(string Expression, string Delimiter, int Limit, CompareMethod Compare, CultureInfo culture)
		{
			ValidateCulture(ref culture);

				try
				{
					if (Expression == null || Expression.Length == 0)
					{
						return new string[] {""};
					}

					// -1 lifts the limit: a string of n characters can yield at most n + 1 parts.
					if (Limit == -1)
					{
						Limit = Expression.Length + 1;
					}

					int lDelimiterLength;
					if (Delimiter == null)
						lDelimiterLength = 0;
					else
						lDelimiterLength = Delimiter.Length;

					if (lDelimiterLength == 0)
					{
						return new string[] { Expression };
					}
					else
					{
						return SplitHelper(Expression, Delimiter, Limit, (int) Compare, culture);
					}
				}
				catch (Exception exc)
				{
					throw exc;
				}
		}
		
		/// <summary>
		/// Does the split after the checks in Split. The result array starts at 21 slots or fewer,
		/// grows by 20 as parts are found, and is trimmed to the part count at the end.
		/// </summary>
		private static string[] SplitHelper(string sSrc, string sFind, int cMaxSubStrings, int Compare, CultureInfo culture)
		{
			ValidateCulture(ref culture);

			string[] Splits;
			int cReturnedSubs = 0;
			const int cInitialReturnedSubs = 20;
			CompareInfo Comp;
			CompareOptions Opt = 0;
			string sSubString;

			int cColonPos;
			int lStartPos = 0;
			int lFindLen = sFind == null ? 0 : sFind.Length;
			int lTextLen = sSrc == null ? 0 : sSrc.Length;
			
			string[] result;
			if (lFindLen == 0)
			{
				result =  new string[] { sSrc };
			}
			else if (lTextLen == 0) 
			{
				result =  new string[] { sSrc };
			}
			else 
			{
				int newLen = cInitialReturnedSubs;
				if (newLen > cMaxSubStrings)
					newLen = cMaxSubStrings;
			
				result = new string[newLen + 1];

				// Binary uses an ordinal comparison; Text ignores kana type, width, case and
				// diacritics in the given culture.
				if (Compare == (int)CompareMethod.Binary)
				{
					Opt = CompareOptions.Ordinal;
					Comp = CultureInfo.InvariantCulture.CompareInfo;
				}
				else 
				{
					Comp = culture.CompareInfo;
					
					Opt = CompareOptions.IgnoreKanaType |
						  CompareOptions.IgnoreWidth |
						  CompareOptions.IgnoreCase |
						  CompareOptions.IgnoreNonSpace;
				}
			
				while (lStartPos < lTextLen) 
				{
					cColonPos = Comp.IndexOf(sSrc, sFind, lStartPos, lTextLen - lStartPos, Opt);
				
					// When the limit is one part away, the rest of the string becomes the last
					// part. Example: a,b,c with limit 2 gives a, then b,c.
					if (cColonPos == -1 || ((cReturnedSubs + 1) == cMaxSubStrings)) 
					{
						sSubString = sSrc.Substring(lStartPos);
						result[cReturnedSubs] = (sSubString == null) ? "" : sSubString;
						break;
					} 
					else 
					{
						sSubString = sSrc.Substring(lStartPos, cColonPos - lStartPos);
						result[cReturnedSubs] = (sSubString == null) ? "" : sSubString;
						lStartPos = cColonPos + lFindLen;
						cReturnedSubs++;
						// Growth is capped at cMaxSubStrings + 1 slots so that the final part
						// always has room.
						if (cReturnedSubs > newLen)
						{
							newLen += cInitialReturnedSubs;
							if (newLen > cMaxSubStrings)
								newLen = cMaxSubStrings + 1;
							
							result = (String[])Utils.CopyArray(result, new string[newLen + 1]);
						}
						// Pre-setting the next slot to empty makes a trailing delimiter produce a
						// final empty part: a, splits into a and an empty string.
						result[cReturnedSubs] = "";
						if (cReturnedSubs == cMaxSubStrings) 
						{
							sSubString = sSrc.Substring(lStartPos);
							result[cReturnedSubs] = (sSubString == null) ? "" : sSubString;
							break;
						}
					}
				}
			}

			// The array is returned as-is only when every slot was used; otherwise it is trimmed
			// to cReturnedSubs + 1 parts.
			if ((cReturnedSubs + 1) == result.Length) 
			{
				Splits = result;
			}
			else 
			{
				result = (string[]) Utils.CopyArray(result, new string[cReturnedSubs + 1]);
				Splits = result;
			}

			return Splits;
		}
		#endregion

		#region ValidateTriState
		/// <summary>
		/// Rejects values outside False, True and UseDefault, which a cast from an integer can
		/// produce.
		/// </summary>
		private static void ValidateTriState(TriState Param)
		{
			if (Param != TriState.False && Param != TriState.True && Param != TriState.UseDefault)
                throw new Exception("Invalid TriState value");
		}
		#endregion

		#region Information
		/// <summary>
		/// Minimal VB-style UBound, where Rank counts dimensions from 1 and is checked against the
		/// array's rank.
		/// </summary>
		class Information
		{
			public static int UBound(Array Array, int Rank)
			{
				if (Array == null)
					throw new System.ArgumentNullException("Argument_InvalidNullValue1", "Array");

				//According to MSDN, Rank is a 1-based value.
				if (Rank < 1 || Rank > Array.Rank)
					throw new System.ArgumentException("Argument_InvalidRank1", "Rank");

				return Array.GetUpperBound(Rank - 1);
			}
		}
		#endregion

		class Utils
		{
			/// <summary>
			/// Arrays are never numeric; Boolean counts as numeric, matching the VB rules, while
			/// unsigned types, SByte and Char do not.
			/// </summary>
			internal static bool IsNumericType(System.Type typ)
			{
				if (typ.IsArray)
					return false;
				
				switch (Type.GetTypeCode(typ))
				{
					case TypeCode.Boolean:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.Int32:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
						return true;
					default:
						return false;
				}
			}

			#region CopyArray
			/// <summary>
			/// Copies the overlapping part of arySrc into aryDest and returns aryDest. A null or
			/// empty source returns aryDest unchanged; ranks must match, and every dimension except
			/// the last must have the same upper bound.
			/// </summary>
			public static Array CopyArray(Array arySrc, Array aryDest)
			{
				int iDims;
				int i;
				int j;
				int iDestLen;
				int iDestDimLen;
				int iSrcDimLen;
				
				if (arySrc == null)
				{
					return aryDest;
				}


				int cElements;
				cElements = arySrc.Length;
				
				if (cElements == 0)
				{
					return aryDest;
				}

				if (aryDest.Rank != arySrc.Rank)
				{
                    throw new System.InvalidCastException("Array_RankMismatch");
				}

				// Rank minus two is the index of the last dimension that must match; the final
				// dimension may differ in length.
				iDims = aryDest.Rank - 2;

				for (i = 0; i <= iDims; i++)
				{
					if (aryDest.GetUpperBound(i) != arySrc.GetUpperBound(i))
					{
                        throw new ArrayTypeMismatchException("Array_TypeMismatch");
					}
				}

				if (cElements > aryDest.Length)
					cElements = aryDest.Length;
				

				// Multi-dimensional arrays are copied one row of the last dimension at a time.
				// Example: source 2x3 and destination 2x5 copy three elements per row into offsets
				// 0 and 5.
				if (arySrc.Rank > 1)
				{
					iDims = arySrc.Rank;
					iSrcDimLen = arySrc.GetLength(iDims - 1);
					iDestDimLen = aryDest.GetLength(iDims - 1);

					if (iDestDimLen == 0)
						return aryDest;
					
					iDestLen = Math.Min (iSrcDimLen, iDestDimLen);
					for (j = 0; j <= (arySrc.Length / iSrcDimLen - 1); j++)
					{
						Array.Copy (arySrc, j * iSrcDimLen, aryDest, j * iDestDimLen, iDestLen);
					}
				}
				else
				{
					Array.Copy (arySrc, aryDest, cElements);
				}
				
				return aryDest;
			}
			#endregion

			/// <summary>
			/// Characters removed by LTrim and RTrim: the ASCII space and the ideographic space.
			/// </summary>
			internal static char[] m_achIntlSpace = new char[] {' ', '\u3000'} ;
		}

		/// <summary>
		/// Converts values to strings with VB-style rules, and holds the string comparison and
		/// &amp;h or &amp;o number parsing that the other converters use.
		/// </summary>
		private class StringType
		{
			
			const string GENERAL_FORMAT = "G";

			#region FromObject
			public static string FromObject(object Value)
			{
				return FromObject(Value, null);
			}

			
			/// <summary>
			/// Returns null for null, dispatches IConvertible values by type code, accepts a
			/// one-dimensional char array, and throws InvalidCastException for anything else.
			/// </summary>
			public static string FromObject(object Value, CultureInfo culture)
			{
				if (Value == null)
					return null;

				ValidateCulture(ref culture);
				IConvertible TypeConvertible = null;
				if (Value is IConvertible)
					TypeConvertible = ((IConvertible) Value);

				if (TypeConvertible != null)
				{
					switch (TypeConvertible.GetTypeCode())
					{
						case TypeCode.Boolean:
							return FromBoolean(TypeConvertible.ToBoolean(culture));
						case TypeCode.Byte:
							return FromByte(TypeConvertible.ToByte(culture));
						case TypeCode.Int16:
							return FromShort(TypeConvertible.ToInt16(culture));
						case TypeCode.Int32:
							return FromInteger(TypeConvertible.ToInt32(culture));
						case TypeCode.Int64:
							return FromLong(TypeConvertible.ToInt64(culture));
						case TypeCode.Single:
							// The float, double and decimal cases read culture.NumberFormat;
							// a null culture was replaced by the thread culture above.
							return FromSingle(TypeConvertible.ToSingle(culture), culture.NumberFormat);
						case TypeCode.Double:
							return FromDouble(TypeConvertible.ToDouble(culture), culture.NumberFormat);
						case TypeCode.Decimal:
							return FromDecimal(TypeConvertible.ToDecimal(culture), culture.NumberFormat);
						case TypeCode.String:
							return ((string) Value);
						case TypeCode.Char:
							return FromChar(TypeConvertible.ToChar(culture));
						case TypeCode.DateTime:
							return FromDate(TypeConvertible.ToDateTime(culture));
						default:
							break;
					}
				}
				else if (Value is char[] && ((System.Array) Value).Rank == 1)
				{
					// A one-dimensional char array becomes a string of its characters.
					return new string(CharArrayType.FromObject(Value));
				}

				throw new System.InvalidCastException("InvalidCast_FromTo" + Value.ToString());
			}

			
			/// <summary>
			/// Uses the invariant True and False texts.
			/// </summary>
			public static string FromBoolean(bool Value)
			{
				if (Value)
					return System.Boolean.TrueString;
				else
					return System.Boolean.FalseString;
			}
			
			public static string FromByte(byte Value)
			{
				return Value.ToString(null, null);
			}
			
			public static string FromShort(short Value)
			{
				return Value.ToString(null, null);
			}
			
			public static string FromInteger(int Value)
			{
				return Value.ToString(null, null);
			}
			
			public static string FromLong(long Value)
			{
				return Value.ToString(null, null);
			}
			
			public static string FromSingle(float Value)
			{
				return FromSingle(Value, null);
			}
			
			public static string FromSingle (float Value, NumberFormatInfo NumberFormat)
			{	
				return Value.ToString(null, NumberFormat);
			}
			
			public static string FromDouble(double Value)
			{
				return FromDouble(Value, null);
			}
			
			/// <summary>
			/// Double and decimal use G with the given number format; the single-precision overload
			/// passes a null format string, which also means general formatting.
			/// </summary>
			public static string FromDouble (double Value, NumberFormatInfo NumberFormat)
			{
				return Value.ToString(GENERAL_FORMAT, NumberFormat);
			}
			
			public static string FromDecimal(decimal Value)
			{
				return FromDecimal(Value, null);
			}

			public static string FromDecimal(decimal Value, NumberFormatInfo NumberFormat)
			{
				return Value.ToString(GENERAL_FORMAT, NumberFormat);
			}

			public static string FromChar(char Value)
			{
				return Value.ToString();
			}
			
			/// <summary>
			/// A value with no date part, or dated 30 December 1899, prints as a long time only; a
			/// value at midnight prints as a short date; anything else uses G.
			/// </summary>
			public static string FromDate(DateTime Value)
			{
				long temp = Value.TimeOfDay.Ticks;
				
				if (temp == Value.Ticks || (Value.Year == 1899 && Value.Month == 12 && Value.Day == 30))
				{
					return Value.ToString("T");
				}
				else if (temp == 0)
				{
					return Value.ToString("d");
				}
				else
				{
					return Value.ToString(GENERAL_FORMAT);
				}
			}
			#endregion

			#region StrCmp
			
			public static int StrCmp(string sLeft, string sRight, bool TextCompare)
			{
				return StrCmp(sLeft, sRight, TextCompare, null);
			}

			
			/// <summary>
			/// Null strings compare as empty. Text comparison ignores case, width, diacritics and
			/// kana type in the culture; otherwise the comparison is ordinal.
			/// </summary>
			public static int StrCmp(string sLeft, string sRight, bool TextCompare, CultureInfo culture)
			{
				ValidateCulture(ref culture);

				if (sLeft == null)
					sLeft = "";
				if (sRight == null)
					sRight = "";

				if (TextCompare)
				{
					return culture.CompareInfo.Compare(sLeft, sRight, 
						CompareOptions.IgnoreCase |
						CompareOptions.IgnoreWidth |	
						CompareOptions.IgnoreNonSpace |
						CompareOptions.IgnoreKanaType);
				}
				else
					return String.CompareOrdinal(sLeft, sRight);
			}

			/// <summary>
			/// Recognises VB hex and octal literals: leading ASCII or ideographic spaces, then
			/// &amp;, then a lowercase h or o and the digits. Example: &amp;hFF sets 255 and
			/// &amp;o17 sets 15; any other letter after &amp; throws FormatException, while text
			/// not starting with &amp; returns false.
			/// </summary>
			public static bool IsHexOrOctValue (string Value, ref long i64Value)
			{
				int pos;
				int crLen;
				string NumberValue = null;

				//Get Base Type
				crLen = Value.Length;
				for (pos = 0; pos < crLen; pos++)
				{
					char ch = Value[pos];
					if (ch != ' ' && ch != '　')
					{	// Non blank character
						if (ch != '&')
						{	// Not &H..
							return false;
						}
						else
						{
							break;
						}
					}
				}
				// A string of only blanks, or an empty one, is not a hex or octal literal.
				if (pos == crLen)
					return false;
				char obj = Value[pos + 1];
				NumberValue = Value.Substring(pos + 2);

				if (obj == 'h')
				{	
					//& h    Hexa decimal
					i64Value = Convert.ToInt64(NumberValue, 16);
					return true;
				}
				else if(obj == 'o')
				{ 
					//& o    Octal
					i64Value = Convert.ToInt64(NumberValue, 8);
					return true;
				}
				else
				{
					throw new FormatException();
				}
			}
			#endregion
		}

		/// <summary>
		/// Converts values to double. Booleans become 0 or 1, numeric types convert directly, and
		/// strings go through hex or octal detection before culture-aware parsing.
		/// </summary>
		internal class DoubleType
		{

			private static double DecimalToDouble(IConvertible ValueInterface)
			{
				return Convert.ToDouble(ValueInterface.ToDecimal(null));
			}

			/// <summary>
			/// A null culture gives a null NumberFormatInfo, which double.Parse treats as the
			/// current culture.
			/// </summary>
			public static double FromObject(object Value, CultureInfo culture)
			{
				return FromObject(Value, culture == null ? null : culture.NumberFormat, culture);
			}
			
			/// <summary>
			/// Returns 0 for null; a value that is not IConvertible, or whose type code has no case
			/// here, throws InvalidCastException.
			/// </summary>
			public static double FromObject (object Value, NumberFormatInfo NumberFormat, CultureInfo culture)
			{
				if (Value == null)
				{
					return 0;
				}

				IConvertible TypeConvertible = null;
				try
				{
					TypeConvertible = ((IConvertible) Value);
				}
				catch (Exception )
				{
				}

				if (TypeConvertible != null)
				{
					switch (TypeConvertible.GetTypeCode())
					{
						// True converts to 1 here, unlike FormatNumber, which maps true to -1.
						case TypeCode.Boolean:
							if (!TypeConvertible.ToBoolean(null))
								return 0;
							else
								return 1;
						case TypeCode.Byte:
						{
							if (Value is byte)
								return ((double) (byte) Value);
							else
								return TypeConvertible.ToByte(null);
						}

						case TypeCode.Int16:
						{
							if (Value is short) 
								return ((short) Value);
							else
								return TypeConvertible.ToInt16(null);
						}
						
						case TypeCode.Int32:
						{
							if (Value is int) 
								return ((int) Value);
							else
								return TypeConvertible.ToInt32(null);
						}

						case TypeCode.Int64:
						{
							if (Value is long) 
								return ((long) Value);
							else
								return TypeConvertible.ToInt64(null);
						}
 					
						case TypeCode.Single:
							if (Value is float)
								return (float) Value;
							else
                                return TypeConvertible.ToSingle(null);

						case TypeCode.Double:
						{
							if(Value is double)
								return (double)Value;
							else
								return TypeConvertible.ToDouble(null);
						}

						case TypeCode.Decimal:
							return DecimalToDouble(TypeConvertible);
						case TypeCode.String:
							// The string form is parsed with the given number format, so 1,5 is
							// one and a half under a comma-decimal culture.
							return FromString( TypeConvertible.ToString(culture), NumberFormat, culture);
					}
				}
				
				//Conversion error
				throw new System.InvalidCastException("InvalidCast_FromTo" + Value.ToString() + " Double");
			}

			
			/// <summary>
			/// Null parses as 0; a FormatException from the hex or octal check or from Parse is
			/// rethrown as InvalidCastException.
			/// </summary>
			public static double FromString(string Value, NumberFormatInfo NumberFormat, CultureInfo culture)
			{
				long i64Value = 0;
				if (Value == null)
				{
					return 0;
				}
				try
				{
					if (DataDynamics.JaldaFen.DDFormat.StringType.IsHexOrOctValue(Value, ref i64Value))
					{
						return i64Value;
					}
					return Parse(Value, NumberFormat, culture);
				}
				catch (FormatException e)
				{
					throw new InvalidCastException("InvalidCast to double. " + e.ToString());
				}
			}
			
			public static double Parse(string Value, CultureInfo culture)
			{
				return Parse(Value, culture.NumberFormat, culture);
			}
			
			/// <summary>
			/// First tries NumberStyles.Any, which allows currency symbols, parentheses, exponents
			/// and group separators.
			/// </summary>
			public static double Parse(string Value, NumberFormatInfo NumberFormat, CultureInfo culture)
			{
				const NumberStyles CurrencyNumberStyles = 
													   NumberStyles.AllowLeadingWhite |
													   NumberStyles.AllowTrailingWhite |
													   NumberStyles.AllowLeadingSign |
													   NumberStyles.AllowTrailingSign |
													   NumberStyles.AllowParentheses |
													   NumberStyles.AllowDecimalPoint |
													   NumberStyles.AllowThousands |
													   NumberStyles.AllowExponent;
				try
				{
					return double.Parse(Value, NumberStyles.Any, NumberFormat);
				}
				catch (Exception exc)
				{
					if (NumberFormat == null)
						NumberFormat = Thread.CurrentThread.CurrentCulture.NumberFormat;

					// The retry runs only when the currency and number decimal separators differ
					// and the value contains the number decimal separator; it parses again without
					// AllowCurrencySymbol. Otherwise the first exception is rethrown.
					if (DataDynamics.JaldaFen.DDFormat.StringType.StrCmp(NumberFormat.CurrencyDecimalSeparator, NumberFormat.NumberDecimalSeparator, false) != 0)
					{
						if (DataDynamics.JaldaFen.DDFormat.InStr(Value, NumberFormat.NumberDecimalSeparator, CompareMethod.Binary, culture) != 0)
						{
							return double.Parse(Value, CurrencyNumberStyles, NumberFormat);
						}
					}

					throw exc;
				}
			}

			/// <summary>
			/// Parses with NumberStyles.Any under the current culture, since the provider is null.
			/// </summary>
			internal static bool TryParse(string Value, ref double Result)
			{
				return double.TryParse(Value, NumberStyles.Any, null, out Result);
			}
		}

		/// <summary>
		/// Converts values to bool with VB-style rules: integers count as true only when positive,
		/// floating-point values when nonzero, and strings by name or number.
		/// </summary>
		internal class BooleanType
		{

			private static bool DecimalToBoolean(IConvertible ValueInterface)
			{
				return Convert.ToBoolean(ValueInterface.ToDecimal(null));
			}

			
			/// <summary>
			/// Null is false; a type without a case here throws InvalidCastException.
			/// </summary>
			public static bool FromObject(object Value)
			{
				if (Value == null)
				{
					return false;
				}

				IConvertible TypeConvertible = null;
				try
				{
					TypeConvertible = ((IConvertible) Value);
				}
				catch (Exception )
				{
				}

				if (TypeConvertible != null)
				{
					switch (TypeConvertible.GetTypeCode())
					{
						case TypeCode.Boolean:
						{
							if (Value is bool)
								return (bool) Value;
							else
								return TypeConvertible.ToBoolean(null);
						}
						
						// The integer cases test greater than zero, so -1 is false here even
						// though FormatNumber writes true as -1.
						case TypeCode.Byte:
						{
							if (Value is byte) 
								return ((byte) Value) > 0;
							else
								return TypeConvertible.ToByte(null) > 0;
						}
						
						case TypeCode.Int16:
						{
							if (Value is short)	
								return ((short) Value) > 0;
							else
								return TypeConvertible.ToInt16(null) > 0;
						}

						case TypeCode.Int32:
						{
							if (Value is int) 
								return ((int) Value) > 0;
							else
								return TypeConvertible.ToInt32(null) > 0;
						}
						
						case TypeCode.Int64:
						{
							if (Value is long) 
								return ((long) Value) > 0;
							else
								return TypeConvertible.ToInt64(null) > 0;
						}

						case TypeCode.Single:
							if (Value is float) 
								return ! (((float) Value) == 0);
							else
								return ! (TypeConvertible.ToSingle(null) == 0);

						case TypeCode.Double:
						{
							if (Value is double) 
								return ! (((double) Value) == 0);
							else
								return ! (TypeConvertible.ToDouble(null) == 0);
						}

						//Use LAZY coercion, since leading/trailing space is OK.
						case TypeCode.String:
						{
							if (Value is string) 
								return FromString( (string) Value);
							else
								return FromString(TypeConvertible.ToString(null));
						}
						case TypeCode.Decimal:
							return DecimalToBoolean(TypeConvertible);
					}
				}

				//Conversion error
				throw new System.InvalidCastException("InvalidCast_FromTo" + Value.ToString() + "Boolean");
			}

			
			public static bool FromString(string Value)
			{
				return FromString(Value, null);
			}
			
			/// <summary>
			/// Accepts True or False in any case, then a hex or octal literal (true when positive),
			/// then any number parsed in the culture (true when nonzero); a FormatException becomes
			/// a plain Exception.
			/// </summary>
			public static bool FromString(string Value, CultureInfo culture)
			{
				long i64Value = 0;

				ValidateCulture(ref culture);

				if (Value == null)
				{
					Value = "";
				}

				try
				{

					if (string.Compare(Value, System.Boolean.FalseString, true, culture) == 0)
					{
						return false;
					}
					else if (string.Compare(Value, System.Boolean.TrueString, true, culture) == 0)
					{
						return true;
					}
					else if (DataDynamics.JaldaFen.DDFormat.StringType.IsHexOrOctValue(Value, ref i64Value))
					{
						return i64Value > 0;
					}
					else
					{
						return DoubleType.Parse(Value, culture) != 0;
					}
				}
				catch (FormatException exc)
				{
					throw new Exception("InvalidCast", exc);
				}
			}
		}

		/// <summary>
		/// Converts a DateTime or a date string to DateTime; null and every other type throw
		/// InvalidCastException.
		/// </summary>
		internal class DateType
		{
			public static DateTime FromObject(object Value, CultureInfo culture)
			{
				if (Value != null)
				{
					IConvertible TypeConvertible = null;
					try
					{					
						TypeConvertible = ((IConvertible) Value);
					}
					catch (Exception )
					{
					}

					if (TypeConvertible != null)
					{

						switch (TypeConvertible.GetTypeCode())
						{
							case System.TypeCode.DateTime:
								return TypeConvertible.ToDateTime(null);								
							
							case System.TypeCode.String:
								//Use lazy coercion, Since leading/trailing space is OK.
								return FromString((string) Value, culture);
						}
					}					
				}
				

				//Conversion error
				throw new System.InvalidCastException("InvalidCast_FromTo" + Value.ToString() + "Date");
			}

			public static DateTime FromString(string Value)
			{
				return FromString(Value, null);
			}
			
			public static DateTime FromString(string Value, CultureInfo culture)
			{
				try
				{
					// Extra whitespace is allowed anywhere, and NoCurrentDateDefault keeps a
					// time-only string on the default date instead of today, which is the date
					// part that FormatDateTime and FromDate read as time-only.
					return DateTime.Parse(Value, culture,
						DateTimeStyles.AllowLeadingWhite |
						DateTimeStyles.AllowTrailingWhite |
						DateTimeStyles.AllowInnerWhite |
						DateTimeStyles.NoCurrentDateDefault);
				}
				catch (Exception )
				{
					throw new InvalidCastException("InvalidCast_FromStringTo"+Left(Value,32)+"Date");
				}
			}
		}

		/// <summary>
		/// Converts a char or a string to a char; a string yields its first character, and null or
		/// empty yields the null character.
		/// </summary>
		internal class CharType
		{

			
			public static char FromObject(object Value)
			{
				if (Value == null)
					return '\0';

				IConvertible TypeConvertible = null;
				try
				{
					TypeConvertible = ((IConvertible) Value);
				}
				catch (Exception )
				{
				}

				if (TypeConvertible != null)
				{
					switch (TypeConvertible.GetTypeCode())
					{
						case TypeCode.Char:
							return TypeConvertible.ToChar(null);
						
						case TypeCode.String:
                            //Use lazy coercion, since leading/trailing space is OK
							return FromString(TypeConvertible.ToString(null));
					}
				}

				//Conversion error
				throw new System.InvalidCastException("InvalidCast_FromTo" + Value.ToString() + "Char");
			}
			
			public static char FromString(string Value)
			{
				if (Value == null || Value.Length == 0)
					return '\0';
				return Value[0];
			}
		}

		/// <summary>
		/// Returns a one-dimensional char array unchanged, an empty array for null, and the
		/// characters of a string; other types throw InvalidCastException.
		/// </summary>
		internal class CharArrayType
		{

            public static char[] FromObject(object Value)
			{
				if (Value == null)
					return "".ToCharArray();
				else if (Value is char[] && ((System.Array) Value).Rank == 1)
					return (System.Char[]) Value;

				IConvertible TypeConvertible = null;
				try
				{
					TypeConvertible = ((IConvertible) Value);
				}
				catch (Exception )
				{
				}
				
				if (TypeConvertible != null)
				{
					if(TypeConvertible.GetTypeCode() == TypeCode.String)
						//Use lazy coercion, since leading/trailing space is OK
						return TypeConvertible.ToString(null).ToCharArray();
				}


				//Conversion error
				throw new System.InvalidCastException("InvalidCast_FromTo" + Value.ToString() + "Char[]");
			}

			
			public static char[] FromString(string Value)
			{
				if (Value == null)
					Value = "";
				return Value.ToCharArray();
			}
		}

		#region Enums and Interfaces Rebuilt for compiling the design-time version
		/// <summary>
		/// Flag values for VB string conversion; the width and script options can be combined with
		/// a case option.
		/// </summary>
		public enum VbStrConv
		{
			None = 0,
			UpperCase = 1,
			LowerCase = 2,
			ProperCase = 3,
			Wide = 4,
			Narrow = 8,
			Katakana = 16,
			Hiragana = 32,
			SimplifiedChinese = 256,
			TraditionalChinese = 512,
			LinguisticChinese = 1024
		}

		#region CompareMethod
		/// <summary>
		/// Binary compares ordinally; Text uses culture-aware comparison with case-insensitive
		/// options that vary by method.
		/// </summary>
		public enum CompareMethod
		{
			Binary = 0,
			Text = 1
		}
		#endregion

		#region DateFormat
		/// <summary>
		/// Named date styles for FormatDateTime; GeneralDate picks time only, date only or both
		/// from the value.
		/// </summary>
		public enum DateFormat
		{
			GeneralDate = 0,
			LongDate = 1,
			ShortDate = 2,
			LongTime = 3,
			ShortTime = 4
		}
		#endregion

		#region NamedFormats
		/// <summary>
		/// Numbers the named formats that FormatNamed recognises by their text names.
		/// </summary>
		public enum NamedFormats
		{
			Unknown = 0,
			GeneralNumber = 1,
			LongTime = 2,
			MediumTime = 3,
			ShortTime = 4,
			GeneralDate = 5,
			LongDate = 6,
			MediumDate = 7,
			ShortDate = 8,
			Fixed = 9,
			Standard = 10,
			Percent = 11,
			Scientific = 12,
			Currency = 13,
			TrueFalse = 14,
			YesNo = 15,
			OnOff = 16
		}
		#endregion
		#endregion
	}
}

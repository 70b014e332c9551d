/*
 * Recognizes dates and times typed as text and turns them into spreadsheet serial numbers with a
 * matching number format. Parse first runs the Latin state machine in ParseLatin over a character
 * range. NextToken and NextSeparator act as its tokenizer, lowercasing letters and reporting End
 * past the range, while matched parts land in shared fields. ValidateTime then normalizes the
 * 12-hour clock, ApplyResult builds ParsedDate and OutputFormat, and Parse converts the date with
 * DateTime.ToOADate. If that attempt fails and the active formats' cd value is true,
 * ParseEastAsian retries with CJK suffix, 上午/下午 and Japanese era tokens. All progress lives in
 * instance fields, so each thread gets its own instance and one instance handles one parse at a
 * time.
 */
namespace GrapeCity.Documents.Excel
{
	using System;
	using System.Runtime.CompilerServices;

	internal class DateTimeParser
	{
		/// <summary>
		/// Lowercase month names that ParseMonthName compares against letter by letter; a typed
		/// word matches when it is a prefix of one of these, so 'sept' and 'september' both give 9.
		/// </summary>
		private readonly char[] january = new char[7]
		{
			'j',
			'a',
			'n',
			'u',
			'a',
			'r',
			'y'
		};

		private readonly char[] february = new char[8]
		{
			'f',
			'e',
			'b',
			'r',
			'u',
			'a',
			'r',
			'y'
		};

		private readonly char[] march = new char[5]
		{
			'm',
			'a',
			'r',
			'c',
			'h'
		};

		private readonly char[] april = new char[5]
		{
			'a',
			'p',
			'r',
			'i',
			'l'
		};

		private readonly char[] may = new char[3]
		{
			'm',
			'a',
			'y'
		};

		private readonly char[] june = new char[4]
		{
			'j',
			'u',
			'n',
			'e'
		};

		private readonly char[] july = new char[4]
		{
			'j',
			'u',
			'l',
			'y'
		};

		private readonly char[] august = new char[6]
		{
			'a',
			'u',
			'g',
			'u',
			's',
			't'
		};

		private readonly char[] september = new char[9]
		{
			's',
			'e',
			'p',
			't',
			'e',
			'm',
			'b',
			'e',
			'r'
		};

		private readonly char[] october = new char[7]
		{
			'o',
			'c',
			't',
			'o',
			'b',
			'e',
			'r'
		};

		private readonly char[] november = new char[8]
		{
			'n',
			'o',
			'v',
			'e',
			'm',
			'b',
			'e',
			'r'
		};

		private readonly char[] december = new char[8]
		{
			'd',
			'e',
			'c',
			'e',
			'm',
			'b',
			'e',
			'r'
		};

		/// <summary>
		/// Date built by ApplyResult, or by the East Asian time states, for the last successful
		/// parse; Parse turns it into a serial with ToOADate.
		/// </summary>
		public DateTime ParsedDate;

		/// <summary>
		/// Characters being scanned; position is the index of the last consumed character, because
		/// NextChar increments before reading.
		/// </summary>
		private char[] buffer;

		private int position;

		/// <summary>
		/// Inclusive index of the last character to read; NextChar and PeekChar return the end
		/// sentinel beyond it.
		/// </summary>
		private int end;

		/// <summary>
		/// Number format chosen by ApplyResult for the parsed value; Parse copies it to its format
		/// output.
		/// </summary>
		public string OutputFormat;

		/// <summary>
		/// Scratch numbers held while a pattern is still ambiguous; their meaning depends on the
		/// state, and once a time begins firstNumber is reused as the hour and secondNumber as the
		/// minute.
		/// </summary>
		private int firstNumber;

		private int secondNumber;

		private int thirdNumber;

		/// <summary>
		/// Resolved calendar and clock parts, assigned only when a state commits to a reading;
		/// ValidateTime and ApplyResult read them afterwards.
		/// </summary>
		private int year;

		private int month;

		private int day;

		private int hour;

		private int minute;

		private int second;

		/// <summary>
		/// Fractional seconds read after a '.', e.g. '.25' gives 0.25 with fractionDigits 2;
		/// hasFraction also turns a two-number time from hour:minute into minute:second.
		/// </summary>
		private double fraction;

		private bool hasFraction;

		private int fractionDigits;

		/// <summary>
		/// Set when an am/pm marker or 上午/下午 was read; ValidateTime and the East Asian hour states
		/// use them to map 12-hour values onto 0 to 23.
		/// </summary>
		private bool isPm;

		private bool isAm;

		/// <summary>
		/// Whether a date part and a time part were matched; they block a second date or a second
		/// time in one input and decide which format and base date ApplyResult uses.
		/// </summary>
		private bool hasDate;

		private bool hasTime;

		/// <summary>
		/// Controls space handling in the tokenizers; Reset sets it to true and both state machines
		/// clear it after the first token. NextToken steps over spaces only while it is false,
		/// while NextEastAsianToken steps over them only while it is true.
		/// </summary>
		private bool skipSpaces = true;

		/// <summary>
		/// Set by ValidateTime when the hour, minute or second exceeds its clock range; ApplyResult
		/// then chooses an elapsed-hours format or General.
		/// </summary>
		private bool timeOverflow;

		/// <summary>
		/// Shape of time and date the state machine committed to; they start as ERROR, are set by
		/// the committing states and select the format in ApplyResult.
		/// </summary>
		private DateFormatPattern timePattern = DateFormatPattern.ERROR;

		private DateFormatPattern datePattern = DateFormatPattern.ERROR;

		/// <summary>
		/// Formats for the current call, stored by Parse; the state machines branch on its cd
		/// value, its ce language id and its k culture name.
		/// </summary>
		private InvariantFormats formats;

		/// <summary>
		/// Number format strings returned with a parsed value; ApplyResult and ParseEastAsian
		/// choose among them.
		/// </summary>
		private const string GeneralFormat = "General";

		private const string ShortDateFormat = "m/d/yyyy";

		private const string DayMonthYearFormat = "d-mmm-yy";

		private const string AustralianDateFormat = "d/mm/yyyy";

		private const string BritishDateFormat = "dd/mm/yyyy";

		private const string DayMonthFormat = "d-mmm";

		private const string MonthYearFormat = "mmm-yy";

		private const string YearFirstDateFormat = "yyyy/m/d";

		private const string EastAsianYearMonthFormat = "yyyy\"年\"m\"月\"";

		private const string EastAsianDateFormat = "yyyy\"年\"m\"月\"d\"日\"";

		private const string EastAsianMonthDayFormat = "m\"月\"d\"日\"";

		private const string JapaneseEraDateFormat = "[$-ja-JP]ggge\"年\"m\"月\"d\"日\"";

		private const string JapaneseEraShortDateFormat = "[$-ja-JP]ge.m.d";

		/// <summary>
		/// Sentinel that NextChar and PeekChar return once the read position passes end; the
		/// tokenizers map it to DateToken.End.
		/// </summary>
		private const char EndOfInput = '\uffff';

		private const string HourMinuteFormat = "h:mm";

		private const string HourMinuteSecondFormat = "h:mm:ss";

		private const string HourMinuteAmPmFormat = "h:mm AM/PM";

		private const string HourMinuteSecondAmPmFormat = "h:mm:ss AM/PM";

		private const string MinuteSecondFractionFormat = "mm:ss.0";

		private const string ElapsedHoursFormat = "[h]:mm:ss";

		private const string ChineseTimeSecondsFormat = "h\"时\"mm\"分\"ss\"秒\"";

		private const string JapaneseTimeSecondsFormat = "h\"時\"mm\"分\"ss\"秒\"";

		private const string ChineseTimeFormat = "h\"时\"mm\"分\"";

		private const string JapaneseTimeFormat = "h\"時\"mm\"分\"";

		private const string ChineseAmPmTimeSecondsFormat = "上午/下午h\"时\"mm\"分\"ss\"秒\"";

		private const string ChineseAmPmTimeFormat = "上午/下午h\"时\"mm\"分\"";

		private const string ShortDateTimeFormat = "m/d/yyyy h:mm";

		private const string YearFirstDateTimeFormat = "yyyy/m/d h:mm";

		/// <summary>
		/// One parser per thread: all parse state lives in instance fields, so one instance used by
		/// several threads at once would mix their inputs.
		/// </summary>
		[ThreadStatic]
		private static DateTimeParser instance;

		/// <summary>
		/// Formats that ParseText substitutes for InvariantFormats.e, obtained once from
		/// InvariantFormats.b for the en-US culture name.
		/// </summary>
		private static readonly InvariantFormats EnglishFormats = InvariantFormats.b("en-US");

		/// <summary>
		/// Lazily creates the calling thread's parser; because the backing field is thread-static,
		/// each thread sees and creates its own instance.
		/// </summary>
		public static DateTimeParser Instance
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				if (instance == null)
				{
					instance = new DateTimeParser();
				}
				return instance;
			}
		}

		/// <summary>
		/// Parses chars[start..last], both ends inclusive, and returns true with a serial and a
		/// number format on success. A range of one character or less returns false with General,
		/// so '5' alone never parses. Example: '3/4/2024' with en-US formats passes through N,
		/// D_Nd, DX_NN, D_NNd and DX_NNN, giving 2024-03-04 with 'm/d/yyyy'.
		/// </summary>
		public bool Parse(char[] chars, int start, int last, out double result, out string format, InvariantFormats activeFormats)
		{
			// Stored first because ParseLatin, ApplyResult and ParseEastAsian read the field
			// rather than the argument.
			formats = activeFormats;
			if (last - start <= 0 || chars.Length == 0)
			{
				result = 0.0;
				format = "General";
				return false;
			}
			// Reset must come before scanning, or flags left by an earlier call on this thread's
			// instance would steer the state machine.
			Reset();
			SetBuffer(chars, start, last);
			DateFormatPattern state = ParseLatin();
			// ValidateTime runs only when a time was read; it rejects overflowing am/pm times and
			// converts the hour to 24-hour form before ApplyResult adds it.
			if (state == DateFormatPattern.END && (!hasTime || ValidateTime()))
			{
				ApplyResult(activeFormats);
				format = OutputFormat;
				result = ParsedDate.ToOADate();
				// Dates below serial 61 are shifted down one day; e.g. 1900-01-31 gives ToOADate
				// 32 and is returned as 31. Time-only values have hasDate false and keep the base
				// 1899-12-30, which is serial 0.
				if (result < 61.0 && result > 1.0 && hasDate)
				{
					result -= 1.0;
				}
				return true;
			}
			// The East Asian grammar is tried only after the Latin one fails and only when cd is
			// true; Reset first clears flags such as hasDate and isPm that the failed attempt may
			// have set.
			if (activeFormats.cd)
			{
				Reset();
				if (ParseEastAsian(chars, start, last, out result, out format))
				{
					return true;
				}
			}
			format = "General";
			result = 0.0;
			return false;
		}

		/// <summary>
		/// Entry for a whole string: SetBuffer trims both ends, and the trimmed position and end
		/// are handed to Parse, which buffers that range again. InvariantFormats.e is replaced by
		/// the en-US formats before parsing.
		/// </summary>
		public bool ParseText(string text, out double result, out string format, InvariantFormats activeFormats)
		{
			char[] array = text.ToCharArray();
			SetBuffer(array, 0, array.Length - 1);
			format = "General";
			result = 0.0;
			if (ReferenceEquals(activeFormats, InvariantFormats.e))
			{
				activeFormats = EnglishFormats;
			}
			return Parse(buffer, position, end, out result, out format, activeFormats);
		}

		/// <summary>
		/// Runs the Latin date/time state machine over buffer and returns END when the whole input
		/// matched, ERROR otherwise. Each pass of the loop reads one token or separator and moves
		/// to the next state. States that validate a date or time store year/month/day or
		/// hour/minute/second and set datePattern or timePattern; after that a time may still
		/// follow a date, or a date a time.
		/// </summary>
		private DateFormatPattern ParseLatin()
		{
			// SetBuffer leaves position on the first character and NextChar increments before
			// reading, so stepping back makes the first read return that character.
			position--;
			DateFormatPattern state;
			DateToken token;
			int value;
			DateToken separator;
			// Saved so the fallback below can rescan from the beginning.
			int start = position;
			NextToken(out token, out value);
			switch (token)
			{
			case DateToken.NumberToken:
				state = DateFormatPattern.N;
				firstNumber = value;
				break;
			case DateToken.YearNumberOrTimeToken:
				state = DateFormatPattern.NL;
				firstNumber = value;
				break;
			case DateToken.MonthToken:
				hasDate = true;
				firstNumber = value;
				state = DateFormatPattern.D_M;
				break;
			default:
				state = DateFormatPattern.ERROR;
				break;
			}
			// Fallback when the first token was not a number, long number or month, e.g. input
			// that starts with a space: with skipSpaces true NextToken stops at the space and
			// reports UnknownToken, so the input is rescanned with spaces skipped. Only 'number,
			// optional separator, month name' with nothing after it is accepted here, dated in the
			// current year.
			if (state == DateFormatPattern.ERROR)
			{
				skipSpaces = false;
				position = start;
				NextToken(out token, out value);
				if (token == DateToken.NumberToken)
				{
					firstNumber = value;
					separator = NextSeparator();
					if (separator == DateToken.SEP_Date || separator == DateToken.SEP_Space || separator == DateToken.UnknownToken)
					{
						NextToken(out token, out value);
						if (token == DateToken.MonthToken)
						{
							hasDate = true;
							secondNumber = value;
							state = DateFormatPattern.DX_NM;
						}
					}
					NextToken(out token, out value);
					if (state == DateFormatPattern.DX_NM && token == DateToken.End)
					{
						// e.g. ' 5 may' gives day 5, month 5 of the current year, while ' 31 feb'
						// fails IsValidDate.
						if (IsValidDate(DateTime.Now.Year, secondNumber, firstNumber))
						{
							state = DateFormatPattern.END;
							datePattern = DateFormatPattern.DX_NM;
							year = DateTime.Now.Year;
							month = secondNumber;
							day = firstNumber;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
				}
			}
			// From here on NextToken steps over spaces between parts.
			skipSpaces = false;
			while (state != DateFormatPattern.ERROR && state != DateFormatPattern.END)
			{
				switch (state)
				{
				// A one- or two-digit number was read; the separator decides whether it starts a
				// date, a time or a 'number month-name' form.
				case DateFormatPattern.N:
					separator = NextSeparator();
					switch (separator)
					{
					case DateToken.SEP_Date:
						hasDate = true;
						state = DateFormatPattern.D_Nd;
						break;
					case DateToken.SEP_Space:
						state = DateFormatPattern.NS;
						break;
					case DateToken.SEP_Time:
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasTime = true;
						state = DateFormatPattern.T_Nt;
						break;
					case DateToken.End:
						// A lone number is neither a date nor a time.
						state = DateFormatPattern.ERROR;
						break;
					// e.g. '9 am': the number becomes the hour, and values above 12 are refused.
					case DateToken.Am:
						if (hasTime || firstNumber > 12)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						isAm = true;
						hasTime = true;
						state = DateFormatPattern.TX_N;
						break;
					case DateToken.Pm:
						if (hasTime || firstNumber > 12)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						state = DateFormatPattern.TX_N;
						isPm = true;
						hasTime = true;
						break;
					// A letter directly after the number, as in '5may', comes back as UnknownToken
					// with the letter unread, so the month name is read next.
					case DateToken.UnknownToken:
						NextToken(out token, out value);
						if (token != DateToken.MonthToken)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasDate = true;
						secondNumber = value;
						state = DateFormatPattern.DX_NM;
						break;
					}
					break;
				// A three- or four-digit number: with a date separator it must be a year of at
				// least 1900 and starts a year-first date; with ':' it is an hour, so elapsed
				// times such as '100:30' get through.
				case DateFormatPattern.NL:
					separator = NextSeparator();
					switch (separator)
					{
					case DateToken.SEP_Date:
						if (firstNumber < 1900)
						{
							state = DateFormatPattern.ERROR;
						}
						else
						{
							hasDate = true;
							state = DateFormatPattern.D_Y;
						}
						break;
					case DateToken.SEP_Time:
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						state = DateFormatPattern.T_Nt;
						hasTime = true;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				// 'number space' must be followed by a month name, as in '5 may'.
				case DateFormatPattern.NS:
					NextToken(out token, out value);
					if (token == DateToken.MonthToken)
					{
						hasDate = true;
						state = DateFormatPattern.DX_NM;
						secondNumber = value;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// After 'number /': a second number, a four-digit year giving a month/year form
				// (refused when cd is true), or a month name.
				case DateFormatPattern.D_Nd:
					NextToken(out token, out value);
					switch (token)
					{
					case DateToken.NumberToken:
						secondNumber = value;
						state = DateFormatPattern.DX_NN;
						break;
					case DateToken.YearNumberOrTimeToken:
						if (!formats.cd)
						{
							secondNumber = value;
							state = DateFormatPattern.DX_NY;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
						break;
					case DateToken.MonthToken:
						secondNumber = value;
						state = DateFormatPattern.DX_NM;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				// Month name first, as in 'may 5' or 'may-2024'; a space, a date separator or no
				// separator may come before the number.
				case DateFormatPattern.D_M:
					separator = NextSeparator();
					if (separator == DateToken.UnknownToken || separator == DateToken.SEP_Date || separator == DateToken.SEP_Space)
					{
						NextToken(out token, out value);
						if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
						{
							secondNumber = value;
							state = DateFormatPattern.DX_MN;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Year-first date such as '2024/3/15'.
				case DateFormatPattern.D_Y:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken)
					{
						secondNumber = value;
						state = DateFormatPattern.D_YM;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// After 'year/month': a date separator leads to the day. When cd is true, ending
				// here gives the first of that month, and a space followed by a number treats that
				// number as an hour.
				case DateFormatPattern.D_YM:
					separator = NextSeparator();
					if (separator == DateToken.SEP_Date)
					{
						state = DateFormatPattern.D_YMd;
					}
					else if (separator == DateToken.End && formats.cd && IsValidDate(firstNumber, secondNumber, 1))
					{
						datePattern = DateFormatPattern.DX_YM;
						year = firstNumber;
						month = secondNumber;
						day = 1;
						state = DateFormatPattern.END;
					}
					else
					{
						state = DateFormatPattern.ERROR;
						if (separator == DateToken.SEP_Space && formats.cd)
						{
							NextToken(out token, out value);
							if ((token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken) && !hasTime && IsValidDate(firstNumber, secondNumber, 1))
							{
								hasTime = true;
								datePattern = DateFormatPattern.DX_YM;
								year = firstNumber;
								month = secondNumber;
								day = 1;
								state = DateFormatPattern.T_N;
								firstNumber = value;
							}
						}
					}
					break;
				case DateFormatPattern.D_YMd:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken)
					{
						thirdNumber = value;
						state = DateFormatPattern.DX_YMN;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Two numbers such as '3/4': at end of input the readings are tried in order:
				// month/day in the current year, month/two-digit year (cd false), day/month in the
				// current year (cd true), then year/month (cd true). With en-US, '3/4' is March 4,
				// and '12/45' fails as month/day and becomes December 1945.
				case DateFormatPattern.DX_NN:
					separator = NextSeparator();
					switch (separator)
					{
					case DateToken.SEP_Space:
						state = DateFormatPattern.D_NNs;
						break;
					case DateToken.End:
						if (IsValidDate(DateTime.Now.Year, firstNumber, secondNumber))
						{
							datePattern = DateFormatPattern.DX_NN;
							year = DateTime.Now.Year;
							month = firstNumber;
							day = secondNumber;
							state = DateFormatPattern.END;
						}
						else if (!formats.cd && IsValidDate(ToFullYear(secondNumber), firstNumber, 1))
						{
							datePattern = DateFormatPattern.DX_MY;
							year = ToFullYear(secondNumber);
							month = firstNumber;
							day = 1;
							state = DateFormatPattern.END;
						}
						else if (formats.cd && IsValidDate(DateTime.Now.Year, secondNumber, firstNumber))
						{
							datePattern = DateFormatPattern.DX_NN;
							year = DateTime.Now.Year;
							month = secondNumber;
							day = firstNumber;
							state = DateFormatPattern.END;
						}
						else if (formats.cd && IsValidDate(ToFullYear(firstNumber), secondNumber, 1))
						{
							datePattern = DateFormatPattern.DX_MY;
							year = ToFullYear(firstNumber);
							month = secondNumber;
							day = 1;
							state = DateFormatPattern.END;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
						break;
					case DateToken.SEP_Date:
						state = DateFormatPattern.D_NNd;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				// Third number of a fully numeric date; its order is resolved in DX_NNN.
				case DateFormatPattern.D_NNd:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						thirdNumber = value;
						state = DateFormatPattern.DX_NNN;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Month name then number: read as a day in the current year when valid, otherwise
				// as a year, so 'may 5' is May 5 and 'may 45' is May 1, 1945.
				case DateFormatPattern.DX_MN:
					if (IsValidDate(DateTime.Now.Year, firstNumber, secondNumber))
					{
						datePattern = DateFormatPattern.DX_MD;
						year = DateTime.Now.Year;
						month = firstNumber;
						day = secondNumber;
					}
					else if (IsValidDate(ToFullYear(secondNumber), firstNumber, 1))
					{
						datePattern = DateFormatPattern.DX_MY;
						year = ToFullYear(secondNumber);
						month = firstNumber;
						day = 1;
					}
					else
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					separator = NextSeparator();
					switch (separator)
					{
					// ', ' after 'may 5' introduces a year, as in 'may 5, 2024'; a space
					// introduces a time.
					case DateToken.SEP_Comma:
						state = DateFormatPattern.D_MNc;
						break;
					case DateToken.End:
						state = DateFormatPattern.END;
						break;
					case DateToken.SEP_Space:
						state = DateFormatPattern.D_MNs;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				// Number then month name, e.g. '5-may': a date separator or space may introduce a
				// year, end of input uses the current year, and digits directly after the name, as
				// in '5may2024', are read as the year.
				case DateFormatPattern.DX_NM:
					separator = NextSeparator();
					switch (separator)
					{
					case DateToken.SEP_Date:
						state = DateFormatPattern.D_NMd;
						break;
					case DateToken.SEP_Space:
						state = DateFormatPattern.D_NMs;
						break;
					case DateToken.End:
						if (IsValidDate(DateTime.Now.Year, secondNumber, firstNumber))
						{
							datePattern = state;
							year = DateTime.Now.Year;
							month = secondNumber;
							day = firstNumber;
							state = DateFormatPattern.END;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
						break;
					case DateToken.UnknownToken:
						NextToken(out token, out value);
						if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
						{
							thirdNumber = value;
							state = DateFormatPattern.DX_NMY;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				case DateFormatPattern.D_NMd:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						thirdNumber = value;
						state = DateFormatPattern.DX_NMY;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// After '5 may ' the next number is ambiguous: if ':' or am/pm follows, it is an
				// hour and the date takes the current year ('5 may 10:30'); if a space or the end
				// follows, it is a year ('5 may 2024').
				case DateFormatPattern.D_NMs:
					NextToken(out token, out value);
					if (token != DateToken.NumberToken && token != DateToken.YearNumberOrTimeToken)
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					separator = NextSeparator();
					if (separator == DateToken.SEP_Time || separator == DateToken.Am || separator == DateToken.Pm)
					{
						if (hasTime || !IsValidDate(DateTime.Now.Year, secondNumber, firstNumber))
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						datePattern = DateFormatPattern.DX_NM;
						day = firstNumber;
						month = secondNumber;
						year = DateTime.Now.Year;
						hasTime = true;
						if (separator == DateToken.SEP_Time)
						{
							firstNumber = value;
							state = DateFormatPattern.T_Nt;
						}
						else if (token == DateToken.NumberToken && value < 13)
						{
							if (separator == DateToken.Am)
							{
								isAm = true;
							}
							else
							{
								isPm = true;
							}
							firstNumber = value;
							state = DateFormatPattern.TX_N;
						}
						else
						{
							state = DateFormatPattern.ERROR;
						}
					}
					else if (separator == DateToken.SEP_Space || separator == DateToken.End)
					{
						thirdNumber = value;
						state = DateFormatPattern.DX_NMY;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Month and four-digit year from 'm/yyyy'; the date is the first of the month, and
				// a following number starts a time.
				case DateFormatPattern.DX_NY:
					if (IsValidDate(secondNumber, firstNumber, 1))
					{
						month = firstNumber;
						year = secondNumber;
						day = 1;
					}
					else
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						firstNumber = value;
						state = DateFormatPattern.T_N;
						hasTime = true;
					}
					else if (token == DateToken.End)
					{
						datePattern = state;
						state = DateFormatPattern.END;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Three numbers: cd true reads year/month/day, en-AU and en-GB read
				// day/month/year, and any other language id reads month/day/year. '3/4/24' gives
				// March 4, 2024 for en-US and 3 April 2024 for en-GB; two-digit years pass through
				// ToFullYear.
				case DateFormatPattern.DX_NNN:
					if (formats.cd)
					{
						if (!IsValidDate(ToFullYear(firstNumber), secondNumber, thirdNumber))
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						year = ToFullYear(firstNumber);
						month = secondNumber;
						day = thirdNumber;
					}
					else if (formats.ce == InvariantFormats.LanguageCodeId.en_AU || formats.ce == InvariantFormats.LanguageCodeId.en_GB)
					{
						if (!IsValidDate(ToFullYear(thirdNumber), secondNumber, firstNumber))
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						year = ToFullYear(thirdNumber);
						month = secondNumber;
						day = firstNumber;
					}
					else
					{
						if (!IsValidDate(ToFullYear(thirdNumber), firstNumber, secondNumber))
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						year = ToFullYear(thirdNumber);
						month = firstNumber;
						day = secondNumber;
					}
					datePattern = state;
					// After a complete date only a time, starting with a number, or the end may
					// follow.
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasTime = true;
						firstNumber = value;
						state = DateFormatPattern.T_N;
					}
					else if (token == DateToken.End)
					{
						state = DateFormatPattern.END;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// '3/4 ' with more input after it: the DX_NN readings other than day/month are
				// tried, and a time must then follow.
				case DateFormatPattern.D_NNs:
					if (IsValidDate(DateTime.Now.Year, firstNumber, secondNumber))
					{
						datePattern = DateFormatPattern.DX_MD;
						year = DateTime.Now.Year;
						month = firstNumber;
						day = secondNumber;
					}
					else if (!formats.cd && IsValidDate(ToFullYear(secondNumber), firstNumber, 1))
					{
						datePattern = DateFormatPattern.DX_MY;
						year = ToFullYear(secondNumber);
						month = firstNumber;
						day = 1;
					}
					else if (formats.cd && IsValidDate(ToFullYear(firstNumber), secondNumber, 1))
					{
						datePattern = DateFormatPattern.DX_MY;
						year = ToFullYear(firstNumber);
						month = secondNumber;
						day = 1;
					}
					else
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
						}
						else
						{
							hasTime = true;
							firstNumber = value;
							state = DateFormatPattern.T_N;
						}
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Day, month name and year, as in '5-may-24', which gives 2024-05-05 and later the
				// 'd-mmm-yy' format.
				case DateFormatPattern.DX_NMY:
					if (!IsValidDate(ToFullYear(thirdNumber), secondNumber, firstNumber))
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					year = ToFullYear(thirdNumber);
					month = secondNumber;
					day = firstNumber;
					datePattern = state;
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasTime = true;
						firstNumber = value;
						state = DateFormatPattern.T_N;
					}
					else if (token == DateToken.End)
					{
						state = DateFormatPattern.END;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Year-first triple from '2024/3/15'; the year is used as written, so IsValidDate
				// refuses years below 1900.
				case DateFormatPattern.DX_YMN:
					if (!IsValidDate(firstNumber, secondNumber, thirdNumber))
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					year = firstNumber;
					month = secondNumber;
					day = thirdNumber;
					datePattern = state;
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasTime = true;
						firstNumber = value;
						state = DateFormatPattern.T_N;
					}
					else if (token == DateToken.End)
					{
						state = DateFormatPattern.END;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Month name, day and year from 'may 5, 24'; ToFullYear turns 24 into 2024.
				case DateFormatPattern.DX_MDC:
					if (!IsValidDate(ToFullYear(thirdNumber), firstNumber, secondNumber))
					{
						state = DateFormatPattern.ERROR;
						break;
					}
					year = ToFullYear(thirdNumber);
					month = firstNumber;
					day = secondNumber;
					datePattern = state;
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasTime = true;
						firstNumber = value;
						state = DateFormatPattern.T_N;
					}
					else if (token == DateToken.End)
					{
						state = DateFormatPattern.END;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				case DateFormatPattern.D_MNc:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						thirdNumber = value;
						state = DateFormatPattern.DX_MDC;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				case DateFormatPattern.D_MNs:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
						}
						else
						{
							hasTime = true;
							firstNumber = value;
							state = DateFormatPattern.T_N;
						}
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// A number read after a date is the hour; ':' or am/pm must come next.
				case DateFormatPattern.T_N:
					separator = NextSeparator();
					if (separator == DateToken.Am || separator == DateToken.Pm)
					{
						if (firstNumber > 12)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						if (separator == DateToken.Am)
						{
							isAm = true;
						}
						else
						{
							isPm = true;
						}
						hasTime = true;
						state = DateFormatPattern.TX_N;
					}
					else if (separator == DateToken.SEP_Time)
					{
						state = DateFormatPattern.T_Nt;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Second time number: the minute, or the seconds when a '.' fraction follows it.
				case DateFormatPattern.T_Nt:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						secondNumber = value;
						state = DateFormatPattern.T_NN;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Two numbers read: am/pm finishes a 12-hour time, ':' leads to seconds, '.' reads
				// a fraction once, and a space or the end finishes it. With a fraction, '12:34.5'
				// is read as 12 minutes 34.5 seconds.
				case DateFormatPattern.T_NN:
					separator = NextSeparator();
					switch (separator)
					{
					case DateToken.Am:
					case DateToken.Pm:
						if (firstNumber > 12)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						if (separator == DateToken.Am)
						{
							isAm = true;
						}
						else
						{
							isPm = true;
						}
						state = DateFormatPattern.TX_NN;
						break;
					case DateToken.SEP_Time:
						state = DateFormatPattern.T_NNt;
						break;
					case DateToken.SEP_Milli:
						fraction = ReadFraction();
						// A second fraction, or a '.' with no digit after it (ReadFraction returns
						// -1), fails.
						if (fraction < 0.0 || hasFraction)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasFraction = true;
						state = DateFormatPattern.T_NN;
						break;
					case DateToken.SEP_Space:
						state = DateFormatPattern.TX_NN;
						break;
					case DateToken.End:
						if (hasFraction)
						{
							minute = firstNumber;
							second = secondNumber;
							hour = 0;
						}
						else
						{
							hour = firstNumber;
							minute = secondNumber;
							second = 0;
						}
						timePattern = DateFormatPattern.TX_NN;
						state = DateFormatPattern.END;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				case DateFormatPattern.T_NNt:
					NextToken(out token, out value);
					if (token == DateToken.NumberToken || token == DateToken.YearNumberOrTimeToken)
					{
						if (hasFraction)
						{
							thirdNumber = (int)(fraction * Math.Pow(10.0, fractionDigits));
						}
						else
						{
							thirdNumber = value;
						}
						state = DateFormatPattern.T_NNN;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// Three numbers read: am/pm or a space finish the time, '.' reads fractional
				// seconds once, and the end stores hour, minute and second.
				case DateFormatPattern.T_NNN:
					separator = NextSeparator();
					switch (separator)
					{
					case DateToken.Am:
					case DateToken.Pm:
						if (firstNumber > 12)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						if (separator == DateToken.Am)
						{
							isAm = true;
						}
						else
						{
							isPm = true;
						}
						state = DateFormatPattern.TX_NNN;
						break;
					case DateToken.SEP_Milli:
						if (hasFraction)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						fraction = ReadFraction();
						if (fraction < 0.0)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasFraction = true;
						state = DateFormatPattern.T_NNN;
						break;
					case DateToken.End:
						timePattern = DateFormatPattern.TX_NNN;
						hour = firstNumber;
						minute = secondNumber;
						second = thirdNumber;
						state = DateFormatPattern.END;
						break;
					case DateToken.SEP_Space:
						state = DateFormatPattern.TX_NNN;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				// Commits the collected time: one number is an hour ('9 am'); two are hour:minute,
				// or minute:second when a fraction was read; three are hour:minute:second. A date
				// may still follow when none was read, as in '10:30 5/3/2024'.
				case DateFormatPattern.TX_N:
				case DateFormatPattern.TX_NN:
				case DateFormatPattern.TX_NNN:
					if (state == DateFormatPattern.TX_N)
					{
						hour = firstNumber;
						minute = 0;
						second = 0;
					}
					else if (state == DateFormatPattern.TX_NN)
					{
						if (hasFraction)
						{
							minute = firstNumber;
							second = secondNumber;
							hour = 0;
						}
						else
						{
							hour = firstNumber;
							minute = secondNumber;
							second = 0;
						}
					}
					else
					{
						hour = firstNumber;
						minute = secondNumber;
						second = thirdNumber;
					}
					timePattern = state;
					NextToken(out token, out value);
					switch (token)
					{
					case DateToken.NumberToken:
					case DateToken.YearNumberOrTimeToken:
						if (hasDate)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						firstNumber = value;
						// The number after a time restarts the date grammar at N or NL, depending
						// on its digit count.
						state = ((token == DateToken.NumberToken) ? DateFormatPattern.N : DateFormatPattern.NL);
						break;
					case DateToken.MonthToken:
						if (hasDate)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						hasDate = true;
						firstNumber = value;
						state = DateFormatPattern.D_M;
						break;
					case DateToken.End:
						state = DateFormatPattern.END;
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				}
			}
			return state;
		}

		/// <summary>
		/// Second grammar for input written with CJK suffixes (年, 月, 日, 时 or 時, 分, 秒), 上午/下午
		/// markers and Japanese era names or letters. It steps through states like ParseLatin but
		/// sets result and format directly in each final state. When k equals ja-JP the tokenizer
		/// accepts the Japanese characters and era tokens, otherwise the Chinese set.
		/// </summary>
		private bool ParseEastAsian(char[] chars, int start, int last, out double result, out string format)
		{
			SetBuffer(chars, start, last);
			DateFormatPattern state;
			DateToken token;
			int value;
			// Offset added to an era year; it stays -1 when no era was read, which is how the
			// final states tell Gregorian years from era years.
			int eraOffset = -1;
			result = 0.0;
			format = null;
			// Same step back as in ParseLatin, so the first read returns the first character.
			position--;
			NextEastAsianToken(out token, out value);
			switch (token)
			{
			case DateToken.EA_N:
				state = DateFormatPattern.EA_N;
				firstNumber = value;
				break;
			case DateToken.JP_Meiji_e:
			case DateToken.JP_Taisho_e:
			case DateToken.JP_Showa_e:
			case DateToken.JP_Heisei_e:
			case DateToken.JP_Reiwa_e:
				hasDate = true;
				state = DateFormatPattern.JP_ERA_e;
				eraOffset = value;
				break;
			case DateToken.JP_Meiji:
			case DateToken.JP_Taisho:
			case DateToken.JP_Showa:
			case DateToken.JP_Heisei:
			case DateToken.JP_Reiwa:
				hasDate = true;
				state = DateFormatPattern.JP_ERA;
				eraOffset = value;
				break;
			case DateToken.CN_AM:
			case DateToken.CN_PM:
				hasTime = true;
				state = DateFormatPattern.CN_TT;
				break;
			default:
				state = DateFormatPattern.ERROR;
				break;
			}
			skipSpaces = false;
			while (state != DateFormatPattern.ERROR && state != DateFormatPattern.END)
			{
				DateTime dateTime;
				switch (state)
				{
				// A number followed by a suffix: 年 starts a year-month-day date, 月 a month-day
				// date (not after an era), and 时 or 時 an hour.
				case DateFormatPattern.EA_N:
					NextEastAsianToken(out token, out value);
					switch (token)
					{
					case DateToken.SEP_YearSuff:
						if (hasTime)
						{
							state = DateFormatPattern.ERROR;
						}
						else
						{
							hasDate = true;
							state = DateFormatPattern.EA_Y;
						}
						break;
					case DateToken.SEP_MonthSuff:
						hasDate = true;
						state = ((eraOffset > 0 || hasTime) ? DateFormatPattern.ERROR : DateFormatPattern.EA_M);
						break;
					case DateToken.SEP_HourSuff:
						hasTime = true;
						state = ((eraOffset > 0) ? DateFormatPattern.ERROR : DateFormatPattern.EA_H);
						break;
					default:
						state = DateFormatPattern.ERROR;
						break;
					}
					break;
				case DateFormatPattern.JP_ERA:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.EA_N)
					{
						firstNumber = value;
						state = DateFormatPattern.EA_N;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				// 上午 or 下午 must be followed by an hour from 1 to 12; the tokenizer already set
				// isAm or isPm when it read the marker.
				case DateFormatPattern.CN_TT:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.EA_N && value < 13 && value > 0)
					{
						firstNumber = value;
						state = DateFormatPattern.EA_N;
					}
					else
					{
						state = DateFormatPattern.ERROR;
					}
					break;
				case DateFormatPattern.EA_Y:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.EA_N)
					{
						secondNumber = value;
						NextEastAsianToken(out token, out value);
						if (token == DateToken.SEP_MonthSuff)
						{
							state = DateFormatPattern.EA_YM;
							break;
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				case DateFormatPattern.EA_M:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.EA_N)
					{
						secondNumber = value;
						NextEastAsianToken(out token, out value);
						if (token == DateToken.SEP_DaySuff)
						{
							state = DateFormatPattern.EA_MD;
							break;
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				// Year and month read: a day with 日 completes the date, or, with no era, the input
				// may end here, e.g. '2024年3月' gives 1 March 2024.
				case DateFormatPattern.EA_YM:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.EA_N)
					{
						thirdNumber = value;
						NextEastAsianToken(out token, out value);
						if (token == DateToken.SEP_DaySuff)
						{
							state = DateFormatPattern.EA_YMD;
							break;
						}
					}
					else if (token == DateToken.End && eraOffset < 0 && IsValidDate(ToFullYear(firstNumber), secondNumber, 1))
					{
						dateTime = new DateTime(ToFullYear(firstNumber), secondNumber, 1);
						result = dateTime.ToOADate();
						format = "yyyy\"年\"m\"月\"";
						state = DateFormatPattern.END;
						break;
					}
					state = DateFormatPattern.ERROR;
					break;
				// Month and day without a year take the current year.
				case DateFormatPattern.EA_MD:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.End)
					{
						DateTime now = DateTime.Now;
						int currentYear = now.Year;
						if (IsValidDate(currentYear, firstNumber, secondNumber))
						{
							now = new DateTime(currentYear, firstNumber, secondNumber);
							result = now.ToOADate();
							format = "m\"月\"d\"日\"";
							state = DateFormatPattern.END;
							break;
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				// Without an era the year goes through ToFullYear; with an era the era year must
				// be 1 to 99 and is added to eraOffset, e.g. an era token with offset 1988
				// followed by '31年4月30日' gives 2019-04-30.
				case DateFormatPattern.EA_YMD:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.End)
					{
						if (eraOffset < 0)
						{
							if (IsValidDate(ToFullYear(firstNumber), secondNumber, thirdNumber))
							{
								dateTime = new DateTime(ToFullYear(firstNumber), secondNumber, thirdNumber);
								result = dateTime.ToOADate();
								format = "yyyy\"年\"m\"月\"d\"日\"";
								state = DateFormatPattern.END;
								break;
							}
							state = DateFormatPattern.ERROR;
							break;
						}
						if (firstNumber > 99 || firstNumber < 1)
						{
							state = DateFormatPattern.ERROR;
							break;
						}
						if (eraOffset > 0 && IsValidDate(firstNumber + eraOffset, secondNumber, thirdNumber))
						{
							dateTime = new DateTime(firstNumber + eraOffset, secondNumber, thirdNumber);
							result = dateTime.ToOADate();
							format = "[$-ja-JP]ggge\"年\"m\"月\"d\"日\"";
							state = DateFormatPattern.END;
							break;
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				// The hour must be below 24, then a minute below 60 followed by 分.
				case DateFormatPattern.EA_H:
					if (firstNumber < 24)
					{
						NextEastAsianToken(out token, out value);
						if (token == DateToken.EA_N && value < 60)
						{
							secondNumber = value;
							NextEastAsianToken(out token, out value);
							if (token == DateToken.SEP_MinuteSuff)
							{
								state = DateFormatPattern.EA_HM;
								break;
							}
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				// At the end of input the time is built on 1899-12-31, so its serial is 1 plus the
				// day fraction, and the final shift removes the 1. A number below 60 followed by 秒
				// adds seconds. e.g. '下午2时30分' gives hour 14, serial 1.6042, returned as 0.6042.
				case DateFormatPattern.EA_HM:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.End)
					{
						// 12-hour rule: 下午 adds 12 except to 12, and 12 with 上午 becomes 0.
						if (isPm && firstNumber != 12)
						{
							firstNumber += 12;
						}
						if (isAm && firstNumber == 12)
						{
							firstNumber = 0;
						}
						dateTime = new DateTime(1899, 12, 31);
						dateTime = dateTime.AddHours(firstNumber);
						ParsedDate = dateTime.AddMinutes(secondNumber);
						result = ParsedDate.ToOADate();
						// ja-JP gets the 時 format; other cultures get the 时 format, prefixed with
						// 上午/下午 when a marker was read.
						format = ((!(formats.k == "ja-JP")) ? ((isAm || isPm) ? "上午/下午h\"时\"mm\"分\"" : "h\"时\"mm\"分\"") : "h\"時\"mm\"分\"");
						state = DateFormatPattern.END;
						break;
					}
					if (token == DateToken.EA_N && value < 60)
					{
						thirdNumber = value;
						NextEastAsianToken(out token, out value);
						if (token == DateToken.SEP_SecondSuff)
						{
							state = DateFormatPattern.EA_HMS;
							break;
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				case DateFormatPattern.EA_HMS:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.End)
					{
						if (isPm && firstNumber != 12)
						{
							firstNumber += 12;
						}
						if (isAm && firstNumber == 12)
						{
							firstNumber = 0;
						}
						dateTime = new DateTime(1899, 12, 31);
						dateTime = dateTime.AddHours(firstNumber);
						dateTime = dateTime.AddMinutes(secondNumber);
						ParsedDate = dateTime.AddSeconds(thirdNumber);
						result = ParsedDate.ToOADate();
						format = ((!(formats.k == "ja-JP")) ? ((isAm || isPm) ? "上午/下午h\"时\"mm\"分\"ss\"秒\"" : "h\"时\"mm\"分\"ss\"秒\"") : "h\"時\"mm\"分\"ss\"秒\"");
						state = DateFormatPattern.END;
						break;
					}
					state = DateFormatPattern.ERROR;
					break;
				// Era-letter form such as 'H31.4.30': era year 1 to 99, '.', month, '.', day, then
				// the end; the year is the era year plus eraOffset.
				case DateFormatPattern.JP_ERA_e:
					NextEastAsianToken(out token, out value);
					if (token == DateToken.EA_N && value < 100 && value > 0)
					{
						firstNumber = value;
						NextEastAsianToken(out token, out value);
						if (token == DateToken.SEP_Point)
						{
							NextEastAsianToken(out token, out value);
							if (token == DateToken.EA_N)
							{
								secondNumber = value;
								NextEastAsianToken(out token, out value);
								if (token == DateToken.SEP_Point)
								{
									NextEastAsianToken(out token, out value);
									if (token == DateToken.EA_N)
									{
										thirdNumber = value;
										NextEastAsianToken(out token, out value);
										if (token == DateToken.End && eraOffset > 0 && IsValidDate(firstNumber + eraOffset, secondNumber, thirdNumber))
										{
											dateTime = new DateTime(firstNumber + eraOffset, secondNumber, thirdNumber);
											result = dateTime.ToOADate();
											format = "[$-ja-JP]ge.m.d";
											state = DateFormatPattern.END;
											break;
										}
									}
								}
							}
						}
					}
					state = DateFormatPattern.ERROR;
					break;
				default:
					state = DateFormatPattern.ERROR;
					break;
				}
			}
			// Same shift as in Parse for serials below 61; for the time states it also removes the
			// 1 from the 1899-12-31 base, leaving only the day fraction.
			if (state == DateFormatPattern.END)
			{
				if (result < 61.0)
				{
					result -= 1.0;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clears the flags that steer both state machines and restores skipSpaces to true for the
		/// first token.
		/// </summary>
		private void Reset()
		{
			hasFraction = false;
			fractionDigits = 0;
			isPm = false;
			isAm = false;
			hasDate = false;
			hasTime = false;
			timeOverflow = false;
			skipSpaces = true;
		}

		/// <summary>
		/// Turns the committed parts into ParsedDate and picks OutputFormat: the date shape chooses
		/// the date format, then a time replaces it with a time format, or with a date-time format
		/// when both were read. Time-only values are built on 1899-12-30, serial 0, so the result
		/// is just the time plus whole days for hours above 23.
		/// </summary>
		private void ApplyResult(InvariantFormats activeFormats)
		{
			if (hasDate)
			{
				switch (datePattern)
				{
				// Day and month with no year: 'd-mmm', except that two plain numbers with cd true
				// get the 月日 format.
				case DateFormatPattern.DX_NN:
				case DateFormatPattern.DX_NM:
				case DateFormatPattern.DX_MD:
					OutputFormat = "d-mmm";
					if (datePattern == DateFormatPattern.DX_NN && activeFormats.cd)
					{
						OutputFormat = "m\"月\"d\"日\"";
					}
					break;
				case DateFormatPattern.DX_NY:
				case DateFormatPattern.DX_MY:
				case DateFormatPattern.DX_YM:
					OutputFormat = "mmm-yy";
					break;
				// Fully numeric dates follow the culture: year-first when cd is true, 'd/mm/yyyy'
				// for en-AU, 'dd/mm/yyyy' for en-GB, else 'm/d/yyyy'.
				case DateFormatPattern.DX_NNN:
				case DateFormatPattern.DX_YMN:
					OutputFormat = "m/d/yyyy";
					if (activeFormats.cd)
					{
						OutputFormat = "yyyy/m/d";
						break;
					}
					if (formats.ce == InvariantFormats.LanguageCodeId.en_AU)
					{
						OutputFormat = "d/mm/yyyy";
						break;
					}
					if (formats.ce == InvariantFormats.LanguageCodeId.en_GB)
					{
						OutputFormat = "dd/mm/yyyy";
					}
					break;
				case DateFormatPattern.DX_NMY:
				case DateFormatPattern.DX_MDC:
					OutputFormat = "d-mmm-yy";
					break;
				default:
					return;
				}
				ParsedDate = new DateTime(year, month, day);
			}
			if (!hasTime)
			{
				return;
			}
			if (timePattern == DateFormatPattern.TX_N)
			{
				OutputFormat = "h:mm AM/PM";
			}
			else if (timePattern == DateFormatPattern.TX_NN)
			{
				if (isPm || isAm)
				{
					OutputFormat = "h:mm AM/PM";
				}
				else
				{
					OutputFormat = "h:mm";
				}
			}
			else if (timePattern == DateFormatPattern.TX_NNN)
			{
				if (isPm || isAm)
				{
					OutputFormat = "h:mm:ss AM/PM";
				}
				else
				{
					OutputFormat = "h:mm:ss";
				}
			}
			else
			{
				return;
			}
			// Hours above 23, which ValidateTime allows when no am/pm was given, need an
			// elapsed-hours format; e.g. '25:30' gives 1.0625 shown as '[h]:mm:ss'.
			if (hour > 23)
			{
				OutputFormat = "[h]:mm:ss";
			}
			// A date with a time shows both, unless a part overflowed, which falls back to
			// General.
			if (hasDate)
			{
				if (timeOverflow)
				{
					OutputFormat = "General";
				}
				else if (activeFormats.cd)
				{
					OutputFormat = "yyyy/m/d h:mm";
				}
				else
				{
					OutputFormat = "m/d/yyyy h:mm";
				}
			}
			// Minute or second overflow with an hour below 24, e.g. '10:75', also falls back to
			// General; the parts still add up, so '10:75' becomes 11:15.
			if (timeOverflow && hour < 24)
			{
				OutputFormat = "General";
			}
			// A fraction always ends with 'mm:ss.0', replacing any choice above.
			if (hasFraction)
			{
				OutputFormat = "mm:ss.0";
			}
			if (!hasDate)
			{
				ParsedDate = new DateTime(1899, 12, 30);
			}
			ParsedDate = ParsedDate.AddHours(hour);
			ParsedDate = ParsedDate.AddMinutes(minute);
			ParsedDate = ParsedDate.AddSeconds(second);
			// e.g. a fraction of 0.5 adds 500 milliseconds.
			if (hasFraction)
			{
				ParsedDate = ParsedDate.AddMilliseconds(fraction * 1000.0);
			}
		}

		/// <summary>
		/// Reads the next number or word. A digit run gives NumberToken for one or two digits and
		/// YearNumberOrTimeToken for three digits of at least 100 or four of at least 1000;
		/// otherwise it stays UnknownToken, so '2024' is a year and '012' or '12345' are unknown.
		/// Three or more letters that ParseMonthName recognizes give MonthToken with the month
		/// number as value.
		/// </summary>
		private void NextToken(out DateToken token, out int value)
		{
			value = 0;
			char c = NextChar();
			if (c == '\uffff')
			{
				token = DateToken.End;
				return;
			}
			token = DateToken.UnknownToken;
			while (true)
			{
				if (IsDigit(c))
				{
					// Subtracting 48, the code of '0', gives the digit's value.
					value = c - 48;
					int num = position;
					while (IsDigit(PeekChar(1)))
					{
						c = NextChar();
						int num2 = c - 48;
						value = value * 10 + num2;
					}
					// position - num counts the digits after the first, so 3 means a four-digit
					// number.
					if (position - num == 3 && value >= 1000)
					{
						token = DateToken.YearNumberOrTimeToken;
						return;
					}
					if (position - num == 2 && value >= 100)
					{
						token = DateToken.YearNumberOrTimeToken;
						return;
					}
					if (position - num < 2)
					{
						token = DateToken.NumberToken;
					}
					return;
				}
				// Spaces are stepped over only while skipSpaces is false; with it set, a space
				// ends the scan and yields UnknownToken.
				if (!IsSpace(c) || skipSpaces)
				{
					break;
				}
				c = NextChar();
			}
			if (c == '\uffff')
			{
				token = DateToken.End;
				return;
			}
			if (!IsLetter(c))
			{
				return;
			}
			int num3 = position;
			while (IsLetter(PeekChar(1)))
			{
				NextChar();
			}
			if (position - num3 > 1)
			{
				// The letters occupy buffer[num3..position], both ends inclusive.
				value = ParseMonthName(buffer, num3, position);
				if (value != -1)
				{
					token = DateToken.MonthToken;
				}
			}
		}

		/// <summary>
		/// Tokenizer for ParseEastAsian: digit runs of any length become EA_N, suffix characters
		/// become the SEP_ tokens, and era markers return their year offset as value. The ja-JP
		/// branch accepts era letters, two-character era names and '.', while the other branch
		/// accepts 上午/下午 and sets isAm or isPm as it reads them. Spaces are skipped only while
		/// skipSpaces is true, which ParseEastAsian allows just for the first token.
		/// </summary>
		private void NextEastAsianToken(out DateToken token, out int value)
		{
			value = 0;
			char c = NextChar();
			if (c == '\uffff')
			{
				token = DateToken.End;
				return;
			}
			token = DateToken.UnknownToken;
			if (formats.k == "ja-JP")
			{
				while (true)
				{
					if (IsDigit(c))
					{
						value = c - 48;
						while (IsDigit(PeekChar(1)))
						{
							c = NextChar();
							int num = c - 48;
							value = value * 10 + num;
						}
						token = DateToken.EA_N;
						return;
					}
					switch (c)
					{
					case '\uffff':
						token = DateToken.End;
						return;
					case '.':
						token = DateToken.SEP_Point;
						return;
					// Letters arrive lowercased from NextChar; each era letter returns the offset
					// that is later added to the era year that follows.
					case 'M':
					case 'm':
						token = DateToken.JP_Heisei_e;
						value = 1867;
						return;
					case 'T':
					case 't':
						token = DateToken.JP_Taisho_e;
						value = 1911;
						return;
					case 'S':
					case 's':
						token = DateToken.JP_Showa_e;
						value = 1925;
						return;
					case 'H':
					case 'h':
						token = DateToken.JP_Heisei_e;
						value = 1988;
						return;
					case 'R':
					case 'r':
						token = DateToken.JP_Reiwa_e;
						value = 2018;
						return;
					// Two-character era names: the second character is checked, and if it differs
					// the token stays UnknownToken with both characters consumed.
					case '明':
						c = NextChar();
						if (c == '\u6cbb')
						{
							token = DateToken.JP_Meiji;
							value = 1867;
						}
						return;
					case '大':
						c = NextChar();
						if (c == '\u6b63')
						{
							token = DateToken.JP_Taisho;
							value = 1911;
						}
						return;
					case '昭':
						c = NextChar();
						if (c == '\u548c')
						{
							token = DateToken.JP_Showa;
							value = 1925;
						}
						return;
					case '平':
						c = NextChar();
						if (c == '\u6210')
						{
							token = DateToken.JP_Heisei;
							value = 1988;
						}
						return;
					case '令':
						c = NextChar();
						if (c == '\u548c')
						{
							token = DateToken.JP_Reiwa;
							value = 2018;
						}
						return;
					case '年':
						token = DateToken.SEP_YearSuff;
						return;
					case '月':
						token = DateToken.SEP_MonthSuff;
						return;
					case '日':
						token = DateToken.SEP_DaySuff;
						return;
					case '時':
						token = DateToken.SEP_HourSuff;
						return;
					case '分':
						token = DateToken.SEP_MinuteSuff;
						return;
					case '秒':
						token = DateToken.SEP_SecondSuff;
						return;
					case ' ':
						break;
					default:
						token = DateToken.UnknownToken;
						return;
					}
					if (!skipSpaces)
					{
						break;
					}
					c = NextChar();
				}
				token = DateToken.UnknownToken;
				return;
			}
			while (true)
			{
				if (IsDigit(c))
				{
					value = c - 48;
					while (IsDigit(PeekChar(1)))
					{
						c = NextChar();
						int num2 = c - 48;
						value = value * 10 + num2;
					}
					token = DateToken.EA_N;
					return;
				}
				switch (c)
				{
				case '\uffff':
					token = DateToken.End;
					return;
				case '上':
					c = NextChar();
					if (c == '午')
					{
						token = DateToken.CN_AM;
						isAm = true;
					}
					return;
				case '下':
					c = NextChar();
					if (c == '午')
					{
						token = DateToken.CN_PM;
						isPm = true;
					}
					return;
				case '年':
					token = DateToken.SEP_YearSuff;
					return;
				case '月':
					token = DateToken.SEP_MonthSuff;
					return;
				case '日':
					token = DateToken.SEP_DaySuff;
					return;
				case '时':
					token = DateToken.SEP_HourSuff;
					return;
				case '分':
					token = DateToken.SEP_MinuteSuff;
					return;
				case '秒':
					token = DateToken.SEP_SecondSuff;
					return;
				case ' ':
					break;
				default:
					token = DateToken.UnknownToken;
					return;
				}
				if (!skipSpaces)
				{
					break;
				}
				c = NextChar();
			}
			token = DateToken.UnknownToken;
		}

		/// <summary>
		/// Skips spaces and classifies the next character: '/' or '-' is a date separator, ':' a
		/// time separator, '.' a fraction marker, ', ' a comma, and 'am' or 'pm' a marker only when
		/// a space comes before it, as in '9 am'. Any other character is unread and gives SEP_Space
		/// if spaces were skipped, otherwise UnknownToken, so the next NextToken starts on it.
		/// </summary>
		private DateToken NextSeparator()
		{
			char c = NextChar();
			while (IsSpace(c))
			{
				c = NextChar();
			}
			DateToken result;
			switch (c)
			{
			case '\uffff':
				result = DateToken.End;
				break;
			case '/':
			case '-':
				result = DateToken.SEP_Date;
				break;
			case ':':
				result = DateToken.SEP_Time;
				break;
			case '.':
				result = DateToken.SEP_Milli;
				break;
			case ',':
				// A comma counts only when a space follows it; that space is consumed with it.
				if (PeekChar(1) == ' ')
				{
					result = DateToken.SEP_Comma;
					NextChar();
				}
				else
				{
					result = DateToken.UnknownToken;
				}
				break;
			case 'a':
				if (PeekChar(1) == 'm' || PeekChar(1) == 'M')
				{
					// '9am' with no space before the marker gives UnknownToken.
					if (buffer[position - 1] != ' ')
					{
						result = DateToken.UnknownToken;
					}
					else
					{
						result = DateToken.Am;
						NextChar();
					}
				}
				else
				{
					// Not am/pm: the 'a' is unread so a word such as 'aug' can be read as a month.
					position--;
					result = DateToken.UnknownToken;
				}
				break;
			case 'p':
				if (PeekChar(1) == 'm' || PeekChar(1) == 'M')
				{
					if (buffer[position - 1] != ' ')
					{
						result = DateToken.UnknownToken;
					}
					else
					{
						result = DateToken.Pm;
						NextChar();
					}
				}
				else
				{
					position--;
					result = DateToken.UnknownToken;
				}
				break;
			default:
				result = (IsSpace(buffer[position - 1]) ? DateToken.SEP_Space : DateToken.UnknownToken);
				position--;
				break;
			}
			return result;
		}

		/// <summary>
		/// Reads the digits after '.', skipping spaces, and returns them as a fraction of one:
		/// '.25' gives 25 / 10^2 = 0.25. Returns -1 when no digit follows; fractionDigits keeps the
		/// digit count.
		/// </summary>
		private double ReadFraction()
		{
			char c = NextChar();
			while (c == ' ')
			{
				c = NextChar();
			}
			if (IsDigit(c))
			{
				fractionDigits++;
				long num = c - 48;
				while (IsDigit(PeekChar(1)))
				{
					fractionDigits++;
					num = num * 10 + NextChar() - 48;
				}
				return (double)num / Math.Pow(10.0, fractionDigits);
			}
			return -1.0;
		}

		private bool IsDigit(char c)
		{
			return c >= '0' && c <= '9';
		}

		/// <summary>
		/// U+FEFF counts as a space as well.
		/// </summary>
		private bool IsSpace(char c)
		{
			if (c != ' ')
			{
				return c == '\ufeff';
			}
			return true;
		}

		private bool IsLetter(char c)
		{
			if (c >= 'a' && c <= 'z')
			{
				return true;
			}
			return c >= 'A' && c <= 'Z';
		}

		/// <summary>
		/// Range checks for a Gregorian date: year 1900 to 9999, month 1 to 12, day up to 30 in
		/// April, June, September and November and up to 28 or 29 in February; e.g. (2023, 2, 29)
		/// fails and (2024, 2, 29) passes.
		/// </summary>
		private bool IsValidDate(int yearValue, int monthValue, int dayValue)
		{
			if (yearValue < 1900 || yearValue > 9999 || monthValue < 1 || monthValue > 12 || dayValue < 1 || dayValue > 31)
			{
				return false;
			}
			switch (monthValue)
			{
			case 2:
			case 4:
			case 6:
			case 9:
			case 11:
				if (monthValue != 2 && dayValue > 30)
				{
					return false;
				}
				if (monthValue == 2)
				{
					if (dayValue > 29)
					{
						return false;
					}
					if (dayValue > 28 && !IsLeapYear(yearValue))
					{
						return false;
					}
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// Sets timeOverflow when the hour is above 23, the minute above 59 or the second above 59.
		/// Fails when the minute overflows after the hour did, when the second overflows after
		/// either did, or when any overflow comes with am/pm. Otherwise pm adds 12 unless the hour
		/// is 12, and 12 am becomes 0, so '12:15 am' gives 0:15 and '1:00 pm' gives 13:00.
		/// </summary>
		private bool ValidateTime()
		{
			if (hour > 23)
			{
				timeOverflow = true;
			}
			if (timeOverflow && minute > 59)
			{
				return false;
			}
			if (minute > 59)
			{
				timeOverflow = true;
			}
			if (timeOverflow && second > 59)
			{
				return false;
			}
			if (second > 59)
			{
				timeOverflow = true;
			}
			if (!timeOverflow || (!isPm && !isAm))
			{
				if (isPm && hour != 12)
				{
					hour += 12;
				}
				if (isAm && hour == 12)
				{
					hour = 0;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gregorian rule: divisible by 4, except century years not divisible by 400, so 1900 is
		/// not a leap year and 2000 is.
		/// </summary>
		private bool IsLeapYear(int yearValue)
		{
			if (yearValue % 4 == 0)
			{
				if (yearValue % 100 != 0)
				{
					return true;
				}
				return yearValue % 400 == 0;
			}
			return false;
		}

		/// <summary>
		/// Two-digit years pivot at 30: 0 to 29 become 2000 to 2029 and 30 to 99 become 1930 to
		/// 1999; three or more digits stay as written, e.g. 24 gives 2024 and 45 gives 1945.
		/// </summary>
		private int ToFullYear(int yearValue)
		{
			if (yearValue > 99)
			{
				return yearValue;
			}
			if (yearValue > 29)
			{
				return 1900 + yearValue;
			}
			return 2000 + yearValue;
		}

		/// <summary>
		/// Points the scanner at chars[start..last], inclusive, then moves position past leading
		/// characters at or above U+FEFF and moves end back over trailing spaces and such
		/// characters. An empty array or a reversed range returns without changing the previous
		/// buffer, position or end.
		/// </summary>
		private void SetBuffer(char[] chars, int start, int last)
		{
			if (chars.Length == 0 || last - start < 0)
			{
				return;
			}
			buffer = chars;
			position = start;
			end = last;
			while (buffer[position] >= '\ufeff')
			{
				position++;
				if (position > end)
				{
					return;
				}
			}
			while (buffer[end] == ' ' || buffer[end] >= '\ufeff')
			{
				end--;
				if (end < position)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Advances and returns the character with A to Z lowercased by adding 32, or the end
		/// sentinel once past end.
		/// </summary>
		private char NextChar()
		{
			position++;
			if (position > end)
			{
				return '\uffff';
			}
			if (buffer[position] >= 'A' && buffer[position] <= 'Z')
			{
				return (char)(buffer[position] + 32);
			}
			return buffer[position];
		}

		/// <summary>
		/// Looks ahead without moving or lowercasing, which is why callers test both 'm' and 'M'.
		/// </summary>
		private char PeekChar(int offset)
		{
			if (position + offset > end)
			{
				return '\uffff';
			}
			return buffer[position + offset];
		}

		/// <summary>
		/// Returns the month number 1 to 12 for the name in a[b..c], inclusive, or -1. The word is
		/// copied, lowercased, must be 3 to 9 letters long and must match the start of a full month
		/// name, so 'sep', 'sept' and 'september' give 9 and 'febr' gives 2, while 'mayo' fails
		/// because 'may' needs exactly three letters.
		/// </summary>
		public int ParseMonthName(char[] a, int b, int c)
		{
			int num = c - b + 1;
			if (num > 9 || num < 3)
			{
				return -1;
			}
			char[] array = new char[c - b + 1];
			Array.Copy(a, b, array, 0, c - b + 1);
			c -= b;
			b = 0;
			for (int i = b; i < c + 1; i++)
			{
				if (array[i] >= 'A' && array[i] <= 'Z')
				{
					// Adding ' ' (32) lowercases A to Z.
					array[i] += ' ';
				}
			}
			if (array[b] == 'j')
			{
				// Starts at index 2 because 'j' and 'a' are already matched; num < 8 keeps the
				// loop inside january.
				if (array[b + 1] == 'a' && num < 8)
				{
					for (int j = 2; j < num; j++)
					{
						if (array[b + j] != january[j])
						{
							return -1;
						}
					}
					return 1;
				}
				// Accepts 'jun', 'june', 'jul' and 'july'; a third letter other than n or l falls
				// through to -1.
				if (array[b + 1] == 'u' && num < 5)
				{
					if (array[b + 2] == 'n')
					{
						if (num == 4 && array[b + 3] != 'e')
						{
							return -1;
						}
						return 6;
					}
					if (array[b + 2] == 'l')
					{
						if (num == 4 && array[b + 3] != 'y')
						{
							return -1;
						}
						return 7;
					}
				}
			}
			else
			{
				if (array[b] == 'f')
				{
					if (num > 8)
					{
						return -1;
					}
					for (int k = 1; k < num; k++)
					{
						if (array[b + k] != february[k])
						{
							return -1;
						}
					}
					return 2;
				}
				if (array[b] == 'm')
				{
					if (array[b + 1] == 'a')
					{
						if (array[b + 2] == 'y' && num == 3)
						{
							return 5;
						}
						if (array[b + 2] == 'r' && num < 6)
						{
							for (int l = 3; l < num; l++)
							{
								if (array[b + l] != march[l])
								{
									return -1;
								}
							}
							return 3;
						}
					}
				}
				else if (array[b] == 'a')
				{
					if (array[b + 1] == 'p' && num < 6)
					{
						for (int m = 2; m < num; m++)
						{
							if (array[b + m] != april[m])
							{
								return -1;
							}
						}
						return 4;
					}
					if (array[b + 1] == 'u' && num < 7)
					{
						for (int n = 2; n < num; n++)
						{
							if (array[b + n] != august[n])
							{
								return -1;
							}
						}
						return 8;
					}
				}
				else
				{
					// At most 9 letters reach this point, the length of september, so the loop
					// stays inside the array.
					if (array[b] == 's')
					{
						for (int num2 = 1; num2 < num; num2++)
						{
							if (array[b + num2] != september[num2])
							{
								return -1;
							}
						}
						return 9;
					}
					if (array[b] == 'o')
					{
						if (num > 7)
						{
							return -1;
						}
						for (int num3 = 1; num3 < num; num3++)
						{
							if (array[b + num3] != october[num3])
							{
								return -1;
							}
						}
						return 10;
					}
					if (array[b] == 'n')
					{
						if (num > 8)
						{
							return -1;
						}
						for (int num4 = 1; num4 < num; num4++)
						{
							if (array[b + num4] != november[num4])
							{
								return -1;
							}
						}
						return 11;
					}
					if (array[b] == 'd')
					{
						if (num > 8)
						{
							return -1;
						}
						for (int num5 = 1; num5 < num; num5++)
						{
							if (array[b + num5] != december[num5])
							{
								return -1;
							}
						}
						return 12;
					}
				}
			}
			return -1;
		}
	}
}

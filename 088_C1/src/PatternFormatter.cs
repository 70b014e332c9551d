/*
 * Turns a numeric format string into a template and a set of layout settings for rendering one
 * number. The format string is either a standard letter with an optional precision or a custom
 * pattern of '0', '#', ',', '.', '%' and exponent placeholders. Initialize resets every setting
 * and then either dispatches on the first letter to one Build method or runs BuildCustom. Each
 * builder appends literal text and the marker characters U+0001 (integer digits), U+0002 (fraction
 * digits) and U+0003 (exponent) to Output, and fills the digit counts, separators, sign placement
 * and exponent symbols that the read-only properties expose. The sign flag given to the
 * constructor picks the sign-dependent prefix and suffix and never changes, so one instance serves
 * one sign.
 */
using System.Collections;
using System.Text;
using System.Globalization;

internal class PatternFormatter
{
	/// <summary>
	/// Until Initialize runs, the instance reports IsDefault true, uses the current culture's
	/// number format, holds an empty template and uses the one-element zero group-size array.
	/// </summary>
	internal PatternFormatter(FormatContext a, bool b)
	{
		this.context = a;
		this.negative = b;
		this.numberFormat = CultureInfo.CurrentCulture.NumberFormat;
		this.output = new StringBuilder();
		this.groupSizes = this.defaultGroupSizes;
		this.isDefault = true;
	}
	/// <summary>
	/// Holds the template built by the last Initialize call: literal text interleaved with the
	/// marker characters, each marker appearing at most once.
	/// </summary>
	internal StringBuilder Output
	{
		get
		{
			return this.output;
		}
	}
	internal int MaxDigits
	{
		get
		{
			return this.maxDigits;
		}
	}
	/// <summary>
	/// Minimum number of integer digits; for D and X it is the requested width. MaxDigits is the
	/// cap: 29 for most standard formats, 16 for hex, and the placeholder count for custom
	/// patterns.
	/// </summary>
	internal int DigitCount
	{
		get
		{
			return this.digitCount;
		}
	}
	internal int FractionDigits
	{
		get
		{
			return this.fractionDigits;
		}
	}
	/// <summary>
	/// Fraction digits that must be printed, out of the FractionDigits allowed.
	/// </summary>
	internal int MinFractionDigits
	{
		get
		{
			return this.minFractionDigits;
		}
	}
	internal int ExponentDigits
	{
		get
		{
			return this.exponentDigits;
		}
	}
	internal int GeneralDigits
	{
		get
		{
			return this.generalDigits;
		}
	}
	/// <summary>
	/// Set to 2 by percent formats and lowered by 3 for each scaling comma in a custom pattern.
	/// </summary>
	internal int ScaleShift
	{
		get
		{
			return this.scaleShift;
		}
	}
	internal bool IsDefault
	{
		get
		{
			return this.isDefault;
		}
	}
	internal bool HasDecimalPoint
	{
		get
		{
			return this.hasDecimalPoint;
		}
	}
	internal bool HasExponent
	{
		get
		{
			return this.hasExponent;
		}
	}
	internal bool IsGeneral
	{
		get
		{
			return this.isGeneral;
		}
	}
	internal string PositiveExponentSymbol
	{
		get
		{
			return this.positiveExponentSymbol;
		}
	}
	internal string NegativeExponentSymbol
	{
		get
		{
			return this.negativeExponentSymbol;
		}
	}
	internal string DecimalSeparator
	{
		get
		{
			return this.decimalSeparator;
		}
	}
	internal string GroupSeparator
	{
		get
		{
			return this.groupSeparator;
		}
	}
	internal int[] GroupSizes
	{
		get
		{
			return this.groupSizes;
		}
	}
	internal bool NegativeSignInPrefix
	{
		get
		{
			return this.negativeSignInPrefix;
		}
	}
	internal bool NegativeSignInSuffix
	{
		get
		{
			return this.negativeSignInSuffix;
		}
	}
	internal bool UpperHex
	{
		get
		{
			return this.upperHex;
		}
	}
	internal bool IsHex
	{
		get
		{
			return this.isHex;
		}
	}
	/// <summary>
	/// Every setting is reset first so an instance can be reused for a new pattern, and IsDefault
	/// stays false from here on. An empty pattern is treated as standard "g". A letter outside the
	/// switch leaves Output empty.
	/// </summary>
	internal void Initialize(NumberFormatInfo formatInfo, string pattern, bool isStandard, bool signInPrefix)
	{
		this.numberFormat = formatInfo;
		this.negativeSignInPrefix = signInPrefix;
		this.output.Length = 0;
		this.groupSizes = this.defaultGroupSizes;
		this.isDefault = false;
		this.digitCount = 0;
		this.maxDigits = 0;
		this.minFractionDigits = 0;
		this.fractionDigits = 0;
		this.exponentDigits = 0;
		this.generalDigits = 0;
		this.scaleShift = 0;
		this.hasDecimalPoint = false;
		this.hasExponent = false;
		this.isGeneral = false;
		this.negativeSignInSuffix = false;
		this.upperHex = false;
		this.isHex = false;
		if (pattern.Length == 0)
		{
			isStandard = true;
			pattern = "g";
		}
		if (!isStandard)
		{
			this.BuildCustom(pattern);
			return;
		}
		// The text after the letter is parsed as the precision with the invariant culture, so "N2"
		// gives 2 and a non-numeric suffix makes int.Parse throw. A bare letter falls back to
		// context.DecimalPlaces.
		int precision = (pattern.Length > 1) ? int.Parse(pattern.Substring(1), CultureInfo.InvariantCulture) : this.context.DecimalPlaces;
		switch (pattern[0])
		{
		case 'C':
		case 'c':
			this.BuildCurrency(precision);
			return;
		case 'D':
		case 'd':
			this.BuildDecimal(precision);
			return;
		case 'E':
		case 'e':
			this.BuildExponential(precision, pattern[0] == 'E');
			return;
		case 'F':
		case 'f':
			this.BuildFixed(precision);
			return;
		case 'G':
		case 'g':
			this.BuildGeneral(precision, pattern[0] == 'G');
			return;
		case 'N':
		case 'n':
			this.BuildNumber(precision);
			return;
		case 'P':
		case 'p':
			this.BuildPercent(precision);
			return;
		case 'X':
		case 'x':
			this.BuildHex(precision, pattern[0] == 'X');
			return;
		}
	}
	/// <summary>
	/// A negative digits value falls back to the culture's currency decimal digits. The prefix
	/// (empty) and suffix (empty2) come from the culture's positive or negative currency pattern
	/// number. The two flags record whether the sign text itself sits in the prefix or the suffix;
	/// the parenthesis forms 0, 4, 14 and 15 set neither. For example, with symbol "$", sign "-"
	/// and 2 digits, negative pattern 5 yields "-", U+0001, U+0002, "$". Pattern numbers outside
	/// the cases add no symbol.
	/// </summary>
	private void BuildCurrency(int digits)
	{
		if (digits < 0)
		{
			digits = this.numberFormat.CurrencyDecimalDigits;
		}
		this.groupSizes = this.numberFormat.CurrencyGroupSizes;
		this.groupSeparator = this.numberFormat.CurrencyGroupSeparator;
		string currencySymbol = this.numberFormat.CurrencySymbol;
		string negativeSign = this.numberFormat.NegativeSign;
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (!this.negative)
		{
			switch (this.numberFormat.CurrencyPositivePattern)
			{
			case 0:
				empty = currencySymbol;
				break;
			case 1:
				empty2 = currencySymbol;
				break;
			case 2:
				empty = currencySymbol + " ";
				break;
			case 3:
				empty2 = " " + currencySymbol;
				break;
			}
		}
		else
		{
			switch (this.numberFormat.CurrencyNegativePattern)
			{
			case 0:
				empty = "(" + currencySymbol;
				empty2 = ")";
				break;
			case 1:
				empty = negativeSign + currencySymbol;
				this.negativeSignInPrefix = true;
				break;
			case 2:
				empty = currencySymbol + negativeSign;
				this.negativeSignInPrefix = true;
				break;
			case 3:
				empty = currencySymbol;
				empty2 = negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 4:
				empty = "(";
				empty2 = currencySymbol + ")";
				break;
			case 5:
				empty = negativeSign;
				empty2 = currencySymbol;
				this.negativeSignInPrefix = true;
				break;
			case 6:
				empty2 = negativeSign + currencySymbol;
				this.negativeSignInSuffix = true;
				break;
			case 7:
				empty2 = currencySymbol + negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 8:
				empty = negativeSign;
				empty2 = " " + currencySymbol;
				this.negativeSignInPrefix = true;
				break;
			case 9:
				empty = negativeSign + currencySymbol + " ";
				this.negativeSignInPrefix = true;
				break;
			case 10:
				empty2 = " " + currencySymbol + negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 11:
				empty = currencySymbol + " ";
				empty2 = negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 12:
				empty = currencySymbol + " " + negativeSign;
				this.negativeSignInPrefix = true;
				break;
			case 13:
				empty2 = negativeSign + " " + currencySymbol;
				this.negativeSignInSuffix = true;
				break;
			case 14:
				empty = "(" + currencySymbol + " ";
				empty2 = ")";
				break;
			case 15:
				empty = "(";
				empty2 = " " + currencySymbol + ")";
				break;
			}
		}
		if (empty.Length > 0)
		{
			this.output.Append(empty);
		}
		this.AppendIntegerPart();
		if (digits > 0)
		{
			this.AppendFractionPart(digits, this.numberFormat.CurrencyDecimalSeparator);
		}
		if (empty2.Length > 0)
		{
			this.output.Append(empty2);
		}
	}
	/// <summary>
	/// Integer-only. A precision below 1 becomes 1, and digitCount is set straight from the
	/// precision rather than through AppendIntegerPart, which would pin it to 1. So "D5" asks for
	/// at least five digits.
	/// </summary>
	private void BuildDecimal(int digits)
	{
		if (digits < 1)
		{
			digits = 1;
		}
		if (this.negative)
		{
			this.output.Append(this.numberFormat.NegativeSign);
			this.negativeSignInPrefix = true;
		}
		this.output.Append('\u0001');
		this.digitCount = digits;
		this.maxDigits = 29;
	}
	/// <summary>
	/// The default precision is 6 fraction digits. Both exponent symbols carry an explicit culture
	/// sign, and exponentDigits asks for at least two exponent digits.
	/// </summary>
	private void BuildExponential(int digits, bool upper)
	{
		if (digits < 0)
		{
			digits = 6;
		}
		if (this.negative)
		{
			this.output.Append(this.numberFormat.NegativeSign);
			this.negativeSignInPrefix = true;
		}
		this.AppendIntegerPart();
		if (digits > 0)
		{
			this.AppendFractionPart(digits, this.numberFormat.NumberDecimalSeparator);
		}
		this.hasExponent = true;
		if (!upper)
		{
			this.positiveExponentSymbol = "e" + this.numberFormat.PositiveSign;
			this.negativeExponentSymbol = "e" + this.numberFormat.NegativeSign;
		}
		else
		{
			this.positiveExponentSymbol = "E" + this.numberFormat.PositiveSign;
			this.negativeExponentSymbol = "E" + this.numberFormat.NegativeSign;
		}
		this.output.Append('\u0003');
		this.exponentDigits = 2;
	}
	private void BuildFixed(int digits)
	{
		if (digits < 0)
		{
			digits = this.numberFormat.NumberDecimalDigits;
		}
		if (this.negative)
		{
			this.output.Append(this.numberFormat.NegativeSign);
			this.negativeSignInPrefix = true;
		}
		this.AppendIntegerPart();
		if (digits > 0)
		{
			this.AppendFractionPart(digits, this.numberFormat.NumberDecimalSeparator);
		}
	}
	/// <summary>
	/// A precision below 1 becomes 29 significant digits, kept in generalDigits. When more than one
	/// digit is allowed, a fraction marker allowing up to 28 digits is added with none required;
	/// "G1" gets no fraction marker. The exponent marker and both exponent symbols are always set
	/// up here and IsGeneral is raised.
	/// </summary>
	private void BuildGeneral(int digits, bool upper)
	{
		if (digits < 1)
		{
			digits = 29;
		}
		this.generalDigits = digits;
		if (this.negative)
		{
			this.output.Append(this.numberFormat.NegativeSign);
			this.negativeSignInPrefix = true;
		}
		this.AppendIntegerPart();
		if (digits > 1)
		{
			this.AppendFractionPart(28, this.numberFormat.NumberDecimalSeparator);
			this.minFractionDigits = 0;
		}
		this.hasExponent = true;
		if (!upper)
		{
			this.positiveExponentSymbol = "e" + this.numberFormat.PositiveSign;
			this.negativeExponentSymbol = "e" + this.numberFormat.NegativeSign;
		}
		else
		{
			this.positiveExponentSymbol = "E" + this.numberFormat.PositiveSign;
			this.negativeExponentSymbol = "E" + this.numberFormat.NegativeSign;
		}
		this.output.Append('\u0003');
		this.exponentDigits = 2;
		this.isGeneral = true;
	}
	/// <summary>
	/// Builds the fixed-point layout, but with the culture's number grouping. For negatives the
	/// prefix and suffix come from NumberNegativePattern; pattern 0 gives "(", U+0001, U+0002, ")"
	/// with two decimals and raises neither sign flag.
	/// </summary>
	private void BuildNumber(int digits)
	{
		if (digits < 0)
		{
			digits = this.numberFormat.NumberDecimalDigits;
		}
		this.groupSizes = this.numberFormat.NumberGroupSizes;
		this.groupSeparator = this.numberFormat.NumberGroupSeparator;
		string negativeSign = this.numberFormat.NegativeSign;
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (this.negative)
		{
			switch (this.numberFormat.NumberNegativePattern)
			{
			case 0:
				empty = "(";
				empty2 = ")";
				break;
			case 1:
				empty = negativeSign;
				this.negativeSignInPrefix = true;
				break;
			case 2:
				empty = negativeSign + " ";
				this.negativeSignInPrefix = true;
				break;
			case 3:
				empty2 = negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 4:
				empty2 = " " + negativeSign;
				this.negativeSignInSuffix = true;
				break;
			}
		}
		if (empty.Length > 0)
		{
			this.output.Append(empty);
		}
		this.AppendIntegerPart();
		if (digits > 0)
		{
			this.AppendFractionPart(digits, this.numberFormat.NumberDecimalSeparator);
		}
		if (empty2.Length > 0)
		{
			this.output.Append(empty2);
		}
	}
	/// <summary>
	/// Mirrors BuildCurrency with the percent symbol and the culture's percent patterns, separators
	/// and group sizes, and sets scaleShift to 2 at the end.
	/// </summary>
	private void BuildPercent(int digits)
	{
		if (digits < 0)
		{
			digits = this.numberFormat.PercentDecimalDigits;
		}
		this.groupSizes = this.numberFormat.PercentGroupSizes;
		this.groupSeparator = this.numberFormat.PercentGroupSeparator;
		string percentSymbol = this.numberFormat.PercentSymbol;
		string negativeSign = this.numberFormat.NegativeSign;
		string empty = string.Empty;
		string empty2 = string.Empty;
		if (!this.negative)
		{
			switch (this.numberFormat.PercentPositivePattern)
			{
			case 0:
				empty2 = " " + percentSymbol;
				break;
			case 1:
				empty2 = percentSymbol;
				break;
			case 2:
				empty = percentSymbol;
				break;
			case 3:
				empty = percentSymbol + " ";
				break;
			}
		}
		else
		{
			switch (this.numberFormat.PercentNegativePattern)
			{
			case 0:
				empty = negativeSign;
				empty2 = " " + percentSymbol;
				this.negativeSignInPrefix = true;
				break;
			case 1:
				empty = negativeSign;
				empty2 = percentSymbol;
				this.negativeSignInPrefix = true;
				break;
			case 2:
				empty = negativeSign + percentSymbol;
				this.negativeSignInPrefix = true;
				break;
			case 3:
				empty = percentSymbol + negativeSign;
				this.negativeSignInPrefix = true;
				break;
			case 4:
				empty = percentSymbol;
				empty2 = negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 5:
				empty2 = negativeSign + percentSymbol;
				this.negativeSignInSuffix = true;
				break;
			case 6:
				empty2 = percentSymbol + negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 7:
				empty = negativeSign + percentSymbol + " ";
				this.negativeSignInPrefix = true;
				break;
			case 8:
				empty2 = " " + percentSymbol + negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 9:
				empty = percentSymbol + " ";
				empty2 = negativeSign;
				this.negativeSignInSuffix = true;
				break;
			case 10:
				empty = percentSymbol + " " + negativeSign;
				this.negativeSignInPrefix = true;
				break;
			case 11:
				empty2 = negativeSign + " " + percentSymbol;
				this.negativeSignInSuffix = true;
				break;
			}
		}
		if (empty.Length > 0)
		{
			this.output.Append(empty);
		}
		this.AppendIntegerPart();
		if (digits > 0)
		{
			this.AppendFractionPart(digits, this.numberFormat.PercentDecimalSeparator);
		}
		if (empty2.Length > 0)
		{
			this.output.Append(empty2);
		}
		this.scaleShift = 2;
	}
	/// <summary>
	/// The precision is clamped to 1..16 and becomes the minimum digit count, so "X20" gives 16 and
	/// "x0" gives 1. No sign text is added whatever the sign flag.
	/// </summary>
	private void BuildHex(int digits, bool upper)
	{
		if (digits < 1)
		{
			digits = 1;
		}
		else if (digits > 16)
		{
			digits = 16;
		}
		this.output.Append('\u0001');
		this.maxDigits = 16;
		this.digitCount = digits;
		this.upperHex = upper;
		this.isHex = true;
	}
	/// <summary>
	/// The first pass measures the pattern: num is the first digit placeholder, num2 the last one
	/// before the point, num3 the last one anywhere, num4 the first '.', num5 the exponent letter
	/// and flag a '%'. arrayList collects commas seen after the first placeholder and before the
	/// point. flag2, flag3 and flag4 track a backslash escape, single-quoted text and double-quoted
	/// text, so nothing inside them is counted. A later pass rewrites a copy of the pattern into
	/// Output.
	/// </summary>
	private void BuildCustom(string pattern)
	{
		int num = -1;
		int num2 = -1;
		int num3 = -1;
		int num4 = -1;
		int num5 = -1;
		bool flag = false;
		ArrayList arrayList = new ArrayList();
		bool flag2 = false;
		bool flag3 = false;
		bool flag4 = false;
		int length = pattern.Length;
		for (int i = 0; i < length; i++)
		{
			char c = pattern[i];
			if (flag2)
			{
				flag2 = false;
			}
			else if (c == '\\')
			{
				flag2 = true;
			}
			else if (flag3)
			{
				if (c == '\'')
				{
					flag3 = false;
				}
			}
			else if (flag4)
			{
				if (c == '"')
				{
					flag4 = false;
				}
			}
			else if (c == '0' || c == '#')
			{
				if (num < 0)
				{
					num = i;
				}
				if (num4 < 0)
				{
					num2 = i;
					// digitCount counts integer placeholders from the first '0' onward, so "#0#"
					// gives digitCount 2 and maxDigits 3.
					if (c == '0' || this.digitCount > 0)
					{
						this.digitCount++;
					}
					this.maxDigits++;
				}
				else
				{
					// minFractionDigits follows the position of the last '0' after the point, so
					// ".0#0#" allows 4 fraction digits and requires 3.
					this.fractionDigits++;
					if (c == '0')
					{
						this.minFractionDigits = this.fractionDigits;
					}
				}
				num3 = i;
			}
			else if (c == ',' && num >= 0 && num4 < 0)
			{
				arrayList.Add(i);
			}
			else if (c == '.' && num4 < 0)
			{
				num4 = i;
			}
			else if (c == '\'')
			{
				flag3 = true;
			}
			else if (c == '"')
			{
				flag4 = true;
			}
			else if (c == '%')
			{
				flag = true;
			}
			else if ((c == 'e' || c == 'E') && num5 < 0 && i != length - 1 && (i != length - 2 || pattern[i + 1] == '0') && (i >= length - 2 || pattern[i + 1] == '0' || (pattern[i + 2] == '0' && (pattern[i + 1] == '+' || pattern[i + 1] == '-'))))
			{
				// The symbol keeps the letter and adds the culture's positive sign only for '+'.
				// The run of '0's that follows sets exponentDigits. For example, "0.0E+00" gives
				// "E+" and "E-" (with '+' and '-' as the culture's signs) and 2 digits.
				num5 = i;
				string text = pattern.Substring(i, 1);
				i++;
				if (pattern[i] == '0')
				{
					this.positiveExponentSymbol = text;
				}
				else
				{
					if (pattern[i] == '+')
					{
						this.positiveExponentSymbol = text + this.numberFormat.PositiveSign;
					}
					else
					{
						this.positiveExponentSymbol = text;
					}
					i++;
				}
				this.negativeExponentSymbol = text + this.numberFormat.NegativeSign;
				while (i < length && pattern[i] == '0')
				{
					this.exponentDigits++;
					i++;
				}
				// Steps back one because the loop's increment would otherwise skip the character
				// after the exponent digits.
				i--;
			}
		}
		StringBuilder stringBuilder = new StringBuilder(pattern);
		this.hasExponent = (num5 > 0);
		// A '.' counts as a decimal point only when a digit placeholder follows it, so "0." prints
		// no separator. Patterns containing '%' take the percent separator.
		if (num4 >= 0 && num3 > num4)
		{
			if (flag)
			{
				this.decimalSeparator = this.numberFormat.PercentDecimalSeparator;
			}
			else
			{
				this.decimalSeparator = this.numberFormat.NumberDecimalSeparator;
			}
			this.hasDecimalPoint = true;
		}
		else
		{
			this.hasDecimalPoint = false;
		}
		if (flag)
		{
			this.scaleShift = 2;
		}
		// Commas matter only in the integer part. A comma between the first and last integer
		// placeholders turns on the culture's grouping; the culture's sizes, not the comma
		// spacing, decide the groups. Each comma after the last integer placeholder lowers
		// scaleShift by 3, so "0,," gives -6 and "0,%" gives 2 - 3 = -1.
		if (num >= 0 && (!this.hasDecimalPoint || num < num4))
		{
			for (int j = 0; j < arrayList.Count; j++)
			{
				int num6 = (int)arrayList[j];
				if (num6 > num && num6 < num2)
				{
					if (!flag)
					{
						this.groupSizes = this.numberFormat.NumberGroupSizes;
						this.groupSeparator = this.numberFormat.NumberGroupSeparator;
					}
					else
					{
						this.groupSizes = this.numberFormat.PercentGroupSizes;
						this.groupSeparator = this.numberFormat.PercentGroupSeparator;
					}
				}
				else if (num6 > num2 && (!this.hasDecimalPoint || num6 < num4))
				{
					this.scaleShift -= 3;
				}
			}
		}
		// A pattern with fraction placeholders but none before the point, such as ".00", gets a
		// '#' inserted before the point in the copy. The second pass therefore still emits an
		// integer marker, with no integer digit required and up to 29 allowed.
		if (this.maxDigits == 0 && this.hasDecimalPoint && !this.hasExponent)
		{
			this.digitCount = 0;
			this.maxDigits = 29;
			stringBuilder.Insert(num4, "#");
			num = num4;
			num2 = num4;
		}
		// With an exponent, every integer placeholder becomes a required digit.
		if (this.hasExponent)
		{
			this.digitCount = this.maxDigits;
		}
		// A sign requested by the caller is inserted as literal text at the front of the copy.
		// Otherwise, for a negative value, a NegativeSign written in the pattern is a prefix when
		// it comes before the first placeholder, the point and the exponent. If not, the last
		// occurrence is used when an exponent exists, so the exponent's own sign is skipped. It is
		// a suffix only if it follows the exponent's sign position, the point and the last
		// placeholder.
		if (this.negativeSignInPrefix)
		{
			stringBuilder.Insert(0, this.numberFormat.NegativeSign);
		}
		else if (this.negative)
		{
			int num7 = pattern.IndexOf(this.numberFormat.NegativeSign);
			if (num7 >= 0)
			{
				if ((num < 0 || num7 < num) && (num4 < 0 || num7 < num4) && (num5 < 0 || num7 < num5))
				{
					this.negativeSignInPrefix = true;
				}
				else
				{
					if (num5 >= 0)
					{
						num7 = pattern.LastIndexOf(this.numberFormat.NegativeSign);
					}
					if ((num5 < 0 || num7 > num5 + 1) && (num4 < 0 || num7 > num4) && (num3 < 0 || num7 > num3))
					{
						this.negativeSignInSuffix = true;
					}
				}
			}
		}
		// Second pass. Quoted and escaped characters are copied without their quotes or backslash,
		// '%' becomes the culture's percent symbol, and commas and '.' are dropped. All integer
		// placeholders collapse into one U+0001 and all fraction placeholders into one U+0002.
		length = stringBuilder.Length;
		bool flag5 = false;
		bool flag6 = false;
		bool flag7 = false;
		flag2 = false;
		flag3 = false;
		flag4 = false;
		num5 = -1;
		for (int i = 0; i < length; i++)
		{
			char c2 = stringBuilder[i];
			if (flag2)
			{
				this.output.Append(c2);
				flag2 = false;
			}
			else if (c2 == '\\')
			{
				flag2 = true;
			}
			else if (flag3)
			{
				if (c2 == '\'')
				{
					flag3 = false;
				}
				else
				{
					this.output.Append(c2);
				}
			}
			else if (flag4)
			{
				if (c2 == '"')
				{
					flag4 = false;
				}
				else
				{
					this.output.Append(c2);
				}
			}
			else if (c2 == '\'')
			{
				flag3 = true;
			}
			else if (c2 == '"')
			{
				flag4 = true;
			}
			else if (c2 == '0' || c2 == '#')
			{
				if (!flag6)
				{
					if (!flag5)
					{
						this.output.Append('\u0001');
						flag5 = true;
					}
				}
				else if (!flag7)
				{
					this.output.Append('\u0002');
					flag7 = true;
				}
			}
			else if (c2 == '.')
			{
				flag6 = true;
			}
			else if (c2 == '%')
			{
				this.output.Append(this.numberFormat.PercentSymbol);
			}
			else
			{
				// This exponent test only checks the next one or two characters. The letter, its
				// sign and its zeros become a single U+0003.
				if ((c2 == 'e' || c2 == 'E') && num5 < 0 && i < length - 1 && (stringBuilder[i + 1] == '0' || ((stringBuilder[i + 1] == '+' || stringBuilder[i + 1] == '-') && i < length - 2 && stringBuilder[i + 2] == '0')))
				{
					num5 = i;
					i++;
					if (stringBuilder[i] != '0')
					{
						i++;
					}
					while (i < length && stringBuilder[i] == '0')
					{
						i++;
					}
					this.output.Append('\u0003');
					i--;
				}
				else if (c2 != ',')
				{
					this.output.Append(c2);
				}
			}
		}
	}
	/// <summary>
	/// Shared by the standard builders: one integer marker, at least one digit required, up to 29
	/// allowed.
	/// </summary>
	private void AppendIntegerPart()
	{
		this.output.Append('\u0001');
		this.digitCount = 1;
		this.maxDigits = 29;
	}
	/// <summary>
	/// Fixes the fraction to exactly digits places by making minimum and maximum equal, and records
	/// the separator of the format being built.
	/// </summary>
	private void AppendFractionPart(int digits, string separator)
	{
		this.output.Append('\u0002');
		this.minFractionDigits = digits;
		this.fractionDigits = digits;
		this.hasDecimalPoint = true;
		this.decimalSeparator = separator;
	}
	/// <summary>
	/// Marker characters written into Output where integer digits, fraction digits and the exponent
	/// go.
	/// </summary>
	internal const char IntegerDigitMarker = '\u0001';
	internal const char FractionDigitMarker = '\u0002';
	internal const char ExponentMarker = '\u0003';
	private FormatContext context;
	private bool negative;
	private NumberFormatInfo numberFormat;
	private StringBuilder output;
	private int digitCount;
	private int maxDigits;
	private int minFractionDigits;
	private int fractionDigits;
	private int exponentDigits;
	private int generalDigits;
	private int scaleShift;
	private string decimalSeparator;
	private string groupSeparator;
	private string positiveExponentSymbol;
	private string negativeExponentSymbol;
	private int[] groupSizes;
	/// <summary>
	/// Holds one zero entry. The constructor and every Initialize call restore it; only currency,
	/// number, percent and custom patterns with a grouping comma replace it.
	/// </summary>
	private int[] defaultGroupSizes = new int[1];
	/// <summary>
	/// True only between construction and the first Initialize call.
	/// </summary>
	private bool isDefault;
	private bool hasDecimalPoint;
	private bool hasExponent;
	private bool isGeneral;
	private bool negativeSignInPrefix;
	private bool negativeSignInSuffix;
	private bool upperHex;
	private bool isHex;
}

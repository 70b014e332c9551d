/*
 * Turns a .NET numeric format string, either a standard specifier such as "N2" or a custom pattern
 * such as "#,##0.00", into a flat description of how a number should be laid out. The constructor
 * does all the work at once and fills the internal fields. Pattern holds literal text plus a '0'
 * slot for each digit position, and PatternKinds holds a matching kind code for each Pattern
 * character. The other fields record digit counts, separators, grouping, exponent prefixes,
 * power-of-ten scaling and whether the negative sign leads. Culture text comes from the
 * NumberFormatInfo passed in, which the private helpers also read through a stored field.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Holds the result of one parse. Each change to Pattern is mirrored in PatternKinds with the same
/// number of characters, so the two builders always have equal length.
/// </summary>
internal class NumberFormatParser
{
    // Fields
    internal const char DigitKindLiteral = '0';
    /// <summary>
    /// Together with DigitKindLiteral, these name the codes stored in PatternKinds, one per Pattern
    /// character: '0' for literal text, '1' for an integer digit slot, '2' for a fraction digit
    /// slot and '3' for the single exponent slot.
    /// </summary>
    internal const char DigitKindIntegral = '1';
    internal const char DigitKindFraction = '2';
    internal const char DigitKindExponent = '3';
    /// <summary>
    /// Integer digit bounds. MinIntegerDigits counts the slots that must be filled and
    /// MaxIntegerDigits counts all integer slots. int.MaxValue (0x7fffffff) marks no upper limit;
    /// it is used by the standard layouts other than X, and by custom patterns that have a fraction
    /// but no integer placeholders.
    /// </summary>
    internal int MinIntegerDigits;
    internal int MaxIntegerDigits;
    internal int MinFractionDigits;
    /// <summary>
    /// FractionDigitCount is the number of fraction slots. In a custom pattern MinFractionDigits is
    /// the position of the last '0' among them, so "0.0#0#" gives 4 and 3. Standard specifiers set
    /// both to the precision, except G and R, which leave the minimum at zero.
    /// </summary>
    internal int FractionDigitCount;
    /// <summary>
    /// Number of '0's after the exponent letter in a custom pattern, or 3 for E and 2 for G and R.
    /// Pattern itself holds only one '3' slot for the whole exponent.
    /// </summary>
    internal int ExponentDigitCount;
    /// <summary>
    /// Power-of-ten shift recorded for the value. It is 2 for P and for a custom pattern with '%',
    /// and drops by 3 for each comma that follows the last integer placeholder. So "0,," gives -6
    /// and "0,%" gives 2 - 3 = -1.
    /// </summary>
    internal int ThousandsScale;
    /// <summary>
    /// Lower-cased standard letter (c, d, e, f, g, n, p, r), or the X letter in its original case.
    /// It is '#' for custom patterns and for O, Q or unrecognised letters.
    /// </summary>
    internal char FormatSpecifier;
    /// <summary>
    /// True only when at least one fraction slot exists. DecimalSeparator is then the culture
    /// string to show, because Pattern carries no separator for the decimal point.
    /// </summary>
    internal bool HasDecimalPoint;
    internal string DecimalSeparator;
    /// <summary>
    /// Digit group sizes: the culture's sizes for C, N and P, {3} for a custom pattern with a comma
    /// between integer placeholders, and otherwise a single zero entry, the shape NumberFormatInfo
    /// uses for no grouping. It stays null only for O, Q or an unrecognised standard letter.
    /// </summary>
    internal int[] GroupSizes;
    internal string GroupSeparator;
    /// <summary>
    /// Set for E, G and R and for a custom pattern with a valid exponent part. The two prefixes
    /// below then hold the letter and sign text that goes before the exponent digits.
    /// </summary>
    internal bool UseExponent;
    internal string PositiveExponentPrefix;
    internal string NegativeExponentPrefix;
    /// <summary>
    /// Set only by the X specifier.
    /// </summary>
    internal bool IsHexadecimal;
    /// <summary>
    /// Output template. Literal characters appear as they are and every digit slot is a '0', so a
    /// literal '0' is told apart from a slot only by PatternKinds.
    /// </summary>
    internal StringBuilder Pattern = new StringBuilder();
    /// <summary>
    /// For example, standard "E2" for a positive value yields Pattern "0000" with kinds "1223": one
    /// integer slot, two fraction slots and one exponent slot.
    /// </summary>
    internal StringBuilder PatternKinds = new StringBuilder();
    internal int LeadingZeroCount;
    internal int TrailingZeroCount;
    internal int PaddingWidth;
    internal int SpacingWidth;
    /// <summary>
    /// Set only by G and R. It stays 0 for other specifiers, for custom patterns and for G on a
    /// type outside the listed numeric types.
    /// </summary>
    internal int SignificantDigits;
    /// <summary>
    /// Starts as the caller's value. The standard paths only ever raise it, when they place the
    /// sign before the digits. The custom path replaces a false value with whether the format
    /// itself has the sign ahead of its first digit, decimal point and exponent.
    /// </summary>
    internal bool NegativeSignAtFront;
    /// <summary>
    /// Culture data kept so that the helper methods can read its sign strings.
    /// </summary>
    private NumberFormatInfo numberFormat;

    // Methods
    internal NumberFormatParser(string format, bool isStandard, bool isNegative, Type valueType, NumberFormatInfo formatInfo, bool negativeSignAtFront)
    {
        // '#' is the value left for custom patterns and for standard letters that no case below
        // handles.
        this.FormatSpecifier = '#';
        string negativeSign = formatInfo.NegativeSign;
        string positiveSign = formatInfo.PositiveSign;
        // Stored before any helper call, because SetExponentPrefixes and PrependNegativeSign read
        // the culture through this field.
        this.numberFormat = formatInfo;
        this.NegativeSignAtFront = negativeSignAtFront;
        this.ThousandsScale = 0;
        if (isStandard)
        {
            // A standard format is one letter followed by an optional precision. The format must
            // be non-empty, and anything after the letter must parse as an integer under the
            // invariant culture, otherwise int.Parse throws. For example, "N3" gives specifier 'N'
            // and digits 3.
            char specifier = format[0];
            // -1 means no precision was given, and each case then substitutes its own default. An
            // explicit "-1" after the letter cannot be told apart from no precision.
            int digits = -1;
            if (format.Length > 1)
            {
                digits = int.Parse(format.Substring(1), CultureInfo.InvariantCulture);
            }
            // Each case builds Pattern and returns. A letter with no case leaves both builders
            // empty.
            switch (specifier)
            {
                case 'C':
                case 'c':
                    {
                        this.FormatSpecifier = 'c';
                        // Currency: one mandatory integer slot, then fraction slots for the
                        // requested or culture precision, grouped with the culture's currency
                        // sizes and separator.
                        this.AppendIntegerPlaceholder();
                        if (digits == -1)
                        {
                            digits = formatInfo.CurrencyDecimalDigits;
                        }
                        this.AppendFractionPlaceholders(digits, formatInfo.CurrencyDecimalSeparator);
                        this.GroupSizes = formatInfo.CurrencyGroupSizes;
                        this.GroupSeparator = formatInfo.CurrencyGroupSeparator;
                        // The currency symbol, and for negatives the sign, go into literal prefix
                        // and suffix text chosen by the culture's pattern index. An index outside
                        // the listed ranges leaves both empty. For that reason PrependNegativeSign
                        // is not used here.
                        string currencySymbol = formatInfo.CurrencySymbol;
                        string prefix = "";
                        string suffix = "";
                        if (isNegative)
                        {
                            // Negative layouts 0 to 15. NegativeSignAtFront is raised in exactly
                            // the cases whose prefix contains the sign (1, 2, 5, 8, 9 and 12). The
                            // parenthesis layouts 0, 4, 14 and 15 carry no sign text at all.
                            switch (formatInfo.CurrencyNegativePattern)
                            {
                                case 0:
                                    {
                                        prefix = "(" + currencySymbol;
                                        suffix = ")";
                                        break;
                                    }
                                case 1:
                                    {
                                        prefix = negativeSign + currencySymbol;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 2:
                                    {
                                        prefix = currencySymbol + negativeSign;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 3:
                                    {
                                        prefix = currencySymbol;
                                        suffix = negativeSign;
                                        break;
                                    }
                                case 4:
                                    {
                                        prefix = "(";
                                        suffix = currencySymbol + ")";
                                        break;
                                    }
                                case 5:
                                    {
                                        prefix = negativeSign;
                                        suffix = currencySymbol;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 6:
                                    {
                                        suffix = negativeSign + currencySymbol;
                                        break;
                                    }
                                case 7:
                                    {
                                        suffix = currencySymbol + negativeSign;
                                        break;
                                    }
                                case 8:
                                    {
                                        prefix = negativeSign;
                                        suffix = " " + currencySymbol;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 9:
                                    {
                                        prefix = negativeSign + currencySymbol + " ";
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 10:
                                    {
                                        suffix = " " + currencySymbol + negativeSign;
                                        break;
                                    }
                                case 11:
                                    {
                                        prefix = currencySymbol + " ";
                                        suffix = negativeSign;
                                        break;
                                    }
                                case 12:
                                    {
                                        prefix = currencySymbol + " " + negativeSign;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 13:
                                    {
                                        suffix = negativeSign + " " + currencySymbol;
                                        break;
                                    }
                                case 14:
                                    {
                                        prefix = "(" + currencySymbol + " ";
                                        suffix = ")";
                                        break;
                                    }
                                case 15:
                                    {
                                        prefix = "(";
                                        suffix = " " + currencySymbol + ")";
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // Positive layouts 0 to 3 only place the symbol before or after the
                            // number, with or without a space.
                            switch (formatInfo.CurrencyPositivePattern)
                            {
                                case 0:
                                    {
                                        prefix = currencySymbol;
                                        break;
                                    }
                                case 1:
                                    {
                                        suffix = currencySymbol;
                                        break;
                                    }
                                case 2:
                                    {
                                        prefix = currencySymbol + " ";
                                        break;
                                    }
                                case 3:
                                    {
                                        suffix = " " + currencySymbol;
                                        break;
                                    }
                            }
                        }
                        // The prefix goes in front of everything built so far and is marked
                        // literal, so PatternKinds stays aligned. With symbol "$", "C2" and
                        // positive layout 0, Pattern becomes "$000" with kinds "0122".
                        if (prefix.Length > 0)
                        {
                            this.Pattern.Insert(0, prefix);
                            this.PatternKinds.Insert(0, new string('0', prefix.Length));
                        }
                        if (suffix.Length > 0)
                        {
                            this.Pattern.Append(suffix);
                            this.PatternKinds.Append('0', suffix.Length);
                        }
                        this.UseExponent = false;
                        return;
                    }
                case 'D':
                case 'd':
                    {
                        // Integer only: digits is the count of mandatory slots, default 1, so "D4"
                        // yields Pattern "0000" with kinds "1111". "D0" yields an empty Pattern
                        // with MinIntegerDigits 0. There is no upper limit on integer digits and
                        // no grouping.
                        this.FormatSpecifier = 'd';
                        if (digits == -1)
                        {
                            digits = 1;
                        }
                        this.Pattern.Append('0', digits);
                        this.PatternKinds.Append('1', digits);
                        this.MinIntegerDigits = digits;
                        this.MaxIntegerDigits = 0x7fffffff;
                        this.HasDecimalPoint = false;
                        this.GroupSizes = new int[1];
                        // When the value is negative, the sign becomes a literal prefix ahead of
                        // the digit slots.
                        this.PrependNegativeSign(isNegative);
                        this.UseExponent = false;
                        return;
                    }
                case 'E':
                case 'e':
                    {
                        // Scientific: one integer slot, six fraction slots by default, and one
                        // exponent slot shown three digits wide. The exponent letter follows the
                        // case of the specifier, because only 'e' passes true to
                        // SetExponentPrefixes.
                        this.FormatSpecifier = 'e';
                        this.AppendIntegerPlaceholder();
                        if (digits == -1)
                        {
                            digits = 6;
                        }
                        this.AppendFractionPlaceholders(digits, formatInfo.NumberDecimalSeparator);
                        this.GroupSizes = new int[1];
                        this.UseExponent = true;
                        this.SetExponentPrefixes(specifier == 'e');
                        this.ExponentDigitCount = 3;
                        this.Pattern.Append('0');
                        this.PatternKinds.Append('3');
                        this.PrependNegativeSign(isNegative);
                        return;
                    }
                case 'F':
                case 'f':
                    {
                        // Fixed point: like E without the exponent. It defaults to the culture's
                        // number precision and is never grouped.
                        this.FormatSpecifier = 'f';
                        this.AppendIntegerPlaceholder();
                        if (digits == -1)
                        {
                            digits = formatInfo.NumberDecimalDigits;
                        }
                        this.AppendFractionPlaceholders(digits, formatInfo.NumberDecimalSeparator);
                        this.GroupSizes = new int[1];
                        this.PrependNegativeSign(isNegative);
                        this.UseExponent = false;
                        return;
                    }
                case 'G':
                case 'g':
                    {
                        // General: the template offers one integer slot, 29 fraction slots and an
                        // exponent slot, and SignificantDigits limits how many digits are actually
                        // used.
                        this.FormatSpecifier = 'g';
                        this.AppendIntegerPlaceholder();
                        // An explicit precision wins, with "G0" treated as 29. Otherwise the
                        // default depends on valueType: byte and sbyte 3, short and ushort 5, int
                        // and uint 10, long and ulong 19 (0x13), float 7, double 15, decimal 29
                        // (0x1d). Any other type leaves SignificantDigits at 0.
                        if (digits != -1)
                        {
                            if (digits == 0)
                            {
                                this.SignificantDigits = 0x1d;
                            }
                            else
                            {
                                this.SignificantDigits = digits;
                            }
                        }
                        else if (((valueType != typeof(byte)) && (valueType != typeof(sbyte))))
                        {
                            if (((valueType != typeof(short)) && (valueType != typeof(ushort))))
                            {
                                if (((valueType != typeof(int)) && (valueType != typeof(uint))))
                                {
                                    if (((valueType != typeof(long)) && (valueType != typeof(ulong))))
                                    {
                                        if ((valueType != typeof(float)))
                                        {
                                            if ((valueType == typeof(double)))
                                            {
                                                this.SignificantDigits = 15;
                                            }
                                            else if ((valueType == typeof(decimal)))
                                            {
                                                this.SignificantDigits = 0x1d;
                                            }
                                        }
                                        else
                                        {
                                            this.SignificantDigits = 7;
                                        }
                                    }
                                    else
                                    {
                                        this.SignificantDigits = 0x13;
                                    }
                                }
                                else
                                {
                                    this.SignificantDigits = 10;
                                }
                            }
                            else
                            {
                                this.SignificantDigits = 5;
                            }
                        }
                        else
                        {
                            this.SignificantDigits = 3;
                        }
                        // 29 fraction slots (0x1d), none of them mandatory, with the culture's
                        // number decimal separator.
                        this.Pattern.Append('0', 0x1d);
                        this.PatternKinds.Append('2', 0x1d);
                        this.MinFractionDigits = 0;
                        this.FractionDigitCount = 0x1d;
                        this.HasDecimalPoint = true;
                        this.DecimalSeparator = formatInfo.NumberDecimalSeparator;
                        this.GroupSizes = new int[1];
                        // The exponent letter case follows the specifier, and the exponent is
                        // shown two digits wide.
                        this.UseExponent = true;
                        this.SetExponentPrefixes(specifier == 'g');
                        this.ExponentDigitCount = 2;
                        this.Pattern.Append('0');
                        this.PatternKinds.Append('3');
                        this.PrependNegativeSign(isNegative);
                        return;
                    }
                case 'N':
                case 'n':
                    {
                        // Number: like F but grouped with the culture's number group sizes and
                        // separator. Its negative form follows NumberNegativePattern.
                        this.FormatSpecifier = 'n';
                        this.AppendIntegerPlaceholder();
                        if (digits == -1)
                        {
                            digits = formatInfo.NumberDecimalDigits;
                        }
                        this.AppendFractionPlaceholders(digits, formatInfo.NumberDecimalSeparator);
                        this.GroupSizes = formatInfo.NumberGroupSizes;
                        this.GroupSeparator = formatInfo.NumberGroupSeparator;
                        string prefix = "";
                        string suffix = "";
                        if (isNegative)
                        {
                            // Layouts 0 to 4: parentheses, sign before with or without a space, or
                            // sign after with or without a space. NegativeSignAtFront is raised
                            // only for the two sign-before layouts, and other values add nothing.
                            switch (formatInfo.NumberNegativePattern)
                            {
                                case 0:
                                    {
                                        prefix = "(";
                                        suffix = ")";
                                        break;
                                    }
                                case 1:
                                    {
                                        prefix = negativeSign;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 2:
                                    {
                                        prefix = negativeSign + " ";
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 3:
                                    {
                                        suffix = negativeSign;
                                        break;
                                    }
                                case 4:
                                    {
                                        suffix = " " + negativeSign;
                                        break;
                                    }
                            }
                        }
                        // Same literal prefix and suffix insertion as for currency. A positive
                        // value gets neither.
                        if (prefix.Length > 0)
                        {
                            this.Pattern.Insert(0, prefix);
                            this.PatternKinds.Insert(0, new string('0', prefix.Length));
                        }
                        if (suffix.Length > 0)
                        {
                            this.Pattern.Append(suffix);
                            this.PatternKinds.Append('0', suffix.Length);
                        }
                        this.UseExponent = false;
                        return;
                    }
                // Accepted without building anything: FormatSpecifier stays '#', Pattern stays
                // empty and GroupSizes stays null.
                case 'O':
                case 'o':
                case 'Q':
                case 'q':
                    {
                        return;
                    }
                case 'P':
                case 'p':
                    {
                        // Percent: fraction slots default to the culture's percent precision, and
                        // grouping uses the percent sizes and separator. The percent symbol goes
                        // into a literal prefix or suffix.
                        this.FormatSpecifier = 'p';
                        this.AppendIntegerPlaceholder();
                        if (digits == -1)
                        {
                            digits = formatInfo.PercentDecimalDigits;
                        }
                        this.AppendFractionPlaceholders(digits, formatInfo.PercentDecimalSeparator);
                        this.GroupSizes = formatInfo.PercentGroupSizes;
                        this.GroupSeparator = formatInfo.PercentGroupSeparator;
                        string percentSymbol = formatInfo.PercentSymbol;
                        string prefix = "";
                        string suffix = "";
                        if (isNegative)
                        {
                            // Negative layouts 0 to 2 all put the sign first, so each one raises
                            // NegativeSignAtFront. Positive layouts 0 to 2 only place the symbol.
                            // Values outside these ranges add no symbol or sign.
                            switch (formatInfo.PercentNegativePattern)
                            {
                                case 0:
                                    {
                                        prefix = negativeSign;
                                        suffix = " " + percentSymbol;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 1:
                                    {
                                        prefix = negativeSign;
                                        suffix = percentSymbol;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                                case 2:
                                    {
                                        prefix = negativeSign + percentSymbol;
                                        this.NegativeSignAtFront = true;
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            switch (formatInfo.PercentPositivePattern)
                            {
                                case 0:
                                    {
                                        suffix = " " + percentSymbol;
                                        break;
                                    }
                                case 1:
                                    {
                                        suffix = percentSymbol;
                                        break;
                                    }
                                case 2:
                                    {
                                        prefix = percentSymbol;
                                        break;
                                    }
                            }
                        }
                        if (prefix.Length > 0)
                        {
                            this.Pattern.Insert(0, prefix);
                            this.PatternKinds.Insert(0, new string('0', prefix.Length));
                        }
                        if (suffix.Length > 0)
                        {
                            this.Pattern.Append(suffix);
                            this.PatternKinds.Append('0', suffix.Length);
                        }
                        // A scale of 2 records the times-100 shift of a percentage, the same value
                        // the custom path gives a '%'.
                        this.ThousandsScale = 2;
                        this.UseExponent = false;
                        return;
                    }
                case 'R':
                case 'r':
                    {
                        // Round-trip accepts only float and double and throws FormatException for
                        // anything else. Any precision written after the letter is ignored.
                        if (((valueType != typeof(float)) && (valueType != typeof(double))))
                        {
                            throw new FormatException(C1.Win.Input.Localization.Strings.ExceptionMessages.InvalidRFormat);
                        }
                        this.FormatSpecifier = 'r';
                        this.AppendIntegerPlaceholder();
                        // Float gets 7 significant digits and double 15, plus five extra fraction
                        // slots. That makes 12 slots for float and 20 for double, none of them
                        // mandatory.
                        digits = (valueType == typeof(float)) ? 7 : 15;
                        this.SignificantDigits = digits;
                        digits += 5;
                        this.Pattern.Append('0', digits);
                        this.PatternKinds.Append('2', digits);
                        this.MinFractionDigits = 0;
                        this.FractionDigitCount = digits;
                        this.HasDecimalPoint = true;
                        this.DecimalSeparator = formatInfo.NumberDecimalSeparator;
                        this.GroupSizes = new int[1];
                        this.UseExponent = true;
                        // The exponent letter is lowercase only for 'r', and the exponent is two
                        // digits wide.
                        this.SetExponentPrefixes(specifier == 'r');
                        this.ExponentDigitCount = 2;
                        this.Pattern.Append('0');
                        this.PatternKinds.Append('3');
                        this.PrependNegativeSign(isNegative);
                        return;
                    }
                case 'X':
                case 'x':
                    {
                        // Hexadecimal is allowed only for the eight integer types. Any other type
                        // throws FormatException.
                        if ((((((valueType != typeof(byte)) && (valueType != typeof(sbyte))) && ((valueType != typeof(short)) && (valueType != typeof(ushort)))) && (((valueType != typeof(int)) && (valueType != typeof(uint))) && ((valueType != typeof(long)) && (valueType != typeof(ulong)))))))
                        {
                            throw new FormatException(C1.Win.Input.Localization.Strings.ExceptionMessages.InvalidXFormat);
                        }
                        // Unlike the other specifiers, the letter keeps its original case here.
                        this.FormatSpecifier = specifier;
                        // The default is one mandatory digit. MaxIntegerDigits is capped at 16
                        // (0x10) while MinIntegerDigits keeps the requested count, so "X4" gives
                        // four slots with both bounds 4.
                        if (digits == -1)
                        {
                            digits = 1;
                            this.MaxIntegerDigits = 0x10;
                        }
                        else
                        {
                            this.MaxIntegerDigits = (digits <= 0x10) ? digits : 0x10;
                        }
                        this.Pattern.Append('0', digits);
                        this.PatternKinds.Append('1', digits);
                        this.MinIntegerDigits = digits;
                        this.HasDecimalPoint = false;
                        this.GroupSizes = new int[1];
                        // No negative prefix is added for hexadecimal, and there is no decimal
                        // point or grouping.
                        this.UseExponent = false;
                        this.IsHexadecimal = true;
                        return;
                    }
            }
        }
        else
        {
            // Custom pattern, first pass: scan the format to locate the digit placeholders, the
            // decimal point, the group commas and the exponent, and count digits. Nothing is
            // written to Pattern yet. All positions are indexes into format.
            int firstDigit = -1;
            int lastIntegerDigit = -1;
            int lastDigit = -1;
            int decimalPoint = -1;
            int exponentPos = -1;
            bool hasPercent = false;
            // Positions of commas seen after the first digit placeholder and before any decimal
            // point. Commas elsewhere are not recorded.
            ArrayList groupSeparators = new ArrayList();
            bool escaped = false;
            bool inSingleQuote = false;
            bool inDoubleQuote = false;
            int formatLength = format.Length;
            for (int pos = 0; pos < formatLength; pos++)
            {
                char ch = format[pos];
                // A backslash makes the next character literal, and text inside single or double
                // quotes stays literal up to the matching closing quote. None of that text is
                // treated as a placeholder.
                if (escaped)
                {
                    escaped = false;
                    continue;
                }
                if (ch == '\\')
                {
                    escaped = true;
                    continue;
                }
                if (inSingleQuote)
                {
                    if (ch == '\'')
                    {
                        inSingleQuote = false;
                    }
                    continue;
                }
                if (inDoubleQuote)
                {
                    if (ch == '"')
                    {
                        inDoubleQuote = false;
                    }
                    continue;
                }
                if ((ch != '0') && (ch != '#'))
                {
                    // A comma counts only once a digit placeholder has appeared and before the
                    // decimal point. Whether it groups or scales is decided after the scan.
                    if ((ch == ',') && ((firstDigit != -1) && (decimalPoint == -1)))
                    {
                        groupSeparators.Add(pos);
                        continue;
                    }
                    // Only the first '.' is the decimal point; later ones are skipped in this
                    // pass.
                    if ((ch == '.') && (decimalPoint == -1))
                    {
                        decimalPoint = pos;
                        continue;
                    }
                    // An 'e' or 'E' starts the exponent only if it is the first one and is
                    // followed by '0', or by '+' or '-' and then '0'; otherwise it is ordinary
                    // text. "E+00" gives a positive prefix of 'E' plus the culture positive sign,
                    // while "E00" and "E-00" give just 'E'. The negative prefix is always the
                    // letter plus the negative sign.
                    if (((ch == 'e') || (ch == 'E')) && ((exponentPos == -1) && (pos < (formatLength - 1))))
                    {
                        if ((format[pos + 1] == '0') || (((format[pos + 1] == '+') || (format[pos + 1] == '-')) && ((pos < (formatLength - 2)) && (format[pos + 2] == '0'))))
                        {
                            exponentPos = pos;
                            string exponentChar = format.Substring(pos, 1);
                            pos++;
                            if (format[pos] == '0')
                            {
                                this.PositiveExponentPrefix = exponentChar;
                                this.NegativeExponentPrefix = exponentChar + negativeSign;
                            }
                            else
                            {
                                if (format[pos] == '+')
                                {
                                    this.PositiveExponentPrefix = exponentChar + positiveSign;
                                }
                                else
                                {
                                    this.PositiveExponentPrefix = exponentChar;
                                }
                                this.NegativeExponentPrefix = exponentChar + negativeSign;
                                pos++;
                            }
                            // Count the exponent zeros here so they are not seen as integer or
                            // fraction placeholders. "E+00" gives ExponentDigitCount 2. The final
                            // decrement leaves pos on the last zero, because the for loop
                            // increments it again.
                            while ((pos < formatLength) && (format[pos] == '0'))
                            {
                                this.ExponentDigitCount++;
                                pos++;
                            }
                            pos--;
                        }
                        continue;
                    }
                    // An opening quote starts literal text and '%' marks a percentage. Any other
                    // character is literal and is ignored in this pass.
                    if (ch == '\'')
                    {
                        inSingleQuote = true;
                    }
                    else if (ch == '"')
                    {
                        inDoubleQuote = true;
                    }
                    else if (ch == '%')
                    {
                        hasPercent = true;
                    }
                    continue;
                }
                // Digit placeholder. Before the decimal point, every placeholder adds to
                // MaxIntegerDigits, and from the first '0' on each one also adds to
                // MinIntegerDigits. So "#0#" gives a minimum of 2 and a maximum of 3.
                if (firstDigit == -1)
                {
                    firstDigit = pos;
                }
                if (decimalPoint == -1)
                {
                    lastIntegerDigit = pos;
                    if ((ch == '0') || (this.MinIntegerDigits != 0))
                    {
                        this.MinIntegerDigits++;
                    }
                    this.MaxIntegerDigits++;
                }
                else
                {
                    // After the decimal point, MinFractionDigits follows the last '0' seen, so
                    // "0.#0#" gives 3 fraction slots with a minimum of 2.
                    this.FractionDigitCount++;
                    if (ch == '0')
                    {
                        this.MinFractionDigits = this.FractionDigitCount;
                    }
                }
                lastDigit = pos;
            }
            // Working copy of the format. A '#' and a leading negative sign may be inserted into
            // it before the second pass reads it.
            StringBuilder pattern = new StringBuilder(format);
            this.UseExponent = exponentPos != -1;
            // A decimal point counts only if a digit placeholder follows it, so "0." has no
            // fraction part. A '%' selects the percent decimal separator instead of the number
            // one.
            if ((decimalPoint != -1) && (lastDigit > decimalPoint))
            {
                this.DecimalSeparator = hasPercent ? formatInfo.PercentDecimalSeparator : formatInfo.NumberDecimalSeparator;
                this.HasDecimalPoint = true;
            }
            else
            {
                this.HasDecimalPoint = false;
            }
            if (hasPercent)
            {
                this.ThousandsScale = 2;
            }
            // Group commas are judged only when the first digit placeholder lies in the integer
            // part. A comma inside the integer placeholders turns on grouping by threes with the
            // culture separator, and a comma after the last one subtracts 3 from ThousandsScale.
            // "#,##0,," has commas at 1, 5 and 6 with the last integer placeholder at 4, so it
            // gets grouping {3} and a scale of -6.
            if (firstDigit != -1)
            {
                if (!this.HasDecimalPoint || (firstDigit < decimalPoint))
                {
                    int groupIndex;
                    for (groupIndex = 0; groupIndex < groupSeparators.Count; groupIndex++)
                    {
                        int separatorPos = (int)groupSeparators[groupIndex];
                        if ((separatorPos > firstDigit) && (separatorPos < lastIntegerDigit))
                        {
                            this.GroupSizes = new int[] { 3 };
                            this.GroupSeparator = hasPercent ? formatInfo.PercentGroupSeparator : formatInfo.NumberGroupSeparator;
                        }
                        else
                        {
                            if (separatorPos <= lastIntegerDigit)
                            {
                                continue;
                            }
                            if (!this.HasDecimalPoint || (separatorPos < decimalPoint))
                            {
                                this.ThousandsScale -= 3;
                            }
                        }
                    }
                    // Without a grouping comma, the sizes hold a single zero entry.
                    if (this.GroupSizes == null)
                    {
                        this.GroupSizes = new int[1];
                    }
                }
            }
            // No integer placeholders. If there is a fraction and no exponent, the integer part
            // gets no minimum and no limit, and a '#' is inserted before the point in the working
            // copy, so ".00" is read as "#.00" and gains an integer slot. Grouping is turned off
            // in every such case.
            if (this.MaxIntegerDigits == 0)
            {
                if (this.HasDecimalPoint && !this.UseExponent)
                {
                    this.MinIntegerDigits = 0;
                    this.MaxIntegerDigits = 0x7fffffff;
                    pattern.Insert(decimalPoint, '#');
                }
                this.GroupSizes = new int[1];
            }
            // With an exponent, every integer placeholder becomes mandatory, so "#0.0E0" ends with
            // a minimum and maximum of 2.
            if (this.UseExponent)
            {
                this.MinIntegerDigits = this.MaxIntegerDigits;
            }
            // A leading sign requested by the caller is written into the working copy as its first
            // characters, so the second pass emits it as literal text. Otherwise the sign counts
            // as leading only if its first occurrence in the format comes before the first digit
            // placeholder, the decimal point and the exponent, each where present.
            if (this.NegativeSignAtFront)
            {
                pattern.Insert(0, negativeSign);
            }
            else
            {
                int negativeIndex = format.IndexOf(negativeSign);
                this.NegativeSignAtFront = (negativeIndex != -1)
                    && ((firstDigit == -1) || (negativeIndex < firstDigit))
                    && ((decimalPoint == -1) || (negativeIndex < decimalPoint))
                    && ((exponentPos == -1) || (negativeIndex < exponentPos));
            }
            // Second pass: rebuild the working copy into Pattern and PatternKinds. Escaped and
            // quoted characters are copied as literals without the backslash or quotes, and each
            // '0' or '#' becomes a '0' slot. Commas and decimal points are dropped, because
            // grouping and the separator are described by fields. exponentPos is reset because an
            // inserted '#' or sign shifts positions.
            formatLength = pattern.Length;
            if (formatLength > 0)
            {
                escaped = false;
                inSingleQuote = false;
                inDoubleQuote = false;
                bool afterDecimalPoint = false;
                exponentPos = -1;
                for (int pos = 0; pos < formatLength; pos++)
                {
                    char ch = pattern[pos];
                    if (escaped)
                    {
                        escaped = false;
                        this.Pattern.Append(ch);
                        this.PatternKinds.Append('0');
                        continue;
                    }
                    if (ch == '\\')
                    {
                        escaped = true;
                        continue;
                    }
                    if (inSingleQuote)
                    {
                        if (ch == '\'')
                        {
                            inSingleQuote = false;
                            continue;
                        }
                        this.Pattern.Append(ch);
                        this.PatternKinds.Append('0');
                        continue;
                    }
                    if (inDoubleQuote)
                    {
                        if (ch == '"')
                        {
                            inDoubleQuote = false;
                            continue;
                        }
                        this.Pattern.Append(ch);
                        this.PatternKinds.Append('0');
                        continue;
                    }
                    if (ch == '\'')
                    {
                        inSingleQuote = true;
                        continue;
                    }
                    if (ch == '"')
                    {
                        inDoubleQuote = true;
                        continue;
                    }
                    // The slot kind depends only on whether a '.' has been passed, so "#,##0.00"
                    // becomes Pattern "000000" with kinds "111122".
                    if ((ch == '0') || (ch == '#'))
                    {
                        this.Pattern.Append('0');
                        if (!afterDecimalPoint)
                        {
                            this.PatternKinds.Append('1');
                            continue;
                        }
                        this.PatternKinds.Append('2');
                        continue;
                    }
                    // The exponent test is repeated on the working copy. The letter, the optional
                    // sign and all exponent zeros collapse into one '3' slot; the shown letter and
                    // sign live in the exponent prefixes and the width in ExponentDigitCount. An
                    // 'e' that fails the test falls through and is copied as a literal.
                    if (((ch == 'e') || (ch == 'E')) && ((exponentPos == -1) && (pos < (formatLength - 1))))
                    {
                        if ((pattern[pos + 1] == '0') || (((pattern[pos + 1] == '+') || (pattern[pos + 1] == '-')) && ((pos < (formatLength - 2)) && (pattern[pos + 2] == '0'))))
                        {
                            exponentPos = pos;
                            pos++;
                            if (pattern[pos] != '0')
                            {
                                pos++;
                            }
                            while ((pos < formatLength) && (pattern[pos] == '0'))
                            {
                                pos++;
                            }
                            this.Pattern.Append('0');
                            this.PatternKinds.Append('3');
                            pos--;
                            continue;
                        }
                    }
                    if (ch == '.')
                    {
                        afterDecimalPoint = true;
                        continue;
                    }
                    // '%' expands to the culture's percent symbol, and each of its characters is
                    // marked literal.
                    if (ch == '%')
                    {
                        this.Pattern.Append(this.numberFormat.PercentSymbol);
                        this.PatternKinds.Append('0', this.numberFormat.PercentSymbol.Length);
                        continue;
                    }
                    // Commas were already handled as grouping or scaling in the first pass. Every
                    // other character is literal text.
                    if (ch != ',')
                    {
                        this.Pattern.Append(ch);
                        this.PatternKinds.Append('0');
                    }
                }
            }
        }
    }

    /// <summary>
    /// One mandatory integer slot with no upper limit on integer digits. This is the start of every
    /// standard layout built here except D and X.
    /// </summary>
    private void AppendIntegerPlaceholder()
    {
        this.Pattern.Append("0");
        this.PatternKinds.Append('1');
        this.MinIntegerDigits = 1;
        this.MaxIntegerDigits = 0x7fffffff;
    }

    /// <summary>
    /// Adds fraction slots, all mandatory, and records the separator to show. A precision of zero
    /// or less adds none and clears HasDecimalPoint, so "F0" has integer slots only; the fraction
    /// counts then keep their earlier values.
    /// </summary>
    private void AppendFractionPlaceholders(int digits, string separator)
    {
        if (digits > 0)
        {
            this.Pattern.Append('0', digits);
            this.PatternKinds.Append('2', digits);
            this.MinFractionDigits = digits;
            this.FractionDigitCount = digits;
            this.HasDecimalPoint = true;
            this.DecimalSeparator = separator;
        }
        else
        {
            this.HasDecimalPoint = false;
        }
    }

    /// <summary>
    /// Builds the exponent prefixes from the letter and the culture signs. Both prefixes include a
    /// sign, so positive exponents of E, G and R carry the positive sign.
    /// </summary>
    private void SetExponentPrefixes(bool lowerCase)
    {
        if (lowerCase)
        {
            this.PositiveExponentPrefix = "e" + this.numberFormat.PositiveSign;
            this.NegativeExponentPrefix = "e" + this.numberFormat.NegativeSign;
        }
        else
        {
            this.PositiveExponentPrefix = "E" + this.numberFormat.PositiveSign;
            this.NegativeExponentPrefix = "E" + this.numberFormat.NegativeSign;
        }
    }

    /// <summary>
    /// For a negative value, puts the culture negative sign in front of everything built so far as
    /// literal text and records that the sign leads. Callers invoke it after the digit and exponent
    /// slots are in place, so the sign always precedes them.
    /// </summary>
    private void PrependNegativeSign(bool negative)
    {
        if (negative)
        {
            this.Pattern.Insert(0, this.numberFormat.NegativeSign);
            this.PatternKinds.Insert(0, new string('0', this.numberFormat.NegativeSign.Length));
            this.NegativeSignAtFront = true;
        }
    }
}

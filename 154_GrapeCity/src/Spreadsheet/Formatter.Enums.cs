using System;

namespace GrapeCity.Spreadsheet
{
    partial class Formatter
    {
        /// <summary>
        /// The kind of a format section (one bit each: sections are compared with == and masked with
        /// &amp;) and what the section holds (the Has* bits, OR-ed onto a Number section). The parser
        /// tags sections that were written for one sign with <see cref="PositiveNegativeSection"/>.
        /// </summary>
        [Flags]
        internal enum SectionType
        {
            None = 0,
            General = 0x1,
            Number = 0x2,
            Fraction = 0x4,
            DateTime = 0x8,
            Text = 0x10,
            Literals = 0x20,
            Empty = 0x40,
            PositiveNegativeSection = 0x80,
            HasScientific = 0x100,
            HasPercent = 0x200,
            HasCurrency = 0x400,
            HasAlign = 0x800,
            HasRepeat = 0x1000,
            HasGroupAfterDecimalPoint = 0x2000,
        }

        /// <summary>
        /// The condition of a format section. The implicit conditions (no [..] in the section) come
        /// first; every explicit comparison is declared from <see cref="LessThan"/> on
        /// (HasCustomCondition tests _operator &gt;= LessThan). 255 is the parser's error value.
        /// </summary>
        internal enum GroupCompareOperator : byte
        {
            UnassignedOperator,
            Default,
            DefaultPositive,
            DefaultNegative,
            DefaultOthers,
            Invalid,
            LessThan,
            LessThanOrEquals,
            Equals,
            GreaterThanOrEquals,
            GreaterThan,
            /// <summary>[&lt;&gt;value]</summary>
            Difference,
        }

        /// <summary>
        /// The kind of a parsed piece of a format section. The numbers the formatter relies on:
        /// the scientific pair is 1 and 2 (a section whose first decimal point or E+/E- is one of
        /// them is formatted in one go), and the literal and currency kinds that may trail a scaling
        /// comma are 5 to 12 (FormatNumber skips them when it looks for a trailing comma).
        /// </summary>
        internal enum SegmentType : byte
        {
            None = 0,
            ScientificPositive = 1,
            ScientificNegative = 2,
            DecimalPoint = 3,
            GroupSeparator = 4,
            CurrencySymbol = 5,
            ConstantString = 6,
            CurrencyString = 7,
            ConstantChar = 8,
            ConstantChar2 = 9,
            ConstantSlash = 10,
            SingleQuotedLiteralString = 11,
            LiteralString = 12,
            Whitespace,
            Repeat,
            Space,
            NumberStringFormat,
            Align,
            Integer,
            Percent,
            Fraction,
            General,
            GeneralLocalized,
            Text,
            ColorLocalized,
            RegionalSetting,
            Year,
            Month,
            Day,
            BuddhistYear,
            G_Symbols,
            E_Symbols,
            R_Symbols,
            Hour24,
            Hour12,
            Minute,
            Second,
            Milisecond,
            ElapsedHours,
            ElapsedMinutes,
            ElapsedSeconds,
            AmPm,
            AmPmJapanese,
            AP,
            SystemLongDateFormat,
            SystemTimeFormat,
            ArabicHijriCalendar,
            GregorianCalendar,
        }

        /// <summary>The outcome of reading a [colour] code: a colour name, a localized one, or neither.</summary>
        private enum ParsedColorResult : byte
        {
            None,
            Success,
            SuccessLocalized,
            Failed,
        }

        /// <summary>
        /// The number-system byte of a [$-xxyyzzzz] language code (its top byte; 0 = the culture's
        /// own digits).
        /// </summary>
        internal enum NumberFormatType : byte
        {
            Default = 0,
        }
    }
}

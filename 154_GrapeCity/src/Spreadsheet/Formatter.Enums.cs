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
    }
}

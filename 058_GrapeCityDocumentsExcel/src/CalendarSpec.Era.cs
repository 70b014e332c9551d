/*
 * Formats the era-related tokens for the Chinese Simplified and English United States cultures,
 * whose CalendarFormat attributes combine both flags. The three generation parts have empty Write
 * bodies, so they add nothing to the output for these cultures. The two year-of-era parts keep the
 * precision and builder passed at construction. On each Write they send dt.Year with a width of 4
 * either straight to writer.l, or to writer.m together with the builder's DateTokens entry for
 * that precision.
 */
using System.Buffers;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
    [CalendarFormat(CultureFlags.ChineseSimplified | CultureFlags.EnglishUnitedStates, DateTimeFormatToken.GenerationShort)]
    internal sealed class GenerationShortFormat : DateFormatPart
    {
        #region Constructor

        public GenerationShortFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified | CultureFlags.EnglishUnitedStates, DateTimeFormatToken.GenerationMedium)]
    internal sealed class GenerationMediumFormat : DateFormatPart
    {
        #region Constructor

        public GenerationMediumFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified | CultureFlags.EnglishUnitedStates, DateTimeFormatToken.GenerationLong)]
    internal sealed class GenerationLongFormat : DateFormatPart
    {
        #region Constructor

        public GenerationLongFormat(IFormatTokenBuilder spec)
        {
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified | CultureFlags.EnglishUnitedStates, DateTimeFormatToken.YearOfEraShort)]
    internal sealed class ShortYearOfEraFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        #region Constructor

        /// <summary>
        /// precision is later used as an index into spec.DateTokens, so a non-zero value must be a
        /// valid index whenever spec.IsFraction is true.
        /// </summary>
        public ShortYearOfEraFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // The plain path runs when precision is 0 or the builder is not fractional. For
            // example, precision 0 with a fractional builder still goes to writer.l, and only a
            // non-zero precision with IsFraction true reaches writer.m.
            if (precision == 0 || !spec.IsFraction)
                writer.l(dt.Year, 4);
            else
                writer.m(dt.Year, 4, spec.DateTokens[precision]);
        }

        #endregion Override
    }

    [CalendarFormat(CultureFlags.ChineseSimplified | CultureFlags.EnglishUnitedStates, DateTimeFormatToken.YearOfEraLong)]
    internal sealed class LongYearOfEraFormat : DateFormatPart
    {
        private readonly IFormatTokenBuilder spec;
        private readonly int precision;

        #region Constructor

        public LongYearOfEraFormat(int precision, IFormatTokenBuilder spec)
        {
            this.precision = precision;
            this.spec = spec;
        }

        #endregion Constructor

        #region Override

        internal override void Write(DigitWriter2 writer, ref DateTimeValue dt)
        {
            // Same rule as the short year part: both read dt.Year and pass width 4, so the short
            // and long tokens produce the same writer call.
            if (precision == 0 || !spec.IsFraction)
                writer.l(dt.Year, 4);
            else
                writer.m(dt.Year, 4, spec.DateTokens[precision]);
        }

        #endregion Override
    }
}

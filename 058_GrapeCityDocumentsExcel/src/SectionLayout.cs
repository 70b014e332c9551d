/*
 * Turns a numeric cell value into display text for two kinds of format section: number sections
 * and date/time sections. ExcelNumberFormatSection's constructor walks the parsed nodes once. It
 * collects literal tokens, records where the General placeholder and the fill character sit, and
 * reads the color, DbNumber level and locale tag; SectionLayout then flattens the literals into
 * one string with insertion offsets. FormatTextWithContext picks fixed, scientific, zero or
 * localized output from the number's place count and the available width, and Compose splices the
 * digits into that string; FormatWithContext then splits the result into prefix and suffix parts
 * around the fill point. GeneralNumberFormatter applies the General rules without a width, and
 * DateNumberFormatSection writes its reversed date parts through its own writer, calling u on it
 * before each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel
{
    /// <summary>Section of a number format.</summary>
    internal sealed class ExcelNumberFormatSection : FormatSection
    {
        /// <summary>Creates a new <see cref="ExcelNumberFormatSection"/> instance.</summary>
        /// <param name="parts">The parsed nodes of the number format section.</param>
        /// <param name="format">The number format string to parse.</param>
        /// <param name="formatInfo">The condition of the section.</param>
        /// <param name="number">Format settings of the culture.</param>
        public ExcelNumberFormatSection(
            IReadOnlyList<FormatNode> parts,
            string format,
            ConditionBase formatInfo,
            InvariantFormats number)
            : base(parts, format, formatInfo)
        {
            // -1 means "not seen yet"; the `< 0` checks in the loop rely on it so that only the
            // first Fill and General nodes fix a position.
            fillCharacterIndex = -1;
            generalIndex = -1;
            fillCharacterSectionIndex = -1;
            generalSectionIndex = -1;
            valueEnd = -1;
            NumberFormatProvider2 provider = number.i;
            // Both separators come from the culture's currency settings, and the same pair goes to
            // the digit writer and to GeneralNumberFormatter.
            groupSeparator = provider.CurrencyGroupSeparator;
            decimalSeparator = provider.CurrencyDecimalSeparator;
            writer = new DigitWriter2(decimalSeparator, groupSeparator);
            var parsed = new System.Collections.Generic.List<FormatToken>();
            // True only when the section is a single General node, so a section that also has a
            // color, literal or condition node takes the width-driven path even when the parser is
            // rounded.
            isGeneralOnly = parts.Count == 1 && parts[0].Kind == NumberFormatTokenKind.General;
            for (int i = 0; i < parts.Count; i++)
            {
                FormatNode part = parts[i];
                switch (part.Kind)
                {
                    // Condition nodes add no token here; the condition object was already passed
                    // to the base constructor.
                    case NumberFormatTokenKind.Condition:
                        break;
                    case NumberFormatTokenKind.Percentage:
                        // The percent sign is kept as literal text copied from its span.
                        parsed.Add(new LiteralToken(part.Span, format, false));
                        break;
                    case NumberFormatTokenKind.Fill:
                        // The fill character is the last character of its span, e.g. a span "*-"
                        // gives '-'. A later Fill node replaces the character but not the recorded
                        // position.
                        fillCharacter = format[part.Span.Last];
                        if (fillCharacterIndex < 0)
                        {
                            // The position is a token index (the number of literal tokens
                            // collected so far), not a character offset; SectionLayout converts it
                            // to an offset.
                            fillCharacterIndex = parsed.Count;
                            fillCharacterSectionIndex = i;
                        }
                        break;
                    case NumberFormatTokenKind.General:
                        if (generalIndex < 0)
                        {
                            // Like the fill position, this is the index the next literal token
                            // would get, so the value is inserted between the tokens before and
                            // after it.
                            generalIndex = parsed.Count;
                            generalSectionIndex = i;
                        }
                        break;
                    case NumberFormatTokenKind.EscapeSpace:
                        int spaceStart = part.Span.Start;
                        // Start + 1 skips the escape character and keeps the one character after
                        // it; only this case passes true to LiteralToken.
                        parsed.Add(new LiteralToken(new TokenSpan(spaceStart + 1, 1), format, true));
                        break;
                    case NumberFormatTokenKind.EscapeChar:
                        int charStart = part.Span.Start;
                        // Keeps the single escaped character that follows the escape prefix.
                        parsed.Add(new LiteralToken(new TokenSpan(charStart + 1, 1), format, false));
                        break;
                    case NumberFormatTokenKind.DbNumber:
                        // The level is used below to choose cjkDigits, and in FormatFixed it
                        // removes the 10-digit cap when non-zero.
                        dbNumber = DbNumberParser.GetLevel(format, part);
                        break;
                    case NumberFormatTokenKind.GlobalizationTag:
                        globalTag = FormatResolver.ResolveFromLocale(format, part, number);
                        break;
                    case NumberFormatTokenKind.LocalizedCurrency:
                        // Only the part of the span selected by FindSeparator becomes literal
                        // text.
                        parsed.Add(new LiteralToken(TextSpanExtensions.FindSeparator(part.Span, format), format, false));
                        break;
                    case NumberFormatTokenKind.Color:
                        // The color name is parsed case-insensitively from the text between the
                        // brackets; an unknown name, or Transparent, leaves color null.
                        if (Enum.TryParse<PaletteColor>(TextSpanExtensions.GetInnerText(part.Span, Pattern), true, out PaletteColor col) && col != PaletteColor.Transparent)
                        {
                            color = col;
                        }
                        break;
                    case NumberFormatTokenKind.ExplicitConstant:
                        int constantStart = part.Span.Start;
                        int constantCount = part.Span.Count;
                        // Drops the first and last characters (the quotes): a span of 4 characters
                        // such as "kg" in quotes yields start + 1 and count 2, i.e. just kg.
                        parsed.Add(new LiteralToken(new TokenSpan(constantStart + 1, constantCount - 2), format, false));
                        break;
                    case NumberFormatTokenKind.ImplicitConstant:
                        parsed.Add(new LiteralToken(part.Span, format, false));
                        break;
                    case NumberFormatTokenKind.CommaSequence:
                        // Comma runs become SeparatorToken built with the culture settings rather
                        // than plain literals.
                        parsed.Add(new SeparatorToken(part.Span, number));
                        break;
                    default:
                        // Any other node kind makes the whole section fail to parse.
                        throw new NumberFormatParseException(new NotSupportedException("The specified number format is not supported."));
                }
            }
            // A DbNumber level without an explicit locale tag falls back to the tag for the
            // culture.
            if (dbNumber >= 1 && globalTag == null)
            {
                globalTag = FormatResolver.ResolveByCulture(number);
            }
            // use Chinese or Japanese digits if GlobalizationTag demands so
            if (globalTag != null && globalTag.IsFraction && dbNumber <= 3 && dbNumber >= 1)
                cjkDigits = globalTag.DateTokens[dbNumber];

            // Built last because it needs the finished token list and both token indices.
            layout = new SectionLayout(generalIndex, fillCharacterIndex, parsed);
        }
        /// <inheritdoc/>
        public override bool HasCondition => true;
        /// <summary>
        /// A static property that hides the base Tokens member and reads or writes one flag shared
        /// by every instance; FormatPlainText still reaches the parsed nodes through base.Tokens.
        /// </summary>
        public static new bool Tokens
        {
            get { return ExcelNumberFormatSection.expandedNumbers; }
            set { ExcelNumberFormatSection.expandedNumbers = value; }
        }
        #region Private
        /// <summary>
        /// Flattens the literal tokens into one string and stores character offsets for the value
        /// insertion point and the fill split, with copies shifted by one for a leading '-'.
        /// </summary>
        private struct SectionLayout
        {
            /// <summary>
            /// Going by the constructor, pointStart is the offset of the General position and
            /// exponentStart the offset of the fill position; both stay 0 when the marker is
            /// absent.
            /// </summary>
            public readonly int pointStart, pointEnd, exponentStart, exponentEnd;
            public readonly string text, negativeText;
            /// <summary>
            /// Pairs of [start, end) offsets, two entries per token whose SignedWidth is 0, in text
            /// order.
            /// </summary>
            public readonly IReadOnlyList<int> runBounds;
            public readonly IReadOnlyList<FormatToken> elements;
            public SectionLayout(int generalIndex, int fillIndex, IReadOnlyList<FormatToken> tokens)
            {
                this.pointStart = 0;
                this.exponentStart = 0;
                var bounds = new List<int>();
                this.runBounds = bounds;
                var sb = StringBuilderCache.Acquire(16);
                for (int i = 0; i < tokens.Count; i++)
                {
                    // When the loop reaches the recorded token index, the builder's current length
                    // is the character offset. E.g. tokens "$" and " kg" with General index 1 give
                    // pointStart = 1.
                    if (fillIndex == i) this.exponentStart = sb.Length;
                    if (generalIndex == i) this.pointStart = sb.Length;
                    // Only zero-width tokens are recorded as runs; FormatWithContext later gives
                    // them a transparent color.
                    if (tokens[i].SignedWidth == 0)
                    {
                        bounds.Add(sb.Length);
                        tokens[i].AppendTo(sb);
                        bounds.Add(sb.Length);
                    }
                    else
                        tokens[i].AppendTo(sb);
                }

                // An index equal to the token count means the marker came after the last literal,
                // so the offset is the full text length.
                if (fillIndex == tokens.Count) this.exponentStart = sb.Length;
                if (generalIndex == tokens.Count) this.pointStart = sb.Length;
                this.text = StringBuilderCache.ReleaseToString(sb);
                this.elements = tokens;
                // The negative form prefixes one '-', so every offset into it is one larger:
                // pointStart 1 becomes pointEnd 2.
                this.negativeText = '-' + this.text;
                this.pointEnd = this.pointStart + 1;
                this.exponentEnd = this.exponentStart + 1;
            }
        }
        /// <summary>
        /// Set from the locale tag or from the culture; when IsFraction is true it sends formatting
        /// through FormatLocalized.
        /// </summary>
        private readonly IFormatTokenBuilder globalTag;
        private readonly int dbNumber;
        private readonly char[] cjkDigits;
        private readonly PaletteColor? color;
        private readonly char fillCharacter;
        /// <summary>
        /// Two token indices (fillCharacterIndex, generalIndex) and two node indices (the
        /// *SectionIndex pair); FormatWithContext compares the node indices to learn which marker
        /// came first.
        /// </summary>
        private readonly int fillCharacterIndex, generalIndex, fillCharacterSectionIndex, generalSectionIndex;
        private readonly DigitWriter2 writer;
        private readonly SectionLayout layout;
        private readonly string groupSeparator, decimalSeparator;
        private static bool expandedNumbers;
        /// <summary>
        /// Not readonly: Compose stores the end offset of the inserted value here, and
        /// FormatWithContext reads what the Compose call made during its own FormatTextWithContext
        /// call.
        /// </summary>
        private int valueEnd;
        private readonly bool isGeneralOnly;
        #endregion
        #region ahq methods

        /// <inheritdoc/>
        public override string FormatTextWithContext(double value, INumberParser f, double width)
        {
            // FormatTextWithContext returns null when nothing fits; otherwise the literal text
            // with the value inserted at the General position.
            DecimalNumber fixesd = DecimalNumber.FromDouble(value);
            if (f.IsRounded)
            {
                // A rounded parser on a General-only section returns General text at once,
                // ignoring width; in any other section it lifts the width to 0x4000 (16384) so
                // width limits rarely apply.
                if (isGeneralOnly)
                {
                    // general format returns a rounded number
                    // that has the same length as in Excel
                    if (this.Context.IsNegativeBound)
                        fixesd = fixesd.Abs();
                    return GeneralNumberFormatter.FormatDecimal(fixesd, this.decimalSeparator, this.groupSeparator);
                }
                else
                    width = 0x4000;
            }

            this.writer.u();
            double charWidth = f.Scale;
            int exponent = fixesd.PlaceCount;
            // Must be computed the same way in FormatWithContext, which recomputes it to pick
            // matching offsets.
            bool negative = fixesd.IsNegative && !this.Context.IsNegativeBound;

            string text = negative ? this.layout.negativeText : this.layout.text;
            int valuePos = negative ? this.layout.pointEnd : this.layout.pointStart;

            // The literal text's measured width is subtracted first; if less than one character's
            // width remains, nothing is returned.
            double textWidth = f.ParseText(text);
            double available = width - textWidth;

            if (available < charWidth)
                return null;

            // Only a tag with IsFraction set takes the localized path; the value is rounded with
            // IncrementLastPlace first.
            switch (this.globalTag?.IsFraction)
            {
                case true:
                    return this.FormatLocalized(f, charWidth, fixesd.IncrementLastPlace(), text, valuePos, available);
            }

            int maxChars;
            DecimalNumber incremented;

            // Characters that fit in the remaining width, e.g. 50 / 7 gives 7.
            maxChars = (int)(available / charWidth);
            // Any other locale tag writes the value in fixed form with no integer-length check
            // (incdig 0).
            if (this.globalTag != null)
                return this.FormatFixed(fixesd.IncrementLastPlace(), text, valuePos, maxChars, 0);

            // The General-like rules below never use more than 11 characters.
            maxChars = Math.Min(11, maxChars);
            if (fixesd.IsZero)
            {
                return this.FormatZero(text, valuePos);
            }

            // scientifc format for very large or very small numbers
            if (exponent >= 11 || exponent <= -10)
                return this.FormatOutOfRange(fixesd, exponent, text, valuePos, maxChars);

            incremented = fixesd.IncrementLastPlace();

            // For a non-negative place count, fixed form is used when the padded integer digits
            // fit, scientific when at least 5 characters remain, otherwise null. E.g. 9 integer
            // digits with maxChars 7 gives scientific.
            if (exponent >= 0)
            {
                int intDigits = incremented.IntegerDigits.PaddedLength;
                if (intDigits <= maxChars)
                    return this.FormatFixed(incremented, text, valuePos, maxChars, intDigits);
                if (maxChars >= 5)
                    return this.FormatScientific(fixesd, text, valuePos, maxChars);
                return null;
            }

            int digitCount = fixesd.DigitCount;
            // Length of the fixed form for a small number; with DigitCount 3 and exponent -3 this
            // is 1 + 3 + 3 = 7.
            int fixedLength = 1 + digitCount - exponent;
            if (fixedLength <= maxChars)
            {
                int fixedDigits = incremented.IntegerDigits.PaddedLength;
                return this.FormatFixed(incremented, text, valuePos, maxChars, fixedDigits);
            }

            // Mantissa length (1 for a single digit, else digits plus one for the separator) plus
            // 4 for the exponent part; 3 digits give 8.
            int scientificLength = (digitCount <= 1 ? 1 : digitCount + 1) + 4;
            if (scientificLength <= maxChars)
                return this.FormatScientific(fixesd, text, valuePos, maxChars);

            // When even 2 - exponent characters do not fit, the value is treated as out of range,
            // which gives zero or scientific.
            if (2 - exponent > maxChars)
                return this.FormatOutOfRange(fixesd, exponent, text, valuePos, maxChars);
            // With fewer than 5 characters scientific form cannot fit, so the fixed form is
            // rounded to what space allows.
            if (maxChars < 5)
            {
                int shortDigits = incremented.IntegerDigits.PaddedLength;
                return this.FormatFixed(incremented, text, valuePos, maxChars, shortDigits);
            }

            // Both forms fit; the shorter one wins and a tie goes to fixed.
            if (fixedLength <= scientificLength)
            {
                int shortDigits = incremented.IntegerDigits.PaddedLength;
                return this.FormatFixed(incremented, text, valuePos, maxChars, shortDigits);
            }

            return this.FormatScientific(fixesd, text, valuePos, maxChars);
        }

        /// <summary>
        /// With fewer than 5 characters a tiny value (negative exponent) shows as zero and a large
        /// one gives null; otherwise scientific.
        /// </summary>
        private string FormatOutOfRange(DecimalNumber value, int exp, string str, int pos, int maxlen = 11)
        {
            if (maxlen < 5)
            {
                if (exp < 0)
                    return this.FormatZero(str, pos);
                return null;
            }
            else
                return this.FormatScientific(value, str, pos, maxlen);
        }

        private string FormatZero(string str, int pos)
        {
            this.writer.h('0');
            return this.Compose(str, pos);
        }

        private string FormatScientific(DecimalNumber value, string str, int pos, int maxlen = 11)
        {
            // Five characters are kept aside from the significant digits, capped at 6 and never
            // below 1: maxlen 11 gives 6, maxlen 7 gives 2.
            int digits = Math.Min(6, maxlen - 5);
            WriteScientific(this.writer, value.RoundToSignificantDigits(Math.Max(1, digits)));
            return this.Compose(str, pos);
        }

        /// <summary>
        /// FormatLocalized writes the integer part through the tag's digits when cjkDigits is set,
        /// then builds the fraction by hand and measures each piece against the remaining width,
        /// returning null once it runs out.
        /// </summary>
        private string FormatLocalized(INumberParser f, double charwidth, DecimalNumber rounded, string str, int pos, double width)
        {
            DecimalNumber.DigitSlice intPart = rounded.IntegerDigits;
            if (intPart.PaddedLength > 0)
            {
                if (cjkDigits != null)
                    this.globalTag.FormatValue(intPart, this.dbNumber, this.writer);
                else
                    this.writer.c(intPart, 1);
            }
            else
                this.writer.h(cjkDigits != null ? cjkDigits[0] : '0');

            string tail = null;
            DecimalNumber.DigitSlice fracPart = rounded.FractionDigits;
            if (fracPart.PaddedLength > 0)
            {
                width -= charwidth; // space for one character
                // The buffer returned by the writer's z is measured by the parser, and its width
                // is taken from what is left.
                using (var buffer = this.writer.z())
                {
                    width -= f.ParseBuffer(buffer);
                }

                // The integer part must leave room for at least one more character before the
                // fraction is built.
                if (width < charwidth)
                    return null;

                var sb = StringBuilderCache.Acquire(16);
                sb.Append('.');
                {
                    int count = fracPart.PaddedLength;
                    for (int i = 0; i < count; i++)
                        sb.Append(cjkDigits != null ? cjkDigits[fracPart[i]] : (char)('0' + fracPart[i]));
                }

                using (var buffer = new StringBuilderBuffer(sb))
                {
                    width -= f.ParseBuffer(buffer);
                }

                // The full fraction may use the last of the width, so only a negative remainder
                // fails here.
                if (width < 0)
                    return null;
                tail = StringBuilderCache.ReleaseToString(sb);
            }

            // The fraction string is placed right after the writer output, before the rest of the
            // literal text.
            return this.Compose(str, pos, tail);
        }

        private string FormatFixed(DecimalNumber value, string str, int pos, int maxlen, int incdig)
        {
            // FormatFixed returns null when the integer digits exceed maxlen; otherwise it rounds
            // the fraction to fit.
            if (incdig <= maxlen)
            {
                // One character is kept aside, and without a DbNumber level at most 10 digits are
                // shown.
                int digs = maxlen - 1;
                if (this.dbNumber == 0)
                    digs = Math.Min(10, digs);
                // Fraction digits left after the integer digits (at least 1 counted). E.g. maxlen
                // 11 and 123.456789012: 10 - 3 = 7, and 9 fraction digits are rounded to 7
                // decimals.
                int remove_after = digs - Math.Max(1, value.IntegerDigits.PaddedLength);
                int remove_be = value.FractionDigits.PaddedLength;
                // When the integer digits alone exceed the budget, the value is rounded to an
                // integer.
                if (remove_after < 0)
                    value = value.RoundToDecimals(0);
                else if (remove_be > remove_after)
                    value = value.RoundToDecimals(remove_after);
                this.WriteDigits(value);
                return this.Compose(str, pos);
            }
            return null;
        }
        /// <summary>
        /// Passes the fraction first and the integer last, the same end-to-start order as the other
        /// writers here; the e call comes only when a fraction exists.
        /// </summary>
        private void WriteDigits(DecimalNumber value)
        {
            DigitWriter2 output = this.writer;
            DecimalNumber.DigitSlice fraction = value.FractionDigits;
            if (fraction.PaddedLength > 0)
            {
                output.b(fraction, 1);
                output.e();
            }
            DecimalNumber.DigitSlice intPart = value.IntegerDigits;
            output.c(intPart, 1);
        }
        /// <summary>
        /// Compose places the writer output at pos inside the literal text, adds the optional tail,
        /// and records valueEnd. E.g. prefix "$ kg", pos 1, value "12" gives "$12 kg" with valueEnd
        /// 3.
        /// </summary>
        private string Compose(string prefix, int pos, string add_after = null)
        {
            var sb = StringBuilderCache.Acquire(16);
            sb.Append(prefix, 0, pos);
            this.writer.y(sb);
            if (!string.IsNullOrEmpty(add_after))
                sb.Append(add_after);
            // FormatWithContext uses this offset to shift the zero-width runs and the split point.
            this.valueEnd = sb.Length;
            sb.Append(prefix, pos, prefix.Length - pos);
            return StringBuilderCache.ReleaseToString(sb);
        }
        /// <summary>
        /// Pieces are passed from the end of the number toward its start: exponent digits, sign,
        /// 'E', fraction, then integer.
        /// </summary>
        private static void WriteScientific(DigitWriter2 output, DecimalNumber rounded)
        {
            int exponent = rounded.PlaceCount;
            output.q(Math.Abs(exponent), 2);
            if (exponent < 0)
                output.h('-');
            else
                output.h('+');

            output.h('E');
            DecimalNumber.DigitSlice fraction = rounded.FractionDigits;
            if (fraction.PaddedLength > 0)
            {
                output.b(fraction, 1);
                output.e();
            }
            output.c(rounded.IntegerDigits, 1);
        }
        /// <inheritdoc/>
        public override FormatSymbolInfo FormatWithContext(double value, INumberParser f, double width)
        {
            // FormatWithContext returns null when the text does not fit, so no symbol info is
            // built.
            string text = this.FormatTextWithContext(value, f, width);
            if (text == null)
                return null;
            // The sign is recomputed from the raw value and must agree with the one
            // FormatTextWithContext used to choose the text.
            DecimalNumber rounded = DecimalNumber.FromDouble(value);

            FormatSymbolInfo info = new FormatSymbolInfo();
            info.Symbol = this.fillCharacter;

            bool negative = rounded.IsNegative && !this.Context.IsNegativeBound;
            int valuePos = !negative ? this.layout.pointStart : this.layout.pointEnd;
            // The split offset comes from the fill position, taking the '-' shift into account.
            int splitPos = !negative ? this.layout.exponentStart : this.layout.exponentEnd;
            // When the General node comes before the fill node, the fill point lies after the
            // value, so the value's end offset is added.
            if (this.generalSectionIndex < this.fillCharacterSectionIndex)
                splitPos += this.valueEnd;
            // With zero-width runs, the text is cut into pieces: literal gaps keep the section
            // color and runs get Transparent.
            var index = this.layout.runBounds;
            if (index.Count > 0)
            {
                var list1 = new System.Collections.Generic.List<FormatPart2>();
                var list2 = new System.Collections.Generic.List<FormatPart2>();
                // With no fill character every piece goes to the suffix list; otherwise pieces go
                // to the prefix until the split point is reached.
                var split = this.fillCharacter == 0 ? list2 : list1;
                int begin = 0;
                // A value at the very start becomes its own first piece, ending at valueEnd.
                if (valuePos == 0)
                {
                    begin += this.valueEnd;
                    split.Add(new FormatPart2()
                    {
                        Text = text.Substring(0, begin),
                        Color = this.color
                    });
                }

                for (int i = 0; i < index.Count; i += 2)
                {
                    int start = index[i], end = index[i + 1];
                    // Runs at or after the value position are shifted by valueEnd to account for
                    // the inserted value.
                    if (valuePos <= start)
                    { start += this.valueEnd; end += this.valueEnd; }
                    // A negative text is one character longer because of the '-'.
                    if (negative)
                    { start++; end++; }
                    int gap = start - begin;
                    int length = end - start;
                    // Reaching the split offset sends this and every later piece to the suffix
                    // list.
                    if (splitPos == begin)
                        split = list2;
                    if (gap > 0)
                        split.Add(new FormatPart2()
                        {
                            Text = text.Substring(begin, gap),
                            Color = this.color
                        });
                    if (this.fillCharacterIndex + (negative ? 1 : 0) == start)
                        split = list2;
                    split.Add(new FormatPart2()
                    {
                        Text = text.Substring(start, length),
                        Color = PaletteColor.Transparent
                    });
                    // The next gap starts where this run ended.
                    begin = end;
                }

                if (splitPos == begin)
                    split = list2;
                // All remaining text after the last run is emitted after the loop, including any
                // trailing literal.
                int rn = text.Length - begin;
                if (rn > 0)
                    split.Add(new FormatPart2()
                    {
                        Text = text.Substring(begin, rn),
                        Color = this.color
                    });
                info.PrefixTokens = list1;
                info.SuffixTokens = list2;
            }
            else if (this.fillCharacterIndex >= 0)
            {
                // Without runs but with a fill character, the text splits once at splitPos: before
                // it is the prefix, from it on the suffix.
                info.PrefixTokens = new FormatPart2[] { new FormatPart2()
                { Text = text.Substring(0, splitPos), Color = this.color } };
                info.SuffixTokens = new FormatPart2[]{new FormatPart2()
                {
                    Text = text.Substring(splitPos), Color = this.color
                } };
            }
            else
            {
                // Without runs or a fill character, the whole text is one suffix piece in the
                // section color.
                info.SuffixTokens = new FormatPart2[]{new FormatPart2()
                { Text = text, Color = this.color } };
            }
            return info;
        }
        /// <inheritdoc/>
        public override string FormatPlainText(string value)
        {
            // FormatPlainText leaves formatting to the base class unless a context exists and is
            // negated; otherwise it rebuilds the text from the parsed nodes, inserting value at
            // General.
            if (this.Context == null || !this.Context.Negated)
                return base.FormatPlainText(value);
            var sb = StringBuilderCache.Acquire(16);
            foreach (var item in base.Tokens)
            {
                switch (item.Kind)
                {
                    case NumberFormatTokenKind.EscapeChar:
                        // Index 1 of the node's text is the character after the escape prefix.
                        sb.Append(TextSpanExtensions.GetText(item.Span, this.Pattern)[1]);
                        break;
                    case NumberFormatTokenKind.ExplicitConstant:
                        // Uses the text between the quotes.
                        sb.Append(TextSpanExtensions.GetInnerText(item.Span, this.Pattern));
                        break;
                    case NumberFormatTokenKind.ImplicitConstant:
                        sb.Append(TextSpanExtensions.GetText(item.Span, this.Pattern));
                        break;
                    case NumberFormatTokenKind.General:
                        // The incoming string is inserted unchanged at the General position.
                        sb.Append(value);
                        break;
                    case NumberFormatTokenKind.LocalizedCurrency:
                        sb.Append(TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(item.Span, this.Pattern), this.Pattern));
                        break;
                    // Color and every other node kind add nothing to plain text.
                    case NumberFormatTokenKind.Color:
                        break;
                    default:
                        break;
                }
            }
            return StringBuilderCache.ReleaseToString(sb);
        }
        /// <inheritdoc/>
        public override bool IsZero(double value) => false;
        /// <inheritdoc/>
        public override PaletteColor? GetColor(double value) => this.color;
        /// <inheritdoc/>
        public override PaletteColor? GetColorByName(string value) => this.color;
        #endregion
    }

    /// <summary>Formats values as the General number format does.</summary>
    internal static class GeneralNumberFormatter
    {
        /// <summary>
        /// Returned for any zero value in both fixed and exponential form.
        /// </summary>
        private static readonly string ZeroText = "0";
        /// <summary>
        /// Each thread gets its own writer; a ThreadStatic field is null on threads other than the
        /// first, so GetWriter creates it lazily instead of using an initializer.
        /// </summary>
        [ThreadStatic]
        private static DigitWriter2 cachedWriter;
        /// <summary>Converts a general format number to a string.</summary>
        /// <param name="value">A boxed number to format.</param>
        /// <param name="dsep">Decimal separator to use.</param>
        /// <param name="lsep">Group separator to use.</param>
        /// <returns>Formatted number as string or null if formatting was not successful.</returns>
        public static string FormatObject(object value, string dsep, string lsep)
        {
            // A double is formatted; a string gives null; a bool gives TRUE or FALSE; a CalcError
            // gives its display text; anything else, including a boxed int, gives an empty string.
            if (value is double) return FormatDouble((double)value, dsep, lsep);
            if (value is string) return null;
            if (value is bool)
            {
                if (!((bool)value))
                    return "FALSE";
                return "TRUE";
            }
            if (value is CalcError)
                return CalcErrorHelpers.ToDisplayText((CalcError)value);
            return string.Empty;
        }
        /// <summary>Converts a general format number to a string.</summary>
        /// <param name="value">Number to format.</param>
        /// <param name="dsep">Decimal separator to use.</param>
        /// <param name="lsep">Group separator to use.</param>
        /// <returns>Formatted number as string or null if formatting was not successful.</returns>
        public static string FormatDouble(double value, string dsep, string lsep)
        {
            return FormatDecimal(DecimalNumber.FromDouble(value), dsep, lsep);
        }
        /// <summary>Converts a value to string as General numer format would do.</summary>
        /// <param name="value">Number to format.</param>
        /// <param name="dsep">Decimal separator to use.</param>
        /// <param name="lsep">Group separator to use.</param>
        /// <returns>String that a value should have in default number format.</returns>
        public static string FormatDecimal(DecimalNumber value, string dsep, string lsep)
        {
            // FormatDecimal picks fixed or exponential text from the place count, rounding to a
            // significant-digit count that keeps the result within the General length.
            int ex = value.PlaceCount;
            if (ex >= 11)
            {
                // Don't use exponents above 11.
                var tmp = value.RoundToSignificantDigits(6);
                return FormatExponential(tmp, dsep, lsep);
            }
            else if (ex >= -4)
            {
                // Don't use exponents down to -4.
                int digs;
                // The digit budget shrinks for negative place counts (ex -3 gives 7), is 10 for 0
                // to 9, and 11 for a place count of 10.
                if (ex < 0)
                    digs = 10 + ex;
                else if (ex < 10)
                    digs = 10;
                else
                    digs = 11;
                var tmp = value.RoundToSignificantDigits(digs).IncrementLastPlace();
                return FormatFixed(tmp, dsep, lsep);
            }
            else
            {
                // For very small numbers, use exponents unless the digits fit.
                if (ex >= -9 && value.DigitCount - ex <= 10)
                {
                    var tmp = value.RoundToSignificantDigits(6);
                    return FormatFixed(tmp.IncrementLastPlace(), dsep, lsep);
                }
                else
                {
                    var tmp = value.RoundToSignificantDigits(6);
                    return FormatExponential(tmp, dsep, lsep);
                }
            }
        }
        /// <summary>
        /// The returned writer is shared by later calls on the same thread, so each caller copies
        /// the result into a new string before returning.
        /// </summary>
        private static DigitWriter2 GetWriter(string dsep, string lsep)
        {
            if (GeneralNumberFormatter.cachedWriter == null)
                GeneralNumberFormatter.cachedWriter = new DigitWriter2(dsep, lsep);
            else
            {
                // An existing writer gets the current separators through a, then u is called on it
                // before it is reused.
                GeneralNumberFormatter.cachedWriter.a(dsep, lsep);
                GeneralNumberFormatter.cachedWriter.u();
            }
            return GeneralNumberFormatter.cachedWriter;
        }
        /// <summary>
        /// Pieces are passed from the end toward the start: exponent, sign, 'E', fraction, integer,
        /// and '-' last for negative values.
        /// </summary>
        private static string FormatExponential(DecimalNumber value, string dsep, string lsep)
        {
            if (value.IsZero)
                return ZeroText;

            DigitWriter2 output = GetWriter(dsep, lsep);
            int exponent = value.PlaceCount;
            output.q(Math.Abs(exponent), 2);
            if (exponent < 0)
                output.h('-');
            else
                output.h('+');

            output.h('E');
            DecimalNumber.DigitSlice fraction = value.FractionDigits;
            if (fraction.PaddedLength > 0)
            {
                output.b(fraction, 1);
                output.e();
            }
            output.c(value.IntegerDigits, 1);

            if (value.IsNegative)
                output.h('-');
            return new string(output.x());
        }
        /// <summary>
        /// Same end-to-start order as FormatExponential, without the exponent part.
        /// </summary>
        private static string FormatFixed(DecimalNumber value, string dsep, string lsep)
        {
            if (value.IsZero)
                return ZeroText;

            DigitWriter2 output = GetWriter(dsep, lsep);
            DecimalNumber.DigitSlice fraction = value.FractionDigits;
            if (fraction.PaddedLength > 0)
            {
                output.b(fraction, 1);
                output.e();
            }
            DecimalNumber.DigitSlice intPart = value.IntegerDigits;
            output.c(intPart, 1);
            if (value.IsNegative)
                output.h('-');
            return new string(output.x());
        }
    }

    /// <summary>Format section for a date/time format.</summary>
    internal sealed class DateNumberFormatSection : FormatSection
    {
        /// <summary>
        /// Kinds chosen from the locale tag by DetectSpecialKind; only XSysDate and XSysTime change
        /// the output in this class.
        /// </summary>
        internal enum DateSpecialKind
        {
            Custom,
            XSysDate,
            XSysTime,
            JaJpXGannen,
        }
        /// <summary>
        /// The section items to output from the format string, in reverse order.
        /// </summary>
        private readonly DateFormatPart[] items;
        /// <summary>
        /// The parsed date/time format.
        /// </summary>
        private readonly DateNumberFormat dateFormat;
        /// <summary>
        /// The locale tag of the format.
        /// </summary>
        private readonly string localeTag;
        /// <summary>
        /// The special kind selected by the locale tag.
        /// </summary>
        private DateSpecialKind specialKind;
        /// <summary>
        /// The number of fraction digits of the seconds.
        /// </summary>
        private readonly int fractionDigits;
        /// <summary>
        /// The writer is owned by the instance, and u is called on it at the start of each
        /// formatting call.
        /// </summary>
        private readonly DigitWriter2 writer;
        /// <summary>
        /// Supplies the culture's long date ("D") and long time ("T") patterns for the system
        /// kinds.
        /// </summary>
        private readonly System.Globalization.DateTimeFormatInfo dateTimeFormat;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parts">
        /// The number format sections that corresponds to the number format.
        /// </param>
        /// <param name="format">
        /// The number format string to parse.
        /// </param>
        /// <param name="formatInfo">
        /// The condition of the section.
        /// </param>
        /// <param name="number">
        /// Format settings of the culture.
        /// </param>
        public DateNumberFormatSection(IReadOnlyList<FormatNode> parts, string format, ConditionBase formatInfo, InvariantFormats number)
            : base(parts, format, formatInfo)
        {
            NumberFormatProvider2 provider = number.i;
            this.writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
            // A format that does not parse as a date/time throws.
            this.dateFormat = DateNumberFormat.Parse(parts, format, number);
            if (this.dateFormat == null)
                throw new NumberFormatParseException();
            // Items are stored reversed to match the end-to-start writing order.
            this.items = ReverseExtensions.Reversed(this.dateFormat.Tokens).ToArray();
            this.localeTag = this.dateFormat.LocaleTag;
            // Must run after localeTag is set, since it reads that field.
            this.DetectSpecialKind();
            this.fractionDigits = this.dateFormat.FractionDigits;
            this.Kind = this.dateFormat.Layout;
            this.dateTimeFormat = number.cc.DateTimeFormat;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="item">
        /// The parsed date/time format.
        /// </param>
        /// <param name="tree">
        /// The parsed format text.
        /// </param>
        /// <param name="number">
        /// Format settings of the culture.
        /// </param>
        public DateNumberFormatSection(DateNumberFormat item, FormatTree tree, InvariantFormats number)
        {
            // Used when the date format is already parsed; with the base constructor not given the
            // nodes, Pattern and base Tokens are set here from the tree.
            NumberFormatProvider2 provider = number.i;
            this.writer = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
            this.dateFormat = item;
            this.Pattern = tree.Text;
            this.items = ReverseExtensions.Reversed(item.Tokens).ToArray();
            this.localeTag = item.LocaleTag;
            this.DetectSpecialKind();
            this.fractionDigits = item.FractionDigits;
            this.Kind = item.Layout;
            base.Tokens = tree.Root.ChildNodes;
            this.dateTimeFormat = number.cc.DateTimeFormat;
        }
        #region Private
        /// <summary>
        /// DetectSpecialKind compares the tag case-insensitively with both its named form and its
        /// hexadecimal form; any other or empty tag gives Custom.
        /// </summary>
        private void DetectSpecialKind()
        {
            if (!string.IsNullOrEmpty(this.localeTag))
            {
                if (this.localeTag.Equals("[$-x-sysdate]", StringComparison.OrdinalIgnoreCase) ||
                    this.localeTag.Equals("[$-F800]", StringComparison.OrdinalIgnoreCase))
                {
                    this.specialKind = DateSpecialKind.XSysDate;
                    return;
                }
                if (this.localeTag.Equals("[$-x-systime]", StringComparison.OrdinalIgnoreCase) ||
                    this.localeTag.Equals("[$-F400]", StringComparison.OrdinalIgnoreCase))
                {
                    this.specialKind = DateSpecialKind.XSysTime;
                    return;
                }
                if (this.localeTag.Equals("[$-ja-JP-x-gannen]", StringComparison.OrdinalIgnoreCase) ||
                    this.localeTag.Equals("[$-411-x-gannen]", StringComparison.OrdinalIgnoreCase))
                {
                    this.specialKind = DateSpecialKind.JaJpXGannen;
                    return;
                }
                this.specialKind = DateSpecialKind.Custom;
            }
            else
            {
                this.specialKind = DateSpecialKind.Custom;
            }
        }
        private string FormatSystem(double value)
        {
            // Serial value to DateTime, then formatted with a standard .NET pattern; other kinds
            // give null, though both callers reach this only for the two system kinds.
            var dateTime = DateSerial.SerialToDateTimeRounded(value);
            switch (this.specialKind)
            {
                case DateSpecialKind.XSysDate:
                    return dateTime.ToString("D", this.dateTimeFormat);
                case DateSpecialKind.XSysTime:
                    return dateTime.ToString("T", this.dateTimeFormat);
                default:
                    return null;
            }
        }
        #endregion
        #region ahq methods

        /// <inheritdoc/>
        public override string FormatWithFlagText(double value, bool date)
        {
            if (this.specialKind == DateSpecialKind.XSysDate || this.specialKind == DateSpecialKind.XSysTime)
            {
                // System kinds use the culture pattern when the date flag is set or the value is
                // at least 61; other values fall through to the token path.
                if (date || (!date && value >= 61.0d))
                    return this.FormatSystem(value);
            }

            this.writer.u();
            DateTimeValue fixed_ = default(DateTimeValue);
            bool negative = false;
            // Negative values are accepted only for Gregorian-only formats; the sign is stripped
            // here and written back later.
            if (value < 0)
            {
                if (this.dateFormat.IsGregorianOnly)
                {
                    negative = true;
                    value = -value;
                }
                else
                    return null;
            }
            // The date flag selects the 1904 serial conversion, otherwise 1900; a value that fails
            // to convert yields null.
            if (date)
            {
                if (!DateTimeValue.TryFromSerial1904(value, out fixed_))
                    return null;
            }
            else
            {
                if (!DateTimeValue.TryFromSerial1900(value, out fixed_))
                    return null;
            }
            // Rounding uses the seconds' fraction digits so that a carry such as 59.96 seconds
            // rolls into the next minute before any part is written.
            fixed_.RoundElapsed(this.fractionDigits);
            // Since items run in reverse, writing '-' right after the item at TotalTimeIndex
            // places the sign ahead of that element in the text; without a total-time part the
            // sign is dropped.
            if (negative && dateFormat.TotalTimeIndex >= 0)
            {
                for (int i = 0; i < this.items.Length; i++)
                {
                    this.items[i].Write(this.writer, ref fixed_);
                    if (dateFormat.TotalTimeIndex == i)
                        this.writer.h('-');
                }
            }
            else
            {
                for (int i = 0; i < this.items.Length; i++)
                {
                    this.items[i].Write(this.writer, ref fixed_);
                }
            }
            return new string(this.writer.x());
        }
        /// <inheritdoc/>
        public override FormatSymbolInfo FormatWithFlag(double value, bool date)
        {
            // Unlike FormatWithFlagText, negative values are passed to the conversion unchanged
            // here.
            var color = dateFormat.Color;
            if (this.specialKind == DateSpecialKind.XSysDate || this.specialKind == DateSpecialKind.XSysTime)
            {
                if (date || (!date && value >= 61.0d))
                {
                    string text = this.FormatSystem(value);
                    FormatSymbolInfo info = new FormatSymbolInfo();
                    info.SuffixTokens = new FormatPart2[] {
                    new FormatPart2() { Color = color,
                        Text = text } };
                    return info;
                }
            }
            this.writer.u();
            DateTimeValue fixed_;

            if (date)
            {
                if (!DateTimeValue.TryFromSerial1904(value, out fixed_))
                    return null;
            }
            else
            {
                if (!DateTimeValue.TryFromSerial1900(value, out fixed_))
                    return null;
            }
            fixed_.RoundElapsed(this.fractionDigits);
            var result = new FormatSymbolInfo();

            int sep_pos = -1;
            var xtra = new System.Collections.Generic.Stack<FormatPart2>(this.items.Length);
            // The fill position is converted to an index into the reversed array: 5 items with
            // FillIndex 2 give sep_pos 3.
            if (this.dateFormat.FillIndex >= 0)
            {
                result.Symbol = this.dateFormat.FillChar;
                sep_pos = this.items.Length - this.dateFormat.FillIndex;
            }

            bool text_section = false;
            for (int i = 0; i < this.items.Length; i++)
            {
                // At the split, pending text becomes a piece and everything collected so far is
                // flushed to SuffixTokens, since the items written so far are the later part of
                // the text.
                if (sep_pos == i)
                {
                    if (this.writer.ch_ > 0)
                    {
                        FormatPart2 piece = new FormatPart2()
                        {
                            Color = text_section ? PaletteColor.Transparent : color,
                            Text = new string(this.writer.x())
                        };
                        xtra.Push(piece);
                        this.writer.u();
                    }
                    IReadOnlyList<FormatPart2> suffix = result.SuffixTokens;
                    FlushParts(ref suffix, xtra);
                    result.SuffixTokens = suffix;
                }

                var part = this.items[i];
                bool isLiteral = part is LiteralFormat;
                // A piece is pushed each time the item kind switches between literal and
                // non-literal, so literal pieces get Transparent and the others the section color.
                if (isLiteral != text_section)
                {
                    FormatPart2 piece = new FormatPart2()
                    {
                        Color = text_section ? PaletteColor.Transparent : color,
                        Text = new string(this.writer.x())
                    };
                    xtra.Push(piece);
                    text_section = isLiteral;
                    this.writer.u();
                }
                part.Write(this.writer, ref fixed_);
            }

            // The text still pending after the last item becomes the final piece.
            FormatPart2 txt = new FormatPart2()
            {
                Color = text_section ? PaletteColor.Transparent : color,
                Text = new string(this.writer.x())
            };
            xtra.Push(txt);

            // Without a fill split, all pieces form the suffix; with one, the remaining pieces,
            // which belong to the start of the text, form the prefix.
            if (result.SuffixTokens == null)
            {
                IReadOnlyList<FormatPart2> suffix = result.SuffixTokens;
                FlushParts(ref suffix, xtra);
                result.SuffixTokens = suffix;
            }
            else
            {
                IReadOnlyList<FormatPart2> prefix = result.PrefixTokens;
                FlushParts(ref prefix, xtra);
                result.PrefixTokens = prefix;
            }

            return result;
        }

        /// <summary>
        /// Popping the stack reverses push order, turning the end-to-start collection back into
        /// left-to-right pieces.
        /// </summary>
        private static void FlushParts(
            ref IReadOnlyList<FormatPart2> result,
            System.Collections.Generic.Stack<FormatPart2> xtra)
        {
            System.Collections.Generic.List<FormatPart2> xfin =
                new System.Collections.Generic.List<FormatPart2>(xtra.Count);
            while (xtra.Count > 0)
                xfin.Add(xtra.Pop());
            result = xfin;
            xtra.Clear();
        }
        /// <inheritdoc/>
        public override HorizontalAlignment2 GetAlignmentFor(double value) => HorizontalAlignment2.Right;
        /// <inheritdoc/>
        public override bool IsPositive(double value) => this.dateFormat.HasTotalTime;
        /// <inheritdoc/>
        public override bool IsNegative(double value) => this.dateFormat.HasTotalMinutesOrSeconds;
        /// <inheritdoc/>
        public override bool IsZero(double value) => !this.dateFormat.HasTotalTime;
        /// <inheritdoc/>
        public override ParsedValueKind Sections
        {
            get
            {
                // No total time gives TimeSpan; total time without total minutes or seconds gives
                // Double; both give DateTime.
                if (!this.dateFormat.HasTotalTime)
                    return ParsedValueKind.TimeSpan;
                return !this.dateFormat.HasTotalMinutesOrSeconds ? ParsedValueKind.Double : ParsedValueKind.DateTime;
            }
        }
        /// <inheritdoc/>
        public override PaletteColor? GetColor(double value) => this.dateFormat.Color;
        /// <inheritdoc/>
        public override PaletteColor? GetColorByName(string value) => this.dateFormat.Color;
        #endregion
    }
}

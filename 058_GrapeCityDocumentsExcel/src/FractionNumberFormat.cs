/*
 * Formats a double as a fraction, optionally with a whole-number part, following one parsed
 * number-format section. The constructor turns the format nodes into tokens, records where the
 * integer, numerator and denominator token runs start and end, and counts each part's digit
 * placeholders. Each public formatting entry point first calls Prepare, which splits the value
 * into a sign and integer, numerator and denominator digit lists kept in the shared parts field.
 * BuildText, BuildParts or Format then walk the token runs, and the placeholder tokens read and
 * advance those digit lists. Because parts.partKind decides which list a placeholder uses, it has
 * to be set before each run is rendered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds one parsed section. Per-call results live in the mutable parts field and digitWriter,
    /// so each formatting call overwrites the state left by the previous call.
    /// </summary>
    internal sealed class FractionNumberFormat : FormatSection
    {
        /// <summary>
        /// Starts at 1 and is multiplied by 100 for each percentage token, so a pattern with two
        /// percent signs scales the value by 10000 before it is split.
        /// </summary>
        private readonly double multiplier;
        /// <summary>
        /// Same tokens as originalTokens, but the integer run and the numerator run are each
        /// reversed in place. The denominator run after slashIndex keeps pattern order.
        /// </summary>
        private readonly IReadOnlyList<FormatToken> orderedTokens;
        /// <summary>
        /// Snapshot taken before the reversal, used where pattern order and the tokens' source
        /// spans matter, such as rendering the literal text after the slash on whole values.
        /// </summary>
        private readonly IReadOnlyList<FormatToken> originalTokens;
        /// <summary>
        /// Token index where the integer run ends and the numerator run begins, or -1 when the
        /// pattern has no separate integer part.
        /// </summary>
        private readonly int integerEnd;
        /// <summary>
        /// Index in the token list (not the node list) of the first slash, or -1 when there is
        /// none.
        /// </summary>
        private readonly int slashIndex;
        /// <summary>
        /// Token index at which the first fill node occurred. The fill itself adds no token, so
        /// this is where the prefix/suffix split falls.
        /// </summary>
        private readonly int fillIndex;
        /// <summary>
        /// Digit placeholder widths counted per part in the constructor. A zero count means Prepare
        /// builds no digit list for that part.
        /// </summary>
        private readonly int integerDigits;
        private readonly int numeratorDigits;
        private readonly int denominatorDigits;
        /// <summary>
        /// Denominator given literally in the pattern, or -1 when Prepare must compute the closest
        /// fraction instead.
        /// </summary>
        private readonly int fixedDenominator;
        /// <summary>
        /// Digit characters from a globalization tag, used only when that tag reports IsFraction
        /// and a DbNumber level of 1 to 3 is present. Otherwise this stays null.
        /// </summary>
        private readonly char[] digitChars;
        private readonly PaletteColor? color;
        private readonly TokenSpan fillSpan;
        private readonly char fillChar;
        private readonly bool useGroupSeparator;
        /// <summary>
        /// Set when a ? sequence follows the integer boundary. Whole values then render the rest of
        /// the pattern as transparent text so that the fraction area keeps its width.
        /// </summary>
        private readonly bool hasQuestionMarkAfterInteger;

        private readonly DigitWriter2 digitWriter;

        /// <summary>
        /// Per-call digit lists, consumption counters and current part. Prepare rebuilds it from
        /// default on every call.
        /// </summary>
        private FormattedParts parts;

        /// <summary>
        /// Makes a single pass over nodes. Literal-like nodes before the slash move integerEnd
        /// forward, and digit sequences are counted into integer, numerator or denominator
        /// depending on whether integerEnd and slashIndex have been set at that moment.
        /// </summary>
        public FractionNumberFormat(IReadOnlyList<FormatNode> nodes, string formatText, ConditionBase condition, InvariantFormats formats) : base(nodes, formatText, condition)
        {
            multiplier = 1;
            integerEnd = -1;
            slashIndex = -1;
            fillIndex = -1;
            denominatorDigits = -1;
            fixedDenominator = -1;
            // Decimal and group separators for the digit writer come from the currency settings of
            // the invariant provider.
            NumberFormatProvider2 provider = formats.i;
            digitWriter = new DigitWriter2(provider.CurrencyDecimalSeparator, provider.CurrencyGroupSeparator);
            var list = new List<FormatToken>();
            IFormatTokenBuilder tokenBuilder = null;
            int dbNumber = 0;
            int denominatorCount = 0, numeratorCount = 0, integerCount = 0;
            var useNumeratorLiteral = true;
            bool hasOtherBeforeSlash = false;

            // Defaults to nodes.Count, so when no node passes IsElapsedTimeToken, the test
            // firstIndex < position never holds. Literals then never set integerEnd, and commas
            // never enable grouping.
            int firstIndex = nodes.Count;

            // Node positions whose placeholder tokens are built with the repeating flag: the first
            // qualifying node, the nearest one before the slash (only if a non-qualifying node
            // precedes the slash), and the first one after the slash.
            var indexes = new List<int>();
            for (int i1 = 0; i1 < nodes.Count; i1++)
            {
                if (FormatParsing.IsElapsedTimeToken(nodes[i1].Kind))
                {
                    firstIndex = i1;
                    break;
                }
            }
            if (firstIndex >= 0)
            {
                indexes.Add(firstIndex);
            }

            int leftIndex = -1;
            int slashNodeIndex = -1;
            for (int i1 = 0; i1 < nodes.Count; i1++)
            {

                if (nodes[i1].Kind == NumberFormatTokenKind.Slash)
                {
                    slashNodeIndex = i1;
                    break;
                }
            }
            // Looks for any node before the slash that fails IsElapsedTimeToken. Only then is the
            // nearest qualifying node left of the slash recorded as a separate repeating position.
            for (int i1 = 0; i1 < slashNodeIndex; i1++)
            {
                if (!FormatParsing.IsElapsedTimeToken(nodes[i1].Kind))
                {
                    hasOtherBeforeSlash = true;
                    break;
                }
            }
            if (hasOtherBeforeSlash)
            {
                for (int i1 = slashNodeIndex - 1; i1 >= 0; i1--)
                {
                    if (FormatParsing.IsElapsedTimeToken(nodes[i1].Kind))
                    {
                        leftIndex = i1;
                        break;
                    }

                }
            }
            // Skips adding leftIndex when it is the same node as firstIndex, so the same position
            // is not recorded twice.
            if (leftIndex >= 0 && leftIndex != firstIndex)
            {
                indexes.Add(leftIndex);
            }

            int rightIndex = -1;
            for (int i1 = slashNodeIndex + 1; i1 < nodes.Count; i1++)
            {
                if (FormatParsing.IsElapsedTimeToken(nodes[i1].Kind))
                {
                    rightIndex = i1;
                    break;
                }
            }
            if (rightIndex > 0)
            {
                indexes.Add(rightIndex);
            }

            for (int position = 0; position < nodes.Count; position++)
            {
                var node = nodes[position];
                var count = node.Span.Count;
                switch (node.Kind)
                {
                    case NumberFormatTokenKind.Condition:
                        break;
                    case NumberFormatTokenKind.Slash:
                        // Only the first slash defines slashIndex. The slash becomes a
                        // NumeratorLiteral, which prints a 0 when the numerator has no digits,
                        // unless a ? or 0 sequence appeared after the integer boundary.
                        if (slashIndex < 0)
                        {
                            slashIndex = list.Count;
                        }
                        if (useNumeratorLiteral)
                        {
                            list.Add(new NumeratorLiteral(node.Span, this, formatText));
                        }
                        else
                        {
                            list.Add(new LiteralToken(node.Span, formatText));
                        }

                        break;
                    case NumberFormatTokenKind.DigitsConstant:
                        // A literal denominator such as "/8" fixes the denominator. Zero or
                        // negative values are rejected with a parse exception.
                        var denominator = int.Parse(TextSpanExtensions.GetText(node.Span, formatText));
                        fixedDenominator = denominator;
                        if (denominator <= 0)
                        {
                            throw new NumberFormatParseException(new ArgumentException("Denominator must greater than 0"));
                        }
                        // DenominatorLiteral suppresses its text when the value is whole, so a
                        // fixed denominator disappears along with the numerator.
                        list.Add(new DenominatorLiteral(node.Span, this, formatText));
                        break;
                    case NumberFormatTokenKind.Fill:
                        fillSpan = node.Span;
                        // The fill character is the last character of the fill node's span. No
                        // token is added, so the fill only records its position.
                        fillChar = formatText[node.Span.Last];
                        if (fillIndex < 0)
                        {
                            fillIndex = list.Count;
                        }
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        break;
                    case NumberFormatTokenKind.CommaSequence:
                        // A comma turns on grouping only while no integer boundary exists yet and
                        // after the first qualifying node. Commas elsewhere are dropped without
                        // producing a token.
                        if (integerEnd < 0 && firstIndex < position)
                        {
                            useGroupSeparator = true;
                        }
                        break;
                    case NumberFormatTokenKind.Percentage:
                        multiplier *= 100;
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        list.Add(new LiteralToken(node.Span, formatText));
                        break;
                    case NumberFormatTokenKind.EscapeSpace:
                        var escapeSpaceStart = node.Span.Start;
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        // Skips the escape character and keeps the single character that follows
                        // it. The extra true argument is the only difference from EscapeChar.
                        list.Add(new LiteralToken(new TokenSpan(escapeSpaceStart + 1, 1), formatText, true));
                        break;
                    case NumberFormatTokenKind.EscapeChar:
                        var escapeCharStart = node.Span.Start;
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        list.Add(new LiteralToken(new TokenSpan(escapeCharStart + 1, 1), formatText));
                        break;
                    case NumberFormatTokenKind.DbNumber:
                        dbNumber = DbNumberParser.GetLevel(formatText, node);
                        break;
                    case NumberFormatTokenKind.GlobalizationTag:
                        tokenBuilder = FormatResolver.ResolveFromLocale(formatText, node, formats);
                        break;
                    case NumberFormatTokenKind.LocalizedCurrency:
                        var currencyStart = node.Span.Start;
                        var currencyLength = count;
                        // The currency text starts two characters into the span. When it begins
                        // with a letter, the literal covers count − 3 characters (a span of 7
                        // gives 4). Otherwise it covers just one character.
                        var currencyTextStart = currencyStart + 2;
                        if (char.IsLetter(formatText[currencyTextStart]))
                        {
                            currencyLength -= 3;
                        }
                        else
                        {
                            currencyLength = 1;
                        }
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        list.Add(new LiteralToken(new TokenSpan(currencyTextStart, currencyLength), formatText));
                        break;
                    case NumberFormatTokenKind.Color:
                        PaletteColor parsedColor;
                        // Parses the inner text of the bracketed span as a PaletteColor, ignoring
                        // case. Transparent, and names that fail to parse, leave color unset.
                        if (Enum.TryParse(TextSpanExtensions.GetInnerText(node.Span, Pattern), true, out parsedColor) && parsedColor != PaletteColor.Transparent)
                        {
                            color = parsedColor;
                        }
                        break;
                    case NumberFormatTokenKind.ExplicitConstant:
                        var constantStart = node.Span.Start;
                        var constantLength = count;
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        // Drops the first and last characters of the span, so a quoted constant
                        // spanning 5 characters yields its 3 inner characters.
                        list.Add(new LiteralToken(new TokenSpan(constantStart + 1, constantLength - 2), formatText));
                        break;
                    case NumberFormatTokenKind.ImplicitConstant:
                        integerEnd = UpdateIntegerEnd(integerEnd, firstIndex, position, list.Count);
                        list.Add(new LiteralToken(node.Span, formatText));
                        break;
                    case NumberFormatTokenKind.QuestionMarkSequence:
                        list.Add(new QuestionDigitPlaceholder(node.Span, this, indexes.Contains(position)));
                        AddDigitCount(ref denominatorCount, ref numeratorCount, ref integerCount, count);
                        // Any ? sequence after the integer boundary, including one in the
                        // denominator, marks the question-mark layout and stops later slashes from
                        // getting a NumeratorLiteral.
                        if (integerEnd > 0)
                        {
                            hasQuestionMarkAfterInteger = true;
                            useNumeratorLiteral = false;
                        }

                        break;
                    case NumberFormatTokenKind.SharpSequence:
                        list.Add(new SharpDigitPlaceholder(node.Span, this, indexes.Contains(position)));
                        AddDigitCount(ref denominatorCount, ref numeratorCount, ref integerCount, count);
                        break;
                    case NumberFormatTokenKind.ZeroSequence:
                        list.Add(new ZeroDigitPlaceholder(node.Span, this, indexes.Contains(position)));
                        AddDigitCount(ref denominatorCount, ref numeratorCount, ref integerCount, count);
                        if (integerEnd > 0)
                        {
                            useNumeratorLiteral = false;
                        }
                        break;
                    default:
                        // Any node kind not handled above makes the whole section fail to parse.
                        throw new NumberFormatParseException(new ArgumentException("Ambitious format string detected."));
                }
            }
            // A pattern with digits before the slash but no integer boundary, such as "??/??",
            // first counts those digits as integer. Here they are reassigned to the numerator
            // (numerator 2, integer 0) and integerEnd is cleared.
            if (integerCount > 0 && numeratorCount == 0)
            {
                numeratorCount = numeratorCount + integerCount;
                integerCount = 0;
                integerEnd = -1;
            }
            denominatorDigits = denominatorCount;
            numeratorDigits = numeratorCount;
            integerDigits = integerCount;
            if (tokenBuilder != null && tokenBuilder.IsFraction && (dbNumber <= 3 && dbNumber >= 1))
            {
                digitChars = tokenBuilder.DateTokens[dbNumber];
            }
            // The snapshot must be taken before the reversals below, because BuildParts and Format
            // read source spans and literal order from originalTokens.
            originalTokens = list.ToArray();
            if (slashIndex > 0)
            {
                // With an integer part, the integer run and the numerator run are reversed
                // separately, so each is visited from its last token to its first. Without one,
                // everything before the slash is reversed as a single run.
                if (integerEnd > 0)
                {
                    list.Reverse(0, integerEnd);
                    list.Reverse(integerEnd, slashIndex - integerEnd);
                }
                else
                {
                    list.Reverse(0, slashIndex);
                }
            }
            orderedTokens = list;
        }

        /// <summary>
        /// Moves the integer boundary to the current token count, but only before any slash and
        /// after the first qualifying node. Later literals before the slash therefore overwrite
        /// earlier ones, and the last one wins.
        /// </summary>
        private int UpdateIntegerEnd(int current, int firstIndex, int position, int tokenCount)
        {
            if (slashIndex < 0 && firstIndex < position)
            {
                current = tokenCount;
            }
            return current;
        }

        /// <summary>
        /// Routes one digit sequence of width count. Before the slash and after the integer
        /// boundary it adds to the numerator. Before both it adds to the integer. After the slash
        /// only the first sequence sets denominatorCount, and later ones are ignored.
        /// </summary>
        private void AddDigitCount(ref int denominatorCount, ref int numeratorCount, ref int integerCount, int count)
        {
            if (integerEnd >= 0)
            {
                if (slashIndex >= 0)
                {
                    if (denominatorCount == 0)
                    {
                        denominatorCount = count;
                        return;
                    }
                }
                else
                {
                    numeratorCount = numeratorCount + count;
                    return;
                }
            }
            else if (slashIndex >= 0)
            {
                if (denominatorCount == 0)
                {
                    denominatorCount = count;
                    return;
                }
            }
            else
            {
                integerCount = integerCount + count;
            }
        }

        /// <summary>
        /// Must run before any rendering, because every placeholder reads the parts it fills. The
        /// sign is kept separately and all splitting works on the absolute value.
        /// </summary>
        private void Prepare(double value)
        {
            digitWriter.u();
            value *= multiplier;
            bool isNegative = value < 0;
            double absValue = Math.Abs(value);
            double fraction = absValue;
            double integerValue = Math.Truncate(absValue);
            bool isWhole = false;
            // Without integer placeholders the whole magnitude becomes the fraction, so 1.5 with
            // "?/?" gives 3/2. With "# ?/?" it gives integer 1 and fraction 0.5, which becomes
            // 1/2. isWhole can only become true when integer digits exist and the fractional part
            // is exactly zero.
            if (integerDigits > 0)
            {
                fraction = absValue - integerValue;
                isWhole = (fraction == 0);
            }
            int denominator;
            double numerator = 0;
            if (fixedDenominator >= 0)
            {
                denominator = fixedDenominator;
                // With a fixed denominator the numerator is rounded half away from zero: 0.3 with
                // /8 gives 2.4, which rounds to 2, so the output is 2/8.
                numerator = FractionMath.RoundHalfAwayFromZero(fraction * denominator, 0);

            }
            else
            {
                uint numeratorValue, denominatorValue;
                // Otherwise FractionMath picks a fraction whose denominator is limited by the
                // pattern's denominator digit count.
                FractionMath.ToFraction(fraction, denominatorDigits, out numeratorValue, out denominatorValue);
                denominator = (int)denominatorValue;
                numerator = numeratorValue;
            }
            // Resetting to default zeroes all three consumption counters and sets partKind to
            // IntegerPart, the enum's first value.
            parts = default(FormattedParts);
            parts.isNegative = isNegative;
            parts.isWholeValue = isWhole;
            parts.isNegative = isNegative;
            // The integer and numerator digit lists are built only when the pattern has
            // placeholders for them and otherwise stay null. The denominator list is always built,
            // and it is reversed, unlike the other two.
            if (integerDigits > 0)
            {
                parts.integerParts = DigitSplitter.SplitDigits(integerValue);
            }
            if (numeratorDigits > 0)
            {
                parts.numeratorParts = DigitSplitter.SplitDigits(numerator);
            }
            parts.denominatorParts = ReverseExtensions.Reversed<int>(DigitSplitter.SplitDigits(denominator));
        }

        /// <summary>
        /// Returns how many unconsumed digits the current part still has, clamped to the range
        /// 0..maxCount. For example, 3 integer digits with 1 consumed and maxCount 1 gives min(2,
        /// 1) = 1.
        /// </summary>
        private int GetRemainingDigits(int maxCount)
        {
            int digitCount = 0;
            int consumed = 0;
            switch (parts.partKind)
            {
                case NumberPart.IntegerPart:
                    digitCount = parts.integerParts.Count;
                    consumed = parts.integerStart;
                    break;
                case NumberPart.NumeratorPart:
                    digitCount = parts.numeratorParts.Count;
                    consumed = parts.numeratorStart;
                    break;
                case NumberPart.DenominatorPart:
                    digitCount = parts.denominatorParts.Count;
                    consumed = parts.denominatorStart;
                    break;
            }
            int remaining = digitCount - consumed;
            return Math.Max(0, Math.Min(remaining, maxCount));
        }

        /// <summary>
        /// Renders the integer and numerator runs through digitWriter, and the denominator run
        /// directly into the StringBuilder. partKind is still IntegerPart from Prepare while the
        /// integer tokens run.
        /// </summary>
        private string BuildText()
        {
            System.Text.StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            // The minus sign is left out when Context.IsNegativeBound is set.
            if (parts.isNegative && !base.Context.IsNegativeBound)
            {
                stringBuilder.Append('-');
            }
            if (integerEnd > 0)
            {
                for (int i = 0; i < integerEnd; i++)
                {
                    FormatToken token = orderedTokens[i];
                    token.Finish();
                    token.WriteTo(digitWriter);
                }
                stringBuilder.Append(digitWriter.x());
                digitWriter.u();
            }
            // partKind must switch before the numerator tokens are finished and written, so that
            // placeholders use numeratorParts and numeratorStart.
            parts.partKind = NumberPart.NumeratorPart;
            if (numeratorDigits > 0)
            {
                // Math.Max turns an integerEnd of -1 into 0, so without an integer part the
                // numerator run starts at the first token.
                for (int j = Math.Max(0, integerEnd); j < slashIndex; j++)
                {
                    FormatToken token2 = orderedTokens[j];
                    token2.Finish();
                    token2.WriteTo(digitWriter);
                }
                stringBuilder.Append(digitWriter.x());
                digitWriter.u();
            }
            parts.partKind = NumberPart.DenominatorPart;
            if (denominatorDigits > 0)
            {
                // Denominator tokens are Reset rather than Finished, and they append straight to
                // the builder in pattern order.
                for (int k = slashIndex; k < orderedTokens.Count; k++)
                {
                    FormatToken token3 = orderedTokens[k];
                    token3.Reset();
                    token3.AppendTo(stringBuilder);
                }
            }
            return StringBuilderCache.ReleaseToString(stringBuilder);
        }

        /// <summary>
        /// Prepare and BuildText share the parts field, so they must run in this order within a
        /// single call.
        /// </summary>
        public override string FormatText(double a)
        {
            Prepare(a);
            return BuildText();
        }

        /// <summary>
        /// The color is the one parsed from the section's color token, or null when there is none.
        /// It does not depend on the value.
        /// </summary>
        public override string FormatWithColor(double a, out PaletteColor? b)
        {
            Prepare(a);
            b = color;
            return BuildText();
        }

        /// <summary>
        /// Uses DigitWriter.BuildRuns over the token range. The fill kind is TransparentColor for
        /// the integer part and ColorTransparent for the numerator and denominator.
        /// </summary>
        private void AppendRuns(List<FormatPart2> target, int start, int end)
        {

            DigitWriter.BuildRuns(target, digitWriter, color, start, end, true, orderedTokens, (parts.partKind == NumberPart.IntegerPart) ? FillKind.TransparentColor : FillKind.ColorTransparent);
        }

        /// <summary>
        /// Builds the denominator's output parts. When there are at least as many digits as
        /// placeholder characters, the text is rendered plainly. Otherwise the text is built
        /// character by character so that ? padding can be colored Transparent.
        /// </summary>
        private void AppendDenominatorRuns(List<FormatPart2> target, int start, int end)
        {
            int placeholderCount = 0;
            for (int i = start; i < end; i++)
            {
                FormatToken item = orderedTokens[i];
                if (item is DigitPlaceholder)
                {
                    placeholderCount += item.Span.Count;
                }
            }
            IReadOnlyList<int> digits = parts.denominatorParts;
            int remaining = digits.Count;
            System.Text.StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            // Enough digits: the tokens from slashIndex to the end are appended as plain text.
            // That text is merged into the previous part when that part has no color, and
            // otherwise added as a new uncolored part.
            if (remaining >= placeholderCount)
            {
                for (int j = slashIndex; j < orderedTokens.Count; j++)
                {
                    FormatToken token = orderedTokens[j];
                    token.Reset();
                    token.AppendTo(stringBuilder);
                }
                string str = StringBuilderCache.ReleaseToString(stringBuilder);
                if (target.Count > 0)
                {
                    FormatPart2 last = target[target.Count - 1];
                    PaletteColor? lastColor = last.Color;

                    if (!lastColor.HasValue)
                    {
                        last.Text += str;
                        target[target.Count - 1] = last;

                        return;
                    }
                }
                target.Add(new FormatPart2
                {
                    Text = str,
                    Color = null
                });
            }
            else
            {
                List<TextRun2> list = new List<TextRun2>();
                TextRun2 run = default(TextRun2);
                // Each character becomes one run, chained through run.End. Zero and sharp
                // placeholders place digits only once the number of placeholders left is no larger
                // than the digits left, which right-aligns them: one digit in "00" gives "0" then
                // the digit.
                for (int k = start; k < end; k++)
                {
                    FormatToken token2 = orderedTokens[k];
                    TokenSpan span = token2.Span;
                    if (token2 is DigitPlaceholder)
                    {
                        for (int l = 0; l < span.Count; l++)
                        {
                            if (token2 is ZeroDigitPlaceholder)
                            {
                                run.Color = default(PaletteColor?);
                                if (placeholderCount <= remaining && remaining > 0)
                                {
                                    stringBuilder.Append(digits[parts.denominatorStart++]);
                                    remaining--;
                                }
                                else
                                {
                                    stringBuilder.Append('0');
                                }
                            }
                            else if (token2 is SharpDigitPlaceholder)
                            {
                                run.Color = default(PaletteColor?);
                                if (placeholderCount <= remaining && remaining > 0)
                                {
                                    stringBuilder.Append(digits[parts.denominatorStart++]);
                                    remaining--;
                                }
                            }
                            else if (token2 is QuestionDigitPlaceholder)
                            {
                                // A ? placeholder takes a digit whenever one remains, so it fills
                                // from the left. Once the digits run out it adds a '0' colored
                                // Transparent, which holds the width without showing.
                                if (remaining <= 0)
                                {
                                    stringBuilder.Append('0');
                                    run.Color = new PaletteColor?(PaletteColor.Transparent);
                                }
                                else
                                {
                                    stringBuilder.Append(digits[parts.denominatorStart++]);
                                    run.Color = default(PaletteColor?);
                                    remaining--;
                                }
                            }
                            run.Start = run.End;
                            run.End = stringBuilder.Length;
                            list.Add(run);
                            // placeholderCount counts down per character and drives the
                            // right-alignment test for the zero and sharp placeholders above.
                            placeholderCount--;
                        }
                    }
                    else
                    {
                        run.Color = default(PaletteColor?);
                        token2.Reset();
                        token2.AppendTo(stringBuilder);
                        run.Start = run.End;
                        run.End = stringBuilder.Length;
                        list.Add(run);
                    }
                }
                string text = StringBuilderCache.ReleaseToString(stringBuilder);
                if (list.Count > 0)
                {
                    // MergeRuns turns the character runs and the built text into parts appended to
                    // target. Nothing is added when the range produced no runs.
                    DigitWriter.MergeRuns(target, list, text);
                }
            }
        }

        public override IReadOnlyList<FormatPart2> GetTokens(double a)
        {
            Prepare(a);
            List<FormatPart2> list = new List<FormatPart2>();
            BuildParts(list);
            return list;
        }

        /// <summary>
        /// Builds the colored parts for the whole value with no fill split: an optional minus, then
        /// either the whole-number layout or the integer, numerator and denominator runs.
        /// </summary>
        private void BuildParts(List<FormatPart2> target)
        {
            if (parts.isNegative && !base.Context.IsNegativeBound)
            {
                target.Add(new FormatPart2
                {
                    Text = "-",
                    Color = color
                });
            }
            int index = 0;
            if (parts.isWholeValue)
            {
                // A whole value shows its integer digits, or a plain "0" when there are no integer
                // digits to show.
                if (integerDigits > 0 && parts.integerParts.Count > 0)
                {
                    parts.partKind = NumberPart.IntegerPart;
                    AppendRuns(target, 0, integerEnd);
                }
                else
                {
                    target.Add(new FormatPart2
                    {
                        Text = "0",
                        Color = color
                    });
                }
                index = integerEnd;
                // In the question-mark layout, everything in the pattern from the first token
                // after the integer run to the end of the last base token is emitted as
                // transparent text, reserving the fraction's width.
                if (hasQuestionMarkAfterInteger)
                {
                    int start = originalTokens[index].Span.Start;
                    int end = Tokens[Tokens.Count - 1].Span.End;

                    target.Add(new FormatPart2
                    {
                        Text = Pattern.Substring(start, end - start),
                        Color = PaletteColor.Transparent
                    });
                }
                else
                {
                    System.Text.StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
                    // Otherwise only the literal tokens after the slash are kept, in original
                    // order. A fixed denominator's DenominatorLiteral returns without writing
                    // anything on whole values.
                    for (int i = slashIndex + 1; i < originalTokens.Count; i++)
                    {
                        LiteralToken literal = originalTokens[i] as LiteralToken;
                        if (literal != null)
                        {
                            literal.AppendTo(stringBuilder);
                        }
                    }
                    bool merged = false;
                    if (target.Count > 0)
                    {
                        FormatPart2 last = target[target.Count - 1];
                        PaletteColor? lastColor = last.Color;
                        PaletteColor? ownColor = color;
                        // Merges into the previous part only when both colors are null or both
                        // hold the same value.
                        if (lastColor.GetValueOrDefault() == ownColor.GetValueOrDefault() & lastColor.HasValue == ownColor.HasValue)
                        {
                            last.Text += StringBuilderCache.ReleaseToString(stringBuilder);
                            target[target.Count - 1] = last;
                            merged = true;
                        }
                    }
                    if (!merged)
                    {
                        target.Add(new FormatPart2
                        {
                            Text = StringBuilderCache.ReleaseToString(stringBuilder),
                            Color = color
                        });
                    }
                }
            }
            else
            {
                // index tracks where the next run starts, so a missing integer or numerator part
                // shifts the following run's start back to the previous boundary.
                if (integerDigits > 0)
                {
                    parts.partKind = NumberPart.IntegerPart;
                    AppendRuns(target, 0, integerEnd);
                    index = integerEnd;
                }
                if (numeratorDigits > 0)
                {
                    parts.partKind = NumberPart.NumeratorPart;
                    AppendRuns(target, index, slashIndex);
                    index = slashIndex;
                }
                parts.partKind = NumberPart.DenominatorPart;
                AppendDenominatorRuns(target, index, orderedTokens.Count);
            }
        }

        /// <summary>
        /// With a fill token, output is split into PrefixTokens before the fill and SuffixTokens
        /// after it, and the fill character is returned as Symbol. Without a fill, everything goes
        /// to SuffixTokens.
        /// </summary>
        public override FormatSymbolInfo Format(double a)
        {
            Prepare(a);
            FormatSymbolInfo result = new FormatSymbolInfo();
            if (fillIndex >= 0)
            {
                result.Symbol = fillChar;
                var list = new List<FormatPart2>();
                var list2 = new List<FormatPart2>();

                var current = list;
                // The sign goes to the prefix list before the fill position is checked, so it
                // stays in the prefix even when the fill comes first.
                if (parts.isNegative && !base.Context.IsNegativeBound)
                {
                    current.Add(new FormatPart2 { Text = "-", Color = this.color });
                }
                if (fillIndex == 0)
                {
                    current = list2;
                }
                int index = 0;

                if (integerDigits > 0)
                {
                    parts.partKind = NumberPart.IntegerPart;
                    // A fill inside the integer run splits that run at fillIndex. A fill exactly
                    // at the integer boundary switches to the suffix before the next part.
                    if (fillIndex > 0 && fillIndex < integerEnd)
                    {
                        AppendRuns(current, 0, fillIndex);
                        current = list2;
                        AppendRuns(current, fillIndex, integerEnd);
                    }
                    else
                    {
                        AppendRuns(current, 0, integerEnd);
                    }
                    index = integerEnd;
                }
                if (fillIndex > 0 && fillIndex == index)
                {
                    current = list2;
                }

                if (parts.isWholeValue)
                {
                    // For whole values the remaining pattern text is emitted as transparent text.
                    // When IsBeforeOrOverlapping holds for this span and the fill span, the text
                    // before the fill goes to the current list, the text after it goes to the
                    // suffix, and the fill's own characters are dropped.
                    int start = originalTokens[index].Span.Start;
                    int length = Tokens[Tokens.Count - 1].Span.End - start;
                    var span = new TokenSpan(start, length);
                    if (TextSpanExtensions.IsBeforeOrOverlapping(span, fillSpan))
                    {
                        if (span.Start != fillSpan.Start)
                        {
                            current.Add(new FormatPart2 { Text = Pattern.Substring(span.Start, fillSpan.Start - span.Start), Color = PaletteColor.Transparent });
                        }
                        current = list2;
                        if (fillSpan.End != span.End)
                        {
                            current.Add(new FormatPart2 { Text = Pattern.Substring(fillSpan.End, span.End - fillSpan.End), Color = PaletteColor.Transparent });

                        }
                    }
                    else
                    {
                        current.Add(new FormatPart2 { Text = TextSpanExtensions.GetText(span, Pattern), Color = PaletteColor.Transparent });
                    }
                }
                else
                {
                    if (numeratorDigits >= 0)
                    {
                        parts.partKind = NumberPart.NumeratorPart;
                        // The numerator run is split the same way when the fill falls strictly
                        // between its start and the slash.
                        if (fillIndex > index && fillIndex < slashIndex)
                        {
                            AppendRuns(current, index, fillIndex);
                            current = list2;
                            AppendRuns(current, fillIndex, slashIndex);
                        }
                        else
                        {
                            AppendRuns(current, index, slashIndex);
                        }
                        index = slashIndex;
                    }
                    if (fillIndex > 0 && slashIndex > 0 && fillIndex == index)
                    {
                        current = list2;
                    }

                    parts.partKind = NumberPart.DenominatorPart;
                    // A fill inside the denominator run uses the general AppendRuns for both
                    // halves. Only an unsplit denominator goes through AppendDenominatorRuns and
                    // its transparent ? padding.
                    if (fillIndex > index && fillIndex < orderedTokens.Count)
                    {
                        AppendRuns(current, index, fillIndex);
                        current = list2;
                        AppendRuns(current, fillIndex, orderedTokens.Count);
                    }
                    else
                    {
                        AppendDenominatorRuns(current, index, orderedTokens.Count);
                    }
                }
                // An empty list is handed to ListPool.Return instead of being attached, so the
                // matching result property stays unset.
                if (list.Count > 0)
                {
                    result.PrefixTokens = list;
                }
                else
                {
                    ListPool.Return(list);
                }

                if (list2.Count > 0)
                {
                    result.SuffixTokens = list2;
                }
                else
                {
                    ListPool.Return(list2);
                }
            }
            else
            {
                var allParts = new List<FormatPart2>();
                BuildParts(allParts);
                result.SuffixTokens = allParts;
            }
            return result;
        }

        /// <summary>
        /// Both color lookups ignore their argument and return the section's parsed color.
        /// </summary>
        public override PaletteColor? GetColor(double a)
        {
            return color;
        }

        public override PaletteColor? GetColorByName(string a)
        {
            return color;
        }

        /// <summary>
        /// Shared base for digit placeholders. It passes the current part kind, references to all
        /// three consumption counters, the digit lists, digitChars and the grouping flag to the
        /// base AppendRun and WriteRun. Grouping applies only while rendering the integer part.
        /// </summary>
        private abstract class DigitPlaceholder : RepeatedFieldToken<FractionNumberFormat>
        {
            public DigitPlaceholder(TokenSpan span, FractionNumberFormat owner, bool repeating) : base(span, owner, repeating)
            {
            }

            protected void AppendDigits(StringBuilder builder, bool padWithZero)
            {
                AppendRun(builder, padWithZero, (int)calendar.parts.partKind, ref calendar.parts.integerStart, ref calendar.parts.numeratorStart, ref calendar.parts.denominatorStart, calendar.useGroupSeparator && calendar.parts.partKind == NumberPart.IntegerPart, calendar.digitChars, calendar.parts.integerParts, calendar.parts.numeratorParts, calendar.parts.denominatorParts);
            }

            protected void WriteDigits(DigitWriter2 writer, bool padWithZero)
            {
                WriteRun(writer, padWithZero, (int)calendar.parts.partKind, ref calendar.parts.integerStart, ref calendar.parts.numeratorStart, ref calendar.parts.denominatorStart, calendar.useGroupSeparator && calendar.parts.partKind == NumberPart.IntegerPart, calendar.digitChars, calendar.parts.integerParts, calendar.parts.numeratorParts, calendar.parts.denominatorParts);
            }
        }

        private class ZeroDigitPlaceholder : DigitPlaceholder
        {
            public ZeroDigitPlaceholder(TokenSpan span, FractionNumberFormat owner, bool repeating) : base(span, owner, repeating)
            {
            }

            public override int SignedWidth
            {
                get
                {
                    return -1;
                }
            }

            /// <summary>
            /// Reset and Finish both set index to the remaining digits for this part, capped at
            /// minWidth.
            /// </summary>
            public override void Reset()
            {
                index = calendar.GetRemainingDigits(minWidth);
            }

            public override void Finish()
            {
                index = calendar.GetRemainingDigits(minWidth);
            }

            /// <summary>
            /// Pads with zeros when digits run out. The sharp placeholder differs only by passing
            /// false.
            /// </summary>
            public override void AppendTo(StringBuilder builder)
            {
                AppendDigits(builder, true);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                WriteDigits(writer, true);
            }
        }


        private class SharpDigitPlaceholder : DigitPlaceholder
        {
            public SharpDigitPlaceholder(TokenSpan span, FractionNumberFormat owner, bool repeating) : base(span, owner, repeating)
            {
            }

            public override int SignedWidth
            {
                get
                {
                    return -1;
                }
            }

            public override void Reset()
            {
                index = calendar.GetRemainingDigits(minWidth);
            }

            public override void Finish()
            {
                index = calendar.GetRemainingDigits(minWidth);
            }

            public override void AppendTo(StringBuilder builder)
            {
                this.AppendDigits(builder, false);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                this.WriteDigits(writer, false);
            }
        }

        private class QuestionDigitPlaceholder : DigitPlaceholder
        {
            /// <summary>
            /// Stays -1 while the placeholder is fully filled. Otherwise it equals the number of
            /// digits available: "??" with one digit left gives index 1 and signedWidth 1.
            /// </summary>
            private int signedWidth = -1;
            public QuestionDigitPlaceholder(TokenSpan span, FractionNumberFormat owner, bool repeating) : base(span, owner, repeating)
            {

            }

            public override int SignedWidth
            {
                get
                {
                    return this.signedWidth;
                }
            }

            public override void Finish()
            {
                index = calendar.GetRemainingDigits(minWidth);
                signedWidth = (index == minWidth) ? -1 : index;
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                this.WriteDigits(writer, true);
            }

            public override void AppendTo(StringBuilder builder)
            {
                this.AppendDigits(builder, true);
            }

            /// <summary>
            /// Reset delegates to Finish, so signedWidth is recomputed on the denominator's Reset
            /// path as well.
            /// </summary>
            public override void Reset()
            {
                Finish();
            }
        }

        /// <summary>
        /// The slash token used when the numerator may be empty. It adds a '0' when numeratorParts
        /// has no digits.
        /// </summary>
        private class NumeratorLiteral : LiteralToken
        {
            private readonly FractionNumberFormat owner;

            public NumeratorLiteral(TokenSpan span, FractionNumberFormat owner, string text, bool flag = false) : base(span, text, flag)
            {
                this.owner = owner;
            }

            public override void AppendTo(StringBuilder builder)
            {
                // The builder path adds the '0' before the slash text, while the writer path below
                // adds it after.
                if (owner.parts.numeratorParts.Count == 0)
                {
                    builder.Append('0');
                }
                base.AppendTo(builder);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                base.WriteTo(writer);
                if (owner.parts.numeratorParts.Count == 0)
                {
                    writer.h('0');
                }
            }
        }

        /// <summary>
        /// Literal token for a fixed denominator. It writes nothing when the current value is
        /// whole.
        /// </summary>
        private class DenominatorLiteral : LiteralToken
        {
            private readonly FractionNumberFormat owner;

            public DenominatorLiteral(TokenSpan span, FractionNumberFormat owner, string text, bool flag = false) : base(span, text, flag)
            {
                this.owner = owner;
            }

            public override void AppendTo(StringBuilder builder)
            {
                if (owner.parts.isWholeValue)
                {
                    return;
                }
                base.AppendTo(builder);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                if (!owner.parts.isWholeValue)
                {
                    base.WriteTo(writer);
                }
            }
        }

        /// <summary>
        /// IntegerPart is the default value, so a freshly reset parts field starts in the integer
        /// part.
        /// </summary>
        private enum NumberPart
        {
            IntegerPart,
            NumeratorPart,
            DenominatorPart
        }

        /// <summary>
        /// Per-call split of the value. Each *Start field counts the digits already consumed from
        /// its list and is advanced by the placeholders and by AppendDenominatorRuns.
        /// </summary>
        private struct FormattedParts
        {
            public IReadOnlyList<int> integerParts;

            public IReadOnlyList<int> numeratorParts;

            public IReadOnlyList<int> denominatorParts;

            public int integerStart;

            public int numeratorStart;

            public int denominatorStart;

            public bool isNegative;

            public bool isWholeValue;

            public NumberPart partKind;
        }


    }
}

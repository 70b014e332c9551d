/*
 * Formats a double through one digit-pattern section of a number format. The constructor turns
 * parsed nodes into tokens (digit placeholders, literals, decimal points) and records the scaling
 * from trailing commas and percent signs, grouping, color, fill position and optional DbNumber
 * digit characters. Every public formatting call first runs Prepare, which scales, rounds and
 * splits the value into a shared DigitState. The nested placeholder tokens then consume that state
 * by advancing read indices through their owner. Integer tokens are stored reversed and fed
 * rightmost-first to a DigitWriter2, while fraction tokens append left to right into a
 * StringBuilder; Format splits the same output around a fill character into prefix and suffix
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Each instance keeps per-call state in state and digitWriter, so each public formatting
    /// method calls Prepare before any token reads digits.
    /// </summary>
    internal sealed class DigitPatternFormatter : FormatSection
    {
        /// <summary>
        /// Returns true whatever condition was passed to the constructor.
        /// </summary>
        public override bool HasCondition => true;
        /// <summary>
        /// Makes three passes over the nodes. The first two find the digit-kind range and the last
        /// percent sign, and the third uses them to decide whether a comma scales or groups and
        /// whether a percent sign scales.
        /// </summary>
        public DigitPatternFormatter(IReadOnlyList<FormatNode> nodes, string format, ConditionBase condition, InvariantFormats formats)
            : base(nodes, format, condition)
        {
            // -1 marks "no decimal point seen yet"; the third pass tests it to route placeholder
            // widths into integer or fraction counts.
            this.decimalPointIndex = -1;
            fillIndex = -1;
            NumberFormatProvider2 numberFormat = formats.i;
            digitWriter = new DigitWriter2(numberFormat.CurrencyDecimalSeparator, numberFormat.CurrencyGroupSeparator);
            var list = new List<FormatToken>();
            IFormatTokenBuilder builder = null;
            int decimalSystem = 0;
            int firstDigitIndex = -1;
            int lastDigitIndex = -1;
            // Defaults to nodes.Count so that, when there is no percent sign, the comma test below
            // reduces to "after the last digit".
            int percentageIndex = nodes.Count;
            for (int index = 0; index < nodes.Count; index++)
            {
                FormatNode item = nodes[index];
                // digitKinds includes Dot, so a decimal point also counts as a digit position for
                // firstDigitIndex and lastDigitIndex.
                if (digitKinds.Contains(item.Kind))
                {
                    lastDigitIndex = index;
                    if (firstDigitIndex < 0)
                        firstDigitIndex = index;
                }
            }
            // Scanning backwards stops at the last percent sign in the section.
            for (int index = nodes.Count - 1; index >= 0; index--)
            {
                if (nodes[index].Kind == NumberFormatTokenKind.Percentage)
                {
                    percentageIndex = index;
                    break;
                }
            }
            for (int index = 0; index < nodes.Count; index++)
            {
                FormatNode node = nodes[index];
                switch (node.Kind)
                {
                    // Condition nodes produce no token here; the condition itself goes to the base
                    // constructor.
                    case NumberFormatTokenKind.Condition:
                        break;
                    case NumberFormatTokenKind.GlobalizationTag:
                        // A later globalization tag replaces the builder from an earlier one.
                        builder = FormatResolver.ResolveFromLocale(format, node, formats);
                        break;
                    case NumberFormatTokenKind.DbNumber:
                        // The level only matters after the loop, where levels 1 to 3 can select
                        // replacement digit characters.
                        decimalSystem = DbNumberParser.GetLevel(format, node);
                        break;
                    case NumberFormatTokenKind.Color:
                        {
                            // Color names match regardless of case. Unknown names and Transparent
                            // leave the color unchanged, and a later valid color overrides an
                            // earlier one.
                            if (Enum.TryParse(TextSpanExtensions.GetInnerText(node.Span, Pattern), ignoreCase: true, out PaletteColor result) && result != PaletteColor.Transparent)
                            {
                                textColor = result;
                            }
                            break;
                        }
                    case NumberFormatTokenKind.Dot:
                        {
                            // Only the first dot fixes decimalPointIndex, as a position in the
                            // token list rather than the node list. Later dots still become
                            // DecimalPointToken entries and fall into the fraction part.
                            if (this.decimalPointIndex < 0)
                            {
                                this.decimalPointIndex = list.Count;
                            }

                            list.Add(new DecimalPointToken(node.Span, this, formats));
                            break;
                        }
                    case NumberFormatTokenKind.EscapeSpace:
                        {
                            int startIndex3 = node.Span.Start;
                            // The span skips the character at Start and keeps the single character
                            // after it; the true flag is the only difference from EscapeChar.
                            list.Add(new LiteralToken(new TokenSpan(startIndex3 + 1, 1), format, true));
                            break;
                        }
                    case NumberFormatTokenKind.EscapeChar:
                        {
                            int startIndex4 = node.Span.Start;
                            list.Add(new LiteralToken(new TokenSpan(startIndex4 + 1, 1), format, false));
                            break;
                        }
                    case NumberFormatTokenKind.ExplicitConstant:
                        {
                            int startIndex5 = node.Span.Start;
                            int length2 = node.Span.Count;
                            // Drops the first and last characters of the span, so a 5-character
                            // span yields a literal of its 3 inner characters.
                            list.Add(new LiteralToken(new TokenSpan(startIndex5 + 1, length2 - 2), format, false));
                            break;
                        }
                    case NumberFormatTokenKind.ImplicitConstant:
                        list.Add(new LiteralToken(node.Span, format, false));
                        break;
                    case NumberFormatTokenKind.QuestionMarkSequence:
                        {
                            // isLeading is true only for the placeholder whose node is the first
                            // digit-kind node; if that node is a dot, no placeholder is leading.
                            // The leading placeholder later writes any integer digits that no
                            // width covers.
                            var item2 = new QuestionMarkPlaceholder(node.Span, this, firstDigitIndex == index);
                            list.Add(item2);
                            // Widths count characters: "00.###" adds 2 to integerPlaceholderCount
                            // and 3 to fractionPlaceholderCount. The fraction count later becomes
                            // the rounding precision in Prepare.
                            if (this.decimalPointIndex >= 0)
                                fractionPlaceholderCount += node.Span.Count;
                            else
                                integerPlaceholderCount += node.Span.Count;
                            break;
                        }
                    case NumberFormatTokenKind.SharpSequence:
                        {
                            var item3 = new SharpPlaceholder(node.Span, this, firstDigitIndex == index);
                            list.Add(item3);
                            if (this.decimalPointIndex >= 0)
                                fractionPlaceholderCount += node.Span.Count;
                            else
                                integerPlaceholderCount += node.Span.Count;
                            break;
                        }
                    case NumberFormatTokenKind.ZeroSequence:
                        {
                            var item4 = new ZeroPlaceholder(node.Span, this, firstDigitIndex == index);
                            list.Add(item4);
                            if (this.decimalPointIndex >= 0)
                                fractionPlaceholderCount += node.Span.Count;
                            else
                                integerPlaceholderCount += node.Span.Count;
                            break;
                        }
                    case NumberFormatTokenKind.CommaSequence:
                        // A comma sequence after the last digit and before the last percent sign
                        // divides by 1000 per comma: a two-comma sequence gives -6, so 2500000
                        // becomes 2.5 before rounding. Commas before any dot turn on grouping
                        // instead, and commas among the fraction digits are ignored.
                        if (lastDigitIndex < index && percentageIndex > index)
                        {
                            scaleExponent -= 3 * node.Span.Count;
                        }
                        else if (this.decimalPointIndex < 0)
                        {
                            useThousandSeparator = true;
                        }
                        break;
                    case NumberFormatTokenKind.Percentage:
                        // A percent sign after the last digit multiplies by 100 per character, so
                        // 0.25 under "0%" becomes 25. Either way the sign is kept as literal text.
                        if (lastDigitIndex < index)
                        {
                            scaleExponent += 2 * node.Span.Count;
                        }
                        list.Add(new LiteralToken(node.Span, format, false));
                        break;
                    case NumberFormatTokenKind.LocalizedCurrency:
                        list.Add(new LiteralToken(TextSpanExtensions.FindSeparator(node.Span, format), format, false));
                        break;
                    case NumberFormatTokenKind.Fill:
                        // The fill character is the last character of the span. fillIndex records
                        // how many tokens precede it in pattern order, and no token is added for
                        // it.
                        fillChar = format[node.Span.Last];
                        if (fillIndex < 0)
                            fillIndex = list.Count;
                        break;
                    default:
                        // Any node kind not handled above aborts construction of the whole
                        // section.
                        throw new NumberFormatParseException(new ArgumentException("Ambitious format string detected."));
                }
            }

            // A DbNumber level without a globalization tag falls back to a builder resolved from
            // the culture.
            if (decimalSystem >= 1 && builder == null)
                builder = FormatResolver.ResolveByCulture(formats);
            // digitChars is set only when the builder reports IsFraction and the level is 1, 2 or
            // 3; otherwise the field stays null and the digit helpers receive null.
            if (builder != null && builder.IsFraction && decimalSystem <= 3 && decimalSystem >= 1)
                this.digitChars = builder.DateTokens[decimalSystem];
            // Tokens before the first decimal point are reversed so the integer part is visited
            // from its rightmost token leftwards, the direction in which integer digits are
            // consumed. The fraction part keeps pattern order. Without a point the whole list is
            // integer and is reversed, and with the point first nothing is reversed.
            // decimalPointIndex stays valid because only the tokens in front of it move, but
            // fillIndex still counts in pattern order.
            if (this.decimalPointIndex > 0)
                list.Reverse(0, this.decimalPointIndex);
            else if (this.decimalPointIndex != 0)
                list.Reverse();
            this.formatTokens = list;
        }

        /// <summary>
        /// Returns how many of the requested integer positions unread digits can fill, never below
        /// zero. With 5 digits, 3 already written and a count of 4, it returns 2.
        /// </summary>
        private int ClampIntegerDigits(int count)
        {
            int length = state.integerDigits.Length;
            int num = state.integerDigitIndex;
            int num2 = length - num;
            return Math.Max(0, Math.Min(num2, count));
        }

        /// <summary>
        /// Measures against fractionLength, so trailing zero digits are not available: with
        /// fraction digits 5 0 and a count of 2, it returns 1.
        /// </summary>
        private int ClampFractionDigits(int count)
        {
            int length = state.fractionLength;
            int num = state.fractionDigitIndex;
            int num2 = length - num;
            return Math.Max(0, Math.Min(num2, count));
        }

        private void Prepare(double value)
        {
            // Resets the shared writer so text from the previous value does not carry over.
            digitWriter.u();
            // Scaling happens before rounding, so under "0%" the value 0.256 becomes 25.6 and then
            // 26.
            DecimalNumber number = DecimalNumber.FromDoubleWithNextPlace(value);
            if (scaleExponent != 0)
            {
                number = number.ShiftExponents(scaleExponent);
            }

            // Rounds to as many decimals as there are fraction placeholder characters, so 1.26
            // under "0.#" becomes 1.3.
            number = number.RoundToDecimals(fractionPlaceholderCount);
            // Clearing state also rewinds both read indices to zero for this value.
            state = default(DigitState);
            state.isNegative = number.IsNegative;
            state.integerDigits = DigitSplitter.ToReversedDigitArray(number.IntegerDigits);
            state.fractionDigits = DigitSplitter.ToDigitArray(number.FractionDigits);
            int[] array = state.fractionDigits;
            state.fractionLength = array.Length;
            // fractionLength drops trailing zero digits: fraction digits 2 5 0 give 2. The array
            // keeps its full length.
            for (int num = array.Length - 1; num >= 0; num--)
            {
                if (array[num] != 0)
                    break;
                state.fractionLength--;
            }
            // When rounding leaves no digits at all, the sign is cleared so no minus sign is
            // written for the value.
            if (state.isNegative && state.integerDigits.Length == 0 && state.fractionDigits.Length == 0)
            {
                state.isNegative = false;
            }
        }

        /// <summary>
        /// Builds plain text in two halves. Integer tokens write to the digit writer, fraction
        /// tokens append to a pooled StringBuilder, and the writer's text comes first in the
        /// result.
        /// </summary>
        private string BuildText()
        {
            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
            IReadOnlyList<FormatToken> tokens = formatTokens;
            int num2 = decimalPointIndex;
            // -1 means there is no decimal point, so every token goes through the integer loop.
            if (num2 == -1)
                num2 = tokens.Count;
            for (int i = 0; i < num2; i++)
            {
                FormatToken obj = tokens[i];
                // Finish must run before WriteTo. It fixes how many integer digits this token
                // takes, and WriteTo advances integerDigitIndex past them, so the next token
                // starts where this one stopped.
                obj.Finish();
                obj.WriteTo(digitWriter);
            }

            // The minus sign goes to the writer only after every integer token has been written,
            // and is left out when Context.IsNegativeBound is set.
            if (state.isNegative && !Context.IsNegativeBound)
            {
                digitWriter.h('-');
            }

            if (decimalPointIndex >= 0)
            {
                int count = tokens.Count;
                // The loop starts at the decimal point token itself, whose AppendTo can emit the
                // integer digits first when the pattern has no integer placeholders.
                for (int i = decimalPointIndex; i < count; i++)
                {
                    FormatToken obj2 = tokens[i];
                    // Reset is the fraction counterpart of Finish: it fixes this token's digit
                    // count from the fraction state before AppendTo consumes it.
                    obj2.Reset();
                    obj2.AppendTo(stringBuilder);
                }
            }

            // ReleaseToString returns the builder to the cache, so it must not be touched after
            // this call.
            return new string(digitWriter.x()) + StringBuilderCache.ReleaseToString(stringBuilder);
        }

        public override string FormatText(double value)
        {
            Prepare(value);
            return BuildText();
        }

        public override string FormatWithColor(double value, out PaletteColor? color)
        {
            Prepare(value);
            // The section's color is reported whatever the value; it is null when the pattern
            // named no usable color.
            color = textColor;
            return BuildText();
        }

        /// <summary>
        /// Produces styled runs instead of one string: a sign run when negative, then the integer
        /// runs and the fraction runs.
        /// </summary>
        public override IReadOnlyList<FormatPart2> GetTokens(double value)
        {
            Prepare(value);
            var list = new List<FormatPart2>();
            AddRuns(list);
            return list;
        }

        private void AddRuns(List<FormatPart2> parts)
        {
            if (state.isNegative && !Context.IsNegativeBound)
            {
                parts.Add(new FormatPart2
                {
                    Text = "-",
                    Color = textColor
                });
            }

            // The ranges are split at decimalPointIndex so BuildRuns is told which side each token
            // belongs to.
            if (decimalPointIndex >= 0)
            {
                int value = decimalPointIndex;
                AddRunRange(parts, 0, value, true);
                AddRunRange(parts, value, this.formatTokens.Count, false);
            }
            else
            {
                AddRunRange(parts, 0, this.formatTokens.Count, true);
            }
        }

        private void AddRunRange(List<FormatPart2> parts, int start, int end, bool isInteger)
        {
            // All runs carry the section color, and the last argument is always null here.
            DigitWriter.BuildRuns(parts, digitWriter, textColor, start, end, isInteger, formatTokens, null);
        }

        /// <summary>
        /// Splits the output around the fill. Runs before the fill go to PrefixTokens, runs after
        /// it go to SuffixTokens, and Symbol carries the fill character. Without a fill, everything
        /// including the sign goes to SuffixTokens.
        /// </summary>
        public override FormatSymbolInfo Format(double value)
        {
            Prepare(value);
            var info = new FormatSymbolInfo();
            if (fillIndex >= 0)
            {
                info.Symbol = fillChar;
                if (decimalPointIndex >= 0)
                {
                    // Fill before every token: only the sign, if any, precedes the fill, and all
                    // digits follow it.
                    if (fillIndex == 0)
                    {
                        var list = new List<FormatPart2>();
                        if (state.isNegative && !Context.IsNegativeBound)
                        {
                            var list2 = new List<FormatPart2>();
                            list2.Add(new FormatPart2
                            {
                                Text = "-",
                                Color = textColor
                            });
                            info.PrefixTokens = list2;
                        }

                        AddRunRange(list, 0, decimalPointIndex, true);
                        AddRunRange(list, decimalPointIndex, this.formatTokens.Count, false);
                        info.SuffixTokens = list;
                    }
                    else if (fillIndex == this.formatTokens.Count)
                    {
                        var list3 = new List<FormatPart2>();
                        if (state.isNegative && !Context.IsNegativeBound)
                        {
                            list3.Add(new FormatPart2
                            {
                                Text = "-",
                                Color = textColor
                            });
                        }

                        AddRunRange(list3, 0, decimalPointIndex, true);
                        AddRunRange(list3, decimalPointIndex, this.formatTokens.Count, false);
                        info.PrefixTokens = list3;
                    }
                    else
                    {
                        var list4 = new List<FormatPart2>();
                        var list5 = new List<FormatPart2>();
                        if (state.isNegative && !Context.IsNegativeBound)
                        {
                            list5.Add(new FormatPart2
                            {
                                Text = "-",
                                Color = textColor
                            });
                        }

                        // Fill inside the integer part. Because integer tokens are reversed, the
                        // num tokens after the fill sit at positions 0 to num. With integer tokens
                        // A B C and the fill before C, fillIndex is 2 and num is 1, so C joins the
                        // fraction runs in the suffix, and B and A go to the prefix after the
                        // sign.
                        if (decimalPointIndex > fillIndex)
                        {
                            int num = decimalPointIndex - fillIndex;
                            AddRunRange(list4, 0, num, true);
                            AddRunRange(list5, num, decimalPointIndex, true);
                            AddRunRange(list4, decimalPointIndex, this.formatTokens.Count, false);
                        }
                        else
                        {
                            // The fill lies inside the fraction part. Integer tokens and fraction
                            // tokens before the fill go to the prefix; fraction tokens from the
                            // fill onward go to the suffix.
                            AddRunRange(list5, 0, decimalPointIndex, true);
                            // When the fill sits directly before the point, this range is empty
                            // and the whole fraction, point included, goes to the suffix.
                            AddRunRange(list5, decimalPointIndex, fillIndex, false);
                            AddRunRange(list4, fillIndex, this.formatTokens.Count, false);
                        }

                        info.SuffixTokens = list4;
                        info.PrefixTokens = list5;
                    }

                    return info;
                }

                // Without a decimal point, the same three fill positions apply to the whole token
                // list.
                if (fillIndex == 0)
                {
                    var list7 = new List<FormatPart2>();
                    AddRunRange(list7, 0, this.formatTokens.Count, true);
                    info.SuffixTokens = list7;
                    if (state.isNegative && !Context.IsNegativeBound)
                    {
                        var list8 = new List<FormatPart2>();
                        list8.Add(new FormatPart2
                        {
                            Text = "-",
                            Color = textColor
                        });
                        info.PrefixTokens = list8;
                    }
                }
                else if (fillIndex == this.formatTokens.Count)
                {
                    var list9 = new List<FormatPart2>();
                    info.PrefixTokens = list9;
                    if (state.isNegative && !Context.IsNegativeBound)
                    {
                        list9.Add(new FormatPart2
                        {
                            Text = "-",
                            Color = textColor
                        });
                    }
                    AddRunRange(list9, 0, this.formatTokens.Count, true);
                }
                else
                {
                    var list10 = new List<FormatPart2>();
                    var list11 = new List<FormatPart2>();
                    if (state.isNegative && !Context.IsNegativeBound)
                    {
                        list11.Add(new FormatPart2
                        {
                            Text = "-",
                            Color = textColor
                        });
                    }

                    // num2 counts the tokens after the fill, which the reversal placed first. With
                    // tokens A B C D and the fill before C, fillIndex is 2 and num2 is 2, so C and
                    // D go to the suffix and A and B to the prefix.
                    int num2 = this.formatTokens.Count - fillIndex;
                    AddRunRange(list10, 0, num2, true);
                    AddRunRange(list11, num2, this.formatTokens.Count, true);
                    info.SuffixTokens = list10;
                    info.PrefixTokens = list11;
                }
            }
            else
            {
                var list12 = new List<FormatPart2>();
                AddRuns(list12);
                info.SuffixTokens = list12;
            }

            return info;
        }

        /// <summary>
        /// Writes up to integerDigitSum digits from the current integer position, grouped when a
        /// comma turned grouping on. It stores the returned index so the next token continues from
        /// there.
        /// </summary>
        private void WriteIntegerDigits(DigitWriter2 tokens, int integerDigitSum)
        {
            int i = state.integerDigitIndex;
            bool thousandSeparator = useThousandSeparator;
            IReadOnlyList<int> integerSequenceDigits = state.integerDigits;
            char[] globalizationString = digitChars;
            i = DigitWriter.WriteDigits(tokens, integerDigitSum, i, thousandSeparator, integerSequenceDigits, globalizationString);
            state.integerDigitIndex = i;
        }

        /// <summary>
        /// String variant used by the decimal point token; unlike WriteIntegerDigits, it passes no
        /// grouping flag.
        /// </summary>
        private void AppendIntegerDigits(StringBuilder sb, int intDigitSum)
        {
            int i = state.integerDigitIndex;
            IReadOnlyList<int> integerSequenceDigits = state.integerDigits;
            char[] globalizationString = digitChars;
            i = DigitWriter.AppendDigitsReversed(sb, intDigitSum, i, integerSequenceDigits, globalizationString);
            state.integerDigitIndex = i;
        }

        /// <summary>
        /// Appends up to decimalDigitSum fraction digits and advances fractionDigitIndex for the
        /// next fraction token.
        /// </summary>
        private void AppendFractionDigits(StringBuilder sb, int decimalDigitSum)
        {
            int i = state.fractionDigitIndex;
            char[] globalizationString = digitChars;
            IReadOnlyList<int> decimalSequenceDigits = state.fractionDigits;
            i = DigitWriter.AppendDigits(sb, decimalDigitSum, i, globalizationString, decimalSequenceDigits);
            state.fractionDigitIndex = i;
        }
        /// <summary>
        /// Appends start real digits, then one zero character for each position from start to end.
        /// "0.000" with 1.5 appends 5 and then two zeros. The zero comes from digitChars, so
        /// padding uses the same digit set.
        /// </summary>
        private void AppendPaddedFractionDigits(StringBuilder sb, int start, int end)
        {
            AppendFractionDigits(sb, start);
            char decimalZero = DigitWriter.GetDigitChar(0, digitChars);
            for (int j = start; j < end; j++)
            {
                sb.Append(decimalZero);
            }
        }

        /// <summary>
        /// Integer counterpart: writes start real digits, then lets WriteFill cover positions start
        /// to end with grouping applied. "000" with 7 writes the 7 and fills two positions.
        /// </summary>
        private void WritePaddedIntegerDigits(DigitWriter2 tokens, int start, int end)
        {
            WriteIntegerDigits(tokens, start);
            bool thousandSeparator = useThousandSeparator;
            char[] globalizationString = digitChars;
            DigitWriter.WriteFill(tokens, start, end, thousandSeparator, globalizationString);
        }


        /// <summary>
        /// Both color lookups ignore their argument and return the section color.
        /// </summary>
        public override PaletteColor? GetColor(double value) => textColor;

        public override PaletteColor? GetColorByName(string name) => textColor;

        private static readonly NumberFormatTokenKind[] digitKinds = new NumberFormatTokenKind[]
        {
            NumberFormatTokenKind.Dot,
            NumberFormatTokenKind.SharpSequence,
            NumberFormatTokenKind.QuestionMarkSequence,
            NumberFormatTokenKind.ZeroSequence
        };

        /// <summary>
        /// Writes and pads digits the same way as ZeroPlaceholder, and also exposes how many of its
        /// positions received real digits.
        /// </summary>
        private sealed class QuestionMarkPlaceholder : FormatToken
        {
            private readonly int width;

            private int digitCount;

            private readonly DigitPatternFormatter owner;

            private readonly bool isLeading;

            /// <summary>
            /// Stays -1 until Reset or Finish runs. Afterwards it is -1 when real digits fill the
            /// whole width, otherwise the count that do: width 3 with one digit gives 1.
            /// </summary>
            private int signedWidth = -1;

            public override int SignedWidth => signedWidth;

            public QuestionMarkPlaceholder(TokenSpan span, DigitPatternFormatter owner, bool isLeading)
                : base(span)
            {
                width = span.Count;
                this.owner = owner;
                this.isLeading = isLeading;
            }

            public override void Reset()
            {
                // Reset serves the fraction path and Finish the integer path. Each clamps the
                // width against the digits still unread on its side.
                digitCount = owner.ClampFractionDigits(width);
                signedWidth = ((digitCount == width) ? (-1) : digitCount);
            }

            public override void Finish()
            {
                digitCount = owner.ClampIntegerDigits(width);
                signedWidth = ((digitCount == width) ? (-1) : digitCount);
            }

            public override void AppendTo(StringBuilder sb)
            {
                owner.AppendPaddedFractionDigits(sb, digitCount, width);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                owner.WritePaddedIntegerDigits(writer, digitCount, width);
                // The leading placeholder is the leftmost one and, after the reversal, the last
                // integer token written, so it writes whatever integer digits remain. "0" with 123
                // takes one digit itself, then the remaining 2, and prints all three.
                if (isLeading)
                {
                    int num = owner.state.integerDigits.Length - owner.state.integerDigitIndex;
                    if (num > 0)
                    {
                        owner.WriteIntegerDigits(writer, num);
                    }
                }
            }
        }

        private sealed class SharpPlaceholder : FormatToken
        {
            private readonly int width;

            private int digitCount;

            private readonly DigitPatternFormatter owner;

            private readonly bool isLeading;

            /// <summary>
            /// Always -1. Sharp placeholders add no padding, so "#.##" with 1.5 appends only the 5
            /// after the point.
            /// </summary>
            public override int SignedWidth => -1;

            public SharpPlaceholder(TokenSpan span, DigitPatternFormatter owner, bool isLeading)
                : base(span)
            {
                width = span.Count;
                this.owner = owner;
                this.isLeading = isLeading;
            }

            public override void Reset()
            {
                digitCount = owner.ClampFractionDigits(width);
            }

            public override void Finish()
            {
                digitCount = owner.ClampIntegerDigits(width);
            }

            public override void AppendTo(StringBuilder sb)
            {
                owner.AppendFractionDigits(sb, digitCount);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                // Writes only the clamped count, so nothing is written once the integer digits are
                // used up, unless this is the leading placeholder taking the overflow.
                owner.WriteIntegerDigits(writer, digitCount);
                if (isLeading)
                {
                    int num = owner.state.integerDigits.Length - owner.state.integerDigitIndex;
                    if (num > 0)
                    {
                        owner.WriteIntegerDigits(writer, num);
                    }
                }
            }
        }

        /// <summary>
        /// Pads to its full width with the zero digit on both sides of the point.
        /// </summary>
        private sealed class ZeroPlaceholder : FormatToken
        {
            private readonly int width;

            private int digitCount;

            private readonly DigitPatternFormatter owner;

            private readonly bool isLeading;

            public override int SignedWidth => -1;

            public ZeroPlaceholder(TokenSpan span, DigitPatternFormatter owner, bool isLeading)
                : base(span)
            {
                width = span.Count;
                this.owner = owner;
                this.isLeading = isLeading;
            }

            public override void Reset()
            {
                digitCount = owner.ClampFractionDigits(width);
            }

            public override void Finish()
            {
                digitCount = owner.ClampIntegerDigits(width);
            }

            public override void AppendTo(StringBuilder sb)
            {
                owner.AppendPaddedFractionDigits(sb, digitCount, width);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                owner.WritePaddedIntegerDigits(writer, digitCount, width);
                if (isLeading)
                {
                    int num = owner.state.integerDigits.Length - owner.state.integerDigitIndex;
                    if (num > 0)
                    {
                        owner.WriteIntegerDigits(writer, num);
                    }
                }
            }
        }

        private sealed class DecimalPointToken : FormatToken
        {
            private readonly DigitPatternFormatter owner;

            private readonly string separator;

            public override int SignedWidth => -1;

            /// <summary>
            /// Uses the currency decimal separator, the same one digitWriter was constructed with.
            /// </summary>
            public DecimalPointToken(TokenSpan span, DigitPatternFormatter owner, InvariantFormats formats)
                : base(span)
            {
                this.owner = owner;
                separator = formats.i.CurrencyDecimalSeparator;
            }

            /// <summary>
            /// Reset and Finish are empty because the point itself consumes no digits.
            /// </summary>
            public override void Reset()
            {
            }

            public override void Finish()
            {
            }

            public override void AppendTo(StringBuilder sb)
            {
                int num = owner.state.integerDigits.Length;
                // With no integer placeholders, as in ".00", no other token would print the
                // integer digits, so the point appends all of them ahead of the separator.
                if (owner.integerPlaceholderCount <= 0)
                {
                    if (num > 0)
                    {
                        owner.AppendIntegerDigits(sb, num);
                    }
                }

                sb.Append(separator);
            }

            public override void WriteTo(DigitWriter2 writer)
            {
                // On the writer path, the point only signals the writer, which already holds the
                // separator it was constructed with.
                writer.e();
            }
        }

        /// <summary>
        /// Power of ten applied in Prepare before rounding: +2 per trailing percent character and
        /// -3 per trailing comma.
        /// </summary>
        private readonly int scaleExponent;
        /// <summary>
        /// Counts placeholder characters before the first dot; when it is zero, the decimal point
        /// token prints the integer digits itself.
        /// </summary>
        private readonly int integerPlaceholderCount;
        private readonly int fractionPlaceholderCount;
        /// <summary>
        /// Tokens in pattern order, except that everything before decimalPointIndex is reversed.
        /// </summary>
        private readonly IReadOnlyList<FormatToken> formatTokens;
        private readonly PaletteColor? textColor;
        private readonly char fillChar;
        private readonly bool useThousandSeparator;
        /// <summary>
        /// Position of the first decimal point token in formatTokens, or -1. It divides the integer
        /// and fraction paths in every output method.
        /// </summary>
        private readonly int decimalPointIndex;
        /// <summary>
        /// Counts the tokens preceding the first fill in pattern order, or -1 without a fill.
        /// Compared with formatTokens.Count, it tells a start, end or middle fill apart.
        /// </summary>
        private readonly int fillIndex;
        /// <summary>
        /// Replacement digit characters for DbNumber levels; null otherwise.
        /// </summary>
        private readonly char[] digitChars;
        private readonly DigitWriter2 digitWriter;
        /// <summary>
        /// Rewritten by every Prepare and read through owner by the nested tokens.
        /// </summary>
        private DigitPatternFormatter.DigitState state;
        private struct DigitState
        {
            /// <summary>
            /// Integer digits in the order ToReversedDigitArray returns them, consumed from
            /// integerDigitIndex onward by the integer tokens.
            /// </summary>
            public int[] integerDigits;

            public int[] fractionDigits;

            /// <summary>
            /// Advanced as tokens consume digits; both indices restart at zero in Prepare.
            /// </summary>
            public int integerDigitIndex;

            public int fractionDigitIndex;

            public bool isNegative;

            /// <summary>
            /// fractionDigits.Length minus trailing zeros; fraction clamping measures against it.
            /// </summary>
            public int fractionLength;
        }
    }
}

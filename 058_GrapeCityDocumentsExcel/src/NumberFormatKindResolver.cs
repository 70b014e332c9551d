/*
 * Classifies a section's tokens into a CellFormatKind and formats sections that hold only literal
 * text or an At placeholder. ResolveKind scans the tokens once, raising flags for General, Fill,
 * fraction, date/time and Color tokens. KindFromFlags then maps those flags in a fixed order:
 * General, Fill, fraction, Color, with date tokens choosing between a layout kind and the plain
 * kind. NumericSectionFormat writes the literal tokens, escaped characters and the At text into
 * one string and records a colored run for each token. When a Fill token is present, it splits the
 * runs into prefix and suffix around the fill character.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    static class NumberFormatKindResolver
    {
        internal static CellFormatKind ResolveKind(IEnumerable<FormatNode> nodes)
        {
            bool hasColor = false;
            bool hasDate = false;
            bool hasFraction = false;
            bool hasFill = false;
            bool isGeneral = false;
            CollectFlags(nodes, ref hasColor, ref hasDate, ref hasFraction, ref hasFill, ref isGeneral);

            return KindFromFlags(hasColor, hasDate, hasFraction, hasFill, isGeneral);
        }

        /// <summary>
        /// Precedence examples: a Fill with a MonthSequence gives DateTimeLayout; a Slash with no
        /// date token and no General gives ColorizedSections; a Color token alone gives Color; no
        /// flags at all give NumberOrText.
        /// </summary>
        static CellFormatKind KindFromFlags(bool hasColor, bool hasDate, bool hasFraction, bool hasFill, bool isGeneral)
        {
            if (isGeneral)
            {
                return hasFill || hasFraction ? CellFormatKind.GeneralLayout : CellFormatKind.General;
            }

            if (hasFill)
            {
                return hasDate ? CellFormatKind.DateTimeLayout : CellFormatKind.TextLayout;
            }

            if (hasFraction)
            {
                return hasDate ? CellFormatKind.DateTimeLayout : CellFormatKind.ColorizedSections;
            }

            if (hasColor)
            {
                return hasDate ? CellFormatKind.DateTimeLayout : CellFormatKind.Color;
            }

            return hasDate ? CellFormatKind.DateOrText : CellFormatKind.NumberOrText;
        }

        /// <summary>
        /// A single pass sets flags and never clears them, so token order does not matter. Slash,
        /// EscapeSpace and QuestionMarkSequence all count as fraction markers.
        /// </summary>
        static void CollectFlags(IEnumerable<FormatNode> nodes, ref bool hasColor, ref bool hasDate, ref bool hasFraction, ref bool hasFill, ref bool isGeneral)
        {
            foreach (var node in nodes)
            {
                switch (node.Kind)
                {
                    case NumberFormatTokenKind.General:
                        isGeneral = true;
                        break;
                    case NumberFormatTokenKind.Fill:
                        hasFill = true;
                        break;
                    case NumberFormatTokenKind.Slash:
                    case NumberFormatTokenKind.EscapeSpace:
                    case NumberFormatTokenKind.QuestionMarkSequence:
                        hasFraction = true;
                        break;
                    case NumberFormatTokenKind.AmPm:
                    case NumberFormatTokenKind.TotalHours:
                    case NumberFormatTokenKind.TotalMinutes:
                    case NumberFormatTokenKind.TotalSeconds:
                    case NumberFormatTokenKind.DayOfWeekSequence:
                    case NumberFormatTokenKind.GenerationSequence:
                    case NumberFormatTokenKind.YearOfEraSequence:
                    case NumberFormatTokenKind.MonthSequence:
                    case NumberFormatTokenKind.DaySequence:
                    case NumberFormatTokenKind.YearSequence:
                    case NumberFormatTokenKind.HourSequence:
                    case NumberFormatTokenKind.MinuteSequence:
                    case NumberFormatTokenKind.SecondSequence:
                        hasDate = true;
                        break;
                    case NumberFormatTokenKind.Color:
                        hasColor = true;
                        break;
                }
            }

            // A lone DbNumber token, not counting Color tokens, is treated as General; no Fill or
            // fraction token can be present then, so ResolveKind returns General.
            if (HasSingleDbNumber(nodes))
            {
                isGeneral = true;
            }
        }

        /// <summary>
        /// True only when exactly one token is not a Color token and that token is DbNumber; the
        /// filtered sequence is enumerated twice, once to count and once to read the first item.
        /// </summary>
        public static bool HasSingleDbNumber(IEnumerable<FormatNode> nodes)
        {
            var nonColor = nodes.Where(n => n.Kind != NumberFormatTokenKind.Color);
            return nonColor.Count() == 1 && nonColor.First().Kind == NumberFormatTokenKind.DbNumber;
        }
    }

    /// <summary>
    /// CreateSection passes literalOnly false when the tokens contain an At token, and true for its
    /// final fallback. The flag decides whether a number is written as a sign plus the literals or
    /// through GeneralNumberFormatter.
    /// </summary>
    internal sealed class NumericSectionFormat : FormatSection
    {
        readonly PaletteColor? color;
        readonly int fillIndex = -1;
        /// <summary>
        /// Taken from the last character of the first Fill token's span; BuildSymbolInfo returns it
        /// as the symbol between the prefix and suffix runs.
        /// </summary>
        readonly char fillChar;
        readonly bool literalOnly;
        readonly System.Globalization.CultureInfo culture;
        readonly string decimalSeparator;
        readonly string groupSeparator;
        readonly int level;

        public NumericSectionFormat(IReadOnlyList<FormatNode> tokens, string pattern, ConditionBase condition, bool literalOnly, InvariantFormats formats, int level)
            : base(tokens, pattern, condition)
        {
            this.literalOnly = literalOnly;
            // Only the first Color token counts. Its inner text is parsed case-insensitively as a
            // PaletteColor name, and an unknown name or Transparent leaves color null.
            var colorNode = base.Tokens.Where(n => n.Kind == NumberFormatTokenKind.Color).FirstOrDefault();
            if (colorNode != null)
            {
                if (System.Enum.TryParse(TextSpanExtensions.GetInnerText(colorNode.Span, this.Pattern), true,
                                    out PaletteColor parsed) &&
                                    parsed != PaletteColor.Transparent)
                {
                    color = parsed;
                }
            }
            // The scan stops at the first Fill token, so a later Fill token's character is not
            // used here.
            for (int index = 0; index < base.Tokens.Count; index++)
            {
                var token = this.Tokens[index];
                if (token.Kind == NumberFormatTokenKind.Fill)
                {
                    this.fillIndex = index;
                    this.fillChar = this.Pattern[token.Span.Last];
                    break;
                }
            }

            // The separators come from the culture's NumberFormat and are used only by FormatText
            // when literalOnly is false.
            this.culture = formats.cc;
            var numberFormat = this.culture.NumberFormat;
            decimalSeparator = numberFormat.NumberDecimalSeparator;
            groupSeparator = numberFormat.NumberGroupSeparator;
            this.level = level;
        }

        /// <summary>
        /// The answer depends on the section type alone: true for an At section and false for a
        /// literal-only one, whatever the value.
        /// </summary>
        public override bool IsScientific(double value) => !literalOnly;

        public override bool HasCondition => true;

        /// <summary>
        /// Literal-only sections write an optional minus sign, then the literal tokens, with empty
        /// text for each At. Otherwise the number goes through GeneralNumberFormatter with the
        /// culture's separators.
        /// </summary>
        public override string FormatText(double value)
        {
            if (literalOnly)
            {
                var builder = StringBuilderCache.Acquire(16);
                AppendSign(value, builder);
                AppendText(string.Empty, builder);
                return StringBuilderCache.ReleaseToString(builder);
            }
            else
            {
                return GeneralNumberFormatter.FormatDouble(value, decimalSeparator, groupSeparator);
            }
        }

        /// <summary>
        /// The minus is added for a negative value unless the section's condition has
        /// IsNegativeBound set; for example, -5 with no condition gets a leading minus.
        /// </summary>
        void AppendSign(double value, System.Text.StringBuilder builder)
        {
            if (value < 0 && (base.Context == null || !base.Context.IsNegativeBound))
                builder.Append("-");
        }

        /// <summary>
        /// Literal-only sections below level 4 return the text unchanged. All others rebuild the
        /// string from the literal tokens, placing text at each At.
        /// </summary>
        public override string FormatPlainText(string text)
        {
            if (literalOnly && level < 4)
                return text;

            var builder = StringBuilderCache.Acquire(16);
            AppendText(text, builder);
            return StringBuilderCache.ReleaseToString(builder);
        }

        /// <summary>
        /// Unlike BuildSymbolInfo, this writes nothing for EscapeSpace tokens and records no
        /// colors. An EscapeChar contributes the second character of its span, an ExplicitConstant
        /// its inner text, and a LocalizedCurrency the text of the separator span that
        /// FindSeparator returns.
        /// </summary>
        void AppendText(string text, System.Text.StringBuilder builder)
        {
            foreach (var token in this.Tokens)
            {
                switch (token.Kind)
                {
                    case NumberFormatTokenKind.EscapeChar:
                        {
                            builder.Append(TextSpanExtensions.GetText(token.Span, this.Pattern)[1]);
                            break;
                        }

                    case NumberFormatTokenKind.ExplicitConstant:
                        {
                            builder.Append(TextSpanExtensions.GetInnerText(token.Span, this.Pattern));
                            break;
                        }

                    case NumberFormatTokenKind.ImplicitConstant:
                        {
                            builder.Append(TextSpanExtensions.GetText(token.Span, this.Pattern));
                            break;
                        }

                    case NumberFormatTokenKind.At:
                        {
                            builder.Append(text);
                            break;
                        }

                    case NumberFormatTokenKind.LocalizedCurrency:
                        {
                            builder.Append(TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(token.Span, this.Pattern), this.Pattern));
                            break;
                        }
                }
            }
        }

        public override ParsedValueKind Sections => ParsedValueKind.Double;

        /// <summary>
        /// Literal-only sections start the builder with the sign and substitute empty text for At.
        /// At sections use the base Format, which reaches FormatString below with the empty string.
        /// </summary>
        public override FormatSymbolInfo Format(double value)
        {
            if (literalOnly)
            {
                var builder = StringBuilderCache.Acquire(16);
                this.AppendSign(value, builder);
                return this.BuildSymbolInfo(string.Empty, builder);
            }
            else
            {
                return base.Format(value);
            }
        }

        public override FormatSymbolInfo FormatString(string text)
        {
            var builder = StringBuilderCache.Acquire(16);
            return this.BuildSymbolInfo(text, builder);
        }
        /// <summary>
        /// Each token's text is appended to builder, and a run is recorded from the builder length
        /// before the token to the length after it, so tokens that add no text still produce
        /// zero-length runs. EscapeSpace runs are Transparent and the other handled kinds use the
        /// section color. A kind the switch does not handle, such as Fill or Color, keeps the color
        /// of the previous run.
        /// </summary>
        FormatSymbolInfo BuildSymbolInfo(string text, System.Text.StringBuilder builder)
        {
            int fillPosition = -1;
            var formats = new List<TextRun2>();
            int start = 0;
            int end = 0;
            var runColor = color;
            foreach (var token in base.Tokens)
            {
                start = builder.Length;
                switch (token.Kind)
                {
                    case NumberFormatTokenKind.Fill:
                        {
                            fillPosition = formats.Count;
                            break;
                        }

                    case NumberFormatTokenKind.EscapeSpace:
                        {
                            builder.Append(TextSpanExtensions.GetText(token.Span, this.Pattern)[1]);
                            runColor = PaletteColor.Transparent;
                            break;
                        }

                    case NumberFormatTokenKind.EscapeChar:
                        {
                            builder.Append(TextSpanExtensions.GetText(token.Span, this.Pattern)[1]);
                            runColor = color;
                            break;
                        }

                    case NumberFormatTokenKind.ExplicitConstant:
                        {
                            builder.Append(TextSpanExtensions.GetInnerText(token.Span, this.Pattern));
                            runColor = color;
                            break;
                        }

                    case NumberFormatTokenKind.ImplicitConstant:
                        {
                            builder.Append(TextSpanExtensions.GetText(token.Span, this.Pattern));
                            runColor = color;
                            break;
                        }

                    case NumberFormatTokenKind.At:
                        {
                            builder.Append(text);
                            runColor = color;
                            break;
                        }

                    case NumberFormatTokenKind.LocalizedCurrency:
                        {
                            builder.Append(TextSpanExtensions.GetText(TextSpanExtensions.FindSeparator(token.Span, this.Pattern), this.Pattern));
                            runColor = color;
                            break;
                        }
                }

                end = builder.Length;
                formats.Add(new TextRun2(start, end, runColor));
            }

            var info = new FormatSymbolInfo();
            var result = StringBuilderCache.ReleaseToString(builder);
            // fillPosition is the run count at the Fill token, so runs before it become prefix
            // runs and the Fill's own empty run starts the suffix. A later Fill token replaces an
            // earlier position. Each group is merged by color separately, so no run spans the
            // fill. For example, tokens "a", Fill, "b" give prefix "a", the fill symbol, then
            // suffix "b".
            if (fillPosition >= 0)
            {
                var negative = new List<TextRun2>();
                var trailing = new List<TextRun2>();

                for (var index = 0; index < fillPosition; index++)
                    negative.Add(formats[index]);
                for (var index = fillPosition; index < formats.Count; index++)
                    trailing.Add(formats[index]);

                TextRun2.MergeSameColor(negative);
                TextRun2.MergeSameColor(trailing);

                info.PrefixTokens = TextRun2.ToTextRuns(negative, result);
                info.Symbol = fillChar;
                info.SuffixTokens = TextRun2.ToTextRuns(trailing, result);
            }
            else
            {
                TextRun2.MergeSameColor(formats);
                var runs = TextRun2.ToTextRuns(formats, result);
                info.PrefixTokens = runs;
            }

            return info;
        }

        public override PaletteColor? GetColor(double value) => color;

        public override PaletteColor? GetColorByName(string text) => color;

        /// <summary>
        /// This section type returns Left for every value, in place of the kind-based alignment
        /// chosen by the base constructor.
        /// </summary>
        public override HorizontalAlignment2 GetAlignmentFor(double value) => HorizontalAlignment2.Left;
    }
}

/*
 * Turns the token list of one number-format section into a formatter object and supplies the
 * default formatting behavior that formatter shares with its subclasses. CreateSection checks the
 * tokens in a fixed order of priority and builds the first section class whose test matches. The
 * base constructor stores the condition, tokens and pattern, asks NumberFormatKindResolver for the
 * section's kind, and derives the default horizontal alignment from that kind. Most base
 * formatting forms funnel into FormatString with an empty string, so a subclass that overrides
 * FormatString or Format changes most other forms at once. EmptySection returns empty output from
 * every form, and FractionSection builds fraction text from the digit counts read out of a parsed
 * format tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    abstract partial class FormatSection : INumberFormatter
    {
        /// <summary>
        /// Token kinds that make a section a DigitPatternFormatter, but only when none of the
        /// earlier checks in CreateSection matched; Percentage, General and Dot are counted here
        /// alongside the digit sequences.
        /// </summary>
        static readonly NumberFormatTokenKind[] PlaceholderKinds = new[]
        {
            NumberFormatTokenKind.Percentage,
            NumberFormatTokenKind.General,
            NumberFormatTokenKind.SharpSequence,
            NumberFormatTokenKind.ZeroSequence,
            NumberFormatTokenKind.Dot,
            NumberFormatTokenKind.QuestionMarkSequence
        };
        /// <summary>
        /// Fixed at construction from Kind: Stretch for the text, date-time and general layout
        /// kinds, and Right for every other kind. GetAlignmentFor returns it unless a subclass
        /// overrides that method.
        /// </summary>
        readonly HorizontalAlignment2 alignment;
        ConditionBase context;
        IReadOnlyList<FormatNode> tokens;
        CellFormatKind kind;
        string pattern;
        /// <summary>
        /// Null until HasText is first read; it then holds the cached result of the Color-token
        /// scan, so the token list is scanned at most once.
        /// </summary>
        bool? hasText;

        public abstract PaletteColor? GetColor(double value);

        public abstract PaletteColor? GetColorByName(string text);

        public virtual bool HasCondition => false;

        public FormatSection()
        {
        }

        public FormatSection(IReadOnlyList<FormatNode> tokens, string pattern, ConditionBase condition)
        {
            this.Context = condition;
            this.Tokens = tokens;
            this.Pattern = pattern;
            // The kind is resolved from the raw token list, and the alignment switch below depends
            // on it, so Kind must be set before the switch runs.
            this.Kind = NumberFormatKindResolver.ResolveKind(tokens);
            switch (this.Kind)
            {
                case CellFormatKind.TextLayout:
                case CellFormatKind.DateTimeLayout:
                case CellFormatKind.GeneralLayout:
                    {
                        this.alignment = HorizontalAlignment2.Stretch;
                        break;
                    }

                default:
                    {
                        this.alignment = HorizontalAlignment2.Right;
                        break;
                    }
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. A section whose single token is Empty
        /// returns before any scan. A section holding an At token becomes a NumericSectionFormat
        /// with literalOnly false, even if it also has date or number tokens. A Slash without any
        /// date or number token gives a FractionNumberFormat. When nothing matches, the section is
        /// literal text, built as NumericSectionFormat with literalOnly true. Only
        /// NumericSectionFormat receives level.
        /// </summary>
        public static FormatSection CreateSection(IReadOnlyList<FormatNode> tokens, string pattern, ConditionBase condition, InvariantFormats formats, int level)
        {
            if (tokens.Count == 1 && tokens[0].Kind == NumberFormatTokenKind.Empty)
            {
                return new EmptySection(tokens, pattern, condition);
            }
            if (tokens.Where(n => n.Kind == NumberFormatTokenKind.At).Any())
            {
                return new NumericSectionFormat(tokens, pattern, condition, false, formats, level);
            }
            if (tokens.Where(n => FormatParsing.IsDateOrNumberToken(n.Kind)).Any())
            {
                return new DateNumberFormatSection(tokens, pattern, condition, formats);
            }
            if (tokens.Where(n => n.Kind == NumberFormatTokenKind.Slash).Any())
            {
                return new FractionNumberFormat(tokens, pattern, condition, formats);
            }
            if (tokens.Where(n => n.Kind == NumberFormatTokenKind.General).Any())
            {
                return new ExcelNumberFormatSection(tokens, pattern, condition, formats);
            }
            if (tokens.Where(n => n.Kind == NumberFormatTokenKind.Scientific).Any())
            {
                return new NumericFormatSection(tokens, pattern, condition, formats);
            }
            if (tokens.Where(n => PlaceholderKinds.Contains(n.Kind)).Any())
            {
                return new DigitPatternFormatter(tokens, pattern, condition, formats);
            }
            // A section made of one DbNumber token plus any number of Color tokens is formatted
            // like a General section.
            if (NumberFormatKindResolver.HasSingleDbNumber(tokens))
            {
                return new ExcelNumberFormatSection(tokens, pattern, condition, formats);
            }

            return new NumericSectionFormat(tokens, pattern, condition, true, formats, level);
        }

        public ConditionBase Context
        {
            get => context;
            private set => context = value;
        }

        public IReadOnlyList<FormatNode> Tokens
        {
            get => tokens;
            protected set => tokens = value;
        }

        public CellFormatKind Kind
        {
            get => kind;
            internal set => kind = value;
        }

        public string Pattern
        {
            get => pattern;
            internal set => pattern = value;
        }

        public virtual ParsedValueKind Sections => ParsedValueKind.Double;

        /// <summary>
        /// True when any token is a Color token; ContainsColor runs on the first read and the
        /// answer is kept in hasText.
        /// </summary>
        public bool HasText
        {
            get
            {
                if (!hasText.HasValue)
                    hasText = ContainsColor();
                return hasText.Value;
            }
        }
        bool ContainsColor()
        {
            foreach (var token in this.Tokens)
            {
                if (token.Kind == NumberFormatTokenKind.Color)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ignores value and formats the empty string through FormatString. One resulting part
        /// gives both the text and the color. No parts gives empty text and no color. More than one
        /// part throws InvalidOperationException, because a single string and color cannot carry
        /// several runs.
        /// </summary>
        public virtual string FormatWithColor(double value, out PaletteColor? color)
        {
            var parts = FormatString(string.Empty).PrefixTokens;
            if (parts.Count == 1)
            {
                color = parts[0].Color;
                return parts[0].Text;
            }
            else if (parts.Count == 0)
            {
                color = default(PaletteColor?);
                return string.Empty;
            }
            else
                throw new InvalidOperationException("Wrong format method was called.");
        }

        /// <summary>
        /// Both value and flag are ignored; the result is FormatPlainText of the empty string,
        /// which the base returns unchanged.
        /// </summary>
        public virtual string FormatWithFlagText(double value, bool flag)
        {
            return this.FormatPlainText(string.Empty);
        }

        public virtual IReadOnlyList<FormatPart2> GetTokens(double value)
        {
            return this.FormatString(string.Empty).PrefixTokens;
        }

        public virtual FormatSymbolInfo Format(double value)
        {
            return this.FormatString(string.Empty);
        }

        // The section kinds override the forms they format differently; by default every form
        // formats as Format(value) does.
        public virtual FormatSymbolInfo FormatWithFlag(double value, bool flag) => this.Format(value);

        public virtual FormatSymbolInfo FormatWithContext(double value, INumberParser parser, double width) => this.Format(value);

        /// <summary>
        /// Joins only the prefix runs of Format(value); suffix runs and the symbol are left out of
        /// the string.
        /// </summary>
        public virtual string FormatText(double value) => this.Format(value).PrefixTokens.JoinSegments();

        public virtual string FormatTextWithContext(double value, INumberParser parser, double width) => this.FormatText(value);

        /// <summary>
        /// The base result is a single run holding text as given, with no color set and no symbol
        /// or suffix runs.
        /// </summary>
        public virtual FormatSymbolInfo FormatString(string text)
        {
            FormatSymbolInfo info = new FormatSymbolInfo();
            info.PrefixTokens = new[] { new FormatPart2() { Text = text }};
            return info;
        }

        public virtual string FormatPlainText(string text)
        {
            return text;
        }

        /// <summary>
        /// The base answers false for every value here, as IsZero and IsNegative below also do.
        /// </summary>
        public virtual bool IsPositive(double value)
        {
            return false;
        }

        public virtual bool IsZero(double value)
        {
            return false;
        }

        public virtual HorizontalAlignment2 GetAlignmentFor(double value) => alignment;

        public virtual bool IsNegative(double value) =>
                false;

        /// <summary>
        /// A single section is its own sub-formatter for every value, and its display kind depends
        /// on neither the value nor the text.
        /// </summary>
        public INumberFormatter GetSubFormatter(double value) => this;

        public CellFormatKind GetDisplayKind(double value) => this.Kind;

        public CellFormatKind GetDisplayKindByText(string text) => this.Kind;

        public virtual bool IsScientific(double value) => false;
    }

    /// <summary>
    /// Formatter for a section whose only token is Empty. Every text form returns the empty string,
    /// every symbol form returns FormatSymbolInfo.Default, and both color lookups return null.
    /// Unlike the base, HasCondition is true here.
    /// </summary>
    class EmptySection : FormatSection
    {
        public override bool HasCondition => true;

        public EmptySection(IReadOnlyList<FormatNode> tokens, string pattern, ConditionBase condition)
            : base(tokens, pattern, condition)
        {
        }

        public override string FormatText(double value)
        {
            return string.Empty;
        }

        public override string FormatWithFlagText(double value, bool flag)
        {
            return string.Empty;
        }

        public override string FormatTextWithContext(double value, INumberParser parser, double extra)
        {
            return string.Empty;
        }

        public override string FormatWithColor(double value, out PaletteColor? color)
        {
            color = null;
            return string.Empty;
        }

        public override IReadOnlyList<FormatPart2> GetTokens(double value)
        {
            return FormatPart2.Empty;
        }

        public override FormatSymbolInfo Format(double value)
        {
            return FormatSymbolInfo.Default;
        }

        public override FormatSymbolInfo FormatWithFlag(double value, bool flag)
        {
            return FormatSymbolInfo.Default;
        }

        public override FormatSymbolInfo FormatWithContext(double value, INumberParser parser, double extra)
        {
            return FormatSymbolInfo.Default;
        }

        public override string FormatPlainText(string text)
        {
            return string.Empty;
        }

        public override FormatSymbolInfo FormatString(string text)
        {
            return FormatSymbolInfo.Default;
        }

        public override ParsedValueKind Sections => ParsedValueKind.Double;

        public override PaletteColor? GetColor(double value)
        {
            return null;
        }

        public override PaletteColor? GetColorByName(string text)
        {
            return null;
        }
    }

    /// <summary>
    /// Built from a parsed format tree rather than a token list. The constructor reads the root's
    /// child nodes by position to find the whole-number digits, the numerator digits, an optional
    /// literal separator, and either a fixed denominator or a denominator digit count.
    /// </summary>
    sealed class FractionSection : NumberFormatSection
    {
        readonly FormatTree tree;
        readonly bool hasWhole;
        readonly int wholeLength;
        readonly string separator;
        /// <summary>
        /// Set only when the last node is not a QuestionMarkSequence; denominatorDigits then stays
        /// 0.
        /// </summary>
        readonly int? fixedDenominator;
        readonly int denominatorDigits;
        readonly int numeratorDigits;
        readonly DigitWriter2 writer;

        public FractionSection(FormatTree tree, InvariantFormats formats)
        {
            this.tree = tree;
            this.Pattern = tree.Text;
            var nodes = tree.Root.ChildNodes;
            var count = nodes.Count;

            // At least one child node is required; the first and last nodes decide whether there
            // is a whole part and how the denominator is found.
            var first = nodes[0];
            var last = nodes[count - 1];
            if (last.Kind == NumberFormatTokenKind.QuestionMarkSequence)
            {
                this.denominatorDigits = last.Span.Count;
            }
            else
            {
                // The last node's text is parsed as an integer; for example, a pattern ending in
                // 16 fixes the denominator at 16. Int32.Parse throws on text that is not a number.
                this.fixedDenominator = Int32.Parse(TextSpanExtensions.GetText(last.Span, this.Pattern));
            }

            this.hasWhole = first.Kind == NumberFormatTokenKind.SharpSequence;
            if (this.hasWhole)
            {
                this.wholeLength = first.Span.Count;
            }

            // The node count selects the layout. With 3 nodes there is no separator, and a leading
            // QuestionMarkSequence gives the numerator width. With 5 nodes the second node is the
            // separator and the third is the numerator. For any other count, numeratorDigits stays
            // 0 and separator stays null.
            switch (count)
            {
                case 3:
                    {
                        if (first.Kind == NumberFormatTokenKind.QuestionMarkSequence)
                        {
                            this.numeratorDigits = first.Span.Count;
                        }

                        break;
                    }

                case 4:
                    {
                        var second = nodes[1];
                        if (first.Kind == NumberFormatTokenKind.ImplicitConstant)
                        {
                            this.separator = TextSpanExtensions.GetText(first.Span, this.Pattern);
                            this.numeratorDigits = second.Span.Count;
                        }
                        else if (second.Kind == NumberFormatTokenKind.ImplicitConstant)
                        {
                            this.separator = TextSpanExtensions.GetText(second.Span, this.Pattern);
                        }
                        else
                        {
                            this.numeratorDigits = second.Span.Count;
                            // With four nodes and no constant among the first two, the first node
                            // is not treated as a whole part, even when it is a SharpSequence.
                            this.hasWhole = false;
                        }

                        break;
                    }

                case 5:
                    {
                        var numerator = nodes[2];
                        this.numeratorDigits = numerator.Span.Count;
                        this.separator = TextSpanExtensions.GetText(nodes[1].Span, this.Pattern);
                        break;
                    }
            }

            var info = formats.i;
            this.writer = new DigitWriter2(info.CurrencyDecimalSeparator, info.CurrencyGroupSeparator);
        }

        public override bool HasText => false;

        public override CellFormatKind Kind => CellFormatKind.ColorizedSections;

        /// <summary>
        /// The parts list starts with one placeholder entry that receives the writer's text at the
        /// end. Padding parts are appended after it or inserted before it, and textIndex follows
        /// the entry that must receive the text.
        /// </summary>
        public override IReadOnlyList<FormatPart2> GetTokens(double value)
        {
            this.writer.u();
            var list = new List<FormatPart2>
            {
                new FormatPart2()
            };
            var parts = list;
            var isNegative = value < 0;
            bool isWholeOnly = false;
            int textIndex = 0;
            // The sign is kept in isNegative, and all digits come from the absolute value; with a
            // whole part, -2.75 gives whole 2 and fraction 0.75.
            var absolute = Math.Abs(value);
            var fraction = absolute;
            var whole = 0d;
            if (this.hasWhole)
            {
                whole = Math.Truncate(absolute);
                fraction -= whole;
                // Only a section with a whole part can take the whole-only path, and only when no
                // fraction remains, as with 3.0.
                isWholeOnly = fraction == 0;
            }

            if (isWholeOnly)
            {
                parts[0] = new FormatPart2();
                // The whole-only result adds the pattern text after the whole digits as a
                // transparent part; with wholeLength 1, that is the pattern from its second
                // character on.
                parts.Add(new FormatPart2()
                {
                    Color = PaletteColor.Transparent,
                    Text = this.tree.Text.Substring(this.wholeLength)
                }
                );

                if (this.hasWhole)
                {
                    // whole is truncated and non-negative, so the 0.1 threshold only separates
                    // zero from values of one or more.
                    if (whole > 0.1)
                    {
                        this.writer.g(whole);
                    }
                    else
                    {
                        this.writer.h('0');
                    }
                }
            }
            else
            {
                int denominator;
                var numerator = 0d;
                if (this.fixedDenominator.HasValue)
                {
                    denominator = this.fixedDenominator.Value;
                    this.writer.w(denominator);
                    if (this.numeratorDigits > 0)
                    {
                        // The numerator is the fraction scaled by the fixed denominator, then
                        // rounded; fraction 0.3 with denominator 16 gives 4.8, rounded to 5.
                        numerator = FractionMath.RoundHalfAwayFromZero(fraction * denominator, 0);
                    }
                }
                else
                {
                    // FractionMath.ToFraction chooses the numerator and denominator within
                    // denominatorDigits. When the count returned for the denominator is below
                    // denominatorDigits, a transparent zero part of the missing length is
                    // appended.
                    FractionMath.ToFraction(fraction, this.denominatorDigits, out uint numeratorValue, out uint denominatorValue);
                    denominator = (int)denominatorValue;
                    numerator = numeratorValue;
                    var written = this.writer.v(denominator);
                    var padding = this.denominatorDigits - written;
                    if (padding > 0)
                    {
                        parts.Add(CreatePadding(padding));
                    }
                }

                this.writer.h('/');

                var padded = false;
                if (this.numeratorDigits > 0)
                {
                    // A numerator beyond one inside either Int32 limit makes the whole method
                    // return null instead of parts.
                    if (numerator < Int32.MinValue + 1 || numerator > Int32.MaxValue - 1)
                        return null;
                    var numeratorLength = this.writer.v((int)numerator);
                    // special handling for zero
                    if (numeratorLength == 0)
                    {
                        this.writer.h(isWholeOnly ? '?' : '0');
                        numeratorLength = 1;
                    }

                    // With numeratorDigits 3 and a one-digit numerator, a two-character
                    // transparent padding part goes to the front. textIndex moves by one because
                    // the text entry shifts right.
                    var missing = this.numeratorDigits - numeratorLength;
                    if (missing > 0)
                    {
                        parts.Insert(0, CreatePadding(missing));
                        textIndex++;
                        padded = true;
                    }
                }
                else if (this.hasWhole)
                {
                    whole = whole + denominator * whole;
                }

                if (this.separator != null)
                {
                    // After numerator padding, the separator becomes its own front part when there
                    // is no whole part. Otherwise the writer's current text is stored in the text
                    // entry, and a new empty front entry receives the separator and the whole
                    // digits.
                    if (padded)
                    {
                        if (!this.hasWhole)
                        {
                            parts.Insert(0, new FormatPart2()
                            {
                                Text = this.separator
                            }
                            );
                            textIndex++;
                        }
                        else
                        {
                            parts[textIndex] = new FormatPart2()
                            {
                                Text = new string(this.writer.x())
                            }
                            ;
                            parts.Insert(0, new FormatPart2());
                            textIndex = 0;
                            this.writer.u();
                            this.writer.t(this.separator);
                        }
                    }
                    else
                    {
                        this.writer.t(this.separator);
                    }
                }

                if (this.hasWhole)
                {
                    if (whole > 0.1)
                    {
                        this.writer.g(whole);
                    }
                    else
                    {
                        // A zero whole part is written as 0 only when the pattern has no numerator
                        // field.
                        if (this.numeratorDigits == 0)
                        {
                            this.writer.h('0');
                        }
                    }
                }
            }

            // The minus sign is written last, after every digit and separator call, and only for
            // negative input.
            if (isNegative)
            {
                this.writer.h('-');
            }

            if (textIndex >= 0)
            {
                parts[textIndex] = new FormatPart2()
                {
                    Text = new string(this.writer.x())
                }
                ;
            }

            return parts;
        }

        /// <summary>
        /// Creates a transparent part of count zeros, used as padding for missing digits.
        /// </summary>
        static FormatPart2 CreatePadding(int count)
        {
            var builder = StringBuilderCache.Acquire(count);
            builder.Append('0', count);
            return new FormatPart2()
            {
                Color = PaletteColor.Transparent,
                Text = StringBuilderCache.ReleaseToString(builder)
            };
        }
    }
}

/*
 * Chooses the date-format builder for a culture and defines the token types used when a format
 * string is split into pieces. FormatResolver caches one builder per InvariantFormats value,
 * picking a Chinese, Japanese or English builder from culture.l. A globalization tag found among
 * the parsed nodes can override that choice with a fresh, uncached builder. DigitPlaceholderToken
 * classifies format-string characters and recognises multi-character identifiers. FormatToken and
 * its subclasses cover literal text, group separators and repeated numeric fields, each located in
 * the source by a TokenSpan; RepeatedFieldToken's two Run methods write one field chosen by an
 * index and hand the updated value back through ref parameters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal class FormatResolver
    {
        /// <summary>
        /// Shared by all threads and keyed by the InvariantFormats value, so that type's equality
        /// decides when two cultures reuse one builder.
        /// </summary>
        private static readonly ConcurrentDictionary<InvariantFormats, IFormatTokenBuilder> specCache = new ConcurrentDictionary<InvariantFormats, IFormatTokenBuilder>();

        internal static IFormatTokenBuilder ResolveByCulture(InvariantFormats culture)
        {
            // On a miss a new builder is built and then offered to GetOrAdd. If another thread
            // added one first, that instance is returned and the new one is dropped, so every
            // caller for a key ends up with the same builder.
            if (!specCache.TryGetValue(culture, out var spec))
            {
                // treat Chinese and Japanese specially
                switch (culture.l)
                {
                    // The switch reads culture.l: "zh" and "ja" get their own builders, and any
                    // other value, including null, falls to EnglishDateFormat.
                    case "zh":
                        // Cached builders are created with HasDecimal set to true.
                        spec = new ChineseDateFormat
                        {
                            HasDecimal = true
                        };
                        break;

                    case "ja":
                        spec = new JapaneseDateFormat
                        {
                            HasDecimal = true
                        };
                        break;

                    default:
                        spec = new EnglishDateFormat
                        {
                            HasDecimal = true
                        };
                        break;
                }
                spec = specCache.GetOrAdd(culture, spec);
            }
            return spec;
        }

        internal static IFormatTokenBuilder ResolveFromTokens(IReadOnlyList<FormatNode> formats, string value, InvariantFormats culture)
        {
            // Only the first node of kind GlobalizationTag counts; any later tag is ignored.
            var dbNum = formats.FirstOrDefault(x => x.Kind == NumberFormatTokenKind.GlobalizationTag);
            // With no tag, the cached per-culture builder is used.
            if (dbNum == null)
                return ResolveByCulture(culture);
            return ResolveFromLocale(value, dbNum, culture);
        }

        internal static IFormatTokenBuilder ResolveFromLocale(string dbNumValue, FormatNode dbNumFormat, InvariantFormats culture)
        {
            // The tag text is cut from value using the node's Span, so value must be the same
            // string the nodes were parsed from.
            var rawDBNum = TextSpanExtensions.GetText(dbNumFormat.Span, dbNumValue);
            // Matching is case-insensitive through ToLowerInvariant, so "[$-ZH-CN]" and "[$-804]"
            // both give a Chinese builder. These builders are created on every call, are not
            // cached, and do not have HasDecimal set.
            switch (rawDBNum.ToLowerInvariant())
            {
                case "[$-409]":
                case "[$-en-us]":
                    return new EnglishDateFormat();

                case "[$-804]":
                case "[$-zh-cn]":
                    return new ChineseDateFormat();

                case "[$-411]":
                case "[$-ja-jp]":
                    return new JapaneseDateFormat();

                // An unrecognised tag falls back to the culture's cached builder.
                default:
                    return ResolveByCulture(culture);
            }
        }
    }

    internal class DigitPlaceholderToken : FormatNode
    {
        /// <summary>
        /// Chars that ClassifyChar reports as true, unless they also start a multi-length
        /// identifier.
        /// </summary>
        private static readonly HashSet<char> isMultiLengthHeadChars = new HashSet<char>("#,.0?;_\"/mdyhs[@*ge\\%");
        /// <summary>
        /// Starts with "aaa"; the static constructor appends every entry of
        /// DateTimeValue.AmPmNames.
        /// </summary>
        private static readonly List<string> multiLengthIdentifiers = new List<string>(new[]
        {
            "aaa",
        });
        /// <summary>
        /// Filled by the static constructor with the first char of each identifier.
        /// </summary>
        private static readonly HashSet<char> multiLengthIdentifierHeads = new HashSet<char>();

        static DigitPlaceholderToken()
        {
            // Order matters: the AmPmNames entries must be in the list before the head set is
            // built from it, and every identifier must be non-empty because identifier[0] is read.
            foreach (var digitFormat in DateTimeValue.AmPmNames)
                multiLengthIdentifiers.Add(digitFormat);
            foreach (var identifier in multiLengthIdentifiers)
                multiLengthIdentifierHeads.Add(identifier[0]);
        }

        /// <summary>
        /// Backing field for the Position property.
        /// </summary>
        private int whiteSpaceWidth;

        public int Position
        {
            get => whiteSpaceWidth;
            set => whiteSpaceWidth = value;
        }

        /// <summary>
        /// The base span gets whiteSpaceWidth as its start and position as its count, and Position
        /// then stores position in whiteSpaceWidth. TokenSpan throws ArgumentOutOfRangeException if
        /// either value is negative.
        /// </summary>
        public DigitPlaceholderToken(int position, int whiteSpaceWidth) : base(new TokenSpan(whiteSpaceWidth, position))
        {
            Position = position;
        }

        public override IReadOnlyList<FormatNode> ChildNodes
        {
            get
            {
                // A placeholder has no children, and the getter returns null rather than an empty
                // list, so callers must check for null.
                return null;
            }
            protected set
            {
                // Assigning children is rejected with NotSupportedException.
                throw new NotSupportedException();
            }
        }

        public override NumberFormatTokenKind Kind
        {
            get
            {
                // Always reports ImplicitConstant, and the setter throws.
                return NumberFormatTokenKind.ImplicitConstant;
            }
            internal set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Three-way result: null when ch starts a multi-length identifier, such as 'a' from "aaa";
        /// otherwise true or false by membership in isMultiLengthHeadChars. The head check runs
        /// first, so it wins for a char that is in both sets.
        /// </summary>
        public static bool? ClassifyChar(char ch)
        {
            if (multiLengthIdentifierHeads.Contains(ch))
                return null;
            return isMultiLengthHeadChars.Contains(ch);
        }

        /// <summary>
        /// Delegates to PrefixMatcher.StartsWithAny with the identifier list, the string and the
        /// position.
        /// </summary>
        public static bool IsExtraToken(string str, int position)
        {
            return PrefixMatcher.StartsWithAny(multiLengthIdentifiers, str, position);
        }
    }

    internal abstract class FormatToken
    {
        TokenSpan span;

        /// <summary>
        /// LiteralToken returns 0 or -1 and SeparatorToken returns -1; RepeatedFieldToken compares
        /// this value with 0 to decide how to place its fill.
        /// </summary>
        public abstract int SignedWidth
        {
            get;
        }

        public abstract void AppendTo(StringBuilder writer);

        public abstract void WriteTo(DigitWriter2 context);

        public abstract void Reset();

        public abstract void Finish();

        public FormatToken(TokenSpan position)
        {
            Span = position;
        }

        public TokenSpan Span
        {
            get { return this.span; }
            private set { this.span = value; }
        }

        public override string ToString()
        {
            // Prints the type name with Start and Last; for example, a span starting at 3 with
            // count 2 shows [3..4].
            return GetType().Name + "[" + Span.Start.ToString() + ".." + Span.Last.ToString() + "]";
        }
    }

    internal class LiteralToken : FormatToken
    {
        private string constant;
        /// <summary>
        /// Set once at construction; it affects only SignedWidth.
        /// </summary>
        private readonly bool whiteSpaceDetected;

        public LiteralToken(TokenSpan position, string constant, bool whiteSpaceDetected = false) : base(position)
        {
            Text = constant;
            this.whiteSpaceDetected = whiteSpaceDetected;
        }

        public string Text
        {
            get { return constant; }
            private set { constant = value; }
        }

        public override int SignedWidth
        {
            get
            {
                // 0 when whitespace was detected, otherwise -1.
                if (whiteSpaceDetected)
                    return 0;
                return -1;
            }
        }

        public override void AppendTo(StringBuilder writer)
        {
            // Appends only the part of Text covered by Span, cut out by
            // TextSpanExtensions.GetText, so Span must lie within Text.
            writer.Append(TextSpanExtensions.GetText(Span, Text));
        }

        public override void Finish()
        {
        }

        public override void WriteTo(DigitWriter2 context)
        {
            // Sends context.t the same slice that AppendTo appends.
            context.t(TextSpanExtensions.GetText(Span, Text));
        }

        public override void Reset()
        {
        }
    }

    internal class SeparatorToken : FormatToken
    {
        private readonly string globalizationTag;

        public SeparatorToken(TokenSpan position, InvariantFormats culture) : base(position)
        {
            // The group separator string is read from culture.i once, at construction.
            globalizationTag = culture.i.GroupSeparator;
        }

        public override int SignedWidth
        {
            get { return -1; }
        }

        public override void Finish()
        {
        }

        public override void AppendTo(StringBuilder writer)
        {
            // AppendTo writes the captured separator text, while WriteTo calls context.i() and
            // passes it nothing.
            writer.Append(globalizationTag);
        }

        public override void WriteTo(DigitWriter2 context)
        {
            context.i();
        }

        public override void Reset()
        {
        }
    }

    internal abstract class RepeatedFieldToken<T> : FormatToken where T : INumberFormatter
    {
        protected readonly int minWidth;
        protected readonly bool isRepeating;
        protected readonly T calendar;
        /// <summary>
        /// Start position given to every DigitWriter call. It is never assigned in this class, so
        /// it stays 0 unless a subclass sets it.
        /// </summary>
        protected int index;

        public RepeatedFieldToken(TokenSpan position, T info, bool elapsed) : base(position)
        {
            // The minimum width is the length of the source span; a span of count 3 gives minWidth
            // 3.
            minWidth = position.Count;
            this.calendar = info;
            this.isRepeating = elapsed;
        }

        /// <summary>
        /// Appends one field to a StringBuilder. i picks dPartValue with dInfo for 0, mPartValue
        /// with mInfo for 1, and yPartValue with yInfo for 2; any other i throws
        /// InvalidOperationException before anything is written. The value returned by the last
        /// DigitWriter call is stored back into the chosen ref argument, so a later call for the
        /// same field continues from it.
        /// </summary>
        protected void AppendRun(StringBuilder writer, bool leftpad, int i, ref int dPartValue, ref int mPartValue, ref int yPartValue, bool usesWhiteSpace, char[] negative, IReadOnlyList<int> dInfo, IReadOnlyList<int> mInfo, IReadOnlyList<int> yInfo)
        {
            int value = 0;
            IReadOnlyList<int> list = null;
            int count = 0;
            var toShrink = false;
            switch (i)
            {
                case 0:
                    value = dPartValue;
                    list = dInfo;
                    break;

                case 1:
                    value = mPartValue;
                    list = mInfo;
                    // Only the month and year selectors take the shrink path, which places fill
                    // according to SignedWidth.
                    toShrink = true;
                    break;

                case 2:
                    value = yPartValue;
                    list = yInfo;
                    toShrink = true;
                    break;

                default:
                    throw new InvalidOperationException();
            }
            count = list.Count;

            if (toShrink)
            {
                int padWidth = minWidth;
                int headPad = 0;
                // With a non-negative SignedWidth, headPad is minWidth minus that width and the
                // trailing fill width becomes index; for example, minWidth 4 and SignedWidth 1
                // give headPad 3. A negative SignedWidth such as -1 leaves headPad at 0 and
                // padWidth at minWidth.
                if (SignedWidth >= 0)
                {
                    headPad = minWidth - SignedWidth;
                    padWidth = index;
                }

                // For the month, the head fill, when headPad is positive, comes before the digits,
                // and the left fill comes after them.
                if (i == 1)
                {
                    // month
                    if (headPad > 0)
                        DigitWriter.AppendFill(writer, index, minWidth, negative);

                    value = DigitWriter.AppendDigits(writer, index, value, negative, list);
                    if (this.isRepeating)
                    {
                        // When repeating, a second AppendDigits covers the list entries still
                        // left: with 5 entries and a returned value of 3, it runs with 2.
                        int tailRawPad = count - value;
                        if (tailRawPad > 0)
                            value = DigitWriter.AppendDigits(writer, tailRawPad, value, negative, list);
                    }

                    if (headPad <= 0 && leftpad)
                        DigitWriter.AppendFill(writer, index, padWidth, negative);
                }
                else
                {
                    // day/year
                    if (headPad <= 0 && leftpad)
                        DigitWriter.AppendFill(writer, index, padWidth, negative);

                    // For the year the order is reversed: left fill first, then the digits, then
                    // the head fill.
                    value = DigitWriter.AppendDigits(writer, index, value, negative, list);
                    if (this.isRepeating)
                    {
                        int tailRawPad = count - value;
                        if (tailRawPad > 0)
                            value = DigitWriter.AppendDigits(writer, tailRawPad, value, negative, list);
                    }

                    if (headPad > 0)
                        DigitWriter.AppendFill(writer, index, minWidth, negative);
                }
            }
            else
            {
                // The day selector ignores SignedWidth and, when leftpad is set, fills to minWidth
                // after the digits.
                value = DigitWriter.AppendDigits(writer, index, value, negative, list);
                if (this.isRepeating)
                {
                    int tailRawPad = count - value;
                    if (tailRawPad > 0)
                        value = DigitWriter.AppendDigits(writer, tailRawPad, value, negative, list);
                }
                if (leftpad)
                    DigitWriter.AppendFill(writer, index, minWidth, negative);
            }

            switch (i)
            {
                case 0:
                    dPartValue = value;
                    break;

                case 1:
                    mPartValue = value;
                    break;

                case 2:
                    yPartValue = value;
                    break;
            }
        }

        /// <summary>
        /// Uses the same selection and write-back as AppendRun but writes through DigitWriter2 and
        /// has no shrink step. It writes digits from index, then a second run of count - value when
        /// repeating, then a fill to minWidth when leftpad is set.
        /// </summary>
        protected void WriteRun(DigitWriter2 writer, bool leftpad, int i, ref int dPartValue, ref int mPartValue, ref int yPartValue, bool usesWhiteSpace, char[] negative, IReadOnlyList<int> dInfo, IReadOnlyList<int> mInfo, IReadOnlyList<int> yInfo)
        {
            int value = 0;
            IReadOnlyList<int> list = null;
            int count = 0;
            switch (i)
            {
                case 0:
                    value = dPartValue;
                    list = dInfo;
                    break;

                case 1:
                    value = mPartValue;
                    list = mInfo;
                    break;

                case 2:
                    value = yPartValue;
                    list = yInfo;
                    break;

                default:
                    throw new InvalidOperationException();
            }
            count = list.Count;

            {
                value = DigitWriter.WriteDigits(writer, index, value, usesWhiteSpace, list, negative);
            }

            if (this.isRepeating)
            {
                // rest counts the list entries not yet consumed; nothing more is written when it
                // is 0 or negative.
                int rest = count - value;
                if (rest > 0)
                    value = DigitWriter.WriteDigits(writer, rest, value, usesWhiteSpace, list, negative);
            }

            if (leftpad)
                DigitWriter.WriteFill(writer, index, minWidth, usesWhiteSpace, negative);

            switch (i)
            {
                case 0:
                    dPartValue = value;
                    break;

                case 1:
                    mPartValue = value;
                    break;

                case 2:
                    yPartValue = value;
                    break;
            }
        }
    }

    internal class TokenSpan
    {
        private int start;
        private int count;

        public TokenSpan(int start, int count)
        {
            // A negative start or count throws ArgumentOutOfRangeException; zero is allowed and
            // gives an empty span.
            if (start < 0)
                throw new ArgumentOutOfRangeException("startIndex");
            if (count < 0)
                throw new ArgumentOutOfRangeException("length");
            Start = start;
            Count = count;
        }

        public int Start
        {
            get { return this.start; }
            // The setters are internal, so other code in the assembly can change a span after
            // construction without the negative checks.
            internal set { this.start = value; }
        }

        public int Count
        {
            get { return this.count; }
            internal set { this.count = value; }
        }

        public int End
        {
            // End is exclusive: start 2 with count 3 gives End 5.
            get { return Start + Count; }
        }

        public int Last
        {
            // Last is the final covered position and stays at Start for an empty span: start 4
            // with count 0 gives End 4, End - 1 is 3, so Last is 4.
            get { return System.Math.Max(Start, End - 1); }
        }
    }
}

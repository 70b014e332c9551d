/*
 * Parses number-format strings into node trees and renders cell values through the formatters
 * built from them. The TokenSpan helpers cut pieces out of the source text by start and count. In
 * the tree, RootNode and SectionNode hold child lists and TokenNode and KindNode are leaves;
 * SplitSections regroups a root's flat children into sections split at semicolons.
 * NumberFormatFactory parses a format once and offers the tree to each SectionFactory in turn.
 * ValueFormatter2 wraps the first formatter that accepts it, and FormatRenderer joins, measures
 * and may replace the output with '#' fill. DateTimeValue turns serial day numbers into date and
 * time parts.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal static class TextSpanExtensions
    {
        /// <summary>
        /// Returns the characters the span covers. A zero count gives an empty string without
        /// reading the text; otherwise Substring throws if the span runs past the end of the text.
        /// </summary>
        public static string GetText(this TokenSpan span, string text)
        {
            if (span.Count == 0)
                return string.Empty;

            var byteCount = span.Count;

            return text.Substring(span.Start, byteCount);
        }

        /// <summary>
        /// Returns the span's text after skipping offset characters, so the result length is Count
        /// minus offset. For example, Start 2, Count 5 and offset 1 read Substring(3, 4). The
        /// offset must stay between 0 and Count, or Substring throws.
        /// </summary>
        public static string GetTextFrom(this TokenSpan span, string text, int offset)
        {
            if (span.Count == 0)
                return string.Empty;

            var byteCount = span.Count - offset;

            return text.Substring(span.Start + offset, byteCount);
        }

        /// <summary>
        /// Reads length characters starting offset characters into the span. The length is used as
        /// given and is not clipped to the span; only a zero Count short-circuits to empty.
        /// </summary>
        public static string GetTextSlice(this TokenSpan span, string text, int offset, int length)
        {
            if (span.Count == 0)
                return string.Empty;

            var byteCount = length;

            return text.Substring(span.Start + offset, byteCount);
        }

        /// <summary>
        /// Drops the first and last character of the span. For example, a span at Start 5 with
        /// Count 4 reads Substring(6, 2). Spans of two characters or fewer give an empty string.
        /// </summary>
        public static string GetInnerText(this TokenSpan span, string text)
        {
            if (span.Count <= 2)
                return string.Empty;

            var byteCount = span.Count - 2;

            return text.Substring(span.Start + 1, byteCount);
        }

        public static bool IsBeforeOrOverlapping(this TokenSpan span, TokenSpan other)
        {
            // True when this span starts at or before the other's Last, or ends at or before the
            // other's Start.
            return span.Start <= other.Last || span.Last <= other.Start;
        }

        /// <summary>
        /// Scans forward from two characters past Start for a '-' and looks at no more than Count
        /// minus 3 characters. It returns a span that starts at Start + 2 and counts the characters
        /// before the dash, or all the characters scanned if there is no dash. For example, over
        /// "[$ab-12]" with Start 0 and Count 8, it checks indexes 2 and 3 and stops at index 4,
        /// returning (2, 2) over "ab". Spans shorter than four characters give a count of 0.
        /// </summary>
        public static TokenSpan FindSeparator(this TokenSpan span, string text)
        {
            var j = span.Start + 2;
            var l = span.Count;
            var i = 0;
            var maxlen = l > 3 ? l - 3 : 0;

            while (i < maxlen)
            {
                if (text[j + i] == '-')
                {
                    break;
                }
                i++;
            }

            l = i;

            return new TokenSpan(j, l);
        }

        public static TokenSpan SliceSpan(this TokenSpan span, int offset, int length)
        {
            // The new start is not checked against the span's end. Only the resulting length is
            // clamped, to between 0 and the characters left, so Start 10, Count 5, offset 2 and
            // length 10 give (12, 3).
            var j = span.Start + offset;
            var l = span.Count - offset;
            l = Math.Max(0, Math.Min(l, length));
            return new TokenSpan(j, l);
        }

        public static TokenSpan SkipChars(this TokenSpan span, int offset)
        {
            // Moves the start forward and clamps the length at zero. For example, Start 10, Count
            // 5 and offset 7 give (17, 0), an empty span just past the end.
            var j = span.Start + offset;
            var l = span.Count - offset;
            l = Math.Max(0, l);
            return new TokenSpan(j, l);
        }
    }

    /// <summary>
    /// Base of the format tree: each node keeps the span of source text it came from. Leaves report
    /// null ChildNodes, which EnumerateBreadthFirst relies on to stop descending.
    /// </summary>
    internal abstract class FormatNode
    {
        private TokenSpan span;
        public abstract IReadOnlyList<FormatNode> ChildNodes { get; protected set; }
        public abstract NumberFormatTokenKind Kind { get; internal set; }

        public FormatNode(TokenSpan span)
        {
            this.span = span;
        }

        public TokenSpan Span
        {
            get { return this.span; }
            internal set { this.span = value; }
        }

        public bool IsPlaceholder
        {
            get
            {
                // Accepts kind values 30 through 49, the same range FormatParsing.IsNumericToken
                // uses; changing the enum order changes both.
                return (int)this.Kind > 29 && (int)this.Kind < 50;
            }
        }
    }

    /// <summary>
    /// Its span runs from 0 to the length of the whole format text. Its public Span hides the base
    /// TokenSpan with the child list, so through a RootNode reference Span is the list, while
    /// through a FormatNode reference it is still the TokenSpan.
    /// </summary>
    internal class RootNode : FormatNode
    {
        private List<FormatNode> nodes;

        public RootNode(int length) : base(new TokenSpan(0, length))
        {
            // Assigns the hiding list property, not the base TokenSpan set by the base
            // constructor.
            this.Span = new List<FormatNode>();
        }

        public new List<FormatNode> Span
        {
            get { return this.nodes; }
            private set { this.nodes = value; }
        }

        public override IReadOnlyList<FormatNode> ChildNodes
        {
            get { return this.Span; }
            // The setter throws, so children can only be changed by editing the list returned by
            // Span.
            protected set { throw new NotSupportedException(); }
        }

        public override NumberFormatTokenKind Kind
        {
            get { return NumberFormatTokenKind.Root; }
            internal set { throw new NotSupportedException(); }
        }
    }

    /// <summary>
    /// Same layout as RootNode: Span here is the child list that SplitSections fills, and the base
    /// TokenSpan records where the section lies in the text.
    /// </summary>
    internal class SectionNode : FormatNode
    {
        private List<FormatNode> nodes;

        public SectionNode(TokenSpan span) : base(span)
        {
            this.Span = new List<FormatNode>();
        }

        public override NumberFormatTokenKind Kind
        {
            get { return NumberFormatTokenKind.Section; }
            internal set { throw new NotSupportedException(); }
        }

        public new List<FormatNode> Span
        {
            get { return this.nodes; }
            private set { this.nodes = value; }
        }

        public override IReadOnlyList<FormatNode> ChildNodes
        {
            get { return this.Span; }
            protected set { throw new NotSupportedException(); }
        }
    }

    internal class TokenNode : FormatNode
    {
        private NumberFormatTokenKind kind;

        public TokenNode(int start, int length, NumberFormatTokenKind kind) : base(new TokenSpan(start, length))
        {
            // A kind whose value is 0 throws ArgumentOutOfRangeException. KindNode has no such
            // check.
            if ((int)kind == 0)
            {
                throw new ArgumentOutOfRangeException("syntaxKind");
            }

            this.Kind = kind;
        }

        public override NumberFormatTokenKind Kind
        {
            get { return this.kind; }
            internal set { this.kind = value; }
        }

        public override IReadOnlyList<FormatNode> ChildNodes
        {
            get { return null; }
            protected set { throw new NotSupportedException(); }
        }
    }

    internal class KindNode : FormatNode
    {
        private NumberFormatTokenKind kind;

        /// <summary>
        /// The two-argument form is for one-character tokens: the span length defaults to 1.
        /// </summary>
        public KindNode(NumberFormatTokenKind kind, int start) : this(kind, start, 1)
        {
        }

        public KindNode(NumberFormatTokenKind kind, int start, int length) : base(new TokenSpan(start, length))
        {
            this.Kind = kind;
        }

        public override NumberFormatTokenKind Kind
        {
            get { return this.kind; }
            internal set { this.kind = value; }
        }

        public override IReadOnlyList<FormatNode> ChildNodes
        {
            get { return null; }
            protected set { throw new NotSupportedException(); }
        }
    }

    internal abstract class FormatTree
    {
        private string text;
        public string Text
        {
            get { return this.text; }
            protected set { this.text = value; }
        }

        private FormatNode root;
        public FormatNode Root
        {
            get { return this.root; }
            protected set { this.root = value; }
        }

        public FormatTree(string text, FormatNode root)
        {
            this.Text = text;
            this.Root = root;
        }

        /// <summary>
        /// Lazy breadth-first walk: it yields the root, then every section and semicolon under it,
        /// then their tokens, level by level. Leaves return null ChildNodes and add nothing to the
        /// queue. Each node's children are queued only after the caller has resumed past that node.
        /// </summary>
        public IEnumerable<FormatNode> EnumerateBreadthFirst()
        {
            var queue = new Queue<FormatNode>();

            queue.Enqueue(this.Root);

            while (queue.Count > 0)
            {
                var syntaxNode = queue.Dequeue();

                yield return syntaxNode;

                if (syntaxNode.ChildNodes != null)
                {
                    foreach (var next in syntaxNode.ChildNodes)
                    {
                        queue.Enqueue(next);
                    }
                }
            }
        }
    }

    internal class ParsedFormatTree : FormatTree
    {
        public ParsedFormatTree(string text, FormatNode root) : base(text, root)
        {
        }

        public static FormatTree Parse(string text)
        {
            // Null or empty text gives null rather than a tree; all other text goes to
            // NumberFormatParser.ParseFormat.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            return Parsers.NumberFormatParser.ParseFormat(text);
        }
    }

    internal static class FormatParsing
    {
        public static bool IsDateToken(this NumberFormatTokenKind kind)
        {
            // Date kinds are the values 24 through 27.
            return (int)kind > 23 && (int)kind < 28;
        }

        public static bool IsNumberToken(this NumberFormatTokenKind kind)
        {
            // Number kinds are 35 through 48, a strict subset of the 30 to 49 numeric range below.
            // Every number token is therefore also numeric.
            return (int)kind > 34 && (int)kind < 49;
        }

        public static bool IsNumericToken(this NumberFormatTokenKind kind)
        {
            return (int)kind > 29 && (int)kind < 50;
        }

        public static bool IsDateOrNumberToken(this NumberFormatTokenKind kind)
        {
            return IsNumberToken(kind) || IsDateToken(kind);
        }

        public static bool IsElapsedTimeToken(this NumberFormatTokenKind kind)
        {
            // Only the three Total kinds count as elapsed time; these are the kinds
            // ElapsedTimeKinds produces for bracketed h, m and s.
            bool result = false;
            switch (kind)
            {
                case NumberFormatTokenKind.TotalHours:
                case NumberFormatTokenKind.TotalMinutes:
                case NumberFormatTokenKind.TotalSeconds:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Regroups the root's flat children into alternating sections and semicolons. Each
        /// Semicolon closes a SectionNode holding the children since the previous semicolon, and
        /// the semicolon stays at root level after it. A final section is always added, even when
        /// empty, so n semicolons give n + 1 sections. A section's span starts at the End of the
        /// previous semicolon (0 for the first), and its length is the sum of its children's
        /// counts. For example, children "0", ";" (End 2) and "@" become Section(0,1){0}, ";",
        /// Section(2,1){@}.
        /// </summary>
        internal static void SplitSections(RootNode root)
        {
            // This is the same list object as root.Span, because ChildNodes returns it. That is
            // why the result is built in a separate list.
            var sourceList = root.ChildNodes;
            var start = 0;
            var length = 0;
            int start2 = 0;

            var destinationList = new List<FormatNode>(7);

            int count = sourceList.Count;
            for (var i = 0; i < count; i++)
            {
                var element = sourceList[i];

                if (element.Kind == NumberFormatTokenKind.Semicolon)
                {
                    var en = new SectionNode(new TokenSpan(start2, length));

                    for (var j = start; j < i; j++)
                    {
                        en.Span.Add(sourceList[j]);
                    }
                    destinationList.Add(en);
                    destinationList.Add(element);

                    // The next section's start comes from the semicolon's End, so characters not
                    // covered by any child node still shift later sections correctly.
                    start2 = element.Span.End;
                    start = i + 1;
                    length = 0;
                }
                else
                {
                    length += element.Span.Count;
                }
            }

            var @en2 = new SectionNode(new TokenSpan(start2, length));

            for (var j = start; j < count; j++)
            {
                @en2.Span.Add(sourceList[j]);
            }
            destinationList.Add(@en2);

            // Clearing only after the loop matters: clearing first would empty sourceList before
            // it was read. The sections keep their own references to the moved children.
            root.Span.Clear();
            root.Span.AddRange(destinationList);
        }

        /// <summary>
        /// Keyed by the character right after '['. Dictionary lookups are case-sensitive, so only
        /// lowercase h, m and s take the elapsed-time path.
        /// </summary>
        private static readonly Dictionary<char, NumberFormatTokenKind> ElapsedTimeKinds = new Dictionary<char, NumberFormatTokenKind>() { { 'h', NumberFormatTokenKind.TotalHours }, { 'm', NumberFormatTokenKind.TotalMinutes }, { 's', NumberFormatTokenKind.TotalSeconds } };

        private static readonly string[] ColorNames = new string[] { "[black]", "[blue]", "[cyan]", "[green]", "[magenta]", "[red]", "[white]", "[yellow]" };

        /// <summary>
        /// Returns the token kind at index and its length, with -1 for an unrecognized token.
        /// Bracketed elapsed time needs at least three characters from index. It also needs a
        /// repeated h, m or s closed by ']': "[hh]" gives TotalHours with length 4, and "[h]" gives
        /// length 3. Any other character, or reaching the end of the text without ']', falls
        /// through to color and DBNum parsing. Text too short for the elapsed check goes there
        /// directly.
        /// </summary>
        internal static NumberFormatTokenKind ParseBracketToken(string text, int index, out int length)
        {
            if (index + 2 < text.Length && text[index] == '[')
            {
                var closingDelimiter = text[index + 1];

                var timeSyntaxKind = NumberFormatTokenKind.Unknown;

                if (ElapsedTimeKinds.ContainsKey(closingDelimiter))
                {
                    timeSyntaxKind = ElapsedTimeKinds[closingDelimiter];
                }
                else
                {
                    length = -1;
                    return ParseColorOrDbNumToken(text, index, out length);
                }

                // The scan starts at index + 2 because index is '[' and index + 1 is the letter
                // already looked up.
                for (var i = index + 2; i < text.Length; i++)
                {
                    var ch = text[i];
                    if (ch != closingDelimiter)
                    {
                        if (ch != ']')
                        {
                            break;
                        }
                        else
                        {
                            // The length includes both brackets. For "[mmm]" at index 0, ']' is at
                            // 4, so the length is 5.
                            length = i - index + 1;
                            return timeSyntaxKind;
                        }
                    }
                }
            }
            length = -1;
            return ParseColorOrDbNumToken(text, index, out length);
        }

        /// <summary>
        /// Tries three forms in order: "[color" with one or two digits, a bracketed color name from
        /// ColorNames, then "[dbnum" with one digit. If nothing matches, it returns Unknown with
        /// length -1.
        /// </summary>
        private static NumberFormatTokenKind ParseColorOrDbNumToken(string text, int index, out int length)
        {
            if (!string.IsNullOrEmpty(PrefixMatcher.MatchAny(new[] { "[color" }, text, index)))
            {
                // Seven is "[color" plus one character for the closing bracket; each digit read
                // adds one more. So "[color12]" gives length 9.
                length = 7;
                index += 6;
                // When "[color" ends the text, this test fails and the code falls through to the
                // name and dbnum checks.
                if (index < text.Length)
                {
                    int colorDigits = 0;
                    if (Char.IsDigit(text[index]))
                    {
                        length++;
                        // format is [Color<digits>], range is [Color1] to [Color56]
                        colorDigits = text[index] - (int)'0';
                        if (index + 1 < text.Length && Char.IsDigit(text[index + 1]))
                        {
                            length++;
                            colorDigits *= 10;
                            colorDigits += text[index + 1] - (int)'0';
                        }
                        // Only 1 through 56 are accepted. "[color0]" and "[color57]" give Unknown
                        // with length -1 instead of falling back to the name list.
                        if (colorDigits > 0 && colorDigits <= 56)
                        {
                            return NumberFormatTokenKind.Color;
                        }
                        else
                        {
                            length = -1;
                            return NumberFormatTokenKind.Unknown;
                        }
                    }
                    else
                    {
                        length = -1;
                        return NumberFormatTokenKind.Unknown;
                    }
                }
            }
            // On a match the length is that of the matched name, so "[red]" gives 5.
            var @string = PrefixMatcher.MatchAny(ColorNames, text, index);
            if (@string != null)
            {
                length = @string.Length;
                return NumberFormatTokenKind.Color;
            }
            else
            {
                // This checks the text at index only, and accepts only
                // "[dbnum" followed by exactly one digit and ']', which is 8 characters.
                var dbnum = string.CompareOrdinal(text, index, "[dbnum", 0, 6) == 0 ? index : -1;
                // The ordinal comparison is case-sensitive. The length test keeps indexes 6 and 7
                // inside the text before they are read, so "[dbnum1]" gives DbNumber with length
                // 8.
                if (dbnum >= 0 && text.Length >= dbnum + 8 && Char.IsDigit(text[6 + dbnum]) && text[7 + dbnum] == ']')
                {
                    length = 8;
                    return NumberFormatTokenKind.DbNumber;
                }
            }

            length = -1;
            return NumberFormatTokenKind.Unknown;
        }
    }

    internal static class FormatModeExtensions
    {
        public static bool IsNumericMode(this CellFormatKind mode)
        {
            // Only the zero kind and DateOrText count as non-numeric; Dynamic and every other kind
            // return true.
            if (mode == 0 || mode == CellFormatKind.DateOrText)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Holds a DateTime and a TimeSpan made from a spreadsheet serial. When HasExplicitParts is
    /// set, Year, Month, Day and DayOfWeek come from the stored fields instead of dateValue. This
    /// lets it show a day 0 or 29 February 1900, neither of which a DateTime can hold.
    /// </summary>
    internal struct DateTimeValue
    {
        private DateTime dateValue;
        private TimeSpan timeValue;
        private bool hasExplicitParts;

        /// <summary>
        /// Three designator pairs set once by the static constructor. The AmPmNames getter returns
        /// this array itself, not a copy.
        /// </summary>
        private static string[] amPmNames;

        private int year;
        private int month;
        private int day;
        private System.DayOfWeek dayOfWeek;

        public DateTime DateValue
        {
            get { return this.dateValue; }
        }

        public TimeSpan TimeValue
        {
            get { return this.timeValue; }
        }

        public bool HasExplicitParts
        {
            get { return this.hasExplicitParts; }
            private set { this.hasExplicitParts = value; }
        }

        internal static string[] AmPmNames
        {
            get { return amPmNames; }
            private set { amPmNames = value; }
        }

        static DateTimeValue()
        {
            AmPmNames = new string[] { "am/pm", "a/p", "上午/下午" };
        }

        private DateTimeValue(DateTime date, TimeSpan time)
        {
            // Zeroes every field first, so the part fields and HasExplicitParts start at their
            // defaults before the date and time are stored.
            this = new DateTimeValue();
            this.dateValue = date;
            this.timeValue = time;
        }

        /// <summary>Gets the year component of the date represented by this instance, using the adjusted calendar rule.</summary>
        /// <returns>The year, between 0 and 9999.</returns>
        public int Year
        {
            get
            {
                if (HasExplicitParts)
                {
                    return this.year;
                }
                return this.dateValue.Year;
            }
            private set { this.year = value; }
        }

        /// <summary>Gets the month component of the date represented by this instance, using the adjusted calendar rule.</summary>
        /// <returns>The month, between 1 and 12.</returns>
        public int Month
        {
            get
            {
                if (HasExplicitParts)
                {
                    return this.month;
                }
                return this.dateValue.Month;
            }
            private set { this.month = value; }
        }

        /// <summary>Gets the day of the month represented by this instance, using the adjusted calendar rule.</summary>
        /// <returns>The day component, expressed as a value between 1 and 31.</returns>
        public int Day
        {
            get
            {
                if (HasExplicitParts)
                {
                    return this.day;
                }
                return this.dateValue.Day;
            }
            private set { this.day = value; }
        }

        /// <summary>Gets the day of the week represented by this instance, using the adjusted calendar rule.</summary>
        /// <returns>An enumerated constant that indicates the day of the week of this <see cref="T:System.DateTime" /> value.</returns>
        public System.DayOfWeek DayOfWeek
        {
            get
            {
                if (HasExplicitParts)
                {
                    return this.dayOfWeek;
                }
                return this.dateValue.DayOfWeek;
            }
            private set { this.dayOfWeek = value; }
        }

        /// <summary>Gets the number of whole and fractional days represented by the current <see cref="T:System.TimeSpan" /> structure.</summary>
        /// <returns>The number of whole and fractional days represented by the current <see cref="T:System.TimeSpan" /> structure.</returns>
        public double TotalDays { get => this.timeValue.TotalDays; }

        /// <summary>Gets the number of whole and fractional hours represented by the current <see cref="T:System.TimeSpan" /> structure.</summary>
        /// <returns>The number of whole and fractional hours represented by the current <see cref="T:System.TimeSpan" /> structure.</returns>
        public double TotalHours
        {
            get { return this.timeValue.TotalHours; }
        }

        /// <summary>Gets the value of the current <see cref="T:System.TimeSpan" /> structure expressed in whole and fractional minutes.</summary>
        /// <returns>The total number of whole and fractional minutes represented by the current <see cref="T:System.TimeSpan" /> structure.</returns>
        public double TotalMinutes
        {
            get { return this.timeValue.TotalMinutes; }
        }

        /// <summary>Gets the value of the current <see cref="T:System.TimeSpan" /> structure expressed in whole and fractional seconds.</summary>
        /// <returns>The total number of whole and fractional seconds represented by the current <see cref="T:System.TimeSpan" /> structure.</returns>
        public double TotalSeconds
        {
            get { return this.timeValue.TotalSeconds; }
        }

        /// <summary>Gets the hours component of the time interval represented by the current <see cref="T:System.TimeSpan" /> structure.</summary>
        /// <returns>The hour component of the current <see cref="T:System.TimeSpan" /> structure. The return value ranges from -23 through 23.</returns>
        public int Hours { get => this.timeValue.Hours; }

        /// <summary>Gets the minutes component of the time interval represented by the current <see cref="T:System.TimeSpan" /> structure.</summary>
        /// <returns>The minute component of the current <see cref="T:System.TimeSpan" /> structure. The return value ranges from -59 through 59.</returns>
        public int Minutes { get => this.timeValue.Minutes; }

        /// <summary>Gets the seconds component of the time interval represented by the current <see cref="T:System.TimeSpan" /> structure.</summary>
        /// <returns>The second component of the current <see cref="T:System.TimeSpan" /> structure. The return value ranges from -59 through 59.</returns>
        public int Seconds { get => this.timeValue.Seconds; }

        /// <summary>Gets the milliseconds component of the time interval represented by the current <see cref="T:System.TimeSpan" /> structure.</summary>
        /// <returns>The millisecond component of the current <see cref="T:System.TimeSpan" /> structure. The return value ranges from -999 through 999.</returns>
        public int Milliseconds { get => this.timeValue.Milliseconds; }

        private void AdvanceDay()
        {
            // Runs only while HasExplicitParts is set, which only TryFromSerial1900 turns on, for
            // 1900 dates in January or February. The month end is 31 for month 1 and 29 otherwise.
            // Day 31 of month 1 becomes day 1 of month 2.
            bool isLeap = this.Month == 1;
            if (this.Day < (isLeap ? 31 : 29))
            {
                this.Day++;
            }
            else
            {
                this.Day = 1;
                this.Month++;
                // Stepping past 29 February leaves month 3. From then on the getters read
                // dateValue instead of the explicit fields.
                if (this.Month == 3)
                {
                    this.HasExplicitParts = false;
                }
            }
        }

        /// <summary>
        /// Rounds the stored time to digit places, working in seconds: milliseconds are divided by
        /// 1000, rounded by FractionMath.RoundHalfAwayFromZero, then scaled back. If this changes
        /// the whole-day count, the date moves forward one day. For example, 0.6 s before midnight
        /// rounded with digit 0 lands on the next day. A DateTime built from Year, Month and Day
        /// has no time of day before AddDays.
        /// </summary>
        public void RoundElapsed(int digit)
        {
            int prevDay = (int)this.TotalDays;
            var roundedTime = TimeSpan.FromMilliseconds(FractionMath.RoundHalfAwayFromZero(this.timeValue.TotalMilliseconds / 1000, digit) * 1000);
            var currDay = (int)roundedTime.TotalDays;
            if (currDay != prevDay)
            {
                if (this.HasExplicitParts)
                {
                    AdvanceDay();
                }
                else
                {
                    var myDateTime = new DateTime((int)this.Year, (int)this.Month, (int)this.Day);
                    myDateTime = myDateTime.AddDays(1.0);
                    this.dateValue = myDateTime;
                }
            }

            this.timeValue = roundedTime;
        }

        /// <summary>
        /// Serials from 0 up to 61 get explicit parts that count days the 1900 way; negatives fail;
        /// 61 and above use the plain OLE conversion. For example, serial 0 becomes day 0 of
        /// January 1900. Serials 1 through 31 become January 1 through 31, serial 59 becomes 28
        /// February, and serial 60 becomes 29 February. A failed TryConvertOADate gives false and a
        /// default value.
        /// </summary>
        public static bool TryFromSerial1900(double serial, out DateTimeValue result)
        {
            if (serial < 61.0)
            {
                if (serial < 0.0)
                {
                    result = new DateTimeValue();
                    return false;
                }
                long timeticks;
                if (OleDateConverter.TryConvertOADate(serial, out timeticks))
                {
                    var initDate = new DateTime((long)timeticks, DateTimeKind.Unspecified);
                    // The TimeSpan spans the whole serial, not just the time of day. For serial
                    // 1.25, TotalHours is 30 while Hours is 6.
                    var initTime = TimeSpan.FromDays(serial);

                    var resDat = new DateTimeValue();

                    if (initDate.Year == 1899)
                    {
                        // 30 December 1899 means serial below 1. It jumps two days to 1 January
                        // 1900 and records Day 0, so Year and Month read 1900 and 1.
                        if (initDate.Day == 30)
                        {
                            initDate = initDate.AddDays(2.0);
                            resDat.Day = 0;
                        }
                        else
                        {
                            initDate = initDate.AddDays(1.0);
                            resDat.Day = initDate.Day;
                        }
                    }
                    else if (initDate.Month == 2 && initDate.Day == 28)
                    {
                        resDat.Day = 29;
                    }
                    else
                    {
                        // Other serials below 61 read one day behind the 1900 count, so the date
                        // is pushed forward by one. For example, serial 59 converts to 27 February
                        // and becomes 28 February.
                        initDate = initDate.AddDays(1.0);
                        resDat.Day = initDate.Day;
                    }

                    resDat.Year = initDate.Year;
                    resDat.Month = initDate.Month;
                    // The integer part of serial + 6, modulo 7, as a DayOfWeek, where 0 is Sunday.
                    // Serial 1 gives 0 (Sunday) and serial 0 gives 6 (Saturday).
                    resDat.DayOfWeek = (System.DayOfWeek)((int)(serial + 6) % 7);
                    resDat.timeValue = initTime;
                    resDat.dateValue = initDate;
                    resDat.HasExplicitParts = true;

                    result = resDat;
                    return true;
                }

                result = new DateTimeValue();
                return false;
            }
            return TryFromSerial(serial, out result);
        }

        private static bool TryFromSerial(double serial, out DateTimeValue result)
        {
            long timeticks;
            if (OleDateConverter.TryConvertOADate(serial, out timeticks))
            {
                // The DateTime keeps the serial's time of day from the ticks. No explicit parts
                // are set, so the getters read this DateTime.
                var initDate = new DateTime((long)timeticks, DateTimeKind.Unspecified);
                var initTime = TimeSpan.FromDays(serial);
                result = Create(initDate, initTime);

                return true;
            }

            result = new DateTimeValue();
            return false;
        }

        private static DateTimeValue Create(DateTime date, TimeSpan time)
        {
            var value = new DateTimeValue(date, time);
            return value;
        }

        public static bool TryFromSerial1904(double serial, out DateTimeValue result)
        {
            // Shifts by 1462 days to the 1900-based OLE scale, so 1904 serial 0 becomes 1 January
            // 1904. This path never sets explicit parts.
            return TryFromSerial(serial + 1462.0, out result);
        }
    }

    internal class NumberFormatFactory
    {
        /// <summary>
        /// Created lazily on first read. Setting null makes the next read build a fresh
        /// MeasurementContext.
        /// </summary>
        internal IFormatSectionHolder MeasurementContext
        {
            get
            {
                if (this.measurementContext == null)
                {
                    this.measurementContext = new MeasurementContext();
                }
                return this.measurementContext;
            }
            set
            {
                this.measurementContext = value;
            }
        }
        private IFormatSectionHolder measurementContext;

        public IFormatter CreateFormatter(string format, InvariantFormats formats, bool flag = false)
        {
            // The measurer is taken before parsing and is shared by the returned formatter. A
            // parse failure throws before any formatter is built.
            var measurer = this.MeasurementContext.Section;

            var syntaxTree = this.ParseFormat(format, formats);

            return new ValueFormatter2(syntaxTree, measurer, flag);
        }

        /// <summary>
        /// An empty or null format becomes "General". The tree is parsed once and offered to each
        /// factory in order, and the first non-null formatter wins. When every factory declines,
        /// NumberFormatParseException is thrown with a NotSupportedException inside.
        /// </summary>
        public INumberFormatter ParseFormat(string format, InvariantFormats formats)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "General";
            }

            FormatTree e = GrapeCity.Documents.Excel.Parsers.NumberFormatParser.ParseFormat(format);

            int count = Factories.Length;
            for (int i = 0; i < count; i++)
            {
                var parser = Factories[i];

                var syntaxTree = parser.CreateFormat(e, formats);

                if (syntaxTree != null)
                {
                    return syntaxTree;
                }
            }

            throw new NumberFormatParseException(new NotSupportedException());
        }

        /// <summary>
        /// Static, so every factory instance shares it. The order sets precedence: a format that
        /// several factories accept goes to the earliest one.
        /// </summary>
        private static readonly SectionFactory[] Factories = new SectionFactory[]
        {
            new ReferenceSectionFactory(),
            new GeneralSectionFactory(),
            new QuotedSectionFactory(),
            new ConditionSectionFactory(),
            new ColorSectionFactory(),
            new ColorConditionFactory(),
            new ColorSharpFactory(),
            new CurrencySectionFactory(),
            new SymbolSectionFactory(),
            new ScientificSectionFactory(),
            new PaddedSectionFactory(),
            new SectionFactorySelector(),
            new FormatSectionResolver()
        };
    }

    internal class MeasurementContext : IFormatSectionHolder
    {
        private INumberParser section;

        public INumberParser Section
        {
            get
            {
                return this.section;
            }
            set
            {
                this.section = value;
            }
        }

        /// <summary>
        /// Passes itself as the measurer's owner, so the context and its FontTextMeasurer refer to
        /// each other.
        /// </summary>
        public MeasurementContext()
        {
            this.Section = new FontTextMeasurer(this);
        }
    }

    /// <summary>
    /// Estimates width as the UTF-8 byte count times Scale. "12.5" measures 4 × Scale, and a
    /// non-ASCII character counts two to four times an ASCII one. Its IsRounded is always true, so
    /// every FormatRenderer branch that needs IsRounded false is skipped with this measurer. No '#'
    /// fill or repeat-symbol padding is then produced for overlong text.
    /// </summary>
    internal class FontTextMeasurer : INumberParser
    {
        private readonly MeasurementContext owner;

        /// <summary>
        /// Measured once per instance through FormulaUtil.MeasureFontWidth; assigning Scale
        /// replaces it.
        /// </summary>
        private double scale = FormulaUtil.MeasureFontWidth("Calibri", 11.5, ExportFormat.Screen);

        public double Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
            }
        }

        public FontTextMeasurer(MeasurementContext owner)
        {
            this.owner = owner;
        }

        public bool IsRounded
        {
            get
            {
                return true;
            }
        }

        public double ParseText(string text)
        {
            return Encoding.UTF8.GetByteCount(text) * this.Scale;
        }

        public double ParseBuffer(ICharBuffer buffer)
        {
            // Copies the buffer into a new array so the same byte-count rule as ParseText applies.
            var chars = new char[buffer.Length];
            buffer.CopyTo(chars);
            return ParseText(new string(chars));
        }
    }

    /// <summary>
    /// Formatting extenstion methods.
    /// </summary>
    internal static class FormatRenderer
    {

        public static string RenderStringWithColor(this string text, INumberParser measurer, double limitWidth, out Nullable<PaletteColor> color, ref bool forcedWidthByMe)
        {
            // The color is always null here; only the segment and layout variants look one up.
            color = null;

            return text.RenderString(measurer, limitWidth, ref forcedWidthByMe);
        }

        /// <summary>
        /// Visualize layout per a given width.
        /// </summary>
        /// <param name="text">
        /// text contents
        /// </param>
        /// <param name="measurer">
        /// width measurer
        /// </param>
        /// <returns>
        /// visualized text
        /// </returns>
        public static string RenderString(this string text, INumberParser measurer, double limitWidth, ref bool forcedWidthByMe)
        {
            // The '#' count is the width divided by Scale and truncated. A width of 70 with Scale
            // 7 gives ten. Null text always becomes this fill. Wider text is replaced only when
            // the measurer's IsRounded is false. This method only sets forcedWidthByMe to true;
            // resetting it is the caller's job.
            var limitLength = (int)(limitWidth / measurer.Scale);
            if (text == null)
            {
                forcedWidthByMe = true;
                return new string('#', limitLength);
            }
            
            if (measurer.ParseText(text) > limitWidth && !measurer.IsRounded)
            {
                forcedWidthByMe = true;
                return new string('#', limitLength);
            }

            return text;
        }

        /// <summary>
        /// Visualizes the colorized syntaxTree. 
        /// </summary>
        /// <param name="sections">
        /// syntaxTree list
        /// </param>
        /// <param name="measurer">
        /// width measurer
        /// </param>
        /// <returns>
        /// visualized text
        /// </returns>
        public static string RenderSegmentsWithColor(this IReadOnlyList<FormatPart2> sections, INumberParser measurer, double limitWidth, out Nullable<PaletteColor> color, ref bool forcedWidthByMe)
        {
            // Renders first, then takes the color of the first section whose color is not
            // Transparent. With none, the color is null.
            var returnValue = sections.RenderSegments(measurer, limitWidth, ref forcedWidthByMe);

            TryGetColor(sections, out color);

            return returnValue;

        }

        private static bool TryGetColor(IReadOnlyList<FormatPart2> sections, out Nullable<PaletteColor> color)
        {
            // A null list or one whose sections are all Transparent gives false and a null color.
            if (sections != null)
            {
                var count = sections.Count;

                for (var i = 0; i < count; i++)
                {
                    var section = sections[i];

                    if (section.Color != PaletteColor.Transparent)
                    {
                        color = section.Color;
                        return true;
                    }
                }
            }

            color = null;
            return false;
        }

        public static string RenderSegments(this IReadOnlyList<FormatPart2> sections, INumberParser me, double limitWidth, ref bool forcedWidthByMe)
        {
            // Null and empty lists return an empty string without touching forcedWidthByMe.
            if (sections == null)
            {
                return string.Empty;
            }

            if (sections.Count == 0)
            {
                return string.Empty;
            }

            // Every path must hand the builder back, either through Release or through
            // ReleaseToString.
            var builder = StringBuilderCache.Acquire(16);

            AppendSegments(sections, builder);

            var totalWidth = 0.0;

            // The buffer wrapper is disposed before the builder is released or turned into the
            // result.
            using (var vsw = new StringBuilderBuffer(builder))
            {
                totalWidth = me.ParseBuffer(vsw);
            }

            // The concatenated text is measured, with Transparent sections as spaces. Only when it
            // is wider than the limit and IsRounded is false does it become '#' fill, one per
            // Scale unit.
            if (totalWidth > limitWidth && !me.IsRounded)
            {
                StringBuilderCache.Release(builder);

                forcedWidthByMe = true;

                return new string('#', (int)(limitWidth / me.Scale));
            }

            return StringBuilderCache.ReleaseToString(builder);
        }

        /// <summary>
        /// Same concatenation as RenderSegments, with no measuring and no width limit.
        /// </summary>
        public static string JoinSegments(this IReadOnlyList<FormatPart2> sections)
        {
            if (sections == null)
            {
                return string.Empty;
            }

            if (sections.Count == 0)
            {
                return string.Empty;
            }

            var builder = StringBuilderCache.Acquire(16);

            AppendSegments(sections, builder);

            return StringBuilderCache.ReleaseToString(builder);
        }

        /// <summary>
        /// Concatenate sections
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="builder"></param>
        private static void AppendSegments(IReadOnlyList<FormatPart2> sections, StringBuilder builder)
        {
            var count = sections.Count;

            for (var i = 0; i < count; i++)
            {
                var section = sections[i];
                // Sections with null Text are skipped.
                if (section.Text != null)
                {
                    // A Transparent section adds as many spaces as its text has characters. This
                    // keeps its width in the layout without showing it: "(" becomes " ".
                    if (section.Color == PaletteColor.Transparent)
                    {
                        builder.Append(' ', section.Text.Length);
                    }
                    else
                    {
                        builder.Append(section.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Visualizes the layout. 
        /// </summary>
        /// <param name="visualElements">
        /// syntaxTree
        /// </param>
        /// <param name="me">
        /// width measurer
        /// </param>
        /// <returns>
        /// Layout Info
        /// </returns>
        public static string RenderLayoutWithColor(this FormatSymbolInfo visualElements, INumberParser me, double limitWidth, out Nullable<PaletteColor> color, ref bool forcedWidthByMe, bool includeMarginalSpace = true)
        {
            var text = visualElements.RenderLayout(me, limitWidth, ref forcedWidthByMe, includeMarginalSpace);

            // The color comes from the first non-Transparent prefix token; suffix tokens are
            // checked only when no prefix token has one.
            if (!FormatRenderer.TryGetColor(visualElements.PrefixTokens, out color))
            {
                FormatRenderer.TryGetColor(visualElements.SuffixTokens, out color);
            }

            return text;
        }

        /// <summary>
        /// Visualizes the layout. 
        /// </summary>
        /// <param name="visualElements">
        /// syntaxTree
        /// </param>
        /// <param name="me">
        /// width measurer
        /// </param>
        /// <returns>
        /// Layout Info
        /// </returns>
        public static string RenderLayout(this FormatSymbolInfo visualElements, INumberParser me, double limitWidth, ref bool forcedWidthByMe, bool includeMarginalSpace = true)
        {
            // The result is prefix + repeated Symbol + suffix. The suffix is built first into the
            // builder, which is then cleared and filled with the prefix. Fill and suffix are
            // appended after the prefix already in the builder. The prefix and suffix are measured
            // together, and the fill count is the remaining width divided by the width of one
            // Symbol. Take a measurer with one unit per character and IsRounded false: prefix "$",
            // suffix " ", Symbol '*' and limit 5 give "$*** ".
            var charWidth = me.Scale;

            var availableWidth = limitWidth;

            if (visualElements == null)
            {
                // Null layout gives '#' fill only when marginal space is included and IsRounded is
                // false. The string path in FormatNumber passes false, so it gets an empty string.
                if (includeMarginalSpace && !me.IsRounded)
                {
                    forcedWidthByMe = true;
                    return new string('#', (int)(availableWidth / charWidth));
                }
                return string.Empty;
            }

            var builder = StringBuilderCache.Acquire(16);

            if (visualElements.SuffixTokens != null)
            {
                AppendSegments(visualElements.SuffixTokens, builder);
            }

            var postPadding = builder.ToString();
            builder.Clear();

            if (visualElements.PrefixTokens != null)
            {
                AppendSegments(visualElements.PrefixTokens, builder);
            }

            var prePadding = builder.ToString();

            var paddingLength = me.ParseText($"{prePadding}{postPadding}");

            var remainingWidth = availableWidth - paddingLength;

            // Prefix and suffix alone overflowing the width replaces everything with '#' fill.
            // This happens only when includeMarginalSpace is true and IsRounded is false.
            if (paddingLength > availableWidth && includeMarginalSpace && !me.IsRounded)
            {
                StringBuilderCache.Release(builder);

                forcedWidthByMe = true;

                return new string('#', (int)(availableWidth / charWidth));
            }

            var padCount = (int)(remainingWidth / me.ParseText(visualElements.Symbol.ToString()));

            // A Symbol of char 0 means no fill. The fill is also skipped when the remaining width
            // is under one symbol or the measurer reports IsRounded.
            if (padCount > 0 && visualElements.Symbol != 0 && !me.IsRounded)
            {
                builder.Append(visualElements.Symbol, padCount);
            }

            builder.Append(postPadding);

            return StringBuilderCache.ReleaseToString(builder);
        }

        /// <summary>
        /// Visualizes the layout. 
        /// </summary>
        /// <param name="visualElements">
        /// syntaxTree
        /// </param>
        /// <param name="me">
        /// width measurer
        /// </param>
        /// <returns>
        /// Layout Info, or null when it does not fit
        /// </returns>
        public static string RenderLayoutOrNull(this FormatSymbolInfo visualElements, INumberParser me, double limitWidth)
        {
            // Builds the same prefix, fill and suffix as RenderLayout. It returns null instead of
            // '#' fill when the layout is null or the prefix and suffix overflow, and it sets no
            // flag.
            var availableWidth = limitWidth;

            if (visualElements == null)
            {
                return null;
            }

            var builder = StringBuilderCache.Acquire(16);

            if (visualElements.SuffixTokens != null)
            {
                FormatRenderer.AppendSegments(visualElements.SuffixTokens, builder);
            }

            var postPadding = builder.ToString();
            builder.Clear();

            if (visualElements.PrefixTokens != null)
            {
                FormatRenderer.AppendSegments(visualElements.PrefixTokens, builder);
            }

            var prePadding = builder.ToString();

            var paddingLength = me.ParseText($"{prePadding}{postPadding}");

            var remainingWidth = availableWidth - paddingLength;

            if (paddingLength > availableWidth && !me.IsRounded)
            {
                StringBuilderCache.Release(builder);

                return null;
            }

            var padCount = (int)(remainingWidth / me.ParseText(visualElements.Symbol.ToString()));

            if (padCount > 0 && visualElements.Symbol != 0 && !me.IsRounded)
            {
                builder.Append(visualElements.Symbol, padCount);
            }

            builder.Append(postPadding);

            return StringBuilderCache.ReleaseToString(builder);
        }
    }

    /// <summary>
    /// Binds one parsed formatter to a measurer. FormatNumber picks a rendering path from the
    /// value's type and the format kind, and records in forcedWidth whether the output was replaced
    /// with '#' fill.
    /// </summary>
    internal class ValueFormatter2 : IFormatter
    {
        private readonly INumberFormatter format;

        private INumberParser measurer;

        /// <summary>
        /// Passed through only to FormatWithFlagText and FormatWithFlag, on the DateOrText and
        /// DateTimeLayout paths.
        /// </summary>
        private readonly bool flag;

        /// <summary>
        /// Reset at the start of each FormatNumber call and set by the renderers. HasColor returns
        /// this value, so it reflects only the most recent call.
        /// </summary>
        private bool forcedWidth;

        public string FormatCode { get => format.Pattern; }

        public bool IsDateFormat { get => format.HasText; }

        public bool HasColor { get => this.forcedWidth; }

        public ValueFormatter2(INumberFormatter format, INumberParser measurer, bool flag)
        {
            this.format = format;
            this.measurer = measurer;
            this.flag = flag;
        }

        public INumberFormatter GetSectionInfo()
        {
            return this.format;
        }

        public string FormatText(object value)
        {
            // Formats against a fixed width limit of 1000.
            return FormatNumber(value, 1000.0);
        }

        public string FormatNumber(object value, double limitWidth)
        {
            // Reset here so the flag describes this call only; the renderers only ever set it to
            // true.
            this.forcedWidth = false;

            var formatMode = format.Kind;

            if (value is double)
            {
                // ---------------
                //  値は、double
                // ---------------

                var femeValue = (double)value;

                // Infinity and NaN are rejected before any mode or precision handling.
                if (double.IsInfinity(femeValue) || double.IsNaN(femeValue))
                {
                    throw new ArgumentException("Internal error: value can't be ∞ or NaN.");
                }

                // Dynamic is resolved for each value into a local, so format.Kind stays unchanged
                // and one formatter can render different values in different modes.
                if (formatMode == CellFormatKind.Dynamic)
                {
                    formatMode = format.GetDisplayKind(femeValue);
                }

                // With a condition in the format, the raw value is passed on unchanged; otherwise
                // it goes through DigitSplitter.ToG15Precision first.
                if (!format.HasCondition)
                {
                    femeValue = DigitSplitter.ToG15Precision(femeValue);
                }

                switch (formatMode)
                {
                    case CellFormatKind.NumberOrText:
                        return FormatRenderer.RenderString(format.FormatText(femeValue), this.measurer, limitWidth, ref this.forcedWidth);
                    case CellFormatKind.Color:
                        Nullable<PaletteColor> colorizeResult;
                        return FormatRenderer.RenderString(format.FormatWithColor(femeValue, out colorizeResult), this.measurer, limitWidth, ref this.forcedWidth);
                    case CellFormatKind.ColorizedSections:
                        return FormatRenderer.RenderSegments(format.GetTokens(femeValue), this.measurer, limitWidth, ref this.forcedWidth);
                    case CellFormatKind.DateOrText:
                        return FormatRenderer.RenderString(format.FormatWithFlagText(femeValue, this.flag), this.measurer, limitWidth, ref this.forcedWidth);
                    case CellFormatKind.TextLayout:
                        // Layout kinds include marginal space, so a null layout or an overflowing
                        // prefix and suffix can still produce '#' fill.
                        return FormatRenderer.RenderLayout(format.Format(femeValue), this.measurer, limitWidth, ref this.forcedWidth, true);
                    case CellFormatKind.DateTimeLayout:
                        return FormatRenderer.RenderLayout(format.FormatWithFlag(femeValue, this.flag), this.measurer, limitWidth, ref this.forcedWidth, true);
                    case CellFormatKind.General:
                        return FormatRenderer.RenderString(format.FormatTextWithContext(femeValue, this.measurer, limitWidth), this.measurer, limitWidth, ref this.forcedWidth);
                    case CellFormatKind.GeneralLayout:
                        return FormatRenderer.RenderLayout(format.FormatWithContext(femeValue, this.measurer, limitWidth), this.measurer, limitWidth, ref this.forcedWidth, true);
                    default:
                        throw new InvalidOperationException("Internal error: unexpected format mode.");
                }
            }
            else if (value is string)
            {
                // ---------------
                //  値は、文字列
                // ---------------

                var femeValue = (string)value;

                if (formatMode == CellFormatKind.Dynamic)
                {
                    // For text, a Dynamic format is resolved from the text itself through
                    // GetDisplayKindByText.
                    formatMode = format.GetDisplayKindByText(femeValue);
                }

                switch (formatMode)
                {
                    case CellFormatKind.NumberOrText:
                    case CellFormatKind.DateOrText:
                    case CellFormatKind.General:
                        // These kinds return the formatter's plain text with no width measuring,
                        // and forcedWidth stays false.
                        return format.FormatPlainText(femeValue);
                    case CellFormatKind.Color:
                    case CellFormatKind.ColorizedSections:
                    case CellFormatKind.TextLayout:
                    case CellFormatKind.DateTimeLayout:
                    case CellFormatKind.GeneralLayout:
                        // Marginal space is excluded here, so a null layout gives an empty string
                        // rather than '#' fill.
                        return FormatRenderer.RenderLayout(format.FormatString(femeValue), this.measurer, limitWidth, ref this.forcedWidth, false);
                    default:
                        throw new InvalidOperationException("Internal error: unexpected format mode.");
                }
            }
            else if (value is bool)
            {
                // ---------------
                //  値は、論理値
                // ---------------

                return FormatRenderer.RenderLayout(format.FormatString(BoolToText(value)), this.measurer, limitWidth, ref this.forcedWidth, true);
            }
            else if (value is CalcError)
            {
                // Errors use their display text and go through the width check like any other
                // plain string.
                return FormatRenderer.RenderString(CalcErrorHelpers.ToDisplayText((CalcError)value), this.measurer, limitWidth, ref this.forcedWidth);
            }

            // Any other type, including null, ends here. Guard gives ArgumentNullException for
            // null and ArgumentException for anything else.
            throw Guard(value);
        }

        private static ArgumentException Guard(object value)
        {
            if (value == null)
            {
                return new ArgumentNullException("value");
            }
            else
            {
                return new ArgumentException("Type mismatch. Accepted types: System.Double, System.String, System.Boolean and CalcError.");
            }
        }

        private static string BoolToText(object value)
        {
            if (((bool)value) == false)
            {
                return "FALSE";
            }
            else
            {
                return "TRUE";
            }
        }

        /// <summary>
        /// Doubles ask the formatter by value. Strings and Booleans (as "TRUE" or "FALSE") ask by
        /// text, and errors have no color. Any other value, including null, gets the color the
        /// format gives 0.0.
        /// </summary>
        public Nullable<PaletteColor> GetFormatColor(object value)
        {
            if (value is double)
            {
                return format.GetColor((double)value);
            }
            else if (value is string)
            {
                return format.GetColorByName((string)value);
            }
            else if (value is bool)
            {
                return format.GetColorByName(BoolToText(value));
            }
            else if (value is CalcError)
            {
                return null;
            }

            return GetFormatColor(0.0);
        }

        /// <summary>
        /// Only doubles consult the formatter. Strings and unknown types align left, and Booleans
        /// and errors are centered.
        /// </summary>
        public HorizontalAlignment2 GetAlignment(object value)
        {
            if (value is double)
            {
                return format.GetAlignmentFor((double)value);
            }
            else if (value is string)
            {
                return HorizontalAlignment2.Left;
            }
            else if (value is bool)
            {
                return HorizontalAlignment2.Center;
            }
            else if (value is CalcError)
            {
                return HorizontalAlignment2.Center;
            }

            return HorizontalAlignment2.Left;
        }

        public void SetMeasurer(INumberParser measurer)
        {
            // Replaces the measurer for all later FormatNumber calls; the measurer taken from the
            // factory's context is no longer used by this formatter.
            this.measurer = measurer;
        }
    }
}

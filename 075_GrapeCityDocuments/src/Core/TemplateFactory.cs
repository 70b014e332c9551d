/*
 * Builds a linked chain of value filters from a colon-separated expression such as toupper:trim.
 * ParseChain splits the expression, asks CreateFilter for each piece and links the results through
 * Next, returning the head. CreateFilter parses the name and arguments and then consults the
 * handler tables by template type: CreateValueHandler for Value, CreateBlockHandler for Range, and
 * only CreatePhantomHandler for End. Unknown or misplaced names either throw ArgumentException or,
 * when onError is given, are reported and replaced by a NotImplementedConverter so the chain still
 * forms.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Core
{
    static class TemplateFactory
    {
        /// <summary>
        /// Empty or whitespace expressions give null. Spaces and colons are stripped from both
        /// ends, so :toupper: parses as toupper, and blank pieces such as those between two
        /// adjacent colons are skipped. Splitting uses ':' with '\\' as the escape character.
        /// </summary>
        public static TemplateValueFilter ParseChain(string expression, CultureInfo culture, string source, GrapeCity.Documents.Word.TemplateType type,
            Action<string> onError = null)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return null;
            expression = expression.Trim(' ', ':');
            TemplateValueFilter head = null;
            TemplateValueFilter tail = null;
            // BlockBehaviorRegistry is static state; it is reset once per chain, before any
            // CheckConflicts call for this chain's filters.
            BlockBehaviorRegistry.Reset();
            foreach (string s in TextExtensions.SplitEscaped(expression, ':', '\\'))
            {
                if (!string.IsNullOrWhiteSpace(s))
                {
                    // CreateFilter yields a real filter or a NotImplementedConverter, or else
                    // throws, so each piece adds a link.
                    TemplateValueFilter filter = TemplateFactory.CreateFilter(s, source, type, culture, onError);
                    if (filter != null)
                        BlockBehaviorRegistry.CheckConflicts(filter, onError);
                    // head and tail form a singly linked list in source order. For toupper:trim,
                    // head is the UpperCaseFilter and its Next is the TrimFilter.
                    if (head == null)
                        head = filter;
                    else
                        tail.Next = filter;
                    tail = filter;
                }
            }
            return head;
        }

        /// <summary>
        /// Splits "name(args)" at the first parenthesis; the name is trimmed and lower-cased
        /// whether or not parentheses are present, so it matches the lower-case switch
        /// labels.
        /// </summary>
        private static TemplateValueFilter CreateFilter(string text, string source, GrapeCity.Documents.Word.TemplateType type, CultureInfo culture,
            Action<string> onError = null)
        {
            string name = text.Trim().ToLower();
            string args = null;
            int index = text.IndexOf('(');
            // The arguments are everything from the first '(' on, trimmed of spaces and then of
            // every leading '(' and trailing ')'. For format(0.00) the name is format and args is
            // 0.00; without parentheses args stays null.
            if (index != -1)
            {
                name = text.Substring(0, index).Trim().ToLower();
                args = text.Substring(index).Trim(' ').Trim('(', ')');
            }

            TemplateValueFilter filter = null;
            switch (type)
            {
                // A Value template tries the value handlers first. If none matches, the block
                // table decides which message is used: a name unknown to both tables gives
                // Label018, while a block-only name such as seq gives Label055.
                case GrapeCity.Documents.Word.TemplateType.Value:
                {
                    filter = TemplateFactory.CreateValueHandler(name, args, culture, source);
                    if (filter == null)
                    {
                        if (TemplateFactory.CreateBlockHandler(name, args, culture, source) == null)
                        {
                            string message = ErrorMessages.WithSource(source, string.Format(LocalizedMessages.Label018, name));
                            // Without onError the error aborts parsing with ArgumentException.
                            // With it, the message is reported and a NotImplementedConverter keeps
                            // the chain intact. Every error branch below follows this pattern.
                            if (onError == null)
                                throw new ArgumentException(message);
                            onError(message);
                            filter = new NotImplementedConverter(name, args, culture, source);
                        }
                        else
                        {
                            string message = ErrorMessages.WithSource(source, string.Format(LocalizedMessages.Label055, name));
                            if (onError == null)
                                throw new ArgumentException(message);
                            onError(message);
                            filter = new NotImplementedConverter(name, args, culture, source);
                        }
                    }

                    return filter;
                }
                // This mirrors the Value case with the tables swapped: block handlers come first,
                // and a value-only name such as toupper gives Label054.
                case GrapeCity.Documents.Word.TemplateType.Range:
                {
                    filter = TemplateFactory.CreateBlockHandler(name, args, culture, source);
                    if (filter == null)
                    {
                        if (TemplateFactory.CreateValueHandler(name, args, culture, source) == null)
                        {
                            string message = ErrorMessages.WithSource(source, string.Format(LocalizedMessages.Label018, name));
                            if (onError == null)
                                throw new ArgumentException(message);
                            onError(message);
                            filter = new NotImplementedConverter(name, args, culture, source);
                        }
                        else
                        {
                            string message = ErrorMessages.WithSource(source, string.Format(LocalizedMessages.Label054, name));
                            if (onError == null)
                                throw new ArgumentException(message);
                            onError(message);
                            filter = new NotImplementedConverter(name, args, culture, source);
                        }
                    }

                    return filter;
                }
                // End templates accept only phantom. Any other name reports Label056, formatted
                // with the template type's name rather than the filter name.
                case GrapeCity.Documents.Word.TemplateType.End:
                {
                    filter = TemplateFactory.CreatePhantomHandler(name, args, culture, source);
                    if (filter == null)
                    {
                        string message = ErrorMessages.WithSource(source,
                            string.Format(LocalizedMessages.Label056, Enum.GetName(typeof(GrapeCity.Documents.Word.TemplateType), type)));
                        if (onError == null)
                            throw new ArgumentException(message);
                        onError(message);
                        filter = new NotImplementedConverter(name, args, culture, source);
                    }

                    return filter;
                }
                // Any other template type fails for every name, known ones included, with the same
                // Label056 message.
                default:
                {
                    string message = ErrorMessages.WithSource(source,
                        string.Format(LocalizedMessages.Label056, Enum.GetName(typeof(GrapeCity.Documents.Word.TemplateType), type)));
                    if (onError == null)
                        throw new ArgumentException(message);
                    onError(message);
                    filter = new NotImplementedConverter(name, args, culture, source);
                    break;
                }
            }

            return filter;
        }

        /// <summary>
        /// Names arrive trimmed and lower-cased, and most entries have a long and a short alias.
        /// hbi-empty, hbi-contains, hbi-equals and phantom also appear in CreateValueHandler, so
        /// they work on both Value and Range templates. seq, follow, restart, pbb and rbb work only
        /// on Range templates.
        /// </summary>
        public static TemplateValueFilter CreateBlockHandler(string name, string args, CultureInfo culture, string source)
        {
            switch (name)
            {
                case "hbi-empty":
                case "hide-block-if-empty":
                    return new EmptyRejectFilter(name, args, culture, source);
                case "hbi-contains":
                case "hide-block-if-contains":
                    return new ContainsFilter(name, args, culture, source);
                case "hbi-equals":
                case "hide-block-if-equals":
                    return new EqualityFilter(name, args, culture, source);
                case "seq":
                case "sequence":
                    return new NullifyConverter(name, args, culture, source);
                case "follow":
                    return new DiscardConverter(name, args, culture, source);
                case "restart":
                    return new AllKeywordConverter(name, args, culture, source);
                case "pbb":
                case "paragraph-block-behavior":
                    return new ParagraphBlockBehavior(name, args, culture, source);
                case "rbb":
                case "run-block-behavior":
                    return new RunBlockBehavior(name, args, culture, source);
                case "phantom":
                    return new PhantomBlockBehavior(name, args, culture, source);
                default:
                    return null;
            }
        }

        /// <summary>
        /// This is the only filter allowed on an End template.
        /// </summary>
        public static TemplateValueFilter CreatePhantomHandler(string name, string args, CultureInfo culture, string source)
        {
            if (name == "phantom")
                return new PhantomBlockBehavior(name, args, culture, source);
            return null;
        }

        /// <summary>
        /// Matched against the lower-cased name, so ToUpper written in a template reaches toupper.
        /// length and count both produce LengthFilter. Returning null instead of throwing lets
        /// CreateFilter consult the other table and choose the right error message.
        /// </summary>
        public static TemplateValueFilter CreateValueHandler(string name, string args, CultureInfo culture, string source)
        {
            switch (name)
            {
                case "toupper":
                    return new UpperCaseFilter(name, args, culture, source);
                case "tolower":
                    return new LowerCaseFilter(name, args, culture, source);
                case "trim":
                    return new TrimFilter(name, args, culture, source);
                case "gethashcode":
                    return new HashCodeFilter(name, args, culture, source);
                case "length":
                    return new LengthFilter(name, args, culture, source);
                case "count":
                    return new LengthFilter(name, args, culture, source);
                case "date":
                    return new DateOnlyFilter(name, args, culture, source);
                case "day":
                    return new DayOfMonthFilter(name, args, culture, source);
                case "dayofweek":
                    return new DayOfWeekFilter(name, args, culture, source);
                case "dayofyear":
                    return new DayOfYearFilter(name, args, culture, source);
                case "hour":
                    return new DateHourValue(name, args, culture, source);
                case "millisecond":
                    return new DateMillisecondValue(name, args, culture, source);
                case "minute":
                    return new DateMinuteValue(name, args, culture, source);
                case "month":
                    return new DateMonthValue(name, args, culture, source);
                case "second":
                    return new DateSecondValue(name, args, culture, source);
                case "ticks":
                    return new DateTicksValue(name, args, culture, source);
                case "timeofday":
                    return new DateTimeOfDayValue(name, args, culture, source);
                case "todouble":
                    return new ToDoubleOperator(name, args, culture, source);
                case "tobool":
                    return new ToBoolOperator(name, args, culture, source);
                case "year":
                    return new DateYearValue(name, args, culture, source);
                case "tolongdatestring":
                    return new LongDatePatternFormat(name, args, culture, source);
                case "tolongtimestring":
                    return new LongTimePatternFormat(name, args, culture, source);
                case "tooadate":
                    return new DateOADateValue(name, args, culture, source);
                case "toshortdatestring":
                    return new ShortDatePatternFormat(name, args, culture, source);
                case "toshorttimestring":
                    return new ShortTimePatternFormat(name, args, culture, source);
                case "tofiletime":
                    return new DateFileTimeValue(name, args, culture, source);
                case "tofiletimeutc":
                    return new DateFileTimeUtcValue(name, args, culture, source);
                case "add":
                    return new DateAddSpan(name, args, culture, source);
                case "subtract":
                    return new DateSubtractSpan(name, args, culture, source);
                case "format":
                    return new ValueToStringFormat(name, args, culture, source);
                case "substring":
                    return new SubstringConverter(name, args, culture, source);
                case "empty":
                    return new EmptyStringFallback(name, args, culture, source);
                case "bool":
                    return new TruthyChoice(name, args, culture, source);
                case "phantom":
                    return new PhantomBlockBehavior(name, args, culture, source);
                case "join":
                    return new JoinCollection(name, args, culture, source);
                case "hbi-equals":
                case "hide-block-if-equals":
                    return new EqualityFilter(name, args, culture, source);
                case "hbi-not-equals":
                case "hide-block-if-not-equals":
                    return new InequalityFilter(name, args, culture, source);
                case "hbi-greater":
                case "hide-block-if-greater":
                    return new MinValueFilter(name, args, culture, source);
                case "hbi-less":
                case "hide-block-if-less":
                    return new MinValueCheckFilter(name, args, culture, source);
                case "hbi-contains":
                case "hide-block-if-contains":
                    return new ContainsFilter(name, args, culture, source);
                case "hbi-not-contains":
                case "hide-block-if-not-contains":
                    return new NotContainsFilter(name, args, culture, source);
                case "hbi-starts":
                case "hide-block-if-starts":
                    return new StartsWithFilter(name, args, culture, source);
                case "hbi-not-starts":
                case "hide-block-if-not-starts":
                    return new NotStartsWithFilter(name, args, culture, source);
                case "hbi-ends":
                case "hide-block-if-ends":
                    return new EndsWithFilter(name, args, culture, source);
                case "hbi-not-ends":
                case "hide-block-if-not-ends":
                    return new NotEndsWithFilter(name, args, culture, source);
                case "hbi-empty":
                case "hide-block-if-empty":
                    return new EmptyRejectFilter(name, args, culture, source);
                case "image":
                    return new ImageConverter(name, args, culture, source);
                case "link":
                    return new LinkConverter(name, args, culture, source);
                case "ignore":
                    return new IgnoreFilter(name, args, culture, source);
                default:
                    return null;
            }
        }
    }
}

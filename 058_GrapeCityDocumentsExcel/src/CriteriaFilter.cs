/*
 * Filters the rows of one column by one or two text criteria such as '>5', '=a*' or '<>x', joined
 * by AND or OR. ParseCriteria turns each expression into a FilterCriterion, splitting off the
 * leading comparison operator and recognizing '*' and '?' wildcards. FilterRanges builds a row
 * filter for each criterion through CreateRowFilter, which chooses wildcard text, numeric, date or
 * string comparison. It then tests every row in the given spans and merges the matches into spans.
 * Value and SecondValue rebuild the expression text, and GetMatchedValues lists the values of the
 * matched cells.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using GrapeCity.Documents.Excel.Resources;

    /// <summary>
    /// Defines the AutoFilter&apos;s item.
    /// </summary>
    /// <seealso cref="GrapeCity.Documents.Excel.IPivotFilter2" />
    internal class CriteriaFilter : IPivotFilter2
    {
        /// <summary>
        /// Same patterns that ParseCriteria uses inline. The first matches a leading comparison
        /// operator, listing the two-character forms before '&lt;' and '&gt;' so that '&lt;&gt;',
        /// '&gt;=' and '&lt;=' are not read as a single character. The second matches any wildcard
        /// character.
        /// </summary>
        public const string OperatorPattern = "^(<>|>=|<=|=|>|<)";
        public const string WildcardPattern = "[*?]";

        private List<FilterCriterion> criteria;
        private AutoFilterOperator filterOperator;
        /// <summary>
        /// Matched rows of the last FilterRanges as one-column ranges, feeding GetMatchedValues.
        /// </summary>
        private List<CellRange4> ranges;
        private HashSet<object> matchedValues;
        /// <summary>
        /// Copied into NumericCriterion.useFloor when a numeric criterion is built.
        /// </summary>
        private bool includeBlanks;
        private bool negate;

        public bool IncludeBlanks
        {
            get => this.includeBlanks;
            set => this.includeBlanks = value;
        }

        public bool IsAnd
        {
            get => this.filterOperator == AutoFilterOperator.And;
            // Setting maps true to And and false to Or, replacing any other operator.
            set => this.filterOperator = value ? AutoFilterOperator.And : AutoFilterOperator.Or;
        }

        public IList<FilterCriterion> Criteria
        {
            get
            {
                if (this.criteria == null)
                    this.criteria = new List<FilterCriterion>();
                return this.criteria;
            }
        }

        public bool Negate
        {
            get => negate;
            set => negate = value;
        }

        public object Value
        {
            get
            {
                // Rebuilt from the first criterion's operator and text; for example, GreaterThan
                // with '5' gives '>5'. Returns null when there are no criteria.
                if (this.Criteria.Count == 0)
                    return null;
                return this.FormatCriterion(this.Criteria[0]);
            }
        }

        public object SecondValue
        {
            get
            {
                if (this.Criteria.Count < 2)
                    return null;
                return this.FormatCriterion(this.Criteria[1]);
            }
        }

        public AutoFilterOperator Operator => this.filterOperator;

        /// <summary>
        /// Initializes a new instance of the <see cref="CriteriaFilter"/> class.
        /// </summary>
        /// <param name="op">The op.</param>
        public CriteriaFilter(AutoFilterOperator op = AutoFilterOperator.Or)
        {
            this.filterOperator = op;
        }

        /// <summary>
        /// Filters the given row spans of a column by the criteria.
        /// </summary>
        /// <param name="exRange">The context.</param>
        /// <param name="cacheIndex">The column index.</param>
        /// <param name="spans">The row spans.</param>
        /// <returns></returns>
        public IEnumerable<IndexSpan> FilterRanges(CalcContext3 exRange, int cacheIndex, IEnumerable<IndexSpan> spans)
        {
            var matched = new List<IndexSpan>();
            // Only one or two criteria are supported; any other count returns no spans, so no row
            // is kept.
            if (this.Criteria.Count < 1 || this.Criteria.Count > 2)
                return matched;
            // Row filters are rebuilt on every call, from the criteria as they stand now.
            var compare1 = this.CreateRowFilter(this.Criteria[0]);
            IRowFilter compare2 = null;
            if (this.Criteria.Count == 2)
                compare2 = this.CreateRowFilter(this.Criteria[1]);
            var combinedCompare = compare1;
            if (compare2 != null)
            {
                // Two criteria are combined with AND when the operator is And, and with OR
                // otherwise.
                var join = FilterJoin.Or;
                if (this.IsAnd)
                    join = FilterJoin.And;
                combinedCompare = new CompositeCriterion(join, compare1, compare2);
            }

            var current = default(IndexSpan);
            foreach (var item in spans)
            {
                for (var i = item.Start; i < item.End; i++)
                {
                    object cellValue = null;
                    // With Negate set, the cell's text is tested; otherwise its value is.
                    if (this.Negate)
                        cellValue = exRange.GetText(i, cacheIndex);
                    else
                        cellValue = exRange.GetValue(i, cacheIndex, false, true);

                    if (!combinedCompare.Accept(exRange, i, cacheIndex, cellValue, false))
                        continue;

                    // Consecutive accepted rows extend the current span, and a gap stores it and
                    // starts a new one. Example: rows 5, 6 and 9 give a span at 5 with length 2
                    // and one at 9 with length 1.
                    if (i == current.End)
                    {
                        // Just increase the count of the matched items by 1.
                        current.Length++;
                    }
                    else
                    {
                        // save it.
                        if (current.Start >= 0 && current.Length != 0)
                            matched.Add(current);

                        current.Start = i;
                        current.Length = 1;
                    }
                }
            }

            // Stores the span that is still open after the last row.
            if (current.Start >= 0 && current.Length != 0)
                matched.Add(current);

            // Resets the value cache and rebuilds the ranges that GetMatchedValues reads.
            this.matchedValues = null;
            this.ranges = new List<CellRange4>();
            foreach (var item in matched)
            {
                this.ranges.Add(new CellRange4
                {
                    Row = item.Start, 
                    Column = cacheIndex,
                    RowCount = item.Length,
                    ColumnCount = 1
                });
            }

            return matched;
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <param name="sc">The sc.</param>
        /// <param name="useRowItem">if set to <c>true</c> [use row item].</param>
        /// <returns></returns>
        public HashSet<object> GetMatchedValues(Worksheet4 sc, bool useRowItem = false)
        {
            // Cached until the next FilterRanges; useRowItem only takes effect when the cache is
            // rebuilt, and before any filtering the set is empty.
            if (this.matchedValues == null)
            {
                this.matchedValues = new HashSet<object>();

                if (this.ranges != null)
                {
                    // With useRowItem, the text of every cell in each range is collected column by
                    // column; otherwise sc.GetRanges supplies the values.
                    if (useRowItem == true)
                    {
                        foreach (var item in this.ranges)
                        {
                            for (var i = item.FirstColumn; i < item.EndColumn; i++)
                            {
                                for (var j = item.FirstRow; j < item.EndRow; j++)
                                    this.matchedValues.Add(sc.GetText(j, i));
                            }
                        }
                    }
                    else
                    {
                        var as1 = sc.GetRanges(this.ranges, false);
                        foreach (var item in as1)
                            this.matchedValues.Add(item);
                    }
                }
            }

            return this.matchedValues;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public IPivotFilter2 Clone()
        {
            // Ranges, cached values and criteria each get their own copies, so CreateRowFilter
            // rewriting a criterion's Text in the clone leaves this instance unchanged.
            var result = (CriteriaFilter) this.MemberwiseClone();

            if (this.ranges != null)
            {
                result.ranges = new List<CellRange4>();
                result.ranges.AddRange(this.ranges);
            }

            if (this.matchedValues != null)
            {
                result.matchedValues = new HashSet<object>();
                foreach (var item in this.matchedValues)
                    result.matchedValues.Add(item);
            }

            if (this.criteria != null)
            {
                result.criteria = new List<FilterCriterion>();
                foreach (var item in this.criteria)
                    result.criteria.Add(item.Copy());
            }

            return result;
        }

        /// <summary>
        /// Operators that are not listed add no prefix, so only the text is returned.
        /// </summary>
        private string FormatCriterion(FilterCriterion criterion)
        {
            var result = string.Empty;
            switch (criterion.Operator)
            {
                case FilterComparison.GreaterThan:
                    result += ">";
                    break;

                case FilterComparison.GreaterThanOrEqual:
                    result += ">=";
                    break;

                case FilterComparison.LessThan:
                    result += "<";
                    break;

                case FilterComparison.LessThanOrEqual:
                    result += "<=";
                    break;

                case FilterComparison.NotEqual:
                    result += "<>";
                    break;

                case FilterComparison.Equal:
                    result += "=";
                    break;
            }

            result += criterion.Text;
            return result;
        }

        /// <summary>
        /// Tries the forms in order: a wildcard text match, then a number, then a date in the
        /// current culture, and finally a string comparison.
        /// </summary>
        private IRowFilter CreateRowFilter(FilterCriterion criterion)
        {
            IRowFilter filter = null;
            // Wildcard criteria are matched as text patterns, and IsLiteral is passed along.
            if (criterion.HasWildcard) // with '*' and '?'
            {
                filter = new TextCriterion(criterion.Pattern, criterion.IsLiteral);
            }
            else
            {
                // The comparison falls back to EqualsTo for any FilterComparison that is not
                // listed.
                CompareOp operators = CompareOp.EqualsTo;
                switch (criterion.Operator)
                {
                    case FilterComparison.Equal:
                        operators = CompareOp.EqualsTo;
                        break;

                    case FilterComparison.GreaterThan:
                        operators = CompareOp.GreaterThan;
                        break;

                    case FilterComparison.GreaterThanOrEqual:
                        operators = CompareOp.GreaterThanOrEqualsTo;
                        break;

                    case FilterComparison.LessThan:
                        operators = CompareOp.LessThan;
                        break;

                    case FilterComparison.LessThanOrEqual:
                        operators = CompareOp.LessThanOrEqualsTo;
                        break;

                    case FilterComparison.NotEqual:
                        operators = CompareOp.NotEqualsTo;
                        break;
                }

                double doubleValue;
                // Parsing uses the current culture. Text already in the invariant form (as read from
                // a file) is kept; other text is stored as the parsed value in the invariant format.
                if (double.TryParse(criterion.Text, out doubleValue))
                {
                    // Example: in a culture with a decimal comma, '1,5' parses as 1.5, fails the
                    // invariant parse and is stored as '1.5'; '2' passes both parses and is kept
                    // as written.
                    string numberText = double.TryParse(criterion.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? criterion.Text : doubleValue.ToString("R", (IFormatProvider) CultureInfo.InvariantCulture);
                    filter = new NumericCriterion(operators, new ValidationCell(numberText, InvariantFormats.e, ValidationType.Decimal));
                    (filter as NumericCriterion).useFloor = this.IncludeBlanks;
                }
                else
                {
                    DateTime dateTimeValue;
                    // Text that parses as a date is rewritten in place as the number from
                    // DateSerial.DateTimeToSerialRounded in invariant form, so later reads of
                    // Value or SecondValue show that number instead of the date.
                    if (DateTime.TryParse(criterion.Text, null, DateTimeStyles.NoCurrentDateDefault, out dateTimeValue))
                    {
                        criterion.Text = DateSerial.DateTimeToSerialRounded(dateTimeValue).ToString((IFormatProvider) CultureInfo.InvariantCulture);
                        filter = new NumericCriterion(operators, new ValidationCell(criterion.Text, InvariantFormats.e, ValidationType.Custom));
                    }
                    else
                    {
                        // Anything that is neither a number nor a date is compared as a string.
                        filter = new StringComparisonCriterion(operators, new ValidationCell(criterion.Text, InvariantFormats.e, ValidationType.Custom));
                    }
                }
            }

            return filter;
        }

        /// <summary>
        /// Adds exactly one criterion per call or throws ArgumentException; CreateFilter calls it
        /// once for each value it is given.
        /// </summary>
        public void ParseCriteria(string expression)
        {
            var text = "^(<>|>=|<=|=|>|<)";
            var text2 = "[*?]";
            // match looks for a wildcard anywhere in the expression and match2 for a leading
            // operator. input is the expression with only that leading operator removed, and text3
            // starts as the wildcard pattern.
            var match = Regex.Match(expression, text2, RegexOptions.CultureInvariant);
            var match2 = Regex.Match(expression, text, RegexOptions.CultureInvariant);
            var input = Regex.Replace(expression, text, "", RegexOptions.CultureInvariant);
            var text3 = input;
            if (match.Success)
            {
                if (match2.Success)
                {
                    var value = match2.Value;
                    // '<>' with a wildcard keeps the pattern as written and marks the criterion
                    // IsLiteral.
                    if (value == "<>")
                    {
                        this.Criteria.Add(new FilterCriterion
                        {
                            Operator = FilterComparison.NotEqual,
                            HasWildcard = true,
                            Text = input,
                            Pattern = text3,
                            IsLiteral = true
                        });
                        return;
                    }

                    if (!(value == "="))
                    {
                        switch (value)
                        {
                            // '<' allows only a trailing '*', which gains a leading one, so '<ab*'
                            // gets pattern '*ab*'. Without any '*' the criterion is a plain
                            // LessThan, even when a '?' made it count as a wildcard; a leading '*'
                            // throws.
                            case "<":
                            {
                                var startsWith3 = input.StartsWith("*", StringComparison.Ordinal);
                                var endsWith3 = input.EndsWith("*", StringComparison.Ordinal);
                                if (!startsWith3 && endsWith3)
                                {
                                    text3 = "*" + text3;
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.LessThan,
                                        HasWildcard = true,
                                        Text = input,
                                        Pattern = text3
                                    });
                                    return;
                                }

                                if (!startsWith3 && !endsWith3)
                                {
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.LessThan,
                                        Text = input
                                    });
                                    return;
                                }

                                throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + expression);
                            }

                            // '>' allows a leading or a trailing '*', but not both. '>*ab' gets
                            // pattern '*ab*', and '>ab*' gets pattern '*ab' with the trailing '*'
                            // moved to the front. Text without '*' becomes a plain GreaterThan.
                            case ">":
                            {
                                var startsWith2 = input.StartsWith("*", StringComparison.Ordinal);
                                var endsWith2 = input.EndsWith("*", StringComparison.Ordinal);
                                if (startsWith2 && !endsWith2)
                                {
                                    text3 += "*";
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.GreaterThan,
                                        HasWildcard = true,
                                        Text = input,
                                        Pattern = text3
                                    });
                                    return;
                                }

                                if (!startsWith2 && endsWith2)
                                {
                                    text3 = "*" + text3.Substring(0, text3.Length - 1);
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.GreaterThan,
                                        HasWildcard = true,
                                        Text = input,
                                        Pattern = text3
                                    });
                                    return;
                                }

                                if (!startsWith2 && !endsWith2)
                                {
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.GreaterThan,
                                        Text = input
                                    });
                                    return;
                                }

                                throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + expression);
                            }

                            // Same rules as '<', except that wildcard criteria are marked
                            // IsLiteral.
                            case "<=":
                            {
                                var startsWith4 = input.StartsWith("*", StringComparison.Ordinal);
                                var endsWith4 = input.EndsWith("*", StringComparison.Ordinal);
                                if (!startsWith4 && endsWith4)
                                {
                                    text3 = "*" + text3;
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.LessThanOrEqual,
                                        HasWildcard = true,
                                        Text = input,
                                        Pattern = text3,
                                        IsLiteral = true
                                    });
                                    return;
                                }

                                if (!startsWith4 && !endsWith4)
                                {
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.LessThanOrEqual,
                                        Text = input
                                    });
                                    return;
                                }

                                throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + expression);
                            }

                            // Same rules as '>', except that wildcard criteria are marked
                            // IsLiteral.
                            case ">=":
                            {
                                var startsWith = input.StartsWith("*", StringComparison.Ordinal);
                                var endsWith = input.EndsWith("*", StringComparison.Ordinal);
                                if (startsWith && !endsWith)
                                {
                                    text3 += "*";
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.GreaterThanOrEqual,
                                        HasWildcard = true,
                                        Text = input,
                                        Pattern = text3,
                                        IsLiteral = true
                                    });
                                    return;
                                }

                                if (!startsWith && endsWith)
                                {
                                    text3 = "*" + text3.Substring(0, text3.Length - 1);
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.GreaterThanOrEqual,
                                        HasWildcard = true,
                                        Text = input,
                                        Pattern = text3,
                                        IsLiteral = true
                                    });
                                    return;
                                }

                                if (!startsWith && !endsWith)
                                {
                                    this.Criteria.Add(new FilterCriterion
                                    {
                                        Operator = FilterComparison.GreaterThanOrEqual,
                                        Text = input
                                    });
                                    return;
                                }

                                throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + expression);
                            }
                        }

                        return;
                    }

                    // '=' with a wildcard gives a wildcard criterion whose Operator stays at its
                    // default; for example, '=a*' gives pattern 'a*'.
                    this.Criteria.Add(new FilterCriterion
                    {
                        HasWildcard = true,
                        Text = input,
                        Pattern = text3
                    });
                }
                else
                {
                    // A wildcard with no operator keeps the whole expression as its pattern, and
                    // Operator stays at its default.
                    this.Criteria.Add(new FilterCriterion
                    {
                        HasWildcard = true,
                        Text = input,
                        Pattern = text3
                    });
                }
            }
            else if (match2.Success)
            {
                // Without wildcards the operator maps directly: '>=10' gives GreaterThanOrEqual
                // with text '10'.
                var hb = FilterComparison.Equal;
                var value = match2.Value;
                switch (value)
                {
                    case "<>":
                        hb = FilterComparison.NotEqual;
                        break;

                    case "<":
                        hb = FilterComparison.LessThan;
                        break;

                    case ">":
                        hb = FilterComparison.GreaterThan;
                        break;

                    case "<=":
                        hb = FilterComparison.LessThanOrEqual;
                        break;

                    case ">=":
                        hb = FilterComparison.GreaterThanOrEqual;
                        break;

                    case "=":
                        hb = FilterComparison.Equal;
                        break;
                }

                this.Criteria.Add(new FilterCriterion
                {
                    Operator = hb,
                    Text = input
                });
            }
            else
            {
                // Plain text with neither an operator nor a wildcard keeps Operator at its
                // default.
                this.Criteria.Add(new FilterCriterion
                {
                    Text = input
                });
            }
        }
    }
}

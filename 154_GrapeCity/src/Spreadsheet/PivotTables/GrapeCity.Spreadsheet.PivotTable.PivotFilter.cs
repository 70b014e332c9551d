/*
 * Filters pivot table row or column items in two ways. A top/bottom filter ranks items by an
 * aggregated data field value. A custom filter tests item labels or aggregated values against one
 * or two criteria joined by AND or OR. Both classes implement ApplyValueFiler, which takes the
 * layout nodes of one field, computes each node's value through PivotTableGenerator.CalculateValue
 * and drops a node by setting its index bitmap to DynamicArray<int>.Invalid. The custom filter's
 * Apply instead collects matching item indices and hands them to PivotField.Filter, using a set of
 * IsMatched overloads that turn dates into OLE Automation numbers so that numbers and dates can be
 * compared.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using Criteria = GrapeCity.CalcEngine.Criteria;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Top/bottom filter for pivot fields: ApplyValueFiler is where the work happens, ranking the
    /// field's nodes by a data field value and cutting off a tail either by item count or by a
    /// running sum.
    /// </summary>
    internal class PivotTableTop10Filter : Top10Filter, IPivotTableFilter
    {
        #region Constructors
        /// <summary>
        /// Construct a top10 filter
        /// </summary>
        public PivotTableTop10Filter()
        {
        }

        /// <summary>
        /// Passes the source filter to the base copy constructor, so Clone yields a
        /// PivotTableTop10Filter rather than a plain Top10Filter.
        /// </summary>
        internal PivotTableTop10Filter(PivotTableTop10Filter originFilter) : base(originFilter)
        {
        }
        #endregion

        #region Basic Logic
        /// <summary>
        /// Overridden so the copy keeps the pivot subclass and its IPivotTableFilter behaviour.
        /// </summary>
        public override Filter Clone()
        {
            return new PivotTableTop10Filter(this);
        }

        #endregion

        #region Implement IPivotTableFilter

        public void Apply(PivotField pivotField, PivotFilter pivotFilter)
        {
        }

        /// <summary>
        /// Computes the running-sum limit for value-based filtering. Non-NaN values are appended to
        /// the shared DoubleArray segment that the caller opened and must later restore. In percent
        /// mode the limit is _value percent of their total; otherwise _value itself is the limit. A
        /// zero total returns 0 with allItems set.
        /// </summary>
        private double CalculateThreshold(ref bool allItems, PivotFilter pivotFilter, double[] doubleArray, SpreadEvaluationContext context)
        {
            for (int i = 0; i < doubleArray.Length; i++)
            {
                double number = doubleArray[i];
                // NaN marks text and error values; leaving them out keeps them from turning the
                // percent total into NaN.
                if (!double.IsNaN(number))
                {
                    context._doubleArray.AddValue(doubleArray[i]);
                }
            }

            double threshhold;
            if (this._filterByPercent)
            {
                double sum = CalcHelper.Sum(context._doubleArray.Values, context._doubleArray.UsedCount);
                // With a zero total, any percentage gives a limit of 0, and the caller's first
                // check would then drop every item; setting allItems avoids that.
                if (sum == 0)
                {
                    threshhold = 0;
                    allItems = true;
                    return threshhold;
                }
                // For example, _value 50 with values 40, 30, 20 and 10 gives a total of 100 and a
                // limit of 100 * 50 / 100 = 50.
                threshhold = sum * this._value / 100;
            }
            else
            {
                // In Sum mode _value is an absolute total, so items are kept until their values
                // add up to it.
                threshhold = this._value;
            }
            allItems = false;
            return threshhold;
        }

        /// <summary>
        /// True when items are chosen by a running sum (percent mode or a Sum-type filter) rather
        /// than by a count of items.
        /// </summary>
        private bool IsFilterByValue(PivotFilter pivotFilter)
        {
            return _filterByPercent || pivotFilter._type == BasePivotFilterType.Sum;
        }

        /// <summary>
        /// Ranks the nodes of one field by their aggregated measure value and invalidates the index
        /// bitmap of each node outside the top or bottom set. Returns true when at least one node
        /// was dropped. nodes[0] must exist because it supplies the field, and nodes must hold at
        /// least count entries.
        /// </summary>
        bool IPivotTableFilter.ApplyValueFiler(PivotFilter pivotFilter, PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count)
        {
            // In count mode, asking for as many items as exist or more keeps all of them, e.g. top
            // 10 of 6 items. This return comes before the shared DoubleArray segment is opened, so
            // nothing has to be restored.
            if (!IsFilterByValue(pivotFilter) && this._value >= count)
            {
                // select all items. No need to filter
                return false;
            }

            bool filtered = false;

            PivotField pivotField = nodes[0].Field;
            // Orientation decides whether each node is passed as the row node or the column node
            // when its value is computed.
            bool isRow = pivotField.Orientation == PivotFieldOrientation.Row;
            PivotTable pivotTable = pivotField.PivotTable;

            PivotDataField dataField = pivotTable.GetDataField(pivotFilter._measureField);
            Worksheet sheet = ((SpreadsheetPivotTable)pivotField.PivotTable).Worksheet;

            // Scratch buffer of the workbook set's calc engine. A new segment is opened here and
            // Restore at the end puts the buffer back, so every path after this line must reach
            // that Restore.
            SpreadEvaluationContext context = sheet._workbookSet._calcEngine._evaluationContext;
            DoubleArray.State state = context._doubleArray.StartNewSegment();

            GettingNumberOptions gettingNumberOptions = GettingNumberOptions.Default;
            DynamicArray<PivotValue> valuesArray = new DynamicArray<PivotValue>(0);
            // doubleArray[n] holds node n's sortable number; valuesArray keeps the raw PivotValue
            // for the comparer and for tie checks on non-numeric cutoffs.
            double[] doubleArray = new double[count];
            for (int n = 0; n < count; n++)
            {
                PivotLayoutNode node = nodes[n];
                DynamicArray<int> itemIndexBitmap = node.GetIndexBitmap();
                PivotLayoutNode rowNode = isRow ? node : null;
                PivotLayoutNode colNode = isRow ? null : node;

                // Aggregates the data field over the node's row or column, with no extra index
                // bitmap applied.
                PivotValue value = PivotTableGenerator.CalculateValue(pivotCache, pivotLayout, rowNode, colNode, dataField, dataField.Function, default(DynamicArray<int>), true);
                valuesArray.Add(value);

                switch (value.Type)
                {
                    case PivotValueType.Number:
                        doubleArray[n] = value.Number;
                        break;
                    // Dates rank by their OLE Automation number so they sort together with plain
                    // numbers.
                    case PivotValueType.DateTime:
                        DateTime dt = value.DateTime;
                        doubleArray[n] = dt.ToOADate();
                        break;
                    // An empty aggregate ranks as zero.
                    case PivotValueType.Empty:
                        doubleArray[n] = 0d;
                        break;
                    // Text and error values become NaN; the loops below stop at the first NaN they
                    // meet in sorted order.
                    default:
                        doubleArray[n] = double.NaN;
                        break;
                }
            }

            // Sorts positions, not values: afterwards indices lists node numbers in ranking order,
            // with the comparer given the inverse of _topOrder. The loops below treat indices[0]
            // as the first item to keep and drop a tail starting at position i.
            Top10IndirectDoubleComparer comparer = new Top10IndirectDoubleComparer(doubleArray, valuesArray._innerArray, !_topOrder);
            int[] indices = ArrayHelper.Generate(count);
            Array.Sort(indices, comparer);
            // i ends as the number of ranked items kept; every node from sorted position i onward
            // is dropped below.
            int i = 0;
            double sum = 0;
            if (IsFilterByValue(pivotFilter))
            {
                // Find allItems
                bool allItems = false;
                // When the sum is zero, allItems is set and the loop never breaks on the
                // threshold, so every item is kept.
                double threshold = CalculateThreshold(ref allItems, pivotFilter, doubleArray, context);

                // Filter by value
                for (i = 0; i < count; i++)
                {
                    double dValue = doubleArray[indices[i]];
                    // Items are taken until the running sum reaches the limit, so the item that
                    // crosses it is still kept. With limit 50 and ranked values 40, 30, 20, 10:
                    // after 40 the sum is 40, after 30 it is 70, so the loop stops at i = 2 and
                    // drops 20 and 10.
                    if (!allItems && sum >= threshold)
                        break;
                    if (double.IsNaN(dValue))
                    {
                        // Meeting a non-numeric value before the limit is reached sets i to count,
                        // so no node is dropped at all.
                        i = count;
                        break;
                    }
                    sum += dValue;
                }
            }
            else
            {
                // Filter by number
                if (_value > 0 && _value < count)
                {
                    // The value at the last kept rank is the cutoff; nodes tied with it are kept
                    // as well, even past _value items.
                    double dValue = doubleArray[indices[_value - 1]];
                    if (!double.IsNaN(dValue))
                    {
                        // Number value
                        for (i = 0; i < count; i++)
                        {
                            double dValue2 = doubleArray[indices[i]];
                            // Stops at the first NaN, or at the first value that differs from the
                            // cutoff and lies on the dropped side: below it for top order, above
                            // it for bottom order. Top 2 of 9, 7, 7, 3 gives cutoff 7, keeps 9, 7
                            // and 7, and stops at 3 with i = 3.
                            if (double.IsNaN(dValue2) || (dValue2 != dValue && (dValue2 > dValue) != _topOrder))
                                break;
                        }
                    }
                    else
                    {
                        // Other value type
                        PivotValue value = valuesArray._innerArray[indices[_value - 1]];
                        // With a non-numeric cutoff, the first _value items are kept, and the scan
                        // only extends the kept set over the items that follow and equal the
                        // cutoff's PivotValue.
                        for (i = _value; i < count; i++)
                        {
                            if (!value.Equals(valuesArray._innerArray[indices[i]]))
                                break;
                        }
                    }
                }
            }

            // Invalidate the item bitmap from i-th item
            for (; i < count; i++)
            {
                // indices maps the sorted position back to a node; the Invalid bitmap marks that
                // node as filtered out.
                nodes[indices[i]].SetIndexBitmap(DynamicArray<int>.Invalid);
                // filtered becomes true as soon as one node is dropped.
                filtered = true;
            }

            // Puts the scratch buffer back to the state captured by StartNewSegment, discarding
            // the values CalculateThreshold added.
            context._doubleArray.Restore(ref state);
            return filtered;
        }
        #endregion
    }

    /// <summary>
    /// Label and value filter with one or two criteria joined by _isAndRelationship. Apply filters
    /// a field's items by their label or value. ApplyValueFiler either tests each node's aggregated
    /// measure value or falls back to Apply.
    /// </summary>
    internal class PivotTableCustomFilter : CustomFilter, IPivotTableFilter
    {
        /// <summary>
        /// Localized text that stands for an empty item; in IsMatchedEmptyValue an Equal criterion
        /// with this text matches empty items.
        /// </summary>
        internal static string EMPTY_VALUE_STRING = Localizer.ResourceStrings.GetLocalizedText("PivotValueType.Empty.Text");

        #region Constructors
        /// <summary>
        /// Construct a custom filter
        /// </summary>
        public PivotTableCustomFilter()
        {
            // Both criteria compare text ignoring case under the current culture; the copy
            // constructor does not set this itself.
            _firstCriteria._criteria._stringComparison = StringComparison.CurrentCultureIgnoreCase;
            _secondCriteria._criteria._stringComparison = StringComparison.CurrentCultureIgnoreCase;
        }

        internal PivotTableCustomFilter(PivotTableCustomFilter filter) : base(filter)
        {
        }

        #endregion

        #region Basic Logic

        /// <summary>
        /// Keeps the pivot subclass, so the copy still filters pivot fields.
        /// </summary>
        public override Filter Clone()
        {
            PivotTableCustomFilter result = new PivotTableCustomFilter(this);
            return result;
        }

        /// <summary>
        /// Text overload: for Equal and NotEqual, an item flagged empty is judged by
        /// IsMatchedEmptyValue instead of by its formatted text. Every other operator, and every
        /// non-empty item, goes to the criterion's own text match.
        /// </summary>
        private static bool IsMatched(ref Criteria criteria, string text, bool isEmpty)
        {
            CriteriaOperatorType operatorType = criteria.Operator;
            // Only Equal and NotEqual have a special rule for empty items.
            if (operatorType == CriteriaOperatorType.Equal || operatorType == CriteriaOperatorType.NotEqual)
            {
                if (!isEmpty)
                    return criteria.IsMatched(text, null);
                else
                    return IsMatchedEmptyValue(ref criteria);
            }

            return criteria.IsMatched(text, null);
        }

        /// <summary>
        /// Joins two criteria on a formatted label, where operator None on the second means there
        /// is no second test. With AND the second is checked only when the first passed; with OR it
        /// is checked only when the first failed. For example, if the first fails, the second is
        /// set and the relation is OR, the result is the second test.
        /// </summary>
        private bool IsMatched(ref Criteria criteria, ref Criteria criteria2, string text, bool isEmpty)
        {
            bool result = IsMatched(ref criteria, text, isEmpty);
            if (result)
            {
                if (criteria2.Operator != CriteriaOperatorType.None && _isAndRelationship)
                {
                    result = IsMatched(ref criteria2, text, isEmpty);
                }
            }
            else
            {
                if (criteria2.Operator == CriteriaOperatorType.None || _isAndRelationship)
                {
                    result = false;
                }
                else
                {
                    result = IsMatched(ref criteria2, text, isEmpty);
                }
            }
            return result;
        }

        /// <summary>
        /// Value overload of the empty rule: Equal and NotEqual send empty items to
        /// IsMatchedEmptyValue, and everything else goes to the type-aware comparison.
        /// </summary>
        private static bool IsMatched(ref Criteria criteria, PivotValue checkingValue, bool isEmpty)
        {
            CriteriaOperatorType operatorType = criteria.Operator;
            if (operatorType == CriteriaOperatorType.Equal || operatorType == CriteriaOperatorType.NotEqual)
            {
                if (!isEmpty)
                    return IsMatched(criteria, checkingValue);
                else
                    return IsMatchedEmptyValue(ref criteria);
            }
            else
            {
                return IsMatched(criteria, checkingValue);
            }
        }

        /// <summary>
        /// Tests one value against two criteria, combined by AND or OR exactly as in the text
        /// overload. The relation is a parameter rather than _isAndRelationship, so no instance is
        /// needed.
        /// </summary>
        internal static bool IsMatched(ref Criteria criteria, ref Criteria criteria2, PivotValue value, bool useWholeDay, bool isAndRelationship)
        {
            // applies whole day rule
            if (useWholeDay)
            {
                if (value.Type == PivotValueType.DateTime)
                {
                    // Whole-day rule: a date with an OA number of 1 or more loses its time part,
                    // so 3.75 becomes 3.0 and equals a criterion on that day. Values under 1 keep
                    // their time.
                    if (value.DateTime.ToOADate() >= 1)
                        value = new PivotValue(value.DateTime.Date);
                }
            }

            bool result;

            // isEmpty is computed after the whole-day step, which only ever changes DateTime
            // values.
            bool isEmpty = value.Type == PivotValueType.Empty;
            result = IsMatched(ref criteria, value, isEmpty);
            if (result)
            {
                if (criteria2.Operator != CriteriaOperatorType.None && isAndRelationship)
                {
                    result = IsMatched(ref criteria2, value, isEmpty);
                }
            }
            else
            {
                if (criteria2.Operator == CriteriaOperatorType.None || isAndRelationship)
                {
                    result = false;
                }
                else
                {
                    result = IsMatched(ref criteria2, value, isEmpty);
                }
            }
            return result;
        }

        /// <summary>
        /// Type-aware comparison of one value with one criterion. Dates and time spans are turned
        /// into numbers so numbers, dates and time spans can be ordered against each other.
        /// stringMode 1 uses the wildcard tokens, 2 treats the criterion text as a regular
        /// expression, and 0 compares text by String.Compare under the criterion's comparison.
        /// Types a branch does not list give false, except under NotEqual, where most give true.
        /// </summary>
        private static bool IsMatched(Criteria criteria, PivotValue checkingValue)
        {
            PrimitiveValue value = criteria.Value;
            switch (criteria.Operator)
            {
                // Operator None matches only a zero: a number 0 or a date whose OA number is 0.
                case CriteriaOperatorType.None:
                {
                    switch (checkingValue.Type)
                    {
                        case PivotValueType.Number:
                            return checkingValue.Number == 0d;
                        case PivotValueType.DateTime:
                            return checkingValue.DateTime.ToOADate() == 0d;
                    }

                    return false;
                }
                case CriteriaOperatorType.GreaterThan:
                {
                    switch (checkingValue.Type)
                    {
                        case PivotValueType.Text:
                            // In this branch stringMode 1 is a wildcard pattern, and GreaterThan
                            // passes text that does not match it. Any other mode compares the text
                            // and needs a text criterion.
                            if (criteria.stringMode == 1)
                            {
                                // A wild card.
                                return !Wildcard.IsMatch(criteria.wilcardTokens!, checkingValue.Text, false, 0, criteria._stringComparison);
                            }
                            else
                            {
                                return value._valueType == ValueType.Text && String.Compare(checkingValue.Text, value._text, criteria._stringComparison) > 0;
                            }
                        // For a number, the criterion's value type picks what to compare against;
                        // a text criterion counts only when _useTextAsNumeric holds a parsed
                        // number in _dStringValue.
                        case PivotValueType.Number:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.Number > criteria.Value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.Number > value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.Number > CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? checkingValue.Number > criteria._dStringValue : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        case PivotValueType.Empty:
                            // An empty value marking no intersection is treated as 0 and run again
                            // through the Number case; other empty values never pass. The other
                            // ordering operators repeat this rule.
                            if (checkingValue.IsNoIntersection())
                            {
                                checkingValue = new PivotValue(0d);
                                goto case PivotValueType.Number;
                            }
                            else
                                return false;

                        // Dates compare by OA number, so a date at OA 2.5 is greater than a Number
                        // criterion of 2.
                        case PivotValueType.DateTime:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.DateTime.ToOADate() > value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.DateTime.ToOADate() > value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.DateTime.ToOADate() > CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ?
                                        (checkingValue.DateTime.ToOADate() > criteria._dStringValue) : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        default:
                            return false;
                    }
                }
                case CriteriaOperatorType.GreaterThanOrEqual:
                {
                    switch (checkingValue.Type)
                    {
                        case PivotValueType.Text:
                            // In any pattern mode (wildcard or regex), every text value counts as
                            // greater or equal.
                            if (criteria.stringMode != 0)
                            {
                                return true;
                            }
                            return value._valueType == ValueType.Text && String.Compare(checkingValue.Text, value._text, criteria._stringComparison) >= 0;
                        case PivotValueType.Number:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.Number >= value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.Number >= value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.Number >= CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? checkingValue.Number >= criteria._dStringValue : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        case PivotValueType.Empty:
                            if (checkingValue.IsNoIntersection())
                            {
                                checkingValue = new PivotValue(0d);
                                goto case PivotValueType.Number;
                            }
                            return false;
                        case PivotValueType.DateTime:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.DateTime.ToOADate() >= value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.DateTime.ToOADate() >= value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.DateTime.ToOADate() >= CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? (checkingValue.DateTime.ToOADate() >= criteria._dStringValue) : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        default:
                            return false;
                    }
                }
                case CriteriaOperatorType.LessThan:
                {
                    switch (checkingValue.Type)
                    {
                        case PivotValueType.Text:
                            // In any pattern mode, no text value counts as less than.
                            if (criteria.stringMode != 0)
                            {
                                return false;
                            }
                            return value._valueType == ValueType.Text && String.Compare(checkingValue.Text, value._text, criteria._stringComparison) < 0;
                        case PivotValueType.Number:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.Number < value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.Number < value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.Number < CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? checkingValue.Number < criteria._dStringValue : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        case PivotValueType.Empty:
                            if (checkingValue.IsNoIntersection())
                            {
                                checkingValue = new PivotValue(0d);
                                goto case PivotValueType.Number;
                            }
                            return false;
                        case PivotValueType.DateTime:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.DateTime.ToOADate() < value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.DateTime.ToOADate() < value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.DateTime.ToOADate() < CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? (checkingValue.DateTime.ToOADate() < criteria._dStringValue) : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        default:
                            return false;
                    }
                }
                case CriteriaOperatorType.LessThanOrEqual:
                {
                    switch (checkingValue.Type)
                    {
                        case PivotValueType.Text:
                            // In wildcard mode, LessThanOrEqual passes text that matches the
                            // pattern, the opposite of GreaterThan above.
                            if (criteria.stringMode == 1)
                            {
                                // A wild card.
                                return Wildcard.IsMatch(criteria.wilcardTokens!, checkingValue.Text, false, 0, criteria._stringComparison);
                            }
                            else
                            {
                                return value._valueType == ValueType.Text && String.Compare(checkingValue.Text, value._text, criteria._stringComparison) <= 0;
                            }
                        case PivotValueType.Number:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.Number <= value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.Number <= value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.Number <= CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? checkingValue.Number <= criteria._dStringValue : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        case PivotValueType.Empty:
                            if (checkingValue.IsNoIntersection())
                            {
                                checkingValue = new PivotValue(0d);
                                goto case PivotValueType.Number;
                            }
                            return false;
                        case PivotValueType.DateTime:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    return checkingValue.DateTime.ToOADate() <= value._number;
                                case PrimitiveValueType.DateTime:
                                    return checkingValue.DateTime.ToOADate() <= value._date.ToOADate();
                                case PrimitiveValueType.TimeSpan:
                                    return checkingValue.DateTime.ToOADate() <= CalcHelper.ToNumber(value._timeSpan);
                                case PrimitiveValueType.Text:
                                    return criteria._useTextAsNumeric ? (checkingValue.DateTime.ToOADate() <= criteria._dStringValue) : false;
                                default:
                                    Debug.Assert(false);
                                    return false;
                            }
                        default:
                            return false;
                    }
                }
                // Equal first applies the pattern modes, which can only match text values;
                // otherwise the criterion's value type picks the rule.
                case CriteriaOperatorType.Equal:
                    {
                        switch (criteria.stringMode)
                        {
                            case 1:
                                return (checkingValue.Type == PivotValueType.Text) && Wildcard.IsMatch(criteria.wilcardTokens!, checkingValue.Text, false, 0, criteria._stringComparison);
                            case 2:
                                {
                                    // The regex is built from the criterion text on every call,
                                    // and is case-insensitive only when the comparison is
                                    // CurrentCultureIgnoreCase.
                                    Regex regex = new Regex(value._text, criteria._stringComparison == StringComparison.CurrentCultureIgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
                                    return (checkingValue.Type == PivotValueType.Text) && regex.IsMatch(checkingValue.Text);
                                }
                            default:
                                switch ((PrimitiveValueType)value.ValueType)
                                {
                                    // An Empty criterion matches nothing here except the zero case
                                    // below; with Equal, the calling overload sends empty values
                                    // to IsMatchedEmptyValue instead.
                                    case PrimitiveValueType.Empty:
                                        switch (checkingValue.Type)
                                        {
                                            case PivotValueType.Number:
                                                // With zeros treated as null, a checked value of 0
                                                // equals an empty criterion.
                                                return criteria._processZerosAsNull && checkingValue.Number == 0;
                                            case PivotValueType.Empty:
                                                return false;
                                            case PivotValueType.Text:
                                                return false;
                                            case PivotValueType.DateTime:
                                                return false;
                                            case PivotValueType.Error:
                                                return false;
                                            default:
                                                Debug.Assert(false);
                                                return false;
                                        }
                                    case PrimitiveValueType.Error:
                                        // An error criterion matches only an error with the same
                                        // code.
                                        if (checkingValue.Type != PivotValueType.Error)
                                        {
                                            return false;
                                        }
                                        return checkingValue.Error == value._error;
                                    case PrimitiveValueType.Number:
                                        switch (checkingValue.Type)
                                        {
                                            case PivotValueType.DateTime:
                                                return checkingValue.DateTime.ToOADate() == value._number;
                                            case PivotValueType.Number:
                                                return checkingValue.Number == value._number;
                                            case PivotValueType.Empty:
                                                // A no-intersection empty counts as 0 here, so it
                                                // equals a Number criterion of 0.
                                                return checkingValue.IsNoIntersection() && value._number == 0;
                                            case PivotValueType.Text:
                                                return false;
                                            case PivotValueType.Error:
                                                return false;
                                            default:
                                                Debug.Assert(false);
                                                return false;
                                        }
                                    case PrimitiveValueType.DateTime:
                                        switch (checkingValue.Type)
                                        {
                                            case PivotValueType.Number:
                                                return checkingValue.Number == value._date.ToOADate();
                                            case PivotValueType.DateTime:
                                                // Date against date compares the full DateTime, time
                                                // included; the caller's whole-day rule is what lets
                                                // a date carrying a time equal a midnight criterion.
                                                return checkingValue.DateTime == value._date;
                                            case PivotValueType.Empty:
                                                return false;
                                            case PivotValueType.Text:
                                                return false;
                                            case PivotValueType.Error:
                                                return false;
                                            default:
                                                Debug.Assert(false);
                                                return false;
                                        }
                                    // A time span criterion never equals any pivot value.
                                    case PrimitiveValueType.TimeSpan:
                                        switch (checkingValue.Type)
                                        {
                                            case PivotValueType.Number:
                                            case PivotValueType.DateTime:
                                            case PivotValueType.Empty:
                                            case PivotValueType.Text:
                                            case PivotValueType.Error:
                                            default:
                                                return false;
                                        }
                                    case PrimitiveValueType.Text:
                                        // With _useTextAsNumeric, the criterion text is compared
                                        // as the number in _dStringValue, and text or error values
                                        // fall through to false. Without it, text is compared
                                        // ignoring case under the current culture regardless of
                                        // _stringComparison.
                                        if (criteria._useTextAsNumeric)
                                        {
                                            switch (checkingValue.Type)
                                            {
                                                case PivotValueType.Number:
                                                    return checkingValue.Number == criteria._dStringValue;
                                                case PivotValueType.Empty:
                                                    return checkingValue.IsNoIntersection() && criteria._dStringValue == 0;
                                                case PivotValueType.DateTime:
                                                    return checkingValue.DateTime.ToOADate() == criteria._dStringValue;
                                            }
                                        }
                                        else
                                        {
                                            if (checkingValue.Type == PivotValueType.Text)
                                            {
                                                return String.Compare(checkingValue.Text, value._text, StringComparison.CurrentCultureIgnoreCase) == 0;
                                            }
                                        }
                                        return false;
                                    default:
                                        Debug.Assert(false);
                                        switch (checkingValue.Type)
                                        {
                                            case PivotValueType.Number:
                                            case PivotValueType.Text:
                                            case PivotValueType.DateTime:
                                            case PivotValueType.Empty:
                                            case PivotValueType.Error:
                                            default:
                                                return false;
                                        }
                                }
                        }
                    }
                // NotEqual mirrors Equal but lets values of other types through in most branches.
                case CriteriaOperatorType.NotEqual:
                    switch (criteria.stringMode)
                    {
                        // Non-text values always pass; text passes only when it does not match the
                        // pattern.
                        case 1:
                            // A wild card.
                            return (checkingValue.Type != PivotValueType.Text) || !Wildcard.IsMatch(criteria.wilcardTokens!, checkingValue.Text, false, 0, criteria._stringComparison);
                        // In regex mode only text values can pass, unlike wildcard mode above.
                        case 2:
                            {
                                // A RegEx.
                                Regex regex = new Regex(value._text, criteria._stringComparison == StringComparison.CurrentCultureIgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
                                return (checkingValue.Type == PivotValueType.Text) && !regex.IsMatch(checkingValue.Text);
                            }
                        default:
                            switch ((PrimitiveValueType)value.ValueType)
                            {
                                // An Empty criterion passes only empty values that are real
                                // blanks, not no-intersection ones.
                                case PrimitiveValueType.Empty:
                                    switch (checkingValue.Type)
                                    {
                                        case PivotValueType.Empty:
                                            return !checkingValue.IsNoIntersection();
                                        default:
                                            return false;
                                    }
                                case PrimitiveValueType.Error:
                                    // Anything other than an error with the same code passes.
                                    return (checkingValue.Type != PivotValueType.Error) || (value._error != checkingValue.Error);
                                case PrimitiveValueType.Number:
                                    switch (checkingValue.Type)
                                    {
                                        case PivotValueType.Number:
                                            return checkingValue.Number != value._number;
                                        case PivotValueType.DateTime:
                                            return checkingValue.DateTime.ToOADate() != value._number;
                                        case PivotValueType.Empty:
                                            // A no-intersection empty counts as 0, so it passes
                                            // only when the criterion is not 0; other empty values
                                            // fail.
                                            return checkingValue.IsNoIntersection() && value._number != 0;
                                        case PivotValueType.Error:
                                            return true;
                                        case PivotValueType.Text:
                                            return true;
                                        default:
                                            return true;
                                    }
                                case PrimitiveValueType.DateTime:
                                    switch (checkingValue.Type)
                                    {
                                        case PivotValueType.Number:
                                            return checkingValue.Number != value._date.ToOADate();
                                        case PivotValueType.DateTime:
                                            return checkingValue.DateTime != value._date;
                                        case PivotValueType.Empty:
                                            // With a DateTime criterion, every value that is
                                            // neither a date nor a number passes.
                                            return true;
                                        case PivotValueType.Error:
                                            return true;
                                        case PivotValueType.Text:
                                            return true;
                                        default:
                                            return true;
                                    }
                                case PrimitiveValueType.TimeSpan:
                                    switch (checkingValue.Type)
                                    {
                                        case PivotValueType.Number:
                                        case PivotValueType.DateTime:
                                        case PivotValueType.Empty:
                                        case PivotValueType.Error:
                                        case PivotValueType.Text:
                                        default:
                                            return true;
                                    }
                                case PrimitiveValueType.Text:
                                    // A criterion of a single space, checked against a text value,
                                    // passes only text that has some non-whitespace character: "
                                    // " fails and "a" passes.
                                    if (value._text.Equals(" ") && checkingValue.Type == PivotValueType.Text)
                                    {
                                        return !string.IsNullOrWhiteSpace(checkingValue.Text);
                                    }
                                    if (criteria._useTextAsNumeric)
                                    {
                                        switch (checkingValue.Type)
                                        {
                                            case PivotValueType.Number:
                                                return checkingValue.Number != criteria._dStringValue;
                                            case PivotValueType.DateTime:
                                                return checkingValue.DateTime.ToOADate() != criteria._dStringValue;
                                            case PivotValueType.Empty:
                                                return checkingValue.IsNoIntersection() && criteria._dStringValue != 0;
                                            default:
                                                return true;
                                        }
                                    }
                                    // Without numeric parsing, a text criterion lets every value
                                    // through here; Apply sends criteria whose FilterValueType is
                                    // Text and not numeric to the text overload instead.
                                    switch (checkingValue.Type)
                                    {
                                        case PivotValueType.Number:
                                        case PivotValueType.Empty:
                                        case PivotValueType.Error:
                                        case PivotValueType.DateTime:
                                            return true;
                                        default:
                                            return true;
                                    }
                                default:
                                    Debug.Assert(false);
                                    return true;
                            }
                    }
                default:
                {
                    Debug.Assert(false);
                    return false;
                }
            }
        }

        /// <summary>
        /// Decides an empty item under Equal or NotEqual. Equal matches an Empty criterion, or one
        /// whose text equals EMPTY_VALUE_STRING ignoring case. NotEqual passes for any text
        /// criterion except a single space and fails otherwise. Other operators return false.
        /// </summary>
        private static bool IsMatchedEmptyValue(ref Criteria criteria)
        {
            PrimitiveValue value = criteria.Value;
            var operatorType = criteria.Operator;
            switch (operatorType)
            {
                case CriteriaOperatorType.Equal:
                    {
                        return ((PrimitiveValueType)value.ValueType == PrimitiveValueType.Empty) || String.Equals(value._text, EMPTY_VALUE_STRING, StringComparison.CurrentCultureIgnoreCase);
                    }
                case CriteriaOperatorType.NotEqual:
                    {
                        if (value._valueType == ValueType.Text)
                        {
                            return !string.Equals(value._text, " ", StringComparison.CurrentCultureIgnoreCase);
                        }
                        break;
                    }
            }
            return false;
        }

        #endregion

        #region Implement IPivotTableFilter
        
        /// <summary>
        /// Builds the list of matching item indices for the field and hands it to
        /// PivotField.Filter. Items are matched by formatted label when the first criterion is text
        /// and not parsed as a number; otherwise they are matched by value under the whole-day
        /// rule. The list holds shared item indices for group fields filtered by value, and field
        /// item indices otherwise.
        /// </summary>
        public void Apply(PivotField pivotField, PivotFilter pivotFilter)
        {
            Criteria criteria = _firstCriteria._criteria;
            // useItemText depends only on the first criterion, yet it also decides how the second
            // criterion is applied.
            bool useItemText = !criteria._useTextAsNumeric && criteria.FilterValueType == ValueType.Text;

            Criteria criteria2 = _secondCriteria._criteria;
            bool useCriteria2 = criteria2.Operator != CriteriaOperatorType.None;

            PivotTable pivotTable = pivotField.PivotTable;
            // The formatter comes from the field's number format, so labels are matched as the
            // field shows them; only the text path needs it.
            IFormatter formatter = useItemText ? pivotTable.GetFormatter(pivotField.NumberFormatId) : null;
            DynamicArray<int> indexArray = new DynamicArray<int>(0);

            // Items and shared values are read below, so the cache must be loaded first.
            pivotField.EnsureCacheLoaded();

            int count;
            // Without a filter label, empty items are flagged so Equal and NotEqual use the empty
            // rules; with a label, they are matched by their formatted text.
            bool ignoreEmptyText = string.IsNullOrEmpty(pivotFilter._label);
            if (pivotField.CacheField.IsGroupFieldFilteredByValue())
            {
                PivotCacheField cacheField = pivotField.CacheField;
                count = cacheField.ItemCount;
                for (int i = 0; i < count; i++)
                {
                    // Shared items are read directly, so i recorded below is the shared item
                    // index.
                    PivotValue value = cacheField.GetSharedItemValue(i);
                    if (useItemText)
                    {
                        FormatResult formatResult = pivotTable.FormatValue(value, formatter);
                        // An item whose formatting fails is never added, so it ends up filtered
                        // out.
                        if (formatResult.Success)
                        {
                            if (IsMatched(ref criteria, ref criteria2, formatResult.Text, ignoreEmptyText && value.Type == PivotValueType.Empty))
                            {
                                indexArray.Add(i);
                            }
                        }
                    }
                    else
                    {
                        if (IsMatched(ref criteria, ref criteria2, value, pivotFilter._useWholeDay, _isAndRelationship))
                        {
                            indexArray.Add(i);
                        }
                    }
                }
            }
            else
            {
                count = pivotField.GetFieldItemCount();
                for (int i = 0; i < count; i++)
                {
                    PivotFieldItem item = pivotField.GetFieldItem(i);
                    // Only Data items are tested; other item types are never added to the list.
                    if (item.Type == PivotItemType.Data)
                    {
                        if (useItemText)
                        {
                            PivotValue caption = pivotField.GetCaption(i);
                            FormatResult formatResult = pivotTable.FormatValue(caption, formatter);
                            if (formatResult.Success)
                            {
                                if (IsMatched(ref criteria, ref criteria2, formatResult.Text, ignoreEmptyText && caption.Type == PivotValueType.Empty))
                                {
                                    indexArray.Add(i);
                                }
                            }
                        }
                        else
                        {
                            // The value path reads the cache value through the item's cache index,
                            // while the list records the field item index i.
                            PivotValue value = pivotField.GetValue(item.CacheItemIndex);
                            if (IsMatched(ref criteria, ref criteria2, value, pivotFilter._useWholeDay, _isAndRelationship))
                            {
                                indexArray.Add(i);
                            }
                        }
                    }
                }
            }

            // When every counted item matched, the default array is passed; otherwise the list of
            // matching indices is. count includes non-Data items, which are never added, so the
            // default is passed only when there are none and every data item matched.
            pivotField.Filter(indexArray._size == count ? default(DynamicArray<int>) : indexArray);
        }
        /// <summary>
        /// Filters one field's nodes. With a measure field, each node's aggregated value is tested
        /// and failing nodes are invalidated. Without one, the filter is applied as a label filter
        /// to the field itself, and the nodes are then refreshed from the field's group shared
        /// items. Returns whether anything is filtered afterwards.
        /// </summary>
        bool IPivotTableFilter.ApplyValueFiler(PivotFilter pivotFilter, PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count)
        {
            Criteria criteria = _firstCriteria._criteria;
            Criteria criteria2 = _secondCriteria._criteria;

            bool filtered = false;

            PivotField pivotField = nodes[0].Field;
            bool isRow = pivotField.Orientation == PivotFieldOrientation.Row;
            PivotTable pivotTable = pivotField.PivotTable;
            // A negative measure index means no data field is involved.
            if (pivotFilter._measureField >= 0)
            {
                PivotDataField dataField = pivotTable.GetDataField(pivotFilter._measureField);

                for (int n = 0; n < count; n++)
                {
                    PivotLayoutNode node = nodes[n];
                    PivotLayoutNode rowNode = isRow ? node : null;
                    PivotLayoutNode colNode = isRow ? null : node;
                    PivotValue value = PivotTableGenerator.CalculateValue(pivotCache, pivotLayout, rowNode, colNode, dataField, dataField.Function, default(DynamicArray<int>), true);
                    // Blank aggregates are tested as zero, so a criterion such as greater than -1
                    // keeps them.
                    if (value.Type == PivotValueType.Empty)
                        value = PivotValue.Zero;

                    // A node that fails is dropped through the same Invalid bitmap marker the
                    // top/bottom filter uses.
                    if (!IsMatched(ref criteria, ref criteria2, value, pivotFilter._useWholeDay, _isAndRelationship))
                    {
                        node.SetIndexBitmap(DynamicArray<int>.Invalid);
                        filtered = true;
                    }
                }
            }
            else
            {
                // Remembered so the nodes are also refreshed when Apply removes an earlier filter
                // and the field ends up unfiltered.
                bool wasFilted = pivotField.IsFiltered();

                Apply(pivotField, pivotFilter);

                // The result reports the field's filter state after Apply, not whether this call
                // changed it.
                filtered = pivotField.IsFiltered();

                if (filtered || wasFilted)
                {
                    PivotTableAutoFilter.UpdateIndexBitmapFromGroupFieldSharedItems(pivotCache, nodes, count);
                }
            }

            return filtered;
        }
        #endregion
    }
}

/*
 * Keeps a pivot table's filters per source field and turns them into auto-filter criteria that
 * decide which cache items stay visible. Each field owns a FieldFilterState with two slots:
 * filters that FilterMapper.IsValueCondition reports as value conditions take the second slot and
 * are also kept in the flat Filters list, and all other filters take the first slot. CreateFilter
 * and AddPrepared first build a filter's AutoFilter from its kind and then route it through Add,
 * which classifies it and fills the slot. BuildFieldResults must run before any items are tested.
 * It evaluates each first-slot filter against its field's cache entries through a
 * PivotCellContext, and EvaluateFieldResults and IsVisible then read the stored index ranges.
 * PivotValueContext offers a plain list of numbers through the same calculation interface.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Owns one FieldFilterState per source field index. Enumeration yields each field's first
    /// filter and then its second, in the dictionary's key order.
    /// </summary>
    internal class PivotFilterCollection : IEnumerable<PivotFilterData>
    {
        /// <summary>
        /// Maps a field index in the data source to its two-slot filter state. Entries are created
        /// on demand by Add and GetOrCreateFieldFilters.
        /// </summary>
        private readonly Dictionary<int, FieldFilterState> fieldStates = new Dictionary<int, FieldFilterState>();

        /// <summary>
        /// Only Add appends here, and only value-condition filters; RemoveFieldFilter takes them
        /// out again. First-slot filters never appear in this list.
        /// </summary>
        private readonly List<PivotFilterData> filters = new List<PivotFilterData>();

        /// <summary>
        /// Supplies the AutoFit flag, the workbook culture and the cache definition whose field
        /// entries are filtered.
        /// </summary>
        private readonly PivotTable2 pivot;

        /// <summary>
        /// Highest filter Id seen so far; CreateFilter numbers a new filter one above it.
        /// </summary>
        private int lastId;

        /// <summary>
        /// Per-field visible item ranges from the last BuildFieldResults call. The field is null
        /// until that call, so EvaluateFieldResults and IsVisible must not run before it.
        /// </summary>
        private Dictionary<int, RangeSet> fieldResults;

        public PivotFilterCollection(PivotTable2 pivot)
        {
            this.pivot = pivot;
        }

        public List<PivotFilterData> Filters => this.filters;

        /// <summary>
        /// Files a filter under its field: value conditions take the second slot and join Filters,
        /// and all others take the first slot. With fromAPI true the filter replaces whatever sits
        /// in its slot; otherwise it replaces the occupant only if its EvaluationOrder is higher.
        /// When the pivot's AutoFit is false, the field's other slot is cleared as well.
        /// </summary>
        public void Add(PivotFilterData filter, bool fromAPI = false)
        {
            bool isValueCondition = FilterMapper.IsValueCondition(filter);
            // Criteria are flagged for wildcards or direct selection before the filter is stored,
            // so that later evaluation sees the flags.
            PivotFilterCollection.PrepareCriteria(filter, isValueCondition);
            if (!this.fieldStates.TryGetValue(filter.FieldIndex, out FieldFilterState fieldState))
            {
                fieldState = new FieldFilterState();
                fieldState.FieldId = filter.FieldIndex;
                this.fieldStates.Add(filter.FieldIndex, fieldState);
            }
            if (isValueCondition)
            {
                fieldState.SetSecondFilter(filter, fromAPI, !this.pivot.AutoFit);
                // Appended whether or not SetSecondFilter actually placed the filter in the slot.
                this.Filters.Add(filter);
            }
            else
            {
                fieldState.SetFirstFilter(filter, fromAPI, !this.pivot.AutoFit);
            }
            // Keeps LastId at least as large as any Id added. For example, adding Ids 3 and 7 in
            // either order leaves LastId at 7, so the next CreateFilter gets 8.
            this.LastId = Math.Max(filter.Id, this.LastId);
        }

        /// <summary>
        /// Walks the cells of filter.AutoFilter, so that must already be populated. It only sets
        /// flags on the existing criteria and never replaces them.
        /// </summary>
        private static void PrepareCriteria(PivotFilterData filter, bool isValueCondition)
        {
            if (!isValueCondition)
            {
                foreach (FilterColumn column in filter.AutoFilter.Cells)
                {
                    // Columns that hold other criteria types, such as value lists or dynamic
                    // filters, are skipped.
                    CriteriaFilter criteriaFilter = (object)column.Criteria as CriteriaFilter;
                    if (criteriaFilter != null)
                    {
                        foreach (FilterCriterion criterion in criteriaFilter.Criteria)
                        {
                            // A criterion text that contains * or ? is treated as a pattern, and
                            // the text itself becomes the pattern. For example, "ab*" comes from
                            // CaptionBeginsWith. Texts without those characters are left
                            // untouched.
                            if (System.Text.RegularExpressions.Regex.Match(criterion.Text, "[*?]", System.Text.RegularExpressions.RegexOptions.CultureInvariant).Success)
                            {
                                criterion.HasWildcard = true;
                                criterion.Pattern = criterion.Text;
                                // IsLiteral is set only when the operator is NotEqual, as it is
                                // for the negated caption kinds such as CaptionNotContains.
                                criterion.IsLiteral = (criterion.Operator == FilterComparison.NotEqual);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (FilterColumn column in filter.AutoFilter.Cells)
                {
                    Top10FilterCriteria top10 = (object)column.Criteria as Top10FilterCriteria;
                    // Only Sum-kind top-10 criteria get IsDirectSelection. Count and Percent keep
                    // whatever their constructor set.
                    if (top10 != null && filter.Kind == PivotFilterKind.Sum)
                    {
                        top10.IsDirectSelection = true;
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for filters whose Kind, string values and Id are already filled in. The
        /// criteria are rebuilt from Kind, and the filter is filed with fromAPI false, so it yields
        /// to a slot occupant with a higher EvaluationOrder. LastId rises to the filter's Id if
        /// needed.
        /// </summary>
        public void AddPrepared(PivotFilterData filter, bool isTop, double itemCount)
        {
            this.BuildAutoFilter(filter, isTop, itemCount);
            this.Add(filter, false);
        }

        /// <summary>
        /// Builds a new filter from caller arguments, gives it the next Id and files it with
        /// fromAPI true, so it always replaces the current filter in its slot.
        /// fieldIndexInDataSource keys the field state. fieldIndexInTable is only checked by
        /// ValidateFilterType and stored as OldFieldIndex.
        /// </summary>
        public PivotFilterData CreateFilter(PivotFilterType filterType, object filterValue1, object filterValue2, int fieldIndexInDataSource, int fieldIndexInTable, string name, string description, bool useWhole, bool isTop)
        {
            // Throws before anything is created or numbered, so a rejected call leaves LastId
            // unchanged.
            this.ValidateFilterType(filterType, fieldIndexInTable);
            string firstValue = null;
            string secondValue = null;
            // A null value stays null in StringValue1 or StringValue2. FormatFilterValue can also
            // return null, for types it does not handle.
            if (filterValue1 != null)
            {
                firstValue = this.FormatFilterValue(filterValue1);
            }
            if (filterValue2 != null)
            {
                secondValue = this.FormatFilterValue(filterValue2);
            }
            // The cast maps PivotFilterType to PivotFilterKind by numeric value.
            PivotFilterData filter = new PivotFilterData
            {
                Kind = (PivotFilterKind)filterType,
                StringValue1 = firstValue,
                StringValue2 = secondValue,
                FieldIndex = fieldIndexInDataSource,
                OldFieldIndex = fieldIndexInTable,
                Name = name,
                Description = description
            };
            double num = -1.0;
            if (filter.Kind == PivotFilterKind.Count || filter.Kind == PivotFilterKind.Sum || filter.Kind == PivotFilterKind.Percent)
            {
                num = Convert.ToDouble(filterValue1);
            }
            // This is a pre-increment, so with LastId 7 the filter gets Id 8 and LastId becomes 8.
            // The Math.Max in Add then leaves it at 8.
            filter.Id = ++this.LastId;
            this.BuildAutoFilter(filter, isTop, num);
            this.Add(filter, true);
            filter.UseWholeDay = useWhole;
            return filter;
        }

        /// <summary>
        /// Value and top-10 filter types need a non-negative index into the table's data fields.
        /// Label and date types pass whatever the index.
        /// </summary>
        private void ValidateFilterType(PivotFilterType filterType, int fieldIndexInTable)
        {
            bool flag = false;
            switch (filterType)
            {
                case PivotFilterType.ValueBetween:
                case PivotFilterType.ValueEqual:
                case PivotFilterType.ValueGreaterThan:
                case PivotFilterType.ValueGreaterThanOrEqual:
                case PivotFilterType.ValueLessThan:
                case PivotFilterType.ValueLessThanOrEqual:
                case PivotFilterType.ValueNotBetween:
                case PivotFilterType.ValueNotEqual:
                case PivotFilterType.Count:
                case PivotFilterType.Percent:
                case PivotFilterType.Sum:
                    flag = true;
                    break;
            }
            if (flag && fieldIndexInTable < 0)
            {
                throw new InvalidOperationException(Resources.ResourceStrings.ExceptionInvalidDataField(this.pivot.Sheet.Workbook.Culture.cc));
            }
        }

        /// <summary>
        /// Turns a filter argument into the text that the criteria compare against. Integral,
        /// floating-point and decimal numbers and bools use their ToString form, and a DateTime
        /// becomes its date serial number as text. Any other type, such as char, yields null.
        /// </summary>
        private string FormatFilterValue(object filterValue)
        {
            string result = null;
            if (((filterValue is int) || (filterValue is double)) || (filterValue is bool))
            {
                result = filterValue.ToString();
            }
            else if (filterValue is string)
            {
                string text = filterValue as string;
                // A string that starts with a zero and has more than one character, such as "007",
                // is kept exactly as typed rather than turned into the number 7; "0" on its own
                // goes through numeric conversion. Other strings that parse as numbers under the
                // workbook culture are replaced by the parsed double's ToString text, and the rest
                // stay unchanged.
                if (text.StartsWith("0") && text.Length > 1)
                {
                    result = text;
                }
                else if (ValueConversion.TryConvertToNumber(filterValue as string, out double valueAsDouble, this.pivot.Sheet.Workbook.Culture))
                {
                    result = valueAsDouble.ToString();
                }
                else
                {
                    result = (string)filterValue;
                }
            }
            else if (((filterValue is short || filterValue is sbyte) || (filterValue is long || filterValue is uint)) || (filterValue is ushort || filterValue is byte || filterValue is ulong || filterValue is float || filterValue is decimal))
            {
                result = Convert.ToString(filterValue);
            }
            else if (filterValue is DateTime)
            {
                // A DateTime is stored as its serial number, so date criteria compare numbers
                // written as text.
                result = DateSerial.DateTimeToSerial((DateTime)filterValue).ToString();
            }
            return result;
        }

        /// <summary>
        /// Replaces filter.AutoFilter with a one-column filter whose criteria follow from
        /// filter.Kind and StringValue1 or StringValue2. isTop and itemCount matter only for the
        /// top-10 kinds. A kind not listed below leaves the criteria null, but the column is still
        /// created.
        /// </summary>
        internal void BuildAutoFilter(PivotFilterData filter, bool isTop, double itemCount)
        {
            IPivotFilter2 criteria = null;
            switch (filter.Kind)
            {
                case PivotFilterKind.CaptionBeginsWith:
                case PivotFilterKind.CaptionContains:
                case PivotFilterKind.CaptionEndsWith:
                case PivotFilterKind.CaptionGreaterThan:
                case PivotFilterKind.CaptionGreaterThanOrEqual:
                case PivotFilterKind.CaptionLessThan:
                case PivotFilterKind.CaptionLessThanOrEqual:
                case PivotFilterKind.CaptionNotBeginsWith:
                case PivotFilterKind.CaptionNotContains:
                case PivotFilterKind.CaptionNotEndsWith:
                case PivotFilterKind.CaptionNotEqual:
                case PivotFilterKind.DateNewerThan:
                case PivotFilterKind.DateNewerThanOrEqual:
                case PivotFilterKind.DateNotEqual:
                case PivotFilterKind.DateOlderThan:
                case PivotFilterKind.DateOlderThanOrEqual:
                case PivotFilterKind.ValueGreaterThan:
                case PivotFilterKind.ValueGreaterThanOrEqual:
                case PivotFilterKind.ValueLessThan:
                case PivotFilterKind.ValueLessThanOrEqual:
                case PivotFilterKind.ValueNotEqual:
                    criteria = CreateComparisonFilter(filter);
                    break;
                case PivotFilterKind.CaptionBetween:
                case PivotFilterKind.CaptionNotBetween:
                case PivotFilterKind.DateBetween:
                case PivotFilterKind.DateNotBetween:
                case PivotFilterKind.ValueBetween:
                case PivotFilterKind.ValueNotBetween:
                    criteria = CreateBetweenFilter(filter);
                    break;
                // CaptionEqual is handled apart because an exact caption without wildcards is
                // matched as a value list rather than as a comparison.
                case PivotFilterKind.CaptionEqual:
                    criteria = CreateCaptionEqualFilter(filter);
                    break;
                case PivotFilterKind.DateEqual:
                case PivotFilterKind.ValueEqual:
                    // Date and value equality compare StringValue1 directly with one Equal
                    // criterion, and no wildcard check is made.
                    criteria = new CriteriaFilter(AutoFilterOperator.Or)
                    {
                        Criteria = { new FilterCriterion { Operator = FilterComparison.Equal, Text = filter.StringValue1 } }
                    };
                    break;
                // Period kinds carry no values; the period alone selects the items.
                case PivotFilterKind.LastMonth:
                case PivotFilterKind.LastQuarter:
                case PivotFilterKind.LastWeek:
                case PivotFilterKind.LastYear:
                case PivotFilterKind.M1:
                case PivotFilterKind.M2:
                case PivotFilterKind.M3:
                case PivotFilterKind.M4:
                case PivotFilterKind.M5:
                case PivotFilterKind.M6:
                case PivotFilterKind.M7:
                case PivotFilterKind.M8:
                case PivotFilterKind.M9:
                case PivotFilterKind.M10:
                case PivotFilterKind.M11:
                case PivotFilterKind.M12:
                case PivotFilterKind.NextMonth:
                case PivotFilterKind.NextQuarter:
                case PivotFilterKind.NextWeek:
                case PivotFilterKind.NextYear:
                case PivotFilterKind.Q1:
                case PivotFilterKind.Q2:
                case PivotFilterKind.Q3:
                case PivotFilterKind.Q4:
                case PivotFilterKind.ThisMonth:
                case PivotFilterKind.ThisQuarter:
                case PivotFilterKind.ThisWeek:
                case PivotFilterKind.ThisYear:
                case PivotFilterKind.Today:
                case PivotFilterKind.Tomorrow:
                case PivotFilterKind.YearToDate:
                case PivotFilterKind.Yesterday:
                    criteria = CreateDynamicFilter(filter);
                    break;
                // Top-10 kinds ignore StringValue1 here and use the numeric itemCount passed in.
                case PivotFilterKind.Percent:
                case PivotFilterKind.Sum:
                case PivotFilterKind.Count:
                    criteria = CreateTop10Filter(filter, isTop, itemCount);
                    break;
            }
            // A fresh AutoFilterColumn is made on every call, so criteria from an earlier build
            // are discarded.
            filter.AutoFilter = new AutoFilterColumn();
            filter.AutoFilter.Range = new CellRange4(0, 0, 1, 1);
            // Cells is cleared before the single column is added, so the filter always carries
            // exactly one FilterColumn.
            filter.AutoFilter.Cells.Clear();
            filter.AutoFilter.Cells.Add(new FilterColumn { Criteria = criteria });
        }

        /// <summary>
        /// Chooses between pattern matching and exact matching for CaptionEqual. With a wildcard,
        /// the text goes to CreateComparisonFilter, which keeps it unchanged under Equal, so "A*"
        /// matches captions that start with A. Without one, "Apple" becomes a one-item value list.
        /// StringValue1 must not be null, because Regex.Match rejects null input.
        /// </summary>
        private static IPivotFilter2 CreateCaptionEqualFilter(PivotFilterData filter)
        {
            if (System.Text.RegularExpressions.Regex.Match(filter.StringValue1, "[*?]", System.Text.RegularExpressions.RegexOptions.CultureInvariant).Success)
            {
                return CreateComparisonFilter(filter);
            }
            return new ValueFilterCriteria
            {
                Values = { filter.StringValue1 }
            };
        }

        /// <summary>
        /// The Percent kind sets isPercent, so itemCount is read as a percentage. Sum and Count are
        /// built alike here; PrepareCriteria later marks the Sum one with IsDirectSelection.
        /// </summary>
        private static IPivotFilter2 CreateTop10Filter(PivotFilterData filter, bool isTop, double itemCount)
        {
            Top10FilterCriteria top10 = new Top10FilterCriteria(-1, false, true);
            if (filter.Kind == PivotFilterKind.Percent)
            {
                top10.isPercent = true;
            }
            top10.isTop = isTop;
            top10.itemCount = itemCount;
            return top10;
        }

        /// <summary>
        /// Maps each period kind to the DynamicFilterType of the same name. A kind outside the list
        /// keeps DynamicFilterType.None.
        /// </summary>
        private static IPivotFilter2 CreateDynamicFilter(PivotFilterData filter)
        {
            DynamicFilterCriteria dynamicFilter = new DynamicFilterCriteria(DynamicFilterType.None);
            switch (filter.Kind)
            {
                case PivotFilterKind.LastMonth:
                    dynamicFilter.DynamicType = DynamicFilterType.LastMonth;
                    break;
                case PivotFilterKind.LastQuarter:
                    dynamicFilter.DynamicType = DynamicFilterType.LastQuarter;
                    break;
                case PivotFilterKind.LastWeek:
                    dynamicFilter.DynamicType = DynamicFilterType.LastWeek;
                    break;
                case PivotFilterKind.LastYear:
                    dynamicFilter.DynamicType = DynamicFilterType.LastYear;
                    break;
                case PivotFilterKind.ThisMonth:
                    dynamicFilter.DynamicType = DynamicFilterType.ThisMonth;
                    break;
                case PivotFilterKind.ThisQuarter:
                    dynamicFilter.DynamicType = DynamicFilterType.ThisQuarter;
                    break;
                case PivotFilterKind.ThisWeek:
                    dynamicFilter.DynamicType = DynamicFilterType.ThisWeek;
                    break;
                case PivotFilterKind.ThisYear:
                    dynamicFilter.DynamicType = DynamicFilterType.ThisYear;
                    break;
                case PivotFilterKind.NextMonth:
                    dynamicFilter.DynamicType = DynamicFilterType.NextMonth;
                    break;
                case PivotFilterKind.NextQuarter:
                    dynamicFilter.DynamicType = DynamicFilterType.NextQuarter;
                    break;
                case PivotFilterKind.NextWeek:
                    dynamicFilter.DynamicType = DynamicFilterType.NextWeek;
                    break;
                case PivotFilterKind.NextYear:
                    dynamicFilter.DynamicType = DynamicFilterType.NextYear;
                    break;
                case PivotFilterKind.Today:
                    dynamicFilter.DynamicType = DynamicFilterType.Today;
                    break;
                case PivotFilterKind.Tomorrow:
                    dynamicFilter.DynamicType = DynamicFilterType.Tomorrow;
                    break;
                case PivotFilterKind.Yesterday:
                    dynamicFilter.DynamicType = DynamicFilterType.Yesterday;
                    break;
                case PivotFilterKind.YearToDate:
                    dynamicFilter.DynamicType = DynamicFilterType.YearToDate;
                    break;
                case PivotFilterKind.Q1:
                    dynamicFilter.DynamicType = DynamicFilterType.Q1;
                    break;
                case PivotFilterKind.Q2:
                    dynamicFilter.DynamicType = DynamicFilterType.Q2;
                    break;
                case PivotFilterKind.Q3:
                    dynamicFilter.DynamicType = DynamicFilterType.Q3;
                    break;
                case PivotFilterKind.Q4:
                    dynamicFilter.DynamicType = DynamicFilterType.Q4;
                    break;
                case PivotFilterKind.M1:
                    dynamicFilter.DynamicType = DynamicFilterType.M1;
                    break;
                case PivotFilterKind.M2:
                    dynamicFilter.DynamicType = DynamicFilterType.M2;
                    break;
                case PivotFilterKind.M3:
                    dynamicFilter.DynamicType = DynamicFilterType.M3;
                    break;
                case PivotFilterKind.M4:
                    dynamicFilter.DynamicType = DynamicFilterType.M4;
                    break;
                case PivotFilterKind.M5:
                    dynamicFilter.DynamicType = DynamicFilterType.M5;
                    break;
                case PivotFilterKind.M6:
                    dynamicFilter.DynamicType = DynamicFilterType.M6;
                    break;
                case PivotFilterKind.M7:
                    dynamicFilter.DynamicType = DynamicFilterType.M7;
                    break;
                case PivotFilterKind.M8:
                    dynamicFilter.DynamicType = DynamicFilterType.M8;
                    break;
                case PivotFilterKind.M9:
                    dynamicFilter.DynamicType = DynamicFilterType.M9;
                    break;
                case PivotFilterKind.M10:
                    dynamicFilter.DynamicType = DynamicFilterType.M10;
                    break;
                case PivotFilterKind.M11:
                    dynamicFilter.DynamicType = DynamicFilterType.M11;
                    break;
                case PivotFilterKind.M12:
                    dynamicFilter.DynamicType = DynamicFilterType.M12;
                    break;
            }
            return dynamicFilter;
        }

        /// <summary>
        /// Builds one criterion from StringValue1. It first wraps the text in * wildcards according
        /// to the kind and then chooses the operator. For example, CaptionContains with "ab" gives
        /// Equal "*ab*", CaptionNotContains gives NotEqual "*ab*", and ValueGreaterThan with "10"
        /// gives GreaterThan "10".
        /// </summary>
        private static CriteriaFilter CreateComparisonFilter(PivotFilterData filter)
        {
            string filterValue = null;
            // NotEqual is the fallback, kept by every negated kind: CaptionNotBeginsWith,
            // CaptionNotEndsWith, CaptionNotContains, CaptionNotEqual, DateNotEqual and
            // ValueNotEqual.
            FilterComparison filterCriterion = FilterComparison.NotEqual;
            if (filter.Kind == PivotFilterKind.CaptionBeginsWith || filter.Kind == PivotFilterKind.CaptionNotBeginsWith)
            {
                filterValue = filter.StringValue1 + "*";
            }
            else if (filter.Kind == PivotFilterKind.CaptionEndsWith || filter.Kind == PivotFilterKind.CaptionNotEndsWith)
            {
                filterValue = "*" + filter.StringValue1;
            }
            else if (filter.Kind == PivotFilterKind.CaptionContains || filter.Kind == PivotFilterKind.CaptionNotContains)
            {
                filterValue = "*" + filter.StringValue1 + "*";
            }
            else
            {
                filterValue = filter.StringValue1;
            }
            // The positive pattern kinds and CaptionEqual switch to Equal. The chain that follows
            // matches only ordering kinds, so it never overrides this choice.
            if (filter.Kind == PivotFilterKind.CaptionBeginsWith || filter.Kind == PivotFilterKind.CaptionEndsWith || filter.Kind == PivotFilterKind.CaptionContains || filter.Kind == PivotFilterKind.CaptionEqual)
            {
                filterCriterion = FilterComparison.Equal;
            }
            // Date kinds share the ordering operators with the caption and value kinds: newer
            // means greater and older means less.
            if (filter.Kind == PivotFilterKind.CaptionGreaterThan || filter.Kind == PivotFilterKind.DateNewerThan || filter.Kind == PivotFilterKind.ValueGreaterThan)
            {
                filterCriterion = FilterComparison.GreaterThan;
            }
            else if (filter.Kind == PivotFilterKind.CaptionGreaterThanOrEqual || filter.Kind == PivotFilterKind.DateNewerThanOrEqual || filter.Kind == PivotFilterKind.ValueGreaterThanOrEqual)
            {
                filterCriterion = FilterComparison.GreaterThanOrEqual;
            }
            else if (filter.Kind == PivotFilterKind.CaptionLessThan || filter.Kind == PivotFilterKind.DateOlderThan || filter.Kind == PivotFilterKind.ValueLessThan)
            {
                filterCriterion = FilterComparison.LessThan;
            }
            else if (filter.Kind == PivotFilterKind.CaptionLessThanOrEqual || filter.Kind == PivotFilterKind.DateOlderThanOrEqual || filter.Kind == PivotFilterKind.ValueLessThanOrEqual)
            {
                filterCriterion = FilterComparison.LessThanOrEqual;
            }
            return new CriteriaFilter(AutoFilterOperator.Or)
            {
                Criteria = { new FilterCriterion { Operator = filterCriterion, Text = filterValue } }
            };
        }

        /// <summary>
        /// Between keeps items inside the closed range from StringValue1 to StringValue2, using two
        /// criteria joined by AND. NotBetween keeps items strictly outside that range, joined by
        /// OR. For example, ValueBetween 10 and 20 keeps 10 and 20 themselves, while
        /// ValueNotBetween 10 and 20 keeps 9 and 21 but not 10.
        /// </summary>
        private static CriteriaFilter CreateBetweenFilter(PivotFilterData filter)
        {
            CriteriaFilter criteriaFilter = new CriteriaFilter(AutoFilterOperator.Or);
            if (filter.Kind == PivotFilterKind.CaptionBetween || filter.Kind == PivotFilterKind.DateBetween || filter.Kind == PivotFilterKind.ValueBetween)
            {
                // IsAnd overrides the Or passed to the constructor.
                criteriaFilter.IsAnd = true;
                criteriaFilter.Criteria.Add(new FilterCriterion { Operator = FilterComparison.GreaterThanOrEqual, Text = filter.StringValue1 });
                criteriaFilter.Criteria.Add(new FilterCriterion { Operator = FilterComparison.LessThanOrEqual, Text = filter.StringValue2 });
            }
            else
            {
                criteriaFilter.IsAnd = false;
                criteriaFilter.Criteria.Add(new FilterCriterion { Operator = FilterComparison.LessThan, Text = filter.StringValue1 });
                criteriaFilter.Criteria.Add(new FilterCriterion { Operator = FilterComparison.GreaterThan, Text = filter.StringValue2 });
            }
            return criteriaFilter;
        }

        /// <summary>
        /// Yields each field's first filter and then its second, skipping empty slots, so a field
        /// with both slots filled yields two items. The field states must not change during
        /// enumeration, because the dictionary's key enumeration would then throw.
        /// </summary>
        public IEnumerator<PivotFilterData> GetEnumerator()
        {
            foreach (int fieldIndex in this.fieldStates.Keys)
            {
                FieldFilterState fieldState;
                if (this.fieldStates.TryGetValue(fieldIndex, out fieldState) && fieldState != null && fieldState.FirstFilter != null)
                {
                    yield return fieldState.FirstFilter;
                }
                if (this.fieldStates.TryGetValue(fieldIndex, out fieldState) && fieldState != null && fieldState.SecondFilter != null)
                {
                    yield return fieldState.SecondFilter;
                }
            }
            yield break;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int LastId
        {
            get
            {
                return this.lastId;
            }
            set
            {
                this.lastId = value;
            }
        }

        /// <summary>
        /// Works like GetEnumerator but yields first slots only. BuildFieldResults and
        /// EvaluateFieldResults use it, so only first-slot filters decide item visibility here.
        /// </summary>
        private IEnumerator<PivotFilterData> GetFirstFilters()
        {
            foreach (int fieldIndex in this.fieldStates.Keys)
            {
                FieldFilterState fieldState;
                if (this.fieldStates.TryGetValue(fieldIndex, out fieldState) && fieldState != null && fieldState.FirstFilter != null)
                {
                    yield return fieldState.FirstFilter;
                }
            }
            yield break;
        }

        /// <summary>
        /// Walks the whole enumeration on each call, so it counts filters, not fields. Two fields
        /// with one and two filters give 3.
        /// </summary>
        public int Count => this.CountItems();

        public int CountItems()
        {
            int num = 0;
            IEnumerator<PivotFilterData> enumerator = this.GetEnumerator();
            while (enumerator.MoveNext())
            {
                num++;
            }
            return num;
        }

        /// <summary>
        /// Evaluates each first-slot filter whose field is in either list against all entries of
        /// that field in the pivot cache. It stores the passing entry indexes per field and drops
        /// earlier results, including those of fields no longer listed. A field is added at most
        /// once, because its state holds only one first filter.
        /// </summary>
        public void BuildFieldResults(List<int> firstFields, List<int> secondFields)
        {
            this.fieldResults = new Dictionary<int, RangeSet>();
            IEnumerator<PivotFilterData> enumerator = this.GetFirstFilters();
            PivotCellContext context = new PivotCellContext(this.pivot);
            while (enumerator.MoveNext())
            {
                PivotFilterData filter = enumerator.Current;
                if (firstFields.Contains(filter.FieldIndex) || secondFields.Contains(filter.FieldIndex))
                {
                    int fieldIndex = filter.FieldIndex;
                    // The shared context reads the entries of CurrentIndex, so it must be switched
                    // to this field before FilterRange runs.
                    context.CurrentIndex = fieldIndex;
                    PivotField field = this.pivot.CacheDefinition.Fields[fieldIndex];
                    IndexSpan span = default(IndexSpan);
                    // The span covers the field's cache entries from 0 to Entries.Count.
                    span.SetBounds(0, field.Entries.Count);
                    // FilterRange returns the runs of entry indexes that pass, and RangeSet keeps
                    // them for the Contains checks that follow.
                    IEnumerable<IndexSpan> value = filter.AutoFilter.FilterRange(context, span);
                    this.fieldResults.Add(fieldIndex, new RangeSet(value));
                }
            }
        }

        /// <summary>
        /// Tests one cache record, where itemIndexes is indexed by field index and gives the
        /// record's item in each field. The record passes only if every field with a stored result
        /// contains its item. Fields without a result are ignored, and with no first filters at all
        /// the result is true. BuildFieldResults must have run first.
        /// </summary>
        public bool EvaluateFieldResults(List<int> itemIndexes)
        {
            IEnumerator<PivotFilterData> enumerator = this.GetFirstFilters();
            bool result = true;
            while (enumerator.MoveNext())
            {
                int fieldIndex = enumerator.Current.FieldIndex;
                if (this.fieldResults.TryGetValue(fieldIndex, out RangeSet rangeSet))
                {
                    // Stops at the first field that fails. For example, with results for fields 0
                    // and 2 and itemIndexes [4, 1, 7], item 4 must be in field 0's set and item 7
                    // in field 2's set.
                    result &= rangeSet.Contains(itemIndexes[fieldIndex]);
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A field without a stored result hides nothing, so every item of an unfiltered field is
        /// visible.
        /// </summary>
        public bool IsVisible(int fieldIndex, int itemIndex)
        {
            RangeSet rangeSet;
            return !this.fieldResults.TryGetValue(fieldIndex, out rangeSet) || rangeSet.Contains(itemIndex);
        }

        /// <summary>
        /// Collects the second-slot filters of the listed fields, keyed by field index, and leaves
        /// out fields that have none. An index listed twice makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, PivotFilterData> GetFieldFilters(List<int> fieldIndexes)
        {
            Dictionary<int, PivotFilterData> dictionary = new Dictionary<int, PivotFilterData>();
            foreach (int num in fieldIndexes)
            {
                FieldFilterState fieldState;
                if (this.fieldStates.TryGetValue(num, out fieldState) && fieldState.SecondFilter != null)
                {
                    dictionary.Add(num, fieldState.SecondFilter);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Drops whole field states in which both slots are filled, together with both their
        /// filters; fields with one slot filled or none stay. The Filters list is not changed. Keys
        /// are copied with ToList first, because removing from the dictionary while enumerating it
        /// would throw.
        /// </summary>
        public void RemoveEmptyFieldFilters()
        {
            using (IEnumerator<int> enumerator = (from kvpFieldState in this.fieldStates
                                                  where kvpFieldState.Value.SecondFilter != null && kvpFieldState.Value.FirstFilter != null
                                                  select kvpFieldState.Key).ToList<int>().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int num = enumerator.Current;
                    this.fieldStates.Remove(num);
                }
            }
        }

        /// <summary>
        /// Empties only the first slot. The field state stays in the dictionary, and enumeration
        /// skips the empty slot. Filters is untouched, because first-slot filters never enter it.
        /// </summary>
        public void ClearFieldFilter(int fieldIndex)
        {
            if (this.fieldStates.TryGetValue(fieldIndex, out FieldFilterState fieldState))
            {
                fieldState.ClearFirstFilter();
            }
        }

        /// <summary>
        /// Empties the second slot and also removes that filter from Filters, keeping the two in
        /// step. The first slot and the field state remain.
        /// </summary>
        public void RemoveFieldFilter(int fieldIndex)
        {
            if (this.fieldStates.TryGetValue(fieldIndex, out FieldFilterState fieldState))
            {
                PivotFilterData filter = fieldState.SecondFilter;
                fieldState.ClearSecondFilter();
                if (filter != null)
                {
                    this.filters.Remove(filter);
                }
            }
        }

        /// <summary>
        /// Does the same lookup-or-insert as Add, for callers that work on a field's slots
        /// directly.
        /// </summary>
        public FieldFilterState GetOrCreateFieldFilters(int fieldIndex)
        {
            if (this.fieldStates.TryGetValue(fieldIndex, out FieldFilterState result))
            {
                return result;
            }
            FieldFilterState fieldState = new FieldFilterState();
            fieldState.FieldId = fieldIndex;
            this.fieldStates.Add(fieldIndex, fieldState);
            return fieldState;
        }
    }
    /// <summary>
    /// Holds the two filter slots of one field. A Set call replaces its slot's filter when the slot
    /// is empty, when the new filter has a higher EvaluationOrder, or when fromAPI is set.
    /// clearOther then empties the other slot whether or not the replacement happened.
    /// </summary>
    internal class FieldFilterState
    {
        private int fieldId;

        private PivotFilterData firstFilter;

        private PivotFilterData secondFilter;

        public int FieldId
        {
            get
            {
                return this.fieldId;
            }
            set
            {
                this.fieldId = value;
            }
        }

        public PivotFilterData FirstFilter
        {
            get
            {
                return this.firstFilter;
            }
            private set
            {
                this.firstFilter = value;
            }
        }

        public PivotFilterData SecondFilter
        {
            get
            {
                return this.secondFilter;
            }
            private set
            {
                this.secondFilter = value;
            }
        }

        public void SetSecondFilter(PivotFilterData filter, bool fromAPI = false, bool clearOther = false)
        {
            // Example: the slot holds EvaluationOrder 3. A non-API filter with order 2 is ignored
            // and one with order 4 replaces it, while an API filter replaces it in either case.
            if ((this.SecondFilter == null || filter.EvaluationOrder > this.SecondFilter.EvaluationOrder) || fromAPI)
            {
                // Removing the old occupant first keeps filterList to at most one entry per slot.
                this.filterList.Remove(this.SecondFilter);
                this.SecondFilter = filter;
                this.filterList.Add(filter);
            }
            // Runs even when the new filter was rejected, so the other slot is emptied in either
            // case.
            if (clearOther)
            {
                this.ClearFirstFilter();
            }
        }

        public void SetFirstFilter(PivotFilterData filter, bool fromAPI = false, bool clearOther = false)
        {
            if ((this.FirstFilter == null || filter.EvaluationOrder > this.FirstFilter.EvaluationOrder) || fromAPI)
            {
                this.filterList.Remove(this.FirstFilter);
                this.FirstFilter = filter;
                this.filterList.Add(filter);
            }
            if (clearOther)
            {
                this.ClearSecondFilter();
            }
        }

        /// <summary>
        /// Removes the filter from filterList before clearing the slot, keeping the list in step
        /// with the slots.
        /// </summary>
        public void ClearFirstFilter()
        {
            if (this.FirstFilter != null)
            {
                this.filterList.Remove(this.FirstFilter);
            }
            this.FirstFilter = null;
        }

        public void ClearSecondFilter()
        {
            if (this.SecondFilter != null)
            {
                this.filterList.Remove(this.SecondFilter);
            }
            this.SecondFilter = null;
        }

        /// <summary>
        /// Public and mutable. The Set and Clear methods keep it equal to the filled slots, in the
        /// order in which they were last set.
        /// </summary>
        public List<PivotFilterData> filterList = new List<PivotFilterData>();
    }
    /// <summary>
    /// Presents the cache entries of one pivot field as a calculation context, so that auto-filter
    /// criteria can be evaluated against them. Only Workbook, GetText and GetValue are supported;
    /// the other members throw NotSupportedException.
    /// </summary>
    internal class PivotCellContext : CalcContext3
    {
        /// <summary>
        /// The field whose entries GetText and GetValue read. BuildFieldResults sets it before
        /// evaluating each field.
        /// </summary>
        private int currentIndex;

        private readonly PivotTable2 pivot;

        public int CurrentIndex
        {
            get
            {
                return this.currentIndex;
            }
            set
            {
                this.currentIndex = value;
            }
        }

        public PivotCellContext(PivotTable2 pivot)
        {
            this.pivot = pivot;
        }

        public Workbook2 Workbook
        {
            get
            {
                return this.pivot.Sheet.Workbook;
            }
        }

        public object CellValues
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IFormulaValues CalculationOptions
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public object Calculate(object v, int x, int y, bool remainAsRef = false)
        {
            throw new NotSupportedException();
        }

        public int CountValues(object value, bool flag = true)
        {
            throw new NotSupportedException();
        }

        public object GetRawValue(int x, int y)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// x is the entry index within the current field and y is ignored, so the field's entries
        /// act as a single column.
        /// </summary>
        public string GetText(int x, int y)
        {
            return this.pivot.CacheDefinition.Fields[this.CurrentIndex].Entries[x].Value.ToString();
        }

        public object GetValue(int x, int y, bool option1 = false, bool option2 = true)
        {
            // Returns the entry's raw value; both option flags are ignored.
            return this.pivot.CacheDefinition.Fields[this.CurrentIndex].Entries[x].Value;
        }

        public IEnumerable<object> GetRanges(IEnumerable<CellRange4> ranges, bool flag = false)
        {
            throw new NotSupportedException();
        }

        public object GetRangeValues(int x, int y, bool option1 = true, bool option2 = true, bool option3 = true)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<double> GetNumbers(IEnumerable<CellRange4> ranges)
        {
            throw new NotSupportedException();
        }

        public object GetNumberOrDefault(int x, int y, double defaultValue)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Presents a list of numbers as a calculation context. GetValue(x) returns values[x], and
    /// GetNumbers returns the whole list whatever ranges are asked for. The other members except
    /// Workbook throw NotSupportedException.
    /// </summary>
    internal class PivotValueContext : CalcContext3
    {
        private readonly PivotTable2 pivot;

        /// <summary>
        /// Holds the caller's list itself, not a copy, so later changes to that list are seen here.
        /// </summary>
        private readonly List<double> values;

        public PivotValueContext(PivotTable2 pivot, List<double> values)
        {
            this.pivot = pivot;
            this.values = values;
        }

        public Workbook2 Workbook
        {
            get
            {
                return this.pivot.Sheet.Workbook;
            }
        }

        public object CellValues
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IFormulaValues CalculationOptions
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public object Calculate(object v, int x, int y, bool remainAsRef = false)
        {
            throw new NotSupportedException();
        }

        public int CountValues(object value, bool flag = true)
        {
            throw new NotSupportedException();
        }

        public object GetRawValue(int x, int y)
        {
            throw new NotSupportedException();
        }

        public string GetText(int x, int y)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// y and the options are ignored, and an x outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int x, int y, bool option1 = false, bool option2 = true)
        {
            return this.values[x];
        }

        public IEnumerable<object> GetRanges(IEnumerable<CellRange4> ranges, bool flag = false)
        {
            throw new NotSupportedException();
        }

        public object GetRangeValues(int x, int y, bool option1 = true, bool option2 = true, bool option3 = true)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<double> GetNumbers(IEnumerable<CellRange4> ranges)
        {
            return this.values;
        }

        public object GetNumberOrDefault(int x, int y, double defaultValue)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Translates pivot filters between two encodings and models one item of a pivot field.
 * FilterMapper turns a group id (0 caption, 1 date, 2 value, 3 calculation) plus an operator code
 * into a PivotFilterKind, and GetSlot turns a kind back into that pair. It also gives a kind's
 * display name and says whether it is a value condition. PivotItem3 keeps an item's selection,
 * visibility, caption, calculated-item formula, position and active state, reading the owning
 * field's pivot table and cache definition. Most changes end by calling the table's GetDescendants
 * unless SuppressRefresh is set.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stateless static lookups; every method maps by switch and sends unlisted inputs to Unknown,
    /// -1 or an empty result rather than throwing.
    /// </summary>
    internal class FilterMapper
    {
        /// <summary>
        /// Dispatches on the group id to the group's own operator enum. The kinds in the four
        /// groups don't overlap, so GetSlot can reverse most results, e.g. (2, GreaterThan) gives
        /// ValueGreaterThan, which GetSlot turns back into (2, 2) only if the enum's GreaterThan
        /// also has code 2. A group id outside 0 to 3 gives Unknown.
        /// </summary>
        public static PivotFilterKind ToFilterType(int pid, int fi) {
            switch (pid) {
            case 0:
                return FilterMapper.FromCaptionOperator(fi);
            case 1:
                return FilterMapper.FromDateOperator(fi);
            case 2:
                return FilterMapper.FromValueOperator(fi);
            case 3:
                return FilterMapper.FromCalcType(fi);
            default:
                return PivotFilterKind.Unknown;
            }
        }
        
        /// <summary>
        /// The int is cast straight to PivotCalcType; the cast never checks the range, so a code
        /// with no named member falls to the default branch and yields Unknown.
        /// </summary>
        private static PivotFilterKind FromCalcType(int fi) {
            PivotCalcType fi1 = (PivotCalcType)fi;
            switch (fi1) {
            case PivotCalcType.Count:
                return PivotFilterKind.Count;
            case PivotCalcType.Percent:
                return PivotFilterKind.Percent;
            case PivotCalcType.Sum:
                return PivotFilterKind.Sum;
            default:
                return PivotFilterKind.Unknown;
            }
        }
        
        /// <summary>
        /// Same unchecked cast pattern as the calculation group: only the eight named comparison
        /// operators map, any other code gives Unknown.
        /// </summary>
        private static PivotFilterKind FromValueOperator(int fi) {
            ValueFilterOperator fi1 = (ValueFilterOperator)fi;
            switch (fi1) {
            case ValueFilterOperator.EqualsTo:
                return PivotFilterKind.ValueEqual;
            case ValueFilterOperator.NotEqualsTo:
                return PivotFilterKind.ValueNotEqual;
            case ValueFilterOperator.GreaterThan:
                return PivotFilterKind.ValueGreaterThan;
            case ValueFilterOperator.GreaterThanOrEqualsTo:
                return PivotFilterKind.ValueGreaterThanOrEqual;
            case ValueFilterOperator.LessThan:
                return PivotFilterKind.ValueLessThan;
            case ValueFilterOperator.LessThanOrEqualsTo:
                return PivotFilterKind.ValueLessThanOrEqual;
            case ValueFilterOperator.Between:
                return PivotFilterKind.ValueBetween;
            case ValueFilterOperator.NotBetween:
                return PivotFilterKind.ValueNotBetween;
            default:
                return PivotFilterKind.Unknown;
            }
        }
        
        /// <summary>
        /// Several operators share one kind: DateToDate maps to DateBetween like Between does, and
        /// Last7Days maps to LastWeek like LastWeek does. A round trip through GetSlot therefore
        /// gives Between's or LastWeek's slot, not the original operator's code.
        /// </summary>
        private static PivotFilterKind FromDateOperator(int fi) {
            DateFilterOperator fi1 = (DateFilterOperator)fi;
            switch (fi1) {
            case DateFilterOperator.EqualsTo:
                return PivotFilterKind.DateEqual;
            case DateFilterOperator.NotEqualsTo:
                return PivotFilterKind.DateNotEqual;
            case DateFilterOperator.Before:
                return PivotFilterKind.DateOlderThan;
            case DateFilterOperator.BeforeEqualsTo:
                return PivotFilterKind.DateOlderThanOrEqual;
            case DateFilterOperator.After:
                return PivotFilterKind.DateNewerThan;
            case DateFilterOperator.AfterEqualsTo:
                return PivotFilterKind.DateNewerThanOrEqual;
            case DateFilterOperator.Between:
                return PivotFilterKind.DateBetween;
            case DateFilterOperator.NotBetween:
                return PivotFilterKind.DateNotBetween;
            case DateFilterOperator.DateToDate:
                return PivotFilterKind.DateBetween;
            case DateFilterOperator.Today:
                return PivotFilterKind.Today;
            case DateFilterOperator.Yesterday:
                return PivotFilterKind.Yesterday;
            case DateFilterOperator.Tomorrow:
                return PivotFilterKind.Tomorrow;
            case DateFilterOperator.Last7Days:
                return PivotFilterKind.LastWeek;
            case DateFilterOperator.ThisMonth:
                return PivotFilterKind.ThisMonth;
            case DateFilterOperator.LastMonth:
                return PivotFilterKind.LastMonth;
            case DateFilterOperator.NextMonth:
                return PivotFilterKind.NextMonth;
            case DateFilterOperator.ThisWeek:
                return PivotFilterKind.ThisWeek;
            case DateFilterOperator.LastWeek:
                return PivotFilterKind.LastWeek;
            case DateFilterOperator.NextWeek:
                return PivotFilterKind.NextWeek;
            case DateFilterOperator.NextQuarter:
                return PivotFilterKind.NextQuarter;
            case DateFilterOperator.ThisQuarter:
                return PivotFilterKind.ThisQuarter;
            case DateFilterOperator.LastQuarter:
                return PivotFilterKind.LastQuarter;
            case DateFilterOperator.NextYear:
                return PivotFilterKind.NextYear;
            case DateFilterOperator.ThisYear:
                return PivotFilterKind.ThisYear;
            case DateFilterOperator.LastYear:
                return PivotFilterKind.LastYear;
            case DateFilterOperator.Q1:
                return PivotFilterKind.Q1;
            case DateFilterOperator.Q2:
                return PivotFilterKind.Q2;
            case DateFilterOperator.Q3:
                return PivotFilterKind.Q3;
            case DateFilterOperator.Q4:
                return PivotFilterKind.Q4;
            case DateFilterOperator.M1:
                return PivotFilterKind.M1;
            case DateFilterOperator.M2:
                return PivotFilterKind.M2;
            case DateFilterOperator.M3:
                return PivotFilterKind.M3;
            case DateFilterOperator.M4:
                return PivotFilterKind.M4;
            case DateFilterOperator.M5:
                return PivotFilterKind.M5;
            case DateFilterOperator.M6:
                return PivotFilterKind.M6;
            case DateFilterOperator.M7:
                return PivotFilterKind.M7;
            case DateFilterOperator.M8:
                return PivotFilterKind.M8;
            case DateFilterOperator.M9:
                return PivotFilterKind.M9;
            case DateFilterOperator.M10:
                return PivotFilterKind.M10;
            case DateFilterOperator.M11:
                return PivotFilterKind.M11;
            case DateFilterOperator.M12:
                return PivotFilterKind.M12;
            case DateFilterOperator.YearToDate:
                return PivotFilterKind.YearToDate;
            default:
                return PivotFilterKind.Unknown;
            }
        }
        
        /// <summary>
        /// Maps the fourteen caption operators one to one; any other code gives Unknown.
        /// </summary>
        private static PivotFilterKind FromCaptionOperator(int fi) {
            CaptionFilterOperator fi1 = (CaptionFilterOperator)fi;
            switch (fi1) {
            case CaptionFilterOperator.EqualsTo:
                return PivotFilterKind.CaptionEqual;
            case CaptionFilterOperator.NotEqualsTo:
                return PivotFilterKind.CaptionNotEqual;
            case CaptionFilterOperator.BeginsWith:
                return PivotFilterKind.CaptionBeginsWith;
            case CaptionFilterOperator.DoesNotBeginWith:
                return PivotFilterKind.CaptionNotBeginsWith;
            case CaptionFilterOperator.EndsWith:
                return PivotFilterKind.CaptionEndsWith;
            case CaptionFilterOperator.DoesNotEndWith:
                return PivotFilterKind.CaptionNotEndsWith;
            case CaptionFilterOperator.Contains:
                return PivotFilterKind.CaptionContains;
            case CaptionFilterOperator.DoesNotContain:
                return PivotFilterKind.CaptionNotContains;
            case CaptionFilterOperator.GreaterThan:
                return PivotFilterKind.CaptionGreaterThan;
            case CaptionFilterOperator.GreaterThanOrEqualsTo:
                return PivotFilterKind.CaptionGreaterThanOrEqual;
            case CaptionFilterOperator.LessThan:
                return PivotFilterKind.CaptionLessThan;
            case CaptionFilterOperator.LessThanOrEqualsTo:
                return PivotFilterKind.CaptionLessThanOrEqual;
            case CaptionFilterOperator.Between:
                return PivotFilterKind.CaptionBetween;
            case CaptionFilterOperator.NotBetween:
                return PivotFilterKind.CaptionNotBetween;
            default:
                return PivotFilterKind.Unknown;
            }
        }
        
        /// <summary>
        /// All four lookups run, and the first group that returns a slot other than -1 wins, in the
        /// order caption, date, value, calculation. The last group is the fallback with no check,
        /// so a kind found in none of them, such as Unknown, comes back as (3, -1); callers must
        /// test Item2 for -1 before using it as a slot.
        /// </summary>
        public static System.Tuple<int, int> GetSlot(PivotFilterKind ia) {
            int captionSlot = FilterMapper.GetCaptionSlot(ia);
            int dateSlot = FilterMapper.GetDateSlot(ia);
            int valueSlot = FilterMapper.GetValueSlot(ia);
            int calcSlot = FilterMapper.GetCalcSlot(ia);
            if ((captionSlot != -1)) {
                return new System.Tuple<int, int>(0, captionSlot);
            }
            if ((dateSlot != -1)) {
                return new System.Tuple<int, int>(1, dateSlot);
            }
            if ((valueSlot != -1)) {
                return new System.Tuple<int, int>(2, valueSlot);
            }
            return new System.Tuple<int, int>(3, calcSlot);
        }
        
        /// <summary>
        /// Slot numbers 0 to 13 follow the order of the caption operators in FromCaptionOperator;
        /// -1 means "not a caption kind" and is what GetSlot tests.
        /// </summary>
        private static int GetCaptionSlot(PivotFilterKind ia) {
            switch (ia) {
            case PivotFilterKind.CaptionEqual:
                return 0;
            case PivotFilterKind.CaptionNotEqual:
                return 1;
            case PivotFilterKind.CaptionBeginsWith:
                return 2;
            case PivotFilterKind.CaptionNotBeginsWith:
                return 3;
            case PivotFilterKind.CaptionEndsWith:
                return 4;
            case PivotFilterKind.CaptionNotEndsWith:
                return 5;
            case PivotFilterKind.CaptionContains:
                return 6;
            case PivotFilterKind.CaptionNotContains:
                return 7;
            case PivotFilterKind.CaptionGreaterThan:
                return 8;
            case PivotFilterKind.CaptionGreaterThanOrEqual:
                return 9;
            case PivotFilterKind.CaptionLessThan:
                return 10;
            case PivotFilterKind.CaptionLessThanOrEqual:
                return 11;
            case PivotFilterKind.CaptionBetween:
                return 12;
            case PivotFilterKind.CaptionNotBetween:
                return 13;
            default:
                return -1;
            }
        }
        
        /// <summary>
        /// Slot 11 is skipped: Tomorrow is 10 and ThisMonth is 12, so slots run 0 to 10 and 12 to
        /// 40. Kinds outside the date group return -1.
        /// </summary>
        private static int GetDateSlot(PivotFilterKind ia) {
            switch (ia) {
            case PivotFilterKind.DateEqual:
                return 0;
            case PivotFilterKind.DateNotEqual:
                return 1;
            case PivotFilterKind.DateOlderThan:
                return 2;
            case PivotFilterKind.DateOlderThanOrEqual:
                return 3;
            case PivotFilterKind.DateNewerThan:
                return 4;
            case PivotFilterKind.DateNewerThanOrEqual:
                return 5;
            case PivotFilterKind.DateBetween:
                return 6;
            case PivotFilterKind.DateNotBetween:
                return 7;
            case PivotFilterKind.Today:
                return 8;
            case PivotFilterKind.Yesterday:
                return 9;
            case PivotFilterKind.Tomorrow:
                return 10;
            case PivotFilterKind.ThisMonth:
                return 12;
            case PivotFilterKind.LastMonth:
                return 13;
            case PivotFilterKind.NextMonth:
                return 14;
            case PivotFilterKind.ThisWeek:
                return 15;
            case PivotFilterKind.LastWeek:
                return 16;
            case PivotFilterKind.NextWeek:
                return 17;
            case PivotFilterKind.NextQuarter:
                return 18;
            case PivotFilterKind.ThisQuarter:
                return 19;
            case PivotFilterKind.LastQuarter:
                return 20;
            case PivotFilterKind.NextYear:
                return 21;
            case PivotFilterKind.ThisYear:
                return 22;
            case PivotFilterKind.LastYear:
                return 23;
            case PivotFilterKind.Q1:
                return 24;
            case PivotFilterKind.Q2:
                return 25;
            case PivotFilterKind.Q3:
                return 26;
            case PivotFilterKind.Q4:
                return 27;
            case PivotFilterKind.M1:
                return 28;
            case PivotFilterKind.M2:
                return 29;
            case PivotFilterKind.M3:
                return 30;
            case PivotFilterKind.M4:
                return 31;
            case PivotFilterKind.M5:
                return 32;
            case PivotFilterKind.M6:
                return 33;
            case PivotFilterKind.M7:
                return 34;
            case PivotFilterKind.M8:
                return 35;
            case PivotFilterKind.M9:
                return 36;
            case PivotFilterKind.M10:
                return 37;
            case PivotFilterKind.M11:
                return 38;
            case PivotFilterKind.M12:
                return 39;
            case PivotFilterKind.YearToDate:
                return 40;
            default:
                return -1;
            }
        }
        
        /// <summary>
        /// Slots 0 to 7 for the eight value comparisons; -1 for every other kind.
        /// </summary>
        private static int GetValueSlot(PivotFilterKind ia) {
            switch (ia) {
            case PivotFilterKind.ValueEqual:
                return 0;
            case PivotFilterKind.ValueNotEqual:
                return 1;
            case PivotFilterKind.ValueGreaterThan:
                return 2;
            case PivotFilterKind.ValueGreaterThanOrEqual:
                return 3;
            case PivotFilterKind.ValueLessThan:
                return 4;
            case PivotFilterKind.ValueLessThanOrEqual:
                return 5;
            case PivotFilterKind.ValueBetween:
                return 6;
            case PivotFilterKind.ValueNotBetween:
                return 7;
            default:
                return -1;
            }
        }
        
        /// <summary>
        /// Slots 0 to 2 for Count, Percent and Sum; -1 otherwise, which also becomes GetSlot's
        /// fallback slot.
        /// </summary>
        private static int GetCalcSlot(PivotFilterKind ia) {
            switch (ia) {
            case PivotFilterKind.Count:
                return 0;
            case PivotFilterKind.Percent:
                return 1;
            case PivotFilterKind.Sum:
                return 2;
            default:
                return -1;
            }
        }
        
        /// <summary>
        /// Groups the kinds by how their name is formed: most pass their enum name through
        /// StringHelper.ToCamelCase, while the month and quarter kinds M1 to M12 and Q1 to Q4
        /// return the enum name unchanged. A kind in neither list, including Unknown, returns an
        /// empty string.
        /// </summary>
        public static string GetDisplayName(PivotFilterData obj) {
            switch (obj.Kind) {
            case PivotFilterKind.CaptionBeginsWith:
            case PivotFilterKind.CaptionBetween:
            case PivotFilterKind.CaptionContains:
            case PivotFilterKind.CaptionEndsWith:
            case PivotFilterKind.CaptionEqual:
            case PivotFilterKind.CaptionGreaterThan:
            case PivotFilterKind.CaptionGreaterThanOrEqual:
            case PivotFilterKind.CaptionLessThan:
            case PivotFilterKind.CaptionLessThanOrEqual:
            case PivotFilterKind.CaptionNotBeginsWith:
            case PivotFilterKind.CaptionNotBetween:
            case PivotFilterKind.CaptionNotContains:
            case PivotFilterKind.CaptionNotEndsWith:
            case PivotFilterKind.CaptionNotEqual:
            case PivotFilterKind.DateBetween:
            case PivotFilterKind.DateEqual:
            case PivotFilterKind.DateNewerThan:
            case PivotFilterKind.DateNewerThanOrEqual:
            case PivotFilterKind.DateNotBetween:
            case PivotFilterKind.DateNotEqual:
            case PivotFilterKind.DateOlderThan:
            case PivotFilterKind.DateOlderThanOrEqual:
            case PivotFilterKind.LastMonth:
            case PivotFilterKind.LastQuarter:
            case PivotFilterKind.LastWeek:
            case PivotFilterKind.LastYear:
            case PivotFilterKind.NextMonth:
            case PivotFilterKind.NextQuarter:
            case PivotFilterKind.NextWeek:
            case PivotFilterKind.NextYear:
            case PivotFilterKind.ThisMonth:
            case PivotFilterKind.ThisQuarter:
            case PivotFilterKind.ThisWeek:
            case PivotFilterKind.ThisYear:
            case PivotFilterKind.Today:
            case PivotFilterKind.Tomorrow:
            case PivotFilterKind.ValueBetween:
            case PivotFilterKind.ValueEqual:
            case PivotFilterKind.ValueGreaterThan:
            case PivotFilterKind.ValueGreaterThanOrEqual:
            case PivotFilterKind.ValueLessThan:
            case PivotFilterKind.ValueLessThanOrEqual:
            case PivotFilterKind.ValueNotBetween:
            case PivotFilterKind.ValueNotEqual:
            case PivotFilterKind.YearToDate:
            case PivotFilterKind.Yesterday:
            case PivotFilterKind.Percent:
            case PivotFilterKind.Sum:
            case PivotFilterKind.Count:
                return StringHelper.ToCamelCase(obj.Kind.ToString());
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
            case PivotFilterKind.Q1:
            case PivotFilterKind.Q2:
            case PivotFilterKind.Q3:
            case PivotFilterKind.Q4:
                return obj.Kind.ToString();
            default:
                return "";
            }
        }
        
        /// <summary>
        /// True for exactly eleven kinds, the eight value comparisons plus Percent, Sum and Count;
        /// every caption and date kind, Unknown and any unlisted value return false.
        /// </summary>
        public static bool IsValueCondition(PivotFilterData i) {
            switch (i.Kind) {
            case PivotFilterKind.ValueBetween:
                return true;
            case PivotFilterKind.ValueEqual:
                return true;
            case PivotFilterKind.ValueGreaterThan:
                return true;
            case PivotFilterKind.ValueGreaterThanOrEqual:
                return true;
            case PivotFilterKind.ValueLessThan:
                return true;
            case PivotFilterKind.ValueLessThanOrEqual:
                return true;
            case PivotFilterKind.ValueNotBetween:
                return true;
            case PivotFilterKind.ValueNotEqual:
                return true;
            case PivotFilterKind.Percent:
                return true;
            case PivotFilterKind.Sum:
                return true;
            case PivotFilterKind.Count:
                return true;
            case PivotFilterKind.CaptionBeginsWith:
            case PivotFilterKind.CaptionContains:
            case PivotFilterKind.CaptionEndsWith:
            case PivotFilterKind.CaptionEqual:
            case PivotFilterKind.CaptionGreaterThan:
            case PivotFilterKind.CaptionGreaterThanOrEqual:
            case PivotFilterKind.CaptionLessThan:
            case PivotFilterKind.CaptionLessThanOrEqual:
            case PivotFilterKind.CaptionNotBeginsWith:
            case PivotFilterKind.CaptionNotBetween:
            case PivotFilterKind.CaptionNotContains:
            case PivotFilterKind.CaptionNotEndsWith:
            case PivotFilterKind.CaptionNotEqual:
            case PivotFilterKind.DateBetween:
            case PivotFilterKind.DateEqual:
            case PivotFilterKind.DateNewerThan:
            case PivotFilterKind.DateNewerThanOrEqual:
            case PivotFilterKind.DateNotBetween:
            case PivotFilterKind.DateNotEqual:
            case PivotFilterKind.DateOlderThan:
            case PivotFilterKind.DateOlderThanOrEqual:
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
            case PivotFilterKind.Unknown:
                return false;
            default:
                return false;
            }
        }
    }
    
    /// <summary>
    /// One item of a PivotField2. Its state lives partly here (selection, visibility, text) and
    /// partly in the owner's pivot table cache, found through owner.FieldIndex and this item's
    /// Index.
    /// </summary>
    internal class PivotItem3
    {
        
        /// <summary>
        /// Set once in the constructor; every property that reaches the pivot table, cache
        /// definition or sheet goes through it, so it must be non-null.
        /// </summary>
        private readonly PivotField2 owner;
        
        /// <summary>
        /// Backing flag for Selected. Clone writes it directly, which skips the setter's side
        /// effects on owner.Items.
        /// </summary>
        private bool selected;
        
        /// <summary>
        /// Lazily filled from DefaultText on first read of Caption; null means "not yet set".
        /// </summary>
        private string caption;
        
        /// <summary>
        /// Cached formatted text of the item's cache value; null until UpdateDefaultText or
        /// DefaultText fills it.
        /// </summary>
        private string displayText;
        
        /// <summary>
        /// When true, changes to Selected, Visible and IsActive update state but neither recompute
        /// the table nor mark the owner stale. Position ignores this flag.
        /// </summary>
        public bool SuppressRefresh;
        
        private object itemValue;
        
        public bool IsHidden;
        
        public bool IsFiltered;
        
        public bool IsManual;
        
        public string Label;
        
        public bool IsDefault;
        
        /// <summary>
        /// Position of this item's entry in the cache field's item list, not its place in
        /// owner.ItemCollection; the Index setter also refreshes the default text.
        /// </summary>
        private int index;
        
        public object Value
        {
            get
            {
                return this.itemValue;
            }
            set
            {
                this.itemValue = value;
            }
        }
        
        /// <summary>
        /// Reads the IsSelected flag of the matching cache item. An absent or empty cache item list
        /// gives false; otherwise Index must be a valid position in that list or the indexer
        /// throws.
        /// </summary>
        public bool IsCellFlagged
        {
            get
            {
                System.Collections.Generic.List<PivotItem2> list = this.owner.PivotTable.CacheDefinition.Fields[this.owner.FieldIndex].Items;
                if (((list == null) 
                            || (list.Count == 0)))
                {
                    return false;
                }
                return this.owner.PivotTable.CacheDefinition.Fields[this.owner.FieldIndex].Items[this.Index].IsSelected;
            }
        }
        
        /// <summary>
        /// Keeps owner.Items in step with the flag: turning on adds this item, turning off removes
        /// it, and setting the current value does nothing, so no duplicates are added.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                if ((this.selected != value))
                {
                    if (value)
                    {
                        // Only when turning on and not suppressed: the owner is marked stale, and
                        // for a page-axis field the first page filter label whose Primary is this
                        // field's index has Tertiary cleared to -1, dropping any single chosen
                        // page item.
                        if ((this.SuppressRefresh == false))
                        {
                            this.owner.IsStale = true;
                            if ((this.owner.Axis == PivotFieldAxis.AxisPage))
                            {
                                foreach (CellLabel label in this.owner.PivotTable.PageFilters)
                                {
                                    if (label.Primary == this.owner.FieldIndex)
                                    {
                                        label.Tertiary = -1;
                                        break;
                                    }
                                }
                            }
                        }
                        this.owner.Items.Add(this);
                    }
                    else
                    {
                        this.owner.Items.Remove(this);
                    }
                    // The flag is stored after owner.Items changes and before GetDescendants, so
                    // the recomputation sees both the list and the flag in their new state.
                    this.selected = value;
                    if ((this.SuppressRefresh == false))
                    {
                        this.owner.PivotTable.GetDescendants();
                    }
                }
            }
        }
        
        /// <summary>
        /// Only a real change stores the value and, unless suppressed, recomputes the table;
        /// owner.Items is not touched here.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                if ((this.visible != value))
                {
                    this.visible = value;
                    if ((this.SuppressRefresh == false))
                    {
                        this.owner.PivotTable.GetDescendants();
                    }
                }
            }
        }
        
        /// <summary>
        /// The first read copies DefaultText and keeps it, so later changes to the default text
        /// don't show up. Setting null makes the next read reload the default.
        /// </summary>
        public string Caption
        {
            get
            {
                if ((this.caption == null))
                {
                    this.caption = this.DefaultText;
                }
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }
 
        /// <summary>
        /// Returns null when the cache holds no calculated item for this field and item index.
        /// Otherwise the stored escapedText is turned into display text by the sheet's GetNameText,
        /// using the owner's CustomName.
        /// </summary>
        public string Formula
        {
            get
            {
                int fieldIndex = this.owner.FieldIndex;
                int itemIndex = this.Index;
                CellFilter filter = this.owner.PivotTable.CacheDefinition.FindCalculatedItem(fieldIndex, itemIndex);
                if ((filter == null))
                {
                    return null;
                }
                return this.owner.PivotTable.Sheet.GetNameText(filter.escapedText, this.owner.CustomName);
            }
            // Returns without change when this item is not a calculated item, or when the new text
            // equals the stored escapedText exactly; that test runs before the leading "=" is
            // stripped.
            set
            {
                int fieldIndex = this.owner.FieldIndex;
                int itemIndex = this.Index;
                CellFilter filter = this.owner.PivotTable.CacheDefinition.FindCalculatedItem(fieldIndex, itemIndex);
                if (((filter == null) 
                            || filter.escapedText.Equals(value)))
                {
                    return;
                }
                // A leading "=" is removed, so "=Sales*2" is parsed as "Sales*2".
                if (value.StartsWith("="))
                {
                    value = value.Substring(1);
                }
                string formula;
                // The first parse attempt uses the text as given; if it throws any exception, it
                // is retried once with FormulaUtil.InsertQuotes applied. A second failure is not
                // caught and leaves the calculated item unchanged.
                try
                {
                    formula = this.owner.PivotTable.Sheet.GetNameFormula(value, this.owner.CustomName);
                }
                catch (System.Exception)
                {
                    formula = this.owner.PivotTable.Sheet.GetNameFormula(FormulaUtil.InsertQuotes(value), this.owner.CustomName);
                }
                // The steps after parsing store the formula, reset the filter, mark the cache
                // dirty, register the name reference with the cache's item captions, reorder
                // calculated items and refresh every table using this cache. They only run once
                // parsing has succeeded.
                filter.escapedText = formula;
                filter.Reset();
                this.owner.PivotTable.CacheDefinition.isDirty = true;
                this.owner.PivotTable.Sheet.SetNameReference(formula, this.owner.CustomName, this.owner.PivotTable.CacheDefinition.ItemCaptions);
                this.owner.PivotTable.CacheDefinition.OrderCalculatedItems();
                (this.owner.PivotTable.Sheet.DataTables as IPivotTable2).RefreshTablesForCache(this.owner.PivotTable.CacheDefinition);
            }
        }
        
        /// <summary>
        /// Fills displayText from the cache only when the item's Source is Index. If that still
        /// leaves it null (no cache, index out of range, or a null value), the culture's localized
        /// blank label is used and cached, so later reads never recompute it.
        /// </summary>
        public string DefaultText
        {
            get
            {
                if (((this.displayText == null) 
                            && (this.Source == PivotSubtotalType.Index)))
                {
                    this.UpdateDefaultText();
                }
                if ((this.displayText == null))
                {
                    this.displayText = GrapeCity.Documents.Excel.Resources.ResourceStrings.PivotBlank(this.owner.PivotTable.Sheet.Workbook.Culture.cc);
                }
                return this.displayText;
            }
        }
        
        /// <summary>
        /// Returns the cached text without computing it, so it can be null where DefaultText would
        /// not be.
        /// </summary>
        public string CachedText
        {
            get
            {
                return this.displayText;
            }
        }
        
        /// <summary>
        /// Formats the cache value at Index with the sheet's number formatting. When there is no
        /// cache definition, Index is past the item list, or the value is null, displayText keeps
        /// whatever it held before.
        /// </summary>
        private void UpdateDefaultText()
        {
            if ((this.owner.PivotTable.CacheDefinition == null))
            {
                return;
            }
            PivotField field = this.owner.PivotTable.CacheDefinition.Fields[this.owner.FieldIndex];
            if ((this.Index < field.Items.Count))
            {
                object fieldValue = field.Items[this.Index].Value;
                // Dates and durations become numbers before formatting: a DateTime becomes a
                // serial number through DateSerial, and a TimeSpan of 36 hours becomes 1.5 days.
                if ((fieldValue is System.DateTime)) {
                    fieldValue = DateSerial.DateTimeToSerial((System.DateTime)fieldValue);
                }
                else if ((fieldValue is System.TimeSpan)) {
                    fieldValue = ((System.TimeSpan)(fieldValue)).TotalDays;
                }
                if ((fieldValue != null))
                {
                    // The owner's NumberFormatId is used when it is greater than zero; otherwise
                    // format index 0 is used.
                    if ((this.owner.NumberFormatId > 0))
                    {
                        this.displayText = this.owner.PivotTable.Sheet.FormatWithIndex(this.owner.NumberFormatId, fieldValue);
                        return;
                    }
                    this.displayText = this.owner.PivotTable.Sheet.FormatWithIndex(0, fieldValue);
                }
            }
        }
        
        /// <summary>
        /// The getter is this item's place in owner.ItemCollection, or -1 when the item isn't in
        /// it.
        /// </summary>
        public int Position
        {
            get
            {
                return this.owner.ItemCollection.IndexOf(this);
            }
            set
            {
                // The bound depends on the subtotal: with Count 5 and no subtotal, i is 6 and
                // positions 0 to 4 are allowed; with a subtotal, i is 5 and only 0 to 3 are
                // allowed. Anything outside throws InvalidOperationException.
                int i = (this.owner.Subtotal != SubtotalType.None) ? this.owner.ItemCollection.Count : (this.owner.ItemCollection.Count + 1);
                if (((value < 0) 
                            || (value >= (i - 1))))
                {
                    throw new System.InvalidOperationException(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionPivotInvalidPivotItemPosition2);
                }
                // The move is a Remove then an Insert at the new index, followed by a
                // recomputation that happens even when SuppressRefresh is set.
                if ((this.Position != value))
                {
                    this.owner.ItemCollection.Remove(this);
                    this.owner.ItemCollection.Insert(value, this);
                    this.owner.PivotTable.GetDescendants();
                }
            }
        }
        
        public int Index
        {
            get
            {
                return this.index;
            }
            // For items whose Source is Index, the display text is recomputed from the new cache
            // position; a caption already read stays as it was.
            set
            {
                this.index = value;
                if ((this.Source == PivotSubtotalType.Index))
                {
                    this.UpdateDefaultText();
                }
            }
        }
        
        /// <summary>
        /// Defaults to true, but the constructor switches it off when a cache definition exists and
        /// the owner's IsHiddenInSource is false.
        /// </summary>
        private bool visible = true;
        
        /// <summary>
        /// Field initializers run before the constructor body, so IsIncluded starts true and Source
        /// starts at Index for every new item.
        /// </summary>
        public bool IsIncluded = true;
        
        public PivotSubtotalType Source = PivotSubtotalType.Index;
        
        /// <summary>
        /// The owner and its PivotTable must be non-null, since the constructor reads the cache
        /// definition through them.
        /// </summary>
        public PivotItem3(PivotField2 from)
        {
            this.owner = from;
            if (((this.owner.PivotTable.CacheDefinition != null) 
                        && (this.owner.IsHiddenInSource == false)))
            {
                this.visible = false;
            }
        }
        
        /// <summary>
        /// The initializer assigns Index before caption and displayText. Setting Index may
        /// recompute displayText against the new owner's cache, but the copied caption and
        /// displayText then overwrite it. The private selected and visible fields are set directly,
        /// so the clone doesn't join the new owner's Items list or trigger a recomputation.
        /// </summary>
        public PivotItem3 Clone(PivotField2 from)
        {
            return new PivotItem3(from) {
                        Label=this.Label, 
                        IsDefault=this.IsDefault, 
                        IsHidden=this.IsHidden, 
                        IsIncluded=this.IsIncluded, 
                        IsFiltered=this.IsFiltered, 
                        selected=this.selected, 
                        visible=this.visible, 
                        Index=this.Index, 
                        SuppressRefresh=this.SuppressRefresh, 
                        IsManual=this.IsManual, 
                        caption=this.caption, 
                        displayText=this.displayText, 
                        Source=this.Source,
            };
        }
        
        /// <summary>
        /// For a page-axis field that is not stale and has a chosen page item (Tertiary is 0 or
        /// more), only items whose Index equals that of ItemCollection[Tertiary] are active. For
        /// example, with Tertiary 2, only items sharing the Index of the third item in the
        /// collection are active. In every other case, active simply means not selected.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if ((this.owner.Axis == PivotFieldAxis.AxisPage))
                {
                    if ((this.owner.IsStale == false))
                    {
                        CellLabel label = this.owner.FindPageItem();
                        if ((label.Tertiary >= 0))
                        {
                            return (this.Index == this.owner.ItemCollection[label.Tertiary].Index);
                        }
                    }
                }
                return (this.selected == false);
            }
            set
            {
                
                // The page-item path only applies to a non-stale page-axis field; other fields,
                // and stale page fields, store the opposite in Selected.
                if ((this.owner.Axis == PivotFieldAxis.AxisPage))
                {
                    if ((this.owner.IsStale == false))
                    {
                        CellLabel label = this.owner.FindPageItem();
                        // i is the collection position of the first item with the same Index as
                        // this one, or -1 if none matches.
                        int i = this.owner.ItemCollection.FindIndex(new Predicate<PivotItem3>(HasSameIndex));
                        // Activating makes this item the single page item by writing its position
                        // into Tertiary. Deactivating clears Tertiary only when this item is the
                        // chosen one; otherwise it marks the item selected and returns, leaving
                        // recomputation to the Selected setter.
                        if (value)
                        {
                            label.Tertiary = i;
                        }
                        else
                        {
                            if ((label.Tertiary == i))
                            {
                                label.Tertiary = -1;
                            }
                            else
                            {
                                this.Selected = (value == false);
                                return;
                            }
                        }
                        if ((this.SuppressRefresh == false))
                        {
                            this.owner.PivotTable.GetDescendants();
                        }
                        return;
                    }
                }
                this.Selected = (value == false);
            }
        }
        
        /// <summary>
        /// Match test used by FindIndex in IsActive; items are compared by cache index, not by
        /// reference, so any item sharing this Index counts as a match.
        /// </summary>
        private bool HasSameIndex(PivotItem3 b)
        {
            return (b.index == this.Index);
        }
    }
}

/*
 * Holds the filter state of one autofilter range (per-column criteria, dropdown display options
 * and an optional sort child) and turns the criteria into row spans. ApplyFilterRange starts from
 * the data rows of Range and lets each column's criterion narrow the surviving spans in turn, so
 * criteria on different columns combine as AND. It then derives the complementary spans.
 * CreateFilter builds the IPivotFilter2 for a requested AutoFilterOperator and value, choosing
 * among value-list, criteria, top/bottom, color, icon and dynamic filters. Clone gives a copy
 * whose mutable children are copied too.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Resources;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    internal class AutoFilterColumn : TreeNode
    {
        #region Fields

        /// <summary>
        /// Sort child of this node; it is assigned through SetChild rather than directly.
        /// </summary>
        private AutoFilter sortState;
        private FilterOptions options = new FilterOptions();
        /// <summary>
        /// Built lazily by the Cells getter; null means not yet created.
        /// </summary>
        private List<FilterColumn> cells;
        private CellRange4 range;
        private bool parent;

        #endregion

        #region Properties

        public FilterOptions Options
        {
            get => options;
            set => options = value;
        }

        public List<FilterColumn> Cells
        {
            get
            {
                // Built on first read with one FilterColumn per column of Range, ColumnId counting
                // from 0; when Range is an entire row, 16384 entries are made instead. Range must
                // be set before the first read.
                if (cells == null)
                {
                    cells = new List<FilterColumn>();
                    var fieldCount = Range.ColumnCount;
                    if (this.Range.IsEntireRow)
                        fieldCount = 16384;
                    for (var i = 0; i < fieldCount; i++)
                    {
                        cells.Add(new FilterColumn()
                        {
                            ColumnId = i
                        });
                    }
                }

                return cells;
            }
            set => cells = value;
        }

        public AutoFilter SortState
        {
            get => sortState;
            set => SetChild(ref sortState, value);
        }

        public CellRange4 Range
        {
            get => range;
            set => range = value;
        }

        public bool Parent
        {
            get => parent;
            set => parent = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Passes sort = false, so the header row of Range is left out of the spans.
        /// </summary>
        public void ApplyFilter(Worksheet4 sheet, out IEnumerable<IndexSpan> enumerable, out IEnumerable<IndexSpan> optRows)
        {
            this.ApplyFilterRange(sheet, out enumerable, out optRows, false);
        }

        public void ApplyFilterRange(Worksheet4 sheet, out IEnumerable<IndexSpan> items, out IEnumerable<IndexSpan> optRows, bool sort)
        {
            var fi = new IndexSpan();
            // Without sort the span starts one row below Range.Row, which skips the header row;
            // with sort, Start keeps the value of a new IndexSpan.
            if (!sort)
                fi.Start = this.Range.Row + 1;
            fi.End = this.Range.EndRow;
            // A negative start widens the span to the whole sheet, from row 0 to Int32.MaxValue.
            if (fi.Start < 0)
            {
                fi.Start = 0;
                fi.End = Int32.MaxValue;
            }

            items = new[] {fi};
            // Each criterion receives the previous result and can only narrow it, so a row
            // survives only if every column's criterion keeps it. ColumnId is offset by
            // Range.Column to give the sheet column.
            foreach (var i in this.Cells)
            {
                var fieldIndex = this.Range.Column + i.ColumnId;
                if (i.Criteria != null)
                    items = i.Criteria.FilterRanges(sheet as CalcContext3, fieldIndex, items);
            }

            // Collects the gaps between the surviving spans inside fi. This relies on the spans
            // arriving in ascending, non-overlapping order, as FilterRanges produces them. Example
            // with end-exclusive spans: fi from 1 to 10 with survivors 3–5 and 7–8 yields gaps
            // 1–3, 5–7 and 8–10.
            var omr = new List<IndexSpan>();
            var b = fi.Start;
            foreach (var i in items)
            {
                if (i.Start > b)
                {
                    var span = new IndexSpan();
                    span.Start = b;
                    span.End = i.Start;
                    omr.Add(span);
                }

                b = i.End;
            }

            // Adds the tail after the last survivor; with no survivors at all, the whole of fi
            // becomes one gap.
            if (fi.End > b)
            {
                var span = new IndexSpan();
                span.Start = b;
                span.End = fi.End;
                omr.Add(span);
            }

            optRows = omr;
        }

        /// <summary>
        /// Narrows the given span through every column's criterion in order. Each criterion is
        /// called with column index -1 rather than a sheet column.
        /// </summary>
        public IEnumerable<IndexSpan> FilterRange(CalcContext3 context, IndexSpan span)
        {
            IEnumerable<IndexSpan> ranges = new[] {span};
            foreach (var i in this.Cells)
            {
                var fieldIndex = -1;
                if (i.Criteria != null)
                    ranges = i.Criteria.FilterRanges(context, fieldIndex, ranges);
            }

            return ranges;
        }

        public IPivotFilter2 CreateFilter(object value, AutoFilterOperator filterOperator, object secondValue)
        {
            IPivotFilter2 filter = null;
            switch (filterOperator)
            {
                case AutoFilterOperator.And:
                case AutoFilterOperator.Or:
                    // Blank text or a bare '=' becomes a value filter that matches blanks; a bare
                    // '<>' becomes one with MatchBlanks false.
                    if (value == null)
                        throw new ArgumentNullException();

                    var values = value.ToString();
                    if (string.IsNullOrWhiteSpace(values) || values.Equals("="))
                    {
                        filter = new ValueFilterCriteria
                        {
                            MatchBlanks = true
                        };
                    }
                    else if (values.Equals("<>"))
                    {
                        filter = new ValueFilterCriteria
                        {
                            MatchBlanks = false
                        };
                    }
                    else
                    {
                        // Parses one criterion from value and, when given, a second one from
                        // secondValue, joined by the And or Or operator passed in.
                        var criteriaFilter = new CriteriaFilter(filterOperator);
                        criteriaFilter.ParseCriteria(values);
                        if (secondValue != null)
                            criteriaFilter.ParseCriteria(secondValue.ToString());

                        var useValue = false;
                        // A single plain equality is turned into a value-list filter. Example:
                        // '=apple' parses to Equal with text 'apple' and becomes
                        // ValueFilterCriteria of ['apple']; '>5' or '=a*' stay a CriteriaFilter.
                        if (criteriaFilter.Criteria.Count == 1)
                        {
                            var criterion = criteriaFilter.Criteria[0];
                            if (!criterion.HasWildcard && criterion.Operator == FilterComparison.Equal)
                            {
                                filter = new ValueFilterCriteria(new List<object>() {criteriaFilter.Criteria[0].Text});
                                useValue = true;
                            }
                        }

                        if (!useValue)
                            filter = criteriaFilter;
                    }

                    break;

                // The four top/bottom cases show the pattern: the second Top10FilterCriteria
                // argument chooses percent over item count, and the third chooses top over bottom.
                // The value must parse as an int, otherwise InvalidCastException is thrown.
                case AutoFilterOperator.Bottom10Items:
                    if (value == null)
                        throw new ArgumentNullException();

                    int valueBottomItems;
                    if (int.TryParse(value.ToString(), out valueBottomItems))
                        filter = new Top10FilterCriteria(valueBottomItems, false, false);
                    else
                        throw new InvalidCastException(ResourceStrings.ExceptionInvalidCastInt2 + value?.ToString());
                    break;

                case AutoFilterOperator.Bottom10Percent:
                    if (value == null)
                        throw new ArgumentNullException();

                    int valueBottomPercent;
                    if (int.TryParse(value.ToString(), out valueBottomPercent))
                        filter = new Top10FilterCriteria(valueBottomPercent, true, false);
                    else
                        throw new InvalidCastException(ResourceStrings.ExceptionInvalidCastInt2 + value?.ToString());
                    break;

                case AutoFilterOperator.AutomaticFontColor:
                    filter = new ColorFilter(
                        new ExcelColor()
                        {
                            Kind = ColorKind.Auto,
                            Flags = ColorParts.All
                        },
                        AutoFilterOperator.AutomaticFontColor);

                    break;

                case AutoFilterOperator.CellColor:
                    // Only a style or a color is accepted as the cell color to match.
                    if (value is StyleBase || value is ExcelColor)
                        filter = new ColorFilter(value, AutoFilterOperator.CellColor);
                    else
                        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + value);
                    break;

                case AutoFilterOperator.Dynamic:
                    // Accepts only a boxed DynamicFilterType; anything else, including null,
                    // throws ArgumentException.
                    var dType = value as DynamicFilterType?;
                    if (!dType.HasValue)
                        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + value);
                    filter = new DynamicFilterCriteria(dType.Value);
                    break;

                case AutoFilterOperator.FontColor:
                    filter = new ColorFilter((ExcelColor)value, AutoFilterOperator.FontColor);
                    break;

                case AutoFilterOperator.Icon:
                    // Accepts only a boxed IconSetSelection, whose set and index are passed on.
                    var icon = value as IconSetSelection?;
                    if (!icon.HasValue)
                        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + value);
                    filter = new IconFilterCriteria(icon.Value.IconSet, icon.Value.IconIndex, AutoFilterOperator.Icon);
                    break;

                case AutoFilterOperator.NoFill:
                    filter = new ColorFilter(null, AutoFilterOperator.NoFill);
                    break;

                case AutoFilterOperator.NoIcon:
                    // No-icon filtering uses icon index -1 with the no-icons set.
                    filter = new IconFilterCriteria(IconSetType2.IconNoIcons, -1, AutoFilterOperator.NoIcon);
                    break;

                case AutoFilterOperator.Values:
                    // Any IEnumerable is taken as the list of values; any other value leaves
                    // filter null.
                    var values2 = value as IEnumerable;
                    if (values2 != null)
                        filter = new ValueFilterCriteria(values2.Cast<object>());
                    break;

                case AutoFilterOperator.Top10Items:
                    if (value == null)
                        throw new ArgumentNullException();

                    int valueTopItems;
                    if (int.TryParse(value.ToString(), out valueTopItems))
                        filter = new Top10FilterCriteria(valueTopItems, false, true);
                    else
                        throw new InvalidCastException(ResourceStrings.ExceptionInvalidCastInt2 + value?.ToString());
                    break;

                case AutoFilterOperator.Top10Percent:
                    if (value == null)
                        throw new ArgumentNullException();

                    int percent;
                    if (int.TryParse(value.ToString(), out percent))
                        filter = new Top10FilterCriteria(percent, true, true);
                    else
                        throw new InvalidCastException(ResourceStrings.ExceptionInvalidCastInt2 + value?.ToString());
                    break;
            }

            // Operators with no case above return null.
            return filter;
        }

        public AutoFilterColumn Clone()
        {
            // MemberwiseClone shares every field, so the sort child, the cell list and the options
            // are replaced by copies below, and the cloned sort state is reparented to the clone.
            var clone = (AutoFilterColumn)MemberwiseClone();
            if (sortState != null)
            {
                clone.sortState = sortState.GetService();
                ((TreeNode)clone.sortState).Parent = clone;
            }

            if (cells != null)
            {
                clone.cells = new List<FilterColumn>();
                foreach (var item in cells)
                    clone.cells.Add(item.Clone());
            }

            if (Options != null)
                clone.Options = Options.Copy();
            return clone;
        }

        #endregion

        #region inner

        /// <summary>
        /// Dropdown display switches, all on by default. They hold only bools, so the
        /// MemberwiseClone in Copy gives an independent copy.
        /// </summary>
        internal class FilterOptions
        {
            public bool ShowDropdown = true;
            public bool ShowSortOptions = true;
            public bool ShowFilterOptions = true;
            public bool ShowSearchBox = true;
            public bool ShowSelectAll = true;

            public FilterOptions Copy()
            {
                return (FilterOptions) this.MemberwiseClone();
            }
        }

        #endregion
    }
}

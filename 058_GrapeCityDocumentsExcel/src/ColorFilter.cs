/*
 * Filters the rows of one column by cell fill color or font color. ResolveFormat runs at the start
 * of every FilterRanges. On first use it registers the filter's fill as a column style in the
 * sheet's RangeFormatStore and remembers its index; on later uses it reads that style back to
 * refresh filterValue. FilterRanges then tests each row's cell format against the filter, merges
 * matching rows into spans and records them as one-column ranges. GetMatchedValues turns those
 * ranges into a cached set of cell values on request.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
/// <summary>
/// Defines a filter that matches cells by their fill or font color.
/// </summary>
/// <seealso cref="GrapeCity.Documents.Excel.IPivotFilter2" />
internal class ColorFilter : IPivotFilter2
        {
          
            #region field

            /// <summary>
            /// Matched rows from the last FilterRanges, stored as one-column ranges and read by
            /// GetMatchedValues.
            /// </summary>
            private List<CellRange4> ranges;
            /// <summary>
            /// The filter value.
            /// </summary>
            private object filterValue;
            /// <summary>
            /// The filter operator.
            /// </summary>
            private readonly AutoFilterOperator filterOperator;
            /// <summary>
            /// The hash item value.
            /// </summary>
            private HashSet<object> matchedValues;
            /// <summary>
            /// The dxf index.
            /// </summary>
            private int formatIndex;

            /// <summary>
            /// True for cell-color matching; the constructor turns it off for FontColor and
            /// AutomaticFontColor, so FilterRanges compares font colors instead.
            /// </summary>
            public bool useValueMatching = true;

            #endregion

            #region prop

            public int FormatIndex { get => formatIndex; set => formatIndex = value; }
            /// <summary>
            /// Gets a value indicating whether the filter is negated.
            /// </summary>
            public bool Negate
            {
                // Not used
                get => false;
                // Assignments are ignored, so Negate always reads false.
                set {}
            }
            /// <summary>
            /// Gets the criteria.
            /// </summary>
            /// <value>The criteria.</value>
            public object Value => filterValue;

            /// <summary>
            /// Gets the criteria2.
            /// </summary>
            /// <value>The criteria2.</value>
            public object SecondValue => null;

            public AutoFilterOperator Operator => this.filterOperator;

            #endregion

            #region .ctor

            /// <summary>
            /// Initializes a new instance of the <see cref="ColorFilter"/> class.
            /// </summary>
            /// <param name="value">The value.</param>
            /// <param name="operator">The operator.</param>
            public ColorFilter(object value = null, AutoFilterOperator @operator = AutoFilterOperator.None)
            {
                this.filterValue = value;
                if (@operator == AutoFilterOperator.FontColor || @operator == AutoFilterOperator.AutomaticFontColor)
                    useValueMatching = false;
                // -1 marks the fill as not yet registered as a style; ResolveFormat uses it to
                // choose between registering and reading back.
                this.FormatIndex = -1;
                this.filterOperator = @operator;
            }

            #endregion

            #region imp

            public bool ResolveFormat(CalcContext3 context)
            {
                // The fill styles live in the Formats of this store.
                var store = context.CellValues as RangeFormatStore;

                if (this.FormatIndex == -1)
                {
                    var format = new CellFormat3();
                    StyleBase fill = null;
                    // NoFill is stored as a pattern fill with pattern None and indexed colors, and
                    // filterValue is replaced by that fill.
                    if (this.Operator == AutoFilterOperator.NoFill)
                    {
                        var noFill = new PatternFillStyle();
                        noFill.PatternType = FillPattern.None;
                        noFill.Foreground = new ExcelColor { Flags = ColorParts.All, Kind = ColorKind.Index, Value = 64 };
                        noFill.Background = new ExcelColor { Flags = ColorParts.All, Kind = ColorKind.Index, Value = 65 };
                        noFill.SetAllFeatures();
                        fill = noFill;
                        this.filterValue = fill;
                    }
                    else if (this.filterValue is ExcelColor color)
                    {
                        // A color with no Flags set cannot be resolved; returning false makes
                        // FilterRanges match no rows.
                        if (color.Flags == 0)
                            return false;

                        // A color becomes a solid fill that uses it as both foreground and
                        // background, so either side reads back as the same color.
                        var solid = new PatternFillStyle {PatternType = FillPattern.Solid, Foreground = color, Background = color};
                        solid.SetAllFeatures();
                        fill = solid;
                    }
                    else if (this.filterValue is GradientFillStyle)
                        fill = (GradientFillStyle) this.filterValue;
                    else
                        fill = this.filterValue as PatternFillStyle;
                    format.Fill = fill;
                    format.AppliedFlags |= StyleParts.Fill;
                    // The new style is appended, so its index is the last one; later calls skip
                    // registration and reuse this index.
                    store.Formats.AddColumnStyle(format);
                    this.FormatIndex = store.Formats.ColumnStyleCount - 1;
                }
                else
                {
                    // An index outside the stored styles fails resolution, which gives an empty
                    // match.
                    if (this.FormatIndex < 0 || this.FormatIndex >= store.Formats.ColumnStyleCount)
                        return false;

                    var dxf = store.Formats.GetCellStyle(this.FormatIndex);
                    if (dxf.Fill is PatternFillStyle)
                    {
                        var patternFill = (PatternFillStyle) dxf.Fill;
                        // When filtering by a color, filterValue is refreshed to the foreground of
                        // a solid fill or the background of any other pattern; otherwise the whole
                        // pattern fill replaces it.
                        if (filterValue != null && filterValue is ExcelColor)
                        {
                            filterValue = patternFill.PatternType == FillPattern.Solid ? patternFill.Foreground : patternFill.Background;
                        }
                        else
                        {
                            this.filterValue = patternFill;
                        }
                    }
                    else
                        this.filterValue = dxf.Fill as GradientFillStyle;
                }

                return true;
            }

            public IEnumerable<IndexSpan> FilterRanges(CalcContext3 context, int column, IEnumerable<IndexSpan> spans)
            {
                var matched = new List<IndexSpan>();
                if (!this.ResolveFormat(context))
                {
                    return matched;
                }

                var current = default(IndexSpan);

                foreach (var item in spans)
                {
                    for (var i = item.Start; i < item.End; i++)
                    {
                        // Reads the cell format of row i in the target column.
                        var formatCellItems = context.GetRangeValues(i, column, false, true, true) as CellFormat3;

                        var match = false;

                        if (this.Operator == AutoFilterOperator.NoFill)
                        {
                            // A null fill, or one whose IsEmpty is false, counts as a match at
                            // once; only an empty fill is checked further, by pattern None or
                            // gradient flags None.
                            if (formatCellItems.Fill is null || !formatCellItems.Fill.IsEmpty)
                                match = true;
                            else if (formatCellItems.Fill is PatternFillStyle)
                                match = ((PatternFillStyle) formatCellItems.Fill).PatternType == FillPattern.None;
                            else // IGradientFill
                                match = ((GradientFillStyle) formatCellItems.Fill).Flags == GradientParts.None;
                        }
                        else if (useValueMatching)
                        {
                            // When the filter value is a color, the CountValues results of the
                            // cell's background and of the filter color are compared; cells
                            // without a pattern fill never match.
                            if (this.filterValue is ExcelColor)
                            {
                                if (formatCellItems.Fill is PatternFillStyle)
                                {
                                    var fill = (PatternFillStyle) formatCellItems.Fill;
                                    if (context.CountValues(fill.Background, true) == context.CountValues((ExcelColor) this.filterValue, true))
                                        match = true;
                                }
                            }
                            else
                            {
                                var uh = this.filterValue as PatternFillStyle;
                                var ui = formatCellItems.Fill as PatternFillStyle;

                                // When both the filter and the cell are solid fills, their
                                // foregrounds are compared the same way; otherwise the filter
                                // style must equal the cell fill through StyleBase.Equals.
                                if (uh != null && uh.PatternType == FillPattern.Solid && ui != null && ui.PatternType == FillPattern.Solid)
                                {
                                    if (context.CountValues(uh.Foreground, false) == context.CountValues(ui.Foreground, false))
                                        match = true;
                                }
                                else if (this.filterValue is StyleBase && ((StyleBase) this.filterValue).Equals(formatCellItems.Fill, false))
                                    match = true;
                            }
                        }
                        else
                        {
                            // Font-color operators look only at the font color and ignore the
                            // fill.
                            var fontColor = formatCellItems.Font.Color;
                            if (this.Operator == AutoFilterOperator.AutomaticFontColor)
                            {
                                // Automatic font color also accepts a theme color whose Value is
                                // 1.
                                if (fontColor.Kind == ColorKind.Auto ||
                                    fontColor.Kind == ColorKind.Theme && fontColor.Value == 1)
                                    match = true;
                            }
                            else if (this.filterValue is ExcelColor)
                            {
                                if (context.CountValues(fontColor, false) == context.CountValues((ExcelColor) this.filterValue, false))
                                    match = true;
                            }
                        }

                        if (!match) 
                            continue;

                        // Consecutive matching rows grow the current span, and a gap stores it and
                        // starts a new one. Example: matches at rows 2, 3, 4 and 7 give a span
                        // starting at 2 with length 3 and another at 7 with length 1. Adjacent
                        // rows from separate input spans merge as well.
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

                // Clears the value cache so the next GetMatchedValues rebuilds it from the new
                // ranges.
                matchedValues = null;

                this.ranges = new List<CellRange4>();
                foreach (var item in matched)
                {
                    this.ranges.Add(new CellRange4
                    {
                        Row = item.Start, 
                        Column = column,
                        RowCount = item.Length,
                        ColumnCount = 1
                    });
                }

                return matched;
            }

            /// <summary>
            /// Gets the matched items.
            /// </summary>
            /// <param name="sheet">The sheet.</param>
            /// <param name="useRowItem">if set to <c>true</c> [use row item].</param>
            /// <returns></returns>
            public HashSet<object> GetMatchedValues(Worksheet4 sheet, bool useRowItem = false)
            {
                // Built once per filtering and then cached; useRowItem only matters on the first
                // call after FilterRanges, and later calls return the cached set whatever they
                // pass. Before any FilterRanges the set stays empty.
                if (this.matchedValues == null)
                {
                    this.matchedValues = new HashSet<object>();

                    if (this.ranges != null)
                    {
                        // With useRowItem, the text of every cell in each range is collected
                        // column by column; otherwise sheet.GetRanges supplies the values.
                        if (useRowItem == true)
                        {
                            foreach (var item in this.ranges)
                            {
                                for (var i = item.FirstColumn; i < item.EndColumn; i++)
                                {
                                    for (var j = item.FirstRow; j < item.EndRow; j++)
                                        this.matchedValues.Add(sheet.GetText(j, i));
                                }
                            }
                        }
                        else
                        {
                            var as1 = sheet.GetRanges(this.ranges, false);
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
                // The clone gets its own lists of ranges and cached values; filterValue and the
                // other fields are copied as they are.
                var result = (ColorFilter) this.MemberwiseClone();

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
                return result;
            }

            #endregion
        }
}

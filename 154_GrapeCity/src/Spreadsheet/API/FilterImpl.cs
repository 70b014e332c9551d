/*
 * Exposes the filter settings of one auto-filter column position through the IFilter interface.
 * Each property searches the AutoFilter's column entries for that position, then branches on the
 * concrete type of the entry's active filter to choose a criteria value or an operator. Nothing is
 * cached, so every read reflects the filter as it stands at that moment.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// Read-only view whose state is a shared AutoFilter plus a column position, so changes made to
    /// the AutoFilter show up in later reads.
    /// </summary>
    internal sealed class FilterImpl : IFilter
    {
        private AutoFilter _autoFilter;
        /// <summary>
        /// Column position handed to BinarySearchAutoFilterColumn; it is not an index into
        /// _filterColumns, and the search result is used for that instead.
        /// </summary>
        private int _index;

        public FilterImpl(AutoFilter autoFilter, int index)
        {
            this._autoFilter = autoFilter;
            this._index = index;
        }

        /// <summary>
        /// Returns a value whose type depends on the active filter: the top/bottom value, the
        /// filtered value list, the first custom criterion, a fill wrapper or font color, the
        /// dynamic type, or the icon; null when no filter or an unlisted type applies.
        /// </summary>
        public object Criteria1
        {
            get
            {
                // A negative result means the column has no filter entry, so no criteria are
                // returned for it.
                int columnIndex = this._autoFilter.BinarySearchAutoFilterColumn(this._index);
                if (columnIndex < 0)
                {
                    return null;
                }
                // ActiveFilter may be null even when the column entry exists; the null check below
                // then yields null.
                Filter filter = this._autoFilter._filterColumns[columnIndex].ActiveFilter;
                if (filter != null)
                {
                    if (filter is Top10Filter)
                    {
                        return ((Top10Filter)filter).Value;
                    }
                    else if (filter is MultiValuesFilter)
                    {
                        return ((MultiValuesFilter)filter)._filteredValues;
                    }
                    else if (filter is CustomFilter)
                    {
                        return ((CustomFilter)filter).Criteria1;
                    }
                    else if (filter is ColorFilter)
                    {
                        ColorFilter colorFilter = (ColorFilter)filter;
                        if (colorFilter.ByFillColor)
                        {
                            // A fill-color filter is returned as a new FillImpl wrapping the
                            // filter as a differential format, so each read builds a fresh wrapper
                            // object.
                            return new FillImpl(colorFilter._differentialFormats._workbookStyleStorage, colorFilter as IDxf, false, false);
                        }
                        else
                        {
                            return colorFilter.FontColor;
                        }
                    }
                    else if (filter is DynamicFilter)
                    {
                        return ((DynamicFilter)filter).Type;
                    }
                    else if (filter is IconFilter)
                    {
                        return ((IconFilter)filter).Icon;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Only multi-value filters (their date group items) and custom filters (their second
        /// criterion) supply a second criterion; every other case returns null.
        /// </summary>
        public object Criteria2
        {
            get
            {
                int columnIndex = this._autoFilter.BinarySearchAutoFilterColumn(this._index);
                if (columnIndex < 0)
                {
                    return null;
                }
                Filter filter = this._autoFilter._filterColumns[columnIndex].ActiveFilter;
                if (filter != null)
                {
                    if (filter is MultiValuesFilter)
                    {
                        return ((MultiValuesFilter)filter)._dateGroupItems;
                    }
                    else if (filter is CustomFilter)
                    {
                        return ((CustomFilter)filter).Criteria2;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Maps the active filter type to an operator, and for top/bottom and color filters also
        /// reads flags on the filter to pick among its variants.
        /// </summary>
        public AutoFilterOperator Operator
        {
            get
            {
                int columnIndex = this._autoFilter.BinarySearchAutoFilterColumn(this._index);
                if (columnIndex < 0)
                {
                    // -1 cast to the enum is the value returned when the column has no entry, and
                    // also at the end when no listed filter type matches.
                    return (AutoFilterOperator)(-1);
                }
                Filter filter = this._autoFilter._filterColumns[columnIndex].ActiveFilter;
                if (filter != null)
                {
                    if (filter is Top10Filter)
                    {
                        Top10Filter topFilter = (Top10Filter)filter;
                        // For example, a Top10Filter with FilterByPercent set and TopOrder cleared
                        // yields Bottom10Percent; with both flags cleared it yields Bottom10Items.
                        if (topFilter.FilterByPercent)
                        {
                            if (!topFilter.TopOrder)
                            {
                                return AutoFilterOperator.Bottom10Percent;
                            }
                            return AutoFilterOperator.Top10Percent;
                        }
                        else
                        {
                            if (!topFilter.TopOrder)
                            {
                                return AutoFilterOperator.Bottom10Items;
                            }
                            return AutoFilterOperator.Top10Items;
                        }
                    }
                    else if (filter is MultiValuesFilter)
                    {
                        return AutoFilterOperator.FilterValues;
                    }
                    else if (filter is CustomFilter)
                    {
                        if (!((CustomFilter)filter).And)
                        {
                            return AutoFilterOperator.Or;
                        }
                        return AutoFilterOperator.And;
                    }
                    else if (filter is ColorFilter)
                    {
                        ColorFilter colorFilter = (ColorFilter)filter;
                        if (!colorFilter.ByFillColor)
                        {
                            return AutoFilterOperator.FilterFontColor;
                        }
                        else
                        {
                            return AutoFilterOperator.FilterCellColor;
                        }
                    }
                    else if (filter is DynamicFilter)
                    {
                        return AutoFilterOperator.FilterDynamic;
                    }
                    else if (filter is IconFilter)
                    {
                        return AutoFilterOperator.FilterIcon;
                    }
                }
                return (AutoFilterOperator)(-1);
            }
        }

        /// <summary>
        /// True whenever an entry exists for the column position, whether or not that entry has an
        /// active filter.
        /// </summary>
        public bool On
        {
            get
            {
                int columnIndex = this._autoFilter.BinarySearchAutoFilterColumn(this._index);
                return columnIndex >= 0;
            }
        }
    }
}

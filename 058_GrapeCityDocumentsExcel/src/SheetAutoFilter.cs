/*
 * Exposes a worksheet's auto filter. SheetAutoFilter reads filter mode and range from the core's
 * named-range store, creates the filter collection and sort wrapper on first use, and forwards
 * apply and show-all calls to the core. FilterCollection hands out one FilterItem2 per column of
 * the filter range, each holding that column's rule if one exists. FilterItem2 turns stored
 * criteria into public values: icons, colors, fill formats or an "=value" string.
 * IconSetCollection, IconSetItem and IconItem are value-like wrappers over icon-set types and icon
 * positions, and IconSetNames converts icon-set types to and from their text names.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    internal class SheetAutoFilter : IAutoFilter
    {
        private readonly Worksheet2 worksheet;
        private FilterCollection filters;
        private ISort sort;

        public SheetAutoFilter(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }
        public bool FilterMode
        {
            // Read from the core on each access, so it follows changes made elsewhere.
            get { return worksheet.Core.NamedRanges.FilterMode; }
        }

        public IFilters Filters
        {
            get {
                // The collection and the sort wrapper are each created once and reused, bound to
                // the AutoFilter object current at that moment.
                if (filters == null)
                {
                    this.filters = new FilterCollection(worksheet, worksheet.Core.NamedRanges.AutoFilter);
                }
                return this.filters;
            }
        }

        public IRange Range
        {
            // A new CellRange is built on every read from the filter's stored range, in cell
            // units.
            get { return new CellRange(worksheet, worksheet.Core.NamedRanges.AutoFilter.Range, ResizeUnit.Cell); }
        }

        public ISort Sort
        {
            get { if (sort == null) { this.sort = new SortStateSort(worksheet, worksheet.Core.NamedRanges.AutoFilter); } return sort; }
        }

        public void ApplyFilter()
        {
            this.worksheet.Core.ApplyAutoFilter();
        }
        public void ShowAllData()
        {
            this.worksheet.Core.ClearAutoFilter();
        }
    }

    internal class FilterCollection : IFilters
    {
        private readonly AutoFilterColumn autoFilter;
        private IList<FilterItem2> items;
        private readonly Worksheet2 worksheet;

        public FilterCollection(Worksheet2 worksheet, AutoFilterColumn autoFilter)
        {
            this.worksheet = worksheet;
            this.autoFilter = autoFilter;
        }

        public int Count
        {
            // The count follows the range's current column count, and the item list below is rebuilt
            // when the range has grown past it.
            get { return autoFilter.Range.ColumnCount; }
        }

        public IFilter this[int index]
        {
            get {

                // Valid indexes run from 0 to the range's column count minus one.
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // On first access this fills one empty item per column, then attaches each column
                // rule by its ColumnId. If the range later grows past the cached list, the list is
                // built again.
                if (items == null || items.Count < autoFilter.Range.ColumnCount)
                {
                    this.items = new List<FilterItem2>();
                    for (int j = autoFilter.Range.ColumnCount; j > 0; j--)
                    {
                        this.items.Add(new FilterItem2(worksheet));
                    }

                    foreach (var column in autoFilter.Cells)
                    {
                        // ColumnId is used directly as a list position, so it is counted from the
                        // first column of the filter range.
                        items[column.ColumnId].FilterRule = column;
                    }
                }
                return items[index];
            }
        }
    }

    internal class FilterItem2 : IFilter, IPivotCellSource
    {
        private FilterColumn filterColumn;
        private readonly Worksheet2 worksheet;

        /// <summary>
        /// Null when the column has no rule; On, Operator, the criteria and the format members all
        /// test for it.
        /// </summary>
        public FilterColumn FilterRule
        {
            get { return filterColumn; }
            set { filterColumn = value; }
        }

        public object Criteria1
        {
            get
            {
                // Reading a criterion with no rule or no criteria throws
                // InvalidOperationException, so callers test On first.
                if (filterColumn == null || filterColumn.Criteria == null)
                {
                    throw new InvalidOperationException(Resources.ResourceStrings.ExceptionFilterNoFilter2);
                }
                return ConvertCriteria(filterColumn.Criteria.Value);
            }
        }

        public object Criteria2
        {
            get
            {
                if (filterColumn == null || filterColumn.Criteria == null)
                {
                    throw new InvalidOperationException(Resources.ResourceStrings.ExceptionFilterNoFilter2);
                }
                return ConvertCriteria(filterColumn.Criteria.SecondValue);
            }
        }

        /// <summary>
        /// Maps a stored criterion to its public form, in order: an icon-set selection becomes an
        /// IconItem, an ExcelColor becomes a System.Drawing color through the workbook, a StyleBase
        /// becomes an InteriorFormat over this item, and a value set may shrink to one "=" string.
        /// Anything else passes through unchanged.
        /// </summary>
        private object ConvertCriteria(object criteria)
        {
            if (criteria is IconSetSelection)
            {
                IconSetSelection selection = (IconSetSelection)criteria;
                criteria = new IconItem(selection.IconSet, selection.IconIndex);
            }
            else
            {
                if (criteria is ExcelColor)
                {
                    ExcelColor color = (ExcelColor)criteria;
                    criteria = (Color)GetColor(color);
                }
                else
                {
                    if (criteria is StyleBase)
                    {
                        criteria = new InteriorFormat(this);
                    }
                    else
                    {
                        // Only a ValueFilterCriteria whose value is a HashSet<object> is reshaped.
                        if (this.filterColumn.Criteria is ValueFilterCriteria && criteria is System.Collections.Generic.HashSet<object>)
                        {
                            ValueFilterCriteria valueCriteria = this.filterColumn.Criteria as ValueFilterCriteria;
                            System.Collections.Generic.HashSet<object> hashSet = (System.Collections.Generic.HashSet<object>)criteria;
                            // Matching blanks is represented by adding "=" to the set before it is
                            // counted.
                            if (valueCriteria.MatchBlanks)
                            {
                                hashSet.Add("=");
                            }
                            // A single-entry set becomes one string with a leading "=": {"Apple"}
                            // gives "=Apple", and blanks alone give "=". Sets of two or more
                            // entries are returned as the set.
                            if (hashSet.Count == 1)
                            {
                                string str = System.Linq.Enumerable.First<object>(hashSet).ToString();
                                if (!str.StartsWith("=", StringComparison.Ordinal))
                                {
                                    str = "=" + str;
                                }
                                criteria = str;
                            }
                        }
                    }
                }
            }
            return criteria;
        }

        public bool On
        {
            get { return filterColumn != null && filterColumn.Criteria != null; }
        }

        public AutoFilterOperator Operator
        {
            get {
                if (filterColumn == null || filterColumn.Criteria == null)
                {
                    throw new InvalidOperationException(Resources.ResourceStrings.ExceptionFilterNoFilter2);
                }
                return filterColumn.Criteria.Operator;
            }
        }

        public WorkbookContext3 Worksheet
        {
            get { return this.worksheet.Book; }
        }

        public FilterItem2(Worksheet2 worksheet)
        {
            this.worksheet = worksheet;
        }

        public void ApplyFormat(CellFormat3 format, bool b = true)
        {
            if (this.filterColumn == null || this.filterColumn.Criteria == null)
            {
                throw new System.InvalidOperationException(Resources.ResourceStrings.ExceptionFilterNoFilter2);
            }
            // Only a color filter whose value is a StyleBase takes a format: the fill is merged
            // in, FormatIndex is set to -1 and the filter is reapplied; other criteria are left as
            // they are.
            if (this.filterColumn.Criteria is ColorFilter && this.filterColumn.Criteria.Value is StyleBase)
            {
                ((StyleBase)this.filterColumn.Criteria.Value).Merge(format.Fill, true);
                ((ColorFilter)(object)this.filterColumn.Criteria).FormatIndex = -1;
                this.worksheet.Core.ApplyAutoFilter();
            }
        }

        public CellFormat3 GetFormat()
        {
            if (this.filterColumn == null || this.filterColumn.Criteria == null)
            {
                throw new System.InvalidOperationException(Resources.ResourceStrings.ExceptionFilterNoFilter2);
            }
            // Returns null unless the criterion is a color filter with a StyleBase value; then a
            // format holding only that fill, with only the fill part flagged as applied.
            CellFormat3 format = null;
            if (this.filterColumn.Criteria is ColorFilter && this.filterColumn.Criteria.Value is StyleBase)
            {
                StyleBase style = (StyleBase)this.filterColumn.Criteria.Value;
                format = new CellFormat3();
                format.Fill = style;
                format.AppliedFlags = StyleParts.Fill;
            }
            return format;
        }

        public void SaveFormatTo(BorderEdges edges)
        {

        }

        public Color2 GetColor(ExcelColor color)
        {
            // Colors resolve through the workbook, the same path LabelOptions uses.
            return worksheet.Book.GetFontInfo(color);
        }

    }

    internal class IconSetCollection : IIconSets
    {
        public int Count
        {
            // The count is the length of the static icon-set table and does not depend on any
            // sheet.
            get { return IconSetTable.IconSets.Length; }
        }

        public IIconSet this[IconSetType index]
        {
            // The cast keeps the numeric value, so each IconSetType must equal its IconSetType2
            // counterpart.
            get { return new IconSetItem((IconSetType2)index); }
        }

        public IIconSet GetByName(string name)
        {
            // Names that FromName does not know throw ArgumentOutOfRangeException from there.
            return new IconSetItem((IconSetType2)IconSetNames.FromName(name));
        }

        public IconSetCollection()
        {

        }
    }

    internal class IconSetItem : IIconSet
    {
        internal IconSetType2 iconSetType;

        public IconSetType ID
        {
            get { return (IconSetType)iconSetType; }
            set { iconSetType = (IconSetType2)value; }
        }

        public IconSetItem(IconSetType2 type)
        {
            this.iconSetType = type;
        }

        public int Count
        {
            // The count comes from the icon table for this type; the indexer does not check index
            // against it.
            get { return IconSetTable.GetIcons(this.iconSetType).Length; }
        }

        public IIcon this[int index]
        {
            get { return new IconItem(this.iconSetType, index); }
        }

        public IconSetItem Clone()
        {
            return new IconSetItem(this.iconSetType);
        }

        /// <summary>
        /// Equality and hash depend only on the set type, so a clone compares equal to its source.
        /// </summary>
        public override bool Equals(object obj)
        {
            IconSetItem other = obj as IconSetItem;
            return other != null && this.iconSetType == other.iconSetType;
        }

        public override int GetHashCode()
        {
            return this.iconSetType.GetHashCode();
        }
    }

    internal class IconItem : IIcon
    {
        private readonly IconSetType2 iconSetType;
        private readonly int index;

        public int Index
        {
            get { return index; }
        }

        public IIconSet Parent
        {
            get { return new IconSetItem(iconSetType); }
        }

        public IconSetType2 SetType
        {
            get { return this.iconSetType; }
        }

        public IconItem Clone()
        {
            return new IconItem(iconSetType, index);
        }

        /// <summary>
        /// Two icons are equal when both set type and index match; the hash XORs the two parts.
        /// </summary>
        public override bool Equals(object obj)
        {
            IconItem other = obj as IconItem;
            if (other != null)
            {
                return iconSetType == other.iconSetType && index == other.index;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return iconSetType.GetHashCode() ^ index.GetHashCode();
        }
        public IconItem(IconSetType2 iconSetType, int index)
        {
            this.iconSetType = iconSetType;
            this.index = index;
        }
    }

    internal class IconSetNames
    {
        public IconSetNames()
        {

        }
        /// <summary>
        /// Maps each listed type to its name; any other value returns null.
        /// </summary>
        public static string ToName(IconSetType type)
        {
            string text = null;
            switch (type)
            {
                case IconSetType.CustomSet:
                    text = "custom";
                    break;
                case IconSetType.Icon3Arrows:
                    text = "3Arrows";
                    break;
                case IconSetType.Icon3ArrowsGray:
                    text = "3ArrowsGray";
                    break;
                case IconSetType.Icon3Flags:
                    text = "3Flags";
                    break;
                case IconSetType.Icon3TrafficLights1:
                    text = "3TrafficLights1";
                    break;
                case IconSetType.Icon3TrafficLights2:
                    text = "3TrafficLights2";
                    break;
                case IconSetType.Icon3Signs:
                    text = "3Signs";
                    break;
                case IconSetType.Icon3Symbols:
                    text = "3Symbols";
                    break;
                case IconSetType.Icon3Symbols2:
                    text = "3Symbols2";
                    break;
                case IconSetType.Icon4Arrows:
                    text = "4Arrows";
                    break;
                case IconSetType.Icon4ArrowsGray:
                    text = "4ArrowsGray";
                    break;
                case IconSetType.Icon4RedToBlack:
                    text = "4RedToBlack";
                    break;
                case IconSetType.Icon4CRV:
                    // The CRV types are named "4Rating" and "5Rating", and FromName maps those
                    // names back.
                    text = "4Rating";
                    break;
                case IconSetType.Icon4TrafficLights:
                    text = "4TrafficLights";
                    break;
                case IconSetType.Icon5Arrows:
                    text = "5Arrows";
                    break;
                case IconSetType.Icon5ArrowsGray:
                    text = "5ArrowsGray";
                    break;
                case IconSetType.Icon5CRV:
                    text = "5Rating";
                    break;
                case IconSetType.Icon5Quarters:
                    text = "5Quarters";
                    break;
                case IconSetType.Icon3Stars:
                    text = "3Stars";
                    break;
                case IconSetType.Icon3Triangles:
                    text = "3Triangles";
                    break;
                case IconSetType.Icon5Boxes:
                    text = "5Boxes";
                    break;
                default:
                    text = null;
                    break;
            }
            return text;
        }

        public static IconSetType FromName(string name)
        {
            // Every listed case overwrites this start value; unlisted names, including null, throw
            // ArgumentOutOfRangeException instead. String switch matching is case-sensitive, so
            // "3arrows" throws.
            IconSetType result = IconSetType.Icon3TrafficLights1;
            switch (name)
            {
                case "custom":
                    result = IconSetType.CustomSet;
                    break;
                case "3Arrows":
                    result = IconSetType.Icon3Arrows;
                    break;
                case "3ArrowsGray":
                    result = IconSetType.Icon3ArrowsGray;
                    break;
                case "3Flags":
                    result = IconSetType.Icon3Flags;
                    break;
                case "3TrafficLights1":
                    result = IconSetType.Icon3TrafficLights1;
                    break;
                case "3TrafficLights2":
                    result = IconSetType.Icon3TrafficLights2;
                    break;
                case "3Signs":
                    result = IconSetType.Icon3Signs;
                    break;
                case "3Symbols":
                    result = IconSetType.Icon3Symbols;
                    break;
                case "3Symbols2":
                    result = IconSetType.Icon3Symbols2;
                    break;
                case "4Arrows":
                    result = IconSetType.Icon4Arrows;
                    break;
                case "4ArrowsGray":
                    result = IconSetType.Icon4ArrowsGray;
                    break;
                case "4RedToBlack":
                // The prefixed spelling is also accepted, but ToName produces only "4RedToBlack",
                // so a round trip yields the short form.
                case "Icon4RedToBlack":
                    result = IconSetType.Icon4RedToBlack;
                    break;
                case "4Rating":
                    result = IconSetType.Icon4CRV;
                    break;
                case "4TrafficLights":
                    result = IconSetType.Icon4TrafficLights;
                    break;
                case "5Arrows":
                    result = IconSetType.Icon5Arrows;
                    break;
                case "5ArrowsGray":
                    result = IconSetType.Icon5ArrowsGray;
                    break;
                case "5Rating":
                    result = IconSetType.Icon5CRV;
                    break;
                case "5Quarters":
                    result = IconSetType.Icon5Quarters;
                    break;
                case "3Stars":
                    result = IconSetType.Icon3Stars;
                    break;
                case "3Triangles":
                    result = IconSetType.Icon3Triangles;
                    break;
                case "5Boxes":
                    result = IconSetType.Icon5Boxes;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }
    }
}

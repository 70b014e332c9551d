using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The auto filter steps of the helpers: CT_AutoFilter, CT_FilterColumn and CT_SortState read into
    /// and written from the AutoFilter, its columns' filters and a Sort (as AutoFilter.ImportBiff12 reads
    /// the binary form).
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// The autoFilter element of a worksheet or table: made by the factory over the owner, the
        /// element's ref and the rows' hidden bitmap, then its filter columns and sort state read.
        /// </summary>
        internal static AutoFilter ReadAutoFilter(XmlReader reader, IAutoFilterOwner owner, ImportContext context, IndexBitmap hiddenBitmap)
        {
            var workbookSet = owner.Worksheet._workbookSet;
            var autoFilter = workbookSet._factory.GetAutoFilter(owner, ReadReferenceAttribute(reader), hiddenBitmap);
            autoFilter._workbookSet = workbookSet;
            autoFilter.ImportExcel(reader, owner, context);
            return autoFilter;
        }

        /// <summary>
        /// The autoFilter element of a pivot filter: a PivotTableAutoFilter (its filters made by it,
        /// as IFilterCreator) over the element's ref; the table, when given, names the workbook set.
        /// </summary>
        internal static AutoFilter ReadAutoFilter(XmlReader reader, IAutoFilterOwner owner, ImportContext context, SpreadsheetPivotTable pivotTable)
        {
            var autoFilter = new PivotTableAutoFilter(owner);
            autoFilter._rangeRef = ReadReferenceAttribute(reader);
            if (pivotTable != null)
                autoFilter._workbookSet = pivotTable.Worksheet._workbookSet;
            autoFilter.ImportExcel(reader, owner, context);
            return autoFilter;
        }

        private static Reference ReadReferenceAttribute(XmlReader reader)
        {
            var text = reader.GetAttribute("ref");
            var refs = string.IsNullOrEmpty(text) ? null : text.ParseSequenceReferences();
            return refs != null && refs.Length > 0 ? refs[0] : Reference.Empty;
        }

        /// <summary>
        /// A filterColumn element: colId, hiddenButton and showButton (default shown), and each filter
        /// child in order, the first made active (as the binary reader does). Filters come from the
        /// auto filter when it makes its own (IFilterCreator). The reader is left on the element's end.
        /// </summary>
        internal static void ReadFilterColumn(XmlReader reader, ref AutoFilterColumn autoFilterColumn, ImportContext context)
        {
            autoFilterColumn._columnIndex = int.Parse(reader.GetAttribute("colId") ?? "0", CultureInfo.InvariantCulture);
            autoFilterColumn.HiddenButton = ParseBoolean(reader.GetAttribute("hiddenButton"), false);
            autoFilterColumn.ShowButton = ParseBoolean(reader.GetAttribute("showButton"), true);
            if (autoFilterColumn._filters == null)
                autoFilterColumn._filters = new Filter[0];
            var autoFilter = autoFilterColumn._autoFilter;
            var creator = autoFilter as IFilterCreator;
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    int childDepth = reader.Depth;
                    bool empty = reader.IsEmptyElement;
                    Filter filter = null;
                    switch (reader.LocalName)
                    {
                        case "filters":
                            var multiValuesFilter = creator != null ? creator.CreateMultiValuesFilter() : new MultiValuesFilter();
                            multiValuesFilter.ImportExcel(reader);
                            filter = multiValuesFilter;
                            break;
                        case "top10":
                            var top10Filter = creator != null ? creator.CreateTop10Filter() : new Top10Filter();
                            top10Filter.ImportExcel(reader);
                            filter = top10Filter;
                            break;
                        case "customFilters":
                            var customFilter = creator != null ? creator.CreateCustomFilter() : new CustomFilter();
                            customFilter.ImportExcel(reader, context);
                            filter = customFilter;
                            break;
                        case "dynamicFilter":
                            var dynamicFilter = creator != null ? creator.CreateDynamicFilter() : new DynamicFilter();
                            dynamicFilter.ImportExcel(reader);
                            filter = dynamicFilter;
                            break;
                        case "colorFilter":
                            var colorFilter = creator != null ? creator.CreateColorFilter() : new ColorFilter();
                            colorFilter.ImportExcel(reader, context);
                            filter = colorFilter;
                            break;
                        case "iconFilter":
                            var iconFilter = new IconFilter();
                            iconFilter.ImportExcel(reader);
                            filter = iconFilter;
                            break;
                    }
                    // The filters' readers stop at different places; go on from the child's end.
                    reader.MoveToElement();
                    if (!empty)
                    {
                        while (!(reader.NodeType == XmlNodeType.EndElement && reader.Depth == childDepth) && reader.Read())
                        {
                        }
                    }
                    if (filter != null)
                    {
                        filter.Initialize(autoFilter?._container);
                        autoFilterColumn.AddFilter(filter);
                    }
                }
            }
            if (autoFilterColumn._filterLength != 0)
                autoFilterColumn.SetActiveFilter(0);
        }

        /// <summary>
        /// A sortState element into a new Sort of the owner (the factory's): ref, caseSensitive,
        /// columnSort and sortMethod, and each sortCondition as a field (key = its ref's offset in the
        /// range, descending, sortBy, an icon's set and id). A colour condition's dxf and a custom
        /// list have no place in the Sort: only their sortBy is kept.
        /// </summary>
        internal static void ReadSortState(XmlReader reader, ImportContext context, ISortOwner owner)
        {
            var sort = owner.Worksheet._workbookSet._factory.GetSort(owner);
            var range = ReadReferenceAttribute(reader);
            if (!range.IsEmpty())
                sort.Range = range;
            sort.MatchCase = ParseBoolean(reader.GetAttribute("caseSensitive"), false);
            sort.Orientation = ParseBoolean(reader.GetAttribute("columnSort"), false) ? SortOrientation.Columns : SortOrientation.Rows;
            var method = reader.GetAttribute("sortMethod");
            if (method != null)
                sort.SortMethod = method == "stroke" ? SortMethod.Stroke : SortMethod.PinYin;
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "sortCondition")
                        continue;
                    var key = ReadReferenceAttribute(reader);
                    SortOn sortOn;
                    switch (reader.GetAttribute("sortBy"))
                    {
                        case "cellColor": sortOn = SortOn.CellColor; break;
                        case "fontColor": sortOn = SortOn.FontColor; break;
                        case "icon": sortOn = SortOn.Icon; break;
                        default: sortOn = SortOn.Value; break;
                    }
                    var field = sort.AddField(sort.GetKeyIndex(ref key),
                        ParseBoolean(reader.GetAttribute("descending"), false) ? SortOrder.Descending : SortOrder.Ascending,
                        SortDataOption.Normal, sortOn);
                    if (sortOn == SortOn.Icon)
                    {
                        SwitchMapper.ST_IconSetType.TryGetValue(reader.GetAttribute("iconSet") ?? "3Arrows", out var iconSet);
                        var iconId = reader.GetAttribute("iconId");
                        field.SetIcon(new CfIcon(iconSet, iconId == null ? 0 : int.Parse(iconId, CultureInfo.InvariantCulture)));
                    }
                }
            }
            owner.Sort = sort;
        }

        /// <summary>
        /// An autoFilter element: its ref (when it has one), a filterColumn for each column (the
        /// buttons' flags when not default, the active filter when it can be written) and the sort
        /// state of the filter's own sort.
        /// </summary>
        internal static void WriteAutoFilter(XmlWriter writer, AutoFilter autoFilter, ExportContext context)
        {
            if (autoFilter == null)
                return;
            writer.WriteStartElement("autoFilter");
            var range = autoFilter.Range;
            if (!range.IsEmpty())
            {
                writer.WriteStartAttribute("ref");
                writer.WriteSequenceReferences(new[] { range }, 1, 0, 0, false);
                writer.WriteEndAttribute();
            }
            for (int i = 0; i < autoFilter._filterColumnsLength; i++)
            {
                var column = autoFilter._filterColumns[i];
                writer.WriteStartElement("filterColumn");
                writer.WriteAttributeString("colId", column._columnIndex.ToString(CultureInfo.InvariantCulture));
                if (column.HiddenButton)
                    writer.WriteAttributeString("hiddenButton", "1");
                if (!column.ShowButton)
                    writer.WriteAttributeString("showButton", "0");
                var filter = column.ActiveFilterIndex >= 0 && column.ActiveFilterIndex < column._filterLength ? column._filters[column.ActiveFilterIndex] : null;
                if (filter != null && filter.CanExportToExcel(autoFilter))
                    filter.ExportExcel(writer, context);
                writer.WriteEndElement();
            }
            if (autoFilter._sort != null && !autoFilter._sort.IsEmpty())
                WriteSortState(writer, context, autoFilter._sort);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A sortState element: what ReadSortState reads back (the colour conditions without a dxf,
        /// which the Sort does not keep).
        /// </summary>
        internal static void WriteSortState(XmlWriter writer, ExportContext context, Sort sort)
        {
            writer.WriteStartElement("sortState");
            if (sort.Orientation == SortOrientation.Columns)
                writer.WriteAttributeString("columnSort", "1");
            if (sort.MatchCase)
                writer.WriteAttributeString("caseSensitive", "1");
            if (sort.SortMethod == SortMethod.Stroke)
                writer.WriteAttributeString("sortMethod", "stroke");
            var range = sort.Range;
            writer.WriteStartAttribute("ref");
            writer.WriteSequenceReferences(new[] { range }, 1, 0, 0, false);
            writer.WriteEndAttribute();
            foreach (var field in sort._fields)
            {
                writer.WriteStartElement("sortCondition");
                if (field._order == SortOrder.Descending)
                    writer.WriteAttributeString("descending", "1");
                switch (field._sortOn)
                {
                    case SortOn.CellColor: writer.WriteAttributeString("sortBy", "cellColor"); break;
                    case SortOn.FontColor: writer.WriteAttributeString("sortBy", "fontColor"); break;
                    case SortOn.Icon: writer.WriteAttributeString("sortBy", "icon"); break;
                }
                var key = sort.Orientation == SortOrientation.Rows
                    ? new Reference(range.Row, range.Column + field._index, range.Row2, range.Column + field._index)
                    : new Reference(range.Row + field._index, range.Column, range.Row + field._index, range.Column2);
                writer.WriteStartAttribute("ref");
                writer.WriteSequenceReferences(new[] { key }, 1, 0, 0, false);
                writer.WriteEndAttribute();
                if (field._sortOn == SortOn.Icon && field._sortOnValue is CfIcon icon)
                {
                    writer.WriteAttributeString("iconSet", IconSetTypeTexts[(int)icon._iconSet]);
                    writer.WriteAttributeString("iconId", icon._iconId.ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}

/*
 * Writes each worksheet table's model as its own table XML part in the package, and also supplies
 * element writers for table styles, table parts and extension lists. WriteTables numbers the
 * tables across the whole workbook, opens one archive entry per table and hands a fresh XmlWriter
 * to WriteTable. WriteTable emits the table attributes, then delegates the child elements to the
 * autoFilter, sortState, tableColumns, tableStyleInfo and extLst writers. Most writers take a
 * prefix, name and namespace and open their element through WriteStartElementWithOptionalNs, so
 * nested elements can be written in the root's default namespace. Attributes whose value is a
 * sentinel or a default (-1, 0, 1, null or none) are left out.
 */
#nullable disable
using System;
using System.IO;
using System.Xml;
using GrapeCity.Documents.Excel.Core.Style;
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    /// <summary>Save table files into xlsx files.</summary>
    internal static class TableXmlWriter
    {
        /// <summary>
        /// Highest TableStyleElementType value, taken as an int, that WriteTableStyle still writes
        /// for a style that takes its ShowRowStripes branch; element types above it are skipped
        /// there.
        /// </summary>
        private const int LastTableElementType = 14;

        /// <summary>Save table files into xlsx files.</summary>
        public static void WriteTables(IPackageArchive archive, WorkbookDocument document)
        {
            // The counter spans every sheet, so part names stay unique across the workbook: two
            // sheets holding 2 and 1 tables produce table1.xml, table2.xml and table3.xml, in the
            // order EnumerateSheets and Tables yield them.
            int index = 1;
            foreach (Worksheet3 worksheet in document.EnumerateSheets(false))
            {
                foreach (TableModel table in worksheet.Tables.Tables)
                {
                    // Post-increment, so the first table is written as table1.xml and the counter
                    // is already advanced for the next table.
                    string partName = "xl/tables/table" + index++ + ".xml";
                    IPackageEntry part = archive.GetEntry(partName);
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // The parameterless UTF8Encoding does not emit a byte order mark.
                    settings.Encoding = new System.Text.UTF8Encoding();
                    using Stream stream = part.OpenStream();
                    using XmlWriter writer = XmlWriter.Create(stream, settings);
                    // The root gets the spreadsheet main namespace as its default namespace, and
                    // every child written later with an empty namespace falls into it.
                    WriteTable(writer, "", "table", "http://schemas.openxmlformats.org/spreadsheetml/2006/main", table);
                }
            }
        }

        /// <summary>
        /// Chooses among the three XmlWriter overloads so that callers can pass empty strings for
        /// the prefix and namespace.
        /// </summary>
        public static void WriteStartElementWithOptionalNs(XmlWriter writer, string prefix, string name, string ns)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                // With no namespace, the one-argument overload is used, which leaves the namespace
                // null so the writer resolves it to the default namespace already in scope.
                // Passing an explicit empty namespace would instead place the element in no
                // namespace.
                if (string.IsNullOrEmpty(ns))
                    writer.WriteStartElement(name);
                else
                    writer.WriteStartElement(name, ns);
            }
            else
                writer.WriteStartElement(prefix, name, ns);
        }

        public static void WriteTable(XmlWriter writer, string prefix, string name, string ns, TableModel table)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            // The id is always written; the integer is formatted with the invariant culture so
            // that no culture-specific digits or separators reach the XML.
            writer.WriteAttributeString("id", table.UniqueId.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.Tag != null)
                writer.WriteAttributeString("xr", "uid", RevisionNamespaces.Uri, table.Tag);
            if (table.Name != null)
                writer.WriteAttributeString("name", table.Name);
            if (table.DisplayName != null)
                writer.WriteAttributeString("displayName", table.DisplayName);
            if (table.Description != null)
                writer.WriteAttributeString("comment", table.Description);
            // A table with an empty range gets no ref attribute at all.
            if (!table.Range.IsEmpty)
                writer.WriteAttributeString("ref", table.Range.ToString());
            // headerRowCount is omitted when it is 1 and written otherwise, e.g. 0 for a table
            // without a header row.
            if (table.headerRowCount != 1)
                writer.WriteAttributeString("headerRowCount", table.headerRowCount.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.IsHidden)
                writer.WriteAttributeString("insertRow", table.IsHidden ? "1" : "0");
            if (table.IsProtected)
                writer.WriteAttributeString("insertRowShift", table.IsProtected ? "1" : "0");
            // totalsRowCount is written only when a totals row count other than 0 is set.
            if (table.totalsRowCount != 0)
                writer.WriteAttributeString("totalsRowCount", table.totalsRowCount.ToString((IFormatProvider)InvariantFormats.Culture));
            if (!table.totalsChanged)
                writer.WriteAttributeString("totalsRowShown", "0");
            if (table.ShowRowStripes)
                writer.WriteAttributeString("published", table.ShowRowStripes ? "1" : "0");
            // Each of the following integer properties uses -1 to mean "not set" and is written
            // only when it holds some other value.
            if (table.HeaderOffset != -1)
                writer.WriteAttributeString("headerRowDxfId", table.HeaderOffset.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.RowSize != -1)
                writer.WriteAttributeString("dataDxfId", table.RowSize.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.TotalRowOffset != -1)
                writer.WriteAttributeString("totalsRowDxfId", table.TotalRowOffset.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.ColumnOffset != -1)
                writer.WriteAttributeString("headerRowBorderDxfId", table.ColumnOffset.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.borderStyleIndex != -1)
                writer.WriteAttributeString("tableBorderDxfId", table.borderStyleIndex.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.totalsBorderIndex != -1)
                writer.WriteAttributeString("totalsRowBorderDxfId", table.totalsBorderIndex.ToString((IFormatProvider)InvariantFormats.Culture));
            if (table.HeaderFormat != null)
                writer.WriteAttributeString("headerRowCellStyle", table.HeaderFormat);
            if (table.TotalFormat != null)
                writer.WriteAttributeString("dataCellStyle", table.TotalFormat);
            if (table.RowFormat != null)
                writer.WriteAttributeString("totalsRowCellStyle", table.RowFormat);
            // Any negative value means no connection, so only 0 and above are written.
            if (table.LastIndex >= 0)
                writer.WriteAttributeString("connectionId", table.LastIndex.ToString((IFormatProvider)InvariantFormats.Culture));
            // These calls run in a fixed order that sets the child order to autoFilter, sortState,
            // tableColumns, tableStyleInfo, extLst, the sequence the table schema expects. Each
            // child is written only when its source data is present.
            if (table.ShowAutoFilter)
                WriteAutoFilter(writer, table.AutoFilter.AutoFilter);
            // The sortState ref comes from the range of the same CellFormats object, and the
            // element is skipped when that object has no sort columns.
            if (table.CellFormats.Columns.Count > 0)
                WriteSortState(writer, "", "sortState", "", table.CellFormats, table.CellFormats.Range.ToString());
            if (table.Columns != null)
                WriteTableColumns(writer, "", "tableColumns", "", table);
            if (table.SortState != null)
                WriteTableStyleInfo(writer, "", "tableStyleInfo", "", table.SortState);
            if (table.TableStyle != null)
                WriteExtensionList(writer, "", "extLst", "", table.TableStyle);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the style name only when it is non-empty, then always writes all four show flags
        /// as "1" or "0".
        /// </summary>
        public static void WriteTableStyleInfo(XmlWriter writer, string prefix, string name, string ns, Core.Table.TableStyleOptions tableStyleInfo)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            if (!string.IsNullOrEmpty(tableStyleInfo.Name))
                writer.WriteAttributeString("name", tableStyleInfo.Name);
            writer.WriteAttributeString("showFirstColumn", tableStyleInfo.ShowHeaderRow ? "1" : "0");
            writer.WriteAttributeString("showLastColumn", tableStyleInfo.ShowRowStripes ? "1" : "0");
            writer.WriteAttributeString("showRowStripes", tableStyleInfo.ShowFirstColumn ? "1" : "0");
            writer.WriteAttributeString("showColumnStripes", tableStyleInfo.ShowAutoFilter ? "1" : "0");
            writer.WriteEndElement();
        }

        public static void WriteTableColumns(XmlWriter writer, string prefix, string name, string ns, TableModel table)
        {
            // Columns is indexed from 0 to ColumnCount - 1, so it is expected to hold at least as
            // many entries as the range has columns.
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            CellRange4 range = table.Range;
            // The count is the range's column count, taken before null column entries are skipped
            // in the loop.
            writer.WriteAttributeString("count", range.ColumnCount.ToString((IFormatProvider)InvariantFormats.Culture));
            for (int index = 0; index < range.ColumnCount; ++index)
            {
                TableColumn column = table.Columns[index];
                if (column != null)
                    WriteTableColumn(writer, "", "tableColumn", "", column);
            }
            writer.WriteEndElement();
        }

        public static void WriteTableColumn(XmlWriter writer, string prefix, string name, string ns, TableColumn tableColumn)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            // The column id is taken from Position.
            writer.WriteAttributeString("id", tableColumn.Position.ToString((IFormatProvider)InvariantFormats.Culture));
            if (tableColumn.StyleName != null)
                writer.WriteAttributeString("uniqueName", tableColumn.StyleName);
            if (tableColumn.Name != null)
                writer.WriteAttributeString("name", tableColumn.Name.Replace("\r", "_x000d_").Replace("\n", "_x000a_"));
            // totalsRowFunction is written from its enum name, and a totalsRowLabel is written
            // only when the function is none, so a column never carries both attributes.
            if (tableColumn.TotalsRowFunction != TotalsRowFunction.none)
                writer.WriteAttributeString("totalsRowFunction", tableColumn.TotalsRowFunction.ToString());
            if (tableColumn.TotalsRowFunction == TotalsRowFunction.none)
            {
                if (tableColumn.TotalsRowLabel != null)
                    writer.WriteAttributeString("totalsRowLabel", tableColumn.TotalsRowLabel);
            }
            // An Id of 0 means the column is not bound to a query field.
            if (tableColumn.Id != 0U)
                writer.WriteAttributeString("queryTableFieldId", tableColumn.Id.ToString((IFormatProvider)InvariantFormats.Culture));
            // SortIndex uses -1 for "no format"; ColumnOffset below uses any negative value for
            // the same purpose.
            if (tableColumn.SortIndex != -1)
                writer.WriteAttributeString("dataDxfId", tableColumn.SortIndex.ToString((IFormatProvider)InvariantFormats.Culture));
            if (tableColumn.ColumnOffset >= 0)
                writer.WriteAttributeString("totalsRowDxfId", tableColumn.ColumnOffset.ToString((IFormatProvider)InvariantFormats.Culture));
            if (tableColumn.Comment != null)
                writer.WriteAttributeString("dataCellStyle", tableColumn.Comment);
            if (tableColumn.Description != null)
                writer.WriteAttributeString("totalsRowCellStyle", tableColumn.Description);
            // The calculated formula child must come before totalsRowFormula, so it is written
            // first.
            string calculatedColumnFormula = tableColumn.GetFormulaText();
            if (calculatedColumnFormula != null)
            {
                // Array formulas need an extra array="1" attribute, so the element is built by
                // hand instead of with WriteElementString.
                if (tableColumn.IsArray)
                {
                    writer.WriteStartElement("calculatedColumnFormula");
                    writer.WriteAttributeString("array", "1");
                    writer.WriteString(calculatedColumnFormula);
                    writer.WriteEndElement();
                }
                else
                    writer.WriteElementString("calculatedColumnFormula", calculatedColumnFormula);
            }
            string totalsRowFormula = tableColumn.TotalsFormulaText;
            // Stored totals formula text is written only for the custom totals function. With any
            // other function the text is dropped and the function name alone describes the total.
            if (totalsRowFormula != null && tableColumn.TotalsRowFunction == TotalsRowFunction.custom)
                writer.WriteElementString("totalsRowFormula", totalsRowFormula);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the autoFilter element without a prefix or namespace, so it takes the default
        /// namespace of the enclosing table element. Its ref is always written.
        /// </summary>
        public static void WriteAutoFilter(XmlWriter writer, AutoFilterColumn autoFilter)
        {
            writer.WriteStartElement("autoFilter");
            writer.WriteAttributeString("ref", autoFilter.Range.ToString());
            foreach (FilterColumn filterColumn in autoFilter.Cells)
            {
                // A column is skipped only when it has no criteria and is not inverted. A column
                // with criteria, or an inverted column with none, still gets a filterColumn
                // element.
                if (!(filterColumn.Criteria == null & !filterColumn.IsInverted))
                {
                    writer.WriteStartElement("filterColumn");
                    writer.WriteAttributeString("colId", filterColumn.ColumnId.ToString((IFormatProvider)InvariantFormats.Culture));
                    // An inverted column is written with its filter button hidden.
                    if (filterColumn.IsInverted)
                    {
                        writer.WriteAttributeString("hiddenButton", "1");
                        writer.WriteAttributeString("showButton", "0");
                    }
                    // The criteria type picks exactly one child element. A criteria object of any
                    // type not tested here leaves filterColumn with only its attributes.
                    if (!(filterColumn.Criteria == null))
                    {
                        if (!(filterColumn.Criteria is ValueFilterCriteria))
                        {
                            if (!(filterColumn.Criteria is ColorFilter))
                            {
                                if (!(filterColumn.Criteria is CriteriaFilter))
                                {
                                    if (!(filterColumn.Criteria is DynamicFilterCriteria))
                                    {
                                        if (!(filterColumn.Criteria is IconFilterCriteria))
                                        {
                                            if (filterColumn.Criteria is Top10FilterCriteria)
                                            {
                                                writer.WriteStartElement("top10");
                                                Top10FilterCriteria top10 = (Top10FilterCriteria)filterColumn.Criteria;
                                                // Only values that differ from the defaults are
                                                // written for percent and top, and val only when
                                                // itemCount is positive. filterVal is always
                                                // written.
                                                if (top10.isPercent)
                                                    writer.WriteAttributeString("percent", "1");
                                                if (!top10.isTop)
                                                    writer.WriteAttributeString("top", "0");
                                                if (top10.itemCount > 0.0)
                                                    writer.WriteAttributeString("val", top10.itemCount.ToString((IFormatProvider)InvariantFormats.Culture));
                                                writer.WriteAttributeString("filterVal", top10.Threshold.ToString((IFormatProvider)InvariantFormats.Culture));
                                                writer.WriteEndElement();
                                            }
                                        }
                                        else
                                        {
                                            writer.WriteStartElement("iconFilter");
                                            IconFilterCriteria iconFilter = (IconFilterCriteria)filterColumn.Criteria;
                                            // A criteria holding IconNoIcons is written with the
                                            // Icon3Arrows set name, so the no-icons set never
                                            // appears in the output.
                                            if (iconFilter.IconSet == IconSetType2.IconNoIcons)
                                                writer.WriteAttributeString("iconSet", IconSetTable.ToName(IconSetType2.Icon3Arrows));
                                            else
                                                writer.WriteAttributeString("iconSet", IconSetTable.ToName(iconFilter.IconSet));
                                            // Any negative icon index is treated as unset and no
                                            // iconId is written.
                                            if (iconFilter.iconIndex >= 0)
                                                writer.WriteAttributeString("iconId", iconFilter.iconIndex.ToString((IFormatProvider)InvariantFormats.Culture));
                                            writer.WriteEndElement();
                                        }
                                    }
                                    else
                                    {
                                        writer.WriteStartElement("dynamicFilter");
                                        DynamicFilterCriteria dynamicFilter = (DynamicFilterCriteria)filterColumn.Criteria;
                                        if (dynamicFilter.DynamicType != DynamicFilterType.None)
                                        {
                                            // The type is written from the enum name; names longer
                                            // than 3 characters are converted to camel case, and
                                            // shorter names are written unchanged.
                                            string str = dynamicFilter.DynamicType.ToString();
                                            if (str.Length > 3)
                                                str = StringHelper.ToCamelCase(str);
                                            writer.WriteAttributeString("type", str);
                                        }
                                        if (dynamicFilter.Value2 != null)
                                            writer.WriteAttributeString("val", dynamicFilter.Value2);
                                        if (dynamicFilter.Value1 != null)
                                            writer.WriteAttributeString("maxVal", dynamicFilter.Value1);
                                        writer.WriteEndElement();
                                    }
                                }
                                else
                                {
                                    writer.WriteStartElement("customFilters");
                                    CriteriaFilter criteriaFilter = (CriteriaFilter)filterColumn.Criteria;
                                    // and="1" is written only for AND filters; leaving the
                                    // attribute out gives the default OR join of the two criteria.
                                    if (criteriaFilter.IsAnd)
                                        writer.WriteAttributeString("and", "1");
                                    foreach (FilterCriterion criterion in criteriaFilter.Criteria)
                                    {
                                        writer.WriteStartElement("customFilter");
                                        // Equal is the format's default operator, so only the
                                        // other operators are written, as camel-cased enum names.
                                        if (criterion.Operator != FilterComparison.Equal)
                                            writer.WriteAttributeString("operator", StringHelper.ToCamelCase(criterion.Operator.ToString()));
                                        writer.WriteAttributeString("val", criterion.Text);
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }
                            }
                            else
                            {
                                writer.WriteStartElement("colorFilter");
                                ColorFilter colorFilter = (ColorFilter)filterColumn.Criteria;
                                if (!colorFilter.useValueMatching)
                                    writer.WriteAttributeString("cellColor", "0");
                                // Any negative format index means no differential format reference
                                // is written.
                                if (colorFilter.FormatIndex >= 0)
                                    writer.WriteAttributeString("dxfId", colorFilter.FormatIndex.ToString((IFormatProvider)InvariantFormats.Culture));
                                writer.WriteEndElement();
                            }
                        }
                        else
                        {
                            writer.WriteStartElement("filters");
                            ValueFilterCriteria valueFilter = (ValueFilterCriteria)filterColumn.Criteria;
                            // blank="1" is written only when blanks are matched, and calendarType
                            // only when a scope other than None is set.
                            if (valueFilter.MatchBlanks)
                                writer.WriteAttributeString("blank", "1");
                            if (valueFilter.Scope != CalendarType.None)
                                writer.WriteAttributeString("calendarType", StringHelper.ToCamelCase(valueFilter.Scope.ToString()));
                            foreach (object obj in valueFilter.Values)
                            {
                                writer.WriteStartElement("filter");
                                // Values are converted with the invariant culture, so 1.5 is
                                // written as "1.5" under any current culture.
                                writer.WriteAttributeString("val", Convert.ToString(obj, (IFormatProvider)InvariantFormats.Culture));
                                writer.WriteEndElement();
                            }
                            // Date group items are written after the plain filter values. The year
                            // is always written; any other part that is negative is left out, so
                            // Month 3 with Day -1 yields month="3" and no day, hour, minute or
                            // second.
                            foreach (DateGroupItem dateItem in valueFilter.DateItems)
                            {
                                writer.WriteStartElement("dateGroupItem");
                                writer.WriteAttributeString("year", dateItem.Year.ToString((IFormatProvider)InvariantFormats.Culture));
                                if (dateItem.Month >= 0)
                                    writer.WriteAttributeString("month", dateItem.Month.ToString((IFormatProvider)InvariantFormats.Culture));
                                if (dateItem.Day >= 0)
                                    writer.WriteAttributeString("day", dateItem.Day.ToString((IFormatProvider)InvariantFormats.Culture));
                                if (dateItem.Hour >= 0)
                                    writer.WriteAttributeString("hour", dateItem.Hour.ToString((IFormatProvider)InvariantFormats.Culture));
                                if (dateItem.Minute >= 0)
                                    writer.WriteAttributeString("minute", dateItem.Minute.ToString((IFormatProvider)InvariantFormats.Culture));
                                if (dateItem.Second >= 0)
                                    writer.WriteAttributeString("second", dateItem.Second.ToString((IFormatProvider)InvariantFormats.Culture));
                                writer.WriteAttributeString("dateTimeGrouping", StringHelper.ToCamelCase(dateItem.Unit.ToString()));
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                    }
                    // Closes the filterColumn element for this column.
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a sort state under the element name, prefix and namespace supplied by the caller,
        /// with ref taken from the caller's string, followed by one sortCondition per non-null
        /// column and an optional extLst.
        /// </summary>
        public static void WriteSortState(
          XmlWriter writer,
          string prefix,
          string name,
          string ns,
          AutoFilter sortState,
          string sortStateRefS)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            if (sortState.IsRowBased)
                writer.WriteAttributeString("columnSort", sortState.IsRowBased ? "1" : "0");
            if (sortState.IsColumnBased)
                writer.WriteAttributeString("caseSensitive", sortState.IsColumnBased ? "1" : "0");
            // sortMethod is written as the enum name whenever it is not none.
            if (sortState.Parent != TextSortMethod.none)
                writer.WriteAttributeString("sortMethod", sortState.Parent.ToString());
            writer.WriteAttributeString("ref", sortStateRefS);
            // Null entries are skipped but keep their index position, so the remaining conditions
            // are written in their original order.
            for (int index = 0; index < sortState.Columns.Count; ++index)
            {
                if (sortState.Columns[index] != null)
                    WriteSortCondition(writer, "", "sortCondition", "", sortState.Columns[index]);
            }
            if (sortState.Style != null)
                WriteExtensionList(writer, "", "extLst", "", sortState.Style);
            writer.WriteEndElement();
        }

        public static void WriteSortCondition(
          XmlWriter writer,
          string prefix,
          string name,
          string ns,
          AutoFilterColumn2 sortCondition)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            if (sortCondition.IsValueFilter)
                writer.WriteAttributeString("descending", sortCondition.IsValueFilter ? "1" : "0");
            // Sorting by values is the default and writes no sortBy. The three listed sort kinds
            // map to their attribute values, and any other SortOnType also writes none.
            if (sortCondition.FilterOn != SortOnType.Values)
            {
                switch (sortCondition.FilterOn)
                {
                    case SortOnType.CellColor:
                        writer.WriteAttributeString("sortBy", "cellColor");
                        break;
                    case SortOnType.FontColor:
                        writer.WriteAttributeString("sortBy", "fontColor");
                        break;
                    case SortOnType.CellIcon:
                        writer.WriteAttributeString("sortBy", "icon");
                        break;
                }
            }
            if (!sortCondition.Range.IsEmpty)
                writer.WriteAttributeString("ref", sortCondition.Range.ToString());
            // The custom list values are joined into a single comma-separated attribute.
            if (sortCondition.Values.Count > 0)
                writer.WriteAttributeString("customList", StringHelper.JoinValues(sortCondition.Values, ","));
            // -1 means no differential format is referenced.
            if (sortCondition.Owner3 != -1)
                writer.WriteAttributeString("dxfId", sortCondition.Owner3.ToString((IFormatProvider)InvariantFormats.Culture));
            // iconSet is written only for icon sorts, and iconId only when ChildLists is nonzero.
            if (sortCondition.FilterOn == SortOnType.CellIcon)
                writer.WriteAttributeString("iconSet", IconSetTable.ToName(sortCondition.Children));
            if (sortCondition.ChildLists != 0)
                writer.WriteAttributeString("iconId", sortCondition.ChildLists.ToString((IFormatProvider)InvariantFormats.Culture));
            writer.WriteEndElement();
        }

        public static void WriteTableStyles(XmlWriter writer, string prefix, string name, string ns, TableStyleOptions tableStyles)
        {
            // Writes the custom styles obtained from the options' context, with a count equal to
            // the number of those styles.
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            TableStyleDefinition[] array = tableStyles.Context.GetCustomStyles();
            writer.WriteAttributeString("count", array.Length.ToString((IFormatProvider)InvariantFormats.Culture));
            // The default table and pivot style names are optional and written only when set.
            if (tableStyles.TableStyle != null)
                writer.WriteAttributeString("defaultTableStyle", tableStyles.TableStyle);
            if (tableStyles.PivotStyle != null)
                writer.WriteAttributeString("defaultPivotStyle", tableStyles.PivotStyle);
            foreach (TableStyleDefinition tableStyle in array)
                WriteTableStyle(writer, "", "tableStyle", "", tableStyle);
            writer.WriteEndElement();
        }

        public static void WriteTableStyle(XmlWriter writer, string prefix, string name, string ns, TableStyleDefinition tableStyle)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            if (tableStyle.Name != null)
                writer.WriteAttributeString("name", tableStyle.Name);
            // pivot="0" is written only for non-pivot styles; table="0" is written when
            // ShowRowStripes is false.
            if (!tableStyle.IsPivot)
                writer.WriteAttributeString("pivot", "0");
            if (!tableStyle.ShowRowStripes)
                writer.WriteAttributeString("table", "0");
            // The count is the full Elements.Count, taken before null entries and elements
            // filtered out below are skipped.
            writer.WriteAttributeString("count", tableStyle.Elements.Count.ToString((IFormatProvider)InvariantFormats.Culture));
            // The flags are checked in this order and only the first one set applies. With
            // ShowColumnStripes, only whole-table and header-row elements are written. Otherwise,
            // with ShowRowStripes, element types up to LastTableElementType are written.
            // Otherwise, only elements that are not item elements are written.
            for (int index = 0; index < tableStyle.Elements.Count; ++index)
            {
                if (tableStyle.Elements[index] != null)
                {
                    if (tableStyle.ShowColumnStripes)
                    {
                        if (tableStyle.Elements[index].ElementType == TableStyleElementType.WholeTable || tableStyle.Elements[index].ElementType == TableStyleElementType.HeaderRow)
                            WriteTableStyleElement(writer, "", "tableStyleElement", "", tableStyle.Elements[index]);
                    }
                    else if (tableStyle.ShowRowStripes)
                    {
                        if ((int)tableStyle.Elements[index].ElementType <= LastTableElementType)
                            WriteTableStyleElement(writer, "", "tableStyleElement", "", tableStyle.Elements[index]);
                    }
                    else if (!tableStyle.Elements[index].IsItemElement())
                        WriteTableStyleElement(writer, "", "tableStyleElement", "", tableStyle.Elements[index]);
                }
            }
            writer.WriteEndElement();
        }

        public static void WriteTableStyleElement(XmlWriter writer, string prefix, string name, string ns, TableStyleElement2 tableStyleElement)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            // The element type is mapped to the file's type enum and written by its name.
            writer.WriteAttributeString("type", TableStyleElementMapper.FromTableStyleElementType(tableStyleElement.ElementType).ToString());
            // size is left out when it equals 1, and dxfId when DxfIndex is -1.
            if (tableStyleElement.Size != 1U)
                writer.WriteAttributeString("size", tableStyleElement.Size.ToString((IFormatProvider)InvariantFormats.Culture));
            if (tableStyleElement.DxfIndex != -1)
                writer.WriteAttributeString("dxfId", tableStyleElement.DxfIndex.ToString((IFormatProvider)InvariantFormats.Culture));
            writer.WriteEndElement();
        }

        public static void WriteTableParts(XmlWriter writer, string prefix, string name, string ns, ItemGroup tableParts)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            writer.WriteAttributeString("count", tableParts.Version.ToString((IFormatProvider)InvariantFormats.Culture));
            // Null items are skipped, and each remaining item is written by WriteTablePart.
            for (int index = 0; index < tableParts.Items.Count; ++index)
            {
                if (tableParts.Items[index] != null)
                    WriteTablePart(writer, "", "tablePart", "", tableParts.Items[index]);
            }
            writer.WriteEndElement();
        }

        public static void WriteTablePart(XmlWriter writer, string prefix, string name, string ns, GroupItem tablePart)
        {
            // Writes an empty element with no attributes or content for each table part.
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an extension element carrying only its uri attribute, taken from the property
        /// name, with no child content.
        /// </summary>
        public static void WriteExtension(XmlWriter writer, string prefix, string name, string ns, StyleProperty ext)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            if (ext.Name != null)
                writer.WriteAttributeString("uri", ext.Name);
            writer.WriteEndElement();
        }

        public static void WriteExtensionList(XmlWriter writer, string prefix, string name, string ns, StylePropertyList list)
        {
            WriteStartElementWithOptionalNs(writer, prefix, name, ns);
            // Null entries are skipped, and each remaining entry is written as an ext element
            // through WriteExtension.
            for (int index = 0; index < list.Items.Count; ++index)
            {
                if (list.Items[index] != null)
                    WriteExtension(writer, "", "ext", "", list.Items[index]);
            }
            writer.WriteEndElement();
        }
    }
}

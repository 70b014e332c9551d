/*
 * Reads and writes the Table report item of an RDL document. On read, ReadElement hands each child
 * element of a Table to ReadTableProp. ReadTableProp passes nested elements to smaller readers for
 * details, header, footer, columns, groups, rows and cells. Each of these returns true when it has
 * consumed the element and false when it does not know the name. On write, WriteElement emits the
 * Table element and its Name attribute, then writes most properties only when they differ from
 * Manager.Defaults. Header, details, footer, columns and groups go through helper writers, which
 * in turn nest rows inside cells. Properties that the reader accepts from the extension namespace
 * are written back with WriteDDElementString.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Provides the deserialization and serialization of Table
    /// </summary>
    internal sealed class TableSurrogate : DataRegionSurrogate<Table>
    {
        /// <summary>
        /// Registers this surrogate with the manager under the "Table" element name, which
        /// WriteElement also uses for the element it opens.
        /// </summary>
        public TableSurrogate(Manager manager)
            : base(manager, "Table")
        {
        }

        /// <summary>
        /// Reads surrogate into object.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="table">The table to fill.</param>
        protected override void ReadElement(ManagedXmlReader reader, Table table)
        {
            // Details is cleared before reading, so a table whose XML has no Details element ends
            // with null Details. WriteElement handles that case through its null-conditional
            // check.
            table.Details = null;
            // The lambda copies the Name attribute onto the table, while ReadTableProp handles
            // each child element.
            ReadNode(reader, table, ReadTableProp, (t, r) =>
            {
                t.Name = r.GetAttribute("Name");
            });
        }

        /// <summary>
        /// Reads a single table property.
        /// </summary>
        private static bool ReadTableProp(Table table, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            // Properties shared by all data regions are tried first. When one of them consumes the
            // element, the table-specific switch below is skipped.
            if (ReadDataRegionProperty(table, reader, surr))
                return true;
            // Every case reads the whole element and then falls through to return true. The
            // default case returns false so the caller can deal with an unrecognised element name.
            switch (reader.LocalName)
            {
                case "FixedHeight":
                    table.FixedHeight = ReadLength(reader);
                    break;
                case "FixedWidth":
                    table.FixedWidth = ReadLength(reader);
                    break;
                case "OverflowName":
                    table.OverflowName = reader.ReadString();
                    break;
                case "RepeatToFill":
                    table.RepeatToFill = reader.ReadBool();
                    break;
                case "RepeatBlankRows":
                    // The current value is passed to ReadEnum, which sets the enum type for the
                    // generic read.
                    table.RepeatBlankRows = reader.ReadEnum(table.RepeatBlankRows);
                    break;
                case "PreventOrphanedFooter":
                    table.PreventOrphanedFooter = reader.ReadBool();
                    break;
                case "LayerName":
                    table.LayerName = reader.ReadString();
                    break;
                case "NewPage":
                    table.NewPage = reader.ReadEnum(table.NewPage);
                    break;
                case "Action":
                    table.Action = surr.ReadUsingSurrogate<Action>(reader);
                    break;
                case "DetailDataCollectionName":
                    table.DetailDataCollectionName = reader.ReadString();
                    break;
                case "DetailDataElementName":
                    table.DetailDataElementName = reader.ReadString();
                    break;
                case "DetailDataElementOutput":
                    table.DetailDataElementOutput = reader.ReadEnum(table.DetailDataElementOutput);
                    break;
                case "Details":
                    // The cast is needed because this method is static and only gets the base
                    // surrogate type. It holds because the method is only handed to ReadNode by
                    // TableSurrogate.
                    table.Details = ((TableSurrogate)surr).ReadDetails(reader);
                    break;
                case "FillPage":
                    table.FillPage = reader.Read(table.FillPage);
                    break;
                case "Footer":
                    table.Footer = ((TableSurrogate)surr).ReadFooter(reader);
                    break;
                case "Header":
                    table.Header = ((TableSurrogate)surr).ReadHeader(reader);
                    break;
                case "KeepTogether":
                    table.KeepTogether = reader.Read(table.KeepTogether);
                    break;
                case "LinkToChild":
                    table.LinkToChild = reader.ReadString();
                    break;
                case "PageBreakAtEnd":
                    table.PageBreakAtEnd = reader.Read(table.PageBreakAtEnd);
                    break;
                case "PageBreakAtStart":
                    table.PageBreakAtStart = reader.Read(table.PageBreakAtStart);
                    break;
                case "TableColumns":
                    // AddRange appends, so if TableColumns appears more than once, all of its
                    // columns build up in order.
                    table.TableColumns.AddRange(surr.ReadCollection(
                        reader,
                        new TableColumnCollection(),
                        "TableColumn",
                        ReadTableColumnProp));
                    break;
                case "TableGroups":
                    // Groups are appended in document order, and ReadTableGroupProp fills each
                    // one.
                    table.TableGroups.AddRange(surr.ReadCollection(
                        reader,
                        new TableGroupCollection(),
                        "TableGroup",
                        ReadTableGroupProp));
                    break;
                case "FrozenRows":
                    // FrozenRows and FrozenColumns are read as integers limited to the range 0 to
                    // Int32.MaxValue. They are written back only when they differ from the manager
                    // defaults.
                    table.FrozenRows = ReadInt(reader, 0, Int32.MaxValue);
                    break;
                case "FrozenColumns":
                    table.FrozenColumns = ReadInt(reader, 0, Int32.MaxValue);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new Details object and fills it from the child elements through
        /// ReadDetailsProp.
        /// </summary>
        private Details ReadDetails(ManagedXmlReader reader)
        {
            return ReadNode(reader, new Details(), ReadDetailsProp);
        }

        private static bool ReadDetailsProp(Details details, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                // Both the Grouping and the Group element names are accepted, and both are read
                // with the "TableGrouping" surrogate.
                case "Grouping":
                case "Group":
                    details.Grouping = surr.ReadUsingSurrogate<Grouping>("TableGrouping", reader);
                    break;
                case "Sorting":
                    // If the Sorting surrogate returns null, an empty sequence is used instead, so
                    // AddRange never receives null.
                    details.Sorting.AddRange(surr.ReadUsingSurrogate<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
                    break;
                case "TableRows":
                    // The rows are read by the same ReadTableRows that header and footer use.
                    details.TableRows.AddRange(((TableSurrogate)surr).ReadTableRows(reader));
                    break;
                case "Visibility":
                    details.Visibility = surr.ReadUsingSurrogate<Visibility>(reader);
                    break;
                case "KeepTogether":
                    // Unlike the other readers, details KeepTogether passes a constant false
                    // rather than the current value.
                    details.KeepTogether = reader.Read(false);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new Header and fills it from its child elements.
        /// </summary>
        private Header ReadHeader(ManagedXmlReader reader)
        {
            return ReadNode(reader, new Header(), ReadHeaderProp);
        }

        private static bool ReadHeaderProp(Header header, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                case "RepeatOnNewPage":
                    header.RepeatOnNewPage = reader.Read(header.RepeatOnNewPage);
                    break;
                case "TableRows":
                    header.TableRows.AddRange(((TableSurrogate)surr).ReadTableRows(reader));
                    break;
                case "FixedHeader":
                    header.FixedHeader = reader.Read(header.FixedHeader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new Footer. This reader is shared by the table-level footer and the group
        /// footers.
        /// </summary>
        private Footer ReadFooter(ManagedXmlReader reader)
        {
            return ReadNode(reader, new Footer(), ReadFooterProp);
        }

        private static bool ReadFooterProp(Footer footer, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                // PrintAtBottom is taken only from the extension namespace. An element with the
                // same local name in another namespace falls to the default case and is reported
                // as unhandled.
                case "PrintAtBottom" when reader.IsDDRdlExtensionNamespace():
                    footer.PrintAtBottom = reader.ReadBool();
                    break;
                case "RepeatOnNewPage":
                    footer.RepeatOnNewPage = reader.Read(footer.RepeatOnNewPage);
                    break;
                case "TableRows":
                    footer.TableRows.AddRange(((TableSurrogate)surr).ReadTableRows(reader));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one TableColumn. Width, FixedHeader and Visibility are handled here, and AutoWidth
        /// is read with AutoWidth.None as the enum value passed in.
        /// </summary>
        private static bool ReadTableColumnProp(TableColumn tableColumn, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                case "Width":
                    tableColumn.Width = ReadLength(reader);
                    break;
                case "Visibility":
                    tableColumn.Visibility = surr.ReadUsingSurrogate<Visibility>(reader);
                    break;
                case "FixedHeader":
                    tableColumn.FixedHeader = reader.Read(tableColumn.FixedHeader);
                    break;
                case "AutoWidth":
                    tableColumn.AutoWidth = reader.ReadEnum(AutoWidth.None);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one TableGroup, which can have its own header, footer, grouping, sorting and
        /// visibility. Its Header and Footer use the same readers as the table.
        /// </summary>
        private static bool ReadTableGroupProp(TableGroup tableGroup, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                case "KeepTogether":
                    tableGroup.KeepTogether = reader.ReadBool();
                    break;
                case "PreventOrphanedFooter":
                    tableGroup.PreventOrphanedFooter = reader.ReadBool();
                    break;
                case "Footer":
                    tableGroup.Footer = ((TableSurrogate)surr).ReadFooter(reader);
                    break;
                case "Grouping":
                case "Group":
                    tableGroup.Grouping = surr.ReadUsingSurrogate<Grouping>("TableGrouping", reader);
                    break;
                case "Header":
                    tableGroup.Header = ((TableSurrogate)surr).ReadHeader(reader);
                    break;
                case "Sorting":
                    tableGroup.Sorting.AddRange(surr.ReadUsingSurrogate<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
                    break;
                case "Visibility":
                    tableGroup.Visibility = surr.ReadUsingSurrogate<Visibility>(reader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Collects TableRow elements into a new collection. Details, header and footer each append
        /// the result to their own rows.
        /// </summary>
        private ICollection<TableRow> ReadTableRows(ManagedXmlReader reader)
        {
            return ReadCollection(reader, new TableRowCollection(), "TableRow", ReadTableRowProp);
        }

        /// <summary>
        /// Reads one table row: its height, its cells, its visibility and its action.
        /// </summary>
        private static bool ReadTableRowProp(TableRow tableRow, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                case "Height":
                    tableRow.Height = ReadLength(reader);
                    break;
                case "TableCells":
                    tableRow.TableCells.AddRange(surr.ReadCollection(
                        reader,
                        new TableCellCollection(),
                        "TableCell",
                        ReadTableCellProp));
                    break;
                case "Visibility":
                    tableRow.Visibility = surr.ReadUsingSurrogate<Visibility>(reader);
                    break;
                case "Action":
                    tableRow.Action = surr.ReadUsingSurrogate<Action>(reader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private static bool ReadTableCellProp(TableCell tableCell, ManagedXmlReader reader, SurrogateBase<Table> surr)
        {
            switch (reader.LocalName)
            {
                case "AutoMerge":
                    // The boolean AutoMerge element can only raise Never to Always. ReadBool is
                    // called first, so the element is always consumed. For example, True with a
                    // mode of Never gives Always. True with a mode already set to some other value
                    // keeps that mode, and False keeps the current mode. A later AutoMergeMode
                    // element overwrites the result.
                    tableCell.AutoMergeMode = reader.ReadBool() && tableCell.AutoMergeMode == MergePolicy.Never
                        ? MergePolicy.Always
                        : tableCell.AutoMergeMode;
                    break;
                case "AutoMergeMode":
                    tableCell.AutoMergeMode = reader.ReadEnum(MergePolicy.Never);
                    break;
                case "RowSpan":
                    // RowSpan and ColSpan are read as integers of at least 1.
                    tableCell.RowSpan = ReadInt(reader, 1, Int32.MaxValue);
                    break;
                case "ColSpan":
                    tableCell.ColSpan = ReadInt(reader, 1, Int32.MaxValue);
                    break;
                case "ReportItems":
                    tableCell.ReportItems.AddRange(surr.ReadUsingSurrogate<ReportItemCollection>("ReportItems", reader) ?? Enumerable.Empty<ReportItem>());
                    // When a cell holds exactly one report item, that item goes through
                    // ResetLocation. Cells with several items keep their locations as read.
                    if (tableCell.ReportItems.Count == 1)
                        ResetLocation(tableCell.ReportItems[0]);
                    break;
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Write instance to surrogate.
        /// </summary>
        protected override void WriteElement(XmlWriter writer, Table table)
        {
            // A null table or a table with an empty name produces no output at all.
            if (table == null || table.Name.Length == 0)
                return;

            writer.WriteStartElement("Table");
            writer.WriteAttributeString("Name", table.Name);

            // Common report item properties come right after the Name attribute. Action and Custom
            // follow, and Custom is written only when its InnerXML is not empty.
            WriteReportItemProperties(writer, table);

            WriteUsingSurrogate(table.Action, "Action", writer);
            if (!string.IsNullOrEmpty(table.Custom.InnerXML))
                WriteUsingSurrogate(table.Custom, "Custom", writer);

            // DataElementName is written only when it is set and differs from the table name.
            if (table.DataElementName.Length > 0 && table.DataElementName != table.Name)
                writer.WriteElementString("DataElementName", table.DataElementName);
            // WriteIf writes the element only when the predicate holds. IsNotDefault builds a
            // predicate that rejects the given default value.
            WriteIf(writer, "DataElementOutput", table.DataElementOutput, IsNotDefault(Manager.Defaults.DataElementOutputDefault));
            WriteDataRegionProperties(writer, table);

            WriteIf(writer, "DetailDataCollectionName", table.DetailDataCollectionName, IsNotEmpty);
            WriteIf(writer, "DetailDataElementName", table.DetailDataElementName, IsNotEmpty);
            WriteIf(writer, "DetailDataElementOutput", table.DetailDataElementOutput, IsNotDefault(DataElementOutput.Output));

            // FillPage and KeepTogether are compared with the manager defaults and written as XML
            // booleans.
            if (table.FillPage != Manager.Defaults.DefaultFillPage)
                writer.WriteElementString("FillPage", XmlConvert.ToString(table.FillPage));
            // Header, Details and Footer are written in that order, and each one only when it has
            // at least one row. A section with no rows is left out entirely.
            if (table.Header?.TableRows != null && table.Header.TableRows.Count > 0)
                WriteHeaderFooter(table.Header, writer, "Header");
            if (table.Details?.TableRows != null && table.Details.TableRows.Count > 0)
                WriteDetails(table.Details, writer);
            if (table.Footer?.TableRows != null && table.Footer.TableRows.Count > 0)
                WriteHeaderFooter(table.Footer, writer, "Footer");
            // Filters are written only when the collection is non-null and non-empty.
            if (table.Filters != null && table.Filters.Count > 0)
                WriteUsingSurrogate(table.Filters, "Filters", writer);
            if (table.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(table.KeepTogether));
            WriteIf(writer, "Label", table.Label, IsNotEmpty);
            WriteIf(writer, "LinkToChild", table.LinkToChild, IsNotEmpty);
            WriteIf(writer, "NoRows", table.NoRows, IsNotEmpty);
            WriteIf(writer, "PageBreakAtEnd", table.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
            WriteIf(writer, "PageBreakAtStart", table.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));
            // From here to RepeatBlankRows, elements go through WriteDDElementString with the
            // Manager, which matches the extension-namespace properties that ReadTableProp
            // accepts.
            if (table.NewPage != StartNewPage.Default)
                writer.WriteDDElementString("NewPage", table.NewPage.ToString(), Manager);
            if (table.PreventOrphanedFooter != Manager.Defaults.PreventOrphanedFooter)
                writer.WriteDDElementString("PreventOrphanedFooter", XmlConvert.ToString(table.PreventOrphanedFooter), Manager);
            if (table.NewSection != Manager.Defaults.NewSectionDefault)
                writer.WriteDDElementString("NewSection", XmlConvert.ToString(table.NewSection), Manager);
            // A fixed size is written only when it is defined and valid, using the length's string
            // conversion.
            if (!table.FixedHeight.IsUndefined && table.FixedHeight.IsValid)
                writer.WriteDDElementString("FixedHeight", (string)table.FixedHeight, Manager);
            if (!table.FixedWidth.IsUndefined && table.FixedWidth.IsValid)
                writer.WriteDDElementString("FixedWidth", (string)table.FixedWidth, Manager);
            if (!string.IsNullOrEmpty(table.OverflowName))
                writer.WriteDDElementString("OverflowName", table.OverflowName, Manager);
            if (table.RepeatToFill != Manager.Defaults.RepeatToFillDefault)
                writer.WriteDDElementString("RepeatToFill", XmlConvert.ToString(table.RepeatToFill), Manager);
            if (table.RepeatBlankRows != Manager.Defaults.RepeatBlankRowsDefault)
                writer.WriteDDElementString("RepeatBlankRows", table.RepeatBlankRows.ToString(), Manager);

            // Columns and groups always go through their writers. WriteCollection supplies the
            // wrapper element and the item element names.
            WriteTableColumns(table.TableColumns, writer);
            WriteTableGroups(table.TableGroups, writer);
            // ToolTip is skipped when it is null or equals ExpressionInfo.EmptyString.
            if (table.ToolTip != null && table.ToolTip != ExpressionInfo.EmptyString)
                writer.WriteElementString("ToolTip", table.ToolTip);
            WriteIf(writer, "FrozenRows", table.FrozenRows, IsNotDefault(Manager.Defaults.FrozenRowsDefault));
            WriteIf(writer, "FrozenColumns", table.FrozenColumns, IsNotDefault(Manager.Defaults.FrozenColumnsDefault));

            // Closes the Table element that was opened after the name check.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a Details element whose child order is Grouping, Sorting, TableRows, Visibility,
        /// then KeepTogether.
        /// </summary>
        private void WriteDetails(Details details, XmlWriter writer)
        {
            writer.WriteStartElement("Details");

            // The grouping is written only when it has a name and at least one expression, and is
            // not made of a single empty-string expression. For example, one empty expression is
            // skipped, while two expressions are written even if the first one is empty.
            if (details.Grouping != null && details.Grouping.Name.Length > 0 && details.Grouping.GroupExpressions.Count > 0)
                if (details.Grouping.GroupExpressions.Count != 1 || !details.Grouping.GroupExpressions[0].IsEmptyString)
                    WriteUsingSurrogate(details.Grouping, "Grouping", writer);
            if (details.Sorting != null)
                WriteUsingSurrogate(details.Sorting, "Sorting", writer);
            if (details.TableRows != null && details.TableRows.Count > 0)
                WriteTableRows(details.TableRows, writer);
            // Visibility is always written. A new Visibility stands in when the details have none.
            WriteUsingSurrogate(details.Visibility ?? new Visibility(), "Visibility", writer);
            WriteIf(writer, "KeepTogether", details.KeepTogether, IsNotDefault(Manager.Defaults.KeepTogetherDefault));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the rows of a details, header or footer section inside a TableRows wrapper.
        /// </summary>
        private void WriteTableRows(TableRowCollection tableRows, XmlWriter writer)
        {
            WriteCollection(writer, "TableRows", "TableRow", tableRows, (w, tableRow) =>
            {
                // Height is written for every row, with no default check.
                w.WriteElementString("Height", (string)tableRow.Height);
                if (tableRow.TableCells != null)
                    WriteTableCells(tableRow.TableCells, w);
                WriteUsingSurrogate(tableRow.Visibility, "Visibility", w);
                WriteUsingSurrogate(tableRow.Action, "Action", w);
            });
        }

        /// <summary>
        /// Writes each cell's merge settings, spans and report items inside a TableCells wrapper.
        /// </summary>
        private void WriteTableCells(TableCellCollection tableCells, XmlWriter writer)
        {
            WriteCollection(writer, "TableCells", "TableCell", tableCells, (w, tableCell) =>
            {
                if (tableCell.AutoMergeMode != MergePolicy.Never)
                {
                    // For any mode other than Never, the boolean AutoMerge element is also written
                    // as True, unless Manager.IsArNamespace is set. The reader turns that element
                    // back into Always only when no other mode is present.
                    if (!Manager.IsArNamespace)
                        w.WriteElementString("dd", "AutoMerge", Manager.RdlExtensionNs(), "True");

                    writer.WriteDDElementString("AutoMergeMode", tableCell.AutoMergeMode.ToString(), Manager);
                }

                // ColSpan is written as a plain element and RowSpan as an extension element, each
                // only when it is not 1.
                WriteIf(w, "ColSpan", tableCell.ColSpan, IsNotDefault(1));
                if (tableCell.RowSpan != 1)
                    writer.WriteDDElementString("RowSpan", XmlConvert.ToString(tableCell.RowSpan), Manager);

                // Report items are written only for cells that contain at least one item.
                if (tableCell.ReportItems.Count > 0)
                    WriteUsingSurrogate(tableCell.ReportItems, "ReportItems", w);
            });
        }

        /// <summary>
        /// Writes a table-level or group-level header or footer under the given element name.
        /// Properties that exist only on Header or only on Footer are picked out with type
        /// patterns.
        /// </summary>
        private void WriteHeaderFooter(HeaderFooter headerFooter, XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);

            // RepeatOnNewPage is written only when it differs from the manager default.
            if (headerFooter.RepeatOnNewPage != Manager.Defaults.RepeatOnNewPageDefault)
                writer.WriteElementString("RepeatOnNewPage", XmlConvert.ToString(headerFooter.RepeatOnNewPage));
            if (headerFooter.TableRows != null && headerFooter.TableRows.Count > 0)
                WriteTableRows(headerFooter.TableRows, writer);

            // FixedHeader exists only on Header and is written as a plain element.
            if (headerFooter is Header header && header.FixedHeader != Manager.Defaults.FixedHeaderDefault)
                writer.WriteElementString("FixedHeader", XmlConvert.ToString(header.FixedHeader));
            // PrintAtBottom exists only on Footer. It goes to the extension namespace, which is
            // the only place ReadFooterProp accepts it.
            if (headerFooter is Footer footer && footer.PrintAtBottom != Manager.Defaults.PrintAtBottomDefault)
                writer.WriteDDElementString("PrintAtBottom", XmlConvert.ToString(footer.PrintAtBottom), Manager);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes each column's Width, then FixedHeader and AutoWidth when they are not default,
        /// then Visibility, using a new Visibility when it is null.
        /// </summary>
        private void WriteTableColumns(TableColumnCollection tableColumns, XmlWriter writer)
        {
            WriteCollection(writer, "TableColumns", "TableColumn", tableColumns, (w, tableColumn) =>
            {
                // Width is written for every column, with no default check.
                w.WriteElementString("Width", (string)tableColumn.Width);
                WriteIf(w, "FixedHeader", tableColumn.FixedHeader, IsNotDefault(Manager.Defaults.FixedHeaderDefault));
                WriteIf(w, "AutoWidth", tableColumn.AutoWidth, IsNotDefault(AutoWidth.None));
                WriteUsingSurrogate(tableColumn.Visibility ?? new Visibility(), "Visibility", w);
            });
        }

        /// <summary>
        /// Writes each group's header and footer when they have rows, then grouping, sorting,
        /// visibility and the two extension flags.
        /// </summary>
        private void WriteTableGroups(TableGroupCollection tableGroups, XmlWriter writer)
        {
            WriteCollection(writer, "TableGroups", "TableGroup", tableGroups, (w, tableGroup) =>
            {
                if (tableGroup.Header.TableRows != null && tableGroup.Header.TableRows.Count > 0)
                    WriteHeaderFooter(tableGroup.Header, w, "Header");
                if (tableGroup.Footer.TableRows != null && tableGroup.Footer.TableRows.Count > 0)
                    WriteHeaderFooter(tableGroup.Footer, w, "Footer");
                // Unlike Details, a group grouping needs only a non-empty name. Its expressions
                // are not checked.
                if (tableGroup.Grouping != null && tableGroup.Grouping.Name.Length > 0)
                    WriteUsingSurrogate(tableGroup.Grouping, "Grouping", w);
                if (tableGroup.Sorting != null)
                    WriteUsingSurrogate(tableGroup.Sorting, "Sorting", w);

                WriteUsingSurrogate(tableGroup.Visibility ?? new Visibility(), "Visibility", w);
                // Group KeepTogether is written in the extension namespace, while the table-level
                // KeepTogether is written as a plain element.
                if (tableGroup.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                    w.WriteDDElementString("KeepTogether", XmlConvert.ToString(tableGroup.KeepTogether), Manager);
                if (tableGroup.PreventOrphanedFooter != Manager.Defaults.PreventOrphanedFooter)
                    w.WriteDDElementString("PreventOrphanedFooter", XmlConvert.ToString(tableGroup.PreventOrphanedFooter), Manager);
            });
        }
    }
}

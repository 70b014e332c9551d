/*
 * Converts a Table report item between its XML form and the page report object model, in both
 * directions. On reading, ReadItemContent2 matches each child element's local name to a property
 * setter. Nested Details, Header, Footer, TableGroups and TableColumns elements go to private
 * readers, and all of these share ReadTableRows and ReadTableCell. Writing mirrors this:
 * WriteItemContent2 fans out through WriteDetails, WriteHeaderFooter, WriteTableColumns,
 * WriteTableGroups, WriteTableRow and WriteTableCells. The writers skip many values equal to
 * RdlContext.Defaults or empty, and send several properties through WriteDDElementString with
 * Manager2. The nested readers are reached by casting the serializer argument back to
 * TableSerializer, so the handlers require the running serializer to be this type.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Sealed reader/writer for Table, built on DataRegionReader so shared data-region elements and
    /// attributes are handled by the base class.
    /// </summary>
    internal sealed class TableSerializer : DataRegionReader<Table>
    {
        /// <summary>
        /// Passes the context and the element name "Table" to the base class.
        /// </summary>
        public TableSerializer(SerializationContext manager)
          : base(manager, nameof (Table))
        {
        }

        /// <summary>
        /// Reads one Table element into item. The first lambda handles each child element, and the
        /// second reads attributes, here only Name. Each case returns true when it consumed the
        /// element and false otherwise.
        /// </summary>
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Table item)
        {
            // Clears Details first, so a Table element with no Details child ends with null
            // Details rather than whatever the object held before.
            item.Details = null;
            this.ReadAttributesAndChildren<Table>(reader, item, (Func<Table, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>) ((t, r, s) =>
            {
                // Elements common to all data regions are tried first, so the switch below only
                // has to handle table-specific names.
                if (TryReadDataRegionElement(t, r, s))
                    return true;
                switch (r.LocalName)
                {
                    case "FixedHeight":
                        // The same ReadLength bounds are used for FixedWidth, column Width and row
                        // Height in this file.
                        t.FixedHeight = ReadLength(r, 0, 160);
                        return true;
                    case "LinkToChild":
                        t.LinkToChild = r.ReadString();
                        return true;
                    case "TableGroups":
                        t.TableGroups.AddRange(s.ReadCollection<TableGroup>(r, new TableGroupCollection(), "TableGroup", new Func<TableGroup, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>(ReadTableGroup), null, false));
                        return true;
                    case "FixedWidth":
                        t.FixedWidth = ReadLength(r, 0, 160);
                        return true;
                    case "FrozenRows":
                        // Accepts 0 up to int.MaxValue; FrozenColumns uses the same range.
                        t.FrozenRows = ReadZIndex(r, 0, int.MaxValue);
                        return true;
                    case "OverflowName":
                        t.OverflowName = r.ReadString();
                        return true;
                    case "RepeatToFill":
                        t.RepeatToFill = r.ReadBool();
                        return true;
                    case "KeepTogether":
                        // KeepTogether, FillPage, PageBreakAtEnd and PageBreakAtStart all pass the
                        // property's current value to RdlReaderExtensions.Read.
                        t.KeepTogether = RdlReaderExtensions.Read(r, t.KeepTogether);
                        return true;
                    case "TableColumns":
                        // Columns are read element by element by the static ReadTableColumn
                        // handler, then appended to the existing TableColumns.
                        t.TableColumns.AddRange(s.ReadCollection<TableColumn>(r, new TableColumnCollection(), "TableColumn", new Func<TableColumn, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>(ReadTableColumn), null, false));
                        return true;
                    case "PreventOrphanedFooter":
                        t.PreventOrphanedFooter = r.ReadBool();
                        return true;
                    case "PreventOrphanedHeader":
                        t.PreventOrphanedHeader = r.ReadBool();
                        return true;
                    case "DetailDataElementName":
                        t.DetailDataElementName = r.ReadString();
                        return true;
                    case "NewPage":
                        t.NewPage = RdlReaderExtensions.ReadEnum<StartNewPage>(r, t.NewPage, false);
                        return true;
                    case "Details":
                        // s is typed as ReportElementSerializer<Table>, so it is cast back to
                        // reach the private ReadDetails. If s is not a TableSerializer at run
                        // time, the cast throws InvalidCastException; the same holds for Footer
                        // and Header.
                        t.Details = ((TableSerializer) s).ReadDetails(r);
                        return true;
                    case "Action":
                        t.Action = s.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Action>(r);
                        return true;
                    case "Footer":
                        t.Footer = ((TableSerializer) s).ReadFooter(r);
                        return true;
                    case "Header":
                        t.Header = ((TableSerializer) s).ReadHeader(r);
                        return true;
                    case "MaxDetailsPerPage":
                        // Kept as an expression, so the value can be computed at run time instead
                        // of being a fixed count.
                        t.MaxDetailsPerPage = ReadExpression(r);
                        return true;
                    case "RepeatBlankRows":
                        t.RepeatBlankRows = RdlReaderExtensions.ReadEnum<RepeatBlankRows>(r, t.RepeatBlankRows, false);
                        return true;
                    case "LayerName":
                        t.LayerName = r.ReadString();
                        return true;
                    case "DetailDataCollectionName":
                        t.DetailDataCollectionName = r.ReadString();
                        return true;
                    case "DetailDataElementOutput":
                        t.DetailDataElementOutput = RdlReaderExtensions.ReadEnum<DataElementOutput>(r, t.DetailDataElementOutput, false);
                        return true;
                    case "FillPage":
                        t.FillPage = RdlReaderExtensions.Read(r, t.FillPage);
                        return true;
                    case "PageBreakAtEnd":
                        t.PageBreakAtEnd = RdlReaderExtensions.Read(r, t.PageBreakAtEnd);
                        return true;
                    case "PageBreakAtStart":
                        t.PageBreakAtStart = RdlReaderExtensions.Read(r, t.PageBreakAtStart);
                        return true;
                    case "FrozenColumns":
                        t.FrozenColumns = ReadZIndex(r, 0, int.MaxValue);
                        return true;
                    default:
                        return false;
                }
            }), (Action<Table, NamespaceMappingXmlReader>) ((t, r) => t.Name = r.GetAttribute("Name")));
        }

        /// <summary>
        /// Builds a new Details from the element's children. Unlike the table-level Details, it
        /// receives no attribute callback (null is passed).
        /// </summary>
        private Details ReadDetails(NamespaceMappingXmlReader reader)
        {
            return this.ReadAttributesAndChildren<Details>(reader, new Details(), (Func<Details, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>) ((d, r, s) =>
            {
                switch (r.LocalName)
                {
                    case "Grouping":
                    case "Group":
                        // Both the "Grouping" and "Group" names are accepted and read through the
                        // same "TableGrouping" surrogate, so either spelling yields the same
                        // Grouping.
                        d.Grouping = s.ReadSurrogateNamed<Grouping>("TableGrouping", r);
                        return true;
                    case "Sorting":
                        // If the surrogate yields null, an empty sequence is used, so AddRange
                        // never receives null and Sorting stays empty.
                        d.Sorting.AddRange(s.ReadSurrogateNamed<SortByCollection>("Sorting", r) ?? Enumerable.Empty<SortBy>());
                        return true;
                    case "TableRows":
                        // Rows come from the shared ReadTableRows, the same reader used for
                        // headers and footers.
                        d.TableRows.AddRange(((TableSerializer) s).ReadTableRows(r));
                        return true;
                    case "Visibility":
                        d.Visibility = s.ReadSurrogate<Visibility>(r);
                        return true;
                    case "KeepTogether":
                        // Here false is passed as the second argument, not the current value as in
                        // the other KeepTogether readers.
                        d.KeepTogether = RdlReaderExtensions.Read(r, false);
                        return true;
                    default:
                        return false;
                }
            }), null);
        }

        /// <summary>
        /// Reads a table or group header: RepeatOnNewPage, its rows and FixedHeader. Any other
        /// child returns false.
        /// </summary>
        private Header ReadHeader(NamespaceMappingXmlReader reader)
        {
            return this.ReadAttributesAndChildren<Header>(reader, new Header(), (Func<Header, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>) ((t, r, s) =>
            {
                switch (r.LocalName)
                {
                    case "RepeatOnNewPage":
                        t.RepeatOnNewPage = RdlReaderExtensions.Read(r, t.RepeatOnNewPage);
                        return true;
                    case "TableRows":
                        t.TableRows.AddRange(((TableSerializer) s).ReadTableRows(r));
                        return true;
                    case "FixedHeader":
                        t.FixedHeader = RdlReaderExtensions.Read(r, t.FixedHeader);
                        return true;
                    default:
                        return false;
                }
            }), null);
        }

        /// <summary>
        /// Reads a table or group footer. It mirrors ReadHeader but has PrintAtBottom in place of
        /// FixedHeader.
        /// </summary>
        private Footer ReadFooter(NamespaceMappingXmlReader reader)
        {
            return this.ReadAttributesAndChildren<Footer>(reader, new Footer(), (Func<Footer, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>) ((t, r, s) =>
            {
                switch (r.LocalName)
                {
                    case "PrintAtBottom":
                        // PrintAtBottom is only taken from the extension namespace. In any other
                        // namespace the element is reported as not handled, and the property is
                        // left unchanged.
                        if (!RdlReaderExtensions.IsDDRdlExtensionNamespace(r))
                            return false;
                        t.PrintAtBottom = r.ReadBool();
                        return true;
                    case "RepeatOnNewPage":
                        t.RepeatOnNewPage = RdlReaderExtensions.Read(r, t.RepeatOnNewPage);
                        return true;
                    case "TableRows":
                        t.TableRows.AddRange(((TableSerializer) s).ReadTableRows(r));
                        return true;
                    default:
                        return false;
                }
            }), null);
        }

        /// <summary>
        /// Static per-element handler for one TableColumn, passed to ReadCollection from
        /// ReadItemContent2. It returns false for unknown names.
        /// </summary>
        private static bool ReadTableColumn(TableColumn tc, NamespaceMappingXmlReader reader, ReportElementSerializer<Table> s)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case "Width":
                    tc.Width = ReadLength(reader, 0, 160);
                    return true;
                case "Visibility":
                    tc.Visibility = s.ReadSurrogate<Visibility>(reader);
                    return true;
                case "FixedHeader":
                    tc.FixedHeader = RdlReaderExtensions.Read(reader, tc.FixedHeader);
                    return true;
                case "AutoWidth":
                    // Falls back to AutoWidth.None rather than the column's current value; the
                    // writer likewise omits AutoWidth when it is None.
                    tc.AutoWidth = RdlReaderExtensions.ReadEnum<AutoWidth>(reader, AutoWidth.None, false);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Static per-element handler for one TableGroup. Header and Footer reuse the instance
        /// readers through a cast of s, which needs s to be a TableSerializer.
        /// </summary>
        private static bool ReadTableGroup(TableGroup group, NamespaceMappingXmlReader reader, ReportElementSerializer<Table> s)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case "Footer":
                    group.Footer = ((TableSerializer) s).ReadFooter(reader);
                    return true;
                case "Header":
                    group.Header = ((TableSerializer) s).ReadHeader(reader);
                    return true;
                case "Sorting":
                    group.Sorting.AddRange(s.ReadSurrogateNamed<SortByCollection>("Sorting", reader) ?? Enumerable.Empty<SortBy>());
                    return true;
                case "Grouping":
                case "Group":
                    // As in ReadDetails, "Grouping" and "Group" both map onto the "TableGrouping"
                    // surrogate.
                    group.Grouping = s.ReadSurrogateNamed<Grouping>("TableGrouping", reader);
                    return true;
                case "Visibility":
                    group.Visibility = s.ReadSurrogate<Visibility>(reader);
                    return true;
                case "KeepTogether":
                    group.KeepTogether = reader.ReadBool();
                    return true;
                case "PreventOrphanedFooter":
                    group.PreventOrphanedFooter = reader.ReadBool();
                    return true;
                case "PreventOrphanedHeader":
                    group.PreventOrphanedHeader = reader.ReadBool();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads a TableRows element into a new TableRowCollection. It is shared by Details, Header
        /// and Footer, whose callers append the result to their own row lists.
        /// </summary>
        private ICollection<TableRow> ReadTableRows(NamespaceMappingXmlReader reader)
        {
            return this.ReadCollection<TableRow>(reader, new TableRowCollection(), "TableRow", (Func<TableRow, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>) ((r, rdr, s) =>
            {
                switch (rdr.LocalName)
                {
                    case "Height":
                        r.Height = ReadLength(rdr, 0, 160);
                        return true;
                    case "TableCells":
                        // Cells are read by the static ReadTableCell and appended to the row's
                        // TableCells.
                        r.TableCells.AddRange(s.ReadCollection<TableCell>(rdr, new TableCellCollection(), "TableCell", new Func<TableCell, NamespaceMappingXmlReader, ReportElementSerializer<Table>, bool>(ReadTableCell), null, false));
                        return true;
                    case "Visibility":
                        r.Visibility = s.ReadSurrogate<Visibility>(rdr);
                        return true;
                    case "Action":
                        r.Action = s.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Action>(rdr);
                        return true;
                    default:
                        return false;
                }
            }), null, false);
        }

        /// <summary>
        /// Per-element handler for one TableCell. The older boolean AutoMerge and the newer
        /// AutoMergeMode both feed the same AutoMergeMode property.
        /// </summary>
        private static bool ReadTableCell(TableCell c, NamespaceMappingXmlReader rdr, ReportElementSerializer<Table> s)
        {
            string localName = rdr.LocalName;
            switch (localName)
            {
                case "AutoMerge":
                    // ReadBool runs first, so the element is consumed whatever the current mode
                    // is. True only upgrades Never to Always, and false or any non-Never mode
                    // leaves the property unchanged. For example, if AutoMergeMode was read
                    // earlier, a later AutoMerge of True does not overwrite it.
                    c.AutoMergeMode = rdr.ReadBool() && c.AutoMergeMode == MergePolicy.Never ? MergePolicy.Always : c.AutoMergeMode;
                    return true;
                case "AutoMergeMode":
                    // Overwrites whatever AutoMerge set. Because the writer emits AutoMerge before
                    // AutoMergeMode, the explicit mode is the one kept on reading.
                    c.AutoMergeMode = RdlReaderExtensions.ReadEnum<MergePolicy>(rdr, MergePolicy.Never, false);
                    return true;
                case "RowSpan":
                    // Spans start at 1, so 0 or negative spans fall outside the accepted range.
                    // ColSpan uses the same range.
                    c.RowSpan = ReadZIndex(rdr, 1, int.MaxValue);
                    return true;
                case "ColSpan":
                    c.ColSpan = ReadZIndex(rdr, 1, int.MaxValue);
                    return true;
                case "ReportItems":
                    // A null surrogate result becomes an empty sequence, so AddRange never
                    // receives null.
                    c.ReportItems.AddRange(s.ReadSurrogateNamed<ReportItemCollection>("ReportItems", rdr) ?? Enumerable.Empty<ReportItem>());
                    // Geometry is reset only when the cell holds exactly one item; with zero or
                    // several items, positions stay as read.
                    if (c.ReportItems.Count == 1)
                        RdlSerializer.ResetGeometry(c.ReportItems[0]);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes a whole Table element. Nothing is written when value is null or its Name is
        /// empty. The null test comes first, so Name is never read on a null value.
        /// </summary>
        protected override void WriteItemContent2(XmlWriter writer, Table value)
        {
            if (value == null || value.Name.Length == 0)
                return;
            writer.WriteStartElement("Table");
            writer.WriteAttributeString("Name", value.Name);
            this.WriteItemAttributes(writer, value);
            this.WriteSurrogateNamed(value.Action, "Action", writer);
            if (!string.IsNullOrEmpty(value.Custom.InnerXML))
                this.WriteSurrogateNamed(value.Custom, "Custom", writer);
            // DataElementName is omitted when it is empty or equals the table's Name.
            if (value.DataElementName.Length > 0 && value.DataElementName != value.Name)
                writer.WriteElementString("DataElementName", value.DataElementName);
            // Compared against the context default, whereas DetailDataElementOutput below is
            // compared against DataElementOutput.Output.
            WriteValue<DataElementOutput>(writer, "DataElementOutput", value.DataElementOutput, new Predicate<DataElementOutput>[] { NotDefaultPredicate<DataElementOutput>(RdlContext.Defaults.DataElementOutputDefault) });
            this.WriteDataRegionProperties(writer, value);
            WriteValue<string>(writer, "DetailDataCollectionName", value.DetailDataCollectionName, new Predicate<string>[] { IsNotEmptyString });
            WriteValue<string>(writer, "DetailDataElementName", value.DetailDataElementName, new Predicate<string>[] { IsNotEmptyString });
            WriteValue<DataElementOutput>(writer, "DetailDataElementOutput", value.DetailDataElementOutput, new Predicate<DataElementOutput>[] { NotDefaultPredicate<DataElementOutput>(DataElementOutput.Output) });
            if (value.FillPage != RdlContext.Defaults.DefaultFillPage)
                writer.WriteElementString("FillPage", XmlConvert.ToString(value.FillPage));
            // The header is written only when it has at least one row, so a header whose only
            // content is settings such as RepeatOnNewPage is dropped. Details and Footer follow
            // the same rule.
            if (value.Header?.TableRows != null && value.Header.TableRows.Count > 0)
                this.WriteHeaderFooter(value.Header, writer, "Header");
            if (value.Details?.TableRows != null && value.Details.TableRows.Count > 0)
                this.WriteDetails(value.Details, writer);
            if (value.Footer?.TableRows != null && value.Footer.TableRows.Count > 0)
                this.WriteHeaderFooter(value.Footer, writer, "Footer");
            if (value.Filters != null && value.Filters.Count > 0)
                this.WriteSurrogateNamed(value.Filters, "Filters", writer);
            if (value.KeepTogether != RdlContext.Defaults.KeepTogetherDefault)
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(value.KeepTogether));
            WriteValue<ExpressionInfo>(writer, "Label", value.Label, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
            WriteValue<string>(writer, "LinkToChild", value.LinkToChild, new Predicate<string>[] { IsNotEmptyString });
            WriteValue<ExpressionInfo>(writer, "NoRows", value.NoRows, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
            WriteValue<bool>(writer, "PageBreakAtEnd", value.PageBreakAtEnd, new Predicate<bool>[] { NotDefaultPredicate<bool>(RdlContext.Defaults.PageBreakAtEndDefault) });
            WriteValue<bool>(writer, "PageBreakAtStart", value.PageBreakAtStart, new Predicate<bool>[] { NotDefaultPredicate<bool>(RdlContext.Defaults.PageBreakAtStartDefault) });
            // NewPage and the properties that follow it go through WriteDDElementString with
            // Manager2, while the elements before it use the plain writer.
            if (value.NewPage != StartNewPage.Default)
                RdlWriterExtensions.WriteDDElementString(writer, "NewPage", value.NewPage.ToString(), this.Manager2);
            if (value.PreventOrphanedFooter != RdlContext.Defaults.PreventOrphanedFooter)
                RdlWriterExtensions.WriteDDElementString(writer, "PreventOrphanedFooter", XmlConvert.ToString(value.PreventOrphanedFooter), this.Manager2);
            if (value.PreventOrphanedHeader != RdlContext.Defaults.PreventOrphanedHeader)
                RdlWriterExtensions.WriteDDElementString(writer, "PreventOrphanedHeader", XmlConvert.ToString(value.PreventOrphanedHeader), this.Manager2);
            if (value.NewSection != RdlContext.Defaults.NewSectionDefault)
                RdlWriterExtensions.WriteDDElementString(writer, "NewSection", XmlConvert.ToString(value.NewSection), this.Manager2);
            // FixedHeight is written only when it is defined and valid, converted with the
            // Length-to-string cast. FixedWidth follows the same rule.
            if (!value.FixedHeight.IsUndefined && value.FixedHeight.IsValid)
                RdlWriterExtensions.WriteDDElementString(writer, "FixedHeight", (string) value.FixedHeight, this.Manager2);
            if (!value.FixedWidth.IsUndefined && value.FixedWidth.IsValid)
                RdlWriterExtensions.WriteDDElementString(writer, "FixedWidth", (string) value.FixedWidth, this.Manager2);
            if (!string.IsNullOrEmpty(value.OverflowName))
                RdlWriterExtensions.WriteDDElementString(writer, "OverflowName", value.OverflowName, this.Manager2);
            if (value.RepeatToFill != RdlContext.Defaults.RepeatToFillDefault)
                RdlWriterExtensions.WriteDDElementString(writer, "RepeatToFill", XmlConvert.ToString(value.RepeatToFill), this.Manager2);
            if (value.RepeatBlankRows != RdlContext.Defaults.RepeatBlankRowsDefault)
                RdlWriterExtensions.WriteDDElementString(writer, "RepeatBlankRows", value.RepeatBlankRows.ToString(), this.Manager2);
            this.WriteTableColumns(value.TableColumns, writer);
            this.WriteTableGroups(value.TableGroups, writer);
            // The tooltip is omitted when it is null or equal to ExpressionInfo.EmptyString.
            if (value.ToolTip != (ExpressionInfo) null && value.ToolTip != ExpressionInfo.EmptyString)
                writer.WriteElementString("ToolTip", (string) value.ToolTip);
            // Frozen rows and columns are omitted at their context defaults.
            WriteValue<int>(writer, "FrozenRows", value.FrozenRows, new Predicate<int>[] { NotDefaultPredicate<int>(RdlContext.Defaults.FrozenRowsDefault) });
            WriteValue<int>(writer, "FrozenColumns", value.FrozenColumns, new Predicate<int>[] { NotDefaultPredicate<int>(RdlContext.Defaults.FrozenColumnsDefault) });
            WriteValue<ExpressionInfo>(writer, "MaxDetailsPerPage", value.MaxDetailsPerPage, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a Details element. Grouping and Sorting are optional, but Visibility is always
        /// emitted.
        /// </summary>
        private void WriteDetails(Details value, XmlWriter writer)
        {
            writer.WriteStartElement("Details");
            // Grouping is written only when it exists, has a name and has at least one group
            // expression, and not when its only expression is an empty string. For example, one
            // empty expression is skipped, while two expressions are written even if both are
            // empty.
            if (value.Grouping != null && value.Grouping.Name.Length > 0 && ((CollectionBase) value.Grouping.GroupExpressions).Count > 0 && (((CollectionBase) value.Grouping.GroupExpressions).Count != 1 || !value.Grouping.GroupExpressions[0].IsEmptyString))
                this.WriteSurrogateNamed(value.Grouping, "Grouping", writer);
            if (value.Sorting != null)
                this.WriteSurrogateNamed(value.Sorting, "Sorting", writer);
            if (value.TableRows != null && value.TableRows.Count > 0)
                this.WriteTableRows(value.TableRows, writer);
            // A fresh Visibility stands in for null, so a Visibility element is emitted even when
            // none is set.
            this.WriteSurrogateNamed(value.Visibility ?? new Visibility(), "Visibility", writer);
            WriteValue<bool>(writer, "KeepTogether", value.KeepTogether, new Predicate<bool>[] { NotDefaultPredicate<bool>(RdlContext.Defaults.KeepTogetherDefault) });
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps the rows in TableRows and delegates each TableRow body to WriteTableRow.
        /// </summary>
        private void WriteTableRows(TableRowCollection value, XmlWriter writer)
        {
            this.WriteCollection<TableRow>(writer, "TableRows", "TableRow", (ICollection<TableRow>) value, new Action<XmlWriter, TableRow>(this.WriteTableRow));
        }

        private void WriteTableCells(TableCellCollection value, XmlWriter writer)
        {
            // Writes one TableCell body. The legacy AutoMerge flag is emitted before
            // AutoMergeMode, so ReadTableCell ends with the explicit mode.
            this.WriteCollection<TableCell>(writer, "TableCells", "TableCell", (ICollection<TableCell>) value, (Action<XmlWriter, TableCell>) ((xwr, v) =>
            {
                if (v.AutoMergeMode != MergePolicy.Never)
                {
                    // Outside the Ar namespace, the legacy boolean is also written in the
                    // RdlExtensionNs namespace with the "dd" prefix.
                    if (!this.Manager2.IsArNamespace)
                        xwr.WriteElementString("dd", "AutoMerge", SerializationContextExtensions.RdlExtensionNs(this.Manager2), "True");
                    RdlWriterExtensions.WriteDDElementString(writer, "AutoMergeMode", v.AutoMergeMode.ToString(), this.Manager2);
                }
                // Both spans are omitted at 1, which is the lowest value the reader accepts.
                // ColSpan goes through WriteValue and RowSpan through the extension writer.
                WriteValue<int>(xwr, "ColSpan", v.ColSpan, new Predicate<int>[] { NotDefaultPredicate<int>(1) });
                if (v.RowSpan != 1)
                    RdlWriterExtensions.WriteDDElementString(writer, "RowSpan", XmlConvert.ToString(v.RowSpan), this.Manager2);
                // A cell with no report items ends after its spans.
                if (v.ReportItems.Count <= 0)
                    return;
                this.WriteSurrogateNamed(v.ReportItems, "ReportItems", xwr);
            }));
        }

        /// <summary>
        /// Shared writer for Header and Footer. clrName becomes the element name, and a type test
        /// adds FixedHeader for a Header or PrintAtBottom for a Footer.
        /// </summary>
        private void WriteHeaderFooter(HeaderFooter value, XmlWriter writer, string clrName)
        {
            writer.WriteStartElement(clrName);
            if (value.RepeatOnNewPage != RdlContext.Defaults.RepeatOnNewPageDefault)
                writer.WriteElementString("RepeatOnNewPage", XmlConvert.ToString(value.RepeatOnNewPage));
            if (value.TableRows != null && value.TableRows.Count > 0)
                this.WriteTableRows(value.TableRows, writer);
            if (value is Header header && header.FixedHeader != RdlContext.Defaults.FixedHeaderDefault)
                writer.WriteElementString("FixedHeader", XmlConvert.ToString(header.FixedHeader));
            // PrintAtBottom goes out through the extension writer, which matches the reader that
            // only accepts it from the extension namespace.
            if (value is Footer footer && footer.PrintAtBottom != RdlContext.Defaults.PrintAtBottomDefault)
                RdlWriterExtensions.WriteDDElementString(writer, "PrintAtBottom", XmlConvert.ToString(footer.PrintAtBottom), this.Manager2);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Width is always written for each column, while FixedHeader and AutoWidth are written
        /// only when they differ from their defaults.
        /// </summary>
        private void WriteTableColumns(TableColumnCollection value, XmlWriter writer)
        {
            this.WriteCollection<TableColumn>(writer, "TableColumns", "TableColumn", (ICollection<TableColumn>) value, (Action<XmlWriter, TableColumn>) ((a, c) =>
            {
                a.WriteElementString("Width", (string) c.Width);
                WriteValue<bool>(a, "FixedHeader", c.FixedHeader, new Predicate<bool>[] { NotDefaultPredicate<bool>(RdlContext.Defaults.FixedHeaderDefault) });
                WriteValue<AutoWidth>(a, "AutoWidth", c.AutoWidth, new Predicate<AutoWidth>[] { NotDefaultPredicate<AutoWidth>(AutoWidth.None) });
                // As with Details, null Visibility is replaced by a fresh one, so every column
                // carries a Visibility element.
                this.WriteSurrogateNamed(c.Visibility ?? new Visibility(), "Visibility", a);
            }));
        }

        /// <summary>
        /// Writes the group list. Each group's Header and Footer are dereferenced without a null
        /// check, so every group must hold both objects.
        /// </summary>
        private void WriteTableGroups(TableGroupCollection value, XmlWriter writer)
        {
            this.WriteCollection<TableGroup>(writer, "TableGroups", "TableGroup", (ICollection<TableGroup>) value, (Action<XmlWriter, TableGroup>) ((xwr, group) =>
            {
                if (group.Header.TableRows != null && group.Header.TableRows.Count > 0)
                    this.WriteHeaderFooter(group.Header, xwr, "Header");
                if (group.Footer.TableRows != null && group.Footer.TableRows.Count > 0)
                    this.WriteHeaderFooter(group.Footer, xwr, "Footer");
                // Unlike WriteDetails, this checks only that the grouping is named, not its
                // expressions.
                if (group.Grouping != null && group.Grouping.Name.Length > 0)
                    this.WriteSurrogateNamed(group.Grouping, "Grouping", xwr);
                if (group.Sorting != null)
                    this.WriteSurrogateNamed(group.Sorting, "Sorting", xwr);
                this.WriteSurrogateNamed(group.Visibility ?? new Visibility(), "Visibility", xwr);
                if (group.KeepTogether != RdlContext.Defaults.KeepTogetherDefault)
                    RdlWriterExtensions.WriteDDElementString(xwr, "KeepTogether", XmlConvert.ToString(group.KeepTogether), this.Manager2);
                if (group.PreventOrphanedFooter != RdlContext.Defaults.PreventOrphanedFooter)
                    RdlWriterExtensions.WriteDDElementString(xwr, "PreventOrphanedFooter", XmlConvert.ToString(group.PreventOrphanedFooter), this.Manager2);
                // The last optional element is handled with an early return: a group whose
                // PreventOrphanedHeader equals the default ends here.
                if (group.PreventOrphanedHeader == RdlContext.Defaults.PreventOrphanedHeader)
                    return;
                RdlWriterExtensions.WriteDDElementString(xwr, "PreventOrphanedHeader", XmlConvert.ToString(group.PreventOrphanedHeader), this.Manager2);
            }));
        }

        /// <summary>
        /// Writes one TableRow body: Height is always written and cells only when the collection
        /// exists. Visibility and Action are handed to WriteSurrogateNamed as they are, with no
        /// fresh-object substitution.
        /// </summary>
        private void WriteTableRow(XmlWriter writer, TableRow row)
        {
            writer.WriteElementString("Height", (string) row.Height);
            if (row.TableCells != null)
                this.WriteTableCells(row.TableCells, writer);
            this.WriteSurrogateNamed(row.Visibility, "Visibility", writer);
            this.WriteSurrogateNamed(row.Action, "Action", writer);
        }
    }
}

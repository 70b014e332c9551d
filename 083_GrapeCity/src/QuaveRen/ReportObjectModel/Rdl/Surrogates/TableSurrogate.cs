/*
 * Converts a table data region between its XML report-definition form and the Table object model,
 * in both directions. On read, ReadElement walks the Table element's children and offers each one
 * first to the base data-region reader. Children the base reader declines are sent either to an
 * extension-namespace switch or to an RDL switch. Nested structures go to helper readers:
 * ReadDetails, ReadHeader, ReadFooter, ReadTableColumns, ReadTableGroups, then ReadTableRows and
 * ReadTableCells; each helper consumes input up to its own end tag and returns a new object. On
 * write, WriteElement emits properties in a fixed order, mostly only when they differ from
 * Manager.Defaults or are non-empty, and descends through the matching Write helpers. All of them
 * share the Manager for warnings, defaults, the surrogate registry and the context stack.
 */
namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
    using GrapeCity.QuaveRen.Diagnostics;

    /// <summary>
    /// Handles the element named "Table", which the constructor passes to the base class. The
    /// Manager supplied there is the shared object used by every reader and writer below.
    /// </summary>
    internal sealed class TableSurrogate : DataRegionSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Table>
    {
        #region Constructor

        /// <summary>
        /// The "Table" name becomes ElementName. ReadElement uses it to recognise the table's
        /// closing tag and to label warnings, and WriteElement uses it as the start tag.
        /// </summary>
        public TableSurrogate(Manager manager)
            : base(manager, "Table")
        {
        }

        #endregion

        #region Read Methods

        /// <summary>
        /// Expects the reader on the Table start element and returns once it reaches the matching
        /// end tag. Properties are assigned as their elements appear, so document order does not
        /// matter. If an element repeats, scalar properties keep the last value, while collection
        /// properties append.
        /// </summary>
        protected override void ReadElement(ManagedXmlReader reader, Table table)
        {
            // Details is cleared before anything else. A table with no Details element therefore
            // comes out with null Details, and WriteElement null-checks it before writing.
            table.Details = null;
            // A self-closing <Table/> has no children and no end tag to wait for. Only the Details
            // reset has run at this point, and Name is not read.
            if (reader.IsEmptyElement)
                return;

            // The Name attribute is read only when the element has attributes. MoveToElement makes
            // sure the reader sits on the element node rather than an attribute before Read moves
            // into the children.
            if (reader.AttributeCount > 0)
            {
                table.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }

            // Each node is first passed to ReadDataRegionProperty from the base class. Only when
            // that returns false does the table-specific handling below run, so shared data-region
            // elements are handled there and never reach these switches.
            while (reader.Read())
                if (!ReadDataRegionProperty(table, reader))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Elements in the extension namespace are matched separately from the RDL
                        // names. The same local name can therefore mean different things in the
                        // two namespaces.
                        if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                        {
                            switch (reader.LocalName)
                            {
                                case DDElementNames.FixedHeight:
                                    // Lengths go through ValidateLength with the element name and
                                    // a range of 0 to 160. The same range is used for every length
                                    // in this reader.
                                    table.FixedHeight = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case DDElementNames.FixedWidth:
                                    table.FixedWidth = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case DDElementNames.OverflowName:
                                    table.OverflowName = reader.ReadString();
                                    break;
                                case DDElementNames.RepeatToFill:
                                    // Extension booleans are read with the reader's own ReadBool
                                    // and take no current value. The RDL booleans further down use
                                    // the base ReadBool(reader, current) overload instead.
                                    table.RepeatToFill = reader.ReadBool();
                                    break;
                                case DDElementNames.PreventOrphanedFooter:
                                    table.PreventOrphanedFooter = reader.ReadBool();
                                    break;
                                case DDElementNames.LayerName:
                                    table.LayerName = reader.ReadString();
                                    break;
                                default:
                                    // An unknown extension element only produces a warning and is
                                    // not skipped. The reader therefore stays on it, and the outer
                                    // loop then visits its content node by node.
                                    Manager.RegisterWarning("Expected element 'Properties'.");
                                    break;
                            }
                        }
                        else
                        {
                            // Line and position are captured before ReadString moves the reader
                            // past the element's text. This lets the integer validators below
                            // report where the element started rather than where the text ended.
                            int iLineNumber = reader.LineNumber;
                            int iLinePosition = reader.LinePosition;
                            switch (reader.LocalName)
                            {
                                case ElementNames.Action:
                                    // Complex children such as Action, Custom, Style and
                                    // Visibility are handed to the surrogate registered for their
                                    // type, which reads the whole subtree and returns the object.
                                    table.Action = ReadUsingSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Action>(reader);
                                    break;
                                case ElementNames.Bookmark:
                                    // Bookmark, Label and ToolTip are stored as parsed
                                    // expressions, built by ExpressionInfo.Parse from the
                                    // element's text content.
                                    table.Bookmark = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case ElementNames.Custom:
                                    table.Custom = ReadUsingSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Custom>(reader);
                                    break;
                                case ElementNames.DataElementName:
                                    table.DataElementName = reader.ReadString();
                                    break;
                                case ElementNames.DataElementOutput:
                                    table.DataElementOutput = ReadEnum<DataElementOutput>(reader, table.DataElementOutput);
                                    break;
                                case ElementNames.DetailDataCollectionName:
                                    table.DetailDataCollectionName = reader.ReadString();
                                    break;
                                case ElementNames.DetailDataElementName:
                                    table.DetailDataElementName = reader.ReadString();
                                    break;
                                case ElementNames.DetailDataElementOutput:
                                    table.DetailDataElementOutput = ReadEnum<DataElementOutput>(reader, table.DetailDataElementOutput);
                                    break;
                                case ElementNames.Details:
                                    // Details is replaced outright. If a second Details element
                                    // appears, the first one's rows are lost.
                                    table.Details = ReadDetails(reader);
                                    break;
                                case ElementNames.FillPage:
                                    table.FillPage = ReadBool(reader, table.FillPage);
                                    break;
                                case ElementNames.Footer:
                                    table.Footer = ReadFooter(reader);
                                    break;
                                case ElementNames.Header:
                                    table.Header = ReadHeader(reader);
                                    break;
                                case ElementNames.Height:
                                    table.Height = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case ElementNames.KeepTogether:
                                    table.KeepTogether = ReadBool(reader, table.KeepTogether);
                                    break;
                                case ElementNames.Label:
                                    table.Label = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case ElementNames.Left:
                                    table.Left = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case ElementNames.LinkToChild:
                                    table.LinkToChild = reader.ReadString();
                                    break;
                                case ElementNames.PageBreakAtEnd:
                                    table.PageBreakAtEnd = ReadBool(reader, table.PageBreakAtEnd);
                                    break;
                                case ElementNames.PageBreakAtStart:
                                    table.PageBreakAtStart = ReadBool(reader, table.PageBreakAtStart);
                                    break;
                                case ElementNames.RepeatWith:
                                    table.RepeatWith = reader.ReadString();
                                    break;
                                case ElementNames.Style:
                                    table.Style = ReadUsingSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Style>(reader);
                                    break;
                                case ElementNames.TableColumns:
                                    // TableColumns and TableGroups are appended with AddRange, not
                                    // replaced. Repeated wrapper elements accumulate, and any
                                    // columns or groups already on the table are kept.
                                    table.TableColumns.AddRange(ReadTableColumns(reader));
                                    break;
                                case ElementNames.TableGroups:
                                    table.TableGroups.AddRange(ReadTableGroups(reader));
                                    break;
                                case ElementNames.ToolTip:
                                    table.ToolTip = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case ElementNames.Top:
                                    table.Top = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case ElementNames.Visibility:
                                    table.Visibility = ReadUsingSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Visibility>(reader);
                                    break;
                                case ElementNames.Width:
                                    table.Width = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case ElementNames.ZIndex:
                                    // ZIndex, FrozenRows and FrozenColumns must be integers from 0
                                    // up to int.MaxValue. ZIndex passes the fixed label "Zindex"
                                    // to the validator, while the other two pass the element's
                                    // local name.
                                    table.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "Zindex", 0, int.MaxValue, iLineNumber, iLinePosition);
                                    break;
                                case ElementNames.FrozenRows:
                                    table.FrozenRows = SurrogateCommon.ValidateInteger(reader.ReadString(), reader.LocalName, 0, int.MaxValue, iLineNumber, iLinePosition);
                                    break;
                                case ElementNames.FrozenColumns:
                                    table.FrozenColumns = SurrogateCommon.ValidateInteger(reader.ReadString(), reader.LocalName, 0, int.MaxValue, iLineNumber, iLinePosition);
                                    break;
                                default:
                                    // An unrecognised RDL element logs a warning naming both the
                                    // table element and the child, and is not skipped.
                                    Manager.RegisterWarning("Unexpected node for " + ElementName + ": {0},", reader.LocalName);
                                    break;
                            }
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                        return;
                }
        }

        /// <summary>
        /// Reads one Details element into a new Details object. It remembers the start tag's local
        /// name and stops at the end tag with that name. Unknown children are warned about and
        /// skipped with Skip, which moves past their whole subtree.
        /// </summary>
        private Details ReadDetails(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadDetails");
            string strElementName = reader.LocalName;
            Details details = new Details();

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // "Group" and "Grouping" are accepted as the same element. Both fill the
                        // Grouping property through the Grouping surrogate.
                        case ElementNames.Group:
                        case ElementNames.Grouping:
                            details.Grouping = ReadUsingSurrogate<Grouping>(reader);
                            break;
                        case ElementNames.Sorting:
                            // The sorting surrogate may return null. The empty sequence stands in
                            // so AddRange always receives a collection, and a missing or empty
                            // Sorting just adds nothing.
                            details.Sorting.AddRange(ReadUsingSurrogate<SortByCollection>(ElementNames.Sorting, reader) ?? Enumerable.Empty<global::GrapeCity.QuaveRen.PageReportModel.SortBy>());
                            break;
                        case ElementNames.TableRows:
                            details.TableRows.AddRange(ReadTableRows(reader));
                            break;
                        case ElementNames.Visibility:
                            details.Visibility = ReadUsingSurrogate<Visibility>(reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Details : {0},", reader.LocalName); reader.Skip();
                            break;
                    }
                    // An element node is fully handled by the switch. Continuing here keeps it
                    // away from the end-tag test below.
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("End ReadDetails");
            return details;
        }

        /// <summary>
        /// Reads a Header element, used both for the table header and for group headers. It
        /// collects RepeatOnNewPage, the rows and FixedHeader, and stops at the end tag with the
        /// same local name as the start tag.
        /// </summary>
        private Header ReadHeader(ManagedXmlReader reader)
        {
            string strElementName = reader.LocalName;
            Manager.RegisterVerbose("ReadHeader Begins for {0}", strElementName);
            Header header = new Header();

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    int iLineNumber = reader.LineNumber;
                    int iLinePosition = reader.LinePosition;
                    switch (reader.LocalName)
                    {
                        case ElementNames.RepeatOnNewPage:
                            header.RepeatOnNewPage = ReadBool(reader, header.RepeatOnNewPage);
                            break;
                        case ElementNames.TableRows:
                            header.TableRows.AddRange(ReadTableRows(reader));
                            break;
                        case ElementNames.FixedHeader:
                            header.FixedHeader = ReadBool(reader, header.FixedHeader);
                            break;
                        default:
                            // Unknown header children are warned about and skipped as whole
                            // subtrees.
                            Manager.RegisterWarning("Unexpected node for Header : {0},", reader.LocalName); reader.Skip();
                            break;
                    }
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("ReadHeader Ends for {0}", strElementName);
            return header;
        }

        /// <summary>
        /// Reads a Footer element, used for both the table footer and group footers. Besides the
        /// RDL RepeatOnNewPage and TableRows, it accepts the extension element PrintAtBottom. That
        /// element has no RDL counterpart and is told apart only by its namespace.
        /// </summary>
        private Footer ReadFooter(ManagedXmlReader reader)
        {
            string strElementName = reader.LocalName;
            Manager.RegisterVerbose("ReadFooter Begins for {0}", strElementName);
            Footer footer = new Footer();

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            case DDElementNames.PrintAtBottom:
                                footer.PrintAtBottom = reader.ReadBool();
                                break;
                            default:
                                // An unknown extension element in a footer only gets a warning.
                                // Unlike the RDL branch below, it is not skipped.
                                Manager.RegisterWarning("Expected element 'Properties'.");
                                break;
                        }
                    }
                    else
                    {
                        int iLineNumber = reader.LineNumber;
                        int iLinePosition = reader.LinePosition;
                        switch (reader.LocalName)
                        {
                            case ElementNames.RepeatOnNewPage:
                                footer.RepeatOnNewPage = ReadBool(reader, footer.RepeatOnNewPage);
                                break;
                            case ElementNames.TableRows:
                                footer.TableRows.AddRange(ReadTableRows(reader));
                                break;
                            default:
                                Manager.RegisterWarning("Unexpected node for Footer : {0},", reader.LocalName);
                                reader.Skip();
                                break;
                        }
                    }
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("ReadFooter Ends for {0}", strElementName);
            return footer;
        }

        /// <summary>
        /// Reads the columns in two nested loops. The outer loop treats every child element of
        /// TableColumns as the start of a new column, whatever its name. The inner loop fills that
        /// column until an end tag named TableColumn appears. For example, two TableColumn children
        /// each holding a Width yield a collection of two columns, in document order.
        /// </summary>
        private TableColumnCollection ReadTableColumns(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("ReadTableColumns Begins");
            string strElementName = reader.LocalName;
            TableColumnCollection tableColumns = new TableColumnCollection();

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    TableColumn tableColumn = new TableColumn();
                    while (reader.Read())
                    {
                        nodeType = reader.NodeType;
                        if (nodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName)
                            {
                                case ElementNames.Width:
                                    // Column widths use the same 0 to 160 length validation as the
                                    // table's own dimensions.
                                    tableColumn.Width = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case ElementNames.Visibility:
                                    tableColumn.Visibility = ReadUsingSurrogate<Visibility>(reader);
                                    break;
                                case ElementNames.FixedHeader:
                                    tableColumn.FixedHeader = ReadBool(reader, tableColumn.FixedHeader);
                                    break;
                                default:
                                    Manager.RegisterWarning("Unexpected node for TableColumn: {0},", reader.LocalName);
                                    reader.Skip();
                                    break;
                            }
                            continue;
                        }
                        // A column is closed by the literal name TableColumn, not by the name of
                        // the element that opened it.
                        if (nodeType == XmlNodeType.EndElement && reader.LocalName == ElementNames.TableColumn)
                            break;
                    }
                    // A column is added only after its inner loop ends, so each opening element
                    // contributes exactly one column, even one with no recognised properties.
                    tableColumns.Add(tableColumn);
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("End ReadTableColumns");
            return tableColumns;
        }

        /// <summary>
        /// Reads the groups with the same two-level pattern as the columns. Each child element of
        /// TableGroups starts a new TableGroup, which is filled until an end tag named TableGroup.
        /// Group headers and footers reuse ReadHeader and ReadFooter.
        /// </summary>
        private TableGroupCollection ReadTableGroups(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadTableGroups");
            string strElementName = reader.LocalName;
            TableGroupCollection tableGroups = new TableGroupCollection();

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    TableGroup tableGroup = new TableGroup();
                    while (reader.Read())
                    {
                        nodeType = reader.NodeType;
                        if (nodeType == XmlNodeType.Element)
                        {
                            if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                            {
                                // KeepTogether and PreventOrphanedFooter exist for groups only as
                                // extension elements. The table-level KeepTogether is read from
                                // the RDL namespace instead.
                                switch (reader.LocalName)
                                {
                                    case DDElementNames.KeepTogether:
                                        tableGroup.KeepTogether = reader.ReadBool();
                                        break;
                                    case DDElementNames.PreventOrphanedFooter:
                                        tableGroup.PreventOrphanedFooter = reader.ReadBool();
                                        break;
                                    default:
                                        Manager.RegisterWarning("Expected element 'Properties'.");
                                        break;
                                }
                            }
                            else
                            {
                                switch (reader.LocalName)
                                {
                                    case ElementNames.Footer:
                                        tableGroup.Footer = ReadFooter(reader);
                                        break;
                                    case ElementNames.Grouping:
                                    // As in Details, both "Grouping" and "Group" fill the group's
                                    // Grouping property.
                                    case ElementNames.Group:
                                        tableGroup.Grouping = ReadUsingSurrogate<Grouping>(reader);
                                        break;
                                    case ElementNames.Header:
                                        tableGroup.Header = ReadHeader(reader);
                                        break;
                                    case ElementNames.Sorting:
                                        // Group sorting is appended to whatever the new
                                        // TableGroup's Sorting already holds.
                                        tableGroup.Sorting.AddRange(ReadUsingSurrogate<SortByCollection>(ElementNames.Sorting, reader));
                                        break;
                                    case ElementNames.Visibility:
                                        tableGroup.Visibility = ReadUsingSurrogate<Visibility>(reader);
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for TableGroup: {0},", reader.LocalName);
                                        reader.Skip();
                                        break;
                                }
                            }
                            continue;
                        }
                        if (nodeType == XmlNodeType.EndElement && reader.LocalName == ElementNames.TableGroup)
                            break;
                    }
                    // The group is added once its closing TableGroup tag has been consumed.
                    tableGroups.Add(tableGroup);
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("End ReadTableGroups");
            return tableGroups;
        }

        /// <summary>
        /// Reads rows for a header, footer or details section in two levels. Each child element of
        /// TableRows starts a TableRow, which collects Height, cells and Visibility until an end
        /// tag named TableRow.
        /// </summary>
        private TableRowCollection ReadTableRows(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadTableRows");
            string strElementName = reader.LocalName;
            TableRowCollection tableRows = new TableRowCollection();

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    TableRow tableRow = new TableRow();
                    while (reader.Read())
                    {
                        nodeType = reader.NodeType;
                        if (nodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName)
                            {
                                case ElementNames.Height:
                                    // Row heights are validated with the same 0 to 160 range as
                                    // other lengths.
                                    tableRow.Height = SurrogateCommon.ValidateLength(reader.ReadString(), reader.LocalName, 0f, 160f);
                                    break;
                                case ElementNames.TableCells:
                                    // A row's cells come from ReadTableCells. That method starts
                                    // on the TableCells element and returns after consuming its
                                    // end tag, so this inner loop resumes after the cell list.
                                    tableRow.TableCells.AddRange(ReadTableCells(reader));
                                    break;
                                case ElementNames.Visibility:
                                    tableRow.Visibility = ReadUsingSurrogate<Visibility>(reader);
                                    break;
                                default:
                                    Manager.RegisterWarning("Unexpected node for TableRow: {0},", reader.LocalName);
                                    reader.Skip();
                                    break;
                            }
                            continue;
                        }
                        if (nodeType == XmlNodeType.EndElement && reader.LocalName == ElementNames.TableRow)
                            break;
                    }
                    tableRows.Add(tableRow);
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("End ReadTableRows");
            return tableRows;
        }

        /// <summary>
        /// Reads the cells of one row. Each child element of TableCells starts a TableCell, which
        /// is filled until an end tag named TableCell.
        /// </summary>
        private TableCellCollection ReadTableCells(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadTableCells");
            string strElementName = reader.LocalName;
            TableCellCollection tableCells = new TableCellCollection();
            // A self-closing <TableCells/> has no end tag. Returning at once keeps the loop from
            // reading past it into the row's following elements.
            if (reader.IsEmptyElement)
                return tableCells;

            while (reader.Read())
            {
                XmlNodeType nodeType = reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    TableCell tableCell = new TableCell();
                    while (reader.Read())
                    {
                        nodeType = reader.NodeType;
                        if (nodeType == XmlNodeType.Element)
                        {
                            int iLineNumber = reader.LineNumber;
                            int iLinePosition = reader.LinePosition;
                            // In the extension namespace only AutoMerge is recognised. Other
                            // extension elements match no case and are passed over without a
                            // warning.
                            if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                            {
                                switch (reader.LocalName)
                                {
                                    case DDElementNames.AutoMerge:
                                        tableCell.AutoMerge = reader.ReadBool();
                                        break;
                                }
                            }
                            else // RDL properties
                            {
                                switch (reader.LocalName)
                                {
                                    case ElementNames.ColSpan:
                                        // ColSpan has a minimum of 1, unlike the table's integer
                                        // properties, which start at 0. The writer relies on this
                                        // by omitting the value 1.
                                        tableCell.ColSpan = SurrogateCommon.ValidateInteger(reader.ReadString(), reader.LocalName, 1, int.MaxValue, iLineNumber, iLinePosition);
                                        break;
                                    case ElementNames.ReportItems:
                                        Manager.RegisterVerbose("Finding ReportItems Surrogate");
                                        // The ReportItems surrogate is looked up by element name
                                        // and the manager's namespace. If none is registered, the
                                        // element is left unread and the inner loop moves on to
                                        // the next node.
                                        SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(ElementNames.ReportItems, Manager.NamespaceUri);
                                        if (surrogate == null)
                                            continue;

                                        // Push output collection onto the context
                                        Manager.Context.Push(tableCell.ReportItems);
                                        // The surrogate reads the whole ReportItems subtree. The
                                        // count checked right after shows that the items it reads
                                        // end up in this cell's ReportItems collection.
                                        surrogate.Read(reader);
                                        Manager.RegisterVerbose("Return from ReportItems surrogate");
                                        // A cell with more than one item, for example a text box
                                        // and an image, traces an error with a
                                        // NotSupportedException that is not thrown. The cell keeps
                                        // both items, and the location reset below is not reached
                                        // for it.
                                        if (tableCell.ReportItems.Count > 1)
                                        {
                                            NotSupportedException exception = new NotSupportedException();
                                            DiagContext.ReportObjectModel.TraceError("A cell in the table contains more than one report item.  Each table cell should only contain one report item.",exception);
                                            continue;
                                        }
                                        // Reset the cell location to a specific value
                                        if (tableCell.ReportItems.Count > 0)
                                            SurrogateBase.ResetLocation(tableCell.ReportItems[0]);
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for TableRow: {0},", reader.LocalName);
                                        reader.Skip();
                                        break;
                                }
                            }
                            continue;
                        }
                        // A cell is closed by the literal end tag TableCell and is then added to
                        // the collection.
                        if (nodeType == XmlNodeType.EndElement && reader.LocalName == ElementNames.TableCell)
                            break;
                    }
                    tableCells.Add(tableCell);
                    continue;
                }
                if (nodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
                    break;
            }
            Manager.RegisterVerbose("End ReadTableCells");
            return tableCells;
        }

        #endregion Read Methods

        #region Write Methods

        /// <summary>
        /// Writes the whole Table element. Child elements appear in the fixed order of the calls
        /// below, with the base data-region properties inserted after DataElementOutput. Most
        /// properties are written only when they differ from Manager.Defaults or are non-empty,
        /// which keeps the output minimal.
        /// </summary>
        protected override void WriteElement(XmlWriter writer, Table table)
        {
            // A table with an empty name is dropped from the output entirely, the same as a null
            // table. Nothing at all is written for it.
            if (table == null || table.Name.Length == 0)
            {
                Manager.RegisterVerbose("Table object passed in is null");
                return;
            }

            writer.WriteStartElement(ElementName);
            writer.WriteAttributeString("Name", table.Name);
            WriteUsingSurrogate(table.Action, ElementNames.Action, writer);
            WriteIf(writer, ElementNames.Bookmark, table.Bookmark, IsNotEmpty);

            // Custom is written only when it carries inner XML, so an empty Custom object produces
            // no element.
            if (table.Custom.InnerXML.Length > 0)
                WriteUsingSurrogate(table.Custom, ElementNames.Custom, writer);

            // DataElementName is omitted when it is empty or equal to the table name. For example,
            // a table named "Table1" with DataElementName "Table1" writes no DataElementName
            // element.
            if (table.DataElementName.Length > 0 && table.DataElementName != table.Name)
                writer.WriteElementString(ElementNames.DataElementName, table.DataElementName);
            if (table.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                writer.WriteElementString(ElementNames.DataElementOutput, table.DataElementOutput.ToString());
            WriteDataRegionProperties(writer, table);
            WriteIf(writer, ElementNames.DetailDataCollectionName, table.DetailDataCollectionName, IsNotEmpty);
            WriteIf(writer, ElementNames.DetailDataElementName, table.DetailDataElementName, IsNotEmpty);
            // Unlike DataElementOutput, which is compared with Manager.Defaults,
            // DetailDataElementOutput is compared with the fixed value Output.
            if (table.DetailDataElementOutput != DataElementOutput.Output)
                writer.WriteElementString(ElementNames.DetailDataElementOutput, table.DetailDataElementOutput.ToString());
            if (table.FillPage != Manager.Defaults.DefaultFillPage)
                writer.WriteElementString(ElementNames.FillPage, XmlConvert.ToString(table.FillPage));
            // The header and footer are written only when they have at least one row. Any other
            // header or footer settings are not written when there are no rows.
            if (table.Header.TableRows != null && table.Header.TableRows.Count > 0)
                WriteHeaderFooter(table.Header, writer, ElementNames.Header);
            // Details needs its own null check because ReadElement leaves it null when the source
            // had no Details element.
            if (table.Details != null && table.Details.TableRows != null && table.Details.TableRows.Count > 0)
                WriteDetails(table.Details, writer);
            if (table.Footer.TableRows != null && table.Footer.TableRows.Count > 0)
                WriteHeaderFooter(table.Footer, writer, ElementNames.Footer);

            // Filter
            if (table.Filters != null && table.Filters.Count > 0)
                WriteUsingSurrogate(table.Filters, ElementNames.Filters, writer);

            // Position and size are written only for a table that IsCellLocated reports as not
            // cell-located, and only when the length is defined and valid.
            if (!SurrogateBase.IsCellLocated(table) && !table.Height.IsUndefined && table.Height.IsValid)
                writer.WriteElementString(ElementNames.Height, table.Height);

            if (table.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                writer.WriteElementString(ElementNames.KeepTogether, XmlConvert.ToString(table.KeepTogether));
            WriteIf(writer, ElementNames.Label, table.Label, IsNotEmpty);
            // Left and Top are also omitted when they convert to zero twips. A Left of 0in gives 0
            // twips and is dropped, while 1in gives 1440 twips and is written.
            if (!SurrogateBase.IsCellLocated(table) && !table.Left.IsUndefined && table.Left.IsValid && (table.Left.ToTwips() != 0))
                writer.WriteElementString(ElementNames.Left, table.Left);
            WriteIf(writer, ElementNames.LinkToChild, table.LinkToChild, IsNotEmpty);
            WriteIf(writer, ElementNames.NoRows, table.NoRows, IsNotEmpty);
            WriteIf(writer, ElementNames.PageBreakAtEnd, table.PageBreakAtEnd, IsNotDefault(Manager.Defaults.PageBreakAtEndDefault));
            WriteIf(writer, ElementNames.PageBreakAtStart, table.PageBreakAtStart, IsNotDefault(Manager.Defaults.PageBreakAtStartDefault));

            // Extension properties are written with the "dd" prefix in the RdlExtension namespace.
            // The reader picks them out through IsDDRdlExtensionNamespace.
            if (table.PreventOrphanedFooter != Manager.Defaults.PreventOrphanedFooter)
                writer.WriteElementString("dd", DDElementNames.PreventOrphanedFooter, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(table.PreventOrphanedFooter));
            if (table.NewSection != Manager.Defaults.NewSectionDefault)
                writer.WriteElementString("dd", DDElementNames.NewSection, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(table.NewSection));
            if (!table.FixedHeight.IsUndefined && table.FixedHeight.IsValid)
                writer.WriteElementString("dd", DDElementNames.FixedHeight, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), table.FixedHeight);
            if (!table.FixedWidth.IsUndefined && table.FixedWidth.IsValid)
                writer.WriteElementString("dd", DDElementNames.FixedWidth, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), table.FixedWidth);
            // OverflowName is written only when it is non-empty.
            if (!string.IsNullOrEmpty(table.OverflowName))
                writer.WriteElementString("dd", DDElementNames.OverflowName, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), table.OverflowName);
            if (table.RepeatToFill != Manager.Defaults.RepeatToFillDefault)
                writer.WriteElementString("dd", DDElementNames.RepeatToFill, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(table.RepeatToFill));

            WriteIf(writer, ElementNames.RepeatWith, table.RepeatWith, IsNotEmpty);
            WriteUsingSurrogate(table.Style, ElementNames.Style, writer);

            // Table columns
            WriteTableColumns(table.TableColumns, writer);

            // Table groups
            WriteTableGroups(table.TableGroups, writer);

            // ToolTip is skipped when it is null or equal to the shared empty-string expression.
            if (table.ToolTip != null && table.ToolTip != GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString)
                writer.WriteElementString(ElementNames.ToolTip, table.ToolTip);
            if (!SurrogateBase.IsCellLocated(table) && !table.Top.IsUndefined && table.Top.IsValid && (table.Top.ToTwips() != 0))
                writer.WriteElementString(ElementNames.Top, table.Top);
            WriteUsingSurrogate(table.Visibility, ElementNames.Visibility, writer);
            if (!SurrogateBase.IsCellLocated(table) && !table.Width.IsUndefined && table.Width.IsValid)
                writer.WriteElementString(ElementNames.Width, table.Width);
            // ZIndex, FrozenRows and FrozenColumns are written only when they differ from their
            // defaults in Manager.Defaults.
            WriteIf(writer, ElementNames.ZIndex, table.ZIndex, IsNotDefault(Manager.Defaults.ZIndexDefault));
            WriteIf(writer, ElementNames.FrozenRows, table.FrozenRows, IsNotDefault(Manager.Defaults.FrozenRowsDefault));
            WriteIf(writer, ElementNames.FrozenColumns, table.FrozenColumns, IsNotDefault(Manager.Defaults.FrozenColumnsDefault));

            // LayerName is omitted when it is empty or "default" in any letter case. "Default" is
            // dropped, while "Layer1" is written.
            if (!string.IsNullOrEmpty(table.LayerName) && !string.Equals(table.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", DDElementNames.LayerName, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), table.LayerName);

            // The writer closes the Table element that was opened at the start of this method,
            // after all children have been written.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Always writes a Details element once called, because the caller already checked that
        /// there are rows. Grouping is included only when it has a name and at least one
        /// expression, and is excluded when its single expression is an empty string. A group "g1"
        /// with one empty expression is dropped; with two expressions it is kept even if the first
        /// is empty.
        /// </summary>
        private void WriteDetails(Details details, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteDetails");
            writer.WriteStartElement(ElementNames.Details);

            if (details.Grouping != null && details.Grouping.Name.Length > 0 &&
                details.Grouping.GroupExpressions.Count > 0 &&
                (details.Grouping.GroupExpressions.Count != 1 || !details.Grouping.GroupExpressions[0].IsEmptyString))
                WriteUsingSurrogate(details.Grouping, ElementNames.Grouping, writer);
            // Sorting is passed to its surrogate whenever the collection exists, even when it is
            // empty.
            if (details.Sorting != null)
                WriteUsingSurrogate(details.Sorting, ElementNames.Sorting, writer);
            if (details.TableRows != null && details.TableRows.Count > 0)
                WriteTableRows(details.TableRows, writer);
            WriteUsingSurrogate(details.Visibility, ElementNames.Visibility, writer);

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteDetails");
        }

        /// <summary>
        /// Passes the wrapper name TableRows and the item name TableRow to WriteCollection. The
        /// lambda writes each row's body: Height always, cells when present, then Visibility.
        /// </summary>
        private void WriteTableRows(TableRowCollection tableRows, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTableRows");
            WriteCollection(writer, ElementNames.TableRows, ElementNames.TableRow, tableRows, tableRow =>
            {
                // Row height is written unconditionally, unlike the table's Height, which is
                // checked for being defined and valid.
                writer.WriteElementString(ElementNames.Height, tableRow.Height);
                if (tableRow.TableCells != null)
                    WriteTableCells(tableRow.TableCells, writer);
                WriteUsingSurrogate(tableRow.Visibility, ElementNames.Visibility, writer);
            });
            Manager.RegisterVerbose("End WriteTableRows");
        }

        /// <summary>
        /// Writes each cell's body through WriteCollection under the TableCells and TableCell
        /// names. AutoMerge is written only when true, and ColSpan only when it is not 1.
        /// </summary>
        private void WriteTableCells(TableCellCollection tableCells, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTableCells");
            WriteCollection(writer, ElementNames.TableCells, ElementNames.TableCell, tableCells, tableCell =>
            {
                if (tableCell.AutoMerge)
                    writer.WriteElementString("dd", DDElementNames.AutoMerge, Manager.RdlExtensionNs(), tableCell.AutoMerge.ToString());
                WriteIf(writer, ElementNames.ColSpan, tableCell.ColSpan, IsNotDefault(1));
                // ReportItems is written only for cells that hold at least one item, so an empty
                // cell produces a TableCell element with no ReportItems child.
                if (tableCell.ReportItems.Count > 0)
                    WriteUsingSurrogate(tableCell.ReportItems, ElementNames.ReportItems, writer);
            });
            Manager.RegisterVerbose("End WriteTableCells");
        }

        /// <summary>
        /// Shared by table-level and group-level headers and footers; the caller supplies the
        /// element name. Type tests add the properties specific to each kind: FixedHeader for a
        /// Header, and PrintAtBottom in the extension namespace for a Footer.
        /// </summary>
        private void WriteHeaderFooter(HeaderFooter headerFooter, XmlWriter writer, string elementName)
        {
            Manager.RegisterVerbose("Beign WriteHeaderFooter for {0}", elementName);
            writer.WriteStartElement(elementName);
            if (headerFooter.RepeatOnNewPage != Manager.Defaults.RepeatOnNewPageDefault)
                writer.WriteElementString(ElementNames.RepeatOnNewPage, XmlConvert.ToString(headerFooter.RepeatOnNewPage));
            // The rows are written only when present. Callers have usually checked this already,
            // but this check keeps the method usable on its own.
            if (headerFooter.TableRows != null && headerFooter.TableRows.Count > 0)
                WriteTableRows(headerFooter.TableRows, writer);
            if (headerFooter is Header header && header.FixedHeader != Manager.Defaults.FixedHeaderDefault)
                writer.WriteElementString(ElementNames.FixedHeader, XmlConvert.ToString(header.FixedHeader));
            if (headerFooter is Footer footer && footer.PrintAtBottom != Manager.Defaults.PrintAtBottomDefault)
                writer.WriteElementString("dd", DDElementNames.PrintAtBottom, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(footer.PrintAtBottom));

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteHeaderFooter for {0}", elementName);
        }

        /// <summary>
        /// Writes each column under TableColumns and TableColumn. Width is always written,
        /// FixedHeader only when it differs from its default, followed by Visibility.
        /// </summary>
        private void WriteTableColumns(TableColumnCollection tableColumns, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTableColumns");
            WriteCollection(writer, ElementNames.TableColumns, ElementNames.TableColumn, tableColumns, tableColumn =>
            {
                writer.WriteElementString(ElementNames.Width, tableColumn.Width);
                WriteIf(writer, ElementNames.FixedHeader, tableColumn.FixedHeader, IsNotDefault(Manager.Defaults.FixedHeaderDefault));
                WriteUsingSurrogate(tableColumn.Visibility, ElementNames.Visibility, writer);
            });
            Manager.RegisterVerbose("End WriteTableColumns");
        }

        /// <summary>
        /// Writes each group under TableGroups and TableGroup, in the order header, footer,
        /// grouping, sorting, visibility, then the two extension booleans. ReadTableGroups accepts
        /// these elements in any order.
        /// </summary>
        private void WriteTableGroups(TableGroupCollection tableGroups, XmlWriter writer)
        {
            Manager.RegisterVerbose("Being WriteTableGroups");
            WriteCollection(writer, ElementNames.TableGroups, ElementNames.TableGroup, tableGroups, tableGroup =>
            {
                // A group's header and footer follow the same rule as the table's own: each is
                // written only when it has rows.
                if (tableGroup.Header.TableRows != null && tableGroup.Header.TableRows.Count > 0)
                    WriteHeaderFooter(tableGroup.Header, writer, ElementNames.Header);
                if (tableGroup.Footer.TableRows != null && tableGroup.Footer.TableRows.Count > 0)
                    WriteHeaderFooter(tableGroup.Footer, writer, ElementNames.Footer);
                // A group's Grouping is written whenever it has a name. Unlike Details, its
                // expressions are not checked.
                if (tableGroup.Grouping != null && tableGroup.Grouping.Name.Length > 0)
                    WriteUsingSurrogate(tableGroup.Grouping, ElementNames.Grouping, writer);
                if (tableGroup.Sorting != null)
                    WriteUsingSurrogate(tableGroup.Sorting, ElementNames.Sorting, writer);
                WriteUsingSurrogate(tableGroup.Visibility, ElementNames.Visibility, writer);
                // The group's KeepTogether is written to the extension namespace. This matches
                // where ReadTableGroups looks for it and differs from the table's RDL
                // KeepTogether.
                if (tableGroup.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                    writer.WriteElementString("dd", DDElementNames.KeepTogether, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(tableGroup.KeepTogether));
                if (tableGroup.PreventOrphanedFooter != Manager.Defaults.PreventOrphanedFooter)
                    writer.WriteElementString("dd", DDElementNames.PreventOrphanedFooter, Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(tableGroup.PreventOrphanedFooter));
            });
            Manager.RegisterVerbose("End WriteTableGroups");
        }


        #endregion Write Methods
    }
}

/*
 * Reads and writes the RDL Tablix report item between XML and the Tablix object model. Reading
 * starts in ReadTablixProperties, which offers each child element to ReadModelProperties; that
 * dispatches to nested readers for the corner, body and the column and row hierarchies, which
 * descend into rows, cells, members, headers and cell contents. Each callback returns true for
 * elements it handles and false for the rest. Writing starts in OnWrite, which emits the Tablix
 * element and calls a parallel set of Write methods in a fixed order, leaving out most properties
 * that equal the values in Manager.Defaults. Manager is shared by both directions: it supplies
 * namespaces, defaults, surrogates for child types and the verbose, warning and error log.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using GrapeCity.QuaveRen.PageReportModel;
    using System.Xml;
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.QuaveRen.Rdl.Diagnostics;
    using GrapeCity.QuaveRen.Rdl;
    using GrapeCity.QuaveRen.Rdl.Tools;

    /// <summary>
    /// Specializes ElementSurrogate for Tablix; the read helpers are instance methods, and the
    /// lambdas passed to ReadElement and ReadElements call back into this instance and its Manager.
    /// </summary>
    internal sealed class TablixSerializer : ElementSurrogate<Tablix> {
        /// <summary>
        /// The base is given the context returned by manager.Fork2008(), not manager itself,
        /// together with the element name Tablix.
        /// </summary>
        public TablixSerializer(SerializationContext manager) : base(manager.Fork2008(), @"Tablix") {
        }       

        /// <summary>
        /// Entry point for reading a Tablix element: the second callback copies the Name attribute
        /// onto the model, and ReadModelProperties is offered each child element.
        /// </summary>
        protected override void ReadTablixProperties(XmlElementReader reader, Tablix tablix) {
            ReadElement(reader, tablix,
                ReadModelProperties,
                (t, r) => t.Name = r.GetAttribute("Name")
            );
        }

        /// <summary>
        /// Handles one child element of a Tablix and reports whether it consumed it. The checks run
        /// in a fixed order: common report item elements through ReadReportItemElement first, then
        /// extension-namespace elements, then the standard Tablix elements, so an element claimed
        /// by an earlier step never reaches a later switch.
        /// </summary>
        bool ReadModelProperties(Tablix tablix, XmlElementReader reader, ElementSerializer<Tablix> surrogate) {
            // Returning true here ends the method, so an element that ReadReportItemElement
            // accepts is never looked at by the Tablix-specific switches below.
            if (ReadReportItemElement(tablix, reader, surrogate))
                return true;

            // Every element in the extension namespace is settled inside this block: the four
            // known names are read, and any other name returns false without falling through to
            // the standard switch, so a standard element name in the extension namespace is not
            // read as a standard property.
            if (surrogate.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI)) {
                switch (reader.LocalName) {
                    case "LayerName":
                        tablix.LayerName = reader.ReadString();
                        return true;

                    case "OverflowName":
                        tablix.OverflowName = reader.ReadString();
                        return true;

                    case "FixedHeight":
                        // FixedHeight and FixedWidth use the same ReadLength limits, 0 and 160, as
                        // the margins, row heights, column widths and header sizes read elsewhere
                        // in this class.
                        tablix.FixedHeight = ReadLength(reader, 0, 160);
                        return true;

                    case "FixedWidth":
                        tablix.FixedWidth = ReadLength(reader, 0, 160);
                        return true;
                }

                return false;
            }

            switch (reader.LocalName) {
            case "ActionInfo":
                tablix.ActionInfo = ReadElement<ActionInfo>("ActionInfo", reader);
                break;
            case "TablixCorner":
                tablix.TablixCorner = ReadTablixCorner(reader);
                break;
            case "TablixBody":
                // TablixBody and both hierarchies are filled in place on objects the Tablix
                // already holds, whereas TablixCorner is replaced by a newly read object.
                ReadTablixBody(reader, tablix.TablixBody);
                break;
            case "TablixColumnHierarchy":
                ReadTablixHierarchy(reader, tablix.TablixColumnHierarchy);
                break;
            case "TablixRowHierarchy":
                ReadTablixHierarchy(reader, tablix.TablixRowHierarchy);
                break;
            case "LayoutDirection":
                tablix.LayoutDirection = EnumReader.ReadEnum(reader, tablix.LayoutDirection, true);
                break;
            case "GroupsBeforeRowHeaders":
                // GroupsBeforeRowHeaders, FrozenRows and FrozenColumns are read with 0 and
                // int.MaxValue as the limits passed to ReadInt.
                tablix.GroupsBeforeRowHeaders = ReadInt(reader, 0, int.MaxValue);
                break;
            case "RepeatColumnHeaders":
                tablix.RepeatColumnHeaders = EnumReader.Read(reader, tablix.RepeatColumnHeaders);
                break;
            case "RepeatRowHeaders":
                tablix.RepeatRowHeaders = EnumReader.Read(reader, tablix.RepeatRowHeaders);
                break;
            case "FixedColumnHeaders":
                tablix.FixedColumnHeaders = EnumReader.Read(reader, tablix.FixedColumnHeaders);
                break;
            case "FixedRowHeaders":
                tablix.FixedRowHeaders = EnumReader.Read(reader, tablix.FixedRowHeaders);
                break;
            case "RepeatToFill":
                tablix.RepeatToFill = EnumReader.Read(reader, tablix.RepeatToFill);
                break;
            case "FrozenRows":
                tablix.FrozenRows = ReadInt(reader, 0, int.MaxValue);
                break;
            case "FrozenColumns":
                tablix.FrozenColumns = ReadInt(reader, 0, int.MaxValue);
                break;
            case "OmitBorderOnPageBreak":
                tablix.OmitBorderOnPageBreak = EnumReader.Read(reader, tablix.OmitBorderOnPageBreak);
                break;
            case "SortExpressions":
                // If ReadElement returns null, an empty sequence is substituted so AddRange adds
                // nothing. Items are appended, so a second SortExpressions element adds to the
                // sort keys of the first instead of replacing them.
                var sorting = ReadElement<SortByCollection>("SortExpressions", reader);
                tablix.Sorting.AddRange(sorting ?? Enumerable.Empty<SortBy>());
                break;
            case "CustomProperties":
                ReadCustomProperties(tablix.CustomProperties, reader);
                break;
            case "KeepTogether":
                tablix.KeepTogether = EnumReader.Read(reader, tablix.KeepTogether);
                break;
            case "LinkToChild":
                tablix.LinkToChild = reader.ReadString();
                break;
            case "NoRowsMessage":
                tablix.NoRows = ReadOptionalString(reader);
                break;
            case "PageBreak":
                tablix.PageBreak = ReadElement<PageBreak>("PageBreak", reader);
                break;
            case "PageBreakAtEnd":
                tablix.PageBreakAtEnd = EnumReader.Read(reader, tablix.PageBreakAtEnd);
                break;
            case "PageBreakAtStart":
                tablix.PageBreakAtStart = EnumReader.Read(reader, tablix.PageBreakAtStart);
                break;
            case "TopMargin":
                tablix.TopMargin = ReadLength(reader, 0, 160);
                break;
            case "LeftMargin":
                tablix.LeftMargin = ReadLength(reader, 0, 160);
                break;
            case "RightMargin":
                tablix.RightMargin = ReadLength(reader, 0, 160);
                break;
            case "BottomMargin":
                tablix.BottomMargin = ReadLength(reader, 0, 160);
                break;
            case "CanScroll":
                tablix.CanScroll = EnumReader.Read(reader, tablix.CanScroll);
                break;
            case "BandLayoutOptions":
                tablix.BandLayoutOptions = ReadElement<BandLayoutOptions>("BandLayoutOptions", reader);
                break;
            // Unknown standard names return false, leaving the element unhandled by this method.
            default:
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reads a TablixCells element into a new list, one TablixCell per child. The lambda splits
        /// by namespace: extension elements carry the merge settings, all other elements carry the
        /// data element name, data element output and cell contents.
        /// </summary>
        ICollection<TablixCell> ReadTablixCells(XmlElementReader reader) {
            return ReadElements(reader, new List<TablixCell>(), "TablixCell",
                (m, r, s) => {
                    if (Manager.IsDDRdlExtensionNamespace(r.NamespaceURI))
                        switch (r.LocalName) {
                            case "AutoMergeMode":
                                // AutoMergeMode is read with MergePolicy.Never passed in, not the
                                // cell's current mode.
                                m.AutoMergeMode = EnumReader.ReadEnum(r, MergePolicy.Never, false);
                                break;
                            case "AutoMerge":
                                // The boolean AutoMerge only upgrades a Never mode to Always and
                                // never downgrades. Example: AutoMerge True on a cell whose mode
                                // is Never gives Always; True after AutoMergeMode already set
                                // another policy keeps that policy; False leaves the mode as it
                                // is. An AutoMergeMode element read after AutoMerge overwrites
                                // whatever AutoMerge set.
                                m.AutoMergeMode = r.ReadBool() && m.AutoMergeMode == MergePolicy.Never ? MergePolicy.Always : m.AutoMergeMode;
                                break;
                            default:
                                return false;
                        }
                    else
                        switch (r.LocalName) {
                            case "DataElementName":
                                m.DataElementName = r.ReadString();
                                break;
                            case "DataElementOutput":
                                m.DataElementOutput = EnumReader.ReadEnum(r, m.DataElementOutput, false);
                                break;
                            case "CellContents":
                                m.CellContents = ReadCellContents(r);
                                break;
                            default:
                                return false;
                        }

                    return true;
                },
                null, false
            );
        }
        /// <summary>
        /// Reads the TablixRows element into a new list; each row takes its Height and appends the
        /// cells from its TablixCells child, so cells keep their document order within the row.
        /// </summary>
        ICollection<TablixRow> ReadTablixRows(XmlElementReader reader) {
            return ReadElements(reader, new List<TablixRow>(), "TablixRow",
                (m, r, s) => {
                    switch (r.LocalName) {
                        case "Height":
                            m.Height = ReadLength(r, 0, 160);
                            break;
                        case "TablixCells":
                            m.TablixCells.AddRange(ReadTablixCells(r));
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                null, false
            );
        }
        /// <summary>
        /// Walks TablixCornerRows by hand with three nested ReadNextChild loops instead of
        /// ReadElements: the outer loop visits each child of the element the reader is on, the
        /// middle loop each child of a TablixCornerRow, and the inner loop each child of a
        /// TablixCornerCell. The outer loop does not test the child's name, so every child becomes
        /// a row.
        /// </summary>
        List<TablixCornerRow> ReadTablixCornerRows(XmlElementReader reader)
        {
            Manager.RegisterVerbose("Begin Read" + reader.LocalName);
            // The element name is captured before the loops move the reader, so the outer loop and
            // the closing log entry both use the TablixCornerRows name rather than the node the
            // reader has reached by then.
            var tablixCornerRowName = reader.LocalName;
            var tablixCornerRowCollections = new List<TablixCornerRow>();
            while (ReadNextChild(reader, tablixCornerRowName))
            {
                var tablixCornerRows = new TablixCornerRow();
                while (ReadNextChild(reader, "TablixCornerRow"))
                {
                    // A cell object is created for every child of the row and added even when it
                    // has no CellContents child, so an empty TablixCornerCell still occupies its
                    // position in the row.
                    var tablixCornerCell = new TablixCornerCell();
                    while (ReadNextChild(reader, "TablixCornerCell"))
                    {
                        // Only CellContents is read from a corner cell; any other child is logged
                        // as a warning and not stored on the cell.
                        if (reader.LocalName == "CellContents")
                            tablixCornerCell.CellContents = ReadCellContents(reader);
                        else
                            Manager.RegisterWarning("Unexpected node for TablixCornerCell: {0},", reader.LocalName);
                    }
                    tablixCornerRows.TablixCornerCell.Add(tablixCornerCell);
                }
                tablixCornerRowCollections.Add(tablixCornerRows);
            }
            Manager.RegisterVerbose("End Read" + tablixCornerRowName);
            return tablixCornerRowCollections;
        }
        /// <summary>
        /// Reads a TablixMembers element into a new list; the TablixMembers case calls this method
        /// again, so member trees of any depth are rebuilt, with each level's members appended to
        /// their parent member.
        /// </summary>
        ICollection<TablixMember> ReadTablixMembers(XmlElementReader reader) {
            return ReadElements(reader, new List<TablixMember>(), "TablixMember",
                (m, r, s) => {

                    switch (r.LocalName) {

                        case "Visibility":
                            m.Visibility = ReadElement<Visibility>("Visibility", r);
                            break;
                        case "TablixHeader":
                            m.TablixHeader = ReadTablixHeader(r);
                            // The header is linked back to the member that owns it as soon as it
                            // has been read.
                            m.TablixHeader.Parent = m;
                            break;
                        case "TablixMembers":
                            m.TablixMembers.AddRange(ReadTablixMembers(r));
                            break;
                        case "Group":
                            m.Grouping = ReadElement<Grouping>("Grouping", r);
                            break;
                        case "SortExpressions":
                            var sorting = ReadElement<SortByCollection>("SortExpressions", r);
                            m.Sorting.AddRange(sorting ?? Enumerable.Empty<SortBy>());
                            break;
                        case "FixedData":
                            m.FixedData = EnumReader.Read(r, m.FixedData);
                            break;
                        case "RepeatOnNewPage":
                            m.RepeatOnNewPage = EnumReader.Read(r, m.RepeatOnNewPage);
                            break;
                        case "KeepTogether":
                            m.KeepTogether = EnumReader.Read(r, m.KeepTogether);
                            break;
                        case "CustomProperties":
                            ReadCustomProperties(m.CustomProperties, r);
                            break;
                        case "HideIfNoRows":
                            m.HideIfNoRows = EnumReader.Read(r, m.HideIfNoRows);
                            break;
                        case "DataElementName":
                            m.DataElementName = r.ReadString();
                            break;
                        case "DataElementOutput":
                            m.DataElementOutput = EnumReader.ReadEnum(r, m.DataElementOutput, false);
                            break;
                        case "KeepWithGroup":
                            m.KeepWithGroup = EnumReader.ReadEnum(r, m.KeepWithGroup, false);
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                null, false
            );
        }
        /// <summary>
        /// Each TablixColumn child contributes only its Width; any other element returns false.
        /// </summary>
        ICollection<TablixColumn> ReadTablixColumns(XmlElementReader reader) {
            return ReadElements(reader, new List<TablixColumn>(), "TablixColumn",
                (m, r, s) => {
                    if (r.LocalName == "Width") {
                        m.Width = ReadLength(r, 0, 160);
                    }
                    else {
                        return false;
                    }

                    return true;
                },
                null, false
            );
        }
        /// <summary>
        /// Builds a CellContents from its children. ColSpan and RowSpan are read with 1 and
        /// Int32.MaxValue as limits; every other child is taken to be a report item and requested
        /// as ReadElement&lt;ReportItem&gt; under its own element name, so a child named Textbox is
        /// requested with the name Textbox.
        /// </summary>
        CellContents ReadCellContents(XmlElementReader reader) {
            return ReadElement(reader, new CellContents(),
                (m, reader1, s) => {
                    string tag2 = reader1.LocalName;
                    if (tag2 == "ColSpan") {
                        m.ColSpan = ReadInt(reader1, 1, Int32.MaxValue);
                    }                    
                    else if (tag2 =="RowSpan") {
                        m.RowSpan = ReadInt(reader1, 1, Int32.MaxValue);
                    }
                    else {
                        var reportItem = ReadElement<ReportItem>(reader1.LocalName, reader1);
                        // When the report item read returns null, an error naming the element is
                        // logged and the element is skipped so reading continues with the next
                        // child. The lambda returns true in every branch, so each child counts as
                        // handled; with several report item children, each successful one replaces
                        // ReportItem and the last one remains.
                        if (reportItem == null) {
                            Manager.RegisterError("ReportItem deserialization failed for element: [{0}].",
                                NamespaceURI + ":" + reader1.LocalName);
                            reader1.Skip();
                        } else {
                            m.ReportItem = reportItem;
                            // The report item's Parent is set to the CellContents that now holds
                            // it.
                            reportItem.Parent = m;
                        }                                                                                                            
                    }

                    return true;
                },
                null
            );
        }
        /// <summary>
        /// Reads the Size and CellContents of a header. CellContents is read through the callback's
        /// surrogate argument cast to TablixSerializer, so that argument must be of this type, or
        /// the cast throws InvalidCastException.
        /// </summary>
        TablixHeader ReadTablixHeader(XmlElementReader reader)
        {
            return ReadElement(reader, new TablixHeader(),
                (m, r, s) => {

                    switch (r.LocalName) {
                        case "Size":
                            m.Size = ReadLength(r, 0, 160);
                            break;                        
                        case "CellContents":
                            m.CellContents = ((TablixSerializer)s).ReadCellContents(r);
                            break;                      
                        default:
                            return false;
                    }

                    return true;
                },
                null
            );
        }
        /// <summary>
        /// Reads a TablixCorner whose only recognized child, TablixCornerRows, is parsed by the
        /// hand-written loops in ReadTablixCornerRows.
        /// </summary>
        TablixCorner ReadTablixCorner(XmlElementReader reader)
        {
            return ReadElement(reader, new TablixCorner(),
                (m, r, s) => {
                    if (r.LocalName == "TablixCornerRows") {
                        m.TablixCornerRows.AddRange(ReadTablixCornerRows(r));
                    } else {
                        return false;
                    }

                    return true;
                },
                null
            );
        }
        /// <summary>
        /// Fills the TablixBody passed in rather than creating one; columns and rows are appended,
        /// so anything already in the body stays ahead of what is read.
        /// </summary>
        void ReadTablixBody(XmlElementReader reader, TablixBody tablixBody) {
            ReadElement(reader, tablixBody,
                (m, r, s) => {

                    switch (r.LocalName) {
                        case "TablixColumns":
                            m.TablixColumns.AddRange(ReadTablixColumns(r));
                            break;
                        case "TablixRows":
                            m.TablixRows.AddRange(ReadTablixRows(r));
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                null
             );
        }
        /// <summary>
        /// Serves both the column and the row hierarchy; it appends the members read from the
        /// TablixMembers child to the hierarchy passed in.
        /// </summary>
        void ReadTablixHierarchy(XmlElementReader reader, TablixHierarchy tablixHierarchy) {
            ReadElement(reader, tablixHierarchy,
                (m, r, s) => {
                    if (r.LocalName == "TablixMembers") {
                        m.TablixMembers.AddRange(((TablixSerializer)s).ReadTablixMembers(r));
                    } else {
                        return false;
                    }

                    return true;
                },
                null
             );
        }

        /// <summary>
        /// Writes the Tablix in a fixed element order: corner, body, both hierarchies, scalar
        /// settings, common report item elements, position and size, extension elements, style,
        /// margins and the remaining options. Most scalar properties are written only when they
        /// differ from Manager.Defaults, so a property at its default produces no element.
        /// </summary>
        protected override void OnWrite(XmlWriter writer, Tablix tablix) {
            // A null Tablix writes nothing, and this check runs before tablix.Name is used; a
            // Tablix whose Name is empty is also skipped, so no Tablix element is written without
            // a Name attribute.
            if (tablix == null) {
                Manager.RegisterVerbose("Tablix object passed in is null or contains no name.");
                return;
            }
            if (tablix.Name.Length == 0) {
                Manager.RegisterVerbose("Tablix object passed in is null or contains no name.");
                return;
            }
            writer.WriteStartElement("Tablix");
            writer.WriteAttributeString("Name", tablix.Name);
            WriteTablixCorner(tablix.TablixCorner, writer);
            WriteTablixBody(tablix.TablixBody, writer);
            // Both hierarchy elements are written every time, even when WriteTablixMembers writes
            // nothing for an empty member list, which leaves an empty TablixColumnHierarchy or
            // TablixRowHierarchy element.
            writer.WriteStartElement("TablixColumnHierarchy");
            WriteTablixMembers(tablix.TablixColumnHierarchy.TablixMembers, writer);
            writer.WriteEndElement();
            writer.WriteStartElement("TablixRowHierarchy");
            WriteTablixMembers(tablix.TablixRowHierarchy.TablixMembers, writer);
            writer.WriteEndElement();
            // LayoutDirection is written only when it is not LTR, as the enum name upper-cased
            // with the invariant culture so the text does not depend on the current culture.
            if (tablix.LayoutDirection != LayoutDirection.LTR)
                writer.WriteElementString("LayoutDirection", tablix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));
            if (tablix.GroupsBeforeRowHeaders != Manager.Defaults.GroupsBeforeRowHeadersDefault)
                writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(tablix.GroupsBeforeRowHeaders));
            if (tablix.RepeatColumnHeaders != Manager.Defaults.RepeatColumnHeadersDefault)
                writer.WriteElementString("RepeatColumnHeaders", XmlConvert.ToString(tablix.RepeatColumnHeaders));
            if (tablix.RepeatToFill != Manager.Defaults.RepeatToFillDefault)
                writer.WriteElementString("RepeatToFill", XmlConvert.ToString(tablix.RepeatToFill));
            if (tablix.RepeatRowHeaders != Manager.Defaults.RepeatRowHeadersDefault)
                writer.WriteElementString("RepeatRowHeaders", XmlConvert.ToString(tablix.RepeatRowHeaders));
            if (tablix.FrozenRows != Manager.Defaults.FrozenRowsDefault)
                writer.WriteElementString("FrozenRows", XmlConvert.ToString(tablix.FrozenRows));
            if (tablix.FrozenColumns != Manager.Defaults.FrozenColumnsDefault)
                writer.WriteElementString("FrozenColumns", XmlConvert.ToString(tablix.FrozenColumns));
            if (tablix.FixedColumnHeaders != Manager.Defaults.FixedColumnHeadersDefault)
                writer.WriteElementString("FixedColumnHeaders", XmlConvert.ToString(tablix.FixedColumnHeaders));
            if (tablix.FixedRowHeaders != Manager.Defaults.FixedRowHeadersDefault)
                writer.WriteElementString("FixedRowHeaders", XmlConvert.ToString(tablix.FixedRowHeaders));
            if (tablix.OmitBorderOnPageBreak != Manager.Defaults.OmitBorderOnPageBreakDefault)
                writer.WriteElementString("OmitBorderOnPageBreak", XmlConvert.ToString(tablix.OmitBorderOnPageBreak));
            // KeepTogether is written only when true, so a false value never produces an element.
            if (tablix.KeepTogether)
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablix.KeepTogether));
            // NoRowsMessage is compared with ExpressionInfo.EmptyString and written through its
            // string conversion.
            if (tablix.NoRows != ExpressionInfo.EmptyString) writer.WriteElementString("NoRowsMessage", (string)tablix.NoRows);
            WriteCommonElements(writer, tablix);
            // PageBreak is written only when its BreakLocation differs from the default; other
            // PageBreak settings alone do not cause it to be written.
            if (tablix.PageBreak.BreakLocation != Manager.Defaults.PageBreakDefault)
                WriteElement(tablix.PageBreak, "PageBreak", writer);
            // These two go through the predicate overload of WriteElement, with NotEqualTo
            // building the comparison against each default.
            WriteElement(writer, "PageBreakAtEnd", tablix.PageBreakAtEnd, NotEqualTo(Manager.Defaults.PageBreakAtEndDefault));
            WriteElement(writer, "PageBreakAtStart", tablix.PageBreakAtStart, NotEqualTo(Manager.Defaults.PageBreakAtStartDefault));
            if (tablix.Filters != null && tablix.Filters.Count > 0)
                WriteElement(tablix.Filters, "Filters", writer);
            if (tablix.Sorting.Count > 0)
                WriteElement(tablix.Sorting, "SortExpressions", writer);
            if (tablix.ActionInfo != null)
                WriteElement(tablix.ActionInfo, "ActionInfo", writer);
            // Top, Left, Height and Width are each written only when GetSurrogatePropertyIgnore
            // returns false for this Tablix. Top and Left also need a nonzero twips value, so a
            // position of 0 is omitted, while Height and Width are written whenever defined and
            // valid, zero included.
            if (!ElementSerializerBase.GetSurrogatePropertyIgnore(tablix)) { 
            if(tablix.Top.IsUndefined == false && tablix.Top.IsValid && tablix.Top.ToTwips() != 0)
                writer.WriteElementString("Top", (string)tablix.Top);
            }
            if (!ElementSerializerBase.GetSurrogatePropertyIgnore(tablix)) { 
            if (tablix.Left.IsUndefined == false && tablix.Left.IsValid && tablix.Left.ToTwips() != 0)
                writer.WriteElementString("Left", (string)tablix.Left);
            }
            if (!ElementSerializerBase.GetSurrogatePropertyIgnore(tablix)) { 
            if (tablix.Height.IsUndefined == false && tablix.Height.IsValid) {
                writer.WriteElementString("Height", (string)tablix.Height);
             }

            }            
            if (!ElementSerializerBase.GetSurrogatePropertyIgnore(tablix)) {
            if (tablix.Width.IsUndefined == false && tablix.Width.IsValid) {
                writer.WriteElementString("Width", (string)tablix.Width);
                }
            }
            if (tablix.ZIndex != Manager.Defaults.ZIndexDefault)
                writer.WriteElementString("ZIndex", XmlConvert.ToString(tablix.ZIndex));
            WriteElement(tablix.Visibility, "Visibility", writer);
            WriteElement(writer, "ToolTip", tablix.ToolTip, IsNotEmpty);
            WriteElement(writer, "DocumentMapLabel", tablix.Label, IsNotEmpty);
            WriteElement(writer, "LinkToChild", tablix.LinkToChild, IsNotNullOrEmpty);
            WriteElement(writer, "Bookmark", tablix.Bookmark, IsNotEmpty);
            if (tablix.CustomProperties.Count > 0)
                WriteElement(tablix.CustomProperties, "CustomProperties", writer);
            // DataElementName is omitted when empty or equal to the Tablix Name. Example: Name
            // Table1 with DataElementName Table1 writes nothing; DataElementName Sales writes the
            // element.
            if (tablix.DataElementName.Length > 0 && tablix.DataElementName != tablix.Name)
                writer.WriteElementString("DataElementName", tablix.DataElementName);
            if (tablix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", tablix.DataElementOutput.ToString());
            // Extension properties are written with the dd prefix in the RDL extension namespace;
            // NewSection, FixedHeight and FixedWidth get that namespace from
            // NamespaceHelper2.RdlExtensionNs, OverflowName and LayerName from
            // Manager.GetNamespaceUri.
            if (tablix.NewSection != Manager.Defaults.NewSectionDefault)
                writer.WriteElementString("dd", "NewSection", NamespaceHelper2.RdlExtensionNs(Manager), XmlConvert.ToString(tablix.NewSection));

            if (tablix.FixedHeight.IsUndefined == false && tablix.FixedHeight.IsValid) {
                    writer.WriteElementString("dd", "FixedHeight", NamespaceHelper2.RdlExtensionNs(Manager), (string)tablix.FixedHeight);
                }
            if (tablix.FixedWidth.IsUndefined == false && tablix.FixedWidth.IsValid)
                    writer.WriteElementString("dd", "FixedWidth", NamespaceHelper2.RdlExtensionNs(Manager), (string)tablix.FixedWidth);
            if (!String.IsNullOrEmpty(tablix.OverflowName))
                writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), tablix.OverflowName);
            WriteElement(tablix.Style, "Style", writer);
            if (tablix.Custom.InnerXML.Length > 0)
                WriteElement(tablix.Custom, "Custom", writer);
            // Each margin is compared with a Length converted from a null string and then skipped
            // when it converts to zero twips, so only nonzero margins appear in the output.
            if (tablix.LeftMargin != (Length)(string)null) 
                if (tablix.LeftMargin.ToTwips() != 0)
                    writer.WriteElementString("LeftMargin", (string)tablix.LeftMargin);
            if (tablix.TopMargin != (Length)(string)null)
                if (tablix.TopMargin.ToTwips() != 0)
                    writer.WriteElementString("TopMargin", (string)tablix.TopMargin);
            if (tablix.RightMargin != (Length)(string)null)
                if (tablix.RightMargin.ToTwips() != 0)
                    writer.WriteElementString("RightMargin", (string)tablix.RightMargin);
            if (tablix.BottomMargin != (Length)(string)null)
                if (tablix.BottomMargin.ToTwips() != 0)
                    writer.WriteElementString("BottomMargin", (string)tablix.BottomMargin);
            if (tablix.BandLayoutOptions != null)
                WriteElement(tablix.BandLayoutOptions, "BandLayoutOptions", writer);
            if (tablix.CanScroll != Manager.Defaults.CanScrollDefault)
                writer.WriteElementString("CanScroll", XmlConvert.ToString(tablix.CanScroll));
            // LayerName is omitted when null, empty or equal to default ignoring case, so Default
            // and DEFAULT are dropped as well.
            if(!string.IsNullOrEmpty(tablix.LayerName))
                if (!string.Equals(tablix.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                    writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), tablix.LayerName);
            writer.WriteEndElement();        
        }
        /// <summary>
        /// Writes columns, then rows, inside TablixBody. A null body is logged and writes nothing,
        /// while a body with no columns or rows still produces an empty TablixBody element, because
        /// the helpers skip only their own elements.
        /// </summary>
        void WriteTablixBody(TablixBody tablixBody, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixBody");
            if (tablixBody == null)
            {
                Manager.RegisterVerbose("TablixBody object passed in is null or empty");
                return;
            }
                writer.WriteStartElement("TablixBody");
                WriteTablixColumns(tablixBody.TablixColumns, writer);
                WriteTablixRows(tablixBody.TablixRows, writer);               
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteTablixBody");
        }
        /// <summary>
        /// Writes the report item first, through the surrogate Manager finds for that item, then
        /// ColSpan and RowSpan when they differ from the defaults. If no surrogate is found the
        /// item is left out with no log entry, but the CellContents element and its spans are still
        /// written.
        /// </summary>
        void WriteCellContents(CellContents cellContents, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteCellContents");
            if (cellContents == null)
            {
                Manager.RegisterVerbose("CellContents object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("CellContents");
            if (cellContents.ReportItem != null) {
                var surogate = Manager.Surrogates.GetSurrogate(cellContents.ReportItem);
                if (surogate != null) surogate.Write(cellContents.ReportItem, writer);
            }

            if (cellContents.ColSpan != Manager.Defaults.ColSpanDefault)
                writer.WriteElementString("ColSpan", XmlConvert.ToString(cellContents.ColSpan));
            if (cellContents.RowSpan != Manager.Defaults.RowSpanDefault)
                writer.WriteElementString("RowSpan", XmlConvert.ToString(cellContents.RowSpan));
 
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteCellContents");
        }
        void WriteTablixHeader(TablixHeader tablixHeader, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixHeader");
            if (tablixHeader == null)
            {
                Manager.RegisterVerbose("TablixHeader object passed in is null or empty");
                return;
            }

            writer.WriteStartElement("TablixHeader");
            // Size is written every time through the Length string conversion, with no default
            // check.
            writer.WriteElementString("Size", (string)tablixHeader.Size);
            WriteCellContents(tablixHeader.CellContents, writer);
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixHeader");
        }

        /// <summary>
        /// Writes nothing when the corner is null or has no rows. Otherwise it nests TablixCorner,
        /// TablixCornerRows and one TablixCornerRow per row; the two end calls after the loop close
        /// TablixCornerRows and then TablixCorner, matching the two start calls.
        /// </summary>
        void WriteTablixCorner(TablixCorner tablixCorner, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCorner");
            if (tablixCorner == null || tablixCorner.TablixCornerRows.Count == 0)
            {
                Manager.RegisterVerbose("TablixCorner object passed in is null or empty");
                return;
            }

            writer.WriteStartElement("TablixCorner");
            writer.WriteStartElement("TablixCornerRows");
            foreach (var tablixCornerRow in tablixCorner.TablixCornerRows)
            {
                writer.WriteStartElement("TablixCornerRow");
                foreach (var tablixCornerCell in tablixCornerRow.TablixCornerCell)
                {
                    WriteTablixCornerCell(tablixCornerCell, writer);   
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCorner");
        }

        void WriteTablixCornerCell(TablixCornerCell tablixCornerCell, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCornerCell");
            if(tablixCornerCell == null)
            {
                Manager.RegisterVerbose("TablixCornerCell object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixCornerCell"); 
            WriteCellContents(tablixCornerCell.CellContents, writer);            
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCornerCell");
        }
        /// <summary>
        /// A null or empty list writes no TablixColumns element at all; each column writes only its
        /// Width, the single property ReadTablixColumns reads back.
        /// </summary>
        void WriteTablixColumns(IList<TablixColumn> tablixColumns, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixColumns");
            if (tablixColumns == null || tablixColumns.Count == 0)
            {
                Manager.RegisterVerbose("tablixColumns object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixColumns");
            foreach (TablixColumn tablixColumn in tablixColumns)
            {
                writer.WriteStartElement("TablixColumn");
                writer.WriteElementString("Width", (string)tablixColumn.Width);
                writer.WriteEndElement();
            }          
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixColumns");
        }
        /// <summary>
        /// Each row writes Height before its cells, matching the two elements ReadTablixRows
        /// accepts.
        /// </summary>
        void WriteTablixRows(TablixItems<TablixRow> tablixRows, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixRows");
            if (tablixRows == null || tablixRows.Count == 0)
            {
                Manager.RegisterVerbose("tablixRows object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixRows");
            foreach (TablixRow tablixRow in tablixRows)
            {
                writer.WriteStartElement("TablixRow");
                writer.WriteElementString("Height", (string)tablixRow.Height);               
                WriteTablixCells(tablixRow.TablixCells, writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixRows");
        }
        void WriteTablixCells(TablixItems<TablixCell> tablixCells, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCells");
            if (tablixCells == null || tablixCells.Count == 0)
            {
                Manager.RegisterVerbose("TablixCells object pass in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixCells");
            foreach (TablixCell tablixCell in tablixCells)
            {
                WriteTablixCell(tablixCell, writer);
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCells");
        }
        void WriteTablixCell(TablixCell tablixCell, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCell");
            if (tablixCell == null)
            {
                Manager.RegisterVerbose("TablixCell object passed in is null or empty");
                return;
            }

            writer.WriteStartElement("TablixCell");
            WriteCellContents(tablixCell.CellContents, writer);
            // DataElementName is written only when non-empty and not equal to
            // TablixCell.CellDataElementNameDefault, and DataElementOutput only when it differs
            // from the cell-specific default rather than the Tablix one.
            if (!string.IsNullOrEmpty(tablixCell.DataElementName) &&
                tablixCell.DataElementName != TablixCell.CellDataElementNameDefault)
                writer.WriteElementString("DataElementName", tablixCell.DataElementName);
            if (tablixCell.DataElementOutput != Manager.Defaults.TablixCellDataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", tablixCell.DataElementOutput.ToString());
             
            // Any mode other than Never writes both AutoMerge True and the explicit AutoMergeMode,
            // in that order. On reading, AutoMerge first turns a Never mode into Always and
            // AutoMergeMode then overwrites it, so a cell whose mode is Always writes True then
            // Always and is read back as Always.
            if (tablixCell.AutoMergeMode != MergePolicy.Never)
            {
                writer.WriteElementString("dd", "AutoMerge", NamespaceHelper2.RdlExtensionNs(Manager), "True");
                writer.WriteElementString("dd", "AutoMergeMode", NamespaceHelper2.RdlExtensionNs(Manager), tablixCell.AutoMergeMode.ToString());
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCell");
        }
        /// <summary>
        /// Writes one TablixMember per item and calls itself for each member's children, so the
        /// nested TablixMembers element sits inside its parent TablixMember, after the header. An
        /// empty or null list writes nothing, which ends the recursion at leaf members.
        /// </summary>
        void WriteTablixMembers(TablixItems<TablixMember> tablixMembers, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixMembers");
            if (tablixMembers == null || tablixMembers.Count == 0)
            {
                Manager.RegisterVerbose("TablixMembers object pass in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixMembers");
            foreach (TablixMember tablixMember in tablixMembers)
            {
                writer.WriteStartElement("TablixMember");

                if (tablixMember.Grouping != null)
                    WriteElement(tablixMember.Grouping, "Grouping", writer);
                if (tablixMember.Sorting != null)
                    WriteElement(tablixMember.Sorting, "SortExpressions", writer);
                WriteTablixHeader(tablixMember.TablixHeader, writer);
                WriteTablixMembers(tablixMember.TablixMembers, writer);
                if (tablixMember.CustomProperties.Count > 0)
                    WriteElement(tablixMember.CustomProperties, "CustomProperties", writer);
                if (tablixMember.FixedData != Manager.Defaults.FixedDataDefault)
                    writer.WriteElementString("FixedData", XmlConvert.ToString(tablixMember.FixedData));
                WriteElement(tablixMember.Visibility, "Visibility", writer);
                if (tablixMember.HideIfNoRows != Manager.Defaults.HideIfNoRowsDefault)
                    writer.WriteElementString("HideIfNoRows", XmlConvert.ToString(tablixMember.HideIfNoRows));
                if (tablixMember.KeepWithGroup != Manager.Defaults.KeepWithGroupDefault)
                    writer.WriteElementString("KeepWithGroup", tablixMember.KeepWithGroup.ToString());
                if (tablixMember.RepeatOnNewPage != Manager.Defaults.RepeatOnNewPageDefault)
                    writer.WriteElementString("RepeatOnNewPage", XmlConvert.ToString(tablixMember.RepeatOnNewPage));
                // A member's DataElementName is written whenever it is non-empty, with no
                // comparison against a default or the member's name.
                if (!string.IsNullOrEmpty(tablixMember.DataElementName))
                    writer.WriteElementString("DataElementName", tablixMember.DataElementName);
                if (tablixMember.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                    writer.WriteElementString("DataElementOutput", tablixMember.DataElementOutput.ToString());
                // KeepTogether is written only when true, as at the Tablix level.
                if (tablixMember.KeepTogether)
                    writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablixMember.KeepTogether));
                writer.WriteEndElement();
                
            }            
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixMembers");
        }
        /// <summary>
        /// Reads custom properties through the surrogate Manager returns for the CustomProperties
        /// name in Manager.NamespaceUri. If none is found the method returns before reading
        /// anything, so the properties collection stays unchanged.
        /// </summary>
        void ReadCustomProperties(CustomPropertyDefinitionCollection properties, XmlElementReader reader) {
            ElementSerializerBase customPropertySurrogate = Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri);
            if (customPropertySurrogate == null)
                return;

            // The target collection is pushed onto Manager.Context immediately before Read, so it
            // is the most recently pushed context entry while the surrogate reads.
            Manager.Context.Push(properties);           
            customPropertySurrogate.Read(reader);            
        }
    }
}

/*
 * Converts a Tablix data region between its XML form and the in-memory Tablix object model.
 * Reading starts in ReadContent, which sends each child element first to the shared data region
 * reader, then to the extension-namespace names, then to the Tablix names. From there it descends
 * through private readers for the corner, body, row and column hierarchies, cells and cell
 * contents, and report items inside cells go to surrogates chosen by element name. Writing starts
 * in WriteContent, which emits the corner, the body and both hierarchies first, then optional
 * properties, most of them skipped when they equal the matching entry in Manager.Defaults. Nested
 * members and cell report items recurse through the same methods on both paths. Custom properties
 * are read by pushing the target collection onto the shared Manager.Context before the custom
 * property surrogate runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using NamespaceUriIdentifier = GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Serializer for Tablix objects. Each private reader configures the inherited
    /// ReadNamedSerializable or ReadCollection helpers with a per-element callback. A callback
    /// returns true when it consumed the current element and false when it did not recognise it.
    /// </summary>
    internal sealed class TablixSerializer : DataRegionSerializer<Tablix>
    {
        /// <summary>
        /// The base receives the manager returned by Fork2008 rather than the one passed in,
        /// together with "Tablix" as the element name, so every Manager reference in this class
        /// uses that returned instance.
        /// </summary>
        public TablixSerializer(RdlManager manager)
            : base(manager.Fork2008(), "Tablix")
        {}

        /// <summary>
        /// Reads the children of a Tablix element into the given object. The second callback passed
        /// below reads the Name attribute, and the first handles each child element in turn.
        /// </summary>
        protected override void ReadContent(ReportXmlReader reader, Tablix tablix)
        {
            ReadNamedSerializable(reader, tablix,
                (t, r, surr) =>
                {
                    // Elements shared by all data regions are tried first. Only elements this call
                    // does not take fall through to the Tablix-specific checks below.
                    if (ReadDataRegionElement(t, r, surr))
                    {
                        return true;
                    }
                    // Elements in the extension namespace are matched only against these four
                    // names. Any other extension element returns false instead of falling through
                    // to the standard switch, so an extension element with a standard local name
                    // is never read as a Tablix property.
                    if (surr.Manager.IsDDRdlExtensionNamespace(r.NamespaceURI))
                    {
                        switch (r.LocalName)
                        {
                            case "LayerName":
                                tablix.LayerName = r.ReadString();
                                return true;
                            case "OverflowName":
                                tablix.OverflowName = r.ReadString();
                                return true;
                            case "FixedHeight":
                                // Both fixed sizes, the four margins, row heights, column widths
                                // and header sizes in this file all pass the same 0 and 160 bounds
                                // to ReadLength.
                                tablix.FixedHeight = ReadLength(r, 0, 160);
                                return true;
                            case "FixedWidth":
                                tablix.FixedWidth = ReadLength(r, 0, 160);
                                return true;
                            default:
                                return false;
                        }
                    }
                    // Elements outside the extension namespace. The default branch returns false,
                    // which leaves an unknown element to whoever invoked this callback.
                    switch (r.LocalName)
                    {
                        case "ActionInfo":
                            tablix.ActionInfo = ReadSurrogate<ActionInfo>("ActionInfo", r);
                            return true;
                        case "TablixCorner":
                            // The corner is replaced with a freshly read object. The body and both
                            // hierarchies below are instead filled into the objects the Tablix
                            // already holds.
                            tablix.TablixCorner = ReadTablixCorner(r);
                            return true;
                        case "TablixBody":
                            // ReadTablixBody fills the existing body in place, so nothing is
                            // assigned here.
                            ReadTablixBody(r, tablix.TablixBody);
                            return true;
                        case "TablixColumnHierarchy":
                            ReadTablixHierarchy(r, tablix.TablixColumnHierarchy);
                            return true;
                        case "TablixRowHierarchy":
                            ReadTablixHierarchy(r, tablix.TablixRowHierarchy);
                            return true;
                        case "LayoutDirection":
                            tablix.LayoutDirection = ReaderExtensions.ReadEnum(r, tablix.LayoutDirection, true);
                            return true;
                        case "GroupsBeforeRowHeaders":
                            // GroupsBeforeRowHeaders, FrozenRows and FrozenColumns accept any
                            // non-negative integer, from 0 up to int.MaxValue.
                            tablix.GroupsBeforeRowHeaders = ReadInteger(r, 0, int.MaxValue);
                            return true;
                        case "RepeatColumnHeaders":
                            tablix.RepeatColumnHeaders = ReaderExtensions.Read(r, tablix.RepeatColumnHeaders);
                            return true;
                        case "FixedColumnHeaders":
                            tablix.FixedColumnHeaders = ReaderExtensions.Read(r, tablix.FixedColumnHeaders);
                            return true;
                        case "RepeatRowHeaders":
                            tablix.RepeatRowHeaders = ReaderExtensions.Read(r, tablix.RepeatRowHeaders);
                            return true;
                        case "FixedRowHeaders":
                            tablix.FixedRowHeaders = ReaderExtensions.Read(r, tablix.FixedRowHeaders);
                            return true;
                        case "RepeatToFill":
                            tablix.RepeatToFill = ReaderExtensions.Read(r, tablix.RepeatToFill);
                            return true;
                        case "FrozenRows":
                            tablix.FrozenRows = ReadInteger(r, 0, int.MaxValue);
                            return true;
                        case "FrozenColumns":
                            tablix.FrozenColumns = ReadInteger(r, 0, int.MaxValue);
                            return true;
                        case "OmitBorderOnPageBreak":
                            tablix.OmitBorderOnPageBreak = ReaderExtensions.Read(r, tablix.OmitBorderOnPageBreak);
                            return true;
                        case "SortExpressions":
                            // A null result from the surrogate becomes an empty sequence, so
                            // AddRange never receives null. Entries are appended, so two
                            // SortExpressions elements combine into one list in document order.
                            var sortingList = ReadSurrogate<SortByCollection>("SortExpressions", r);
                            tablix.Sorting.AddRange((IEnumerable<SortBy>)sortingList ?? Enumerable.Empty<SortBy>());
                            return true;
                        case "CustomProperties":
                            // Custom properties go into the Tablix's existing collection through
                            // the shared context; see ReadCustomProperties.
                            ReadCustomProperties(tablix.CustomProperties, r);
                            return true;
                        case "KeepTogether":
                            tablix.KeepTogether = ReaderExtensions.Read(r, tablix.KeepTogether);
                            return true;
                        case "LinkToChild":
                            tablix.LinkToChild = r.ReadString();
                            return true;
                        case "NoRowsMessage":
                            // The NoRowsMessage element is stored in the NoRows property.
                            // WriteContent writes NoRows back under the NoRowsMessage name.
                            tablix.NoRows = ReadExpression(r);
                            return true;
                        case "PageBreak":
                            tablix.PageBreak = ReadSurrogate<PageBreak>("PageBreak", r);
                            return true;
                        case "PageBreakAtEnd":
                            tablix.PageBreakAtEnd = ReaderExtensions.Read(r, tablix.PageBreakAtEnd);
                            return true;
                        case "PageBreakAtStart":
                            tablix.PageBreakAtStart = ReaderExtensions.Read(r, tablix.PageBreakAtStart);
                            return true;
                        case "TopMargin":
                            tablix.TopMargin = ReadLength(r, 0, 160);
                            return true;
                        case "LeftMargin":
                            tablix.LeftMargin = ReadLength(r, 0, 160);
                            return true;
                        case "RightMargin":
                            tablix.RightMargin = ReadLength(r, 0, 160);
                            return true;
                        case "BottomMargin":
                            tablix.BottomMargin = ReadLength(r, 0, 160);
                            return true;
                        case "CanScroll":
                            tablix.CanScroll = ReaderExtensions.Read(r, tablix.CanScroll);
                            return true;
                        case "BandLayoutOptions":
                            tablix.BandLayoutOptions = ReadSurrogate<BandLayoutOptions>("BandLayoutOptions", r);
                            return true;
                        default:
                            return false;
                    }
                },
                (t, r) => t.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// Reads each TablixCell child into a new list. For each cell the callback checks the
        /// extension namespace first, then the standard names.
        /// </summary>
        private ICollection<TablixCell> ReadTablixCells(ReportXmlReader reader)
        {
            return ReadCollection(reader, new List<TablixCell>(), "TablixCell",
                (tablixCell, r, surr) =>
                {
                    if (Manager.IsDDRdlExtensionNamespace(r.NamespaceURI))
                    {
                        switch (r.LocalName)
                        {
                            case "AutoMergeMode":
                                // AutoMergeMode is read with MergePolicy.Never as the fallback and
                                // overwrites whatever an earlier AutoMerge element set.
                                tablixCell.AutoMergeMode = ReaderExtensions.ReadEnum(r, MergePolicy.Never, false);
                                return true;
                            case "AutoMerge":
                                // AutoMerge only moves a cell from Never to Always. A true value
                                // arriving after AutoMergeMode set another policy keeps that
                                // policy, and false never changes the mode. WriteTablixCell emits
                                // AutoMerge True before AutoMergeMode, so reading it back first
                                // sets Always from Never, then the AutoMergeMode element replaces
                                // it with the written value.
                                tablixCell.AutoMergeMode = r.ReadBool() &&
                                                           tablixCell.AutoMergeMode == MergePolicy.Never
                                    ? MergePolicy.Always : tablixCell.AutoMergeMode;
                                return true;
                        }
                        // Any other extension element is reported as unrecognised and is not tried
                        // against the standard names.
                        return false;
                    }

                    switch (r.LocalName)
                    {
                        case "DataElementName":
                            tablixCell.DataElementName = r.ReadString();
                            return true;
                        case "DataElementOutput":
                            tablixCell.DataElementOutput = ReaderExtensions.ReadEnum(r, tablixCell.DataElementOutput, false);
                            return true;
                        case "CellContents":
                            // Cell contents use the same reader that serves header and corner
                            // cells.
                            tablixCell.CellContents = ReadTablixCellCellContents(r);
                            return true;
                        default:
                            return false;
                    }
                }, null, false);
        }

        /// <summary>
        /// Reads each TablixRow with its height and cells. A row's cells are appended to its
        /// existing TablixCells collection.
        /// </summary>
        private ICollection<TablixRow> ReadTablixRows(ReportXmlReader reader)
        {
            return ReadCollection(reader, new List<TablixRow>(), "TablixRow",
                (tablixRow, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "Height":
                            tablixRow.Height = ReadLength(r, 0, 160);
                            return true;
                        case "TablixCells":
                            tablixRow.TablixCells.AddRange(ReadTablixCells(r));
                            return true;
                        default:
                            return false;
                    }
                }, null, false);
        }

        /// <summary>
        /// Reads corner rows by walking the XML directly instead of using ReadCollection. Three
        /// nested loops on HasChildElementBefore step through the rows, the cells inside each row
        /// and the children of each cell, creating a new row or cell object on every pass.
        /// </summary>
        private List<TablixCornerRow> ReadTablixCornerRows(ReportXmlReader reader)
        {
            Manager.RegisterVerbose("Begin Read" + reader.LocalName);
            // The outer loop uses the name of the element the reader is on when called, so any
            // element name works here. The closing verbose message reuses this captured name.
            var tablixCornerRows = reader.LocalName;
            var tablixCornerRowsList = new List<TablixCornerRow>();
            while (HasChildElementBefore(reader, tablixCornerRows))
            {
                var tablixCornerRow = new TablixCornerRow();
                // Every pass of this loop creates and adds one TablixCornerCell, whatever the
                // child's element name.
                while (HasChildElementBefore(reader, "TablixCornerRow")) //read TablixCornerRow
                {
                    var tablixCornerCell = new TablixCornerCell();
                    while (HasChildElementBefore(reader, "TablixCornerCell"))
                    {
                        switch (reader.LocalName)
                        {
                            case "CellContents":
                                tablixCornerCell.CellContents = ReadTablixCellCellContents(reader);
                                break;
                            default:
                                // Children other than CellContents only produce a warning. The
                                // cell is still added to the row, possibly without contents.
                                Manager.RegisterWarning("Unexpected node for TablixCornerCell: {0},", reader.LocalName);
                                break;
                        }
                        
                    }
                    // Cells and rows are added only after their inner loops end, so both lists
                    // keep document order.
                    tablixCornerRow.TablixCornerCell.Add(tablixCornerCell);
                }
                tablixCornerRowsList.Add(tablixCornerRow);
            }
            Manager.RegisterVerbose("End Read" + tablixCornerRows);
            return tablixCornerRowsList;
        }

        /// <summary>
        /// Reads a TablixMembers element into a new list. The nested TablixMembers case calls this
        /// method again, so members can hold child members to any depth, with each level returning
        /// its own list.
        /// </summary>
        private ICollection<TablixMember> ReadTablixMembers(ReportXmlReader reader)
        {
            return ReadCollection(reader, new List<TablixMember>(), "TablixMember",
                (tablixMember, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "Group":
                            // The Group element is read through the surrogate registered under the
                            // name Grouping.
                            tablixMember.Grouping = ReadSurrogate<Grouping>("Grouping", r);
                            return true;
                        case "SortExpressions":
                            var sortingList = ReadSurrogate<SortByCollection>("SortExpressions", r);
                            tablixMember.Sorting.AddRange((IEnumerable<SortBy>)sortingList ?? Enumerable.Empty<SortBy>());
                            return true;
                        case "TablixHeader":
                            tablixMember.TablixHeader = ReadTablixHeader(r);
                            // Sets the header's Parent to the member that contains it, immediately
                            // after reading.
                            tablixMember.TablixHeader.Parent = tablixMember;
                            return true;
                        case "TablixMembers":
                            // Recursive call for the nested level. The result is appended to the
                            // member's existing child collection.
                            tablixMember.TablixMembers.AddRange(ReadTablixMembers(r));
                            return true;
                        case "CustomProperties":
                            ReadCustomProperties(tablixMember.CustomProperties, r);
                            return true;
                        case "FixedData":
                            tablixMember.FixedData = ReaderExtensions.Read(r, tablixMember.FixedData);
                            return true;
                        case "Visibility":
                            tablixMember.Visibility = ReadSurrogate<Visibility>("Visibility", r);
                            return true;
                        case "HideIfNoRows":
                            tablixMember.HideIfNoRows = ReaderExtensions.Read(r, tablixMember.HideIfNoRows);
                            return true;
                        case "RepeatOnNewPage":
                            tablixMember.RepeatOnNewPage = ReaderExtensions.Read(r, tablixMember.RepeatOnNewPage);
                            return true;
                        case "KeepWithGroup":
                            tablixMember.KeepWithGroup = ReaderExtensions.ReadEnum(r, tablixMember.KeepWithGroup, false);
                            return true;
                        case "DataElementName":
                            tablixMember.DataElementName = r.ReadString();
                            return true;
                        case "DataElementOutput":
                            tablixMember.DataElementOutput = ReaderExtensions.ReadEnum(r, tablixMember.DataElementOutput, false);
                            return true;
                        case "KeepTogether":
                            tablixMember.KeepTogether = ReaderExtensions.Read(r, tablixMember.KeepTogether);
                            return true;
                        default:
                            return false;
                    }
                }, null, false);
        }

        /// <summary>
        /// Columns carry only a width. Every other child element is reported back as unrecognised.
        /// </summary>
        private ICollection<TablixColumn> ReadTablixColumns(ReportXmlReader reader)
        {
            return ReadCollection(reader, new List<TablixColumn>(), "TablixColumn",
                (tablixColumn, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "Width":
                            tablixColumn.Width = ReadLength(r, 0, 160);
                            return true;
                        default:
                            return false;
                    }
                }, null, false);
        }

        /// <summary>
        /// Reads a CellContents element for body cells, corner cells and headers. ColSpan and
        /// RowSpan have a lower bound of 1, where the Tablix integers use 0, and every other child
        /// is taken to be a report item.
        /// </summary>
        private CellContents ReadTablixCellCellContents(ReportXmlReader reader)
        {
            return ReadNamedSerializable(reader, new CellContents(),
                (cellContents, r, s) =>
                {
                    if (r.LocalName == "ColSpan")
                    {
                        cellContents.ColSpan = ReadInteger(r, 1, int.MaxValue);
                        return true;
                    }
                    switch (r.LocalName)
                    {
                        case "RowSpan":
                            cellContents.RowSpan = ReadInteger(r, 1, int.MaxValue);
                            return true;
                        default:
                            // The element's local name selects the surrogate, so the element name
                            // alone decides which report item type is created.
                            var value = ReadSurrogate<ReportItem>(r.LocalName, r);
                            if (value == null)
                            {
                                // When no report item comes back, an error is logged with the
                                // namespace and element name, and Skip consumes the element so
                                // reading continues after it. This branch still returns true, so
                                // the caller never sees the element as unrecognised.
                                Manager.RegisterError("ReportItem deserialization failed for element: [{0}].", NamespaceURI + ":" + r.LocalName);
                                // Eat the content of the unknown element
                                r.Skip();
                            }
                            else
                            {
                                // Only one report item is kept per CellContents; a later report
                                // item element replaces an earlier one. The item's Parent is
                                // linked back to these contents.
                                cellContents.ReportItem = value;
                                value.Parent = cellContents;
                            }
                            return true;
                    }
                }, null);
        }

        /// <summary>
        /// Reads a header's Size and CellContents. Any other child is left to the caller.
        /// </summary>
        private TablixHeader ReadTablixHeader(ReportXmlReader reader)
        {
            return ReadNamedSerializable(reader, new TablixHeader(),
                (tablixHeader, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "Size":
                            tablixHeader.Size = ReadLength(r, 0, 160);
                            return true;
                        case "CellContents":
                            // The surrogate argument is cast to TablixSerializer to reach its
                            // private reader, so this callback depends on ReadNamedSerializable
                            // passing a TablixSerializer.
                            tablixHeader.CellContents = ((TablixSerializer)surr).ReadTablixCellCellContents(r);
                            return true;
                        default:
                            return false;
                    }
                }, null);
        }

        /// <summary>
        /// Reads a TablixCorner whose only recognised child is TablixCornerRows, which goes to the
        /// loop-based reader above.
        /// </summary>
        private TablixCorner ReadTablixCorner(ReportXmlReader reader)
        {
            return ReadNamedSerializable(reader, new TablixCorner(),
                (tablixCorner, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "TablixCornerRows":
                            tablixCorner.TablixCornerRows.AddRange(ReadTablixCornerRows(r));
                            return true;
                        default:
                            return false;
                    }
                }, null);
        }

        /// <summary>
        /// Fills the caller's TablixBody in place. Columns and rows are appended, so existing
        /// entries remain.
        /// </summary>
        private void ReadTablixBody(ReportXmlReader reader, TablixBody tablixBody)
        {
            ReadNamedSerializable(reader, tablixBody,
                (t, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "TablixColumns":
                            t.TablixColumns.AddRange(ReadTablixColumns(r));
                            return true;
                        case "TablixRows":
                            t.TablixRows.AddRange(ReadTablixRows(r));
                            return true;
                        default:
                            return false;
                    }
                }, null);
        }

        /// <summary>
        /// Serves both row and column hierarchies. Only TablixMembers is recognised, and its
        /// members are appended to the hierarchy's existing members.
        /// </summary>
        private void ReadTablixHierarchy(ReportXmlReader reader, TablixHierarchy tablixHierarchy)
        {
            ReadNamedSerializable(reader, tablixHierarchy,
                (t, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "TablixMembers":
                            // Uses the same cast as ReadTablixHeader to reach the private member
                            // reader.
                            t.TablixMembers.AddRange(((TablixSerializer)surr).ReadTablixMembers(r));
                            return true;
                        default:
                            return false;
                    }
                }, null);
        }

        /// <summary>
        /// The order of writes below fixes the element order in the output: corner, body, column
        /// hierarchy, row hierarchy, Tablix flags, shared data region content, paging, position and
        /// size, then extension and layout elements.
        /// </summary>
        protected override void WriteContent(XmlWriter writer, Tablix tablix)
        {
            var t = tablix;
            // With no object or an empty Name nothing is written, not even an empty Tablix
            // element; only a verbose message records the skip.
            if (t == null || tablix.Name.Length == 0)
            {
                Manager.RegisterVerbose("Tablix object passed in is null or contains no name.");
                return;
            }
            writer.WriteStartElement("Tablix");

            writer.WriteAttributeString("Name", tablix.Name);

            WriteTablixCorner(tablix.TablixCorner, writer);

            WriteTablixBody(tablix.TablixBody, writer);

            // Both hierarchy elements are always written. With no members, WriteTablixMembers
            // returns early and the element stays empty.
            writer.WriteStartElement("TablixColumnHierarchy");
            WriteTablixMembers(tablix.TablixColumnHierarchy.TablixMembers, writer);
            writer.WriteEndElement();

            writer.WriteStartElement("TablixRowHierarchy");
            WriteTablixMembers(tablix.TablixRowHierarchy.TablixMembers, writer);
            writer.WriteEndElement();

            if (tablix.LayoutDirection != LayoutDirection.LTR)
            {
                // Any direction other than LTR is written as the enum name in upper case, using
                // the invariant culture.
                writer.WriteElementString("LayoutDirection", tablix.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));
            }

            // Each value here is written only when it differs from the matching entry in
            // Manager.Defaults. For example, FrozenRows equal to FrozenRowsDefault writes no
            // element, and reading that output leaves FrozenRows unassigned by the reader.
            if (tablix.GroupsBeforeRowHeaders != Manager.Defaults.GroupsBeforeRowHeadersDefault)
            {
                writer.WriteElementString("GroupsBeforeRowHeaders",
                    XmlConvert.ToString(tablix.GroupsBeforeRowHeaders));
            }

            if (tablix.RepeatColumnHeaders != Manager.Defaults.RepeatColumnHeadersDefault)
            {
                writer.WriteElementString("RepeatColumnHeaders",
                    XmlConvert.ToString(tablix.RepeatColumnHeaders));
            }

            if (tablix.RepeatToFill != Manager.Defaults.RepeatToFillDefault)
            {
                writer.WriteElementString("RepeatToFill",
                    XmlConvert.ToString(tablix.RepeatToFill));
            }

            if (tablix.RepeatRowHeaders != Manager.Defaults.RepeatRowHeadersDefault)
            {
                writer.WriteElementString("RepeatRowHeaders",
                    XmlConvert.ToString(tablix.RepeatRowHeaders));
            }

            if (tablix.FrozenRows != Manager.Defaults.FrozenRowsDefault)
            {
                writer.WriteElementString("FrozenRows",
                    XmlConvert.ToString(tablix.FrozenRows));
            }

            if (tablix.FrozenColumns != Manager.Defaults.FrozenColumnsDefault)
            {
                writer.WriteElementString("FrozenColumns",
                    XmlConvert.ToString(tablix.FrozenColumns));
            }

            if (tablix.FixedColumnHeaders != Manager.Defaults.FixedColumnHeadersDefault)
            {
                writer.WriteElementString("FixedColumnHeaders",
                    XmlConvert.ToString(tablix.FixedColumnHeaders));
            }

            if (tablix.FixedRowHeaders != Manager.Defaults.FixedRowHeadersDefault)
            {
                writer.WriteElementString("FixedRowHeaders",
                    XmlConvert.ToString(tablix.FixedRowHeaders));
            }

            if (tablix.OmitBorderOnPageBreak != Manager.Defaults.OmitBorderOnPageBreakDefault)
            {
                writer.WriteElementString("OmitBorderOnPageBreak", XmlConvert.ToString(tablix.OmitBorderOnPageBreak));
            }

            // KeepTogether is compared with false rather than with a Manager default, so it is
            // written only when true.
            if (tablix.KeepTogether)
            {
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablix.KeepTogether));
            }

            // NoRows is compared with ExpressionInfo.EmptyString. Any other value is written under
            // the NoRowsMessage name.
            if (tablix.NoRows != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("NoRowsMessage", tablix.NoRows);
            }

            // Shared data region content is written here, between the Tablix flags and the page
            // break settings.
            WriteDataRegion(writer, tablix);

            // The page break is written only when its BreakLocation differs from the default.
            if(tablix.PageBreak.BreakLocation != Manager.Defaults.PageBreakDefault)
            {
                WriteSurrogate(tablix.PageBreak, "PageBreak", writer);
            }

            // The last argument decides which values are skipped. IsDefault builds that check from
            // the default value, while IsEmptyExpression and IsEmptyString below are passed
            // directly.
            WriteIfNot(writer, "PageBreakAtEnd", tablix.PageBreakAtEnd, IsDefault(Manager.Defaults.PageBreakAtEndDefault));

            WriteIfNot(writer, "PageBreakAtStart", tablix.PageBreakAtStart, IsDefault(Manager.Defaults.PageBreakAtStartDefault));

            // Filters need a non-null collection with at least one entry; Sorting needs at least
            // one entry.
            if (tablix.Filters != null && tablix.Filters.Count > 0)
            {
                WriteSurrogate(tablix.Filters, "Filters", writer);
            }

            if (tablix.Sorting.Count > 0)
            {
                WriteSurrogate(tablix.Sorting, "SortExpressions", writer);
            }

            if (tablix.ActionInfo != null)
            {
                WriteSurrogate(tablix.ActionInfo, "ActionInfo", writer);
            }

            // Top and Left are written only for a Tablix not inside another data region, and only
            // when the length is defined, valid and not zero in twips. A Tablix at the origin
            // therefore writes neither.
            if (!ReportObjectSerializer.IsWithinDataRegion(tablix) && !tablix.Top.IsUndefined
                && tablix.Top.IsValid && tablix.Top.ToTwips() != 0)
            {
                writer.WriteElementString("Top", tablix.Top);
            }

            if (!ReportObjectSerializer.IsWithinDataRegion(tablix) && !tablix.Left.IsUndefined
                && tablix.Left.IsValid && tablix.Left.ToTwips() != 0)
            {
                writer.WriteElementString("Left", tablix.Left);
            }

            // Height and Width use the same nesting and validity checks but have no zero test, so
            // a zero size is still written.
            if (!ReportObjectSerializer.IsWithinDataRegion(tablix) && !tablix.Height.IsUndefined && tablix.Height.IsValid)
            {
                writer.WriteElementString("Height", tablix.Height);
            }

            if (!ReportObjectSerializer.IsWithinDataRegion(tablix) && !tablix.Width.IsUndefined && tablix.Width.IsValid)
            {
                writer.WriteElementString("Width", tablix.Width);
            }

            if (tablix.ZIndex != Manager.Defaults.ZIndexDefault)
            {
                writer.WriteElementString("ZIndex", XmlConvert.ToString(tablix.ZIndex));
            }

            // Visibility and Style go to WriteSurrogate with no null or default check here.
            WriteSurrogate(tablix.Visibility, "Visibility", writer);

            WriteIfNot(writer, "ToolTip", tablix.ToolTip, IsEmptyExpression);

            WriteIfNot(writer, "DocumentMapLabel", tablix.Label, IsEmptyExpression);

            WriteIfNot(writer, "LinkToChild", tablix.LinkToChild, IsEmptyString);

            WriteIfNot(writer, "Bookmark", tablix.Bookmark, IsEmptyExpression);

            if (tablix.CustomProperties.Count > 0)
            {
                WriteSurrogate(tablix.CustomProperties, "CustomProperties", writer);
            }

            // DataElementName is skipped when empty or equal to Name. For example, Name "Tablix1"
            // with DataElementName "Tablix1" writes nothing, while "Orders" writes the element.
            if (tablix.DataElementName.Length > 0 && tablix.DataElementName != tablix.Name)
            {
                writer.WriteElementString("DataElementName", tablix.DataElementName);
            }

            if (tablix.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
            {
                writer.WriteElementString("DataElementOutput", tablix.DataElementOutput.ToString());
            }

            // Extension elements use the dd prefix. NewSection, FixedHeight and FixedWidth take
            // their namespace from ExtensionNamespaces.RdlExtensionNs, while OverflowName and
            // LayerName get it from Manager.GetNamespaceUri.
            if (tablix.NewSection != Manager.Defaults.NewSectionDefault)
            {
                writer.WriteElementString("dd", "NewSection", ExtensionNamespaces.RdlExtensionNs(Manager),
                    XmlConvert.ToString(tablix.NewSection));
            }

            // Fixed sizes are written whenever they are defined and valid, including zero.
            if (!tablix.FixedHeight.IsUndefined && tablix.FixedHeight.IsValid)
            {
                writer.WriteElementString("dd", "FixedHeight", ExtensionNamespaces.RdlExtensionNs(Manager), tablix.FixedHeight);
            }
            if (!tablix.FixedWidth.IsUndefined && tablix.FixedWidth.IsValid)
            {
                writer.WriteElementString("dd", "FixedWidth", ExtensionNamespaces.RdlExtensionNs(Manager), tablix.FixedWidth);
            }
            if (!string.IsNullOrEmpty(tablix.OverflowName))
            {
                writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), tablix.OverflowName);
            }

            WriteSurrogate(tablix.Style, "Style", writer);

            // Custom XML is written only when its InnerXML has content.
            if (tablix.Custom.InnerXML.Length > 0) //write custom xml
            {
                WriteSurrogate(tablix.Custom, "Custom", writer);
            }

            // Each margin needs a non-null value and a non-zero length in twips, so a zero margin
            // is omitted.
            if (tablix.LeftMargin != null && tablix.LeftMargin.ToTwips() != 0)
                writer.WriteElementString("LeftMargin", tablix.LeftMargin);

            if (tablix.TopMargin != null && tablix.TopMargin.ToTwips() != 0)
                writer.WriteElementString("TopMargin", tablix.TopMargin);

            if (tablix.RightMargin != null && tablix.RightMargin.ToTwips() != 0)
                writer.WriteElementString("RightMargin", tablix.RightMargin);

            if (tablix.BottomMargin != null && tablix.BottomMargin.ToTwips() != 0)
                writer.WriteElementString("BottomMargin", tablix.BottomMargin);

            // BandLayoutOptions has only a null check and no comparison with a default.
            if (tablix.BandLayoutOptions != null)
            {
                WriteSurrogate(tablix.BandLayoutOptions, "BandLayoutOptions", writer);
            }

            if (tablix.CanScroll != Manager.Defaults.CanScrollDefault)
            {
                writer.WriteElementString("CanScroll", XmlConvert.ToString(tablix.CanScroll));
            }
            // LayerName is omitted when null, empty, or equal to "default" ignoring case, so
            // "Default" and "DEFAULT" are dropped too.
            if (!string.IsNullOrEmpty(tablix.LayerName) && !string.Equals(tablix.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
            {
                writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), tablix.LayerName);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the body with columns before rows. A null body writes nothing, while a body with
        /// no columns and no rows still writes an empty TablixBody element.
        /// </summary>
        private void WriteTablixBody(TablixBody tablixBody, XmlWriter writer)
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
        /// Writes one CellContents element. The report item comes first, then ColSpan and RowSpan
        /// only when they differ from the defaults.
        /// </summary>
        private void WriteTablixCellCellContents(CellContents cellContents, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteCellContents");
            if (cellContents == null)
            {
                Manager.RegisterVerbose("CellContents object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("CellContents");

            // This can be a textbox/rectangle/table/etc.. Let the surrogates handle it.
            if (cellContents.ReportItem != null)
            {
                // The surrogate is found by the object here, whereas the reader looks it up by
                // element name. When none is found, the element holds only the spans.
                var surrogate = Manager.Surrogates.GetSurrogate(cellContents.ReportItem);
                if (surrogate != null)
                    surrogate.Write(cellContents.ReportItem, writer);
            }

            if (cellContents.ColSpan != Manager.Defaults.ColSpanDefault)
                writer.WriteElementString("ColSpan", XmlConvert.ToString(cellContents.ColSpan));

            if (cellContents.RowSpan != Manager.Defaults.RowSpanDefault)
                writer.WriteElementString("RowSpan", XmlConvert.ToString(cellContents.RowSpan));

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteCellContents");
        }

        private void WriteTablixHeader(TablixHeader tablixHeader, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixHeader");
            if (tablixHeader == null)
            {
                Manager.RegisterVerbose("TablixHeader object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixHeader");

            // Size is written without any default or validity check, followed by the header's cell
            // contents.
            writer.WriteElementString("Size", tablixHeader.Size);

            WriteTablixCellCellContents(tablixHeader.CellContents, writer);

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixHeader");
        }

        /// <summary>
        /// Writes the corner only when it has at least one row. Rows keep their order, and a row
        /// with no cells still produces an empty TablixCornerRow.
        /// </summary>
        private void WriteTablixCorner(TablixCorner tablixCorner, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCorner");
            if (tablixCorner == null || tablixCorner.TablixCornerRows.Count == 0)
            {
                Manager.RegisterVerbose("TablixCorner object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixCorner");
            writer.WriteStartElement("TablixCornerRows");
            foreach (var row in tablixCorner.TablixCornerRows)
            {
                writer.WriteStartElement("TablixCornerRow");
                foreach (var tCornerCell in row.TablixCornerCell)
                {
                    WriteTablixCornerCell(tCornerCell, writer);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();// TablixCornerRows
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCorner");
        }

        private void WriteTablixCornerCell(TablixCornerCell tablixCornerCell, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCornerCell");
            // A null corner cell writes nothing, so the row element loses that position.
            if (tablixCornerCell == null)
            {
                Manager.RegisterVerbose("TablixCornerCell object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixCornerCell");

            WriteTablixCellCellContents(tablixCornerCell.CellContents, writer);
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCornerCell");
        }

        /// <summary>
        /// Each column writes only its Width, mirroring ReadTablixColumns.
        /// </summary>
        private void WriteTablixColumns(IList<TablixColumn> tablixColumns, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixColumns");
            if (tablixColumns == null || tablixColumns.Count == 0)
            {
                Manager.RegisterVerbose("tablixColumns object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixColumns");

            foreach (var tablixColumn in tablixColumns)
            {
                writer.WriteStartElement("TablixColumn");
                writer.WriteElementString("Width", tablixColumn.Width);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixColumns");
        }

        /// <summary>
        /// Each row writes Height before its cells. A row with no cells produces a TablixRow that
        /// holds only Height.
        /// </summary>
        private void WriteTablixRows(TablixItems<TablixRow> tablixRows, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixRows");
            if (tablixRows == null || tablixRows.Count == 0)
            {
                Manager.RegisterVerbose("tablixRows object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixRows");
            foreach (var tablixRow in tablixRows)
            {
                writer.WriteStartElement("TablixRow");
                writer.WriteElementString("Height", tablixRow.Height);

                WriteTablixCells(tablixRow.TablixCells, writer);

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixRows");
        }

        /// <summary>
        /// Writes a TablixCells wrapper only when there is at least one cell. Each cell is handled
        /// by WriteTablixCell, which skips null entries.
        /// </summary>
        private void WriteTablixCells(TablixItems<TablixCell> tablixCells, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCells");
            if (tablixCells == null || tablixCells.Count == 0)
            {
                Manager.RegisterVerbose("TablixCells object pass in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixCells");

            foreach (var tablixCell in tablixCells)
            {
                WriteTablixCell(tablixCell, writer);
            }

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCells");
        }

        private void WriteTablixCell(TablixCell tablixCell, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixCell");
            if (tablixCell == null)
            {
                Manager.RegisterVerbose("TablixCell object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixCell");

            WriteTablixCellCellContents(tablixCell.CellContents, writer);

            // DataElementName is skipped when empty or equal to
            // TablixCell.CellDataElementNameDefault.
            if (!string.IsNullOrEmpty(tablixCell.DataElementName) && tablixCell.DataElementName != TablixCell.CellDataElementNameDefault)
                writer.WriteElementString("DataElementName", tablixCell.DataElementName);

            if (tablixCell.DataElementOutput != Manager.Defaults.TablixCellDataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", tablixCell.DataElementOutput.ToString());

            // Any policy other than Never writes two elements: AutoMerge set to True, then
            // AutoMergeMode with the enum name. ReadTablixCells turns this pair back into the same
            // mode.
            if (tablixCell.AutoMergeMode != MergePolicy.Never)
            {
                writer.WriteElementString("dd", "AutoMerge", ExtensionNamespaces.RdlExtensionNs(Manager), "True");

                writer.WriteElementString("dd", "AutoMergeMode", ExtensionNamespaces.RdlExtensionNs(Manager), tablixCell.AutoMergeMode.ToString());
            }

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixCell");
        }

        /// <summary>
        /// Writes a member list recursively. Child members are written inside their parent after
        /// the header, and an empty child list adds nothing.
        /// </summary>
        private void WriteTablixMembers(TablixItems<TablixMember> tablixMembers, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteTablixMembers");
            if (tablixMembers == null || tablixMembers.Count == 0)
            {
                Manager.RegisterVerbose("TablixMembers object pass in is null or empty");
                return;
            }
            writer.WriteStartElement("TablixMembers");

            foreach (var tablixMember in tablixMembers)
            {
                writer.WriteStartElement("TablixMember");

                // Write the fields
                if (tablixMember.Grouping != null)
                {
                    // Grouping and Sorting are each written whenever the reference is non-null,
                    // with no count check on Sorting.
                    WriteSurrogate(tablixMember.Grouping, "Grouping", writer);
                }

                if (tablixMember.Sorting != null)
                {
                    WriteSurrogate(tablixMember.Sorting, "SortExpressions", writer);
                }

                WriteTablixHeader(tablixMember.TablixHeader, writer);

                // Recursive call for the member's children.
                WriteTablixMembers(tablixMember.TablixMembers, writer);

                if (tablixMember.CustomProperties.Count > 0)
                {
                    WriteSurrogate(tablixMember.CustomProperties, "CustomProperties", writer);
                }

                // FixedData, HideIfNoRows, KeepWithGroup and RepeatOnNewPage are each written only
                // when they differ from their Manager default.
                if (tablixMember.FixedData != Manager.Defaults.FixedDataDefault)
                {
                    writer.WriteElementString("FixedData", XmlConvert.ToString(tablixMember.FixedData));
                }

                WriteSurrogate(tablixMember.Visibility, "Visibility", writer);

                if (tablixMember.HideIfNoRows != Manager.Defaults.HideIfNoRowsDefault)
                {
                    writer.WriteElementString("HideIfNoRows", XmlConvert.ToString(tablixMember.HideIfNoRows));
                }

                if (tablixMember.KeepWithGroup != Manager.Defaults.KeepWithGroupDefault)
                {
                    writer.WriteElementString("KeepWithGroup", tablixMember.KeepWithGroup.ToString());
                }

                if (tablixMember.RepeatOnNewPage != Manager.Defaults.RepeatOnNewPageDefault)
                {
                    writer.WriteElementString("RepeatOnNewPage", XmlConvert.ToString(tablixMember.RepeatOnNewPage));
                }

                // The member's DataElementName is written whenever non-empty, with no comparison
                // against any name.
                if (!string.IsNullOrEmpty(tablixMember.DataElementName))
                {
                    writer.WriteElementString("DataElementName", tablixMember.DataElementName);
                }

                if (tablixMember.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                {
                    writer.WriteElementString("DataElementOutput", tablixMember.DataElementOutput.ToString());
                }

                // KeepTogether is written only when true.
                if (tablixMember.KeepTogether)
                {
                    writer.WriteElementString("KeepTogether", XmlConvert.ToString(tablixMember.KeepTogether));
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteTablixMembers");
        }

        /// <summary>
        /// Reads custom properties through the surrogate registered for the manager's namespace.
        /// Read receives only the reader, so the target collection is pushed onto Manager.Context
        /// first for the surrogate to find. If no surrogate is registered, nothing is read and the
        /// collection is unchanged.
        /// </summary>
        private void ReadCustomProperties(CustomPropertyDefinitionCollection properties, ReportXmlReader reader)
        {
            var cpSurrogate = Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri);
            if (cpSurrogate != null)
            {
                var _ = Manager.Context.Count;
                Manager.Context.Push(properties);
                cpSurrogate.Read(reader);
            }
        }
    }
}

/*
 * Reads and writes the Table element of an RDL report definition, mapping it to and from the
 * model's Table, Details, Header, Footer, TableGroup, TableColumn, TableRow and TableCell objects.
 * Reading is driven by callbacks: ReadContent hands ReadTableElement to the inherited ReadElement.
 * Each nested element then goes to a static Read...Element callback that returns true when it
 * consumed the current element. Those static callbacks reach the instance helpers ReadDetails,
 * ReadHeader, ReadFooter and ReadTableRows by casting the surrogate back to TableSerializer.
 * Extension-namespace elements are checked before the standard names and are written with the "dd"
 * prefix. Writing walks the model top-down from WriteContent, and most values are emitted only
 * when they differ from the manager's Defaults or are non-empty.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Only the table-specific parts live here. Shared data-region elements go through
    /// DataRegionSerializer.ReadDataRegionElement on read and WriteDataRegion on write.
    /// </summary>
    internal sealed class TableSerializer : DataRegionSerializer<GrapeCity.QuaveRen.PageReportModel.Table>
    {
        /// <summary>
        /// Passes "Table" as the element name to the base; WriteContent writes the same literal as
        /// its start tag.
        /// </summary>
        public TableSerializer(RdlManager manager) : 
                base(manager, "Table") {
        }

        /// <summary>
        /// Details is cleared first, so a Table element with no Details child ends with a null
        /// Details; WriteContent copes with that through its null-conditional checks. The lambda
        /// copies the Name attribute onto the table, and ReadTableElement handles each child
        /// element.
        /// </summary>
        protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.Table table) {
            table.Details = null;
            this.ReadElement<GrapeCity.QuaveRen.PageReportModel.Table>(reader, table, ReadTableElement, (GrapeCity.QuaveRen.PageReportModel.Table t, ReportXmlReader r) => t.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// Callback for each child of Table. It returns true when it consumed the element and false
        /// when the name is unknown to it. The shared data-region reader gets the first chance, so
        /// any element it recognizes never reaches the switches below.
        /// </summary>
        private static bool ReadTableElement(GrapeCity.QuaveRen.PageReportModel.Table table, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            if (DataRegionSerializer<GrapeCity.QuaveRen.PageReportModel.Table>.ReadDataRegionElement(table, reader, surr)) {
                return true;
            }

            // Extension-namespace children are matched only against this short list. An unknown
            // extension name returns false here instead of falling through to the standard names,
            // so an extension element called Header is not read as the table header.
            if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI)) {
                switch (reader.LocalName) {
                    case "FixedHeight": {
                        // FixedHeight, FixedWidth, column Width and row Height all go through the
                        // same ReadLength call with the arguments 0 and 160.
                        table.FixedHeight = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadLength(reader, 0, 160);
                        return true;
                    }
                    case "FixedWidth": {
                        table.FixedWidth = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadLength(reader, 0, 160);
                        return true;
                    }
                    case "OverflowName": {
                        table.OverflowName = reader.ReadString();
                        return true;
                    }
                    case "RepeatToFill": {
                        table.RepeatToFill = reader.ReadBool();
                        return true;
                    }
                    case "PreventOrphanedFooter": {
                        table.PreventOrphanedFooter = reader.ReadBool();
                        return true;
                    }
                    case "LayerName": {
                        table.LayerName = reader.ReadString();
                        return true;
                    }
                }

                return false;
            }

            // Standard children. Collections such as TableColumns and TableGroups are appended
            // with AddRange, so two TableColumns elements in one table add up rather than the
            // second replacing the first.
            switch (reader.LocalName) {
                case "Action": {
                    table.Action = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Action>(reader);
                    return true;
                }
                case "DetailDataCollectionName": {
                    table.DetailDataCollectionName = reader.ReadString();
                    return true;
                }
                case "DetailDataElementName": {
                    table.DetailDataElementName = reader.ReadString();
                    return true;
                }
                case "DetailDataElementOutput": {
                    // The property's current value is given to ReadEnum as its default argument,
                    // the same pattern the bool reads below use with ReaderExtensions.Read.
                    table.DetailDataElementOutput = ReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(reader, table.DetailDataElementOutput, false);
                    return true;
                }
                case "Details": {
                    // The static callback reaches the instance helper by casting surr. The cast
                    // needs surr to be a TableSerializer and throws InvalidCastException
                    // otherwise; Footer and Header below use the same cast.
                    table.Details = ((TableSerializer)surr).ReadDetails(reader);
                    return true;
                }
                case "FillPage": {
                    table.FillPage = ReaderExtensions.Read(reader, table.FillPage);
                    return true;
                }
                case "Footer": {
                    table.Footer = ((TableSerializer)surr).ReadFooter(reader);
                    return true;
                }
                case "Header": {
                    table.Header = ((TableSerializer)surr).ReadHeader(reader);
                    return true;
                }
                case "KeepTogether": {
                    table.KeepTogether = ReaderExtensions.Read(reader, table.KeepTogether);
                    return true;
                }
                case "LinkToChild": {
                    table.LinkToChild = reader.ReadString();
                    return true;
                }
                case "PageBreakAtEnd": {
                    table.PageBreakAtEnd = ReaderExtensions.Read(reader, table.PageBreakAtEnd);
                    return true;
                }
                case "PageBreakAtStart": {
                    table.PageBreakAtStart = ReaderExtensions.Read(reader, table.PageBreakAtStart);
                    return true;
                }
                case "TableColumns": {
                    table.TableColumns.AddRange(surr.ReadCollection<GrapeCity.QuaveRen.PageReportModel.TableColumn>(reader, new GrapeCity.QuaveRen.PageReportModel.TableColumnCollection(), (System.Xml.Linq.XName)"TableColumn", ReadTableColumnElement, null, false));
                    return true;
                }
                case "TableGroups": {
                    table.TableGroups.AddRange(surr.ReadCollection<GrapeCity.QuaveRen.PageReportModel.TableGroup>(reader, new GrapeCity.QuaveRen.PageReportModel.TableGroupCollection(), (System.Xml.Linq.XName)"TableGroup", ReadTableGroupElement, null, false));
                    return true;
                }
                case "FrozenRows": {
                    // FrozenRows and FrozenColumns are read with 0 and int.MaxValue as limits,
                    // while cell ColSpan and RowSpan use 1 as the lower limit.
                    table.FrozenRows = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadInt32(reader, 0, int.MaxValue);
                    return true;
                }
                case "FrozenColumns": {
                    table.FrozenColumns = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadInt32(reader, 0, int.MaxValue);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a fresh Details and fills it through ReadDetailsElement; no attribute callback is
        /// passed.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.Details ReadDetails(ReportXmlReader reader) {
            return this.ReadElement<GrapeCity.QuaveRen.PageReportModel.Details>(reader, new GrapeCity.QuaveRen.PageReportModel.Details(), ReadDetailsElement, null);
        }

        /// <summary>
        /// "Grouping" and "Group" both set the same Grouping property, so either spelling is
        /// accepted; if both appear, the later one wins.
        /// </summary>
        private static bool ReadDetailsElement(GrapeCity.QuaveRen.PageReportModel.Details details, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            switch (reader.LocalName) {
                case "Grouping":
                case "Group": {
                    details.Grouping = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Grouping>(reader);
                    return true;
                }
                case "Sorting": {
                    // The ?? guard keeps AddRange from receiving a null result from ReadSurrogate.
                    // Sort entries are appended to any already present.
                    details.Sorting.AddRange(surr.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.SortByCollection>("Sorting", reader) ?? System.Linq.Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.SortBy>());
                    return true;
                }
                case "TableRows": {
                    details.TableRows.AddRange(((TableSerializer)surr).ReadTableRows(reader));
                    return true;
                }
                case "Visibility": {
                    details.Visibility = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Visibility>(reader);
                    return true;
                }
                case "KeepTogether": {
                    // The table-level KeepTogether read passes the current value as its default;
                    // this one passes false.
                    details.KeepTogether = ReaderExtensions.Read(reader, false);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Header and Footer readers follow the same pattern as ReadDetails: each creates a new
        /// model object and fills it from its own callback. Both serve the table itself and every
        /// TableGroup.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.Header ReadHeader(ReportXmlReader reader) {
            return this.ReadElement<GrapeCity.QuaveRen.PageReportModel.Header>(reader, new GrapeCity.QuaveRen.PageReportModel.Header(), ReadHeaderElement, null);
        }

        /// <summary>
        /// RepeatOnNewPage and FixedHeader pass the current value as the default to
        /// ReaderExtensions.Read; TableRows appends the rows parsed by ReadTableRows.
        /// </summary>
        private static bool ReadHeaderElement(GrapeCity.QuaveRen.PageReportModel.Header header, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            switch (reader.LocalName) {
                case "RepeatOnNewPage": {
                    header.RepeatOnNewPage = ReaderExtensions.Read(reader, header.RepeatOnNewPage);
                    return true;
                }
                case "TableRows": {
                    header.TableRows.AddRange(((TableSerializer)surr).ReadTableRows(reader));
                    return true;
                }
                case "FixedHeader": {
                    header.FixedHeader = ReaderExtensions.Read(reader, header.FixedHeader);
                    return true;
                }
            }

            return false;
        }

        private GrapeCity.QuaveRen.PageReportModel.Footer ReadFooter(ReportXmlReader reader) {
            return this.ReadElement<GrapeCity.QuaveRen.PageReportModel.Footer>(reader, new GrapeCity.QuaveRen.PageReportModel.Footer(), ReadFooterElement, null);
        }

        private static bool ReadFooterElement(GrapeCity.QuaveRen.PageReportModel.Footer footer, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            switch (reader.LocalName) {
                case "RepeatOnNewPage": {
                    footer.RepeatOnNewPage = ReaderExtensions.Read(reader, footer.RepeatOnNewPage);
                    return true;
                }
                // PrintAtBottom is accepted only in the extension namespace. The same name in the
                // standard namespace breaks out of the switch, and the method returns false.
                // WriteHeaderFooter writes it with the dd prefix to match.
                case "PrintAtBottom": {
                    if (ReaderExtensions.IsDDRdlExtensionNamespace(reader)) {
                        footer.PrintAtBottom = reader.ReadBool();
                        return true;
                    }

                    break;
                }
                case "TableRows": {
                    footer.TableRows.AddRange(((TableSerializer)surr).ReadTableRows(reader));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Callback for each TableColumn element that ReadCollection finds inside TableColumns.
        /// </summary>
        private static bool ReadTableColumnElement(GrapeCity.QuaveRen.PageReportModel.TableColumn tableColumn, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            switch (reader.LocalName) {
                case "Width": {
                    tableColumn.Width = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadLength(reader, 0, 160);
                    return true;
                }
                case "Visibility": {
                    tableColumn.Visibility = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Visibility>(reader);
                    return true;
                }
                case "FixedHeader": {
                    tableColumn.FixedHeader = ReaderExtensions.Read(reader, tableColumn.FixedHeader);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// As in ReadTableElement, extension-namespace children are tested first and, if unknown,
        /// rejected without reaching the standard names. KeepTogether and PreventOrphanedFooter are
        /// read here only from the extension namespace, matching how WriteTableGroups writes them.
        /// </summary>
        private static bool ReadTableGroupElement(GrapeCity.QuaveRen.PageReportModel.TableGroup tableGroup, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI)) {
                switch (reader.LocalName) {
                    case "KeepTogether": {
                        tableGroup.KeepTogether = reader.ReadBool();
                        return true;
                    }
                    case "PreventOrphanedFooter": {
                        tableGroup.PreventOrphanedFooter = reader.ReadBool();
                        return true;
                    }
                }

                return false;
            }

            switch (reader.LocalName) {
                case "Footer": {
                    tableGroup.Footer = ((TableSerializer)surr).ReadFooter(reader);
                    return true;
                }
                case "Grouping":
                case "Group": {
                    tableGroup.Grouping = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Grouping>(reader);
                    return true;
                }
                case "Header": {
                    tableGroup.Header = ((TableSerializer)surr).ReadHeader(reader);
                    return true;
                }
                case "Sorting": {
                    tableGroup.Sorting.AddRange(surr.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.SortByCollection>("Sorting", reader));
                    return true;
                }
                case "Visibility": {
                    tableGroup.Visibility = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Visibility>(reader);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shared by Details, Header and Footer. It reads a TableRows element into a new
        /// TableRowCollection and calls ReadTableRowElement for each TableRow child.
        /// </summary>
        private System.Collections.Generic.ICollection<GrapeCity.QuaveRen.PageReportModel.TableRow> ReadTableRows(ReportXmlReader reader) {
            return this.ReadCollection<GrapeCity.QuaveRen.PageReportModel.TableRow>(reader, new GrapeCity.QuaveRen.PageReportModel.TableRowCollection(), (System.Xml.Linq.XName)"TableRow", ReadTableRowElement, null, false);
        }

        /// <summary>
        /// Row callback; TableCells are appended, and each cell is read by ReadTableCellElement.
        /// </summary>
        private static bool ReadTableRowElement(GrapeCity.QuaveRen.PageReportModel.TableRow tableRow, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            switch (reader.LocalName) {
                case "Height": {
                    tableRow.Height = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadLength(reader, 0, 160);
                    return true;
                }
                case "TableCells": {
                    tableRow.TableCells.AddRange(surr.ReadCollection<GrapeCity.QuaveRen.PageReportModel.TableCell>(reader, new GrapeCity.QuaveRen.PageReportModel.TableCellCollection(), (System.Xml.Linq.XName)"TableCell", ReadTableCellElement, null, false));
                    return true;
                }
                case "Visibility": {
                    tableRow.Visibility = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Visibility>(reader);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cell callback. AutoMerge, AutoMergeMode and RowSpan are read only from the extension
        /// namespace; ColSpan and ReportItems are read only from the standard one.
        /// </summary>
        private static bool ReadTableCellElement(GrapeCity.QuaveRen.PageReportModel.TableCell tableCell, ReportXmlReader reader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table> surr) {
            if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI)) {
                switch (reader.LocalName) {
                    case "AutoMerge": {
                        // AutoMerge can only turn merging on. True while the mode is still Never
                        // gives Always; True with any other mode, or False, keeps the current
                        // mode. WriteTableCells writes AutoMerge True before AutoMergeMode, so on
                        // reading back, a saved non-Never mode is first set to Always here and
                        // then replaced by the AutoMergeMode element that follows.
                        tableCell.AutoMergeMode = reader.ReadBool() && tableCell.AutoMergeMode == GrapeCity.QuaveRen.PageReportModel.MergePolicy.Never ? GrapeCity.QuaveRen.PageReportModel.MergePolicy.Always : tableCell.AutoMergeMode;
                        return true;
                    }
                    case "AutoMergeMode": {
                        // Replaces the mode outright, whatever an earlier AutoMerge set, with
                        // Never given as ReadEnum's default argument.
                        tableCell.AutoMergeMode = ReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.MergePolicy>(reader, GrapeCity.QuaveRen.PageReportModel.MergePolicy.Never, false);
                        return true;
                    }
                    case "RowSpan": {
                        // RowSpan and ColSpan use 1 as their lower limit. A span of 1 is also the
                        // value WriteTableCells omits.
                        tableCell.RowSpan = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadInt32(reader, 1, int.MaxValue);
                        return true;
                    }
                }

                return false;
            }

            switch (reader.LocalName) {
                case "ColSpan": {
                    tableCell.ColSpan = ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.ReadInt32(reader, 1, int.MaxValue);
                    return true;
                }
                case "ReportItems": {
                    tableCell.ReportItems.AddRange(surr.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.ReportItemCollection>("ReportItems", reader) ?? System.Linq.Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.ReportItem>());
                    // With more than one item an error is traced but all items are kept. With
                    // exactly one, ReportObjectSerializer.ClearPosition is called on it. An empty
                    // ReportItems adds nothing and takes neither branch.
                    if (tableCell.ReportItems.Count > 1) {
                        System.Diagnostics.Trace.TraceError("A cell in the table contains more than one report item.  Each table cell should only contain one report item.", new System.NotSupportedException());
                    }
                    else if (tableCell.ReportItems.Count == 1) {
                        ReportObjectSerializer.ClearPosition(tableCell.ReportItems[0]);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null table, or one with an empty Name, only logs a verbose message and writes nothing,
        /// not even the start tag. Children follow a fixed order, and most are emitted only when
        /// they differ from Manager.Defaults or are non-empty.
        /// </summary>
        protected override void WriteContent(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.Table table) {
            if (table == null || table.Name.Length == 0) {
                this.Manager.RegisterVerbose("Table object passed in is null");
                return;
            }

            writer.WriteStartElement("Table");
            writer.WriteAttributeString("Name", table.Name);
            this.WriteSurrogate(table.Action, "Action", writer);
            // Bookmark, Label and NoRows are written only when IsDefinedExpression accepts them.
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>(writer, "Bookmark", table.Bookmark, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.IsDefinedExpression);
            // Custom is written only when its InnerXML holds text.
            if (!string.IsNullOrEmpty(table.Custom.InnerXML)) {
                this.WriteSurrogate(table.Custom, "Custom", writer);
            }

            // DataElementName is omitted when empty or equal to Name. For example, a table named
            // Table1 with DataElementName Table1 writes no element.
            if (table.DataElementName.Length > 0 && table.DataElementName != table.Name) {
                writer.WriteElementString("DataElementName", table.DataElementName);
            }

            // DataElementOutput is compared with the manager's configured default.
            // DetailDataElementOutput below is compared with DataElementOutput.Output directly.
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(writer, "DataElementOutput", table.DataElementOutput, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(this.Manager.Defaults.DataElementOutputDefault));
            // Shared data-region content is written between DataElementOutput and
            // DetailDataCollectionName, which fixes its place in the element order.
            this.WriteDataRegion(writer, table);
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<string>(writer, "DetailDataCollectionName", table.DetailDataCollectionName, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.IsNotEmpty);
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<string>(writer, "DetailDataElementName", table.DetailDataElementName, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.IsNotEmpty);
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(writer, "DetailDataElementOutput", table.DetailDataElementOutput, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(GrapeCity.QuaveRen.PageReportModel.DataElementOutput.Output));
            if (table.FillPage != this.Manager.Defaults.DefaultFillPage) {
                writer.WriteElementString("FillPage", System.Xml.XmlConvert.ToString(table.FillPage));
            }

            // Header, Details and Footer are written only when they have at least one row, so a
            // header with a changed RepeatOnNewPage but no rows is dropped. The null-conditional
            // checks also cover the null Details that ReadContent can leave.
            if (table.Header?.TableRows != null && table.Header.TableRows.Count > 0) {
                this.WriteHeaderFooter(table.Header, writer, "Header");
            }

            if (table.Details?.TableRows != null && table.Details.TableRows.Count > 0) {
                this.WriteDetails(table.Details, writer);
            }

            if (table.Footer?.TableRows != null && table.Footer.TableRows.Count > 0) {
                this.WriteHeaderFooter(table.Footer, writer, "Footer");
            }

            if (table.Filters != null && table.Filters.Count > 0) {
                this.WriteSurrogate(table.Filters, "Filters", writer);
            }

            // Height, Left, Top and Width are skipped for a table inside another data region. Left
            // is also skipped when zero, and Top when ToTwips() is 0. Height and Width are written
            // whenever defined and valid, even at zero.
            if (!ReportObjectSerializer.IsWithinDataRegion(table) && !table.Height.IsUndefined && table.Height.IsValid) {
                writer.WriteElementString("Height", (string)table.Height);
            }

            if (table.KeepTogether != this.Manager.Defaults.KeepTogetherDefault) {
                writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(table.KeepTogether));
            }

            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>(writer, "Label", table.Label, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.IsDefinedExpression);
            if (!ReportObjectSerializer.IsWithinDataRegion(table) && !table.Left.IsUndefined && table.Left.IsValid && !table.Left.IsZero) {
                writer.WriteElementString("Left", (string)table.Left);
            }

            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<string>(writer, "LinkToChild", table.LinkToChild, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.IsNotEmpty);
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>(writer, "NoRows", table.NoRows, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.IsDefinedExpression);
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<bool>(writer, "PageBreakAtEnd", table.PageBreakAtEnd, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<bool>(this.Manager.Defaults.PageBreakAtEndDefault));
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<bool>(writer, "PageBreakAtStart", table.PageBreakAtStart, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<bool>(this.Manager.Defaults.PageBreakAtStartDefault));
            // Table extensions are written with the dd prefix into the namespace the manager
            // returns for RdlExtension. ReadTableElement reads FixedHeight, FixedWidth,
            // OverflowName, RepeatToFill, PreventOrphanedFooter and LayerName back from the
            // extension namespace.
            if (table.PreventOrphanedFooter != this.Manager.Defaults.PreventOrphanedFooter) {
                writer.WriteElementString("dd", "PreventOrphanedFooter", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(table.PreventOrphanedFooter));
            }

            if (table.NewSection != this.Manager.Defaults.NewSectionDefault) {
                writer.WriteElementString("dd", "NewSection", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(table.NewSection));
            }

            if (!table.FixedHeight.IsUndefined && table.FixedHeight.IsValid) {
                writer.WriteElementString("dd", "FixedHeight", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), (string)table.FixedHeight);
            }

            if (!table.FixedWidth.IsUndefined && table.FixedWidth.IsValid) {
                writer.WriteElementString("dd", "FixedWidth", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), (string)table.FixedWidth);
            }

            if (!string.IsNullOrEmpty(table.OverflowName)) {
                writer.WriteElementString("dd", "OverflowName", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), table.OverflowName);
            }

            if (table.RepeatToFill != this.Manager.Defaults.RepeatToFillDefault) {
                writer.WriteElementString("dd", "RepeatToFill", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(table.RepeatToFill));
            }

            // Style and Visibility, like Action earlier, are passed to WriteSurrogate with no
            // check here.
            this.WriteSurrogate(table.Style, "Style", writer);
            // Columns and groups are written between Style and ToolTip; the collections are handed
            // over even when empty.
            this.WriteTableColumns(table.TableColumns, writer);
            this.WriteTableGroups(table.TableGroups, writer);
            // ToolTip is omitted when null or equal to ExpressionInfo.EmptyString.
            if (table.ToolTip != null && table.ToolTip != GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString) {
                writer.WriteElementString("ToolTip", (string)table.ToolTip);
            }

            if (!ReportObjectSerializer.IsWithinDataRegion(table) && !table.Top.IsUndefined && table.Top.IsValid && table.Top.ToTwips() != 0) {
                writer.WriteElementString("Top", (string)table.Top);
            }

            this.WriteSurrogate(table.Visibility, "Visibility", writer);
            if (!ReportObjectSerializer.IsWithinDataRegion(table) && !table.Width.IsUndefined && table.Width.IsValid) {
                writer.WriteElementString("Width", (string)table.Width);
            }

            // ZIndex, FrozenRows and FrozenColumns are each compared with their own entry in
            // Manager.Defaults.
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<int>(writer, "ZIndex", table.ZIndex, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<int>(this.Manager.Defaults.ZIndexDefault));
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<int>(writer, "FrozenRows", table.FrozenRows, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<int>(this.Manager.Defaults.FrozenRowsDefault));
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<int>(writer, "FrozenColumns", table.FrozenColumns, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<int>(this.Manager.Defaults.FrozenColumnsDefault));
            // LayerName is omitted when empty or equal to "default" in any casing, so "Default"
            // and "DEFAULT" are not written either.
            if (!string.IsNullOrEmpty(table.LayerName) && !string.Equals(table.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase)) {
                writer.WriteElementString("dd", "LayerName", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), table.LayerName);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes Grouping, Sorting, TableRows, Visibility and KeepTogether in that order,
        /// bracketed by verbose log messages.
        /// </summary>
        private void WriteDetails(GrapeCity.QuaveRen.PageReportModel.Details details, System.Xml.XmlWriter writer) {
            this.Manager.RegisterVerbose("Begin WriteDetails");
            writer.WriteStartElement("Details");
            if (details.Grouping != null) {
                // Grouping is written only with a non-empty Name and at least one group
                // expression, and not when its only expression is an empty string. A single
                // expression that IsEmptyString is skipped, while two expressions are written even
                // if the first is empty.
                if (details.Grouping.Name.Length > 0 && details.Grouping.GroupExpressions.Count > 0) {
                    if (details.Grouping.GroupExpressions.Count != 1 || !details.Grouping.GroupExpressions[0].IsEmptyString) {
                        this.WriteSurrogate(details.Grouping, "Grouping", writer);
                    }
                }
            }

            // Sorting is passed on whenever it is non-null, even with no entries.
            if (details.Sorting != null) {
                this.WriteSurrogate(details.Sorting, "Sorting", writer);
            }

            if (details.TableRows != null && details.TableRows.Count > 0) {
                this.WriteTableRows(details.TableRows, writer);
            }

            this.WriteSurrogate(details.Visibility, "Visibility", writer);
            // KeepTogether here is compared with the same KeepTogetherDefault the table-level
            // value uses.
            ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<bool>(writer, "KeepTogether", details.KeepTogether, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<bool>(this.Manager.Defaults.KeepTogetherDefault));
            writer.WriteEndElement();
            this.Manager.RegisterVerbose("End WriteDetails");
        }

        /// <summary>
        /// WriteCollection gets "TableRows" and "TableRow" as element names. Each row always gets a
        /// Height element, without the IsUndefined and IsValid checks the table's own Height uses,
        /// followed by its cells and Visibility.
        /// </summary>
        private void WriteTableRows(GrapeCity.QuaveRen.PageReportModel.TableRowCollection tableRows, System.Xml.XmlWriter writer) {
            this.Manager.RegisterVerbose("Begin WriteTableRows");
            this.WriteCollection(writer, "TableRows", "TableRow", tableRows, (System.Xml.XmlWriter w, GrapeCity.QuaveRen.PageReportModel.TableRow tableRow) => {
                w.WriteElementString("Height", (string)tableRow.Height);
                if (tableRow.TableCells != null) {
                    this.WriteTableCells(tableRow.TableCells, w);
                }

                this.WriteSurrogate(tableRow.Visibility, "Visibility", w);
            });
            this.Manager.RegisterVerbose("End WriteTableRows");
        }

        private void WriteTableCells(GrapeCity.QuaveRen.PageReportModel.TableCellCollection tableCells, System.Xml.XmlWriter writer) {
            this.Manager.RegisterVerbose("Begin WriteTableCells");
            this.WriteCollection(writer, "TableCells", "TableCell", tableCells, (System.Xml.XmlWriter w, GrapeCity.QuaveRen.PageReportModel.TableCell tableCell) => {
                // Any mode other than Never writes both AutoMerge True and AutoMergeMode with the
                // enum's ToString name. ReadTableCellElement reads AutoMerge back as Always and
                // then lets AutoMergeMode replace it.
                if (tableCell.AutoMergeMode != GrapeCity.QuaveRen.PageReportModel.MergePolicy.Never) {
                    w.WriteElementString("dd", "AutoMerge", ExtensionNamespaces.RdlExtensionNs(this.Manager), "True");
                    writer.WriteElementString("dd", "AutoMergeMode", ExtensionNamespaces.RdlExtensionNs(this.Manager), tableCell.AutoMergeMode.ToString());
                }

                // ColSpan is a standard element and RowSpan an extension element. Both are omitted
                // at 1, which matches the lower limit used when reading.
                ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<int>(w, "ColSpan", tableCell.ColSpan, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<int>(1));
                if (tableCell.RowSpan != 1) {
                    writer.WriteElementString("dd", "RowSpan", ExtensionNamespaces.RdlExtensionNs(this.Manager), System.Xml.XmlConvert.ToString(tableCell.RowSpan));
                }

                // ReportItems is written only when the cell holds at least one item.
                if (tableCell.ReportItems.Count > 0) {
                    this.WriteSurrogate(tableCell.ReportItems, "ReportItems", w);
                }
            });
            this.Manager.RegisterVerbose("End WriteTableCells");
        }

        /// <summary>
        /// Shared writer for table and group headers and footers; elementName picks the tag. The
        /// type tests add FixedHeader only for a Header, and PrintAtBottom in the extension
        /// namespace only for a Footer.
        /// </summary>
        private void WriteHeaderFooter(GrapeCity.QuaveRen.PageReportModel.HeaderFooter headerFooter, System.Xml.XmlWriter writer, string elementName) {
            this.Manager.RegisterVerbose("Beign WriteHeaderFooter for {0}", elementName);
            writer.WriteStartElement(elementName);
            if (headerFooter.RepeatOnNewPage != this.Manager.Defaults.RepeatOnNewPageDefault) {
                writer.WriteElementString("RepeatOnNewPage", System.Xml.XmlConvert.ToString(headerFooter.RepeatOnNewPage));
            }

            // This repeats the callers' row check. A direct call with no rows still writes an
            // empty Header or Footer element with no TableRows inside.
            if (headerFooter.TableRows != null && headerFooter.TableRows.Count > 0) {
                this.WriteTableRows(headerFooter.TableRows, writer);
            }

            if (headerFooter is GrapeCity.QuaveRen.PageReportModel.Header header && header.FixedHeader != this.Manager.Defaults.FixedHeaderDefault) {
                writer.WriteElementString("FixedHeader", System.Xml.XmlConvert.ToString(header.FixedHeader));
            }

            if (headerFooter is GrapeCity.QuaveRen.PageReportModel.Footer footer && footer.PrintAtBottom != this.Manager.Defaults.PrintAtBottomDefault) {
                writer.WriteElementString("dd", "PrintAtBottom", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(footer.PrintAtBottom));
            }

            writer.WriteEndElement();
            this.Manager.RegisterVerbose("End WriteHeaderFooter for {0}", elementName);
        }

        /// <summary>
        /// Every column writes its Width. FixedHeader is compared with the same FixedHeaderDefault
        /// used for a Header's FixedHeader.
        /// </summary>
        private void WriteTableColumns(GrapeCity.QuaveRen.PageReportModel.TableColumnCollection tableColumns, System.Xml.XmlWriter writer) {
            this.Manager.RegisterVerbose("Begin WriteTableColumns");
            this.WriteCollection(writer, "TableColumns", "TableColumn", tableColumns, (System.Xml.XmlWriter w, GrapeCity.QuaveRen.PageReportModel.TableColumn tableColumn) => {
                w.WriteElementString("Width", (string)tableColumn.Width);
                ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.WriteElementIf<bool>(w, "FixedHeader", tableColumn.FixedHeader, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Table>.DiffersFrom<bool>(this.Manager.Defaults.FixedHeaderDefault));
                this.WriteSurrogate(tableColumn.Visibility, "Visibility", w);
            });
            this.Manager.RegisterVerbose("End WriteTableColumns");
        }

        /// <summary>
        /// Each group writes Header, Footer, Grouping, Sorting and Visibility, then the extension
        /// KeepTogether and PreventOrphanedFooter. Header and Footer need rows, and Grouping needs
        /// a non-empty Name; unlike WriteDetails, there is no check on group expressions.
        /// </summary>
        private void WriteTableGroups(GrapeCity.QuaveRen.PageReportModel.TableGroupCollection tableGroups, System.Xml.XmlWriter writer) {
            this.Manager.RegisterVerbose("Being WriteTableGroups");
            this.WriteCollection(writer, "TableGroups", "TableGroup", tableGroups, (System.Xml.XmlWriter w, GrapeCity.QuaveRen.PageReportModel.TableGroup tableGroup) => {
                if (tableGroup.Header.TableRows != null && tableGroup.Header.TableRows.Count > 0) {
                    this.WriteHeaderFooter(tableGroup.Header, w, "Header");
                }

                if (tableGroup.Footer.TableRows != null && tableGroup.Footer.TableRows.Count > 0) {
                    this.WriteHeaderFooter(tableGroup.Footer, w, "Footer");
                }

                if (tableGroup.Grouping != null && tableGroup.Grouping.Name.Length > 0) {
                    this.WriteSurrogate(tableGroup.Grouping, "Grouping", w);
                }

                if (tableGroup.Sorting != null) {
                    this.WriteSurrogate(tableGroup.Sorting, "Sorting", w);
                }

                this.WriteSurrogate(tableGroup.Visibility, "Visibility", w);
                if (tableGroup.KeepTogether != this.Manager.Defaults.KeepTogetherDefault) {
                    w.WriteElementString("dd", "KeepTogether", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(tableGroup.KeepTogether));
                }

                // Compared with the same PreventOrphanedFooter default as the table-level value in
                // WriteContent.
                if (tableGroup.PreventOrphanedFooter != this.Manager.Defaults.PreventOrphanedFooter) {
                    w.WriteElementString("dd", "PreventOrphanedFooter", this.Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(tableGroup.PreventOrphanedFooter));
                }
            });
            this.Manager.RegisterVerbose("End WriteTableGroups");
        }
    }
}

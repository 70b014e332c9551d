/*
 * Reads the table-related XML of a spreadsheet package into in-memory table, filter, sort and
 * style models with a forward-only XmlReader. ReadTablePart opens a package entry and hands each
 * table element to ReadTable, which reads its attributes and then walks its children, delegating
 * to ReadAutoFilter, ReadSortState, ReadTableColumns, ReadTableStyleInfo and
 * ReadStyleExtensionList. Separate readers cover tableParts lists, workbook-level tableStyles with
 * their elements, cell style values and extension lists. Every reader has the same shape: step
 * through attributes, return to the element with MoveToElement, stop on an empty element, then
 * read children until the depth falls back to the start element's depth. Style-related attributes
 * are read only when options.HasStyle is true.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

using GrapeCity.Documents.Excel.Core.Style;
using GrapeCity.Documents.Excel.Core.Table;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stateless helpers. Each reader expects the XmlReader to sit on the start tag of the element
    /// it handles, and leaves it on that element or on its end tag, so the caller's next Read moves
    /// to the following sibling.
    /// </summary>
    internal static class TableXmlLoader
    {
        #region load tables

        /// <summary>
        /// Opens the part at path in the archive and loads every table element it contains into
        /// sheet.Tables.
        /// </summary>
        public static void ReadTablePart(string path, Worksheet3 sheet, IPackageArchive archive, ImportOptions options)
        {
            IPackageEntry entry = archive.OpenEntry(path);
            var tb = sheet.Tables;
            using (XmlReader xr = XmlReader.Create(entry.OpenStream()))
            {
                if (xr.IsEmptyElement)
                    return;
                // Scans the whole part. Every element named table, at any depth, becomes a
                // TableModel; other nodes are passed over.
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "table")
                    {
                        var br = ReadTable(xr, sheet, options);
                        tb.Tables.Add(br);
                        // RegisterName runs only after the model has been added to tb.Tables.
                        br.RegisterName();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a TableModel from a table element. Attributes are read first, then child elements
        /// up to the table's end tag, so any setting made by a child overwrites one from an
        /// attribute.
        /// </summary>
        public static TableModel ReadTable(XmlReader xr, Worksheet3 sheet, ImportOptions options)
        {
            // Defaults before any attribute is seen: totalsChanged is true unless a totalsRowShown
            // attribute overrides it, and AutoFilterMode is false until an autoFilter child turns
            // it on.
            TableModel br = new TableModel();
            br.totalsChanged = true;
            br.AutoFilter.AutoFilterMode = false;

            // The body is skipped only for an empty element with no attributes, such as <table/>;
            // the model then keeps its defaults.
            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                // Attribute values are converted as they are read. A non-integer value in an
                // integer attribute makes ReadContentAsInt throw, and the whole table fails to
                // load.
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "id":
                            // The file's id goes into uniqueId, and displayName becomes the table
                            // Name.
                            br.uniqueId = xr.ReadContentAsInt();
                            break;
                        case "displayName":
                            br.Name = xr.ReadContentAsString();
                            break;
                        case "comment":
                            br.Description = xr.ReadContentAsString();
                            break;
                        case "ref":
                            // The ref text (the table's cell area) is handed as a whole to
                            // CellRange4.Parse.
                            br.range = CellRange4.Parse(xr.ReadContentAsString());
                            break;
                        case "tableType":
                            // Enum.Parse here is case-sensitive. A tableType value that is not a
                            // TableSourceType name throws ArgumentException.
                            br.TableKind = (TableSourceType)Enum.Parse(typeof(TableSourceType), xr.ReadContentAsString());
                            break;
                        case "headerRowCount":
                            br.headerRowCount = xr.ReadContentAsInt();
                            break;
                        case "insertRow":
                            // insertRow is stored in IsHidden, and insertRowShift in IsProtected.
                            br.IsHidden = xr.ReadContentAsBoolean();
                            break;
                        case "insertRowShift":
                            br.IsProtected = xr.ReadContentAsBoolean();
                            break;
                        case "totalsRowCount":
                            br.totalsRowCount = xr.ReadContentAsInt();
                            break;
                        case "totalsRowShown":
                            // An explicit totalsRowShown replaces the true default set above.
                            br.totalsChanged = xr.ReadContentAsBoolean();
                            break;
                        case "published":
                            // published is stored in ShowRowStripes, connectionId in LastIndex and
                            // uid in Tag.
                            br.ShowRowStripes = xr.ReadContentAsBoolean();
                            break;
                        case "connectionId":
                            br.LastIndex = xr.ReadContentAsInt();
                            break;
                        case "uid":
                            br.Tag = xr.ReadContentAsString();
                            break;
                    }

                    // The same attribute is checked a second time against the style names. When
                    // HasStyle is false these attributes are skipped and the matching fields keep
                    // their defaults.
                    if (options.HasStyle)
                    {
                        switch (xr.LocalName)
                        {
                            case "headerRowDxfId":
                                // Each dxf id is kept as a plain integer index; no lookup into a
                                // style table happens here.
                                br.HeaderOffset = xr.ReadContentAsInt();
                                break;
                            case "dataDxfId":
                                br.RowSize = xr.ReadContentAsInt();
                                break;
                            case "totalsRowDxfId":
                                br.TotalRowOffset = xr.ReadContentAsInt();
                                break;
                            case "headerRowBorderDxfId":
                                br.ColumnOffset = xr.ReadContentAsInt();
                                break;
                            case "tableBorderDxfId":
                                br.borderStyleIndex = xr.ReadContentAsInt();
                                break;
                            case "totalsRowBorderDxfId":
                                br.totalsBorderIndex = xr.ReadContentAsInt();
                                break;
                            case "headerRowCellStyle":
                                br.HeaderFormat = xr.ReadContentAsString();
                                break;
                            case "dataCellStyle":
                                // dataCellStyle goes to TotalFormat and totalsRowCellStyle goes to
                                // RowFormat.
                                br.TotalFormat = xr.ReadContentAsString();
                                break;
                            case "totalsRowCellStyle":
                                br.RowFormat = xr.ReadContentAsString();
                                break;
                        }
                    }
                }

                // After the attribute loop the reader still sits on the last attribute, whose
                // Depth is one more than the element's. Returning to the element first makes
                // IsEmptyElement valid and gives the correct rootDepth.
                xr.MoveToElement();

                if (xr.IsEmptyElement)
                    return br;

                // Children are deeper than rootDepth. For example, with table at depth 0,
                // tableColumns is at 1 and tableColumn at 2, and the table's end tag at depth 0
                // ends the loop.
                int rootDepth = xr.Depth;

                while (xr.Read())
                {
                    if (xr.Depth <= rootDepth)
                        break;

                    // Only element nodes are dispatched. Whitespace, text and end tags of children
                    // fall through to the depth check.
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        switch (xr.LocalName)
                        {
                            case "autoFilter":
                                {
                                    // ReadAutoFilter consumes the whole autoFilter subtree and
                                    // stops on its end tag.
                                    ReadAutoFilter(xr, br);
                                    break;
                                }
                            case "sortState":
                                // The sort state read from sortState is stored in CellFormats.
                                br.CellFormats = ReadSortState(xr);
                                break;
                            case "tableColumns":
                                ReadTableColumns(br, xr, options);
                                break;
                            case "tableStyleInfo":
                                // Without styles the tableStyleInfo element is skipped. It has no
                                // children that this loop handles, so nothing else is lost.
                                if (!options.HasStyle)
                                    break;
                                // The TableStyleOptions read from tableStyleInfo is stored in
                                // SortState.
                                br.SortState = ReadTableStyleInfo(xr);
                                break;
                            case "extLst":
                                {
                                    // extLst is parsed only when options.IsNone. Otherwise this
                                    // loop walks its descendants itself and dispatches none of
                                    // them unless a local name matches one of the cases above.
                                    if (options.IsNone)
                                        br.TableStyle = ReadStyleExtensionList(xr);
                                    break;
                                }
                        }
                    }

                    // Checked again after dispatch in case a nested reader left the reader on the
                    // table's end tag or above it. Without this check, the next Read would move
                    // into content that follows the table.
                    if (xr.Depth <= rootDepth)
                        break;
                }
            }

            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Marks the table as filtered and fills the filter object the table already owns.
        /// </summary>
        private static void ReadAutoFilter(XmlReader xr, TableModel tb)
        {
            tb.AutoFilter.AutoFilterMode = true;
            var af = tb.AutoFilter.AutoFilter;
            ReadAutoFilterContent(xr, af);
        }

        /// <summary>
        /// Reads an autoFilter element into af. The filter's ref becomes af.Range. Each
        /// filterColumn child is matched by colId to an existing entry in af.Cells, and its
        /// criteria child replaces that column's Criteria.
        /// </summary>
        public static void ReadAutoFilterContent(XmlReader xr, AutoFilterColumn af)
        {
            while (xr.MoveToNextAttribute())
            {
                if (xr.LocalName == "ref")
                {
                    string rg = xr.ReadContentAsString();
                    af.Range = CellRange4.Parse(rg);
                }
            }

            xr.MoveToElement();
            if (xr.IsEmptyElement)
                return;

            int rootDepth = xr.Depth;

            // Ends at the autoFilter end tag, where the depth returns to rootDepth.
            while (xr.Read())
            {
                if (xr.Depth <= rootDepth)
                    break;

                // Matched by local name only. The filterColumn end tag is never met here, because
                // the inner loop below stops on it and the next outer Read moves past it.
                if (xr.LocalName == "filterColumn")
                {
                    // A column with no colId attribute is taken as column 0.
                    int colId = 0;
                    // hasButton becomes true when hiddenButton is true or showButton is false.
                    // Because hiddenButton assigns and showButton ORs, order matters:
                    // showButton="0" followed by hiddenButton="0" ends as false.
                    bool hasButton = false;
                    while (xr.MoveToNextAttribute())
                    {
                        if (xr.LocalName == "colId")
                        {
                            colId = xr.ReadContentAsInt();
                        }
                        else if (xr.LocalName == "hiddenButton")
                        {
                            hasButton = xr.ReadContentAsBoolean();
                        }
                        else if (xr.LocalName == "showButton")
                        {
                            hasButton |= !xr.ReadContentAsBoolean();
                        }
                    }
                    // No column is created here. If no entry in af.Cells has this ColumnId, col
                    // stays null, and the criteria built below are read but attached nowhere.
                    FilterColumn col = null;
                    foreach (FilterColumn aCol in af.Cells)
                    {
                        if (aCol.ColumnId == colId)
                        {
                            aCol.IsInverted = hasButton;
                            col = aCol;
                            break;
                        }
                    }

                    // Moves back from the last attribute so that IsEmptyElement and Depth describe
                    // the filterColumn element.
                    xr.MoveToElement();
                    if (xr.IsEmptyElement)
                        continue;

                    int depth2 = xr.Depth;

                    // Reads the criteria children of this filterColumn. The loop stops on the
                    // filterColumn end tag.
                    while (xr.Read())
                    {
                        if (xr.Depth <= depth2)
                            break;

                        if (xr.LocalName == "filters")
                        {
                            // The criteria object is attached before its attributes are read.
                            // Later assignments therefore change the object the column already
                            // holds.
                            ValueFilterCriteria fs = new ValueFilterCriteria();
                            if (col != null)
                                col.Criteria = fs;
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "blank")
                                {
                                    fs.MatchBlanks = xr.ReadContentAsBoolean();
                                }
                                else if (xr.LocalName == "cellColor")
                                {
                                    // cellColor is parsed without regard to case. A value that is
                                    // not a CalendarType name throws ArgumentException.
                                    fs.Scope = (CalendarType)Enum.Parse(typeof(CalendarType), xr.ReadContentAsString(), true);
                                }
                            }
                            xr.MoveToElement();
                            // This continue resumes the filterColumn child loop, so an empty
                            // filters element contributes only its attributes.
                            if (xr.IsEmptyElement)
                                continue;

                            int depth3 = xr.Depth;
                            // Collects the filter and dateGroupItem children until the filters end
                            // tag.
                            while (xr.Read())
                            {
                                if (xr.Depth <= depth3)
                                    break;

                                if (xr.LocalName == "filter")
                                {
                                    while (xr.MoveToNextAttribute())
                                    {
                                        if (xr.LocalName == "val")
                                        {
                                            // Each filter val is appended in document order, and
                                            // duplicates are kept.
                                            fs.Values.Add(xr.ReadContentAsString());
                                        }
                                    }
                                }
                                else if (xr.LocalName == "dateGroupItem")
                                {
                                    // A DateGroupItem is added to the list first and filled
                                    // afterwards. Parts missing from the element keep
                                    // DateGroupItem's defaults.
                                    var df = new DateGroupItem();
                                    fs.DateItems.Add(df);
                                    while (xr.MoveToNextAttribute())
                                    {
                                        if (xr.LocalName == "year")
                                        {
                                            df.Year = xr.ReadContentAsInt();
                                        }
                                        else if (xr.LocalName == "month")
                                        {
                                            df.Month = xr.ReadContentAsInt();
                                        }
                                        else if (xr.LocalName == "day")
                                        {
                                            df.Day = xr.ReadContentAsInt();
                                        }
                                        else if (xr.LocalName == "hour")
                                        {
                                            df.Hour = xr.ReadContentAsInt();
                                        }
                                        else if (xr.LocalName == "minute")
                                        {
                                            df.Minute = xr.ReadContentAsInt();
                                        }
                                        else if (xr.LocalName == "second")
                                        {
                                            df.Second = xr.ReadContentAsInt();
                                        }
                                        else if (xr.LocalName == "dateTimeGrouping")
                                        {
                                            // The dateTimeGrouping name is parsed without regard
                                            // to case. An unknown name throws ArgumentException.
                                            df.Unit = (DateTimePart)Enum.Parse(typeof(DateTimePart), xr.ReadContentAsString(), true);
                                        }
                                    }
                                }
                            }
                        }
                        else if (xr.LocalName == "colorFilter")
                        {
                            // colorFilter has no children that are read. Its dxfId becomes
                            // FormatIndex, and its cellColor flag becomes useValueMatching.
                            var fc = new ColorFilter(null, AutoFilterOperator.None);
                            if (col != null)
                                col.Criteria = fc;
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "dxfId")
                                {
                                    fc.FormatIndex = xr.ReadContentAsInt();
                                }
                                else if (xr.LocalName == "cellColor")
                                {
                                    fc.useValueMatching = xr.ReadContentAsBoolean();
                                }
                            }
                        }
                        else if (xr.LocalName == "customFilters")
                        {
                            // Conditions are joined with Or unless an and attribute sets IsAnd.
                            CriteriaFilter cs = new CriteriaFilter(AutoFilterOperator.Or);
                            if (col != null)
                                col.Criteria = cs;
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "and")
                                {
                                    cs.IsAnd = xr.ReadContentAsBoolean();
                                }
                            }
                            xr.MoveToElement();
                            if (xr.IsEmptyElement)
                                continue;

                            int depth3 = xr.Depth;
                            while (xr.Read())
                            {
                                if (xr.Depth <= depth3)
                                    break;

                                // Unlike the other filter loops, this one also checks the node
                                // type, so the customFilter end tag creates no extra criterion.
                                if (xr.NodeType == XmlNodeType.Element && xr.LocalName == "customFilter")
                                {
                                    var cf = new FilterCriterion();
                                    cs.Criteria.Add(cf);
                                    while (xr.MoveToNextAttribute())
                                    {
                                        if (xr.LocalName == "val")
                                        {
                                            cf.Text = xr.ReadContentAsString();
                                        }
                                        else if (xr.LocalName == "operator")
                                        {
                                            // The operator is parsed without regard to case. When
                                            // the attribute is absent, the operator keeps
                                            // FilterCriterion's default.
                                            cf.Operator = (FilterComparison)Enum.Parse(typeof(FilterComparison), xr.ReadContentAsString(), true);
                                        }
                                    }
                                    // Runs after all attributes are read, so the order of val and
                                    // operator does not matter. For example, val "ab*" is copied
                                    // to Pattern with HasWildcard true, and IsLiteral is true only
                                    // when the operator is NotEqual. A value with no * or ? leaves
                                    // these fields unset.
                                    if (cf.Text != null && Regex.Match(cf.Text, "[*?]", RegexOptions.CultureInvariant).Success)
                                    {
                                        cf.Pattern = cf.Text;
                                        cf.HasWildcard = true;
                                        cf.IsLiteral = cf.Operator == FilterComparison.NotEqual;
                                    }
                                }
                            }
                        }
                        else if (xr.LocalName == "dynamicFilter")
                        {
                            // Starts with type None. The type attribute replaces it; val is stored
                            // in Value2 and maxVal in Value1.
                            var df = new DynamicFilterCriteria(DynamicFilterType.None);
                            if (col != null)
                                col.Criteria = df;
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "type")
                                {
                                    df.DynamicType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), xr.ReadContentAsString(), true);
                                }
                                else if (xr.LocalName == "val")
                                {
                                    df.Value2 = xr.ReadContentAsString();
                                }
                                else if (xr.LocalName == "maxVal")
                                {
                                    df.Value1 = xr.ReadContentAsString();
                                }
                            }
                        }
                        else if (xr.LocalName == "iconFilter")
                        {
                            // Starts with no icon set and icon index -1, which stay in place when
                            // iconSet or iconId is absent.
                            var icf = new IconFilterCriteria(IconSetType2.IconNoIcons, -1, AutoFilterOperator.Icon);
                            if (col != null)
                                col.Criteria = icf;
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "iconId")
                                {
                                    icf.iconIndex = xr.ReadContentAsInt();
                                }
                                else if (xr.LocalName == "iconSet")
                                {
                                    // The iconSet name is converted by IconSetTable.ParseIconSet.
                                    icf.IconSet = IconSetTable.ParseIconSet(xr.ReadContentAsString());
                                }
                            }
                        }
                        else if (xr.LocalName == "top10")
                        {
                            // The filterVal, percent, top and val attributes overwrite Threshold,
                            // isPercent, isTop and itemCount. Any attribute that is absent leaves
                            // the constructor's value in place.
                            var top10 = new Top10FilterCriteria(-1, false, true);
                            if (col != null)
                                col.Criteria = top10;
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.LocalName == "filterVal")
                                {
                                    // ReadContentAsDouble uses the XML number format, so a decimal
                                    // point is expected whatever the current culture.
                                    top10.Threshold = xr.ReadContentAsDouble();
                                }
                                else if (xr.LocalName == "percent")
                                {
                                    top10.isPercent = xr.ReadContentAsBoolean();
                                }
                                else if (xr.LocalName == "top")
                                {
                                    top10.isTop = xr.ReadContentAsBoolean();
                                }
                                else if (xr.LocalName == "val")
                                {
                                    top10.itemCount = xr.ReadContentAsInt();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the attributes of tableStyleInfo into a new options object. Child content is not
        /// read, and the reader is left on the element.
        /// </summary>
        public static Core.Table.TableStyleOptions ReadTableStyleInfo(XmlReader xr)
        {
            Core.Table.TableStyleOptions u = new Core.Table.TableStyleOptions();

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "name":
                            string name = xr.ReadContentAsString();
                            // An empty name, or "none" in any letter case, leaves u.Name unset.
                            // For example, name="None" keeps the default.
                            if (!string.IsNullOrEmpty(name) && "none" != name.ToLower())
                                u.Name = name;
                            break;
                        case "showFirstColumn":
                            // The attributes land in differently named flags: showFirstColumn in
                            // ShowHeaderRow, showLastColumn in ShowRowStripes, showRowStripes in
                            // ShowFirstColumn and showColumnStripes in ShowAutoFilter.
                            u.ShowHeaderRow = xr.ReadContentAsBoolean();
                            break;
                        case "showLastColumn":
                            u.ShowRowStripes = xr.ReadContentAsBoolean();
                            break;
                        case "showRowStripes":
                            u.ShowFirstColumn = xr.ReadContentAsBoolean();
                            break;
                        case "showColumnStripes":
                            u.ShowAutoFilter = xr.ReadContentAsBoolean();
                            break;
                    }
                }
                xr.MoveToElement();
            }
            return u;
        }

        /// <summary>
        /// Appends one TableColumn to tb.Columns for each tableColumn child, in document order.
        /// Columns already in the list are kept.
        /// </summary>
        public static void ReadTableColumns(TableModel tb, XmlReader xr, ImportOptions options)
        {
            if (xr.IsEmptyElement && !xr.HasAttributes)
                return;

            xr.MoveToElement();
            // Any empty tableColumns element, with or without attributes, adds nothing.
            if (xr.IsEmptyElement)
                return;

            int rootDepth = xr.Depth;

            while (xr.Read())
            {
                if (xr.Depth <= rootDepth)
                    break;

                if (xr.NodeType == XmlNodeType.Element)
                {
                    if (xr.LocalName == "tableColumn")
                    {
                        tb.Columns.Add(ReadTableColumn(xr, options));
                    }
                }

                // Guards against ReadTableColumn having already moved onto the tableColumns end
                // tag.
                if (xr.Depth <= rootDepth)
                    break;
            }

            xr.MoveToElement();
        }

        /// <summary>
        /// Builds one TableColumn from its attributes and from the calculatedColumnFormula and
        /// totalsRowFormula children.
        /// </summary>
        public static TableColumn ReadTableColumn(XmlReader xr, ImportOptions options)
        {
            TableColumn br = new TableColumn();
            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "id":
                            // The column id is kept in Position, and uniqueName in StyleName.
                            br.Position = xr.ReadContentAsInt();
                            break;
                        case "uniqueName":
                            br.StyleName = xr.ReadContentAsString();
                            break;
                        case "name":
                            // Escaped line breaks in the name are restored. For example,
                            // "Total_x000a_Sales" becomes "Total", a newline, then "Sales". The
                            // match is case-sensitive, so "_x000A_" is left as is.
                            br.Name = xr.ReadContentAsString().Replace("_x000a_", "\n").Replace("_x000d_", "\r");
                            break;
                        case "totalsRowFunction":
                            // The totals function name is parsed without regard to case. An
                            // unknown name throws ArgumentException.
                            br.TotalsFunction = (TotalsRowFunction)Enum.Parse(typeof(TotalsRowFunction), xr.ReadContentAsString(), true);
                            break;
                        case "totalsRowLabel":
                            br.TotalsLabel = xr.ReadContentAsString();
                            break;
                    }

                    // Style attributes are stored only with HasStyle: the dxf ids in RowOffset,
                    // SortIndex and ColumnOffset, and the cell style names in Caption, Comment and
                    // Description.
                    if (options.HasStyle)
                    {
                        switch (xr.LocalName)
                        {
                            case "headerRowDxfId":
                                br.RowOffset = xr.ReadContentAsInt();
                                break;
                            case "dataDxfId":
                                br.SortIndex = xr.ReadContentAsInt();
                                break;
                            case "totalsRowDxfId":
                                br.ColumnOffset = xr.ReadContentAsInt();
                                break;
                            case "headerRowCellStyle":
                                br.Caption = xr.ReadContentAsString();
                                break;
                            case "dataCellStyle":
                                br.Comment = xr.ReadContentAsString();
                                break;
                            case "totalsRowCellStyle":
                                br.Description = xr.ReadContentAsString();
                                break;
                        }
                    }
                }
                xr.MoveToElement();
                if (xr.IsEmptyElement)
                    return br;

                int depth = xr.Depth;
                // isLoaded is set after ReadElementContentAsString, which already moves the reader
                // past the end tag onto the next node. It makes the loop skip one Read, so that
                // node is not stepped over. For example, a totalsRowFormula directly after
                // calculatedColumnFormula would otherwise never be seen.
                bool isLoaded = false;
                while (isLoaded || xr.Read())
                {
                    isLoaded = false;
                    if (xr.Depth <= depth)
                        break;

                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        switch (xr.LocalName)
                        {
                            case "calculatedColumnFormula":
                                // The array flag is read from the attribute, and the reader is
                                // then put back on the element, because ReadElementContentAsString
                                // needs an element node.
                                if (xr.MoveToAttribute("array"))
                                {
                                    br.IsArray = xr.ReadContentAsBoolean();
                                    xr.MoveToElement();
                                    isLoaded = false;
                                }
                                // Reads the formula text and leaves the reader on the node after
                                // calculatedColumnFormula's end tag.
                                br.DataFormulaText = xr.ReadElementContentAsString();
                                isLoaded = true;
                                break;
                            case "totalsRowFormula":
                                br.TotalsFormulaText = xr.ReadElementContentAsString();
                                isLoaded = true;
                                break;
                            case "xmlColumnPr":
                            case "extLst":
                            // xmlColumnPr, extLst and unknown children are not read; the loop
                            // steps through their descendants.
                            default:
                                break;
                        }
                    }

                    // After a formula read the reader can already be on the tableColumn end tag;
                    // this check stops there.
                    if (xr.Depth <= depth)
                        break;
                }
                xr.MoveToElement();
            }

            return br;
        }

        /// <summary>
        /// Reads a tableParts element. The count attribute is stored in Version, and each tablePart
        /// child becomes an item.
        /// </summary>
        public static ItemGroup ReadTableParts(XmlReader xr)
        {
            ItemGroup br = new ItemGroup();

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "count":
                            // uint.Parse throws on an empty, negative or non-numeric count.
                            br.Version = uint.Parse(xr.ReadContentAsString());
                            break;
                    }
                }

                xr.MoveToElement();

                if (xr.IsEmptyElement)
                    return br;

                int rootDepth = xr.Depth;

                while (xr.Read())
                {
                    if (xr.Depth <= rootDepth)
                        break;

                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        if (xr.LocalName == "tablePart")
                        {
                            br.Items.Add(ReadTablePartEntry(xr));
                        }
                    }

                    if (xr.Depth <= rootDepth)
                        break;
                }
            }

            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Returns a new GroupItem for a tablePart element. Its attributes are stepped over without
        /// being stored, and the reader goes back to the element so the caller's depth checks stay
        /// correct.
        /// </summary>
        public static GroupItem ReadTablePartEntry(XmlReader xr)
        {
            GroupItem br = new GroupItem();

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                }
            }
            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Reads a sortState element: its attributes, then each sortCondition into Columns and an
        /// extLst into Style.
        /// </summary>
        public static AutoFilter ReadSortState(XmlReader xr)
        {
            AutoFilter br = new AutoFilter();

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "columnSort":
                            // columnSort is stored in IsRowBased and caseSensitive in
                            // IsColumnBased.
                            br.IsRowBased = xr.ReadContentAsBoolean();
                            break;
                        case "caseSensitive":
                            br.IsColumnBased = xr.ReadContentAsBoolean();
                            break;
                        case "sortMethod":
                            // The sortMethod name is parsed case-sensitively into Parent. An
                            // unknown name throws ArgumentException.
                            br.Parent = (TextSortMethod)Enum.Parse(typeof(TextSortMethod), xr.ReadContentAsString());
                            break;
                        case "ref":
                            br.Range = CellRange4.Parse(xr.ReadContentAsString());
                            break;
                    }
                }

                xr.MoveToElement();

                if (xr.IsEmptyElement)
                    return br;

                int rootDepth = xr.Depth;

                while (xr.Read())
                {
                    if (xr.Depth <= rootDepth)
                        break;

                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        switch (xr.LocalName)
                        {
                            case "sortCondition":
                                br.Columns.Add(ReadSortCondition(xr));
                                break;
                            case "extLst":
                                br.Style = ReadStyleExtensionList(xr);
                                break;
                        }
                    }

                    if (xr.Depth <= rootDepth)
                        break;
                }
            }

            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Reads one sortCondition element from its attributes only; it has no children that are
        /// read.
        /// </summary>
        public static AutoFilterColumn2 ReadSortCondition(XmlReader xr)
        {
            AutoFilterColumn2 br = new AutoFilterColumn2();

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "descending":
                            // The descending flag is stored in IsValueFilter.
                            br.IsValueFilter = xr.ReadContentAsBoolean();
                            break;
                        case "sortBy":
                            string sortBy = xr.ReadContentAsString();
                            // Only cellColor, fontColor and icon are recognised. Any other value,
                            // such as "value", leaves FilterOn at its default.
                            if (sortBy == "cellColor")
                                br.FilterOn = SortOnType.CellColor;
                            else if (sortBy == "fontColor")
                                br.FilterOn = SortOnType.FontColor;
                            else if (sortBy == "icon")
                                br.FilterOn = SortOnType.CellIcon;
                            break;
                        case "ref":
                            br.Range = CellRange4.Parse(xr.ReadContentAsString());
                            break;
                        case "customList":
                            string customList = xr.ReadContentAsString();
                            // Split on commas with no trimming. For example, "Low, High" gives
                            // "Low" and " High", and an empty attribute gives one empty entry.
                            br.Values = customList.Split(new char[] { ',' });
                            break;
                        case "dxfId":
                            // dxfId goes to Owner3, iconSet to Children and iconId to ChildLists;
                            // int.Parse throws on a non-numeric iconId.
                            br.Owner3 = xr.ReadContentAsInt();
                            break;
                        case "iconSet":
                            br.Children = IconSetTable.ParseIconSet(xr.ReadContentAsString());
                            break;
                        case "iconId":
                            br.ChildLists = int.Parse(xr.ReadContentAsString());
                            break;
                    }
                }
                xr.MoveToElement();
            }
            return br;
        }

        /// <summary>
        /// Fills the default style table held by core.NameStyleTable in place and returns that same
        /// object rather than a new one.
        /// </summary>
        public static TableStyleOptions ReadTableStyles(XmlReader xr, ISheetCore core)
        {
            TableStyleOptions br = core.NameStyleTable.DefaultStyleTable;
            // Cleared first, so a tableStyles element without defaultTableStyle leaves TableStyle
            // null.
            br.TableStyle = null;

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "count":
                            // The count attribute is stored in StyleId.
                            br.StyleId = xr.ReadContentAsInt();
                            break;
                        case "defaultTableStyle":
                            br.TableStyle = xr.ReadContentAsString();
                            break;
                        case "defaultPivotStyle":
                            br.PivotStyle = xr.ReadContentAsString();
                            break;
                    }
                }

                xr.MoveToElement();

                if (xr.IsEmptyElement)
                    return br;

                int rootDepth = xr.Depth;

                while (xr.Read())
                {
                    if (xr.Depth <= rootDepth)
                        break;

                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        if (xr.LocalName == "tableStyle")
                        {
                            // Each tableStyle is appended to br.Context, and entries already there
                            // are kept.
                            br.Context.Add(ReadTableStyle(xr, core));
                        }
                    }

                    if (xr.Depth <= rootDepth)
                        break;
                }
            }

            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Reads one custom tableStyle definition. It starts with IsVisible false, and each
        /// tableStyleElement child is added to Elements in order.
        /// </summary>
        public static TableStyleDefinition ReadTableStyle(XmlReader xr, ISheetCore core)
        {
            TableStyleDefinition br = new TableStyleDefinition();
            br.IsVisible = false;

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "name":
                            br.Name = xr.ReadContentAsString();
                            break;
                        case "pivot":
                            br.IsPivot = xr.ReadContentAsBoolean();
                            break;
                        case "table":
                            // The table flag is stored in ShowRowStripes. The count attribute is
                            // recognised but discarded, since Elements is filled from the children
                            // themselves.
                            br.ShowRowStripes = xr.ReadContentAsBoolean();
                            break;
                        case "count":
                            break;
                    }
                }

                xr.MoveToElement();

                if (xr.IsEmptyElement)
                    return br;

                int rootDepth = xr.Depth;

                while (xr.Read())
                {
                    if (xr.Depth <= rootDepth)
                        break;

                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        if (xr.LocalName == "tableStyleElement")
                        {
                            br.Elements.Add(ReadTableStyleElement(xr, core));
                        }
                    }

                    if (xr.Depth <= rootDepth)
                        break;
                }
            }

            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Builds one style element tied to core.NameStyleTable from its type, size and dxfId
        /// attributes; it reads no children.
        /// </summary>
        public static TableStyleElement2 ReadTableStyleElement(XmlReader xr, ISheetCore core)
        {
            TableStyleElement2 br = new TableStyleElement2(core.NameStyleTable, false);

            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    switch (xr.LocalName)
                    {
                        case "type":
                            // The type name is parsed case-sensitively into
                            // InternalTableStyleElement and then converted by
                            // TableStyleElementMapper. An unknown name throws ArgumentException.
                            InternalTableStyleElement type = (InternalTableStyleElement)Enum.Parse(typeof(InternalTableStyleElement), xr.ReadContentAsString());
                            br.ElementType = TableStyleElementMapper.ToTableStyleElementType(type);
                            break;
                        case "size":
                            // uint.Parse throws on a negative or non-numeric size.
                            br.Size = uint.Parse(xr.ReadContentAsString());
                            break;
                        case "dxfId":
                            br.DxfIndex = xr.ReadContentAsInt();
                            break;
                    }
                }
                xr.MoveToElement();
            }

            return br;
        }

        /// <summary>
        /// Reads only the v attribute into Name; the reader is left on the element.
        /// </summary>
        public static StyleName ReadCellStyleValue(XmlReader rx)
        {
            StyleName br = new StyleName();
            if (!rx.IsEmptyElement || rx.HasAttributes)
            {
                while (rx.MoveToNextAttribute())
                {
                    if (rx.LocalName == "v")
                    {
                        br.Name = rx.ReadContentAsString();
                    }
                }
            }
            rx.MoveToElement();
            return br;
        }

        /// <summary>
        /// Keeps the ext uri as the Name. The element's content is read through to its end tag and
        /// discarded, so only the uri survives.
        /// </summary>
        public static StyleProperty ReadStyleExtension(XmlReader xr)
        {
            StyleProperty br = new StyleProperty();
            if (!xr.IsEmptyElement || xr.HasAttributes)
            {
                while (xr.MoveToNextAttribute())
                {
                    if (xr.LocalName == "uri")
                    {
                        br.Name = xr.ReadContentAsString();
                    }
                }

                xr.MoveToElement();

                if (xr.IsEmptyElement)
                    return br;

                int rootDepth = xr.Depth;

                // Advances to the ext end tag, so the caller's next Read continues after this
                // extension.
                while (xr.Read())
                {
                    if (xr.Depth <= rootDepth)
                        break;
                }
            }
            xr.MoveToElement();
            return br;
        }

        /// <summary>
        /// Collects one StyleProperty for each ext child, in document order. Attributes of extLst
        /// itself are not read.
        /// </summary>
        public static StylePropertyList ReadStyleExtensionList(XmlReader xr)
        {
            StylePropertyList br = new StylePropertyList();
            if (xr.IsEmptyElement && !xr.HasAttributes)
                return br;
            if (xr.IsEmptyElement)
                return br;
            int depth = xr.Depth;
            // Stops on the extLst end tag. ReadStyleExtension leaves the reader on each ext end
            // tag, so the next Read moves on to the next sibling.
            while (xr.Read())
            {
                if (xr.Depth <= depth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    if (xr.LocalName == "ext")
                    {
                        br.Items.Add(ReadStyleExtension(xr));
                    }
                }
                if (xr.Depth <= depth)
                    break;
            }
            xr.MoveToElement();
            return br;
        }
        #endregion
    }
}

/*
 * Reads and writes a worksheet's built-in extension blocks in a spreadsheet package's extension
 * list. These cover slicer lists, alternating row and column styles, sparkline groups, and a
 * general block that carries sheet size, behaviors, auto filter, merged cells, hidden rows,
 * selections, options and tags. Create maps an extension GUID to a kind and Key maps it back, and
 * ImportExtensionData and ExportExtensionData switch on that kind to pick a reader or writer. The
 * internal flags _hasAutoMergedCells and _hasIncompatibleSelection decide at export time whether
 * merged cells and selections go into the general block. StartRelationshipId carries the next free
 * relationship number from one slicer export to the next.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.IO.Packaging;

#nullable disable

namespace GrapeCity.Spreadsheet.Internals;

sealed class BuiltInWorksheetExtension : GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<Worksheet>
{
    /// <summary>
    /// Each GUID identifies one extension kind; Create and Key must stay in step so that a kind
    /// read from a file is written back under the same URI.
    /// </summary>
    internal static readonly Guid SLICER_LIST_GUID = new Guid("a8765ba9-456a-4dab-b4f3-acf838c121de");
    internal static readonly Guid SLICER_LIST_2010_GUID = new Guid("3a4cf648-6aed-40f4-86ff-dc5316d8aed3");
    internal static readonly Guid ALTERNATING_STYLES_GUID = new Guid("4c402bfa-eb0d-4889-94d3-e2cb75feee99");
    internal static readonly Guid BUILTIN_WORKSHEET_GUID = new Guid("5ec8f514-e9fc-4c0b-9319-4c2f651e7155");
    internal static readonly Guid SPARKLINE_GROUPS_GUID = new Guid("05C60535-1F16-4fd2-B633-F4F36F0B64E0");

    /// <summary>
    /// Fixed at construction, this kind selects the branch taken by Key, import, export and
    /// IsRequiredExport.
    /// </summary>
    private BuiltInWorksheetExtensions _extensionType;
    internal bool _hasAutoMergedCells;
    internal bool _hasIncompatibleSelection;
    internal BuiltInWorksheetExtension(BuiltInWorksheetExtensions extensionType) { _extensionType = extensionType; }
    internal BuiltInWorksheetExtensions Type { get { return _extensionType; } }
    /// <summary>
    /// The key is compared with the four specific GUIDs in turn; any other key, including
    /// BUILTIN_WORKSHEET_GUID or an unknown one, yields General.
    /// </summary>
    public static BuiltInWorksheetExtension Create(Guid key)
    {
        if (key.Equals(SLICER_LIST_2010_GUID))
        {
            return new BuiltInWorksheetExtension(BuiltInWorksheetExtensions.SlicerList2010);
        }
        else if (key.Equals(SLICER_LIST_GUID))
        {
            return new BuiltInWorksheetExtension(BuiltInWorksheetExtensions.SlicerList);
        }
        else if (key.Equals(ALTERNATING_STYLES_GUID))
        {
            return new BuiltInWorksheetExtension(BuiltInWorksheetExtensions.AlternatingStyles);
        }
        else if (key.Equals(SPARKLINE_GROUPS_GUID))
        {
            return new BuiltInWorksheetExtension(BuiltInWorksheetExtensions.SparklineGroups);
        }
        return new BuiltInWorksheetExtension(BuiltInWorksheetExtensions.General);
    }

    /// <summary>
    /// ExportSlicers uses this value as the rIdN it writes and stores back the incremented value,
    /// so successive slicer exports on one instance do not reuse an id.
    /// </summary>
    public int StartRelationshipId { get; set; }

    public Guid Key
    {
        get
        {
            switch (_extensionType)
            {
                case BuiltInWorksheetExtensions.SlicerList2010:
                    return SLICER_LIST_2010_GUID;
                case BuiltInWorksheetExtensions.SlicerList:
                    return SLICER_LIST_GUID;
                case BuiltInWorksheetExtensions.AlternatingStyles:
                    return ALTERNATING_STYLES_GUID;
                case BuiltInWorksheetExtensions.SparklineGroups:
                    return SPARKLINE_GROUPS_GUID;
                // General, and any kind not listed above, maps back to the built-in worksheet
                // GUID.
                default:
                    return BUILTIN_WORKSHEET_GUID;
            }
        }
    }

    public void Attach(Worksheet owner)
    {
    }

    public void Detach(Worksheet owner)
    {
    }

    void GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<Worksheet>.ExportExtensionData(XmlWriter writer, ExportContext context, IExtensibleObject<Worksheet> worksheet, Guid key)
    {
    }

    /// <summary>
    /// Reads one alternatingRows or alternatingColumns element: first its count, enabled and
    /// includeHidden attributes, then each child v element. The id of each v is a file dxf index
    /// that is translated through ExtendDxfsIDMapper, and its idx is the position in the style
    /// collection. For example, v id=3 idx=1 gives style 1 the dxf that 3 maps to and raises that
    /// dxf's reference count by one. An empty element is skipped entirely.
    /// </summary>
    private void ImportAlternating(XmlReader reader, ImportContext context, Worksheet worksheet, ref IAlternatingStyles alternatingStyles)
    {
        if (!reader.IsEmptyElement)
        {
            int alternatingIndex = 0;
            int dxfId = 0;

            reader.MoveToFirstAttribute();
            do
            {
                switch (reader.LocalName)
                {
                    case "count":
                        // int.Parse throws on a non-numeric count.
                        alternatingStyles.Count = int.Parse(reader.GetAttribute("count"));
                        break;
                    case "enabled":
                        alternatingStyles.Enabled = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                    case "includeHidden":
                        alternatingStyles.IncludeHidden = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                }
            } while (reader.MoveToNextAttribute());

            alternatingIndex = 0;
            // Reading stops at the first non-element node, normally this element's closing tag.
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    break;
                }

                dxfId = context.ExtendDxfsIDMapper[int.Parse(reader.GetAttribute("id"))];
                alternatingIndex = int.Parse(reader.GetAttribute("idx"));
                ((IDxf)alternatingStyles[alternatingIndex]).DxfId = dxfId;
                worksheet._workbook._styles._workbookStyleStorage._extendDxfs.IncreaseRefCount(dxfId);
            }
        }
    }

    private void ExportAlternatings(XmlWriter writer, Worksheet worksheet)
    {
        // The ext block is written only if the rows or the columns have at least one alternating
        // style; otherwise nothing is emitted, not even an empty wrapper.
        if (worksheet._styles.AlternatingRows != null && worksheet._styles.AlternatingRows.Count > 0 || worksheet._styles.AlternatingColumns != null && worksheet._styles.AlternatingColumns.Count > 0)
        {
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", OpenXmlHelper.ToString(ALTERNATING_STYLES_GUID));

            writer.WriteStartElement("alternatingStyles");
            ExportAlternating(writer, "alternatingRows", worksheet._styles.AlternatingRows);
            ExportAlternating(writer, "alternatingColumns", worksheet._styles.AlternatingColumns);
            writer.WriteEndElement();//alternatingStyles

            writer.WriteEndElement();//ext
        }
    }

    /// <summary>
    /// count is always written, while enabled and includeHidden appear only as 0 when false, so
    /// true is left implicit. Only styles whose _dxfId is not int.MinValue get a v child carrying
    /// their dxf id and position. For example, with count 3 and only style 2 set, a single v
    /// element with idx 2 is written.
    /// </summary>
    private void ExportAlternating(XmlWriter writer, string alternatingName, IAlternatingStyles alternatingStyles)
    {
        // A null collection writes nothing, so the caller can pass both rows and columns without
        // checking either.
        if (alternatingStyles == null)
        {
            return;
        }
        int count = alternatingStyles.Count;
        writer.WriteStartElement(alternatingName);
        writer.WriteAttributeString("count", count.ToString(SpreadsheetHelper.InvariantCultureInfo));
        if (!alternatingStyles.Enabled)
        {
            writer.WriteAttributeString("enabled", "0");
        }
        if (!alternatingStyles.IncludeHidden)
        {
            writer.WriteAttributeString("includeHidden", "0");
        }

        for (int i = 0; i < count; i++)
        {
            IStyle style = alternatingStyles[i];
            if (((AlternatingStyle)style)._dxfId != int.MinValue)
            {
                int dxfId = ((AlternatingStyle)style)._dxfId;
                writer.WriteStartElement("v");
                writer.WriteAttributeString("id", dxfId.ToString());
                writer.WriteAttributeString("idx", i.ToString());
                writer.WriteEndElement();//v
            }
        }
        writer.WriteEndElement();// alternatingRows/alternatingColumns
    }

    /// <summary>
    /// The general block is written only when the Exchangeable export option is set. It wraps a
    /// gc-prefixed worksheet element whose attributes and children ReadWorksheet reads back.
    /// </summary>
    private void ExportWorksheet(XmlWriter writer, ExportContext context, Worksheet worksheet)
    {
        if ((context.Options & ExportOptions.Exchangeable) != 0)
        {
            System.Globalization.CultureInfo cultureInfo = SpreadsheetHelper.InvariantCultureInfo;

            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", OpenXmlHelper.ToString(BUILTIN_WORKSHEET_GUID));

            writer.WriteStartElement("worksheet");
            writer.WriteAttributeString("xmlns", "gc", null, "http://schemas.spreadsheet-vendor.example/office/spreadsheet/2018/main");
            int cnt = worksheet._rowCount;
            // rc and cc appear only when the size differs from the full grid of 1048576 rows and
            // 16384 columns, so a default-size sheet leaves them out and ReadWorksheet keeps -1
            // for them.
            if (cnt != 1048576)
            {
                writer.WriteAttributeString("rc", cnt.ToString(cultureInfo));
            }
            cnt = worksheet._columnCount;
            if (cnt != 16384)
            {
                writer.WriteAttributeString("cc", cnt.ToString(cultureInfo));
            }
            // Behaviors is written as its numeric long value, which matches the long.Parse in
            // ReadWorksheet.
            writer.WriteAttributeString("behaviors", ((long)worksheet.Behaviors).ToString(cultureInfo));

            var autoFilter = worksheet._layoutManager._autoFilter;
            AutoFilter _autoFilter = autoFilter;
            #pragma warning disable SS002
            // Only an auto filter that is not a range filter is written here.
            if (autoFilter != null && !_autoFilter.IsRangeFilter())
            {
                OpenXmlHelper.WriteAutoFilter(writer, _autoFilter, context);
            }
            if (_hasAutoMergedCells)
            {
                bool hasMergedRange = false;
                writer.WriteStartElement("mergeCells");
                WorksheetWriter.WriteMergeCells(writer, context, worksheet, worksheet._layoutManager.MergedCells, ref hasMergedRange);
                writer.WriteEndElement();
            }
            var axis = worksheet.LayoutManager._rowAxis;
            // This is a reference comparison: the hidden bitmap is exported only when the row axis
            // holds an axis bitmap object separate from its layout bitmap.
            if ((object)axis._axisHiddenBitmap != (object)axis._layoutHiddenBitmap)
            {
                OpenXmlHelper.ExportHiddenBitmap(writer, context, worksheet);
            }

            if (_hasIncompatibleSelection)
            {
                writer.WriteStartElement("selections");
                Reference[] sqref = worksheet.View.GetSelections(false);

                int count = sqref.Length;
                bool bWriteAllSelections = false;
                for (int j = 0; j < count; j++)
                {
                    Reference reference = sqref[j];
                    // A reference whose row and column are both -1 stands for the whole sheet, and
                    // a single such entry turns the attribute into the word all, matching the all
                    // case in ReadWorksheet.
                    if (reference.Row == -1 && reference.Column == -1)
                    {
                        bWriteAllSelections = true;
                        break;
                    }
                }

                if (bWriteAllSelections)
                {
                    writer.WriteAttributeString("sqref", "all");
                }
                else
                {
                    writer.WriteStartAttribute("sqref");
                    OpenXmlHelper.WriteSequenceReferences(writer, worksheet.View.GetSelections(false), worksheet.View.SelectionCount, worksheet.ColumnHeader.RowCount, worksheet.RowHeader.ColumnCount, false);
                    writer.WriteEndAttribute();
                }
                writer.WriteEndElement();
            }
            #pragma warning restore SS002

            // Options and tags are written inside the same worksheet element, before it is closed.
            worksheet._options?.Export(writer, context);

            if (worksheet._tagStorage.IsAvailable())
            {
                worksheet._tagStorage.Export(writer, context);
            }

            writer.WriteEndElement();//worksheet
            writer.WriteEndElement();//ext
        }
    }

    /// <summary>
    /// Reads the attributes first, then child elements until the first end element. rc and cc are
    /// not applied here: when either is present, both values are queued in
    /// ImportContext._dictRowColumnCount under this worksheet, with -1 for a missing one. For
    /// example, rc=500 on its own queues {500, -1}.
    /// </summary>
    private void ReadWorksheet(XmlReader reader, ImportContext context, Worksheet worksheet)
    {
        // IsEmptyElement is captured before moving to the attributes, because it only reports on
        // the element node itself.
        bool bEmptyElement = reader.IsEmptyElement;
        var attrs = reader.MoveToFirstAttribute();
        if (attrs)
        {
            int rowCount = -1;
            int colCount = -1;
            do
            {
                switch (reader.Name)
                {
                    case "rc":
                        rowCount = int.Parse(reader.Value);
                        break;
                    case "cc":
                        colCount = int.Parse(reader.Value);
                        break;
                    case "behaviors":
                        worksheet.Behaviors = (Behaviors)long.Parse(reader.Value);
                        break;
                }
            } while (reader.MoveToNextAttribute());

            if (rowCount != -1 || colCount != -1)
            {
                if (context._dictRowColumnCount == null)
                {
                    context._dictRowColumnCount = new System.Collections.Generic.Dictionary<Worksheet, int[]>();
                }
                // Dictionary.Add throws if the same worksheet is queued twice in one import.
                context._dictRowColumnCount.Add(worksheet, new int[] { rowCount, colCount });
            }
        }
        if (!bEmptyElement)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    // The first end element ends the loop, so each child handler must consume its
                    // own subtree for this end tag to be the worksheet element's.
                    case XmlNodeType.EndElement:
                        return;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case "autoFilter":
                                WorksheetReader.ReadAutoFilter(reader, context, worksheet);
                                break;
                            case "mergeCells":
                                // Existing merged ranges are cleared first, so the file's list
                                // replaces them instead of adding to them.
                                worksheet._layoutManager.MergedCells.Clear();
                                WorksheetReader.ReadMergeCells(reader, worksheet);
                                break;
                            case "axisHiddenBitmap":
                                // The hidden state of every row is reset before the bitmap is
                                // read; with zero rows there is nothing to reset.
                                if (worksheet.RowCount > 0)
                                {
                                    worksheet._layoutManager._rowAxis.ResetHiddenDuringImport(0, worksheet.RowCount - 1);
                                }

                                if (reader.IsEmptyElement)
                                {
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                }
                                else
                                {
                                    WorksheetReader.ReadAxisHiddenBitmap(reader, worksheet);
                                }
                                break;
                            case "selections":
                                worksheet._view.ClearSelections(false);
                                reader.MoveToFirstAttribute();
                                #pragma warning disable SS003
                                // The value all becomes a single whole-sheet reference of -1
                                // values, the reverse of the export side. Any other value is
                                // parsed as a reference sequence and stored, with its length, in
                                // the active pane's selection.
                                Reference[] sqref = reader.Value == "all" ? new Reference[] { new Reference(-1, -1, -1, -1) } : OpenXmlHelper.ParseSequenceReferences(reader.Value);
                                Selection[] selections = worksheet._view._selections;
                                selections[worksheet._view._activePane]._sqref = sqref;
                                selections[worksheet._view._activePane]._selectionLength = sqref.Length;
                                #pragma warning restore SS003
                                break;
                            case "options":
                                worksheet.Options.Import(reader, context);
                                break;
                            case "tags":
                                worksheet._tagStorage?.Import(reader, context);
                                break;
                            default:
                                // Child elements with other names are skipped, so unrecognised
                                // content does not stop the import.
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Dispatches on the kind. SlicerList2010 writes slicers. SparklineGroups is written unless
    /// DataOnly is set, from the worksheet's own sparklines if they are available and otherwise
    /// from the context's storage. Every other kind writes the general worksheet block and, unless
    /// DataOnly is set, the alternating styles block.
    /// </summary>
    public void ExportExtensionData(XmlWriter writer, ExportContext context, PackagePart packagePart, Worksheet worksheet)
    {
        switch (_extensionType)
        {
            case BuiltInWorksheetExtensions.SlicerList2010:
                {
                    ExportSlicers(writer, context, packagePart, worksheet);
                    break;
                }
            case BuiltInWorksheetExtensions.SparklineGroups:
                {
                    if ((context.Options & ExportOptions.DataOnly) == 0)
                    {
                        if (worksheet.IsSparklineAvailable())
                        {
                            worksheet.Sparklines.Export(writer, context);
                        }
                        else
                        {
                            var storage = context.Sparklines;
                            storage?.Export(writer, context);
                        }
                    }
                    break;
                }
            default:
                {
                    ExportWorksheet(writer,context,worksheet);
                    if ((context.Options & ExportOptions.DataOnly) == 0)
                    {
                        ExportAlternatings(writer, worksheet);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Writes one slicerList ext that points to a single slicer part named after the sheet id, and
    /// all slicers gathered in context.Slicers go into that part. For example, sheet 2 with
    /// StartRelationshipId 5 writes r:id rId5 targeting ../slicers/slicer2.xml, creates
    /// /xl/slicers/slicer2.xml, and leaves StartRelationshipId at 6. The collection is then cleared
    /// so the next sheet starts empty; with no slicers nothing is written and the id is unchanged.
    /// </summary>
    private void ExportSlicers(XmlWriter writer, ExportContext context, PackagePart packagePart, Worksheet worksheet)
    {
        int relId = StartRelationshipId;
        // The collection is taken by ref so that the Clear at the end acts on the field stored in
        // the context.
        ref var slicers = ref context.Slicers;
        int num = slicers._size;
        if (num != 0)
        {
            var ci = SpreadsheetHelper.InvariantCultureInfo;
            string sheetId = worksheet._sheetId.ToString(ci);
            string id = "rId" + relId.ToString(ci);

            writer.WriteStartElement("ext");
            if (_extensionType == BuiltInWorksheetExtensions.SlicerList2010)
            {
                writer.WriteAttributeString("uri", OpenXmlHelper.ToString(BuiltInWorksheetExtension.SLICER_LIST_2010_GUID));
                writer.WriteStartElement("x14", "slicerList", null);
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            }
            else
            {
                writer.WriteAttributeString("uri", "{A8765BA9-456A-4dab-B4F3-ACF838C121DE}");
                writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
                writer.WriteStartElement("x14", "slicerList", null);
            }

            writer.WriteStartElement("x14", "slicer", null);
            writer.WriteAttributeString("r", "id", null, id);
            writer.WriteEndElement();

            // These close slicerList and then ext.
            writer.WriteEndElement();
            writer.WriteEndElement();

            relId++;

            packagePart.CreateRelationship("../slicers/slicer" + sheetId + ".xml", TargetMode.Internal,
                "http://schemas.microsoft.com/office/2007/relationships/slicer", id);

            PackagePart pp = packagePart.Package.CreatePart(
                new Uri("/xl/slicers/slicer" + sheetId + ".xml", UriKind.Relative), "application/vnd.ms-excel.slicer+xml",
                CompressionOption.Normal);
            // The part writer is disposed when the using block ends, after the root slicers
            // element is closed.
            using (var writer2 = PackagePartWriterBase.GetWriter(pp))
            {
                writer2.WriteStartDocument(true);
                writer2.WriteStartElement("slicers", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");

                var slicerArray = slicers._innerArray;
                for(int i = 0; i != num; i++)
                {
                    slicerArray[i].ExportCore(writer2, context);
                }

                writer2.WriteEndElement();
            }

            slicers.Clear();
        }
        StartRelationshipId = relId;
    }

    /// <summary>
    /// Each branch except SlicerList casts the extensible object to Worksheet, so those kinds
    /// require it to be one.
    /// </summary>
    public void ImportExtensionData(XmlReader reader, PackagePart packagePart, ImportContext context, IExtensibleObject<Worksheet> extensibleObject, Guid key)
    {
        switch (_extensionType)
        {
            case BuiltInWorksheetExtensions.SlicerList:
                // Ignore since SlicerEx contains this informations.
                OpenXmlHelper.IgnoreReadingElement(reader);
                break;
            case BuiltInWorksheetExtensions.SlicerList2010:
                ReadSlicerList(reader, packagePart, context, (Worksheet)extensibleObject);
                break;
            case BuiltInWorksheetExtensions.AlternatingStyles:
                ReadAlternatings(reader, context, (Worksheet)extensibleObject);
                break;
            case BuiltInWorksheetExtensions.SparklineGroups:
                var ws = (Worksheet)extensibleObject;
                ws.Sparklines.Import(reader, context);
                break;
            default:
                ReadWorksheet(reader, context, (Worksheet)extensibleObject);
                break;
        }
    }

    /// <summary>
    /// Walks the children of alternatingStyles, passing alternatingRows and alternatingColumns to
    /// ImportAlternating together with the sheet's existing collections. It stops at the first
    /// non-element node.
    /// </summary>
    private void ReadAlternatings(XmlReader reader, ImportContext context, Worksheet worksheet)
    {
        bool bEmptyElement = reader.IsEmptyElement;
        if (!bEmptyElement)
        {
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    break;
                }
                bEmptyElement = reader.IsEmptyElement;

                switch (reader.Name)
                {
                    case "alternatingRows":
                    {
                        IAlternatingStyles rowAlt = worksheet._styles.AlternatingRows;
                        ImportAlternating(reader, context, worksheet, ref rowAlt);
                        break;
                    }
                    case "alternatingColumns":
                    {
                        IAlternatingStyles rowAlt = worksheet._styles.AlternatingColumns;
                        ImportAlternating(reader, context, worksheet, ref rowAlt);
                        break;
                    }
                }
            }
            // bEmptyElement now holds the state of the last child element seen, or of the wrapper
            // if none was seen; one more node is read only when that element was not empty.
            if (!bEmptyElement)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Each child element names a relationship, and the related slicer part is opened through it.
    /// Every element reached in that part's reader is imported as a new Slicer for this worksheet,
    /// and reading the part stops at its first non-element node.
    /// </summary>
    private void ReadSlicerList(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
    {
        bool bEmptyElement = reader.IsEmptyElement;
        if (!bEmptyElement)
        {
            var package = packagePart.Package;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    break;
                }
                bEmptyElement = reader.IsEmptyElement;
                string relationID = OpenXmlHelper.GetIdRelationshipAttribute(reader);
                var slicerPart = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart , relationID);
                using (var reader2 = PackagePartReaderBase.GetReader(slicerPart, true, false))
                {

                    var unitConverter = context.UnitConverter;
                    while (reader2.Read())
                    {
                        if (reader2.NodeType != XmlNodeType.Element)
                        {
                            break;
                        }
                        var slicerEx = new Slicer();
                        slicerEx.Import(reader2, unitConverter, worksheet);
                    }
                }
                if (!bEmptyElement)
                {
                    reader.Read();
                }
            }
        }
    }

    /// <summary>
    /// Relies on enum order: kinds declared before General are always exported, General is exported
    /// only under the Exchangeable option, and kinds declared after General are not exported.
    /// </summary>
    public bool IsRequiredExport(ExportContext context, Guid key)
    {
        return _extensionType < BuiltInWorksheetExtensions.General || (_extensionType == BuiltInWorksheetExtensions.General && (context.Options & ExportOptions.Exchangeable) != 0);
    }
}

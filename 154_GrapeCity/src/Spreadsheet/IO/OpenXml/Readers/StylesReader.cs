/*
 * Loads the styles part of a spreadsheet package into a WorkbookStyleStorage, interning fonts,
 * fills, borders, number formats, differential formats (dxfs), cell formats, named styles and
 * table styles into shared storages. Load walks the top-level sections and hands each one to a
 * reader. Each reader records on the ImportContext a mapper array from file index to storage id,
 * and later sections translate their file references through it: cellXfs uses the font, fill,
 * border and number-format mappers; cellStyles uses the raw named styles from cellStyleXfs; table
 * styles use the dxf mappers. The readers therefore rely on the sections arriving in schema order,
 * with numFmts, fonts, fills and borders before the xf lists, and those before cellStyles.
 * UpdateReferencesAfterImport then fixes reference counts and detaches the temporary extension
 * collection.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.Exchangeable;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
    /// <summary>
    /// Reader for the styles package part; every section reader works on the same
    /// WorkbookStyleStorage and ImportContext, which carry state from one section to the next.
    /// </summary>
    internal class StylesReader : PackagePartReader<WorkbookStyleStorage>
    {
        /// <summary>
        /// Values of the uri attribute on extLst ext entries that ReadExtensionList matches: one
        /// entry holds the extended dxfs, the other holds the slicer styles.
        /// </summary>
        internal const string EXTEND_DXFS_GUID = "{46F421CA-312F-682f-3DD2-61675219B42D}";
        internal const string SLICER_STYLES_GUID = "{EB79DEF2-80B8-43e5-95BD-54CBDDF9020C}";
        /// <summary>
        /// Dispatches each top-level element of the part to its section reader, then fixes up
        /// reference counts; it returns the same storage instance it was given, now filled.
        /// </summary>
        public override WorkbookStyleStorage Load(GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, WorkbookStyleStorage workbookStyleStorage)
        {

            GenericStorage<Border> borderStorage = workbookStyleStorage._borders;
            FontStorage fontStyleStorage = workbookStyleStorage._fonts;
            FillStorage fillStyleStorage = workbookStyleStorage._fills;
            Styles styles = workbookStyleStorage._styles;
            using (XmlReader reader = PackagePartReaderBase.GetReader(packagePart, true, false))
            {
                // Captured once before the loop, because it decides whether table styles need the
                // reversed-colors dxf tracker.
                var isFlattenStyles = styles.IsFlattenStyles;
                // A fresh extension collection is attached to the styles, so that nested extLst
                // parsing in numFmts and xfs has a place to deposit parsed ext data;
                // UpdateReferencesAfterImport sets it back to null.
                var extension = new ExtensionCollection<Styles>(styles);
                styles._extensions = extension;

                // Exposes the storages on the context so helpers such as ReadFont and ReadDxf
                // intern into the same workbook storages.
                context.FontStorage = fontStyleStorage;
                context.FillStorage = fillStyleStorage;
                context.DifferentialFormats = workbookStyleStorage._differentialFormats;

                // The loop ends at the first node that is not an element start, such as the
                // closing root tag. Each section reader must consume its element through its end
                // tag, so that the next Read lands on the following sibling.
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "borders":
                            ReadBorders(reader, borderStorage, context);
                            break;

                        case "cellStyles":
                            ReadCellStyles(reader, workbookStyleStorage, context);
                            break;

                        case "cellStyleXfs":
                            // A null style storage with a non-null named storage selects the
                            // cellStyleXfs mode of ReadCellXfs, which fills
                            // context.RawNamedStyleDatas.
                            ReadCellXfs(reader, null, workbookStyleStorage._namedStyleDatas, context);
                            break;

                        case "cellXfs":
                            // A non-null style storage with a null named storage selects the
                            // cellXfs mode, which fills context.StyleIndexMapper.
                            ReadCellXfs(reader, workbookStyleStorage._styleDatas, null, context);
                            break;

                        case "colors":
                            ReadCustomColors(reader, workbookStyleStorage);
                            break;

                        case "dxfs":
                            ReadDifferentialFormats(reader, context.DifferentialFormats, context);
                            break;

                        case "fills":
                            ReadFills(reader, workbookStyleStorage, context);
                            break;

                        case "fonts":
                            ReadFonts(reader, fontStyleStorage, context);
                            break;

                        case "numFmts":
                            ReadNumFmts(reader, workbookStyleStorage._numberFormats, context);
                            break;

                        case "tableStyles":
                            // When styles are not flattened, ReadTableStyles remaps each dxf id
                            // through GetReversedColorsDxf, so the tracker has to exist before
                            // that reader runs.
                            if (!isFlattenStyles) context.EnsureReversedColorsDxfTracker();
                            ReadTableStyles(reader, workbookStyleStorage, context, context.DifferentialFormatIDMapper);
                            break;

                        case "extLst":
                            ReadExtensionList(reader, context, workbookStyleStorage);
                            break;

                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
            // Runs after the reader is disposed and after all sections are read, so it sees the
            // final storages.
            UpdateReferencesAfterImport(workbookStyleStorage);
            return workbookStyleStorage;
        }

        /// <summary>
        /// Post-import fixup: keeps the default border, the normal style's fill and the first font
        /// at a reference count of at least 2, detaches the extension collection, counts one
        /// reference for each dxf that a table style element uses, and refreshes the cached normal
        /// style.
        /// </summary>
        public static void UpdateReferencesAfterImport(WorkbookStyleStorage workbookStyleStorage)
        {
            GenericStorage<Border> borderStorage = workbookStyleStorage._borders;
            FontStorage fontStorage = workbookStyleStorage._fonts;
            FillStorage fillStorage = workbookStyleStorage._fills;
            Styles styles = workbookStyleStorage._styles;

            // Only raises the count and never lowers it; this matches the value ReadFonts sets for
            // the normal font.
            if (borderStorage._refCounts[0] < 2) borderStorage._refCounts[0] = 2;

            // The fill is taken from the normal style data rather than fixed at 0, because that
            // style's fill id comes from whatever fill the first cellXf mapped to.
            int id = workbookStyleStorage._normalStyleData._fillID;
            if (fillStorage._refCounts[id] < 2) fillStorage._refCounts[id] = 2;
            if (fontStorage._refCounts[0] < 2) fontStorage._refCounts[0] = 2;

            // The extension collection is only needed while parsing; clearing it here ends the
            // lifetime that started in Load.
            styles._extensions = null;

            TableStyleCollection tableStyles;
            if ((tableStyles = workbookStyleStorage._tableStyles) != null)
            {
                DifferentialFormatStorage dxfStorage = workbookStyleStorage._differentialFormats;
                DifferentialFormatStorage extendDxfStorage = workbookStyleStorage._extendDxfs;
                // Table styles are walked only when at least one tableStyles or slicer styles
                // section created the collection.
                for (int i = 0, count = workbookStyleStorage._tableStyles.Count; i < count; i++)
                {
                    int elementCount;
                    // A style with an empty element array contributes no references.
                    if ((elementCount = tableStyles[i]._tableStyleElements.Length) == 0) continue;

                    TableStyleElement[] eles = tableStyles[i]._tableStyleElements;
                    for (int j = 0, count2 = elementCount; j < count2; j++)
                    {
                        int dxfId = eles[j]._dxfId;
                        // int.MinValue marks an element slot without a dxf, so nothing is counted
                        // for it.
                        if (dxfId == int.MinValue) continue;

                        // Element types up to MAX_PIVOT refer to the main dxfs; higher types, such
                        // as the slicer elements read through the extended dxf mapper, refer to
                        // the extended dxf storage.
                        if (eles[j]._type <= TabularStyleElementType.MAX_PIVOT)
                        {
                            dxfStorage.IncreaseRefCount(dxfId);
                        }
                        else
                        {
                            extendDxfStorage.IncreaseRefCount(dxfId);
                        }
                    }
                }
            }

            // Runs last, so the cache reflects the final fill and font ids and the final reference
            // counts.
            workbookStyleStorage.UpdateNormalStyleCache();
        }

        /// <summary>
        /// Handles the extLst children of the styles part by their uri, reading extended dxfs and
        /// slicer styles and skipping any other ext.
        /// </summary>
        private void ReadExtensionList(XmlReader reader, ImportContext context, WorkbookStyleStorage workbookStyleStorage)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "ext")
                {
                    // Matching on the uri attribute of each ext; the GUID strings are compared
                    // exactly, including their letter case.
                    switch (reader.GetAttribute("uri"))
                    {
                        case EXTEND_DXFS_GUID:
                            // Steps from ext to its single child container, which is then read;
                            // the Read after the call moves past the closing ext tag.
                            reader.Read();
                            // The mapper and its real length go onto the context, because the
                            // slicer styles ext that follows translates its dxfId values through
                            // this mapper.
                            context.ExtendDxfsIDMapper = ReadDifferentialFormats(reader, workbookStyleStorage._extendDxfs, context, out context.ExtendDxfsMapperLength);
                            reader.Read();
                            break;

                        case SLICER_STYLES_GUID:
                            // When the workbook's ShapeEngine compatible feature is on, the whole
                            // slicer styles ext is skipped.
                            if (context.Workbook.CompatibleFeatures.ShapeEngine)
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                            }
                            reader.Read();
                            // flatStyleOnly is true here, so slicer element dxf ids are never
                            // passed through the reversed-colors mapping; ids come from the
                            // extended dxf mapper, which is null unless the extended dxfs ext
                            // appeared earlier.
                            ReadTableStyles(reader, workbookStyleStorage, context, context.ExtendDxfsIDMapper, true);
                            reader.Read();
                            break;

                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
                else
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
        }

        /// <summary>
        /// Reads each cellStyle element into the named style storage, using the raw cellStyleXfs
        /// entries as templates and recording in NamedStyleIndexMapper, for each file xfId, the
        /// storage id it was interned to. Unsafe code is used so numeric attributes can be parsed
        /// from a pinned char buffer without allocating strings.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal virtual unsafe void ReadCellStyles(XmlReader reader, WorkbookStyleStorage styleStorage, ImportContext context)
        {
            // Even an empty cellStyles element still reaches UpdateNamedStylesAfterImport at the
            // end.
            bool isEmptyElement = reader.IsEmptyElement;
            int[] mapper = context.NamedStyleIndexMapper;

            if (!isEmptyElement)
            {
                int builtInStyleXfVisibleCount = styleStorage._styles._builtInStyleDataVisibleCount;
                NamedStyleData[] namedStyleDatas = context.RawNamedStyleDatas;
                NamedStyleDataStorage namedStyleDataStorage = styleStorage._namedStyleDatas;
                // Built-in names come from the workbook set's language package when it has one,
                // otherwise from the default list; they are indexed by builtinId.
                string[] builtInStyleNames = context.Workbook._workbookSet.LanguagePackage?.BuiltInStyleNames ??
                                             GrapeCity.Spreadsheet.Localization.LanguagePackage.DefaultBuiltInStyleNames;

                // A 16-char chunk buffer is pinned once for the whole loop; ParseUInt32AsInt32Fast
                // gets the count of characters that ReadValueChunk filled.
                var tempChars = new char[16];
                fixed (char* pChars = tempChars)
                {
                    // Each cellStyle is read in turn until the closing cellStyles tag.
                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                    {
                        string name = null;
                        // int.MinValue means the attribute was absent; name stays null and the
                        // outline level stays 0 when they are missing.
                        int builtInId = int.MinValue;
                        int xfId = int.MinValue;
                        int outlineStyleLevel = 0;
                        var state = NamedStyleDataState.None;
                        isEmptyElement = reader.IsEmptyElement;
                        // Attributes are told apart by first letter only: customBuiltin, name,
                        // builtinId, xfId, hidden and iLevel.
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                switch (reader.LocalName[0])
                                {
                                    case 'c': /*customBuiltin*/ if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) state = state | NamedStyleDataState.BuiltInCustomized; break;
                                    case 'n': name = reader.Value; break;
                                    case 'b': builtInId = Converter.ParseUInt32AsInt32Fast(pChars, reader.ReadValueChunk(tempChars, 0, tempChars.Length)); break;
                                    case 'x': xfId = Converter.ParseUInt32AsInt32Fast(pChars, reader.ReadValueChunk(tempChars, 0, tempChars.Length)); break;
                                    case 'h': if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) state = state | NamedStyleDataState.Hidden; break;
                                    case 'i': outlineStyleLevel = Converter.ParseUInt32AsInt32Fast(pChars, reader.ReadValueChunk(tempChars, 0, tempChars.Length)); break;
                                }
                            }
                            while (reader.MoveToNextAttribute());
                        }

                        if (!isEmptyElement) reader.Read();

                        NamedStyleData namedStyleData;
                        // xfId 0 is the Normal style, held at named storage slot 0. If builtinId
                        // is 0, or builtinId is missing and the name is "Normal" or the localized
                        // normal name, only slot 0 is renamed. With a missing builtinId and
                        // another name, such as "MyBase", slot 0 is renamed to the built-in name
                        // and the code falls through, so "MyBase" is also interned as a separate
                        // custom style copied from xf 0.
                        if (xfId == 0)
                        {
                            bool isNormalStyle = builtInId == 0;
                            if (builtInId == int.MinValue)
                            {
                                if (name != "Normal" && name != builtInStyleNames[0])
                                {
                                    namedStyleData = namedStyleDataStorage._valueLookup[0];
                                    namedStyleData._builtInID = 0;
                                    namedStyleData._styleData._name = builtInStyleNames[0];
                                    namedStyleDataStorage.UpdateWithoutAffectMemberCore(0, ref namedStyleData);
                                }
                                else
                                {
                                    isNormalStyle = true;
                                }
                            }

                            // The file's own name is kept only when the language package gives no
                            // name at index 0.
                            if (isNormalStyle)
                            {
                                namedStyleData = namedStyleDataStorage._valueLookup[0];
                                namedStyleData._builtInID = 0;
                                namedStyleData._styleData._name = builtInStyleNames[0] ?? name;
                                namedStyleDataStorage.UpdateWithoutAffectMemberCore(0, ref namedStyleData);
                                // The Normal style is not interned again, and its mapper slot is
                                // left unchanged.
                                continue;
                            }
                        }

                        // The template is the raw entry that ReadCellXfs stored at this file
                        // index; the fields read from cellStyle are layered on top of it.
                        namedStyleData = namedStyleDatas[xfId];
                        namedStyleData._outlineStyleLevel = (byte)outlineStyleLevel;
                        namedStyleData._state = state;
                        namedStyleData._styleData._xfId = xfId;
                        // Assigns the built-in id and branches on it in one step.
                        switch (namedStyleData._builtInID = builtInId)
                        {
                            case int.MinValue:
                                namedStyleData._styleData._name = name;
                                break;
                            // builtinId 54 is renamed "TableStyleLight1" and treated as a custom
                            // style, so it never enters _builtInStyleIdMap and is not counted
                            // among the hidden built-ins.
                            case 54:
                                namedStyleData._styleData._name = "TableStyleLight1";
                                namedStyleData._builtInID = int.MinValue;
                                break;
                            // The other built-in ids take their localized name, fall back to the
                            // file name, and gain the BuiltIn state.
                            default:
                                namedStyleData._styleData._name = builtInStyleNames[builtInId] ?? name;
                                namedStyleData._state |= NamedStyleDataState.BuiltIn;
                                // Each hidden built-in style lowers the visible built-in count;
                                // the new count is stored after the loop.
                                if ((state & NamedStyleDataState.Hidden) != 0) builtInStyleXfVisibleCount--;
                                break;
                        }
                        // The interned id can differ from the file xfId because the storage
                        // assigns its own ids; mapper records that translation for
                        // UpdateNamedStylesAfterImport.
                        int id = namedStyleDataStorage.Intern(ref namedStyleData, 1);
                        mapper[xfId] = id;
                        // Keeps the stored entry's _xfId equal to its own storage id, rewriting it
                        // in place when interning gave a different id.
                        if (namedStyleData._styleData._xfId != id)
                        {
                            namedStyleData._styleData._xfId = id;
                            namedStyleDataStorage.UpdateWithoutAffectMember(id, ref namedStyleData);
                        }
                        // Built-in styles are indexed by built-in id, so that later lookups by
                        // built-in id find this storage id.
                        if (namedStyleData._builtInID != int.MinValue)
                        {
                            styleStorage._builtInStyleIdMap[namedStyleData._builtInID] = id;
                        }
                    }
                }
                styleStorage._styles._builtInStyleDataVisibleCount = builtInStyleXfVisibleCount;
            }
            // Runs even when cellStyles was empty, so the cell xfs are still re-parented and their
            // applyment recalculated.
            UpdateNamedStylesAfterImport(styleStorage, context.StyleIndexMapper, mapper);
        }

        /// <summary>
        /// Rewrites each imported cell style's _xfId from a file cellStyleXf index to a named style
        /// storage id, and recalculates its applyment against that parent. When the re-parented
        /// style equals an existing entry, the file index is redirected to that entry instead.
        /// </summary>
        internal static void UpdateNamedStylesAfterImport(WorkbookStyleStorage styleStorage, int[] styleIndexMapper, int[] sharedStyleIndexMapper)
        {
            int previousIndex = int.MinValue;
            var dataStorage = styleStorage._styleDatas;
            NamedStyleData[] namedStyleDatas = styleStorage._namedStyleDatas._valueLookup;
            StyleData[] styles = dataStorage._valueLookup;
            // Style 0 is handled before the loop because the loop starts at file index 1; its
            // parent is looked up directly by its current _xfId.
            StyleData tempStyle = styles[0];
            if (tempStyle.UpdateApplymentAfterImport(ref namedStyleDatas[tempStyle._xfId]._styleData))
            {
                dataStorage.UpdateWithoutAffectMember(0, ref tempStyle);
            }
            // styleIndexMapper maps file cellXf indices to storage ids; its tail past the real xf
            // count holds zeros.
            for (int i = 1, mapperLength = styleIndexMapper.Length; i < mapperLength; i++)
            {
                int index = styleIndexMapper[i];
                // Ids that are not above the last processed id are skipped. For example, a mapper
                // of 0,1,2,1,3,0,0 processes ids 1, 2 and 3 once each, and skips the repeated 1
                // and the zero tail.
                if (index <= previousIndex) continue;

                previousIndex = index;
                tempStyle = styles[index];
                // sharedStyleIndexMapper is the NamedStyleIndexMapper filled by ReadCellStyles.
                int newId = sharedStyleIndexMapper[tempStyle._xfId];
                if (newId != tempStyle._xfId)
                {
                    tempStyle._xfId = newId;
                    tempStyle.UpdateApplymentAfterImport(ref namedStyleDatas[newId]._styleData);

                    int foundId;
                    // Only this file index is redirected to the matching entry; the entry at index
                    // keeps its old contents.
                    if (dataStorage.TryGetId(ref tempStyle, out foundId))
                    {
                        styleIndexMapper[i] = foundId;
                    }
                    else
                    {
                        // No match exists, so the storage entry is overwritten in place with the
                        // re-parented style.
                        dataStorage.UpdateWithoutAffectMember(index, ref tempStyle);
                    }
                }
                else if (tempStyle.UpdateApplymentAfterImport(ref namedStyleDatas[newId]._styleData))
                {
                    dataStorage.UpdateWithoutAffectMember(index, ref tempStyle);
                }
            }
        }

        /// <summary>
        /// Reads a tableStyles or slicerStyles container: its default style attributes first, then
        /// each child style with its elements. dxfIDsMapper translates file dxfIds, and
        /// flatStyleOnly turns off the reversed-colors remapping.
        /// </summary>
        private void ReadTableStyles(XmlReader reader, WorkbookStyleStorage workbookStyleStorage, ImportContext context, int[] dxfIDsMapper, bool flatStyleOnly = false)
        {
            // The collection is created on first use, so a later slicer styles section adds to the
            // same collection.
            var styleCollection = workbookStyleStorage._tableStyles;
            if (styleCollection == null)
                workbookStyleStorage._tableStyles = styleCollection = new TableStyleCollection(workbookStyleStorage);

            bool isEmptyElement = reader.IsEmptyElement;
            // Children are Table and Pivot styles unless a defaultSlicerStyle attribute switches
            // the kind to Slicer.
            TableStyleKind type = TableStyleKind.Table | TableStyleKind.Pivot;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    string localName;
                    // An attribute name of five characters is count, which carries no data here.
                    if ((localName = reader.LocalName).Length == 5) continue;

                    int i;
                    // The eighth character tells the defaults apart: defaultTableStyle gives 'T',
                    // defaultPivotStyle gives 'P' and defaultSlicerStyle gives 'S'.
                    switch (localName[7])
                    {
                        case 'P':       // Pivot
                            styleCollection._defaultPivotStyle = reader.Value;
                            continue;
                        case 'S':       // Slicer
                            // Seeing the slicer default marks every child of this container as a
                            // slicer style.
                            type = TableStyleKind.Slicer;
                            localName = reader.Value;
                            // A default slicer name that is neither built-in nor already in the
                            // collection falls back to "SlicerStyleLight1".
                            if (!styleCollection.IsBuiltInName(localName, out i) && styleCollection[localName] == null)
                            {
                                styleCollection._defaultSlicerStyle = "SlicerStyleLight1";
                                continue;
                            }
                            styleCollection._defaultSlicerStyle = localName;
                            continue;
                        default:        // Table
                            styleCollection._defaultTableStyle = reader.Value;
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                // Dxf ids are passed through GetReversedColorsDxf only for the main tableStyles
                // section when styles are not flattened.
                bool reversedStyle = !flatStyleOnly && !workbookStyleStorage._styles.IsFlattenStyles;
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    TableStyle style;
                    // Table and Pivot children each get a new style. Slicer children start with
                    // null and are resolved by name, so that slicer elements merge into a table
                    // style of the same name, which gains the Slicer kind.
                    if ((type & (TableStyleKind.Table | TableStyleKind.Pivot)) != 0)
                    {
                        style = new TableStyle(workbookStyleStorage, null, type, BuiltInTableStyles.External);
                    }
                    else
                    {
                        style = null;
                    }

                    isEmptyElement = reader.IsEmptyElement;

                    bool slicerContainerElement;
                    // A slicerStyle child wraps its elements in a slicerStyleElements container,
                    // which needs one extra level of reading.
                    if (reader.LocalName == "slicerStyle")
                    {
                        type = TableStyleKind.Slicer;
                        slicerContainerElement = true;
                    }
                    else
                    {
                        slicerContainerElement = false;
                    }

                    if (reader.MoveToFirstAttribute())
                    {
                        // Nullable flags, so that only the attributes actually present override
                        // the style's defaults.
                        bool? showAsTableStyle = null;
                        bool? showAsPivotTableStyle = null;
                        do
                        {
                            switch (reader.LocalName[0])
                            {
                                case 'n': // name
                                    if (style != null)
                                    {
                                        style._name = reader.Value;
                                    }
                                    else
                                    {
                                        // A name already in the collection reuses that style, and
                                        // its kind is widened.
                                        style = workbookStyleStorage._tableStyles[reader.Value];
                                        if (style == null)
                                            style = new TableStyle(workbookStyleStorage, null, type, BuiltInTableStyles.External);
                                        else
                                            style._kind |= type;
                                    }
                                    break;
                                case 'p': // pivot
                                    showAsPivotTableStyle = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                    break;
                                case 't': // table
                                    showAsTableStyle = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                    break;
                            }
                        }
                        while (reader.MoveToNextAttribute());
                        // The flags are applied after all attributes are read, once style has been
                        // created or found through its name.
                        if (showAsTableStyle.HasValue) style.ShowAsAvailableTableStyle = showAsTableStyle.Value;
                        if (showAsPivotTableStyle.HasValue) style.ShowAsAvailablePivotTableStyle = showAsPivotTableStyle.Value;
                    }

                    if (!isEmptyElement)
                    {
                        bool hasElements = true;
                        // For slicerStyle, the reader is moved onto slicerStyleElements; when that
                        // element is empty it is consumed and the style gets no elements.
                        if (slicerContainerElement)
                        {
                            reader.Read();
                            if (reader.IsEmptyElement)
                            {
                                reader.Read(); // slicerStyleElements
                                hasElements = false;
                            }
                        }

                        if (hasElements)
                        {
                            // Elements are stored at the index of their type, so the array length
                            // bounds the largest type accepted without growing.
                            TableStyleElement[] elements = style._tableStyleElements;
                            int elementCount = elements.Length;
                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                isEmptyElement = reader.IsEmptyElement;

                                var element = TableStyleElement.EmptyInternal;

                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.LocalName[0])
                                        {
                                            // The first letter tells apart size, dxfId and type.
                                            case 's': /* size */ element._size = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); break;
                                            case 'd': /* dxfId */
                                                // The file dxfId is translated through the section's
                                                // dxf mapper before it is stored.
                                                int dxfId = dxfIDsMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)];
                                                if (reversedStyle) dxfId = context.GetReversedColorsDxf(dxfId);
                                                element._dxfId = dxfId;
                                                break;
                                            case 't': // type
                                                // An unknown type string leaves the type from
                                                // TableStyleElement.EmptyInternal.
                                                SwitchMapper.ST_TableStyleType.TryGetValue(reader.Value, out element._type);
                                                // EnsureCapacity can replace the array, so the local
                                                // array reference and count are refreshed
                                                // afterwards.
                                                if ((int)element._type >= elementCount)
                                                {
                                                    style.EnsureCapacity((int)element._type);
                                                    elementCount = (elements = style._tableStyleElements).Length;
                                                }
                                                break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());

                                    // Stored only when the element has attributes; a second
                                    // element of the same type overwrites the first.
                                    element._tableStyle = style;
                                    elements[(int)element._type] = element;
                                }

                                if (!isEmptyElement)
                                {
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                }
                            }
                            // The extra wrapper level opened for slicerStyle is closed here.
                            if (slicerContainerElement)
                            {
                                reader.Read(); // slicerStyle
                            }
                        }
                    }

                    // Styles read from the file are marked External before being offered to the
                    // collection.
                    style._builtInTableStyle = BuiltInTableStyles.External;
                    styleCollection.TryAdd(style);
                }
            }
        }

        /// <summary>
        /// Reads the colors section; indexedColors replace the custom indexed palette and mruColors
        /// are skipped.
        /// </summary>
        private void ReadCustomColors(XmlReader reader, WorkbookStyleStorage styleStorage)
        {
            if (reader.IsEmptyElement) return;

            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName[0])
                {
                    case 'i': /* indexedColors */ ReadIndexedColors(reader, styleStorage); break;
                    case 'm': /* mruColors */ OpenXmlHelper.IgnoreReadingElement(reader); break;
                }
            }
        }

        /// <summary>
        /// Each child's first attribute is a hex RGB value, stored at the next palette index
        /// starting from 0 in document order.
        /// </summary>
        private void ReadIndexedColors(XmlReader reader, WorkbookStyleStorage styleStorage)
        {
            if (reader.IsEmptyElement) return;

            int index = 0;
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                bool isEmptyElement = reader.IsEmptyElement;
                // The OR forces full alpha: for example "00FF00" parses to 0x0000FF00 and is
                // stored as 0xFF00FF00.
                styleStorage.SetCustomIndexedColor(index++, unchecked((int)0xFF000000 | Convert.ToInt32(reader.GetAttribute(0), 16)));
                if (!isEmptyElement) reader.Read();
            }
        }

        /// <summary>
        /// Reads an xf list in one of two modes. In cellStyleXfs mode it fills a raw NamedStyleData
        /// array indexed by file position. In cellXfs mode it interns each StyleData and builds the
        /// file-to-storage mapper. Font, fill, border and number-format ids are translated through
        /// the mappers from earlier sections.
        /// </summary>
        internal virtual void ReadCellXfs(XmlReader reader, StyleDataStorage styleDataStorage, NamedStyleDataStorage namedStyleDataStorage, ImportContext context)
        {
            bool emptyElement = reader.IsEmptyElement;
            int[] styleIndexMapper = context.StyleIndexMapper;
            NamedStyleData[] namedStyleDatas = context.RawNamedStyleDatas;
            int[] borderMapper = context.BorderMapper;
            int[] fillIDMapper = context.FillIDMapper;
            int[] fontMapper = context.FontIDMapper;

            // The initial capacity is 8, and it doubles as xfs are added.
            int count = 8;
            bool isCellStyleXfSection = namedStyleDataStorage != null;
            NamedStyleData tempData = NamedStyleData.Empty;

            if (isCellStyleXfSection)
            {
                // Only the array for the current mode is created fresh; the other keeps the
                // context's existing one.
                namedStyleDatas = new NamedStyleData[count];
            }
            else
            {
                styleIndexMapper = new int[count];
            }
            int length = namedStyleDatas.Length;
            if (!emptyElement)
            {
                // When flattening is valid, built-in number format ids below 164 are kept as they
                // are; otherwise every id is looked up in NumberFormatMapper, and a missing id
                // becomes 0.
                bool isValidFlatten = context.IsFlattenStyle();
                Styles styles = context.Workbook._styles;
                NumberFormatStorage numberFormatStorage = styles._workbookStyleStorage._numberFormats;
                ExtensionCollection<Styles> extendedCollection = styles._extensions;
                bool importEX = (context.Options & ImportOptions.Exchangeable) != 0;
                // Every xf starts from this template. In cellStyleXfs mode all formats are applied
                // by default, and the apply* attributes then set or clear single bits.
                StyleData tempStyle = StyleData.ImportEmpty;
                if (isCellStyleXfSection)
                {
                    tempStyle._applyment = StyleFormatApplyment.All;
                }
                var numberFormatMapper = context.NumberFormatMapper;
                // In cellXfs mode this is the new styleIndexMapper that is written below; in
                // cellStyleXfs mode only its length is read.
                int[] sharedStyleIndexMapper = isCellStyleXfSection ? context.NamedStyleIndexMapper : styleIndexMapper;
                int sharedMapperLength = sharedStyleIndexMapper == null ? 0 : sharedStyleIndexMapper.Length;
                int xfCount = 0;
                // Attribute names map to token numbers through CT_XF_Map; attributes not in the
                // map are ignored.
                var xfTypeMap = SwitchMapper.CT_XF_Map;

                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    StyleData xfStyle = tempStyle;
                    emptyElement = reader.IsEmptyElement;
                    if (reader.MoveToFirstAttribute())
                    {
                        do
                        {
                            int xfTokenType;
                            if (xfTypeMap.TryGetValue(reader.LocalName, out xfTokenType))
                            {
                                switch (xfTokenType)
                                {
                                    // A true applyAlignment or applyProtection also resets that
                                    // part to its import default before any child element fills
                                    // it.
                                    case 11: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) { xfStyle._alignment = Alignment.ImportEmpty; xfStyle._applyment |= StyleFormatApplyment.Alignment; } else xfStyle._applyment &= ~StyleFormatApplyment.Alignment; break;
                                    case 10: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) xfStyle._applyment |= StyleFormatApplyment.Border; else xfStyle._applyment &= ~StyleFormatApplyment.Border; break;
                                    case 9: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) xfStyle._applyment |= StyleFormatApplyment.Fill; else xfStyle._applyment &= ~StyleFormatApplyment.Fill; break;
                                    case 8: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) xfStyle._applyment |= StyleFormatApplyment.Font; else xfStyle._applyment &= ~StyleFormatApplyment.Font; break;
                                    case 7: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) xfStyle._applyment |= StyleFormatApplyment.NumberFormat; else xfStyle._applyment &= ~StyleFormatApplyment.NumberFormat; break;
                                    case 12: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) { xfStyle._protection = CellProtection.ImportEmpty; xfStyle._applyment |= StyleFormatApplyment.Protection; } else xfStyle._applyment &= ~StyleFormatApplyment.Protection; break;
                                    // File indices are translated to storage ids through the
                                    // mappers that the borders, fills and fonts sections produced.
                                    case 3: xfStyle._borderID = borderMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]; break;
                                    case 2: xfStyle._fillID = fillIDMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]; break;
                                    case 1: xfStyle._fontID = fontMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]; break;
                                    // For example, with flattening valid, numFmtId 14 stays 14,
                                    // while 170 becomes whatever ReadNumFmts interned it to, or 0
                                    // if ReadNumFmts never saw that id.
                                    case 0:
                                        int xfNumId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                                        int actual;
                                        xfStyle._numberFormatID = xfNumId < 164 && isValidFlatten ?
                                                                    xfNumId : numberFormatMapper.TryGetValue(xfNumId, out actual) ? actual : 0;
                                        break;
                                    case 6: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) xfStyle._state |= StyleDataState.PivotButton; break;
                                    case 5: if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) xfStyle._state |= StyleDataState.QuotePrefix; break;
                                    // xfId stays a file index here; UpdateNamedStylesAfterImport
                                    // later changes it to a storage id.
                                    case 4: xfStyle._xfId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); break;
                                }
                            }
                        }
                        while (reader.MoveToNextAttribute());
                    }
                    // Child elements are read only for non-empty xf elements; unknown children are
                    // skipped.
                    if (!emptyElement)
                    {
                        while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName[0])
                            {
                                case 'a':  /* alignment */ xfStyle._alignment = Alignment.ImportEmpty; OpenXmlHelper.ReadAlignment(reader, ref xfStyle._alignment); break;
                                case 'p':  /* protection */ OpenXmlHelper.ReadProtection(reader, ref xfStyle._protection); break;
                                case 'e':  /* extLst */
                                    if (importEX)
                                    {
                                        // For a custom number format, its cell type is handed to
                                        // the extension parser through context.CustomData and
                                        // cleared again after the parse.
                                        if (xfStyle._numberFormatID >= 164)
                                        {// set custom data for EXData
                                            context.CustomData = numberFormatStorage.Get(xfStyle._numberFormatID)._cellType;
                                        }
                                        OpenXmlHelper.ReadExtensionList(reader, null, context, styles);
                                        {
                                            int count1 = extendedCollection.Count;
                                            if (count1 != 0)
                                            {
                                                for (int i = 0; i < count1; i++)
                                                {
                                                    // The first ICompositeExtendData found becomes the
                                                    // xf's extended data; the collection is then cleared
                                                    // so the next xf starts empty.
                                                    if (extendedCollection[i].Value is ICompositeExtendData extend)
                                                    {
                                                        xfStyle._extended = extend;
                                                        break;
                                                    }
                                                }
                                                extendedCollection.Clear();
                                            }
                                        }
                                        context.CustomData = null;
                                    }
                                    else
                                    {
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                    }
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                        }
                    }

                    if (isCellStyleXfSection)
                    {
                        tempData._styleData = xfStyle;

                        // The entry is written directly into named storage slot 0 with built-in id
                        // 0 and the name "Normal". The raw entry is still kept at index 0 for
                        // ReadCellStyles.
                        if (xfCount == 0) // Exception fixup: 'cellStyle' element of Builtin Style lost
                        {
                            tempData._builtInID = 0; tempData._styleData._name = "Normal"; namedStyleDataStorage.UpdateWithoutAffectMemberCore(0, ref tempData);
                        }

                        // Math.Max keeps the capacity at least 8 even when the array starts empty.
                        if (length == xfCount) System.Array.Resize(ref namedStyleDatas, length = Math.Max(8, length << 1));
                        namedStyleDatas[xfCount] = tempData;
                    }
                    else
                    {
                        if (sharedMapperLength == xfCount) System.Array.Resize(ref sharedStyleIndexMapper, sharedMapperLength = Math.Max(8, xfCount << 1));
                        // The first cellXf overwrites the default style at storage slot 0 rather
                        // than being interned, so file index 0 always maps to 0.
                        if (xfCount == 0)
                        {
                            styleDataStorage.UpdateWithoutAffectMember(0, ref xfStyle); sharedStyleIndexMapper[xfCount] = 0;
                        }
                        else
                        {
                            // Later xfs are interned, so duplicate xfs share one storage id.
                            sharedStyleIndexMapper[xfCount] = styleDataStorage.Intern(ref xfStyle);
                        }
                    }
                    xfCount++;
                }

                if (isCellStyleXfSection)
                {
                    if (xfCount > 0)
                    {
                        // Sized to exactly one slot per cellStyleXf, ready for ReadCellStyles to
                        // fill.
                        System.Array.Resize(ref context.NamedStyleIndexMapper, xfCount);
                    }
                    context.RawNamedStyleDatas = namedStyleDatas;
                }
                else
                {
                    // The mapper may be longer than the xf count; UpdateNamedStylesAfterImport
                    // skips the zero tail.
                    context.StyleIndexMapper = sharedStyleIndexMapper;
                }
            }
        }

        /// <summary>
        /// Reads numFmt entries. Custom ids (164 and up) are interned once per file id and recorded
        /// in NumberFormatMapper; lower, built-in ids are interned directly without a mapping.
        /// </summary>
        internal virtual void ReadNumFmts(XmlReader reader, NumberFormatStorage numberFormatDataStorage, ImportContext context)
        {
            if (reader.IsEmptyElement) return;

            var styles = context.Workbook._styles;
            var extendedCollection = styles._extensions;

            // When a CorrectFormatter is set, each format code is parsed with it and replaced by
            // the corrected string if the parse succeeds.
            var correctFormatter = context.CorrectFormatter;
            bool shouldCorrect = correctFormatter != null;
            bool importEX = (context.Options & ImportOptions.Exchangeable) != 0;
            var mapper = context.NumberFormatMapper;

            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                bool isEmptyElement = reader.IsEmptyElement;

                // A numFmt without attributes is skipped and adds nothing.
                if (reader.MoveToFirstAttribute())
                {
                    int index = int.MinValue;
                    string format = null;
                    ICellType cellType = null;
                    do
                    {
                        switch (reader.LocalName[0])
                        {
                            // Attributes are told apart by first letter; the format code is
                            // unescaped before use.
                            case 'f': /* formatCode */ format = OpenXmlHelper.UnescapeXml(reader.Value); break;
                            case 'n': /* numFmtId */ index = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); break;
                        }
                    }
                    while (reader.MoveToNextAttribute());

                    // Child content is read only for Exchangeable imports; otherwise it is
                    // skipped.
                    if (!isEmptyElement)
                    {
                        if (importEX)
                        {
                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.LocalName)
                                {
                                    case "extLst":
                                        OpenXmlHelper.ReadExtensionList(reader, null, context, styles);
                                        {
                                            int count = extendedCollection.Count;
                                            if (count != 0)
                                            {
                                                for (int i = 0; i < count; i++)
                                                {
                                                    // The loop does not break, so when several ICellType
                                                    // entries appear, the last one wins.
                                                    if (extendedCollection[i].Value is ICellType extend)
                                                    {
                                                        cellType = extend;
                                                    }
                                                }
                                                extendedCollection.Clear();
                                            }

                                        }
                                        break;
                                    default:
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            OpenXmlHelper.IgnoreReadingElement(reader);
                        }
                    }

                    if (shouldCorrect)
                    {
                        if (correctFormatter.Parse(format, NumberFormatConvertMode.Current, numberFormatDataStorage._workbookStyleStorage._workbookSet))
                            format = correctFormatter._stringFormat;
                    }

                    // Only the first occurrence of a custom id is kept; a repeated id is ignored.
                    if (index >= 164)
                    {
                        if (!mapper.ContainsKey(index))
                        {
                            var _localiedFormatCodeNum = numberFormatDataStorage.Intern(new NumberFormat(index, format, cellType));
                            mapper.Add(index, _localiedFormatCodeNum);
                        }
                    }
                    else
                    {
                        // Built-in ids get no mapper entry, and are interned without any cell
                        // type.
                        numberFormatDataStorage.Intern(new NumberFormat(index, format));
                    }
                }
            }
        }

        /// <summary>
        /// Clears the font storage and reads the fonts in file order into a file-index-to-id
        /// mapper. The first font is treated as the normal font.
        /// </summary>
        internal virtual void ReadFonts(XmlReader reader, FontStorage fontStorage, ImportContext context)
        {
            if (reader.IsEmptyElement) return;

            fontStorage.Clear();

            int count;
            int[] fontMap = new int[count = 4];
            // For the first font, a missing color becomes automatic even when the element is
            // empty; for later fonts this happens only when the element has content.
            if (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                Font font = Font.ImportEmptyInternal;
                if (!reader.IsEmptyElement)
                    OpenXmlHelper.ReadFont(reader, ref font);
                if (!font.IsSet(FontAttributes.Color))
                    font.Color = Color.AutoInternal;

                // Only the normal font is synchronized with the workbook's theme font.
                font.SynchronizeThemeFont(context.Workbook);
                // Sets the top bit of _attributes; in this reader, only the first font gets it.
                font._attributes |= (FontAttributes)int.MinValue;
                fontMap[0] = fontStorage.Intern(ref font);

                // normal font's referenced count need to be 2.
                fontStorage._refCounts[0] = 2;
            }

            int offset = 1;
            // Later fonts are mapped from file index 1 onward.
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                Font font = Font.ImportEmptyInternal;
                if (!reader.IsEmptyElement)
                {
                    OpenXmlHelper.ReadFont(reader, ref font);
                    if (!font.IsSet(FontAttributes.Color))
                        font.Color = Color.AutoInternal;
                }

                // Doubles from an initial capacity of 4, so a fifth font grows the array to 8.
                if (count == offset) System.Array.Resize(ref fontMap, count <<= 1);
                fontMap[offset++] = fontStorage.Intern(ref font);
            }
            // The mapper may be longer than the font count; cellXfs only indexes it with file font
            // ids.
            context.FontIDMapper = fontMap;
        }

        /// <summary>
        /// Stores the main dxf mapper and its real length on the context for table styles and other
        /// dxf users.
        /// </summary>
        internal virtual void ReadDifferentialFormats(XmlReader reader, DifferentialFormatStorage differentialFormats, ImportContext context)
        {
            context.DifferentialFormatIDMapper = ReadDifferentialFormats(reader, differentialFormats, context, out context.DxfIDMapperLength);
        }

        /// <summary>
        /// Reads each dxf through ReadDxf, which returns the storage id, into a doubling mapper. An
        /// empty element yields a null mapper and length 0.
        /// </summary>
        private int[] ReadDifferentialFormats(XmlReader reader, DifferentialFormatStorage differentialFormats, ImportContext context, out int mapperLength)
        {
            if (!reader.IsEmptyElement)
            {
                int count;
                int[] mapper = new int[count = 4];

                int offset = 0;
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (count == offset) System.Array.Resize(ref mapper, count <<= 1);
                    mapper[offset++] = OpenXmlHelper.ReadDxf(reader, context, differentialFormats);
                }
                // The real count is returned separately because the array can be up to twice as
                // long.
                mapperLength = offset;
                return mapper;
            }
            else
            {
                mapperLength = 0;
            }
            return null;
        }

        /// <summary>
        /// Reads each fill: an empty fill element uses the default fill; gradientFill interns a
        /// gradient effect and refers to it by id; patternFill reads its pattern type and colors.
        /// Each result is interned and mapped by file index.
        /// </summary>
        internal void ReadFills(XmlReader reader, WorkbookStyleStorage workbookStyleStorage, ImportContext context)
        {
            if (reader.IsEmptyElement) return;

            int count;
            int[] fillMap = new int[count = 4];

            var fillStorage = workbookStyleStorage._fills;
            var gradientStorage = workbookStyleStorage._gradientFillEffects;
            Fill fill;

            int offset = 0;
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                // An empty fill element has no child and gets the default fill.
                if (reader.IsEmptyElement)
                    fill = Fill.ImportDefaultFill;
                else
                {
                    reader.Read(); // fill element.
                    // The child's first letter tells gradientFill apart from patternFill.
                    if (reader.LocalName[0] == 'g')
                    {
                        GradientFillEffect gradient = OpenXmlHelper.ReadGradientFill(reader);
                        // The gradient type chooses the pattern type: Linear gives LinearGradient,
                        // and any other type gives RectangularGradient.
                        fill = new Fill(gradientStorage.Intern(ref gradient), gradient._gradientType == GradientType.Linear ? PatternType.LinearGradient : PatternType.RectangularGradient);
                    }
                    else
                    {
                        fill = Fill.ImportDefaultFill;
                        bool isEmptyElement = reader.IsEmptyElement;
                        // 'patternType' is optional; the default fill values are kept when it is missing.
                        if (reader.MoveToAttribute("patternType"))
                        {
                            SwitchMapper.ST_PatternType.TryGetValue(reader.Value, out fill._patternType);
                        }
                        if (!isEmptyElement)
                        {
                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                // bgColor sets the background color; any other child, such as
                                // fgColor, sets the pattern color.
                                if (reader.LocalName[0] == 'b')
                                    OpenXmlHelper.ReadCT_Color(reader, ref fill._backgroundColor);
                                else
                                    OpenXmlHelper.ReadCT_Color(reader, ref fill._patternColor);
                            }
                        }
                    }
                    reader.Read(); // fill element
                }

                // Equal fills share one storage id.
                int index = fillStorage.Intern(ref fill);
                if (count == offset) System.Array.Resize(ref fillMap, count <<= 1);
                fillMap[offset++] = index;
            }
            // File fills 0 and 1 always map to storage ids 0 and 1, whatever they interned to.
            fillMap[0] = 0;
            fillMap[1] = 1;
            context.FillIDMapper = fillMap;
        }

        /// <summary>
        /// Interns each border in file order and records the storage ids in BorderMapper.
        /// </summary>
        private void ReadBorders(XmlReader reader, GenericStorage<Border> borderDataStorage, ImportContext context)
        {
            if (reader.IsEmptyElement) return;

            int count;
            int[] borderMap = new int[count = 4];

            int offset = 0;
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                // An empty border element stays NoBorder.
                Border border = Border.NoBorder;
                if (!reader.IsEmptyElement)
                    OpenXmlHelper.ReadBorder(reader, context, ref border);
                int tbdIdx = borderDataStorage.Intern(border);
                if (count == offset) System.Array.Resize(ref borderMap, count <<= 1);
                borderMap[offset++] = tbdIdx;
            }
            // The context holds the same array, so the write below still reaches it: file border 0
            // always maps to storage id 0.
            context.BorderMapper = borderMap;
            borderMap[0] = 0;
        }
    }
}

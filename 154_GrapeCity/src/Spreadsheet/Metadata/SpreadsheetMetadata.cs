/*
 * Builds, reads and writes the metadata part of a workbook package. It keeps three index-linked
 * lists: metadata types, each owning its future-metadata records, plus cell and value records that
 * point at a type and at a position inside it. Slot 0 of the type list is a placeholder, so real
 * types start at 1. The Get methods create records on demand and return 1-based record positions,
 * so 0 means none. Load parses the XML part into these lists, and Save writes them back out in the
 * order metadataTypes, futureMetadata, cellMetadata, valueMetadata.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.IO.Packaging;
using GrapeCity.Drawing;
using System.Xml;

namespace GrapeCity.Spreadsheet.Metadata
{
    /// <summary>
    ///     Represents metadata in a spreadsheet document.
    /// </summary>
    internal sealed class SpreadsheetMetadata
    {
        /// <summary>
        /// Supplies RichData, which returns the rich-value indexes that AddRichValue records.
        /// </summary>
        private Workbook _workbook;
        internal const string DYNAMIC_ARRAY_PROPERTIES_GUID = "{bdbb8cdc-fa1e-496e-a857-3c3f30c029c3}";
        internal const string RICH_DATA_GUID = "{3e2802c4-a4d2-4d8b-9148-e3be6c30e623}";
        private const string DYNAMIC_ARRAY_RECORD = "XLDAPR";
        private const string RICH_VALUE_RECORD = "XLRICHVALUE";

        /// <summary>
        /// Index 0 of _metadataTypes is a placeholder, so the n-th real type sits at index n. This
        /// matches the 1-based t attribute of rc records and lets index 0 stand for no type.
        /// </summary>
        private const int METADATA_RECORD_BASE = 1;
        /// <summary>
        /// Record getters return the list size after Add, which is at least 1. 0 therefore never
        /// names a real record and is used to mean no metadata, both as a return value and as an
        /// empty cache slot.
        /// </summary>
        internal const int METADATA_RECORD_INVALID = 0;

        internal DynamicArray<MetadataType> _metadataTypes;
        internal DynamicArray<MetadataRecord> _valueMetadatas;
        internal DynamicArray<MetadataRecord> _cellMetadatas;
        /// <summary>
        /// Index of the dynamic-array type, or -1 until GetDynamicArrayCellMetadata creates it.
        /// </summary>
        private int _dynamicArrayMetadataIndex;
        /// <summary>
        /// 1-based cell-metadata index of the single dynamic-array cell record. It stays 0 (not yet
        /// created) because the constructor does not set it.
        /// </summary>
        private int _dynamicArrayCellMetadata;
        /// <summary>
        /// Cached index of the rich-value type in _metadataTypes, or -1 until it is looked up or
        /// created.
        /// </summary>
        private int _richValueIndex;
        /// <summary>
        /// Cache of value-metadata indexes for errors in the Blocked..RichData range, indexed by
        /// the error's numeric value. A slot holding 0 has not been created yet.
        /// </summary>
        private int[] _errorValueMetadatas;
        /// <summary>
        /// Cache for errors outside that range, keyed by the combined error/subtype value from
        /// GetSubTypeErrorKey.
        /// </summary>
        private Dictionary<UInt16, int> _subTypeErrorValueMetadatas;

        internal SpreadsheetMetadata(Workbook workbook)
        {
            _workbook = workbook;
            _metadataTypes = new DynamicArray<MetadataType>(0);
            // The placeholder at index 0 keeps later type indexes 1-based. Every loop over real
            // types starts at METADATA_RECORD_BASE to skip it.
            _metadataTypes.Add(new MetadataType());
            _valueMetadatas = new DynamicArray<MetadataRecord>(0);
            _cellMetadatas = new DynamicArray<MetadataRecord>(0);
            // -1 marks that no lookup has been done yet. This differs from
            // _dynamicArrayCellMetadata, which uses 0 for the same purpose.
            _dynamicArrayMetadataIndex = _richValueIndex = -1;
            _errorValueMetadatas = new int[15];
            _subTypeErrorValueMetadatas = new Dictionary<UInt16, int>();
        }

        /// <summary>
        ///     Gets the <see cref="Metadata.MetadataType" /> with the specified name.
        /// </summary>
        /// <param name="name">The name of the metadata type to get.</param>
        /// <returns>
        ///     The <see cref="Metadata.MetadataType"/> with the specified name. Returns <see cref="Metadata.MetadataType.Empty"/>
        ///     if there is not a metadata type with the specified name.
        /// </returns>
        internal ref MetadataType TryGetMetadataTypeRef(string name, out bool available)
        {
            // Exact, case-sensitive comparison that scans from index 0, placeholder included.
            // TryGetMetadata instead ignores case and starts at 1.
            int size = _metadataTypes._size;
            var innerArray = _metadataTypes._innerArray;
            for (int i = 0; i != size; i++)
            {
                if (innerArray[i].Name == name)
                {
                    available = true;
                    // Returns a reference into the backing array, so a caller such as Load can
                    // append records to the stored type in place.
                    return ref innerArray[i];
                }
            }

            available = false;
            // On a miss the caller receives a reference to the shared Empty instance and must
            // check available before touching it.
            return ref MetadataType.Empty;
        }

        /// <summary>
        /// Linear ordinal case-insensitive search over the real types. It returns index -1 and
        /// false when only the placeholder exists or no name matches.
        /// </summary>
        private bool TryGetMetadata(string name, out int index)
        {
            int size = _metadataTypes._size;
            if (size > METADATA_RECORD_BASE)
            {
                var innerArray = _metadataTypes._innerArray;
                for (int i = METADATA_RECORD_BASE; i != size; i++)
                {
                    if (CoreRT.EqualsOrdinalIgnoreCase(innerArray[i].Name, name))
                    {
                        index = i;
                        return true;
                    }
                }
            }

            index = -1;
            return false;
        }

        /// <summary>
        /// Resolves the rich-value type index once per instance. It tries the cache, then a name
        /// search, and only then appends a new type whose index is the list size before Add. For
        /// example, with the placeholder plus one type, size 2 becomes the new index.
        /// </summary>
        private int GetRichValueMetadata()
        {
            int index = _richValueIndex;
            if (index < 0)
            {
                if (TryGetMetadata(RICH_VALUE_RECORD, out index))
                {
                    return _richValueIndex = index;
                }

                // The one-argument constructor gives this type the default flag set, CellMetadata
                // included.
                var metadata = new MetadataType(RICH_VALUE_RECORD);
                _richValueIndex = index = _metadataTypes._size;
                _metadataTypes.Add(ref metadata);
            }

            return index;
        }

        /// <summary>
        /// Creates at most one dynamic-array cell record per instance. The first call finds or adds
        /// the XLDAPR type, appends a future record flagged Dynamic, and appends a cell record
        /// pointing at it. Every later call returns the cached 1-based index without adding
        /// anything.
        /// </summary>
        internal int GetDynamicArrayCellMetadata()
        {
            int index = _dynamicArrayCellMetadata;
            if (index == METADATA_RECORD_INVALID)
            {
                int dmi = _dynamicArrayMetadataIndex;
                // Uses the cached type index when set. Otherwise it searches by name, and creates
                // the type only when that search also fails.
                if (dmi < 0 && !TryGetMetadata(DYNAMIC_ARRAY_RECORD, out dmi))
                {
                    var metadata = new MetadataType(DYNAMIC_ARRAY_RECORD);
                    // The default flag set already includes CellMetadata, so this line leaves the
                    // flags unchanged.
                    metadata.Attributes |= MetadataTypeAttributes.CellMetadata;
                    _dynamicArrayMetadataIndex = dmi = _metadataTypes._size;
                    _metadataTypes.Add(ref metadata);
                }

                // Held by ref so that the Add below acts on the list stored in the _metadataTypes
                // element itself.
                ref var futureMetadatas = ref _metadataTypes._innerArray[dmi].FutureMetadataRecords;
                // The field briefly holds the future-record position used as ValueIndex, then is
                // overwritten at the return with the cell index.
                int fmi = _dynamicArrayCellMetadata = futureMetadatas._size;
                futureMetadatas.Add(new FutureMetadataRecord(DynamicArrayProperties.Dynamic));

                _cellMetadatas.Add(new MetadataRecord(dmi, fmi));
                // After Add, the size equals the new record's 1-based position. The first record
                // yields 1, which keeps 0 free as METADATA_RECORD_INVALID and makes the cached
                // value non-zero.
                return _dynamicArrayCellMetadata = _cellMetadatas._size;
            }

            return index;
        }

        internal int GetErrorValueMetadata(CalcError error, CalcError subType = default(CalcError))
        {
            // Single unsigned comparison for Blocked <= error <= RichData. A value below Blocked
            // wraps around to a very large unsigned number and fails the same test as a value
            // above RichData.
            if ((uint)error - (uint)CalcError.Blocked <= (uint)CalcError.RichData - (uint)CalcError.Blocked)
            {
                int errorIndex = (int)error;
                // One cached value-metadata index per error. The subType argument is ignored in
                // this branch, so all calls with the same error share one record.
                int index = _errorValueMetadatas[errorIndex];
                if (index == METADATA_RECORD_INVALID)
                {
                    var richData = _workbook.RichData;
                    // The rich value is requested without a subtype, to match the per-error cache
                    // key.
                    int richValueIndex = richData.GetErrorRichValueIndex(error, default(CalcError));
                    index = AddRichValue(richValueIndex);
                    _errorValueMetadatas[errorIndex] = index;
                }

                return index;
            }
            else
            {
                // Errors outside the range get metadata only together with a subtype. Without one,
                // 0 is returned, meaning the cell carries no value metadata.
                if (subType == default(CalcError))
                {
                    return METADATA_RECORD_INVALID;
                }

                UInt16 key = GetSubTypeErrorKey(error, subType);
                // The first request for an error/subtype pair creates the rich value and its
                // records; repeated pairs reuse the cached index.
                if (!_subTypeErrorValueMetadatas.TryGetValue(key, out int index))
                {
                    var richData = _workbook.RichData;
                    int richValueIndex = richData.GetErrorRichValueIndex(error, subType);
                    index = AddRichValue(richValueIndex);
                    _subTypeErrorValueMetadatas.Add(key, index);
                }

                return index;
            }
        }

        /// <summary>
        /// Appends a rich-data future record to the rich-value type and a value record pointing at
        /// it. It returns the 1-based value-metadata index, for example 1 on the first call. Each
        /// call appends, even for a rich-value index seen before; only callers that cache avoid
        /// duplicates.
        /// </summary>
        private int AddRichValue(int richValueIndex)
        {
            int metadataIndex = GetRichValueMetadata();
            // Taken by ref so the record is added to the list inside the stored type.
            ref var futureMetadatas = ref _metadataTypes._innerArray[metadataIndex].FutureMetadataRecords;
            // The future record's 0-based position before Add becomes the value record's
            // ValueIndex.
            int futureMetadataIndex = futureMetadatas._size;
            futureMetadatas.Add(new FutureMetadataRecord(richValueIndex));

            _valueMetadatas.Add(new MetadataRecord(metadataIndex, futureMetadataIndex));
            return _valueMetadatas._size;
        }

        private UInt16 GetSubTypeErrorKey(CalcError error, CalcError subType)
        {
            // Error byte in the high 8 bits, subtype byte in the low 8. For example, error byte 3
            // with subtype byte 5 gives 0x0305, which is 773.
            return (UInt16)((byte)error << 8 | (byte)subType);
        }

        internal int GetSpillErrorFormulaMetadata(ref FormulaData formulaData, out int cellMetadata)
        {
            // Also returns, through the out parameter, the shared dynamic-array cell record,
            // creating it on first use.
            cellMetadata = GetDynamicArrayCellMetadata();

            int rowCount, columnCount;
            // The spill size comes from the constant array's dimensions when the formula holds
            // one. Otherwise it comes from the row and column counts of its array reference.
            if (formulaData.Obj is ArrayConstants arrayConstants)
            {
                rowCount = arrayConstants._rowCount;
                columnCount = arrayConstants._columnCount;
            }
            else
            {
                var arrayReference = formulaData.ArrayReference;
                rowCount = arrayReference.RowCount;
                columnCount = arrayReference.ColumnCount;
            }

            int richValueIndex = _workbook.RichData.GetSpillErrorRichValueIndex(rowCount, columnCount);

            // A new value record is appended on every call, even for an identical spill size.
            return AddRichValue(richValueIndex);
        }

        internal int GetWebImageValueMetadata(ExportContext context, WebImage webImage)
        {
            // Returns -1, not 0, when the image cannot be loaded or its data is not an ImageBrush.
            // A brush without data gets the cached Rich/WebImageError error metadata instead of an
            // image record.
            if (webImage.Load(true, true))
            {
                if (webImage.Data is GrapeCity.Drawing.ImageBrush imageBrush)
                {
                    if (imageBrush.Data != null)
                    {
                        int localImageRichValueIndex = _workbook.RichData.GetWebImageRichValueIndex(context, webImage);
                        return AddRichValue(localImageRichValueIndex);
                    }
                    else
                    {
                        return GetErrorValueMetadata(CalcError.Rich, CalcError.WebImageError);
                    }
                }
            }

            return -1;
        }

        internal int GetLocalImageValueMetadata(ExportContext context, LocalImage localImage)
        {
            // Not cached: each call appends a new rich value record pair.
            int localImageRichValueIndex = _workbook.RichData.GetLocalImageRichValueIndex(context, localImage);
            return AddRichValue(localImageRichValueIndex);
        }

        /// <summary>
        /// Streams the metadata part and appends to the existing lists without clearing them.
        /// metadataTypes adds types; futureMetadata adds records to a type found by name;
        /// cellMetadata and valueMetadata add rc records. Unknown elements are skipped through
        /// OpenXmlHelper.IgnoreReadingElement.
        /// </summary>
        internal void Load(PackagePart packagePart, ImportContext context)
        {
            var invariantCulture = SpreadsheetHelper.InvariantCultureInfo;
            // Ref local that the cellMetadata and valueMetadata cases retarget, so one shared loop
            // fills whichever list matches the element.
            ref var cellMetadataArray = ref _cellMetadatas;

            using var reader = PackagePartReaderBase.GetReader(packagePart, true, false);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        #region metadataTypes element
                        case "metadataTypes":
                            {
                                // Reads the children up to the closing metadataTypes tag.
                                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        if (reader.LocalName == "metadataType")
                                        {
                                            // Captured before the reader moves onto attributes,
                                            // because on an attribute node IsEmptyElement no
                                            // longer describes the element.
                                            bool isEmpty = reader.IsEmptyElement;

                                            MetadataTypeAttributes attributes = MetadataTypeAttributes.None;
                                            // Starts from no flags and the same default version
                                            // the one-argument constructor uses. A type without a
                                            // name attribute keeps a null Name.
                                            uint minSupportedVersion = 120000u;
                                            string name = null;

                                            if (reader.MoveToFirstAttribute())
                                            {
                                                do
                                                {
                                                    switch (reader.LocalName)
                                                    {
                                                        case "adjust":
                                                            attributes |= MetadataTypeAttributes.Adjust;
                                                            break;
                                                        case "assign":
                                                            attributes |= MetadataTypeAttributes.Assignment;
                                                            break;
                                                        case "cellMeta":
                                                            attributes |= MetadataTypeAttributes.CellMetadata;
                                                            break;
                                                        case "clearAll":
                                                            attributes |= MetadataTypeAttributes.ClearAll;
                                                            break;
                                                        case "clearComments":
                                                            attributes |= MetadataTypeAttributes.ClearComments;
                                                            break;
                                                        case "clearContents":
                                                            // clearContents and delete each set both flags, so
                                                            // either attribute alone yields the pair.
                                                            attributes |= MetadataTypeAttributes.ClearContents | MetadataTypeAttributes.Delete;
                                                            break;
                                                        case "clearFormats":
                                                            attributes |= MetadataTypeAttributes.ClearFormats;
                                                            break;
                                                        case "coerce":
                                                            attributes |= MetadataTypeAttributes.Coercion;
                                                            break;
                                                        case "copy":
                                                            attributes |= MetadataTypeAttributes.Copy;
                                                            break;
                                                        case "delete":
                                                            attributes |= MetadataTypeAttributes.Delete | MetadataTypeAttributes.ClearContents;
                                                            break;
                                                        case "edit":
                                                            attributes |= MetadataTypeAttributes.Edit;
                                                            break;
                                                        case "ghostCol":
                                                            attributes |= MetadataTypeAttributes.GhostColumn;
                                                            break;
                                                        case "ghostRow":
                                                            attributes |= MetadataTypeAttributes.GhostRow;
                                                            break;
                                                        case "merge":
                                                            attributes |= MetadataTypeAttributes.Merge;
                                                            break;
                                                        case "minSupportedVersion":
                                                            // uint.Parse throws on a non-numeric or out-of-range
                                                            // value, which ends the load with an exception.
                                                            minSupportedVersion = uint.Parse(reader.Value, invariantCulture);
                                                            break;
                                                        case "name":
                                                            name = reader.Value;
                                                            break;
                                                        case "pasteAll":
                                                            attributes |= MetadataTypeAttributes.PasteAll;
                                                            break;
                                                        case "pasteBorders":
                                                            attributes |= MetadataTypeAttributes.PasteBorders;
                                                            break;
                                                        case "pasteColWidths":
                                                            attributes |= MetadataTypeAttributes.PasteColWidths;
                                                            break;
                                                        case "pasteComments":
                                                            attributes |= MetadataTypeAttributes.PasteComments;
                                                            break;
                                                        case "pasteDataValidation":
                                                            attributes |= MetadataTypeAttributes.PasteDataValidation;
                                                            break;
                                                        case "pasteFormats":
                                                            attributes |= MetadataTypeAttributes.PasteFormats;
                                                            break;
                                                        case "pasteFormulas":
                                                            attributes |= MetadataTypeAttributes.PasteFormulas;
                                                            break;
                                                        case "pasteNumberFormats":
                                                            attributes |= MetadataTypeAttributes.PasteNumberFormats;
                                                            break;
                                                        case "pasteValues":
                                                            attributes |= MetadataTypeAttributes.PasteValues;
                                                            break;
                                                        case "rowColShift":
                                                            attributes |= MetadataTypeAttributes.RowColShift;
                                                            break;
                                                        case "splitAll":
                                                            attributes |= MetadataTypeAttributes.SplitAll;
                                                            break;
                                                        case "splitFirst":
                                                            attributes |= MetadataTypeAttributes.SplitFirst;
                                                            break;
                                                    }
                                                } while (reader.MoveToNextAttribute());
                                            }

                                            // Appended after any existing types. With only the
                                            // placeholder present, the n-th metadataType in the
                                            // file gets index n, which lines up with the 1-based t
                                            // values read later.
                                            _metadataTypes.Add(new MetadataType(name, attributes, minSupportedVersion));

                                            // An element with children is passed to
                                            // IgnoreReadingElement so its content does not reach
                                            // the surrounding loop.
                                            if (!isEmpty)
                                            {
                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                            }
                                        }
                                        else
                                        {
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                        }
                                    }
                                }

                                break;
                            }
                        #endregion
                        #region futureMetadata element
                        case "futureMetadata":
                            {
                                // Looks the type up by exact name, so its metadataType must
                                // already have been read. A futureMetadata block whose name is
                                // unknown is skipped entirely.
                                ref var metadataType = ref TryGetMetadataTypeRef(reader.GetAttribute("name"), out bool available);
                                if (available)
                                {
                                    // Each bk child becomes one future record. Their order gives
                                    // the 0-based v positions that rc records refer to.
                                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                    {
                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            if (reader.LocalName == "bk")
                                            {
                                                // Moves from bk onto its extLst. Each pass of the
                                                // loop below reads an ext element and then its
                                                // single child element.
                                                reader.Read();
                                                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                                {
                                                    switch (reader.GetAttribute("uri"))
                                                    {
                                                        case DYNAMIC_ARRAY_PROPERTIES_GUID:
                                                            #region dynamicArrayProperties
                                                            {
                                                                // Steps from ext to its dynamicArrayProperties
                                                                // child, whose attributes are read below.
                                                                reader.Read();
                                                                bool isEmpty = reader.IsEmptyElement;

                                                                DynamicArrayProperties daProps = DynamicArrayProperties.None;
                                                                if (reader.MoveToFirstAttribute())
                                                                {
                                                                    do
                                                                    {
                                                                        switch (reader.LocalName)
                                                                        {
                                                                            case "fCollapsed":
                                                                                daProps |= DynamicArrayProperties.Collapsed;
                                                                                break;
                                                                            case "fDynamic":
                                                                                daProps |= DynamicArrayProperties.Dynamic;
                                                                                // Any dynamic array flagged in the file turns on the
                                                                                // dynamic-array calc feature for the whole import.
                                                                                context.CalcFeatures |= _CalcFeatures.DynamicArray;
                                                                                break;
                                                                        }
                                                                    } while (reader.MoveToNextAttribute());
                                                                }

                                                                // Added through the ref, so the record lands in the
                                                                // stored type's list.
                                                                metadataType.FutureMetadataRecords.Add(new FutureMetadataRecord(daProps));

                                                                if (!isEmpty)
                                                                {
                                                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                                                }
                                                            }
                                                            #endregion
                                                            break;
                                                        case RICH_DATA_GUID:
                                                            #region rvb
                                                            {
                                                                // Steps from ext to its rvb child.
                                                                reader.Read();
                                                                bool isEmpty = reader.IsEmptyElement;

                                                                // int.Parse throws when the i attribute is missing
                                                                // (null) or not numeric.
                                                                metadataType.FutureMetadataRecords.Add(new FutureMetadataRecord(int.Parse(reader.GetAttribute("i"), invariantCulture)));

                                                                if (!isEmpty)
                                                                {
                                                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                                                }
                                                            }
                                                            #endregion
                                                            break;
                                                        default:
                                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                                            break;
                                                    }
                                                }

                                                // Steps past the extLst and bk end tags so the outer
                                                // loop resumes at the next bk or at the end of
                                                // futureMetadata.
                                                reader.Read();
                                                reader.Read();
                                            }
                                            else
                                            {
                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                }

                                break;
                            }
                        #endregion
                        #region cellMetadata or valueMetadata element
                        case "cellMetadata":
                            // Retargets the ref local and jumps into the shared loop below.
                            cellMetadataArray = ref _cellMetadatas;
                            goto LoadMetadata;
                        case "valueMetadata":
                            cellMetadataArray = ref _valueMetadatas;
                        LoadMetadata:
                            {
                                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        if (reader.LocalName == "bk")
                                        {
                                            // Each rc inside a bk becomes one record, kept in file
                                            // order so its 1-based position matches the index
                                            // cells use.
                                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                            {
                                                if (reader.LocalName == "rc")
                                                {
                                                    // Without attributes, t defaults to 1, the first
                                                    // real type, and v defaults to 0.
                                                    int metadataIndex = 1;
                                                    int futureMetadataIndex = default;
                                                    // An rc without attributes leaves the reader on the
                                                    // element itself. Its name matches no case, so the
                                                    // record is stored with the defaults.
                                                    reader.MoveToFirstAttribute();
                                                    do
                                                    {
                                                        switch (reader.LocalName)
                                                        {
                                                            case "t":
                                                                metadataIndex = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                                                                break;
                                                            case "v":
                                                                futureMetadataIndex = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                                                                break;
                                                        }
                                                    } while (reader.MoveToNextAttribute());

                                                    // The indexes are stored as read, without checking
                                                    // them against the loaded types.
                                                    cellMetadataArray.Add(new MetadataRecord(metadataIndex, futureMetadataIndex));
                                                }
                                                else
                                                {
                                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                        }
                                    }
                                }

                                break;
                            }
                        #endregion
                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the whole metadata part from the current lists. Type and record indexes are
        /// written exactly as held in memory, so what Load reads back matches what the Get methods
        /// returned.
        /// </summary>
        internal void Save(PackagePart metadataPackagePart)
        {
            var invariantCulture = SpreadsheetHelper.InvariantCultureInfo;

            using (var writer = PackagePartWriterBase.GetWriter(metadataPackagePart))
            {
                // Entry i names the XML attribute for flag bit i; null slots write nothing. The 31
                // entries cover bits 0 to 30.
                string[] attributes =
                {
                    "ghostRow", "ghostCol", "edit", null, "copy", "pasteAll", "pasteFormulas", "pasteValues",
                    "pasteNumberFormats", "pasteComments", "pasteDataValidation", "pasteBorders", "pasteColWidths",
                    "pasteFormats", "merge", "splitFirst", "splitAll", "rowColShift", "clearAll", "clearFormats",
                    "clearContents", "clearComments", "assign", null, null, null, null, null, "coerce", "adjust", "cellMeta"
                };

                writer.WriteStartDocument(true);
                // The xda and xlrd prefixes are declared on the root so the prefixed elements
                // written later, with a null namespace argument, resolve to them.
                writer.WriteStartElement("metadata", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                writer.WriteAttributeString("xmlns", "xda", null, "http://schemas.microsoft.com/office/spreadsheetml/2017/dynamicarray");
                writer.WriteAttributeString("xmlns", "xlrd", null, "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");

                int count = _metadataTypes._size;
                var metadataTypes = _metadataTypes._innerArray;
                #region metadataType
                {
                    writer.WriteStartElement("metadataTypes");
                    // The count excludes the placeholder at index 0.
                    writer.WriteAttributeString("count", (count - METADATA_RECORD_BASE).ToString(invariantCulture));
                    for (int i = METADATA_RECORD_BASE; i != count; i++)
                    {
                        writer.WriteStartElement("metadataType");
                        writer.WriteAttributeString("name", metadataTypes[i].Name);
                        writer.WriteAttributeString("minSupportedVersion", metadataTypes[i].MinSupportedVersion.ToString(invariantCulture));

                        int index = 0;
                        // The mask clears bit 31 so attr stays non-negative and the loop runs. The
                        // loop ends once the remaining higher bits are all zero.
                        int attr = (int)metadataTypes[i].Attributes & int.MaxValue;
                        while (attr > 0)
                        {
                            // For example, attr 0b10001 writes ghostRow="1" at bit 0 and copy="1"
                            // at bit 4. A bit that lands on a null slot is dropped.
                            if ((attr & 1) != 0)
                            {
                                string element = attributes[index];
                                if (element != null)
                                {
                                    writer.WriteAttributeString(element, "1");
                                }
                            }
                            attr >>= 1;
                            ++index;
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                #endregion
                #region futureMetadata
                for (int i = METADATA_RECORD_BASE; i != count; i++)
                {
                    int subCount = metadataTypes[i].FutureMetadataRecords._size;
                    // Types with no records get no futureMetadata element.
                    if (subCount == METADATA_RECORD_INVALID)
                        continue;

                    writer.WriteStartElement("futureMetadata");
                    writer.WriteAttributeString("name", metadataTypes[i].Name);
                    writer.WriteAttributeString("count", subCount.ToString(invariantCulture));
                    var futureMetadatas = metadataTypes[i].FutureMetadataRecords._innerArray;
                    for (int j = 0; j != subCount; j++)
                    {
                        // Type picks which of the two overlapping fields is written out.
                        switch (futureMetadatas[j].Type)
                        {
                            case FutureMetadataRecordType.DynamicArray:
                                {
                                    writer.WriteStartElement("bk");
                                    writer.WriteStartElement("extLst");
                                    writer.WriteStartElement("ext");
                                    writer.WriteAttributeString("uri", DYNAMIC_ARRAY_PROPERTIES_GUID);
                                    writer.WriteStartElement("xda", "dynamicArrayProperties", null);

                                    var props = futureMetadatas[j].DynamicArrayProperties;
                                    // Both flags are always written, as 0 or 1.
                                    writer.WriteAttributeString("fCollapsed", (props & DynamicArrayProperties.Collapsed) == DynamicArrayProperties.None ? "0" : "1");
                                    writer.WriteAttributeString("fDynamic", (props & DynamicArrayProperties.Dynamic) == DynamicArrayProperties.None ? "0" : "1");
                                    writer.WriteEndElement();

                                    writer.WriteEndElement();
                                    writer.WriteEndElement();
                                    writer.WriteEndElement();
                                }
                                break;
                            case FutureMetadataRecordType.RichData:
                                {
                                    writer.WriteStartElement("bk");
                                    writer.WriteStartElement("extLst");
                                    writer.WriteStartElement("ext");
                                    writer.WriteAttributeString("uri", RICH_DATA_GUID);
                                    writer.WriteStartElement("xlrd", "rvb", null);
                                    writer.WriteAttributeString("i", futureMetadatas[j].RichValueID.ToString(invariantCulture));
                                    writer.WriteEndElement();

                                    writer.WriteEndElement();
                                    writer.WriteEndElement();
                                    writer.WriteEndElement();
                                }
                                break;
                        }
                    }
                    writer.WriteEndElement();
                }
                #endregion
                // Each list is written only when it is non-empty, after all types and future
                // records, so every t and v written refers to an element already in the part.
                WriteMetadatas(writer, "cellMetadata", in _cellMetadatas);
                WriteMetadatas(writer, "valueMetadata", in _valueMetadatas);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes nothing, not even an empty element, when the list is empty. Otherwise it writes
        /// one bk/rc pair per record, in list order, so the 1-based position of each rc equals the
        /// index returned when the record was created.
        /// </summary>
        private void WriteMetadatas(XmlWriter writer, string elementName, in DynamicArray<MetadataRecord> metadataArray)
        {
            var invariantCulture = SpreadsheetHelper.InvariantCultureInfo;

            int count = metadataArray._size;
            if (count > METADATA_RECORD_INVALID)
            {
                var metadatas = metadataArray._innerArray;
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("count", count.ToString(invariantCulture));
                for (int i = 0; i != count; i++)
                {
                    writer.WriteStartElement("bk");
                    writer.WriteStartElement("rc");
                    writer.WriteAttributeString("t", metadatas[i].TypeIndex.ToString(invariantCulture));
                    writer.WriteAttributeString("v", metadatas[i].ValueIndex.ToString(invariantCulture));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}

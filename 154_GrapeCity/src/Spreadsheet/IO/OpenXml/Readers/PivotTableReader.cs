/*
 * Reads one pivot table definition part of a spreadsheet package into a SpreadsheetPivotTable and
 * attaches that table to its pivot cache definition. Load first resolves the part's pivot cache
 * relationship and returns null when the import context does not hold that cache. It then walks
 * the root attributes into a PivotTableOptions bit set and hands each child element, chosen mostly
 * by the length of its local name, to inline code or to the private Read helpers. One char buffer,
 * pinned for the whole walk, is shared with every helper; each value read into it must become a
 * string or number before the next read overwrites it. After the walk, version attributes adjust a
 * few option bits, the options are stored once, and the table is registered with its cache
 * definition, which is loaded and stored on demand.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
    /// <summary>
    /// Load is the only entry point, and every other member is a helper it reaches, either directly
    /// or through ReadPivotField, ReadPivotHierarchy and ReadPivotFilter. This class declares no
    /// instance fields. The buffer, the pinned pointer and the option bits all live in Load's
    /// locals and are passed down to the helpers as arguments.
    /// </summary>
    internal sealed class PivotTableReader : PackagePartReader<SpreadsheetPivotTable>
    {
        /// <summary>
        /// Compared with the uri attribute of each ext element in the table's extLst. A match sends
        /// the ext's first child to ReadPivotTableDefX14. The comparison is an exact,
        /// case-sensitive string match, so the mixed letter case in these values must be kept
        /// exactly as written.
        /// </summary>
        private const string PivotTableDefX14ExtensionUri = "{962EF5D1-5CA2-4c93-8EF4-DBF5C05439D2}";
        /// <summary>
        /// The uri whose ext content goes to ReadPivotTableDefX16. It is matched with the same
        /// exact, ordinal string comparison as the constant above.
        /// </summary>
        private const string PivotTableDefX16ExtensionUri = "{747A6164-185A-40DC-8AA5-F01512510D54}";
        /// <summary>
        /// ReadPivotField opens only an ext that carries this uri inside a pivot field's extLst,
        /// and searches its pivotField child for the fillDownLabels attribute. Every other ext
        /// there is skipped whole.
        /// </summary>
        private const string PivotFieldExtensionUri = "{2946ED86-A175-432a-8AC1-64E0C546D7DE}";
        /// <summary>
        /// ReadPivotDataField opens an ext with this uri and looks inside it for a dataField
        /// element whose pivotShowAs attribute can replace the calculation the data field already
        /// holds.
        /// </summary>
        private const string PivotDataFieldExtensionUri = "{E15A36E0-9728-4e99-A89B-3F7291B0FE68}";
        /// <summary>
        /// ReadPivotFilter opens an ext with this uri and reads useWholeDay from its pivotFilter
        /// child. An ext with any other uri is skipped.
        /// </summary>
        private const string PivotTableFilterExtensionUri = "{0605FD5F-26C8-4aeb-8148-2DB25E43C511}";
        /// <summary>
        /// The namespace that the dataField element inside the data field extension must carry. A
        /// dataField in any other namespace is skipped rather than read.
        /// </summary>
        private const string ExtensionNs2009Main = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
        /// <summary>
        /// Boundary for number format ids. ReadPivotField and ReadPivotDataField use an id below
        /// this value as it is written, and look up an id of this value or more in the import
        /// context's NumberFormatMapper. For example, 14 stays 14, while 170 is replaced by
        /// whatever the mapper holds for 170.
        /// </summary>
        private const int StandardFormatCount = 164;

        /// <summary>
        /// Bit values that ReadPivotMemberProperty ORs into a member property's _options. At 1, 2
        /// and 4 they occupy separate bits, so showCell, showTip and showAsCaption are set or
        /// cleared independently. All three true gives 7, and only showTip true gives 2.
        /// </summary>
        private const int MemberPropertyShowCell = 1;
        private const int MemberPropertyShowTip = 2;
        private const int MemberPropertyShowAsCaption = 4;

        /// <summary>
        /// Integer codes that the attribute switches compare against the values from
        /// SwitchMapper.PivotTableAttributesMap. No constant is 0, and Dictionary.TryGetValue sets
        /// its out value to 0 on a miss. An attribute name that the map does not hold therefore
        /// matches no case and is passed over.
        /// </summary>
        private static class PivotTableAttributes
        {
            /// <summary>
            /// The name code is -1, not 0, which keeps it distinct from the 0 that a failed lookup
            /// produces.
            /// </summary>
            public const int name = -1;
            public const int cacheId = 1;
            public const int dataOnRows = 2;
            public const int dataPosition = 3;
            public const int autoFormatId = 4;
            public const int applyNumberFormats = 5;
            public const int applyBorderFormats = 6;
            public const int applyFontFormats = 7;
            public const int applyPatternFormats = 8;
            public const int applyAlignmentFormats = 9;
            public const int applyWidthHeightFormats = 10;
            public const int dataCaption = 11;
            public const int grandTotalCaption = 12;
            public const int errorCaption = 13;
            public const int showError = 14;
            public const int missingCaption = 15;
            public const int showMissing = 16;
            public const int pageStyle = 17;
            public const int pivotTableStyle = 18;
            public const int vacatedStyle = 19;
            public const int tag = 20;
            public const int updatedVersion = 21;
            public const int asteriskTotals = 23;
            public const int showItems = 24;
            public const int editData = 25;
            public const int disableFieldList = 26;
            public const int showCalcMbrs = 27;
            public const int visualTotals = 28;
            public const int showMultipleLabel = 29;
            public const int showDataDropDown = 30;
            public const int showDrill = 31;
            public const int printDrill = 32;
            public const int showMemberPropertyTips = 33;
            public const int showDataTips = 34;
            public const int enableWizard = 35;
            public const int enableDrill = 36;
            public const int enableFieldProperties = 37;
            public const int preserveFormatting = 38;
            public const int useAutoFormatting = 39;
            public const int pageWrap = 40;
            /// <summary>
            /// The codes from here down are handled only by ReadPivotTableDefX14, which looks up
            /// the same map while the reader is on the extension element. Load's own switch has no
            /// case for them, so on the root element they are ignored.
            /// </summary>
            public const int pageOverThenDown = 41;
            public const int subtotalHiddenItems = 42;
            public const int rowGrandTotals = 43;
            public const int colGrandTotals = 44;
            public const int fieldPrintTitles = 45;
            public const int itemPrintTitles = 46;
            public const int mergeItem = 47;
            public const int showDropZones = 48;
            public const int createdVersion = 49;
            public const int indent = 50;
            public const int showEmptyRow = 51;
            public const int showEmptyCol = 52;
            public const int showHeaders = 53;
            public const int compact = 54;
            public const int outline = 55;
            public const int outlineData = 56;
            public const int compactData = 57;
            public const int published = 58;
            public const int gridDropZones = 59;
            public const int immersive = 60;
            public const int multipleFieldFilters = 61;
            public const int chartFormat = 62;
            public const int rowHeaderCaption = 63;
            public const int colHeaderCaption = 64;
            public const int fieldListSortAscending = 65;
            public const int mdxSubqueries = 66;
            public const int customListSort = 67;
            public const int fillDownLabels = 68;
            public const int visualTotalsForSets = 69;
            public const int calculatedMembersInFilters = 70;
            public const int altText = 71;
            public const int altTextSummary = 72;
            public const int enableEdit = 73;
            public const int autoApply = 74;
            public const int allocationMethod = 75;
            public const int weightExpression = 76;
            public const int hideValuesRow = 77;
        }

        /// <summary>
        /// Codes that ReadPivotField matches against SwitchMapper.PivotTableFieldAttributesMap. As
        /// with the table codes, none is 0, so a name missing from the map leaves the switch value
        /// at 0 and is ignored.
        /// </summary>
        private static class PivotTableFieldAttributes
        {
            public const int name = -1;
            public const int axis = 1;
            public const int dataField = 2;
            public const int subtotalCaption = 3;
            public const int showDropDowns = 4;
            public const int hiddenLevel = 5;
            public const int uniqueMemberProperty = 6;
            public const int compact = 7;
            public const int allDrilled = 8;
            public const int numFmtId = 9;
            public const int outline = 10;
            public const int subtotalTop = 11;
            public const int dragToRow = 12;
            public const int dragToCol = 13;
            public const int multipleItemSelectionAllowed = 14;
            public const int dragToPage = 15;
            public const int dragToData = 16;
            public const int dragOff = 17;
            public const int showAll = 18;
            public const int insertBlankRow = 19;
            public const int serverField = 20;
            public const int insertPageBreak = 21;
            public const int autoShow = 22;
            public const int topAutoShow = 23;
            public const int hideNewItems = 24;
            public const int measureFilter = 25;
            public const int includeNewItemsInFilter = 26;
            public const int itemPageCount = 27;
            public const int sortType = 28;
            public const int dataSourceSort = 29;
            public const int nonAutoSortDefault = 30;
            public const int rankBy = 31;
            public const int defaultSubtotal = 32;
            public const int sumSubtotal = 33;
            public const int countASubtotal = 34;
            public const int avgSubtotal = 35;
            public const int maxSubtotal = 36;
            public const int minSubtotal = 37;
            public const int productSubtotal = 38;
            public const int countSubtotal = 39;
            public const int stdDevSubtotal = 40;
            public const int stdDevPSubtotal = 41;
            public const int varSubtotal = 42;
            public const int varPSubtotal = 43;
            public const int showPropCell = 44;
            public const int showPropTip = 45;
            public const int showPropAsCaption = 46;
            public const int defaultAttributeDrillState = 47;
        }

        /// <summary>
        /// Fills the pivotTable argument from the part, writing its fields directly as the XML is
        /// read, and returns that table. It returns null when the part has no pivot cache
        /// definition relationship, or when that cache is not yet in context.PivotCacheDefs. On
        /// success, the table is also added to the cache definition that its relationship resolves
        /// to.
        /// </summary>
        [SecuritySafeCritical]
        public override unsafe SpreadsheetPivotTable Load(PackagePart packagePart, ImportContext context, SpreadsheetPivotTable pivotTable = null)
        {
            // Only the first relationship of the pivot cache definition type is used. With none,
            // no XML is read and null is returned.
            PackageRelationship pivotCacheDefRelationship = packagePart.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition").FirstOrDefault();
            if (pivotCacheDefRelationship == null)
                return null;

            // A relative target is rebased onto the workbook folder to form the dictionary key.
            // For example, "../pivotCache/pivotCacheDefinition1.xml" loses its first two chars to
            // give "/pivotCache/pivotCacheDefinition1.xml", which becomes
            // "/xl/pivotCache/pivotCacheDefinition1.xml". A target that does not start with "../"
            // is used as it stands.
            string targetUri = pivotCacheDefRelationship.TargetUri;
            if (targetUri.StartsWith("../"))
                targetUri = "/xl" + targetUri.Substring(2);

            PivotCacheDefinition pivotCacheDef;
            // The cache definition must already be loaded under that key. The pivotFields branch
            // indexes its fields by position, so without the cache the part is not parsed at all
            // and null is returned.
            if (!context.PivotCacheDefs.TryGetValue(targetUri, out pivotCacheDef))
                return null;

            // The reader is disposed when this using block ends, after the options have been
            // stored on the table. The cache registration below runs without it.
            using (XmlReader reader = PackagePartReaderBase.GetReader(packagePart, true, false))
            {
                char* characters;
                // One buffer of 32767 chars serves every attribute read in Load and in its
                // helpers. ReadValueChunk copies at most the requested count, so an attribute
                // longer than 32767 chars yields only its first 32767. Each value must be
                // converted before the next read reuses the buffer.
                char[] buffer = new char[short.MaxValue];

                // These bits stay set unless an attribute turns them off; every other bit starts
                // clear and needs an attribute value of true. EnabledSubtotalsDefault and
                // SubtotalsOnTopDefault are preset too. In this class only ReadPivotTableDefX16
                // can clear them, and a createdVersion below 3 turns EnabledSubtotalsDefault back
                // on afterwards.
                PivotTableOptions pivotTableOptions =
                    PivotTableOptions.ShowMissing |
                    PivotTableOptions.ShowItems |
                    PivotTableOptions.ShowCalcMbrs |
                    PivotTableOptions.VisualTotals |
                    PivotTableOptions.ShowMultipleLabel |
                    PivotTableOptions.ShowDataDropDown |
                    PivotTableOptions.ShowDrill |
                    PivotTableOptions.ShowMemberPropertyTips |
                    PivotTableOptions.ShowDataTips |
                    PivotTableOptions.EnableWizard |
                    PivotTableOptions.EnableDrill |
                    PivotTableOptions.EnableFieldProperties |
                    PivotTableOptions.PreserveFormatting |
                    PivotTableOptions.RowGrandTotals |
                    PivotTableOptions.ColGrandTotals |
                    PivotTableOptions.ShowDropZones |
                    PivotTableOptions.ShowHeaders |
                    PivotTableOptions.Compact |
                    PivotTableOptions.CompactData |
                    PivotTableOptions.Immersive |
                    PivotTableOptions.MultipleFieldFilters |
                    PivotTableOptions.CustomListSort |
                    PivotTableOptions.EnabledSubtotalsDefault |
                    PivotTableOptions.SubtotalsOnTopDefault;

                // Used as the read count for text and numeric attributes. It equals the buffer
                // length, so no single read can run past the end of the buffer.
                const int maxCharacters = short.MaxValue;
                bool isEmptyElement;
                int valueCharCount;
                // The same map also drives ReadPivotTableDefX14, so one dictionary covers both the
                // root attributes and the X14 extension attributes.
                Dictionary<string, int> switcher = SwitchMapper.PivotTableAttributesMap;
                int pivotTableSwitch;
                // Both start at 0. A definition without updatedVersion or createdVersion therefore
                // gets the low-version adjustments applied after the walk.
                int updatedVersion = 0;
                int createdVersion = 0;

                // Pins the buffer so that characters can point into it, and strings are built from
                // that pointer after each ReadValueChunk. Every use of the pointer, including the
                // helper calls that receive it, happens inside this block, where the pin holds.
                fixed (char* pCharacters = buffer)
                {
                    characters = pCharacters;
                    // The current element's attributes are read before the child loop moves the
                    // reader off the element. An element without attributes goes straight to the
                    // children and keeps the preset options.
                    if (reader.MoveToFirstAttribute())
                    {
                        do
                        {
                            // The lookup result is not tested. On a miss, pivotTableSwitch becomes
                            // 0, which no case matches. The variable is reassigned on every pass,
                            // so a code from the previous attribute never carries over.
                            switcher.TryGetValue(reader.LocalName, out pivotTableSwitch);
                            switch (pivotTableSwitch)
                            {
                                case PivotTableAttributes.name:
                                    // The table name is stored as read, without the XML unescaping
                                    // that the field and data field names get in the helpers.
                                    pivotTable._name = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.cacheId:
                                    // cacheId is kept in the table's own field. Load finds the
                                    // cache through the relationship and does not use this id to
                                    // do so.
                                    pivotTable._cacheId = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.dataOnRows:
                                    // Boolean test shared by the flag attributes. At most five
                                    // chars are read, and the value is true only when it is the
                                    // single char "1" or has four chars starting with t or T
                                    // (OR-ing 32 folds an ASCII capital to lower case). So "1",
                                    // "true" and "True" set the bit, while "0", "false" (five
                                    // chars) and an empty value clear it.
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.DataOnRows;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.DataOnRows;
                                    break;
                                case PivotTableAttributes.dataPosition:
                                    // dataPosition, like most numeric attributes here, goes
                                    // through the unsigned parse helper and is then cast to int.
                                    pivotTable._dataPosition = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.autoFormatId:
                                    pivotTable._autoFormatId = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.applyNumberFormats:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ApplyNumberFormats;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ApplyNumberFormats;
                                    break;
                                case PivotTableAttributes.applyBorderFormats:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ApplyBorderFormats;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ApplyBorderFormats;
                                    break;
                                case PivotTableAttributes.applyFontFormats:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ApplyFontFormats;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ApplyFontFormats;
                                    break;
                                case PivotTableAttributes.applyPatternFormats:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ApplyPatternFormats;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ApplyPatternFormats;
                                    break;
                                case PivotTableAttributes.applyAlignmentFormats:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ApplyAlignmentFormats;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ApplyAlignmentFormats;
                                    break;
                                case PivotTableAttributes.applyWidthHeightFormats:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ApplyWidthHeightFormats;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ApplyWidthHeightFormats;
                                    break;
                                case PivotTableAttributes.dataCaption:
                                    // Captions are copied as read. An empty attribute gives a
                                    // zero-length read and so an empty string, not null.
                                    pivotTable.DataCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.grandTotalCaption:
                                    pivotTable.GrandTotalCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.errorCaption:
                                    pivotTable.ErrorCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.showError:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowError;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowError;
                                    break;
                                case PivotTableAttributes.missingCaption:
                                    pivotTable.MissingCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.showMissing:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    // showMissing is a preset bit. An absent attribute leaves it
                                    // on, while an explicit false value clears it, so an absent
                                    // attribute and a false one give different results.
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowMissing;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowMissing;
                                    break;
                                case PivotTableAttributes.pageStyle:
                                    pivotTable._pageStyle = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.pivotTableStyle:
                                    // The style name is written here, and written again if a
                                    // pivotTableStyleInfo child carries a name attribute. The
                                    // child is read later, so its name wins.
                                    pivotTable._pivotTableStyle._name = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.vacatedStyle:
                                    pivotTable._vacatedStyle = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.tag:
                                    pivotTable._tag = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.updatedVersion:
                                    // The parsed value is narrowed through sbyte before widening
                                    // back to int. Values up to 127 survive unchanged, but in an
                                    // unchecked context 200 comes back as -56, which then counts
                                    // as below 4 in the version check after the walk.
                                    updatedVersion = (sbyte)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.asteriskTotals:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.AsteriskTotals;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.AsteriskTotals;
                                    break;
                                // showItems is a preset bit as well; only an explicit false value
                                // clears it.
                                case PivotTableAttributes.showItems:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowItems;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowItems;
                                    break;
                                case PivotTableAttributes.editData:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.EditData;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.EditData;
                                    break;
                                case PivotTableAttributes.disableFieldList:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.DisableFieldList;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.DisableFieldList;
                                    break;
                                case PivotTableAttributes.showCalcMbrs:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowCalcMbrs;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowCalcMbrs;
                                    break;
                                case PivotTableAttributes.visualTotals:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.VisualTotals;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.VisualTotals;
                                    break;
                                case PivotTableAttributes.showMultipleLabel:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowMultipleLabel;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowMultipleLabel;
                                    break;
                                case PivotTableAttributes.showDataDropDown:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowDataDropDown;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowDataDropDown;
                                    break;
                                case PivotTableAttributes.showDrill:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowDrill;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowDrill;
                                    break;
                                case PivotTableAttributes.printDrill:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.PrintDrill;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.PrintDrill;
                                    break;
                                case PivotTableAttributes.showMemberPropertyTips:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowMemberPropertyTips;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowMemberPropertyTips;
                                    break;
                                case PivotTableAttributes.showDataTips:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowDataTips;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowDataTips;
                                    break;
                                case PivotTableAttributes.enableWizard:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.EnableWizard;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.EnableWizard;
                                    break;
                                case PivotTableAttributes.enableDrill:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.EnableDrill;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.EnableDrill;
                                    break;
                                case PivotTableAttributes.enableFieldProperties:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.EnableFieldProperties;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.EnableFieldProperties;
                                    break;
                                case PivotTableAttributes.preserveFormatting:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.PreserveFormatting;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.PreserveFormatting;
                                    break;
                                case PivotTableAttributes.useAutoFormatting:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.UseAutoFormatting;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.UseAutoFormatting;
                                    break;
                                case PivotTableAttributes.pageWrap:
                                    // pageWrap is written through the public PageFieldWrapCount
                                    // property rather than a backing field, so that setter runs
                                    // during load.
                                    pivotTable.PageFieldWrapCount = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.pageOverThenDown:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.PageOverThenDown;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.PageOverThenDown;
                                    break;
                                case PivotTableAttributes.subtotalHiddenItems:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.SubtotalHiddenItems;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.SubtotalHiddenItems;
                                    break;
                                case PivotTableAttributes.rowGrandTotals:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.RowGrandTotals;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.RowGrandTotals;
                                    break;
                                case PivotTableAttributes.colGrandTotals:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ColGrandTotals;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ColGrandTotals;
                                    break;
                                case PivotTableAttributes.fieldPrintTitles:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.FieldPrintTitles;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.FieldPrintTitles;
                                    break;
                                case PivotTableAttributes.itemPrintTitles:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ItemPrintTitles;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ItemPrintTitles;
                                    break;
                                case PivotTableAttributes.mergeItem:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.MergeItem;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.MergeItem;
                                    break;
                                case PivotTableAttributes.showDropZones:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowDropZones;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowDropZones;
                                    break;
                                case PivotTableAttributes.createdVersion:
                                    // Narrowed through sbyte in the same way as updatedVersion,
                                    // and later compared with 3 to decide whether
                                    // EnabledSubtotalsDefault is forced on.
                                    createdVersion = (sbyte)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.indent:
                                    // indent also goes through a public property setter, Indent.
                                    pivotTable.Indent = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.showEmptyRow:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowEmptyRow;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowEmptyRow;
                                    break;
                                case PivotTableAttributes.showEmptyCol:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowEmptyCol;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowEmptyCol;
                                    break;
                                case PivotTableAttributes.showHeaders:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.ShowHeaders;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.ShowHeaders;
                                    break;
                                case PivotTableAttributes.compact:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.Compact;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.Compact;
                                    break;
                                case PivotTableAttributes.outline:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.Outline;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.Outline;
                                    break;
                                case PivotTableAttributes.outlineData:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.OutlineData;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.OutlineData;
                                    break;
                                case PivotTableAttributes.compactData:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.CompactData;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.CompactData;
                                    break;
                                case PivotTableAttributes.published:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.Published;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.Published;
                                    break;
                                case PivotTableAttributes.gridDropZones:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.GridDropZones;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.GridDropZones;
                                    break;
                                case PivotTableAttributes.immersive:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.Immersive;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.Immersive;
                                    break;
                                case PivotTableAttributes.multipleFieldFilters:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.MultipleFieldFilters;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.MultipleFieldFilters;
                                    break;
                                case PivotTableAttributes.chartFormat:
                                    // chartFormat is stored straight from the parse helper,
                                    // without the int cast that the other numeric attributes use.
                                    pivotTable._chartFormat = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.rowHeaderCaption:
                                    pivotTable.RowHeaderCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.colHeaderCaption:
                                    pivotTable.ColumnHeaderCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                    break;
                                case PivotTableAttributes.fieldListSortAscending:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.FieldListSortAscending;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.FieldListSortAscending;
                                    break;
                                case PivotTableAttributes.mdxSubqueries:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.MdxSubqueries;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.MdxSubqueries;
                                    break;
                                case PivotTableAttributes.customListSort:
                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                    if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                        pivotTableOptions |= PivotTableOptions.CustomListSort;
                                    else
                                        pivotTableOptions &= ~PivotTableOptions.CustomListSort;
                                    break;
                            }
                        } while (reader.MoveToNextAttribute());
                    }

                    // Reads each node after the root attributes, but only element nodes are
                    // dispatched. Each branch consumes the element it handles, including its
                    // children, so the next Read normally continues with a sibling or with the
                    // root's end tag.
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                string localName = reader.LocalName;
                                // Child elements are told apart by local name length first. Where
                                // two names share a length, one distinguishing char decides. An
                                // element whose length has no case here goes to ResolveElement. A
                                // new element name with an existing length needs a check that the
                                // char test still separates the names.
                                switch (localName.Length)
                                {
                                    case 6: // extLst
                                        // An empty extLst has no ext children to walk.
                                        if (reader.IsEmptyElement)
                                            break;

                                        // Walks the ext children until the extLst end tag. Text
                                        // and whitespace nodes are passed over by the continue
                                        // below.
                                        while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                                continue;

                                            // Emptiness is captured while the reader is still on
                                            // the ext element. After MoveToAttribute the reader
                                            // sits on the attribute, and IsEmptyElement no longer
                                            // describes the element.
                                            isEmptyElement = reader.IsEmptyElement;
                                            // An ext without a uri attribute is not inspected; it
                                            // goes straight to the skip below.
                                            if (reader.MoveToAttribute("uri"))
                                            {
                                                // A switch on a string compares ordinally, so only
                                                // the exact uri text selects an extension reader.
                                                switch (reader.Value)
                                                {
                                                    case PivotTableDefX14ExtensionUri:
                                                        // Read moves from the uri attribute to the ext
                                                        // element's first child node, which the extension
                                                        // reader then treats as its element.
                                                        reader.Read();
                                                        // Option changes come back through the ref argument,
                                                        // so they join the bits that Load stores at the end.
                                                        ReadPivotTableDefX14(reader, buffer, characters, pivotTable, ref pivotTableOptions);
                                                        break;
                                                    case PivotTableDefX16ExtensionUri:
                                                        reader.Read();
                                                        // The X16 reader takes only the buffer and no
                                                        // pointer, because it reads nothing but boolean
                                                        // attributes.
                                                        ReadPivotTableDefX16(reader, pivotTable, buffer, ref pivotTableOptions);
                                                        break;
                                                    default:
                                                        // Back from the uri attribute to the ext
                                                        // element, so the skip below passes it whole.
                                                        reader.MoveToElement();
                                                        break;
                                                }
                                            }
                                            // A non-empty ext is then passed to
                                            // IgnoreReadingElement, while an empty one has nothing
                                            // more to consume.
                                            if (!isEmptyElement)
                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                        }
                                        break;
                                    case 7: // filters or formats
                                        // The char at index 1 is 'o' in formats, which is skipped
                                        // entirely, and 'i' in filters, which is read below.
                                        if (localName[1] == 'o')
                                        {
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                            break;
                                        }
                                        // An empty filters element adds no filters.
                                        if (reader.IsEmptyElement)
                                            break;

                                        while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                                continue;

                                            // Each child element becomes a new PivotFilter bound
                                            // to this table. ReadPivotFilter fills it, and
                                            // AddFilterCore then appends it, receiving it by ref.
                                            PivotFilter pivotFilter = new PivotFilter(pivotTable);
                                            ReadPivotFilter(reader, buffer, characters, context, pivotFilter);
                                            pivotTable.AddFilterCore(ref pivotFilter, -1);
                                        }
                                        break;
                                    case 8: // location, rowItems or colItems
                                        // The char at index 2 separates the three names: 'c' in
                                        // location, 'w' in rowItems, and anything else, which
                                        // covers the 'l' in colItems.
                                        switch (localName[2])
                                        {
                                            case 'c':
                                                // As with extLst, emptiness is read before moving
                                                // onto the attributes, because afterwards it would
                                                // describe the attribute.
                                                isEmptyElement = reader.IsEmptyElement;
                                                reader.MoveToFirstAttribute();
                                                do
                                                {
                                                    // Attributes are matched by full name, and any other
                                                    // attribute of location is passed over.
                                                    switch (reader.LocalName)
                                                    {
                                                        case "ref":
                                                            // The ref text, such as "A3:D20", is handed to the
                                                            // A1 reference parser, which writes into the table's
                                                            // location field by reference.
                                                            GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(characters, reader.ReadValueChunk(buffer, 0, maxCharacters), 0, 0, ref pivotTable._location);
                                                            break;
                                                        case "firstHeaderRow":
                                                            // firstHeaderRow, firstDataRow and firstDataCol are
                                                            // offsets read as unsigned numbers and cast to int,
                                                            // as are the two page counts below.
                                                            pivotTable._firstHeaderRow = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                            break;
                                                        case "firstDataRow":
                                                            pivotTable._firstDataRow = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                            break;
                                                        case "firstDataCol":
                                                            pivotTable._firstDataCol = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                            break;
                                                        case "rowPageCount":
                                                            pivotTable._rowPageCount = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                            break;
                                                        case "colPageCount":
                                                            pivotTable._colPageCount = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                            break;
                                                    }
                                                } while (reader.MoveToNextAttribute());

                                                // A non-empty location gets one Read to move on, so
                                                // that the outer loop continues past it.
                                                if (!isEmptyElement)
                                                    reader.Read();
                                                break;
                                            case 'w':
                                                // Row and column items share one Import routine. Its
                                                // last argument is true for rows and false for
                                                // columns, and the collection consumes the element's
                                                // children itself.
                                                pivotTable.RowItems.Import(reader, buffer, characters, true);
                                                break;
                                            default:
                                                pivotTable.ColumnItems.Import(reader, buffer, characters, false);
                                                break;
                                        }
                                        break;
                                    case 9: // rowFields or colFields
                                        {
                                            // rowFields starts with 'r'; every other nine-letter
                                            // name is treated as colFields.
                                            bool rowFields = localName[0] == 'r';
                                            while (reader.Read())
                                            {
                                                // The loop stops at the first node that is not an
                                                // element, normally the container's end tag. Each
                                                // field child is consumed inside the loop.
                                                if (reader.NodeType != XmlNodeType.Element)
                                                    break;

                                                isEmptyElement = reader.IsEmptyElement;
                                                // Only the x attribute of each field child is read,
                                                // and the indexes are added in document order.
                                                reader.MoveToAttribute("x");
                                                // x is read with ParseInt32Fast rather than the
                                                // unsigned helper that most attributes use.
                                                int itemIndex = Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                if (rowFields)
                                                    pivotTable.AddRowField(itemIndex, -1);
                                                else
                                                    pivotTable.AddColumnField(itemIndex, -1);

                                                // A non-empty field child gets one extra Read so the
                                                // next iteration starts after it.
                                                if (!isEmptyElement)
                                                    reader.Read();
                                            }
                                            break;
                                        }
                                    case 10: // pageFields or dataFields
                                        // pageFields begins with 'p'; the other ten-letter name,
                                        // dataFields, takes the else branch.
                                        if (localName[0] == 'p')
                                        {
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType != XmlNodeType.Element)
                                                    break;

                                                PivotPageField pivotPageField = this.ReadPivotPageField(reader, buffer, characters);
                                                // Positions follow document order, because each one
                                                // is the page field count just before the add: the
                                                // first page field gets 0, the second 1, and so on.
                                                pivotPageField.Position = pivotTable.PageFieldCount;
                                                pivotTable.AddPageFieldCore(pivotPageField);
                                            }
                                        }
                                        else
                                        {
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType != XmlNodeType.Element)
                                                    break;

                                                // Each dataField child is parsed by
                                                // ReadPivotDataField, extension included, and then
                                                // appended to the table.
                                                PivotDataField pivotDataField = ReadPivotDataField(reader, context, buffer, characters);
                                                pivotTable.AddDataField(pivotDataField, -1, -1, null);
                                            }
                                        }
                                        break;
                                    case 11: // pivotFields
                                        {
                                            if (reader.IsEmptyElement)
                                                break;

                                            // count pairs the n-th pivotField child with the n-th
                                            // field of the cache definition found at the start of
                                            // Load. The field order in the two parts must
                                            // therefore agree.
                                            int count = 0;
                                            while (reader.Read())
                                            {
                                                if (reader.NodeType != XmlNodeType.Element)
                                                    break;

                                                // The cache field is handed to the PivotField
                                                // constructor before any attribute is read, so the
                                                // field starts out bound to its source.
                                                PivotField pivotField = new PivotField(pivotCacheDef[count]);
                                                this.ReadPivotField(reader, context, buffer, characters, pivotField);
                                                pivotTable.AddPivotField(pivotField);
                                                count++;
                                            }
                                            break;
                                        }
                                    case 12: // chartFormats
                                        // chartFormats is skipped, and nothing from it reaches the
                                        // table.
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                        break;
                                    case 16: // pivotHierarchies
                                        {
                                            int count2;
                                            int pivotHierarchyLength = 0;
                                            // The declared count only sizes the first array,
                                            // through InitialCapacity with a default of 4. A count
                                            // of 3 gives 3, a count of 20 gives 4, and a missing
                                            // count also gives 4.
                                            if (reader.MoveToAttribute("count"))
                                                count2 = InitialCapacity((int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters)), 4);
                                            else
                                                count2 = 4;

                                            PivotHierarchy[] pivotHierarchies = new PivotHierarchy[count2];

                                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                            {
                                                // When the array is full, it doubles. With capacity
                                                // 4, the fifth hierarchy grows it to 8 and the ninth
                                                // grows it to 16.
                                                if (pivotHierarchyLength == count2)
                                                    Array.Resize(ref pivotHierarchies, count2 <<= 1);

                                                // The array slot is passed by reference, so
                                                // ReadPivotHierarchy fills the stored element
                                                // directly. The length is bumped as part of the
                                                // call, so it already counts the slot being read.
                                                ReadPivotHierarchy(reader, buffer, characters, ref pivotHierarchies[pivotHierarchyLength++]);
                                            }

                                            // The array may keep unused slots past the ones read,
                                            // so the separate length records how many are valid.
                                            // For example, 5 hierarchies leave capacity 8 with
                                            // length 5.
                                            pivotTable._pivotHierarchies = pivotHierarchies;
                                            pivotTable._pivotHierarchyLength = pivotHierarchyLength;
                                            break;
                                        }
                                    case 18: // conditionalFormats
                                        {
                                            int formatLength = 0;
                                            int count3;
                                            // Same sizing rule as for pivotHierarchies: a positive
                                            // declared count below 4 is used as it is, and
                                            // anything else gives 4.
                                            if (reader.MoveToAttribute("count"))
                                                count3 = InitialCapacity((int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters)), 4);
                                            else
                                                count3 = 4;

                                            PivotConditionalFormat[] formats = new PivotConditionalFormat[count3];

                                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                            {
                                                if (formatLength == count3)
                                                    Array.Resize(ref formats, count3 <<= 1);

                                                // Each conditionalFormat's attributes are told apart
                                                // by name length. Four letters is type, five is
                                                // scope, and any other length, priority included, is
                                                // read as the priority number.
                                                reader.MoveToFirstAttribute();
                                                do
                                                {
                                                    switch (reader.LocalName.Length)
                                                    {
                                                        case 4:
                                                            formats[formatLength]._type = ReadPivotType(reader, buffer);
                                                            break;
                                                        case 5:
                                                            formats[formatLength]._scope = ReadPivotScope(reader, buffer);
                                                            break;
                                                        default:
                                                            formats[formatLength]._priority = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                            break;
                                                    }
                                                } while (reader.MoveToNextAttribute());

                                                // Children of one conditionalFormat: a ten-letter
                                                // element (pivotAreas) is read, and any other child
                                                // is skipped.
                                                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                                {
                                                    switch (reader.LocalName.Length)
                                                    {
                                                        case 10:
                                                            // An empty pivotAreas element leaves the format's
                                                            // area array and length untouched.
                                                            if (!reader.IsEmptyElement)
                                                            {
                                                                int pivotAreaLength = 0;
                                                                int count4;
                                                                // With a default of 2, InitialCapacity returns the
                                                                // declared count only when that count is 1.
                                                                // Otherwise the area array starts at 2 and doubles
                                                                // as needed.
                                                                if (reader.MoveToAttribute("count"))
                                                                    count4 = InitialCapacity((int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters)), 2);
                                                                else
                                                                    count4 = 2;

                                                                PivotArea[] formatAreas = new PivotArea[count4];

                                                                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (pivotAreaLength == count4)
                                                                        Array.Resize(ref formatAreas, count4 <<= 1);

                                                                    // A fresh PivotArea is created for each child
                                                                    // element and imports itself from the reader.
                                                                    PivotArea pivotArea = new PivotArea();
                                                                    pivotArea.Import(reader, buffer, characters);
                                                                    formatAreas[pivotAreaLength++] = pivotArea;
                                                                }

                                                                // The array may hold spare slots, so the count of
                                                                // valid areas is stored beside it.
                                                                formats[formatLength]._pivotAreas = formatAreas;
                                                                formats[formatLength]._pivotAreaLength = pivotAreaLength;
                                                            }
                                                            break;
                                                        default:
                                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                                            break;
                                                    }
                                                }
                                                // The index advances only after the format's
                                                // attributes and children are read, so each pass
                                                // fills exactly one slot.
                                                formatLength++;
                                            }

                                            pivotTable._conditionalFormats = formats;
                                            pivotTable._conditionalFormatLength = formatLength;
                                            break;
                                        }
                                    case 19: // pivotTableStyleInfo, rowHierarchiesUsage or colHierarchiesUsage
                                        // Of the three nineteen-letter names, only
                                        // pivotTableStyleInfo starts with 'p'. The row and column
                                        // hierarchy usage elements are skipped.
                                        if (localName[0] != 'p')
                                        {
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                            break;
                                        }

                                        // Emptiness is read before the attribute walk, because
                                        // afterwards it would describe an attribute.
                                        isEmptyElement = reader.IsEmptyElement;
                                        if (reader.MoveToFirstAttribute())
                                        {
                                            bool b;
                                            do
                                            {
                                                string attributeName = reader.LocalName;
                                                // The only four-letter attribute is name. It sets
                                                // the style name, overriding the root
                                                // pivotTableStyle attribute, and resolves the
                                                // workbook's table style of that name, cast to
                                                // TableStyle.
                                                if (attributeName.Length == 4)
                                                {
                                                    string name = pivotTable._pivotTableStyle._name = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                                    pivotTable._tableStyle = (TableStyle)context.Workbook.TableStyles[name];
                                                }
                                                else
                                                {
                                                    // The same "1" or four-chars-starting-with-t test,
                                                    // computed once so that each branch below can assign
                                                    // the result.
                                                    valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                                    b = (valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't'));

                                                    // The char at index 4 separates showColHeaders and
                                                    // showColStripes ('C') from showRowHeaders and
                                                    // showRowStripes ('R'). showLastColumn has 'L' there
                                                    // and falls to the default.
                                                    switch (attributeName[4])
                                                    {
                                                        case 'C':
                                                            // The char at index 7 is 'H' in the headers names
                                                            // and 'S' in the stripes names.
                                                            if (attributeName[7] == 'H')
                                                                pivotTable._pivotTableStyle.ShowColumnHeaders = b;
                                                            else
                                                                pivotTable._pivotTableStyle.ShowColumnStripes = b;
                                                            break;
                                                        case 'R':
                                                            if (attributeName[7] == 'H')
                                                                pivotTable._pivotTableStyle.ShowRowHeaders = b;
                                                            else
                                                                pivotTable._pivotTableStyle.ShowRowStripes = b;
                                                            break;
                                                        default:
                                                            // Any attribute that reaches the default, including
                                                            // one not listed above, sets ShowLastColumn.
                                                            pivotTable._pivotTableStyle.ShowLastColumn = b;
                                                            break;
                                                    }
                                                }
                                            } while (reader.MoveToNextAttribute());
                                        }

                                        // A non-empty pivotTableStyleInfo gets one Read so the
                                        // outer loop moves past it.
                                        if (!isEmptyElement)
                                            reader.Read();
                                        break;
                                    default:
                                        // Any other child goes to ResolveElement together with the
                                        // package part, the context and the table.
                                        ResolveElement(packagePart, context, pivotTable, reader);
                                        break;
                                }
                                break;
                        }
                    }
                }

                // A definition whose updatedVersion is below 4, including one without the
                // attribute, loses HideValuesRow and FillDownLabelsDefault, even if the X14
                // extension set them.
                if (updatedVersion < 4)
                {
                    pivotTableOptions &= ~PivotTableOptions.HideValuesRow;
                    pivotTableOptions &= ~PivotTableOptions.FillDownLabelsDefault;
                }
                // A createdVersion below 3, or none at all, forces EnabledSubtotalsDefault on and
                // overrides a false value from the X16 extension.
                if (createdVersion < 3)
                    pivotTableOptions |= PivotTableOptions.EnabledSubtotalsDefault;

                // The options are written to the table here in one step, after all attributes,
                // extensions and version rules have been applied. This assignment replaces the one
                // that ReadPivotTableDefX14 makes.
                pivotTable.Options = pivotTableOptions;
            }

            // The relationship is resolved to the cache definition part itself, and this time the
            // part's own URI string is used as the dictionary key.
            PackagePart packagePart1 = PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, pivotCacheDefRelationship);
            // When no definition is stored under that key, the cache definition reader loads it
            // and adds it. Later tables that point at the same part then reuse it instead of
            // loading it again.
            if (!context.PivotCacheDefs.TryGetValue(packagePart1.Uri.OriginalString, out pivotCacheDef))
            {
                pivotCacheDef = context._xlsxReader.GetPackagePartReader<SpreadsheetPivotCacheDefinition>()
                    .Load(packagePart1, context);
                context.PivotCacheDefs.Add(packagePart1.Uri.OriginalString, pivotCacheDef);
            }
            // The table is registered with whichever definition the second lookup or the load
            // produced, and is then returned.
            pivotCacheDef.AddPivotTable(pivotTable);
            return pivotTable;
        }

        /// <summary>
        /// Reads the boolean attributes of the X16 extension element into the caller's options,
        /// then skips the element's content. Only three attribute names are recognised, and every
        /// other attribute leaves the options unchanged.
        /// </summary>
        private PivotTableOptions ReadPivotTableDefX16(XmlReader reader, SpreadsheetPivotTable pivotTable, char[] buffer, ref PivotTableOptions options)
        {
            // Emptiness is captured before moving onto the attributes.
            bool isEmpty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    PivotTableOptions tableOption;
                    switch (reader.LocalName)
                    {
                        case "EnabledSubtotalsDefault":
                            tableOption = PivotTableOptions.EnabledSubtotalsDefault;
                            break;
                        case "SubtotalsOnTopDefault":
                            tableOption = PivotTableOptions.SubtotalsOnTopDefault;
                            break;
                        case "InsertBlankRowDefault":
                            tableOption = PivotTableOptions.InsertBlankRowDefault;
                            break;
                        default:
                            // A continue inside a do-while jumps to its condition, so
                            // MoveToNextAttribute still advances past the unrecognised attribute
                            // instead of reading it again.
                            continue;
                    }
                    // Same true test as in Load: the value is "1", or has four chars starting with
                    // t or T.
                    int length = reader.ReadValueChunk(buffer, 0, 5);
                    bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                    if (isTrueValue)
                        options |= tableOption;
                    else
                        options &= ~tableOption;

                } while (reader.MoveToNextAttribute());
            }
            // The children of a non-empty element are skipped; nothing inside the element is read.
            if (!isEmpty)
                OpenXmlHelper.IgnoreReadingElement(reader);
            return options;
        }

        /// <summary>
        /// Reads the X14 extension element. Its boolean attributes update the caller's options,
        /// while the alt text, allocation method and weight expression go straight onto the table.
        /// Child elements are skipped.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe PivotTableOptions ReadPivotTableDefX14(XmlReader reader, char[] buffer, char* characters, SpreadsheetPivotTable pivotTable, ref PivotTableOptions options)
        {
            const int maxCharacters = short.MaxValue;
            bool isEmpty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                // Uses the same map as Load, so the codes from fillDownLabels onward must be
                // present in it for these cases to match.
                var switcher = SwitchMapper.PivotTableAttributesMap;
                do
                {
                    // A miss leaves 0, which matches no case here either.
                    switcher.TryGetValue(reader.LocalName, out int pivotTableSwitch);
                    switch (pivotTableSwitch)
                    {
                        // fillDownLabels sets FillDownLabelsDefault, which Load clears again when
                        // updatedVersion is below 4.
                        case PivotTableAttributes.fillDownLabels:
                            {
                                int length = reader.ReadValueChunk(buffer, 0, 5);
                                bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                                if (isTrueValue)
                                    options |= PivotTableOptions.FillDownLabelsDefault;
                                else
                                    options &= ~PivotTableOptions.FillDownLabelsDefault;
                                break;
                            }
                        case PivotTableAttributes.visualTotalsForSets:
                            {
                                int length = reader.ReadValueChunk(buffer, 0, 5);
                                bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                                if (isTrueValue)
                                    options |= PivotTableOptions.VisualTotalsForSets;
                                else
                                    options &= ~PivotTableOptions.VisualTotalsForSets;
                                break;
                            }
                        case PivotTableAttributes.calculatedMembersInFilters:
                            {
                                int length = reader.ReadValueChunk(buffer, 0, 5);
                                bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                                if (isTrueValue)
                                    options |= PivotTableOptions.CalculatedMembersInFilters;
                                else
                                    options &= ~PivotTableOptions.CalculatedMembersInFilters;
                                break;
                            }
                        case PivotTableAttributes.altText:
                            {
                                // Alt text and its summary go through UnescapeXml after reading,
                                // unlike the captions read in Load.
                                pivotTable._altText = OpenXmlHelper.UnescapeXml(new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters)));
                                break;
                            }
                        case PivotTableAttributes.altTextSummary:
                            {
                                pivotTable._altTextSummary = OpenXmlHelper.UnescapeXml(new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters)));
                                break;
                            }
                        case PivotTableAttributes.enableEdit:
                            {
                                int length = reader.ReadValueChunk(buffer, 0, 5);
                                bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                                if (isTrueValue)
                                    options |= PivotTableOptions.EnableEdit;
                                else
                                    options &= ~PivotTableOptions.EnableEdit;
                                break;
                            }
                        case PivotTableAttributes.autoApply:
                            {
                                int length = reader.ReadValueChunk(buffer, 0, 5);
                                bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                                if (isTrueValue)
                                    options |= PivotTableOptions.AutoApply;
                                else
                                    options &= ~PivotTableOptions.AutoApply;
                                break;
                            }
                        case PivotTableAttributes.allocationMethod:
                            {
                                // Up to nine chars are read so that index 8 is filled. A value
                                // starting with 'e' is an equal method: "equalAllocation" has 'A'
                                // at index 5 and "equalIncrement" has 'I'. Any other first char is
                                // taken as weighted: "weightedAllocation" has 'A' at index 8 and
                                // "weightedIncrement" has 'I'.
                                reader.ReadValueChunk(buffer, 0, 9);
                                switch (buffer[0])
                                {
                                    case 'e':
                                        pivotTable._allocationMethod = buffer[5] == 'A' ? PivotAllocationMethod.EqualAllocation : PivotAllocationMethod.EqualIncrement;
                                        break;
                                    default:
                                        pivotTable._allocationMethod = buffer[8] == 'A' ? PivotAllocationMethod.WeightedAllocation : PivotAllocationMethod.WeightedIncrement;
                                        break;
                                }
                                break;
                            }
                        case PivotTableAttributes.weightExpression:
                            {
                                // The weight expression is kept as raw text, without unescaping.
                                pivotTable._weightExpression = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                break;
                            }
                        // hideValuesRow is also subject to Load's updatedVersion rule, which
                        // clears it for versions below 4.
                        case PivotTableAttributes.hideValuesRow:
                            {
                                int length = reader.ReadValueChunk(buffer, 0, 5);
                                bool isTrueValue = (length == 1 && buffer[0] == '1') || (length == 4 && (buffer[0] | 32) == 't');
                                if (isTrueValue)
                                    options |= PivotTableOptions.HideValuesRow;
                                else
                                    options &= ~PivotTableOptions.HideValuesRow;
                                break;
                            }
                    }
                } while (reader.MoveToNextAttribute());
                // The table's options are set here only when the element has attributes. Load
                // assigns them again at the end, so the final value comes from there.
                pivotTable.Options = options;
            }
            if (!isEmpty)
            {
                // pivotEdits, pivotChanges and any other child are all skipped in the same way, so
                // none of their content reaches the table.
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "pivotEdits":
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                        case "pivotChanges":
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
            return options;
        }

        /// <summary>
        /// Chooses the first array size: the declared count when it is positive and below
        /// defaultCapacity, otherwise defaultCapacity. With a default of 4, a count of 3 gives 3, a
        /// count of 0 or -1 gives 4, and a count of 100 gives 4. With a default of 1, no integer is
        /// both positive and below 1, so the result is always 1.
        /// </summary>
        private static int InitialCapacity(int count, int defaultCapacity)
        {
            // The declared count is only a hint; arrays grow as elements are read.
            return count > 0 && count < defaultCapacity ? count : defaultCapacity;
        }

        /// <summary>
        /// Maps an axis attribute to a field orientation by the char at index 4, which is why five
        /// chars are read. "axisRow" has 'R', "axisCol" has 'C' and "axisValues" has 'V'. Anything
        /// else, "axisPage" included, gives Page.
        /// </summary>
        internal static PivotFieldOrientation ReadPivotTableAxis(XmlReader reader, char[] buffer)
        {
            reader.ReadValueChunk(buffer, 0, 5);
            switch (buffer[4])
            {
                case 'R':
                    return PivotFieldOrientation.Row;
                case 'C':
                    return PivotFieldOrientation.Column;
                case 'V':
                    return PivotFieldOrientation.Data;
                default:
                    return PivotFieldOrientation.Page;
            }
        }

        /// <summary>
        /// Fills one pivot hierarchy slot from its element. Boolean attributes go into the slot's
        /// options, and the member properties and members children go into arrays with separate
        /// lengths. Attributes are identified by name length, with one extra char tested where two
        /// names share a length.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotHierarchy(XmlReader reader, char[] buffer, char* characters, ref PivotHierarchy pivotHierarchy)
        {
            // These flags stay on unless an attribute clears them. Outline, SubtotalTop,
            // DragToData, MultipleItemSelectionAllowed and IncludeNewItemsInFilter start clear.
            const PivotHierarchyOptions defaultOptions =
                    PivotHierarchyOptions.ShowInFieldList |
                    PivotHierarchyOptions.DragToRow |
                    PivotHierarchyOptions.DragToCol |
                    PivotHierarchyOptions.DragToPage |
                    PivotHierarchyOptions.DragOff;

            const int maxCharacters = short.MaxValue;
            PivotHierarchyOptions options = defaultOptions;

            // With no attributes, the slot's _options is not written at all, so it keeps the value
            // the slot already had rather than these defaults.
            if (reader.MoveToFirstAttribute())
            {
                int valueCharCount;

                do
                {
                    string attributeName = reader.LocalName;
                    switch (attributeName.Length)
                    {
                        // Seven letters: a name starting with 'o' (outline) toggles Outline, and
                        // any other name, such as dragOff, toggles DragOff.
                        case 7:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= attributeName[0] == 'o' ? PivotHierarchyOptions.Outline : PivotHierarchyOptions.DragOff;
                            else
                                options &= (attributeName[0] == 'o' ? ~PivotHierarchyOptions.Outline : ~PivotHierarchyOptions.DragOff);
                            break;
                        // Twenty-eight letters matches multipleItemSelectionAllowed.
                        case 28:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotHierarchyOptions.MultipleItemSelectionAllowed;
                            else
                                options &= ~PivotHierarchyOptions.MultipleItemSelectionAllowed;
                            break;
                        // Eleven letters matches subtotalTop.
                        case 11:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotHierarchyOptions.SubtotalTop;
                            else
                                options &= ~PivotHierarchyOptions.SubtotalTop;
                            break;
                        // Fifteen letters matches showInFieldList.
                        case 15:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotHierarchyOptions.ShowInFieldList;
                            else
                                options &= ~PivotHierarchyOptions.ShowInFieldList;
                            break;
                        // dragToRow and dragToCol both have nine letters and differ at index 6,
                        // 'R' against 'C'.
                        case 9:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= (attributeName[6] == 'R' ? PivotHierarchyOptions.DragToRow : PivotHierarchyOptions.DragToCol);
                            else
                                options &= (attributeName[6] == 'R' ? ~PivotHierarchyOptions.DragToRow : ~PivotHierarchyOptions.DragToCol);
                            break;
                        // dragToPage and dragToData both have ten letters and differ at index 6,
                        // 'P' against 'D'.
                        case 10:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= (attributeName[6] == 'P' ? PivotHierarchyOptions.DragToPage : PivotHierarchyOptions.DragToData);
                            else
                                options &= (attributeName[6] == 'P' ? ~PivotHierarchyOptions.DragToPage : ~PivotHierarchyOptions.DragToData);
                            break;
                        // Any other length toggles IncludeNewItemsInFilter.
                        default:
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotHierarchyOptions.IncludeNewItemsInFilter;
                            else
                                options &= ~PivotHierarchyOptions.IncludeNewItemsInFilter;
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                // The options are written only after every attribute has been seen, so the order
                // of the attributes does not matter.
                pivotHierarchy._options = options;
            }

            // Children are read until the first non-element node. A three-letter child holds
            // member properties, a seven-letter child holds members, and anything else is skipped.
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName.Length)
                {
                    case 3: // PivotTable member properties
                        {
                            int count;
                            if (reader.MoveToAttribute("count"))
                            {
                                // A declared count of 0 ends this case at once and leaves the
                                // hierarchy's member properties unset.
                                count = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                if (count == 0)
                                    break;
                                // With a default of 1, InitialCapacity always returns 1, so the
                                // array starts at one slot whatever the count and grows to 2, 4, 8
                                // and so on as properties arrive.
                                count = InitialCapacity(count, 1);
                            }
                            else
                                count = 1;

                            int memberPropertyLength = 0;
                            PivotMemberProperty[] pivotMemberProperties = new PivotMemberProperty[count];

                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                // Same doubling as elsewhere: the second property grows the array
                                // from 1 to 2, and the third grows it to 4.
                                if (memberPropertyLength == count)
                                    Array.Resize(ref pivotMemberProperties, count <<= 1);

                                // The slot is filled in place by reference, and the length is
                                // advanced as part of the call.
                                ReadPivotMemberProperty(reader, buffer, characters, ref pivotMemberProperties[memberPropertyLength++]);
                            }

                            // The array may be larger than the number read, so the length is
                            // stored with it.
                            pivotHierarchy._memberProperties = pivotMemberProperties;
                            pivotHierarchy._memberPropertyLength = memberPropertyLength;
                            break;
                        }
                    case 7: // PivotTable members
                        {
                            int memberLength = 0;
                            int count2 = 1;

                            // Attributes of a members element: a name starting with 'c' is the
                            // count, and any other name is taken as the member level.
                            if (reader.MoveToFirstAttribute())
                            {
                                do
                                {
                                    if (reader.LocalName[0] == 'c')
                                        count2 = InitialCapacity(Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters)), 1);
                                    else
                                        pivotHierarchy._memberLevel = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                                } while (reader.MoveToNextAttribute());
                            }

                            // The array starts at one slot, because count2 is either 1 or the
                            // result of InitialCapacity with a default of 1.
                            string[] pivotMembers = new string[count2];

                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                if (memberLength == count2)
                                    Array.Resize(ref pivotMembers, count2 <<= 1);

                                // Emptiness comes first, because after MoveToFirstAttribute the
                                // reader is on the attribute.
                                bool isEmpty = reader.IsEmptyElement;
                                reader.MoveToFirstAttribute();
                                // Each member's text is taken from its first attribute, whatever
                                // that attribute's name.
                                pivotMembers[memberLength++] = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));

                                if (!isEmpty)
                                    reader.Read();
                            }

                            // As with the other arrays, the members array can be longer than the
                            // count of valid members.
                            pivotHierarchy._members = pivotMembers;
                            pivotHierarchy._memberLength = memberLength;
                            break;
                        }
                    default:
                        OpenXmlHelper.IgnoreReadingElement(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills a PivotField from its element. Attributes either set properties directly or update
        /// a local option set, the children add items, the auto sort scope and an extension flag,
        /// and the options are stored last.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotField(XmlReader reader, ImportContext context, char[] buffer, char* characters, PivotField pivotField)
        {
            // These bits stay on unless an attribute clears them; every other field flag starts
            // clear.
            const PivotFieldOptions defaultOptions =
                    PivotFieldOptions.ShowDropDowns |
                    PivotFieldOptions.Compact |
                    PivotFieldOptions.Outline |
                    PivotFieldOptions.SubtotalTop |
                    PivotFieldOptions.DragToRow |
                    PivotFieldOptions.DragToCol |
                    PivotFieldOptions.DragToPage |
                    PivotFieldOptions.DragToData |
                    PivotFieldOptions.DragOff |
                    PivotFieldOptions.ShowAll |
                    PivotFieldOptions.TopAutoShow |
                    PivotFieldOptions.DefaultSubtotal;
            const int maxCharacters = short.MaxValue;
            bool isEmpty = reader.IsEmptyElement;
            // The options are kept in a local until the end, so the extension flag read among the
            // children can still change them.
            PivotFieldOptions options = defaultOptions;

            if (reader.MoveToFirstAttribute())
            {
                // Attribute names are mapped to PivotTableFieldAttributes codes; a miss gives 0
                // and is passed over.
                Dictionary<string, int> switcher = SwitchMapper.PivotTableFieldAttributesMap;
                do
                {
                    switcher.TryGetValue(reader.LocalName, out int pivotTableFieldSwitch);
                    switch (pivotTableFieldSwitch)
                    {
                        case PivotTableFieldAttributes.name:
                            // The field name is unescaped after reading, unlike most text
                            // attributes here.
                            pivotField.Name = OpenXmlHelper.UnescapeXml(
                                new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters)));
                            break;
                        case PivotTableFieldAttributes.axis:
                            // axis is decoded from its char at index 4 by ReadPivotTableAxis.
                            pivotField.Orientation = ReadPivotTableAxis(reader, buffer);
                            break;
                        case PivotTableFieldAttributes.dataField:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DataField;
                            else
                                options &= ~PivotFieldOptions.DataField;
                            break;
                        }
                        case PivotTableFieldAttributes.subtotalCaption:
                            pivotField.SubtotalCaption = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            break;
                        case PivotTableFieldAttributes.showDropDowns:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ShowDropDowns;
                            else
                                options &= ~PivotFieldOptions.ShowDropDowns;
                            break;
                        }
                        case PivotTableFieldAttributes.hiddenLevel:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.HiddenLevel;
                            else
                                options &= ~PivotFieldOptions.HiddenLevel;
                            break;
                        }
                        case PivotTableFieldAttributes.uniqueMemberProperty:
                            pivotField.UniqueMemberProperty = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            break;
                        case PivotTableFieldAttributes.compact:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.Compact;
                            else
                                options &= ~PivotFieldOptions.Compact;
                            break;
                        }
                        case PivotTableFieldAttributes.allDrilled:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.AllDrilled;
                            else
                                options &= ~PivotFieldOptions.AllDrilled;
                            break;
                        }
                        case PivotTableFieldAttributes.numFmtId:
                        {
                            // An id below StandardFormatCount is kept as written. A higher id is
                            // replaced by the mapper's value when the mapper has one, and kept as
                            // written when it has none. So 14 stays 14, and 170 becomes the mapped
                            // id or stays 170.
                            int numberFormatId = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            if (numberFormatId >= StandardFormatCount && context.NumberFormatMapper.TryGetValue(numberFormatId, out var numFmtId))
                                numberFormatId = numFmtId;
                            pivotField.NumberFormatId = numberFormatId;
                            break;
                        }
                        case PivotTableFieldAttributes.outline:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.Outline;
                            else
                                options &= ~PivotFieldOptions.Outline;
                            break;
                        }
                        case PivotTableFieldAttributes.subtotalTop:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.SubtotalTop;
                            else
                                options &= ~PivotFieldOptions.SubtotalTop;
                            break;
                        }
                        case PivotTableFieldAttributes.dragToRow:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DragToRow;
                            else
                                options &= ~PivotFieldOptions.DragToRow;
                            break;
                        }
                        case PivotTableFieldAttributes.dragToCol:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DragToCol;
                            else
                                options &= ~PivotFieldOptions.DragToCol;
                            break;
                        }
                        case PivotTableFieldAttributes.multipleItemSelectionAllowed:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.MultipleItemSelectionAllowed;
                            else
                                options &= ~PivotFieldOptions.MultipleItemSelectionAllowed;
                            break;
                        }
                        case PivotTableFieldAttributes.dragToPage:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DragToPage;
                            else
                                options &= ~PivotFieldOptions.DragToPage;
                            break;
                        }
                        case PivotTableFieldAttributes.dragToData:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DragToData;
                            else
                                options &= ~PivotFieldOptions.DragToData;
                            break;
                        }
                        case PivotTableFieldAttributes.dragOff:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DragOff;
                            else
                                options &= ~PivotFieldOptions.DragOff;
                            break;
                        }
                        case PivotTableFieldAttributes.showAll:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ShowAll;
                            else
                                options &= ~PivotFieldOptions.ShowAll;
                            break;
                        }
                        case PivotTableFieldAttributes.insertBlankRow:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.InsertBlankRow;
                            else
                                options &= ~PivotFieldOptions.InsertBlankRow;
                            break;
                        }
                        case PivotTableFieldAttributes.serverField:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ServerField;
                            else
                                options &= ~PivotFieldOptions.ServerField;
                            break;
                        }
                        case PivotTableFieldAttributes.insertPageBreak:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.InsertPageBreak;
                            else
                                options &= ~PivotFieldOptions.InsertPageBreak;
                            break;
                        }
                        case PivotTableFieldAttributes.autoShow:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.AutoShow;
                            else
                                options &= ~PivotFieldOptions.AutoShow;
                            break;
                        }
                        case PivotTableFieldAttributes.topAutoShow:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.TopAutoShow;
                            else
                                options &= ~PivotFieldOptions.TopAutoShow;
                            break;
                        }
                        case PivotTableFieldAttributes.hideNewItems:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.HideNewItems;
                            else
                                options &= ~PivotFieldOptions.HideNewItems;
                            break;
                        }
                        case PivotTableFieldAttributes.measureFilter:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.MeasureFilter;
                            else
                                options &= ~PivotFieldOptions.MeasureFilter;
                            break;
                        }
                        case PivotTableFieldAttributes.includeNewItemsInFilter:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.IncludeNewItemsInFilter;
                            else
                                options &= ~PivotFieldOptions.IncludeNewItemsInFilter;
                            break;
                        }
                        case PivotTableFieldAttributes.itemPageCount:
                            pivotField.ItemPageCount = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            break;
                        case PivotTableFieldAttributes.sortType:
                        {
                            // Only the first char decides: 'a' gives Ascending and 'd' gives
                            // Descending. Any other value, manual included, gives Manual.
                            reader.ReadValueChunk(buffer, 0, 1);
                            switch (buffer[0])
                            {
                                case 'a':
                                    pivotField.SortType = FieldSortType.Ascending;
                                    break;
                                case 'd':
                                    pivotField.SortType = FieldSortType.Descending;
                                    break;
                                default:
                                    pivotField.SortType = FieldSortType.Manual;
                                    break;
                            }
                            break;
                        }
                        case PivotTableFieldAttributes.dataSourceSort:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DataSourceSort;
                            else
                                options &= ~PivotFieldOptions.DataSourceSort;
                            break;
                        }
                        case PivotTableFieldAttributes.nonAutoSortDefault:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.NonAutoSortDefault;
                            else
                                options &= ~PivotFieldOptions.NonAutoSortDefault;
                            break;
                        }
                        case PivotTableFieldAttributes.rankBy:
                            // rankBy is stored as the helper returns it, without a cast.
                            pivotField.RankBy = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            break;
                        case PivotTableFieldAttributes.defaultSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DefaultSubtotal;
                            else
                                options &= ~PivotFieldOptions.DefaultSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.sumSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.SumSubtotal;
                            else
                                options &= ~PivotFieldOptions.SumSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.countASubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.CountASubtotal;
                            else
                                options &= ~PivotFieldOptions.CountASubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.avgSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.AvgSubtotal;
                            else
                                options &= ~PivotFieldOptions.AvgSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.maxSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.MaxSubtotal;
                            else
                                options &= ~PivotFieldOptions.MaxSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.minSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.MinSubtotal;
                            else
                                options &= ~PivotFieldOptions.MinSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.productSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ProductSubtotal;
                            else
                                options &= ~PivotFieldOptions.ProductSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.countSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.CountSubtotal;
                            else
                                options &= ~PivotFieldOptions.CountSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.stdDevSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.StdDevSubtotal;
                            else
                                options &= ~PivotFieldOptions.StdDevSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.stdDevPSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.StdDevPSubtotal;
                            else
                                options &= ~PivotFieldOptions.StdDevPSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.varSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.VarSubtotal;
                            else
                                options &= ~PivotFieldOptions.VarSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.varPSubtotal:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.VarPSubtotal;
                            else
                                options &= ~PivotFieldOptions.VarPSubtotal;
                            break;
                        }
                        case PivotTableFieldAttributes.showPropCell:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ShowPropCell;
                            else
                                options &= ~PivotFieldOptions.ShowPropCell;
                            break;
                        }
                        case PivotTableFieldAttributes.showPropTip:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ShowPropTip;
                            else
                                options &= ~PivotFieldOptions.ShowPropTip;
                            break;
                        }
                        case PivotTableFieldAttributes.showPropAsCaption:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.ShowPropAsCaption;
                            else
                                options &= ~PivotFieldOptions.ShowPropAsCaption;
                            break;
                        }
                        case PivotTableFieldAttributes.defaultAttributeDrillState:
                        {
                            int valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldOptions.DefaultAttributeDrillState;
                            else
                                options &= ~PivotFieldOptions.DefaultAttributeDrillState;
                            break;
                        }
                    }
                }
                while (reader.MoveToNextAttribute());
            }

            // An empty pivotField has no children, so the options are stored straight away.
            if (!isEmpty)
            {
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    // Children are identified by their first letter: 'i' for items, 'a' for
                    // autoSortScope and 'e' for extLst. Any other child is skipped.
                    switch (reader.LocalName[0])
                    {
                        case 'i': // items
                            // A declared item count is passed to InitFieldCapacity before any item
                            // is added.
                            if (reader.MoveToAttribute("count"))
                                pivotField.InitFieldCapacity(Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters)));
                            // Each element child of items becomes one PivotFieldItem, which is
                            // read from its attributes and then added by reference.
                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                PivotFieldItem pivotFieldItem = new PivotFieldItem();
                                ReadPivotTableFieldItem(reader, ref pivotFieldItem, buffer, characters);
                                pivotField.Add(ref pivotFieldItem);
                            }
                            break;
                        case 'a': // autoSortScope
                            // The first Read enters autoSortScope, and its first child is imported
                            // as the sort scope's pivot area. The second Read then advances once
                            // more.
                            reader.Read();
                            PivotArea pivotArea2 = new PivotArea();
                            pivotArea2.Import(reader, buffer, characters);
                            pivotField.AutoSortScope = pivotArea2;
                            reader.Read();
                            break;
                        case 'e': // extLst
                            if (reader.IsEmptyElement)
                                break;

                            // Walks the ext children of the field's extLst. An element that is not
                            // ext, or an ext with another uri, is skipped whole.
                            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                            {
                                if (reader.NodeType != XmlNodeType.Element)
                                    continue;

                                if (reader.LocalName != "ext")
                                {
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    continue;
                                }

                                if (reader.GetAttribute("uri") != PivotFieldExtensionUri)
                                {
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    continue;
                                }

                                // An empty matching ext has no pivotField child to read.
                                if (reader.IsEmptyElement)
                                    continue;

                                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                {
                                    if (reader.NodeType != XmlNodeType.Element)
                                        continue;

                                    // Only pivotField elements inside the matching ext are
                                    // examined. Of their attributes only fillDownLabels is read,
                                    // and it is parsed with ReadAttributeAsBoolean rather than the
                                    // char test used elsewhere.
                                    if (reader.LocalName == "pivotField")
                                    {
                                        if (reader.MoveToFirstAttribute())
                                        {
                                            do
                                            {
                                                if (reader.LocalName == "fillDownLabels")
                                                {
                                                    bool value = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                                    if (value)
                                                        options |= PivotFieldOptions.FillDownLabels;
                                                    else
                                                        options &= ~PivotFieldOptions.FillDownLabels;
                                                }
                                            }
                                            while (reader.MoveToNextAttribute());
                                        }
                                    }
                                    else
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                }
                            }
                            break;
                        default:
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
            // The options are stored after the children so that the fillDownLabels flag from the
            // extension is included.
            pivotField.Options = options;
        }

        /// <summary>
        /// Maps an item type attribute by its first char, falling back to the length or the second
        /// char where names share a first letter. "data" and "default" differ by 'a' at index 1.
        /// For 's', "sum" (3) and "stdDev" (6) are matched and anything else, such as "stdDevP",
        /// gives StdDevP. Any first char not listed, "blank" included, gives BlankPivotItem.
        /// </summary>
        internal static PivotItemType ReadItemType(XmlReader reader, char[] buffer)
        {
            // Seven chars cover the longest names that need to be told apart here, and length
            // holds the number of chars read, capped at 7.
            int length = reader.ReadValueChunk(buffer, 0, 7);
            switch (buffer[0])
            {
                case 'd':
                    if (buffer[1] == 'a')
                        return PivotItemType.Data;
                    return PivotItemType.Default;
                case 's':
                    switch (length)
                    {
                        case 6:
                            return PivotItemType.StdDev;
                        case 3:
                            return PivotItemType.Sum;
                        default:
                            return PivotItemType.StdDevP;
                    }
                case 'c':
                    // "count" has five letters; any other c-value, such as "countA", gives CountA.
                    switch (length)
                    {
                        case 5:
                            return PivotItemType.Count;
                        default:
                            return PivotItemType.CountA;
                    }
                case 'a':
                    return PivotItemType.Average;
                case 'm':
                    // max has 'a' at index 1 and min has 'i'.
                    if (buffer[1] == 'a')
                        return PivotItemType.Max;
                    return PivotItemType.Min;
                case 'p':
                    return PivotItemType.Product;
                case 'v':
                    // var has three letters; anything longer, varP included, gives VarP.
                    switch (length)
                    {
                        case 3:
                            return PivotItemType.Var;
                        default:
                            return PivotItemType.VarP;
                    }
                case 'g':
                    return PivotItemType.GrandTotalItem;
                default:
                    return PivotItemType.BlankPivotItem;
            }
        }

        /// <summary>
        /// Fills one item, passed by reference, from the attributes of an item element, which are
        /// told apart mostly by first letter, then steps past a non-empty element.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotTableFieldItem(XmlReader reader, ref PivotFieldItem pivotFieldItem, char[] buffer, char* characters)
        {
            // DrillAcrossAttributes is on by default, and every other item flag starts clear.
            const PivotFieldItemOptions defaultOptions = PivotFieldItemOptions.DrillAcrossAttributes;
            const int maxCharacters = short.MaxValue;
            bool isEmpty = reader.IsEmptyElement;
            int valueCharCount;

            // Without attributes, the item's options are not written.
            if (reader.MoveToFirstAttribute())
            {
                PivotFieldItemOptions options = defaultOptions;
                do
                {
                    switch (reader.LocalName[0])
                    {
                        case 'n':
                            string caption;
                            // A zero-length caption becomes string.Empty instead of a string built
                            // from the pointer.
                            int length = reader.ReadValueChunk(buffer, 0, maxCharacters);
                            if (length == 0)
                                caption = string.Empty;
                            else
                                caption = new string(characters, 0, length);
                            pivotFieldItem.Caption = caption;
                            break;
                        case 't':
                            // type is decoded by ReadItemType from up to seven chars.
                            pivotFieldItem.Type = ReadItemType(reader, buffer);
                            break;
                        case 'h':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldItemOptions.Hidden;
                            else
                                options &= ~PivotFieldItemOptions.Hidden;
                            break;
                        // Two attributes start with 's'. The one-letter s sets Character, and the
                        // longer sd is handled below with inverted logic.
                        case 's':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            bool condition = (valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't'));
                            if (reader.LocalName.Length == 1)
                            {
                                if (condition)
                                    options |= PivotFieldItemOptions.Character;
                                else
                                    options &= ~PivotFieldItemOptions.Character;
                                break;
                            }
                            // sd works the other way round: true clears HideDetails and false sets
                            // it. So sd="0" hides details and sd="1" shows them.
                            if (condition)
                                options &= ~PivotFieldItemOptions.HideDetails;
                            else
                                options |= PivotFieldItemOptions.HideDetails;
                            break;
                        case 'f':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldItemOptions.CalculatedMember;
                            else
                                options &= ~PivotFieldItemOptions.CalculatedMember;
                            break;
                        case 'm':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldItemOptions.Missing;
                            else
                                options &= ~PivotFieldItemOptions.Missing;
                            break;
                        case 'c':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldItemOptions.ChildItems;
                            else
                                options &= ~PivotFieldItemOptions.ChildItems;
                            break;
                        case 'x':
                            // x is the item's index among its cache field's items, parsed unsigned
                            // and cast to int.
                            pivotFieldItem.CacheItemIndex = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            break;
                        case 'd':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldItemOptions.Expanded;
                            else
                                options &= ~PivotFieldItemOptions.Expanded;
                            break;
                        case 'e':
                            valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                            if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                options |= PivotFieldItemOptions.DrillAcrossAttributes;
                            else
                                options &= ~PivotFieldItemOptions.DrillAcrossAttributes;
                            break;
                    }
                } while (reader.MoveToNextAttribute());
                // The options are stored once, after all attributes have been read.
                pivotFieldItem._options = options;
            }

            // A non-empty item gets one Read to reach its end tag.
            if (!isEmpty)
                reader.Read();
        }

        /// <summary>
        /// Builds a PivotPageField from a pageField element by the first letter of each attribute:
        /// 'f' is the field, 'i' the item, 'h' the hierarchy index, 'n' the unique name, and
        /// anything else the display name.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe PivotPageField ReadPivotPageField(XmlReader reader, char[] buffer, char* characters)
        {
            const int maxChars = short.MaxValue;

            PivotPageField pivotPageField = new PivotPageField();
            bool isEmptyElement = reader.IsEmptyElement;

            reader.MoveToFirstAttribute();
            do
            {
                switch (reader.LocalName[0])
                {
                    case 'f':
                        pivotPageField.Field = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxChars));
                        break;
                    case 'i':
                        pivotPageField._itemIndex = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxChars));
                        break;
                    case 'h':
                        // The hierarchy index uses ParseInt32Fast, while the field and item
                        // indexes use the unsigned helper.
                        pivotPageField._olapHierarchyIndex = Converter.ParseInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxChars));
                        break;
                    case 'n':
                        pivotPageField._hierarchyUniqueName = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxChars));
                        break;
                    default:
                        // Every attribute that does not start with f, i, h or n lands in the
                        // display name, not just cap.
                        pivotPageField._hierarchyDisplayName = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxChars));
                        break;
                }
            } while (reader.MoveToNextAttribute());

            // A non-empty pageField gets one Read, and if that lands on a child element, the child
            // is skipped.
            if (!isEmptyElement)
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                    OpenXmlHelper.IgnoreReadingElement(reader);
            }
            return pivotPageField;
        }

        /// <summary>
        /// Builds a PivotDataField from its element, telling attributes apart by name length, then
        /// looks in its extLst for a pivotShowAs value that can override the calculation.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe PivotDataField ReadPivotDataField(XmlReader reader, ImportContext context, char[] buffer, char* characters)
        {
            const int maxCharacters = short.MaxValue;

            PivotDataField pivotDataField = new PivotDataField();
            bool isEmptyElement = reader.IsEmptyElement;

            reader.MoveToFirstAttribute();
            do
            {
                string attributeName = reader.LocalName;
                switch (attributeName.Length)
                {
                    case 4: // name
                        pivotDataField._name = OpenXmlHelper.UnescapeXml(new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters)));
                        break;
                    case 3: // fld
                        pivotDataField.DataFieldIndex = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        break;
                    case 8: // baseItem, subtotal or numFmtId
                        // There are three eight-letter names: 'b' is baseItem, 's' is subtotal,
                        // and any other is numFmtId.
                        if (attributeName[0] == 'b')
                            pivotDataField.BaseItem = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        else if (attributeName[0] == 's')
                            pivotDataField.Function = ReadST_ConsolidationFunction(reader, buffer);
                        else
                        {
                            int numFmtId0 = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                            // For data fields, a high id without a mapping is dropped and the
                            // field's number format stays unset, whereas ReadPivotField keeps an
                            // unmapped id. An id below StandardFormatCount is set as written.
                            if (numFmtId0 >= StandardFormatCount)
                            {
                                if (context.NumberFormatMapper.TryGetValue(numFmtId0, out var numFmtId))
                                    pivotDataField.SetNumberFormatId(context.Workbook, numFmtId);
                            }
                            else pivotDataField.SetNumberFormatId(context.Workbook, numFmtId0);
                        }
                        break;
                    case 10: // showDataAs
                        // showDataAs sets the calculation first, and the extension read afterwards
                        // can replace it.
                        pivotDataField.Calculation = ReadPivotShowDataAs(reader, buffer);
                        break;
                    default: // baseField
                        pivotDataField.BaseField = (int)Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        break;
                }
            } while (reader.MoveToNextAttribute());

            // Among the children only extLst is opened; anything else is skipped.
            if (!isEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    if (reader.LocalName != "extLst")
                    {
                        OpenXmlHelper.IgnoreReadingElement(reader);
                        continue;
                    }

                    if (reader.IsEmptyElement)
                        continue;

                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;

                        if (reader.LocalName != "ext")
                        {
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            continue;
                        }

                        // An ext with a different uri, or an empty ext, is passed by this continue
                        // without its content being read here.
                        if (reader.GetAttribute("uri") != PivotDataFieldExtensionUri || reader.IsEmptyElement)
                            continue;

                        while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.NodeType != XmlNodeType.Element)
                                continue;

                            // Only a dataField in the ExtensionNs2009Main namespace is read, and
                            // its pivotShowAs replaces the calculation set from showDataAs.
                            if (reader.LocalName == "dataField" && reader.NamespaceURI == ExtensionNs2009Main)
                            {
                                isEmptyElement = reader.IsEmptyElement;
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        if (reader.LocalName == "pivotShowAs")
                                        {
                                            // An unrecognised pivotShowAs value leaves the
                                            // calculation as it was.
                                            switch (reader.Value)
                                            {
                                                case "percentOfParentRow":
                                                    pivotDataField.Calculation = PivotFieldCalculation.PercentOfParentRow;
                                                    break;
                                                case "percentOfParentCol":
                                                    pivotDataField.Calculation = PivotFieldCalculation.PercentOfParentColumn;
                                                    break;
                                                case "percentOfParent":
                                                    pivotDataField.Calculation = PivotFieldCalculation.PercentOfParent;
                                                    break;
                                                case "percentOfRunningTotal":
                                                    pivotDataField.Calculation = PivotFieldCalculation.PercentRunningTotal;
                                                    break;
                                                case "rankAscending":
                                                    pivotDataField.Calculation = PivotFieldCalculation.RankAscending;
                                                    break;
                                                case "rankDescending":
                                                    pivotDataField.Calculation = PivotFieldCalculation.RankDescending;
                                                    break;
                                            }
                                        }
                                    } while (reader.MoveToNextAttribute());
                                }
                                // An empty dataField needs nothing more, while a non-empty one
                                // falls through to the skip below.
                                if (isEmptyElement)
                                    continue;
                            }
                            // Any other element, and a non-empty matching dataField, is passed to
                            // IgnoreReadingElement.
                            OpenXmlHelper.IgnoreReadingElement(reader);
                        }
                    }
                }
            }
            return pivotDataField;
        }

        /// <summary>
        /// Maps a subtotal attribute to a consolidation function by first char and length. "sum"
        /// has length 3, "stdDev" 6, and other s-values give StdDevP. "count" has length 5, and
        /// other c-values give CountNumbers. 'a' gives Average; 'm' followed by 'a' gives Max,
        /// otherwise Min. "var" has length 3, and other v-values give VarP. Any other first char,
        /// product included, gives Product.
        /// </summary>
        private ConsolidationFunction ReadST_ConsolidationFunction(XmlReader reader, char[] buffer)
        {
            // Nine chars are enough for the lengths compared here.
            int length = reader.ReadValueChunk(buffer, 0, 9);
            switch (buffer[0])
            {
                case 's':
                    switch (length)
                    {
                        case 6:
                            return ConsolidationFunction.StdDev;
                        case 3:
                            return ConsolidationFunction.Sum;
                        default:
                            return ConsolidationFunction.StdDevP;
                    }
                case 'c':
                    switch (length)
                    {
                        case 5:
                            return ConsolidationFunction.Count;
                        default:
                            return ConsolidationFunction.CountNumbers;
                    }
                case 'a':
                    return ConsolidationFunction.Average;
                case 'm':
                    if (buffer[1] == 'a')
                        return ConsolidationFunction.Max;
                    return ConsolidationFunction.Min;
                case 'v':
                    switch (length)
                    {
                        case 3:
                            return ConsolidationFunction.Var;
                        default:
                            return ConsolidationFunction.VarP;
                    }
            }
            return ConsolidationFunction.Product;
        }

        /// <summary>
        /// Maps showDataAs by value length alone, with one char check for the two twelve-letter
        /// values: "percentOfRow" has 'R' at index 9 and "percentOfCol" has 'C'. Lengths 5, 6, 7,
        /// 8, 10 and 11 each map to one calculation, and any other length, such as 14 for
        /// "percentOfTotal", gives PercentOfTotal.
        /// </summary>
        private PivotFieldCalculation ReadPivotShowDataAs(XmlReader reader, char[] buffer)
        {
            // The whole value is read so that the returned length is exact.
            switch (reader.ReadValueChunk(buffer, 0, short.MaxValue))
            {
                case 5:
                    return PivotFieldCalculation.Index;
                case 6:
                    return PivotFieldCalculation.NoCalculation;
                case 7:
                    return PivotFieldCalculation.PercentOf;
                case 8:
                    return PivotFieldCalculation.RunningTotal;
                case 10:
                    return PivotFieldCalculation.DifferenceFrom;
                case 11:
                    return PivotFieldCalculation.PercentDifferenceFrom;
                case 12:
                    if (buffer[9] == 'R')
                        return PivotFieldCalculation.PercentOfRow;
                    return PivotFieldCalculation.PercentOfColumn;
                default:
                    return PivotFieldCalculation.PercentOfTotal;
            }
        }

        /// <summary>
        /// The scope comes from the first char only: 'd' gives data fields, 's' gives selection,
        /// and anything else gives field intersections.
        /// </summary>
        private PivotScope ReadPivotScope(XmlReader reader, char[] buffer)
        {
            reader.ReadValueChunk(buffer, 0, 1);
            switch (buffer[0])
            {
                case 'd':
                    return PivotScope.DataFields;
                case 's':
                    return PivotScope.Selection;
                default:
                    return PivotScope.FieldIntersections;
            }
        }

        /// <summary>
        /// The type comes from the first char: 'a', 'r' or 'c'. Anything else, none included, gives
        /// None.
        /// </summary>
        private PivotType ReadPivotType(XmlReader reader, char[] buffer)
        {
            reader.ReadValueChunk(buffer, 0, 1);
            switch (buffer[0])
            {
                case 'a':
                    return PivotType.All;
                case 'r':
                    return PivotType.Row;
                case 'c':
                    return PivotType.Column;
            }
            return PivotType.None;
        }

        /// <summary>
        /// Fills a member property slot by reference from its attributes. Flags are ORed into the
        /// slot's existing _options, so bits already set in the slot stay set unless an attribute
        /// clears them.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotMemberProperty(XmlReader reader, char[] buffer, char* characters, ref PivotMemberProperty pivotMemProp)
        {
            const int maxCharacters = short.MaxValue;
            bool isEmpty = reader.IsEmptyElement;
            int valueCharCount;
            reader.MoveToFirstAttribute();
            do
            {
                switch (reader.LocalName[0])
                {
                    case 'n':
                        // name, with four letters, is text; the other n-attribute is numeric and
                        // is stored as the name length.
                        if (reader.LocalName.Length == 4)
                            pivotMemProp._name = new string(characters, 0, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        else
                            pivotMemProp._nameLength = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        break;
                    case 's':
                        // Among the s-attributes, seven letters (showTip) toggles ShowTip, eight
                        // letters (showCell) toggles ShowCell, and any other length toggles
                        // ShowAsCaption.
                        switch (reader.LocalName.Length)
                        {
                            case 7:
                                valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                    pivotMemProp._options |= MemberPropertyShowTip;
                                else
                                    pivotMemProp._options &= ~MemberPropertyShowTip;
                                break;
                            case 8:
                                valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                    pivotMemProp._options |= MemberPropertyShowCell;
                                else
                                    pivotMemProp._options &= ~MemberPropertyShowCell;
                                break;
                            default:
                                valueCharCount = reader.ReadValueChunk(buffer, 0, 5);
                                if ((valueCharCount == 1 && buffer[0] == '1') || (valueCharCount == 4 && ((buffer[0] | 32) == 't')))
                                    pivotMemProp._options |= MemberPropertyShowAsCaption;
                                else
                                    pivotMemProp._options &= ~MemberPropertyShowAsCaption;
                                break;
                        }
                        break;
                    case 'p':
                        // A capital P at index 1 selects the character index field, and any other
                        // p-attribute sets the property name length.
                        if (reader.LocalName[1] == 'P')
                            pivotMemProp._propNameCharacterIndex = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        else
                            pivotMemProp._propNameLength = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        break;
                    case 'l':
                        pivotMemProp._level = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        break;
                    default:
                        // Any attribute not starting with n, s, p or l is read as the field
                        // number.
                        pivotMemProp._field = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, maxCharacters));
                        break;
                }
            } while (reader.MoveToNextAttribute());

            // A non-empty element gets one Read toward its end tag.
            if (!isEmpty)
                reader.Read();
        }

        /// <summary>
        /// Fills a PivotFilter from a filter element: attributes by first letter, then the
        /// autoFilter and extLst children. It returns at the first end tag met at this level.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe void ReadPivotFilter(XmlReader reader, char[] buffer, char* characters, ImportContext context, PivotFilter pivotFilter)
        {
            reader.MoveToFirstAttribute();

            do
            {
                switch (reader.LocalName[0])
                {
                    case 'f':
                        pivotFilter.Field = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                    case 'm':
                        pivotFilter._memberPropField = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                    case 't':
                        // The type is matched as a whole string through reader.Value rather than
                        // through the buffer.
                        pivotFilter._type = ReadPivotFilterType(reader);
                        break;
                    case 'e':
                        pivotFilter._evalOrder = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                    case 'i':
                        // There are three i-attributes. The two-letter one is id; otherwise the
                        // char at index 8 tells iMeasureHier ('H') from iMeasureFld ('F').
                        if (reader.LocalName.Length == 2)
                            pivotFilter._id = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        else if (reader.LocalName[8] == 'H')
                            pivotFilter._measureIndex = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        else
                            pivotFilter._measureField = Converter.ParseUInt32AsInt32Fast(characters, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                    case 'n':
                        pivotFilter._name = new string(characters, 0, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                    case 'd':
                        pivotFilter._description = new string(characters, 0, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                    case 's':
                        // stringValue1 has '1' at index 11 and fills _label, while stringValue2
                        // fills _label2.
                        if (reader.LocalName[11] == '1')
                            pivotFilter._label = new string(characters, 0, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        else
                            pivotFilter._label2 = new string(characters, 0, reader.ReadValueChunk(buffer, 0, short.MaxValue));
                        break;
                }
            } while (reader.MoveToNextAttribute());

            bool isEmptyElement = reader.IsEmptyElement;
            if (!isEmptyElement)
            {
                // Walks the filter's children. Each autoFilter or extLst is consumed by its own
                // branch, so the next end tag met here is the filter's own, and that ends the
                // method.
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "autoFilter":
                                    if (!reader.IsEmptyElement)
                                    {
                                        // ReadAutoFilter receives a null table argument along with
                                        // the filter as owner, and its result is cast to the pivot
                                        // table auto filter type.
                                        SpreadsheetPivotTable pivotTable = null;
                                        pivotFilter._autoFilter = (PivotTableAutoFilter)OpenXmlHelper.ReadAutoFilter(reader, pivotFilter, context, pivotTable);
                                    }
                                    break;
                                case "extLst":
                                    if (reader.IsEmptyElement)
                                        break;

                                    while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                    {
                                        if (reader.NodeType != XmlNodeType.Element)
                                            continue;

                                        if (reader.LocalName != "ext")
                                        {
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                            continue;
                                        }

                                        // Only an ext with the filter extension uri is opened;
                                        // others are skipped whole.
                                        if (reader.GetAttribute("uri") != PivotTableFilterExtensionUri)
                                        {
                                            OpenXmlHelper.IgnoreReadingElement(reader);
                                            continue;
                                        }

                                        if (reader.IsEmptyElement)
                                            continue;

                                        while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                                        {
                                            if (reader.NodeType != XmlNodeType.Element)
                                                continue;

                                            if (reader.LocalName == "pivotFilter")
                                            {
                                                if (reader.MoveToFirstAttribute())
                                                {
                                                    do
                                                    {
                                                        // Only useWholeDay is taken from the extension's
                                                        // pivotFilter element.
                                                        if (reader.LocalName == "useWholeDay")
                                                            pivotFilter._useWholeDay = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                                                    } while (reader.MoveToNextAttribute());
                                                }
                                            }
                                            else
                                                OpenXmlHelper.IgnoreReadingElement(reader);
                                        }
                                    }
                                    break;
                                default:
                                    OpenXmlHelper.IgnoreReadingElement(reader);
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // The first end tag reached at this level is treated as the end of the
                            // filter, so the caller resumes after it.
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a filter type attribute by exact, case-sensitive string match. Any value not
        /// listed, including a differently cased one, gives Unknown.
        /// </summary>
        private BasePivotFilterType ReadPivotFilterType(XmlReader reader)
        {
            switch (reader.Value)
            {
                case "count":
                    return BasePivotFilterType.Count;
                case "percent":
                    return BasePivotFilterType.Percent;
                case "sum":
                    return BasePivotFilterType.Sum;
                case "captionEqual":
                    return BasePivotFilterType.CaptionEqual;
                case "captionNotEqual":
                    return BasePivotFilterType.CaptionNotEqual;
                case "captionBeginsWith":
                    return BasePivotFilterType.CaptionBeginsWith;
                case "captionNotBeginsWith":
                    return BasePivotFilterType.CaptionNotBeginsWith;
                case "captionEndsWith":
                    return BasePivotFilterType.CaptionEndsWith;
                case "captionNotEndsWith":
                    return BasePivotFilterType.CaptionNotEndsWith;
                case "captionContains":
                    return BasePivotFilterType.CaptionContains;
                case "captionNotContains":
                    return BasePivotFilterType.CaptionNotContains;
                case "captionGreaterThan":
                    return BasePivotFilterType.CaptionGreaterThan;
                case "captionGreaterThanOrEqual":
                    return BasePivotFilterType.CaptionGreaterThanOrEqual;
                case "captionLessThan":
                    return BasePivotFilterType.CaptionLessThan;
                case "captionLessThanOrEqual":
                    return BasePivotFilterType.CaptionLessThanOrEqual;
                case "captionBetween":
                    return BasePivotFilterType.CaptionBetween;
                case "captionNotBetween":
                    return BasePivotFilterType.CaptionNotBetween;
                case "valueEqual":
                    return BasePivotFilterType.ValueEqual;
                case "valueNotEqual":
                    return BasePivotFilterType.ValueNotEqual;
                case "valueGreaterThan":
                    return BasePivotFilterType.ValueGreaterThan;
                case "valueGreaterThanOrEqual":
                    return BasePivotFilterType.ValueGreaterThanOrEqual;
                case "valueLessThan":
                    return BasePivotFilterType.ValueLessThan;
                case "valueLessThanOrEqual":
                    return BasePivotFilterType.ValueLessThanOrEqual;
                case "valueBetween":
                    return BasePivotFilterType.ValueBetween;
                case "valueNotBetween":
                    return BasePivotFilterType.ValueNotBetween;
                case "dateEqual":
                    return BasePivotFilterType.DateEqual;
                case "dateNotEqual":
                    return BasePivotFilterType.DateNotEqual;
                case "dateOlderThan":
                    return BasePivotFilterType.DateOlderThan;
                case "dateOlderThanOrEqual":
                    return BasePivotFilterType.DateOlderThanOrEqual;
                case "dateNewerThan":
                    return BasePivotFilterType.DateNewerThan;
                case "dateNewerThanOrEqual":
                    return BasePivotFilterType.DateNewerThanOrEqual;
                case "dateBetween":
                    return BasePivotFilterType.DateBetween;
                case "dateNotBetween":
                    return BasePivotFilterType.DateNotBetween;
                case "tomorrow":
                    return BasePivotFilterType.Tomorrow;
                case "today":
                    return BasePivotFilterType.Today;
                case "yesterday":
                    return BasePivotFilterType.Yesterday;
                case "nextWeek":
                    return BasePivotFilterType.NextWeek;
                case "thisWeek":
                    return BasePivotFilterType.ThisWeek;
                case "lastWeek":
                    return BasePivotFilterType.LastWeek;
                case "nextMonth":
                    return BasePivotFilterType.NextMonth;
                case "thisMonth":
                    return BasePivotFilterType.ThisMonth;
                case "lastMonth":
                    return BasePivotFilterType.LastMonth;
                case "nextQuarter":
                    return BasePivotFilterType.NextQuarter;
                case "thisQuarter":
                    return BasePivotFilterType.ThisQuarter;
                case "lastQuarter":
                    return BasePivotFilterType.LastQuarter;
                case "nextYear":
                    return BasePivotFilterType.NextYear;
                case "thisYear":
                    return BasePivotFilterType.ThisYear;
                case "lastYear":
                    return BasePivotFilterType.LastYear;
                case "yearToDate":
                    return BasePivotFilterType.YearToDate;
                case "Q1":
                    return BasePivotFilterType.Q1;
                case "Q2":
                    return BasePivotFilterType.Q2;
                case "Q3":
                    return BasePivotFilterType.Q3;
                case "Q4":
                    return BasePivotFilterType.Q4;
                case "M1":
                    return BasePivotFilterType.M1;
                case "M2":
                    return BasePivotFilterType.M2;
                case "M3":
                    return BasePivotFilterType.M3;
                case "M4":
                    return BasePivotFilterType.M4;
                case "M5":
                    return BasePivotFilterType.M5;
                case "M6":
                    return BasePivotFilterType.M6;
                case "M7":
                    return BasePivotFilterType.M7;
                case "M8":
                    return BasePivotFilterType.M8;
                case "M9":
                    return BasePivotFilterType.M9;
                case "M10":
                    return BasePivotFilterType.M10;
                case "M11":
                    return BasePivotFilterType.M11;
                case "M12":
                    return BasePivotFilterType.M12;
                default:
                    return BasePivotFilterType.Unknown;
            }
        }
    }
}

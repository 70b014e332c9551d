/*
 * Keeps a workbook's table, slicer and pivot styles: a fixed list of 158 built-in styles, reached
 * by name or by position, plus the user-defined styles held in the keyed base collection. A name
 * lookup first asks IsBuiltInName whether the name parses as a built-in and turns it into a
 * position in BuiltInTableStyleNames. Built-ins are then created lazily in a cache array and never
 * enter the base collection, while other names fall through to the base. A newly created built-in
 * gets its elements from InitBuiltInTableStyle, which writes each predefined element format to XML
 * and reads it back into the workbook's dxf storage. The interface view numbers built-ins first
 * and custom styles after them, and the default table and pivot style names are checked against
 * the same lookup.
 */
using System;
using System.Globalization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Xlsx = GrapeCity.Documents.Excel;

namespace GrapeCity.Spreadsheet
{
    public sealed partial class TableStyleCollection : KeyedCollection2<TableStyle>, ITableStyles
    {
        /// <summary>
        /// Each count is the size of one group in BuiltInTableStyleNames, in the array's order:
        /// table light, medium, dark, slicer light, other, dark, then pivot light, medium, dark.
        /// The offsets in IsBuiltInName and the kind thresholds in GetBuiltInTableStyle are sums of
        /// these counts, so changing one shifts every later position.
        /// </summary>
        internal const int TABLE_STYLE_LIGHT_COUNT = 21;
        internal const int TABLE_STYLE_MEDIUM_COUNT = 28;
        internal const int TABLE_STYLE_DARK_COUNT = 11;
        internal const int SLICER_STYLE_LIGHT_COUNT = 6;
        internal const int SLICER_STYLE_OTHER_COUNT = 2;
        internal const int SLICER_STYLE_DARK_COUNT = 6;
        internal const int PIVOT_STYLE_LIGHT_COUNT = 28;
        internal const int PIVOT_STYLE_MEDIUM_COUNT = 28;
        internal const int PIVOT_STYLE_DARK_COUNT = 28;



        /// <summary>
        /// 21+28+11+6+2+6+28+28+28 = 158 built-in entries; in the interface view custom styles are
        /// numbered from this value.
        /// </summary>
        private const int TABLE_STYLE_BUILTIN_COUNT = TABLE_STYLE_LIGHT_COUNT + TABLE_STYLE_MEDIUM_COUNT
            + TABLE_STYLE_DARK_COUNT + SLICER_STYLE_LIGHT_COUNT + SLICER_STYLE_OTHER_COUNT + SLICER_STYLE_DARK_COUNT
            + PIVOT_STYLE_LIGHT_COUNT + PIVOT_STYLE_MEDIUM_COUNT + PIVOT_STYLE_DARK_COUNT;

        /// <summary>
        /// These names also sit inside BuiltInTableStyleNames at their own positions, so they
        /// resolve as built-ins, and the constructor uses them as the starting defaults.
        /// </summary>
        internal const string ExcelDefaultTableStyle = "TableStyleMedium2";
        internal const string ExcelDefaultPivotStyle = "PivotStyleLight16";
        internal const string ExcelDefaultSlicerStyle = "SlicerStyleLight1";

        /// <summary>
        /// A style's position in this array is its built-in index, and the enum indexers below use
        /// their enum values directly as positions here.
        /// </summary>
        private static string[] BuiltInTableStyleNames;
        static TableStyleCollection()
        {
            BuiltInTableStyleNames = new string[]
                {
                        "TableStyleLight1", "TableStyleLight2", "TableStyleLight3", "TableStyleLight4", "TableStyleLight5", "TableStyleLight6", "TableStyleLight7", "TableStyleLight8"
                        , "TableStyleLight9", "TableStyleLight10", "TableStyleLight11", "TableStyleLight12", "TableStyleLight13", "TableStyleLight14", "TableStyleLight15"
                        , "TableStyleLight16", "TableStyleLight17", "TableStyleLight18", "TableStyleLight19", "TableStyleLight20", "TableStyleLight21", "TableStyleMedium1", ExcelDefaultTableStyle
                        , "TableStyleMedium3", "TableStyleMedium4", "TableStyleMedium5", "TableStyleMedium6", "TableStyleMedium7", "TableStyleMedium8", "TableStyleMedium9", "TableStyleMedium10"
                        , "TableStyleMedium11", "TableStyleMedium12", "TableStyleMedium13", "TableStyleMedium14", "TableStyleMedium15", "TableStyleMedium16", "TableStyleMedium17", "TableStyleMedium18"
                        , "TableStyleMedium19", "TableStyleMedium20", "TableStyleMedium21", "TableStyleMedium22", "TableStyleMedium23", "TableStyleMedium24", "TableStyleMedium25", "TableStyleMedium26"
                        , "TableStyleMedium27", "TableStyleMedium28", "TableStyleDark1", "TableStyleDark2", "TableStyleDark3", "TableStyleDark4", "TableStyleDark5", "TableStyleDark6"
                        , "TableStyleDark7", "TableStyleDark8", "TableStyleDark9", "TableStyleDark10", "TableStyleDark11"
                        , ExcelDefaultSlicerStyle, "SlicerStyleLight2", "SlicerStyleLight3", "SlicerStyleLight4", "SlicerStyleLight5", "SlicerStyleLight6", "SlicerStyleOther1"
                        , "SlicerStyleOther2", "SlicerStyleDark1", "SlicerStyleDark2", "SlicerStyleDark3", "SlicerStyleDark4", "SlicerStyleDark5", "SlicerStyleDark6"
                        , "PivotStyleLight1", "PivotStyleLight2", "PivotStyleLight3", "PivotStyleLight4", "PivotStyleLight5", "PivotStyleLight6", "PivotStyleLight7"
                        , "PivotStyleLight8", "PivotStyleLight9", "PivotStyleLight10", "PivotStyleLight11", "PivotStyleLight12", "PivotStyleLight13", "PivotStyleLight14"
                        , "PivotStyleLight15", ExcelDefaultPivotStyle, "PivotStyleLight17", "PivotStyleLight18", "PivotStyleLight19", "PivotStyleLight20", "PivotStyleLight21"
                        , "PivotStyleLight22", "PivotStyleLight23", "PivotStyleLight24", "PivotStyleLight25", "PivotStyleLight26", "PivotStyleLight27", "PivotStyleLight28"
                        , "PivotStyleMedium1", "PivotStyleMedium2", "PivotStyleMedium3", "PivotStyleMedium4", "PivotStyleMedium5", "PivotStyleMedium6", "PivotStyleMedium7"
                        , "PivotStyleMedium8", "PivotStyleMedium9", "PivotStyleMedium10", "PivotStyleMedium11", "PivotStyleMedium12", "PivotStyleMedium13", "PivotStyleMedium14"
                        , "PivotStyleMedium15", "PivotStyleMedium16", "PivotStyleMedium17", "PivotStyleMedium18", "PivotStyleMedium19", "PivotStyleMedium20", "PivotStyleMedium21"
                        , "PivotStyleMedium22", "PivotStyleMedium23", "PivotStyleMedium24", "PivotStyleMedium25", "PivotStyleMedium26", "PivotStyleMedium27", "PivotStyleMedium28"
                        , "PivotStyleDark1", "PivotStyleDark2", "PivotStyleDark3", "PivotStyleDark4", "PivotStyleDark5", "PivotStyleDark6", "PivotStyleDark7", "PivotStyleDark8"
                        , "PivotStyleDark9", "PivotStyleDark10", "PivotStyleDark11", "PivotStyleDark12", "PivotStyleDark13", "PivotStyleDark14", "PivotStyleDark15", "PivotStyleDark16"
                        , "PivotStyleDark17", "PivotStyleDark18", "PivotStyleDark19", "PivotStyleDark20", "PivotStyleDark21", "PivotStyleDark22", "PivotStyleDark23", "PivotStyleDark24", "PivotStyleDark25"
                        , "PivotStyleDark26", "PivotStyleDark27", "PivotStyleDark28"
                };
        }

        /// <summary>
        /// Passed to every TableStyle this collection creates; Clone swaps it for the target
        /// workbook's storage.
        /// </summary>
        private WorkbookStyleStorage _workbookStyleStorage;
        /// <summary>
        /// Default names; a setter stores null when the given name does not resolve through the
        /// indexer.
        /// </summary>
        internal string _defaultPivotStyle;
        internal string _defaultTableStyle;
        internal string _defaultSlicerStyle;
        /// <summary>
        /// Lazy cache of built-in styles: empty until the first built-in request, then resized to
        /// at least 158 slots, each filled on its first request.
        /// </summary>
        private TableStyle[] _builtInTableStyles;

        /// <summary>
        /// Starts with the Excel default names and an empty cache, so no built-in style object
        /// exists until one is asked for.
        /// </summary>
        internal TableStyleCollection(WorkbookStyleStorage workbookStyleStorage) : base(true)
        {
            this._workbookStyleStorage = workbookStyleStorage;
            this._defaultTableStyle = ExcelDefaultTableStyle;
            this._defaultPivotStyle = ExcelDefaultPivotStyle;
            this._defaultSlicerStyle = ExcelDefaultSlicerStyle;
            this._builtInTableStyles = EmptyArray<TableStyle>.Instance;
        }

        /// <summary>
        /// Fills a built-in style's elements (TableStyle's constructor asks for them). The built-in
        /// definitions, every table, pivot and slicer style by name, are 058's PivotStyleBuilder: its
        /// formats go to a style sheet of their own, and each element's format comes over as a dxf,
        /// written by 058's dxf writer and read by this workbook's dxf reader into the storage the
        /// element type uses (as the styles reader does for a file's table styles). A name the
        /// builder does not know (the empty pivot style) leaves the style without elements.
        /// </summary>
        internal void InitBuiltInTableStyle(TableStyle tableStyle, BuiltInTableStyles builtInTableStyle)
        {
            // Cleared first so that a name the builder does not know ends with zero elements
            // instead of whatever was there before.
            tableStyle._tableStyleElements = Array.Empty<TableStyleElement>();
            // A fresh style sheet for each call holds the builder's formats; the DxfIndex values
            // read below index into this sheet.
            var sheet = new Xlsx.StyleSheet(null);
            // The built-in's own spelling (the style may be asked for in another case).
            string name = (int)builtInTableStyle < BuiltInTableStyleNames.Length ? BuiltInTableStyleNames[(int)builtInTableStyle] : tableStyle._name;
            // A null or empty name skips the builder; an enum value outside the name table, such
            // as -1 for a custom style, falls back to the style's own name from the line above.
            var definition = string.IsNullOrEmpty(name) ? null
                : new Xlsx.PivotStyleBuilder(new Xlsx.CustomStyleManager(sheet)).GetStyle(name);
            if (definition == null)
                return;
            foreach (var source in definition.Elements)
            {
                // The builder's element type is matched through its name: first in SwitchMapper's
                // ST_TableStyleType table, then by a case-insensitive enum parse; an element
                // neither one matches is skipped.
                string typeName = Xlsx.TableStyleElementMapper.FromTableStyleElementType(source.ElementType).ToString();
                if (!SwitchMapper.ST_TableStyleType.TryGetValue(typeName, out TabularStyleElementType type)
                    && !Enum.TryParse(typeName, true, out type))
                    continue;
                var element = TableStyleElement.EmptyInternal;
                element._type = type;
                element._size = (int)source.Size;
                element._tableStyle = tableStyle;
                // A negative DxfIndex means the element carries no format, so it keeps only its
                // type and size.
                if (source.DxfIndex >= 0)
                {
                    // The format is written as a bare dxf element with no XML declaration and read
                    // back with the same ReadDxf used for files, so built-in and loaded formats
                    // land in storage the same way.
                    var text = new System.IO.StringWriter(CultureInfo.InvariantCulture);
                    using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                        Xlsx.StyleSheetWriter.WriteDxf(writer, sheet.GetDefaultStyle(source.DxfIndex), sheet);
                    // The dxf storage is chosen by element type, so the returned id is only
                    // meaningful in that storage.
                    var storage = tableStyle.GetDxfStorage(type);
                    using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(text.ToString())))
                    {
                        // MoveToContent places the reader on the dxf element so ReadDxf starts at
                        // its root.
                        reader.MoveToContent();
                        element._dxfId = OpenXmlHelper.ReadDxf(reader, null, storage);
                    }
                    // Counts this element as a user of the dxf entry it was just given.
                    storage.IncreaseRefCount(element._dxfId);
                }
                // The element array grows only when the type lies past its end; the check below
                // still guards types the style's kind has no slot for.
                if ((int)type >= tableStyle._tableStyleElements.Length)
                    tableStyle.EnsureCapacity((int)type);
                // An element the style's kind has no slot for (EnsureCapacity stops at the kind's last type) is left out.
                if ((int)type < tableStyle._tableStyleElements.Length)
                    tableStyle._tableStyleElements[(int)type] = element;
            }
        }

        /// <summary>
        /// Returns the name unchanged when it is free; otherwise appends " 2", " 3" and so on to
        /// the original name, not to the last attempt. Example: with "Custom" and "Custom 2" taken,
        /// the result is "Custom 3". Because the check goes through the indexer, built-in names
        /// count as taken, and a null or empty name comes back unchanged since the indexer returns
        /// null for it.
        /// </summary>
        internal string GenerateUniqueName(string name)
        {
            var begin = 2;
            var _name = name;
            while (this[name] != null)
            {
                name = _name + " " + begin.ToString(SpreadsheetHelper.InvariantCultureInfo);
                begin++;
            }
            return name;
        }

        /// <summary>
        /// Matches the prefix case-insensitively, checks that the suffix has one or two digits (one
        /// for slicer groups), parses it with the invariant culture and adds the group's offset.
        /// Example: "PivotStyleMedium2" gives 2 + 102 - 1 = 103. When false is returned,
        /// builtInIndex may hold the parsed number instead of -1, so callers should read it only on
        /// true.
        /// </summary>
        internal bool IsBuiltInName(string tableStyleName, out int builtInIndex)
        {
            if (tableStyleName.StartsWith("TableStyleLight", StringComparison.OrdinalIgnoreCase))
            {
                if (16 <= tableStyleName.Length && tableStyleName.Length <= 17
                    && int.TryParse(tableStyleName.Substring(15, tableStyleName.Length - 15),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    // The light group subtracts first and then range-checks 0..20:
                    // "TableStyleLight21" gives 20, and "TableStyleLight0" gives -1 and false.
                    builtInIndex -= 1;
                    return 0 <= builtInIndex && builtInIndex < TABLE_STYLE_LIGHT_COUNT;
                }
            }
            else if (tableStyleName.StartsWith("TableStyleMedium", StringComparison.OrdinalIgnoreCase))
            {
                if (17 <= tableStyleName.Length && tableStyleName.Length <= 18
                    && int.TryParse(tableStyleName.Substring(16, tableStyleName.Length - 16),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= 28)
                    {
                        // Offset 20: "TableStyleMedium2" gives 22, the position of
                        // ExcelDefaultTableStyle in the name table.
                        builtInIndex += TABLE_STYLE_LIGHT_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("TableStyleDark", StringComparison.OrdinalIgnoreCase))
            {
                if (15 <= tableStyleName.Length && tableStyleName.Length <= 16
                    && int.TryParse(tableStyleName.Substring(14, tableStyleName.Length - 14),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.TABLE_STYLE_DARK_COUNT)
                    {
                        // Offset 48: "TableStyleDark1" gives 49, right after the 21 light and 28
                        // medium table styles.
                        builtInIndex += TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("SlicerStyleLight", StringComparison.OrdinalIgnoreCase))
            {
                // The length must be exactly 17, so only one digit is accepted.
                // "SlicerStyleLight1" gives 1 + 59 = 60, the first slicer position.
                if (tableStyleName.Length == 17
                    && int.TryParse(tableStyleName.Substring(16, tableStyleName.Length - 16),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.SLICER_STYLE_LIGHT_COUNT)
                    {
                        builtInIndex += TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("SlicerStyleOther", StringComparison.OrdinalIgnoreCase))
            {
                if (tableStyleName.Length == 17
                    && int.TryParse(tableStyleName.Substring(16, tableStyleName.Length - 16),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.SLICER_STYLE_OTHER_COUNT)
                    {
                        // Offset 65: "SlicerStyleOther1" gives 66, right after the six slicer
                        // light styles.
                        builtInIndex += TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT
                            + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("SlicerStyleDark", StringComparison.OrdinalIgnoreCase))
            {
                if (tableStyleName.Length == 16
                    && int.TryParse(tableStyleName.Substring(15, tableStyleName.Length - 15),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.SLICER_STYLE_DARK_COUNT)
                    {
                        // The literal 2 stands for the two slicer "other" styles, giving offset
                        // 67, so "SlicerStyleDark1" gives 68.
                        builtInIndex += TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT
                            + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT + 2 - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("PivotStyleLight", StringComparison.OrdinalIgnoreCase))
            {
                if ( 16 <= tableStyleName.Length && tableStyleName.Length <= 17
                    && int.TryParse(tableStyleName.Substring(15, tableStyleName.Length - 15),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.PIVOT_STYLE_LIGHT_COUNT)
                    {
                        // Offset 73: "PivotStyleLight16" gives 89, the position of
                        // ExcelDefaultPivotStyle.
                        builtInIndex += TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                            + TableStyleCollection.SLICER_STYLE_DARK_COUNT + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT + TableStyleCollection.SLICER_STYLE_OTHER_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("PivotStyleMedium", StringComparison.OrdinalIgnoreCase))
            {
                if (17 <= tableStyleName.Length && tableStyleName.Length <= 18
                    && int.TryParse(tableStyleName.Substring(16, tableStyleName.Length - 16),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.PIVOT_STYLE_MEDIUM_COUNT)
                    {
                        builtInIndex += TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                            + TableStyleCollection.SLICER_STYLE_DARK_COUNT + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT + TableStyleCollection.SLICER_STYLE_OTHER_COUNT
                            + TableStyleCollection.PIVOT_STYLE_LIGHT_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }
            else if (tableStyleName.StartsWith("PivotStyleDark", StringComparison.OrdinalIgnoreCase))
            {
                if (15 <= tableStyleName.Length && tableStyleName.Length <= 16
                    && int.TryParse(tableStyleName.Substring(14, tableStyleName.Length - 14),
                        NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out builtInIndex))
                {
                    if (1 <= builtInIndex && builtInIndex <= TableStyleCollection.PIVOT_STYLE_DARK_COUNT)
                    {
                        // Offset 129: "PivotStyleDark28" gives 157, the last built-in position.
                        builtInIndex += TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                            + TableStyleCollection.SLICER_STYLE_DARK_COUNT + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT + TableStyleCollection.SLICER_STYLE_OTHER_COUNT
                            + TableStyleCollection.PIVOT_STYLE_LIGHT_COUNT + TableStyleCollection.PIVOT_STYLE_MEDIUM_COUNT - 1;
                        return true;
                    }
                    return false;
                }
            }

            // Reached when no prefix matched, or when a prefix matched but the length or number
            // check failed.
            builtInIndex = -1;
            return false;
        }

        /// <summary>
        /// Null or empty gives null. A name that parses as a built-in, in any letter case, returns
        /// the cached built-in object without looking in the base collection; only other names go
        /// to the base lookup.
        /// </summary>
        public sealed override TableStyle this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    return null;

                int builtInIndex;
                if (this.IsBuiltInName(name, out builtInIndex))
                    return GetBuiltInTableStyle(name, builtInIndex);

                return base[name];
            }
        }

        /// <summary>
        /// Built-in and unknown names are left alone. The style is removed under its old name,
        /// renamed, and added back so the collection can find it by the new name.
        /// </summary>
        internal void UpdateTableStyleName(string oldnName, string newName)
        {
            var tableStyle = this[oldnName];
            if (tableStyle != null && !tableStyle.BuiltIn)
            {
                this.RemoveByName(oldnName);
                tableStyle._name = newName;
                this.TryAdd(tableStyle);
            }
        }

        /// <summary>
        /// Creates a built-in on its first request and returns the same object afterwards. The kind
        /// follows from the position: 74 and above is Pivot, 60 to 73 is Slicer, below 60 is Table;
        /// so 60 (SlicerStyleLight1) is a slicer and 59 (TableStyleDark11) a table. The stored
        /// style keeps the name spelling of the first request.
        /// </summary>
        private TableStyle GetBuiltInTableStyle(string name, int builtInIndex)
        {
            if (builtInIndex >= this._builtInTableStyles.Length)
            {
                // The first growth goes straight to 158 slots, or further for a larger position,
                // so later in-range requests take the null-slot branch below instead of resizing
                // again.
                Array.Resize(ref _builtInTableStyles, Math.Max(builtInIndex + 1, TABLE_STYLE_BUILTIN_COUNT));
                return (_builtInTableStyles[builtInIndex] = new TableStyle(this._workbookStyleStorage, name,
                    (builtInIndex >= TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                            + TableStyleCollection.SLICER_STYLE_OTHER_COUNT + TableStyleCollection.SLICER_STYLE_DARK_COUNT + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT) ? TableStyleKind.Pivot
                                : builtInIndex >= TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                                                    ? TableStyleKind.Slicer : TableStyleKind.Table, (BuiltInTableStyles)builtInIndex));
            }

            // A slot left null by the resize is filled the same way as in the branch above.
            if (this._builtInTableStyles[builtInIndex] == null)
            {
                return (_builtInTableStyles[builtInIndex] = new TableStyle(this._workbookStyleStorage, name,
                    (builtInIndex >= TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                            + TableStyleCollection.SLICER_STYLE_OTHER_COUNT + TableStyleCollection.SLICER_STYLE_DARK_COUNT + TableStyleCollection.SLICER_STYLE_LIGHT_COUNT) ? TableStyleKind.Pivot
                                : builtInIndex >= TableStyleCollection.TABLE_STYLE_DARK_COUNT + TableStyleCollection.TABLE_STYLE_MEDIUM_COUNT + TableStyleCollection.TABLE_STYLE_LIGHT_COUNT
                                                    ? TableStyleKind.Slicer : TableStyleKind.Table, (BuiltInTableStyles)builtInIndex));
            }
            // Later requests for the same position return the object cached by the first one.
            return this._builtInTableStyles[builtInIndex];
        }

        #region ITableStyles
        /// <summary>
        /// Uses the public indexer, so the same null, built-in and custom rules apply.
        /// </summary>
        ITableStyle ITableStyles.this[string tableStyleName] => this[tableStyleName];

        /// <summary>
        /// Positions 0..157 are built-ins; higher positions map to custom styles at index - 158.
        /// Example: with three custom styles, 160 gives custom index 2 and 161 gives null. A
        /// negative index gives null.
        /// </summary>
        ITableStyle ITableStyles.this[int index]
        {
            get
            {
                if (index < 0)
                    return null;
                if (index < TABLE_STYLE_BUILTIN_COUNT)
                    return GetBuiltInTableStyle(BuiltInTableStyleNames[index], index);
                index -= TABLE_STYLE_BUILTIN_COUNT;
                if (index >= Count)
                    return null;

                return this[index];
            }
        }

        /// <summary>
        /// The enum value is used directly as a position in BuiltInTableStyleNames, so each slicer
        /// value names the entry at that position in the combined table.
        /// </summary>
        ITableStyle ITableStyles.this[BuiltInSlicerStyles slicerStyle]
        {
            get
            {
                var index = (int)slicerStyle;
                return GetBuiltInTableStyle(BuiltInTableStyleNames[index], index);
            }
        }

        /// <summary>
        /// As with slicer styles, the pivot enum value is taken as the position in the combined
        /// name table.
        /// </summary>
        ITableStyle ITableStyles.this[BuiltInPivotStyles pivotStyle]
        {
            get
            {
                var index = (int)pivotStyle;
                return GetBuiltInTableStyle(BuiltInTableStyleNames[index], index);
            }
        }

        ITableStyle ITableStyles.this[BuiltInTableStyles tableStyle]
        {
            get
            {
                var index = (int)tableStyle;
                return GetBuiltInTableStyle(BuiltInTableStyleNames[index], index);
            }
        }

        /// <summary>
        /// Styles added through the interface are always of the Table kind.
        /// </summary>
        ITableStyle ITableStyles.Add(string tableStyleName)
        {
            return this.AddInternal(tableStyleName, TableStyleKind.Table);
        }

        /// <summary>
        /// Returns null when the name parses as a built-in or when the storage's collection refuses
        /// the style in TryAdd; otherwise returns the new style. The -1 marker tells
        /// InitBuiltInTableStyle and others that the style is not a built-in.
        /// </summary>
        internal ITableStyle AddInternal(string tableStyleName, TableStyleKind kind)
        {
            int builtInIndex;
            if (_workbookStyleStorage.TableStyles.IsBuiltInName(tableStyleName, out builtInIndex))
                return null;
            var tableStyle = new TableStyle(_workbookStyleStorage, tableStyleName, kind, (BuiltInTableStyles)(-1));
            tableStyle._builtInTableStyle = (BuiltInTableStyles)(-1);

            if (!_workbookStyleStorage._tableStyles.TryAdd(tableStyle))
                return null;
            return tableStyle;
        }

        /// <summary>
        /// Built-ins and custom styles together, matching the numbering of the int indexer.
        /// </summary>
        int ITableStyles.Count { get { return TABLE_STYLE_BUILTIN_COUNT + Count; } }

        /// <summary>
        /// The first int index that refers to a custom style.
        /// </summary>
        public int CustomStyleStartIndex => TABLE_STYLE_BUILTIN_COUNT;

        /// <summary>
        ///Gets or sets default current table style.
        /// </summary>
        /// <remarks>If name is not user defined or builtin table style name , set DefaultTableStyle to null.</remarks>
        public string DefaultTableStyle { get { return _defaultTableStyle; } set { this._defaultTableStyle = this[value] != null ? value : null; } }
        /// <summary>
        /// Gets or sets default current pivot style.
        /// </summary>
        /// <remarks>If name is not user defined or builtin pivot style name , set DefaultPivotStyle to null.</remarks>
        public string DefaultPivotStyle { get { return _defaultPivotStyle; } set { this._defaultPivotStyle = this[value] != null ? value : null; } }



        #endregion ITableStyles

        /// <summary>
        /// The flag is not used; the new collection shares this collection's storage until Clone
        /// replaces it.
        /// </summary>
        protected sealed override KeyedCollection2<TableStyle> CreateInstance(bool ignoreCase)
        {
            return new TableStyleCollection(_workbookStyleStorage);
        }

        /// <summary>
        /// CloneCollection builds the new collection; the default table and pivot names are then
        /// carried over, and the storage is pointed at newStyleStorage.
        /// </summary>
        internal TableStyleCollection Clone(WorkbookStyleStorage newStyleStorage)
        {
            TableStyleCollection tableStyles = (TableStyleCollection)this.CloneCollection();
            tableStyles._defaultPivotStyle = this._defaultPivotStyle;
            tableStyles._defaultTableStyle = this._defaultTableStyle;
            tableStyles._workbookStyleStorage = newStyleStorage;
            // Each style reachable through the clone gets newStyleStorage, so its formats resolve
            // in the target workbook.
            for (int i = 0, len = tableStyles.Count; i < len; i++)
                tableStyles[i]._styleStorage = newStyleStorage;
            return tableStyles;
        }

        /// <summary>
        /// A 90-degree gradient with two fixed ARGB stops at offsets 0 and 1, returned as a Fill
        /// built through the given Styles.
        /// </summary>
        internal static Fill CreateSlicerItemGradientBrush(Styles styles)
        {
            return styles.CreateGradientFill(90, new GradientStop[] { new GradientStop(0, Color.FromArgb(4294500706)), new GradientStop(1, Color.FromArgb(4294768608)) });
        }

        /// <summary>
        /// The same angle and stops as the overload above, returned as an effect that needs no
        /// Styles; the two overloads must keep matching values.
        /// </summary>
        internal static GradientFillEffect CreateSlicerItemGradientBrush()
        {
            return GradientFillEffect.Create(90, new GradientStop[] { new GradientStop(0, Color.FromArgb(4294500706)), new GradientStop(1, Color.FromArgb(4294768608)) });
        }
    }
}

using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The state one file import shares between the part readers: the workbook and sheet being
    /// read, the unit converter, the import options, the style index maps from the file's indexes
    /// to the workbook's, and the package reader. (The state part of the class, written from its
    /// callers; the import steps that fill it are still to be written.)
    /// </summary>
    public class ImportContext
    {
        internal Workbook Workbook;
        internal Worksheet Worksheet;
        internal UnitConverter UnitConverter;
        internal ImportOptions _options;
        internal _CalcFeatures CalcFeatures;
        internal ImportContextData Biff12Data;
        internal ExcelPackageReader _xlsxReader;
        internal DifferentialFormatStorage DifferentialFormats;
        /// <summary>File style index -> workbook index maps.</summary>
        internal int[] StyleIndexMapper;
        internal int[] NamedStyleIndexMapper;
        internal int[] DifferentialFormatIDMapper;
        internal int[] ExtendDxfsIDMapper;
        internal int[] FontIDMapper;
        internal int[] FillIDMapper;
        internal int[] BorderMapper;
        /// <summary>Custom number format id in the file -> id in the workbook (filled as the formats are read).</summary>
        internal Dictionary<int, int> NumberFormatMapper = new Dictionary<int, int>();
        internal int DxfIDMapperLength;
        /// <summary>Major version of the application that wrote the file (appVersion); 0 = not given.</summary>
        internal int _AppVersion;
        internal bool _pureWorkbook;
        internal bool _fullCalculateOnLoad;
        internal bool _keepWorksheetDimension;
        internal bool _updatingExternalWorkbookValues;
        internal bool IsLegacyClipboard;
        internal Func<string> _passwordRequestDelegate;
        internal ImportResolver Resolver;
        internal IFunctionResolver FunctionResolver;
        internal Formatter CorrectFormatter;
        internal FontStorage FontStorage;
        internal FillStorage FillStorage;
        internal int ExtendDxfsMapperLength;
        internal int DxfIDReversedArrayLength;
        /// <summary>Shared string index in the file -> index in the workbook's string storage.</summary>
        internal int[] SharedStringIndexesMap;
        internal NamedStyleData[] RawNamedStyleDatas;
        /// <summary>Cell type of the number format the cell style being read uses.</summary>
        internal ICellType CustomData;
        internal int DefaultColumnWidth;
        internal int PreferredNormalFontHeight;
        internal int _lastEditedVersion;
        /// <summary>Used range of the sheet read last, given back in OpenResult.</summary>
        internal Reference _wsDimension;
        /// <summary>Row and column count each worksheet's dimension gives.</summary>
        internal Dictionary<Worksheet, int[]> _dictRowColumnCount;
        /// <summary>Conditional-format rules that x14 extensions name by id, see Add.</summary>
        internal Dictionary<Guid, BuiltInCfRule> _cfExtensionRules;
        /// <summary>Pivot cache definitions read so far, by part URI.</summary>
        internal Dictionary<string, PivotCacheDefinition> PivotCacheDefs = new Dictionary<string, PivotCacheDefinition>();
        /// <summary>Formula cells whose value must be calculated once the import is done.</summary>
        internal DynamicArray<ImportCell> RecalculateCells = new DynamicArray<ImportCell>(0);
        private Dictionary<Uri, Media> _medias;
        /// <summary>Dxf id -> 1 + the id of its copy with the fill colours swapped; 0 until made.</summary>
        private int[] _reversedColorsDxfIds;

        public ImportContext()
            : this(null, null)
        {
        }

        /// <summary>Without a converter, sizes are read at 96 dpi.</summary>
        public ImportContext(UnitConverter unitConverter, Func<string> passwordRequest)
        {
            UnitConverter = unitConverter ?? new UnitConverter(96);
            _passwordRequestDelegate = passwordRequest;
        }

        /// <summary>With the resolver the readers resolve external references through.</summary>
        internal ImportContext(UnitConverter unitConverter, ImportResolver resolver, Func<string> passwordRequest)
            : this(unitConverter, passwordRequest)
        {
            Resolver = resolver;
        }

        /// <summary>The package the file is read from (null for a binary file, or before the read).</summary>
        internal GrapeCity.IO.Packaging.Package Package => _xlsxReader?._package;

        public ImportOptions Options { get => _options; set => _options = value; }

        internal virtual bool IsFlattenStyle() => Workbook._styles.IsFlattenStyles;

        /// <summary>
        /// The formatter the readers re-parse each file format code with (NumberFormatConvertMode.Current: the
        /// invariant text of the file into the culture's and language package's form) before storing it, as stored
        /// codes are read in the workbook set's culture (Formatter's mode None); null where that form is the invariant
        /// one (an en-US or invariant culture with the English package), as the parse would change nothing.
        /// </summary>
        internal static Formatter RequestCorrectFormatter(Workbook workbook)
        {
            var workbookSet = workbook._workbookSet;
            var culture = workbookSet.Culture;
            var languagePackage = workbookSet.LanguagePackage;
            if ((culture.Name.Length == 0 || culture.Name == "en-US") && (languagePackage == null || ReferenceEquals(languagePackage, GrapeCity.Spreadsheet.Localization.LanguagePackage.English)))
                return null;
            return new Formatter(culture, languagePackage);
        }

        /// <summary>
        /// The workbook a file is read into, added to the set under the file's name (a generated
        /// name without a path); null when the set already holds a workbook of that name.
        /// </summary>
        internal Workbook CreateImportingWorkbook(WorkbookSet workbookSet, string path, bool legacyMode)
        {
            return workbookSet._workbooks.AddInternal(path, legacyMode);
        }

        /// <summary>The readers' workbook; its formula engine reads formulas in import mode until FinalizeImporting.</summary>
        internal virtual void StartImporting(Workbook workbook)
        {
            Workbook = workbook;
            workbook._formulaEngine.StartImporting();
        }

        internal void FinalizeImporting()
        {
            Workbook?._formulaEngine.StopImporting();
        }

        /// <summary>
        /// Drops what one import kept for its parts (the id mappers, the binary data, the sheet
        /// tables, the pivot caches and media read, the cells to calculate), after success or
        /// failure; the workbook's engine leaves import mode. The workbook and the used range stay
        /// for the result.
        /// </summary>
        internal void Clean()
        {
            FinalizeImporting();
            Worksheet = null;
            Biff12Data = null;
            DifferentialFormats = null;
            StyleIndexMapper = NamedStyleIndexMapper = DifferentialFormatIDMapper = ExtendDxfsIDMapper = null;
            FontIDMapper = FillIDMapper = BorderMapper = null;
            NumberFormatMapper.Clear();
            FontStorage = null;
            FillStorage = null;
            SharedStringIndexesMap = null;
            RawNamedStyleDatas = null;
            CustomData = null;
            _dictRowColumnCount = null;
            _cfExtensionRules = null;
            PivotCacheDefs.Clear();
            RecalculateCells = new DynamicArray<ImportCell>(0);
            _medias = null;
            _reversedColorsDxfIds = null;
        }

        /// <summary>
        /// Turns the file's font, fill, border and number format ids of a BIFF12 XF into the
        /// workbook's, as the xlsx reader does for the xf attributes: built-in number formats (below
        /// 164) stay as they are when styles are flattened, other ids go through NumberFormatMapper
        /// (0 when unknown).
        /// </summary>
        internal void MapStyleDataIndexesWhenImportBiff12(ref StyleData styleData)
        {
            styleData._fontID = FontIDMapper[styleData._fontID];
            styleData._fillID = FillIDMapper[styleData._fillID];
            styleData._borderID = BorderMapper[styleData._borderID];
            int numberFormatId = styleData._numberFormatID;
            styleData._numberFormatID = numberFormatId < 164 && IsFlattenStyle() ? numberFormatId
                : NumberFormatMapper.TryGetValue(numberFormatId, out int actual) ? actual : 0;
        }

        /// <summary>
        /// The codes the worksheet reader switches on for a row's attributes (names it does not
        /// read, such as spans, are missing and give 0).
        /// </summary>
        internal Dictionary<string, int> GetRowMap() => s_rowMap;

        /// <summary>
        /// The code of a cell attribute by its first letter (cm, r, s, t); 0 for the ones the
        /// reader skips.
        /// </summary>
        internal char[] GetCellAttributeMap() => s_cellAttributeMap;

        /// <summary>The code of a cell's child element by its first letter (f, is, v).</summary>
        internal char[] GetCellDataMap() => s_cellDataMap;

        /// <summary>The codes the table reader switches on for the table element's attributes.</summary>
        internal virtual Dictionary<string, int> GetTableAttributeMap() => s_tableAttributeMap;

        /// <summary>The codes the table reader switches on for a tableColumn's attributes.</summary>
        internal virtual Dictionary<string, int> GetTableColumnAttributesMap() => s_tableColumnAttributeMap;

        private static readonly Dictionary<string, int> s_rowMap = new Dictionary<string, int>
        {
            { "customFormat", 1 }, { "customHeight", 2 }, { "hidden", 3 }, { "ht", 4 }, { "outlineLevel", 5 },
            { "ph", 6 }, { "r", 7 }, { "s", 8 }, { "thickBot", 9 }, { "thickTop", 10 }, { "collapsed", 11 },
            { "pinned", 253 }, { "mergePolicy", 254 }, { "resizable", 255 },
        };

        private static readonly char[] s_cellAttributeMap = CharMap("crst");

        private static readonly char[] s_cellDataMap = CharMap("fiv");

        private static readonly Dictionary<string, int> s_tableAttributeMap = new Dictionary<string, int>
        {
            { "connectionId", 1 }, { "dataCellStyle", 2 }, { "dataDxfId", 3 }, { "displayName", 4 },
            { "headerRowBorderDxfId", 5 }, { "headerRowCellStyle", 6 }, { "headerRowCount", 7 }, { "headerRowDxfId", 8 },
            { "id", 9 }, { "insertRow", 10 }, { "insertRowShift", 11 }, { "name", 12 }, { "published", 13 }, { "ref", 14 },
            { "tableBorderDxfId", 15 }, { "tableType", 16 }, { "totalsRowBorderDxfId", 17 }, { "totalsRowCellStyle", 18 },
            { "totalsRowCount", 19 }, { "totalsRowDxfId", 20 }, { "totalsRowShown", 21 }, { "comment", 22 },
        };

        private static readonly Dictionary<string, int> s_tableColumnAttributeMap = new Dictionary<string, int>
        {
            { "dataCellStyle", 0 }, { "dataDxfId", 1 }, { "headerRowCellStyle", 2 }, { "headerRowDxfId", 3 }, { "id", 4 },
            { "name", 5 }, { "queryTableFieldId", 6 }, { "totalsRowCellStyle", 7 }, { "totalsRowDxfId", 8 },
            { "totalsRowFunction", 9 }, { "totalsRowLabel", 10 }, { "uniqueName", 11 },
        };

        /// <summary>A first-letter table: each of the letters maps to itself, every other character to 0.</summary>
        private static char[] CharMap(string letters)
        {
            var map = new char[128];
            foreach (char c in letters)
                map[c] = c;
            return map;
        }

        /// <summary>
        /// Makes room in the reversed-colours tracker for every differential format read so far
        /// (table styles and conditional formats of workbooks whose styles are not flattened).
        /// </summary>
        internal void EnsureReversedColorsDxfTracker()
        {
            int count = DifferentialFormats._valuesLength;
            if (_reversedColorsDxfIds == null || _reversedColorsDxfIds.Length < count)
                Array.Resize(ref _reversedColorsDxfIds, count);
            DxfIDReversedArrayLength = _reversedColorsDxfIds.Length;
        }

        /// <summary>
        /// The id of a copy of the differential format whose fill has its pattern and background
        /// colours swapped (Fill.SwapColors), made once per format and import.
        /// </summary>
        internal int GetReversedColorsDxf(int dxfId)
        {
            int reversedId = _reversedColorsDxfIds[dxfId] - 1;
            if (reversedId < 0)
            {
                DifferentialFormatStorage dxfs = DifferentialFormats;
                StyleData dxf = dxfs.Get(dxfId);
                if (dxf._fillID >= 0)
                {
                    Fill fill = dxfs._workbookStyleStorage._fills.Get(dxf._fillID);
                    fill.SwapColors();
                    dxf._fillID = dxfs.InternFill(ref fill);
                }
                reversedId = dxfs.InternIndirect(ref dxf);
                _reversedColorsDxfIds[dxfId] = reversedId + 1;
            }
            return reversedId;
        }

        /// <summary>Registers a rule under the id its x14 extension names it by.</summary>
        internal void Add(Guid id, BuiltInCfRule rule)
        {
            if (_cfExtensionRules == null)
                _cfExtensionRules = new Dictionary<Guid, BuiltInCfRule>();
            _cfExtensionRules[id] = rule;
        }

        /// <summary>Media read from a target URI, so a picture part is read only once per import.</summary>
        internal bool TryGetMedia(Uri uri, out Media media)
        {
            if (_medias != null && _medias.TryGetValue(uri, out media))
                return true;
            media = default;
            return false;
        }

        internal void Push(Uri uri, Media media)
        {
            if (_medias == null)
                _medias = new Dictionary<Uri, Media>();
            _medias[uri] = media;
        }
    }
}

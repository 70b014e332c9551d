using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.Excel2007;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Documents.Core.MsoCrypto;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization.OPC;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization
{
    /// <summary>
    /// Reads an .xlsx package through the workbook's part managers (ObjectModelExcelDocumentManager):
    /// it holds what they read that other parts refer to (styles, shared strings, sheets by part,
    /// external references, names, shapes) until the workbook is filled.
    /// </summary>
    internal sealed class WorkbookLoadManagerExcel2007 : WorkbookLoadManager
    {
        private readonly FontCollection majorFonts = new FontCollection();
        private readonly FontCollection minorFonts = new FontCollection();

        private WorkbookLoadManagerExcel2007(Workbook workbook)
            : base(workbook)
        {
        }

        /// <summary>
        /// Fills the list with Excel's built-in table styles. Their definitions (the preset table
        /// styles of Office Open XML) are data this library does not carry, so the list stays
        /// empty and tables use no built-in style.
        /// </summary>
        internal static Infragistics.Documents.Core.WorkItem InitializeStandardTableStyles(List<WorksheetTableStyle> standardTableStyles)
        {
            return Infragistics.Documents.Core.WorkItem.Completed;
        }

        /// <summary>The theme's fonts for headings.</summary>
        internal FontCollection MajorFonts { get { return this.majorFonts; } }

        /// <summary>The theme's fonts for body text.</summary>
        internal FontCollection MinorFonts { get { return this.minorFonts; } }

        // What the styles part reads, by the indexes its xf elements and the cells refer to.
        private readonly List<FormatInfo> cellXfs = new List<FormatInfo>();
        private readonly List<FormatInfo> cellStyleXfs = new List<FormatInfo>();
        private readonly List<StyleInfo> cellStyles = new List<StyleInfo>();
        private readonly List<BorderInfo> borders = new List<BorderInfo>();
        private readonly List<FillInfo> fills = new List<FillInfo>();
        private readonly List<ColorInfo> fontColorInfos = new List<ColorInfo>();
        private readonly List<WorksheetCellFormatData> dxfs = new List<WorksheetCellFormatData>();
        private readonly Dictionary<int, WorkbookStyle> stylesByCellStyleXfId = new Dictionary<int, WorkbookStyle>();

        /// <summary>The cell formats (cellXfs); a cell's s attribute is its index.</summary>
        internal List<FormatInfo> CellXfs { get { return this.cellXfs; } }

        /// <summary>The formats of the cell styles (cellStyleXfs).</summary>
        internal List<FormatInfo> CellStyleXfs { get { return this.cellStyleXfs; } }

        internal List<StyleInfo> CellStyles { get { return this.cellStyles; } }

        internal List<BorderInfo> Borders { get { return this.borders; } }

        internal List<FillInfo> Fills { get { return this.fills; } }

        /// <summary>The colour elements of the fonts, each knowing its font, resolved once the part is read.</summary>
        internal List<ColorInfo> FontColorInfos { get { return this.fontColorInfos; } }

        /// <summary>The differential formats (dxfs), by their dxfId.</summary>
        internal List<WorksheetCellFormatData> Dxfs { get { return this.dxfs; } }

        /// <summary>
        /// Gives a table area the format read for it: its cell style, the settings of its differential format the
        /// area can have, and the listed border settings from its border format.
        /// </summary>
        internal void SetAreaFormatInfo<T>(WorksheetTableAreaFormatsCollection<T> areaFormats, T area, Func<T, CellFormatValue, bool> canAreaFormatValueBeSet, WorkbookStyle style, WorksheetCellFormatData format, WorksheetCellFormatData borderFormat, CellFormatValue[] borderValues)
        {
            if (style == null && format == null && borderFormat == null)
                return;

            WorksheetCellFormatData areaFormat = areaFormats.GetFormatProxy(this.Workbook, area);
            if (style != null)
                areaFormat.Style = style;

            foreach (CellFormatValue value in Enum.GetValues(typeof(CellFormatValue)))
            {
                if (value == CellFormatValue.Style || canAreaFormatValueBeSet(area, value) == false)
                    continue;

                WorksheetCellFormatData source = borderFormat != null && Array.IndexOf(borderValues, value) >= 0 ? borderFormat : format;
                if (source != null && WorksheetCellFormatData.IsValueDefault(value, source.GetValue(value)) == false)
                    areaFormat.SetValue(value, source.GetValue(value));
            }
        }

        internal Dictionary<int, WorkbookStyle> StylesByCellStyleXfId { get { return this.stylesByCellStyleXfId; } }

        private readonly List<StringElement> sharedStringTable = new List<StringElement>();
        private readonly List<WorkbookReferenceBase> workbookReferences = new List<WorkbookReferenceBase>();
        private readonly List<WorkbookReferenceBase> orderedExternalReferences = new List<WorkbookReferenceBase>();
        private readonly List<NamedReferenceInfo> namedReferenceInfos = new List<NamedReferenceInfo>();

        private readonly Dictionary<string, Sheet> sheetsByPartName = new Dictionary<string, Sheet>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Notes the worksheet whose cells the part holds, for the worksheet part to find when it is read.</summary>
        internal void AddWorksheetPart(string partName, Worksheet worksheet)
        {
            this.sheetsByPartName[partName] = worksheet;
        }

        /// <summary>The worksheet of a worksheet part; null for a part of no sheet of the workbook part.</summary>
        internal Worksheet GetWorksheet(string partName)
        {
            return this.GetSheet(partName) as Worksheet;
        }

        /// <summary>The sheet of a worksheet or chartsheet part; null for a part of no sheet of the workbook part.</summary>
        internal Sheet GetSheet(string partName)
        {
            Sheet sheet;
            return this.sheetsByPartName.TryGetValue(partName, out sheet) ? sheet : null;
        }

        private readonly Dictionary<string, List<WorksheetShape>> rootLevelShapesByDrawingPartName = new Dictionary<string, List<WorksheetShape>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The shapes a drawing part holds at its top level (not inside groups), by part name, for the sheet naming the part.</summary>
        internal Dictionary<string, List<WorksheetShape>> RootLevelShapesByDrawingPartName { get { return this.rootLevelShapesByDrawingPartName; } }

        /// <summary>Puts a shape read from the sheet's drawing part on the sheet.</summary>
        internal void AttachRootLevelShapeToWorksheet(Sheet sheet, WorksheetShape shape)
        {
            sheet.ShapesInternal.Add(shape);
        }

        /// <summary>True where a cell's formula whose text another cell had already is copied from that one rather than parsed again.</summary>
        internal bool IsDuplicateFormulaParsingOptimized { get { return true; } }

        private readonly Dictionary<uint, UnknownShape> loadedLegacyShapesByShapeId = new Dictionary<uint, UnknownShape>();

        /// <summary>The shapes read from legacy drawings (controls and others), by shape id, for the parts read later that name them.</summary>
        internal Dictionary<uint, UnknownShape> LoadedLegacyShapesByShapeId { get { return this.loadedLegacyShapesByShapeId; } }

        private readonly Dictionary<string, byte[]> legacyDrawingDocuments = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The bytes of the legacy (VML) drawing parts read, by part name, until a sheet takes its header/footer drawing.</summary>
        internal Dictionary<string, byte[]> LegacyDrawingDocuments { get { return this.legacyDrawingDocuments; } }

        /// <summary>The shared strings part's strings, by the index the cells give.</summary>
        internal List<StringElement> SharedStringTable { get { return this.sharedStringTable; } }

        /// <summary>The workbooks the external link parts read, in the order they were read.</summary>
        internal List<WorkbookReferenceBase> WorkbookReferences { get { return this.workbookReferences; } }

        /// <summary>The external workbooks by the number formulas give them ([1]Sheet1!A1 is the first).</summary>
        internal List<WorkbookReferenceBase> OrderedExternalReferences { get { return this.orderedExternalReferences; } }

        /// <summary>The defined names read, added to the workbook once all of them are read.</summary>
        internal List<NamedReferenceInfo> NamedReferenceInfos { get { return this.namedReferenceInfos; } }

        /// <summary>
        /// Formula text as a package holds it, made ready to parse: a leading "=" and without the
        /// prefixes of functions newer than the file format (_xlfn., _xlws.).
        /// </summary>
        internal static void PreprocessLoadedFormula(ref string formula)
        {
            if (formula == null)
                return;

            formula = formula.Replace("_xlfn._xlws.", string.Empty).Replace("_xlfn.", string.Empty).Replace("_xlws.", string.Empty);
            if (formula.StartsWith("=", StringComparison.Ordinal) == false)
                formula = "=" + formula;
        }

        /// <summary>A defined name read, with its hidden flag.</summary>
        internal sealed class NamedReferenceInfo
        {
            public bool Hidden { get; set; }

            public NamedReference Reference { get; set; }
        }

        /// <summary>True while the preset table styles' own styles part is read rather than a workbook's.</summary>
        internal bool IsLoadingPresetTableStyles { get; set; }

        /// <summary>Reads the package in the stream through the workbook's part managers.</summary>
        internal static void Load(Workbook workbook, IPackageFactory packageFactory, Stream stream)
        {
            WorkbookLoadManagerExcel2007 loadManager = new WorkbookLoadManagerExcel2007(workbook);
            new Excel2007.XLSX.ObjectModelExcelDocumentManager(loadManager, packageFactory, stream).Run(Infragistics.Documents.Core.WorkItemScheduler.Synchronous());
        }

        /// <summary>The workbook protection element's locks and password hash, as the workbook part gives them.</summary>
        internal static void LoadWorkbookProtection(WorkbookProtection protection, bool lockStructure, bool lockWindows,
            string legacyPassword, string algorithmName, string hashValue, string saltValue, uint? spinCount)
        {
            ProtectionValidationInfo validationInfo = null;
            if (algorithmName != null)
            {
                validationInfo = ProtectionValidationInfo.Create(algorithmName,
                    Convert.FromBase64String(hashValue),
                    Convert.FromBase64String(saltValue),
                    spinCount ?? 0);
            }
            else if (legacyPassword != null)
            {
                validationInfo = ProtectionValidationInfo.Create(ushort.Parse(legacyPassword, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }

            protection.AllowEditStructure = !lockStructure;
            protection.AllowEditWindows = !lockWindows;
            protection.PasswordInfo.PendingValidationInfo = validationInfo;
            protection.PasswordInfo.InitializeIsProtected(lockStructure || lockWindows);
        }

        /// <summary>
        /// The fonts of a theme's major or minor font collection: the latin one, which is the
        /// default, and one a script (such as Jpan or Arab) for text of that script.
        /// </summary>
        internal sealed class FontCollection
        {
            private readonly Dictionary<string, string> fontsByScript = new Dictionary<string, string>(StringComparer.Ordinal);

            internal string DefaultFontName { get; set; }

            internal void AddFontScript(string script, string typeface)
            {
                this.fontsByScript[script] = typeface;
            }

            /// <summary>The theme font that text takes: the collection's latin font.</summary>
            internal string GetCurrentFont()
            {
                return this.DefaultFontName;
            }
        }
    }
}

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
    /// Reads an .xlsx package: finds the workbook part through the package relationships, then
    /// each worksheet part through the workbook's, and fills the cells with their values and
    /// formulas. Formulas are calculated again from the loaded cells.
    /// </summary>
    internal sealed class WorkbookLoadManagerExcel2007 : WorkbookLoadManager
    {
        private static readonly XNamespace Main = PackagePartNames.SpreadsheetMLNamespace;
        private static readonly XNamespace Relationships = PackagePartNames.RelationshipsNamespace;

        private readonly IPackage package;
        private readonly List<string> sharedStrings = new List<string>();
        private readonly FontCollection majorFonts = new FontCollection();
        private readonly FontCollection minorFonts = new FontCollection();

        private WorkbookLoadManagerExcel2007(Workbook workbook, IPackage package)
            : base(workbook)
        {
            this.package = package;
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

        internal static void Load(Workbook workbook, IPackage package)
        {
            new WorkbookLoadManagerExcel2007(workbook, package).Load();
        }

        private void Load()
        {
            Uri workbookPart = GetTargets(this.package.GetRelationshipsByType(PackagePartNames.OfficeDocumentRelationshipType)).Values.FirstOrDefault();
            XDocument workbookXml = workbookPart == null ? null : this.ReadPart(workbookPart);
            if (workbookXml == null)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

            Workbook workbook = this.Workbook;
            XElement properties = workbookXml.Root.Element(Main + "workbookPr");
            if (properties != null && IsTrue((string)properties.Attribute("date1904")))
                workbook.DateSystem = DateSystem.From1904;

            IPackagePart workbookPackagePart = this.package.GetPart(workbookPart);
            Uri sharedStringsPart = GetTargets(workbookPackagePart.GetRelationshipsByType(PackagePartNames.SharedStringsRelationshipType)).Values.FirstOrDefault();
            if (sharedStringsPart != null)
                this.ReadSharedStrings(this.ReadPart(sharedStringsPart));

            // The theme comes before the sheets, whose colours refer to it.
            Uri themePart = GetTargets(workbookPackagePart.GetRelationshipsByType(ThemePartManager.DefaultRelationshipType)).Values.FirstOrDefault();
            if (themePart != null && this.package.PartExists(themePart))
                this.ReadTheme(themePart);

            Dictionary<string, Uri> sheetParts = GetTargets(workbookPackagePart.GetRelationshipsByType(PackagePartNames.WorksheetRelationshipType));
            foreach (XElement sheet in workbookXml.Root.Elements(Main + "sheets").Elements(Main + "sheet"))
            {
                Worksheet worksheet = workbook.Worksheets.Add((string)sheet.Attribute("name"));
                Uri partName;
                if (sheetParts.TryGetValue((string)sheet.Attribute(Relationships + "id") ?? string.Empty, out partName))
                    this.ReadWorksheet(worksheet, this.ReadPart(partName));
            }

            XElement protection = workbookXml.Root.Element(Main + "workbookProtection");
            if (protection != null)
                LoadWorkbookProtection(workbook.Protection, protection);
        }

        /// <summary>Reads the theme's colours and fonts into the workbook, which keeps the part to write it back.</summary>
        private void ReadTheme(Uri partName)
        {
            using (Stream stream = this.package.GetPart(partName).GetStream(FileMode.Open, FileAccess.Read))
            {
                // The theme part manager is one instance: one part at a time goes through it.
                ObjectModelThemePartManager themePartManager = ObjectModelThemePartManager.DocumentInstance;
                lock (themePartManager)
                {
                    themePartManager.DocumentManager = new ExcelWorkbookDocumentManager(this.Workbook, this.majorFonts, this.minorFonts, ST_ConformanceClass.Transitional);
                    themePartManager.PartStream = stream;
                    themePartManager.ReadPart();
                }
            }
        }

        private XDocument ReadPart(Uri partName)
        {
            if (!this.package.PartExists(partName))
                return null;

            using (Stream stream = this.package.GetPart(partName).GetStream(FileMode.Open, FileAccess.Read))
                return XDocument.Load(stream);
        }

        // Maps the relationships' ids to the part names of their targets.
        private static Dictionary<string, Uri> GetTargets(IEnumerable<IPackageRelationship> relationships)
        {
            Dictionary<string, Uri> targets = new Dictionary<string, Uri>();
            foreach (IPackageRelationship relationship in relationships)
                targets[relationship.Id] = System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
            return targets;
        }

        /// <summary>
        /// The structure and windows locks, and the password's hash: the legacy 16-bit one or the
        /// one of a hash algorithm with its salt and spin count, kept to check a password given to
        /// unprotect.
        /// </summary>
        private static void LoadWorkbookProtection(WorkbookProtection protection, XElement element)
        {
            string spinCount = (string)element.Attribute("workbookSpinCount");
            LoadWorkbookProtection(protection, IsTrue((string)element.Attribute("lockStructure")), IsTrue((string)element.Attribute("lockWindows")),
                (string)element.Attribute("workbookPassword"), (string)element.Attribute("workbookAlgorithmName"),
                (string)element.Attribute("workbookHashValue"), (string)element.Attribute("workbookSaltValue"),
                spinCount == null ? (uint?)null : uint.Parse(spinCount, CultureInfo.InvariantCulture));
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

        private void ReadSharedStrings(XDocument document)
        {
            foreach (XElement item in document.Root.Elements(Main + "si"))
            {
                // Rich text keeps its runs' text in r/t elements; plain text in one t element.
                this.sharedStrings.Add(string.Concat(item.Descendants(Main + "t")
                    .Where(t => t.Parent.Name != Main + "rPh")
                    .Select(t => t.Value)));
            }
        }

        private void ReadWorksheet(Worksheet worksheet, XDocument document)
        {
            if (document == null)
                return;

            foreach (XElement cell in document.Root.Elements(Main + "sheetData").Elements(Main + "row").Elements(Main + "c"))
            {
                int rowIndex;
                short columnIndex;
                if (!Utilities.TryParseCellAddress((string)cell.Attribute("r"), out rowIndex, out columnIndex))
                    throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidCellAddress"));

                WorksheetRow row = worksheet.Rows[rowIndex];
                XElement formula = cell.Element(Main + "f");
                if (formula != null && formula.Value.Length > 0)
                {
                    row.SetCellValue(columnIndex, Formula.Parse("=" + formula.Value, CellReferenceMode.A1));
                    continue;
                }

                object value = this.ReadValue((string)cell.Attribute("t"), cell);
                if (value != null)
                    row.SetCellValue(columnIndex, value);
            }
        }

        private object ReadValue(string type, XElement cell)
        {
            XElement valueElement = cell.Element(Main + "v");
            if (type == "inlineStr")
                return string.Concat(cell.Descendants(Main + "t").Select(t => t.Value));
            if (valueElement == null)
                return null;

            string text = valueElement.Value;
            switch (type)
            {
                case "s":
                    return this.sharedStrings[int.Parse(text, CultureInfo.InvariantCulture)];
                case "str":
                    return text;
                case "b":
                    return IsTrue(text);
                case "e":
                    int code = Array.IndexOf(FormulaToken.ErrorTexts, text);
                    return ErrorValue.FromCalcErrorCode(code < 0 ? ExcelCalcErrorCode.Value : (ExcelCalcErrorCode)code);
                default:
                    return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }

        private static bool IsTrue(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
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

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization.OPC;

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
        private static readonly XNamespace PackageRelationships = PackagePartNames.PackageRelationshipsNamespace;

        private readonly ZipArchive package;
        private readonly List<string> sharedStrings = new List<string>();

        private WorkbookLoadManagerExcel2007(ZipArchive package)
            : base(new Workbook(WorkbookFormat.Excel2007))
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

        internal static Workbook Load(byte[] data)
        {
            using (ZipArchive package = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                return new WorkbookLoadManagerExcel2007(package).Load();
        }

        private Workbook Load()
        {
            string workbookPart = this.GetRelationshipTargets("", PackagePartNames.OfficeDocumentRelationshipType).Values.FirstOrDefault();
            XDocument workbookXml = workbookPart == null ? null : this.ReadPart(workbookPart);
            if (workbookXml == null)
                throw new InvalidDataException(Utilities.GetString("LE_ArgumentException_InvalidFileFormat"));

            Workbook workbook = this.Workbook;
            XElement properties = workbookXml.Root.Element(Main + "workbookPr");
            if (properties != null && IsTrue((string)properties.Attribute("date1904")))
                workbook.DateSystem = DateSystem.From1904;

            string sharedStringsPart = this.GetRelationshipTargets(workbookPart, PackagePartNames.SharedStringsRelationshipType).Values.FirstOrDefault();
            if (sharedStringsPart != null)
                this.ReadSharedStrings(this.ReadPart(sharedStringsPart));

            Dictionary<string, string> sheetParts = this.GetRelationshipTargets(workbookPart, PackagePartNames.WorksheetRelationshipType);
            foreach (XElement sheet in workbookXml.Root.Elements(Main + "sheets").Elements(Main + "sheet"))
            {
                Worksheet worksheet = workbook.Worksheets.Add((string)sheet.Attribute("name"));
                string partName;
                if (sheetParts.TryGetValue((string)sheet.Attribute(Relationships + "id") ?? string.Empty, out partName))
                    this.ReadWorksheet(worksheet, this.ReadPart(partName));
            }
            return workbook;
        }

        private XDocument ReadPart(string partName)
        {
            ZipArchiveEntry entry = this.package.GetEntry(partName);
            if (entry == null)
                return null;

            using (Stream stream = entry.Open())
                return XDocument.Load(stream);
        }

        // Maps relationship ids of the part to the package names of their targets of the type.
        private Dictionary<string, string> GetRelationshipTargets(string sourcePart, string type)
        {
            string folder = sourcePart.Contains("/") ? sourcePart.Substring(0, sourcePart.LastIndexOf('/') + 1) : string.Empty;
            string fileName = sourcePart.Substring(folder.Length);
            Dictionary<string, string> targets = new Dictionary<string, string>();

            XDocument relationships = this.ReadPart(folder + "_rels/" + fileName + ".rels");
            if (relationships == null)
                return targets;

            foreach (XElement relationship in relationships.Root.Elements(PackageRelationships + "Relationship"))
            {
                if ((string)relationship.Attribute("Type") != type)
                    continue;

                string target = (string)relationship.Attribute("Target");
                targets[(string)relationship.Attribute("Id")] = target.StartsWith("/", StringComparison.Ordinal)
                    ? target.Substring(1)
                    : folder + target;
            }
            return targets;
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
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.Serialization.OPC;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization
{
    /// <summary>
    /// Writes a workbook as an .xlsx package: the workbook part, one part a worksheet and the shared
    /// strings, with their relationships and content types. A formula cell keeps its text and its
    /// calculated value.
    /// </summary>
    internal sealed class WorkbookSaveManagerExcel2007 : WorkbookSaveManager
    {
        private readonly List<string> sharedStrings = new List<string>();
        private readonly Dictionary<string, int> sharedStringIndexes = new Dictionary<string, int>(StringComparer.Ordinal);

        private readonly WorkbookSaveFilter filter;

        private WorkbookSaveManagerExcel2007(Workbook workbook, WorkbookSaveFilter filter)
            : base(workbook)
        {
            this.filter = filter;
        }

        internal static void Save(Workbook workbook, IPackage package, WorkbookSaveFilter filter)
        {
            new WorkbookSaveManagerExcel2007(workbook, filter).Save(package);
        }

        private List<Worksheet> worksheets;

        private void Save(IPackage package)
        {
            this.worksheets = this.filter.GetSheets(this.Workbook).OfType<Worksheet>().ToList();

            package.CreateRelationship(PartUri(PackagePartNames.WorkbookPart), PackagePartNames.OfficeDocumentRelationshipType, "rId1");
            IPackagePart workbookPart = package.CreatePart(PartUri(PackagePartNames.WorkbookPart), PackagePartNames.WorkbookContentType);

            // The worksheets are written first: they fill the shared string table.
            for (int i = 0; i < this.worksheets.Count; i++)
            {
                IPackagePart sheetPart = package.CreatePart(PartUri(SheetPartName(i)), PackagePartNames.WorksheetContentType);
                workbookPart.CreateRelationship(new Uri(SheetPartName(i).Substring(3), UriKind.Relative), PackagePartNames.WorksheetRelationshipType, SheetRelationshipId(i));
                WritePart(sheetPart, writer => this.WriteWorksheet(writer, this.worksheets[i]));
            }

            IPackagePart sharedStringsPart = package.CreatePart(PartUri(PackagePartNames.SharedStringsPart), PackagePartNames.SharedStringsContentType);
            workbookPart.CreateRelationship(new Uri("sharedStrings.xml", UriKind.Relative), PackagePartNames.SharedStringsRelationshipType, "rIdStrings");
            WritePart(sharedStringsPart, this.WriteSharedStrings);

            IPackagePart themePart = package.CreatePart(PartUri(ThemePartManager.PartName), ThemePartManager.ContentType);
            workbookPart.CreateRelationship(new Uri("theme/theme1.xml", UriKind.Relative), ThemePartManager.RelationshipType, "rIdTheme");
            using (Stream themeStream = themePart.GetStream(FileMode.Create, FileAccess.Write))
            {
                // The theme part manager is one instance: one part at a time goes through it.
                ObjectModelThemePartManager themePartManager = ObjectModelThemePartManager.DocumentInstance;
                lock (themePartManager)
                {
                    themePartManager.DocumentManager = new ExcelWorkbookDocumentManager(this.Workbook, null, null, ST_ConformanceClass.Transitional);
                    themePartManager.PartStream = themeStream;
                    themePartManager.Save(null);
                }
            }

            WritePart(workbookPart, this.WriteWorkbook);
        }

        private static Uri PartUri(string partName)
        {
            return new Uri("/" + partName, UriKind.Relative);
        }

        internal static string SheetPartName(int index)
        {
            return "xl/worksheets/sheet" + (index + 1).ToString(CultureInfo.InvariantCulture) + ".xml";
        }

        private static void WritePart(IPackagePart part, Action<XmlWriter> write)
        {
            using (Stream partStream = part.GetStream(FileMode.Create, FileAccess.Write))
            using (XmlWriter writer = XmlWriter.Create(partStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartDocument(true);
                write(writer);
                writer.WriteEndDocument();
            }
        }

        private static string SheetRelationshipId(int index)
        {
            return "rId" + (index + 1).ToString(CultureInfo.InvariantCulture);
        }

        private void WriteWorkbook(XmlWriter writer)
        {
            writer.WriteStartElement("workbook", PackagePartNames.SpreadsheetMLNamespace);
            writer.WriteAttributeString("xmlns", "r", null, PackagePartNames.RelationshipsNamespace);
            if (this.Workbook.DateSystem == DateSystem.From1904)
            {
                writer.WriteStartElement("workbookPr", PackagePartNames.SpreadsheetMLNamespace);
                writer.WriteAttributeString("date1904", "1");
                writer.WriteEndElement();
            }
            this.WriteWorkbookProtection(writer);
            writer.WriteStartElement("sheets", PackagePartNames.SpreadsheetMLNamespace);
            for (int i = 0; i < this.worksheets.Count; i++)
            {
                Worksheet worksheet = this.worksheets[i];
                writer.WriteStartElement("sheet", PackagePartNames.SpreadsheetMLNamespace);
                writer.WriteAttributeString("name", worksheet.Name);
                writer.WriteAttributeString("sheetId", worksheet.SheetId.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("id", PackagePartNames.RelationshipsNamespace, SheetRelationshipId(i));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The structure and windows locks with the hash of the password: that of the workbook's
        /// hash algorithm, with its salt and spin count.
        /// </summary>
        private void WriteWorkbookProtection(XmlWriter writer)
        {
            WorkbookProtection protection = this.Workbook.Protection;
            if (protection.PasswordInfo.IsProtected == false)
                return;

            writer.WriteStartElement("workbookProtection", PackagePartNames.SpreadsheetMLNamespace);
            string algorithmName;
            byte[] hash, salt;
            uint? spinCount;
            if (protection.PasswordInfo.GetStrictPasswordValue(out algorithmName, out hash, out salt, out spinCount))
            {
                writer.WriteAttributeString("workbookAlgorithmName", algorithmName);
                writer.WriteAttributeString("workbookHashValue", Convert.ToBase64String(hash));
                writer.WriteAttributeString("workbookSaltValue", Convert.ToBase64String(salt));
                writer.WriteAttributeString("workbookSpinCount", spinCount.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (protection.AllowEditStructure == false)
                writer.WriteAttributeString("lockStructure", "1");
            if (protection.AllowEditWindows == false)
                writer.WriteAttributeString("lockWindows", "1");
            writer.WriteEndElement();
        }

        private void WriteWorksheet(XmlWriter writer, Worksheet worksheet)
        {
            writer.WriteStartElement("worksheet", PackagePartNames.SpreadsheetMLNamespace);
            writer.WriteStartElement("sheetData", PackagePartNames.SpreadsheetMLNamespace);
            foreach (WorksheetRow row in this.filter.GetRows(worksheet, false))
            {
                bool rowStarted = false;
                foreach (short column in row.PopulatedColumnIndexes)
                {
                    if (!rowStarted)
                    {
                        writer.WriteStartElement("row", PackagePartNames.SpreadsheetMLNamespace);
                        writer.WriteAttributeString("r", (row.Index + 1).ToString(CultureInfo.InvariantCulture));
                        rowStarted = true;
                    }
                    this.WriteCell(writer, row, column);
                }
                if (rowStarted)
                    writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void WriteCell(XmlWriter writer, WorksheetRow row, short column)
        {
            Formula formula = row.GetCellValueRaw(column) as Formula;
            object value = row.GetCellValue(column);

            writer.WriteStartElement("c", PackagePartNames.SpreadsheetMLNamespace);
            writer.WriteAttributeString("r", FormulaUtilities.CellAddress.GetColumnLetters(column) + (row.Index + 1).ToString(CultureInfo.InvariantCulture));

            string type;
            string text;
            if (value is string)
            {
                if (formula != null)
                {
                    type = "str";
                    text = (string)value;
                }
                else
                {
                    type = "s";
                    text = this.GetSharedStringIndex((string)value).ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (value is bool)
            {
                type = "b";
                text = (bool)value ? "1" : "0";
            }
            else if (value is ErrorValue)
            {
                type = "e";
                text = FormulaToken.GetErrorText(((ErrorValue)value).Code);
            }
            else
            {
                type = null;
                text = ToDouble(this.Workbook, value).ToString("R", CultureInfo.InvariantCulture);
            }

            if (type != null)
                writer.WriteAttributeString("t", type);

            if (formula != null)
                writer.WriteElementString("f", PackagePartNames.SpreadsheetMLNamespace, formula.ToString().Substring(1));

            writer.WriteElementString("v", PackagePartNames.SpreadsheetMLNamespace, text);
            writer.WriteEndElement();
        }

        /// <summary>A number, or a date or other value as the number a cell stores for it.</summary>
        internal static double ToDouble(Workbook workbook, object value)
        {
            if (value is DateTime)
                return ExcelCalcValue.DateTimeToExcelDate(workbook, (DateTime)value) ?? 0;

            if (value is IConvertible && !(value is string))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);

            throw new NotSupportedException(Utilities.GetString("LE_InvalidValueType", value.GetType()));
        }

        private int GetSharedStringIndex(string text)
        {
            int index;
            if (!this.sharedStringIndexes.TryGetValue(text, out index))
            {
                index = this.sharedStrings.Count;
                this.sharedStrings.Add(text);
                this.sharedStringIndexes.Add(text, index);
            }
            return index;
        }

        private void WriteSharedStrings(XmlWriter writer)
        {
            writer.WriteStartElement("sst", PackagePartNames.SpreadsheetMLNamespace);
            writer.WriteAttributeString("uniqueCount", this.sharedStrings.Count.ToString(CultureInfo.InvariantCulture));
            foreach (string text in this.sharedStrings)
            {
                writer.WriteStartElement("si", PackagePartNames.SpreadsheetMLNamespace);
                writer.WriteStartElement("t", PackagePartNames.SpreadsheetMLNamespace);
                if (text.Length > 0 && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1])))
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization.OPC;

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

        private WorkbookSaveManagerExcel2007(Workbook workbook)
            : base(workbook)
        {
        }

        internal static void Save(Workbook workbook, Stream stream)
        {
            new WorkbookSaveManagerExcel2007(workbook).Save(stream);
        }

        private void Save(Stream stream)
        {
            using (ZipArchive package = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                // The worksheets are written first: they fill the shared string table.
                for (int i = 0; i < this.Workbook.Worksheets.Count; i++)
                    WritePart(package, SheetPartName(i), writer => this.WriteWorksheet(writer, this.Workbook.Worksheets[i]));

                WritePart(package, PackagePartNames.SharedStringsPart, this.WriteSharedStrings);
                WritePart(package, PackagePartNames.WorkbookPart, this.WriteWorkbook);
                WritePart(package, PackagePartNames.WorkbookRelationshipsPart, this.WriteWorkbookRelationships);
                WritePart(package, PackagePartNames.RootRelationshipsPart, WriteRootRelationships);
                WritePart(package, PackagePartNames.ContentTypesPart, this.WriteContentTypes);
            }
        }

        internal static string SheetPartName(int index)
        {
            return "xl/worksheets/sheet" + (index + 1).ToString(CultureInfo.InvariantCulture) + ".xml";
        }

        private static void WritePart(ZipArchive package, string name, Action<XmlWriter> write)
        {
            using (Stream partStream = package.CreateEntry(name).Open())
            using (XmlWriter writer = XmlWriter.Create(partStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartDocument(true);
                write(writer);
                writer.WriteEndDocument();
            }
        }

        private void WriteContentTypes(XmlWriter writer)
        {
            writer.WriteStartElement("Types", PackagePartNames.ContentTypesNamespace);
            WriteDefault(writer, "rels", PackagePartNames.RelationshipsContentType);
            WriteDefault(writer, "xml", "application/xml");
            WriteOverride(writer, PackagePartNames.WorkbookPart, PackagePartNames.WorkbookContentType);
            WriteOverride(writer, PackagePartNames.SharedStringsPart, PackagePartNames.SharedStringsContentType);
            for (int i = 0; i < this.Workbook.Worksheets.Count; i++)
                WriteOverride(writer, SheetPartName(i), PackagePartNames.WorksheetContentType);
            writer.WriteEndElement();
        }

        private static void WriteDefault(XmlWriter writer, string extension, string contentType)
        {
            writer.WriteStartElement("Default", PackagePartNames.ContentTypesNamespace);
            writer.WriteAttributeString("Extension", extension);
            writer.WriteAttributeString("ContentType", contentType);
            writer.WriteEndElement();
        }

        private static void WriteOverride(XmlWriter writer, string partName, string contentType)
        {
            writer.WriteStartElement("Override", PackagePartNames.ContentTypesNamespace);
            writer.WriteAttributeString("PartName", "/" + partName);
            writer.WriteAttributeString("ContentType", contentType);
            writer.WriteEndElement();
        }

        private static void WriteRootRelationships(XmlWriter writer)
        {
            writer.WriteStartElement("Relationships", PackagePartNames.PackageRelationshipsNamespace);
            WriteRelationship(writer, "rId1", PackagePartNames.OfficeDocumentRelationshipType, PackagePartNames.WorkbookPart);
            writer.WriteEndElement();
        }

        private void WriteWorkbookRelationships(XmlWriter writer)
        {
            writer.WriteStartElement("Relationships", PackagePartNames.PackageRelationshipsNamespace);
            for (int i = 0; i < this.Workbook.Worksheets.Count; i++)
                WriteRelationship(writer, SheetRelationshipId(i), PackagePartNames.WorksheetRelationshipType, SheetPartName(i).Substring(3));
            WriteRelationship(writer, "rIdStrings", PackagePartNames.SharedStringsRelationshipType, "sharedStrings.xml");
            writer.WriteEndElement();
        }

        private static string SheetRelationshipId(int index)
        {
            return "rId" + (index + 1).ToString(CultureInfo.InvariantCulture);
        }

        private static void WriteRelationship(XmlWriter writer, string id, string type, string target)
        {
            writer.WriteStartElement("Relationship", PackagePartNames.PackageRelationshipsNamespace);
            writer.WriteAttributeString("Id", id);
            writer.WriteAttributeString("Type", type);
            writer.WriteAttributeString("Target", target);
            writer.WriteEndElement();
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
            writer.WriteStartElement("sheets", PackagePartNames.SpreadsheetMLNamespace);
            for (int i = 0; i < this.Workbook.Worksheets.Count; i++)
            {
                Worksheet worksheet = this.Workbook.Worksheets[i];
                writer.WriteStartElement("sheet", PackagePartNames.SpreadsheetMLNamespace);
                writer.WriteAttributeString("name", worksheet.Name);
                writer.WriteAttributeString("sheetId", worksheet.SheetId.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("id", PackagePartNames.RelationshipsNamespace, SheetRelationshipId(i));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private void WriteWorksheet(XmlWriter writer, Worksheet worksheet)
        {
            writer.WriteStartElement("worksheet", PackagePartNames.SpreadsheetMLNamespace);
            writer.WriteStartElement("sheetData", PackagePartNames.SpreadsheetMLNamespace);
            foreach (WorksheetRow row in worksheet.Rows)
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

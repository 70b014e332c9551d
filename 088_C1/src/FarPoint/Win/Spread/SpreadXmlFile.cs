using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// The grid's own file: XML whose root element (Spread, the active sheet's index on it) holds a Sheet element a sheet
    /// (its name and size) with the cells' formulas and values (their type kept) and the spans. Other settings (styles,
    /// cell types, sizes of rows and columns) are not in it, and values that are not plain data (pictures, objects) are left out.
    /// </summary>
    internal static class SpreadXmlFile
    {
        private const string RootName = "Spread";

        public static void Write(RalraNo spread, Stream stream)
        {
            var root = new XElement(RootName, new XAttribute("ActiveSheetIndex", spread.ActiveSheetIndex));
            foreach (SheetView sheet in spread.Sheets)
            {
                var element = new XElement("Sheet", new XAttribute("Name", sheet.SheetName),
                    new XAttribute("RowCount", sheet.RowCount), new XAttribute("ColumnCount", sheet.ColumnCount));
                int rows = sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data), columns = sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                for (int r = 0; r <= rows; r++)
                    for (int c = 0; c <= columns; c++)
                    {
                        var cell = new XElement("Cell", new XAttribute("Row", r), new XAttribute("Column", c));
                        string formula = sheet.GetFormula(r, c);
                        object value = formula.Length == 0 ? sheet.GetValue(r, c) : null;
                        if (formula.Length > 0)
                            cell.Add(new XAttribute("Formula", formula));
                        else if (value is IConvertible data && !(value is Enum) && data.GetTypeCode() > TypeCode.DBNull)
                            cell.Add(new XAttribute("Type", data.GetTypeCode()), ToText(data));
                        else
                            continue;
                        element.Add(cell);
                    }
                foreach (CellRange span in sheet.Spans)
                    element.Add(new XElement("Span", new XAttribute("Row", span.Row), new XAttribute("Column", span.Column),
                        new XAttribute("RowCount", span.RowCount), new XAttribute("ColumnCount", span.ColumnCount)));
                root.Add(element);
            }
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize, CloseOutput = false }))
                new XDocument(root).Save(writer);
        }

        /// <summary>Reads the file's sheets into new sheets that replace the grid's; false (the grid unchanged) when it is not the grid's XML.</summary>
        public static bool Read(RalraNo spread, Stream stream)
        {
            SheetView[] sheets;
            int active;
            try
            {
                XElement root = XDocument.Load(stream, LoadOptions.PreserveWhitespace).Root;
                if (root.Name != RootName)
                    return false;
                active = (int)root.Attribute("ActiveSheetIndex");
                sheets = root.Elements("Sheet").Select(ReadSheet).ToArray();
            }
            catch (Exception e) when (e is XmlException || e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException || e is InvalidOperationException)
            {
                return false;
            }
            spread.StopCellEditing();
            spread.Sheets.Clear();
            spread.Sheets.AddRange(sheets);
            if (sheets.Length > 0)
                spread.ActiveSheetIndex = Math.Max(0, Math.Min(active, sheets.Length - 1));
            return true;
        }

        /// <summary>Whether the stream's first element is the grid's XML root.</summary>
        public static bool IsSpreadXml(Stream stream)
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(stream))
                    return reader.MoveToContent() == XmlNodeType.Element && reader.Name == RootName;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        private static SheetView ReadSheet(XElement element)
        {
            var sheet = new SheetView((string)element.Attribute("Name"));
            sheet.RowCount = (int)element.Attribute("RowCount");
            sheet.ColumnCount = (int)element.Attribute("ColumnCount");
            foreach (XElement cell in element.Elements("Cell"))
            {
                int row = (int)cell.Attribute("Row"), column = (int)cell.Attribute("Column");
                string formula = (string)cell.Attribute("Formula");
                if (formula != null)
                    sheet.SetFormula(row, column, formula);
                else
                    sheet.SetValue(row, column, FromText((TypeCode)Enum.Parse(typeof(TypeCode), (string)cell.Attribute("Type")), cell.Value));
            }
            foreach (XElement span in element.Elements("Span"))
                sheet.AddSpanCell((int)span.Attribute("Row"), (int)span.Attribute("Column"), (int)span.Attribute("RowCount"), (int)span.Attribute("ColumnCount"));
            return sheet;
        }

        private static string ToText(IConvertible value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.DateTime:
                    return XmlConvert.ToString(value.ToDateTime(CultureInfo.InvariantCulture), XmlDateTimeSerializationMode.RoundtripKind);
                case TypeCode.Double:
                case TypeCode.Single:
                    // "R" keeps every digit of the number
                    return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
                default:
                    return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static object FromText(TypeCode type, string text)
        {
            return type == TypeCode.DateTime ? XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public partial class RalraNo
    {
        /// <summary>Reads a file of the grid's XML (see <see cref="Save(string, bool)"/>) into the grid, whose sheets it replaces; false when it can't be read.</summary>
        public bool Open(string fileName)
        {
            try
            {
                using (var file = File.OpenRead(fileName))
                    return SpreadXmlFile.Read(this, file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Reads the grid's XML from a stream into the grid, whose sheets it replaces; false when it can't be read.</summary>
        /// <param name="flag">What it chooses shows in no caller (the one caller passes false); it is not read.</param>
        public bool Open(Stream stream, bool flag)
        {
            return SpreadXmlFile.Read(this, stream);
        }

        /// <summary>Writes the grid's sheets (names, sizes, cells' formulas and values, spans) as the grid's XML; false when the file can't be written.</summary>
        /// <param name="flag">What it chooses shows in no caller (the one caller passes false); it is not read.</param>
        public bool Save(string fileName, bool flag)
        {
            try
            {
                using (var file = File.Create(fileName))
                    SpreadXmlFile.Write(this, file);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Whether the file is the grid's XML (its root element is Spread).</summary>
        public bool IsSpreadXmlFile(string fileName)
        {
            try
            {
                using (var file = File.OpenRead(fileName))
                    return SpreadXmlFile.IsSpreadXml(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the file is of the grid's other own format (the caller tests it before the XML). No part reads or writes
        /// that format or shows its signature, so no file is taken for one.
        /// </summary>
        public bool IsSpreadSSFile(string fileName)
        {
            return false;
        }
    }
}

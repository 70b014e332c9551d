/*
 * Serialises external-link workbooks to JSON and reads them back into
 * WorkbookDocument.ExternalLinks. Each link is an object keyed by its index, holding an option
 * object (file name and path), a sheetNames array, and a data object that maps sheet name to row
 * index to column index to cell value. Reading creates a new ExternalLinkContext per key and fills
 * its sheets from sheetNames and data. It collects one RunList<string> per sheet and applies them
 * with SetNames only after the whole link object has been read.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class SheetSerializer
    {
        private const string optionPropName = "option";
        private const string namePropName = "name";
        private const string pathPropName = "path";
        private const string sheetNamesPropName = "sheetNames";
        private const string dataPropName = "data";

        /// <summary>
        /// a is the link's index and becomes its property name; c must already have an object open.
        /// </summary>
        internal static void WriteSheet(int a, ExternalLinkContext b, JsonStreamWriter2 c)
        {
            c.WritePropertyName(a.ToString());
            c.StartObject();
            c.WritePropertyName(optionPropName);
            c.StartObject();
            c.WriteProperty(namePropName, b.FileName);

            string d = b.Path;

            if (string.IsNullOrEmpty(d))
            {
                // A null or empty path is written as an empty string, never as null.
                c.WriteProperty(pathPropName, "");
            }
            else
            {
                // A path starting with "http" ends in '/', and any other path ends in the platform
                // separator. A missing trailing separator is appended, so with '\\' as separator
                // "C:\\files" becomes "C:\\files\\".
                char t = d.StartsWith("http") ? '/' : FileSystemPaths.PathSeparator;

                d = StringExtensions.EndsWithChar(d, t) ? d : d + t;

                c.WriteProperty(pathPropName, d);
            }

            c.EndObject();
            c.EndProperty();

            c.WritePropertyName(sheetNamesPropName);
            WorkbookDocument e = b.Workbook;
            // Sheet names are written in sheet order; ReadSheetNames adds them back while skipping
            // names already present.
            string[] g = new string[e.Sheets.Count];
            for (int i = 0; i < e.Sheets.Count; i++)
            {
                g[i] = e.Sheets[i].Name;
            }
            c.WriteArray(g);
            c.EndProperty();

            c.WritePropertyName(dataPropName);
            c.StartObject();
            // Each sheet's cells become one property named after the sheet.
            for (int i = 0; i < e.Sheets.Count; i++)
            {
                WriteSheetData(e.Sheets[i], c);
            }

            c.EndObject();
            c.EndProperty();
            c.EndObject();
            c.EndProperty();
        }

        private static void WriteSheetData(Worksheet3 a, JsonStreamWriter2 b)
        {
            b.WritePropertyName(a.Name);
            b.StartObject();
            // Spans are half-open. The outer spans give rows, and IntervalAt(r).Formats gives the
            // column spans for row r, so a span with Start 2 and End 5 visits 2, 3 and 4.
            var ao = a.CellData.GetFormulaIds().ToRanges();
            ao.Rebuild();
            foreach (TextSpan item in ao)
            {
                for (int r = item.Start; r < item.End; r++)
                {
                    b.WritePropertyName(r.ToString());
                    b.StartObject();

                    foreach (IndexSpan range in ao.IntervalAt(r).Formats)
                    {
                        for (int c = range.Start; c < range.End; c++)
                        {
                            var bv = a.GetCellStyle(r, c);
                            // Only cells with a non-null value are written, but a row with none
                            // still gets an empty object.
                            if (bv != null)
                            {
                                b.WritePropertyName(c.ToString());
                                SheetSerializer2.WriteCellValue(a, bv.Value, r, c, b);
                                b.EndProperty();
                            }
                        }
                    }
                    b.EndProperty();
                    b.EndObject();
                }
            }
            b.EndProperty();
            b.EndObject();
        }

        internal static void ReadSheets(WorkbookDocument a, Newtonsoft.Json.JsonTextReader b)
        {
            int sd = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string key = b.Value.ToString();
                    ExternalLinkContext item = new ExternalLinkContext(new WorkbookDocument(a.HostInfo, a.Culture));
                    // Links are appended in the order read, each with a new WorkbookDocument that
                    // shares a's HostInfo and Culture. The link is added before it is filled, so a
                    // failure part-way leaves a partly read link in the list.
                    a.ExternalLinks.Add(item);
                    ReadExternalLink(item, b);
                }
            }
        }

        private static void ReadExternalLink(ExternalLinkContext a, Newtonsoft.Json.JsonTextReader b)
        {
            // Collects one RunList per sheet name from the data section.
            Dictionary<string, RunList<string>> cellInfo = new Dictionary<string, RunList<string>>();
            int sd = b.Depth;

            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (b.Value as string)
                    {
                        case optionPropName:
                            ReadOption(a, b);
                            break;
                        case sheetNamesPropName:
                            ReadSheetNames(a, b);
                            break;
                        case dataPropName:
                            ReadData(a, b, cellInfo);
                            break;
                    }
                }
            }

            // Names are applied only after all properties are read, so data that appears before
            // sheetNames still reaches its sheet. Sheets absent from data are left untouched.
            foreach (var item in a.Sheets)
            {
                if (cellInfo.TryGetValue(item.Name, out var info))
                {
                    item.Sheet.CellValues.SetNames(info, true);
                }
            }
        }

        private static void ReadOption(ExternalLinkContext a, Newtonsoft.Json.JsonTextReader b)
        {
            int sd = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (b.Value as string)
                    {
                        case namePropName:
                            a.FileName = b.ReadAsString();
                            break;
                        case pathPropName:
                            string path = b.ReadAsString();
                            // Separators in a non-URL path are converted to the platform's, so
                            // with '/' as separator "a\\b" becomes "a/b".
                            if (!path.StartsWith("http", StringComparison.Ordinal))
                            {
                                if (FileSystemPaths.PathSeparator == '/')
                                {
                                    path = path.Replace("\\", "/");
                                }
                                else if (FileSystemPaths.PathSeparator == '\\')
                                {
                                    path = path.Replace("/", "\\");
                                }
                            }
                            a.Path = path;
                            break;
                    }
                }
            }
        }

        private static void ReadSheetNames(ExternalLinkContext a, Newtonsoft.Json.JsonTextReader b)
        {
            int sd = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndArray && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.String)
                {
                    // Names already present are skipped, so a name repeated in the array creates
                    // only one sheet.
                    if (a.FindSheet(b.Value.ToString()) == null)
                    {
                        a.AddSheet(b.Value.ToString());
                    }
                }
            }
        }

        private static void ReadData(ExternalLinkContext a, Newtonsoft.Json.JsonTextReader b, Dictionary<string, RunList<string>> c)
        {
            int sd = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    RunList<string> cellInfo = new RunList<string>();
                    // A sheet named in data but missing from sheetNames is created here.
                    var sheet = a.FindSheet(b.Value.ToString());
                    if (sheet == null)
                    {
                        sheet = a.AddSheet(b.Value.ToString()).Sheet;
                    }
                    ReadSheetRows(sheet, b, cellInfo);
                    // Dictionary.Add throws if the same sheet name appears twice in data.
                    c.Add(sheet.Name, cellInfo);
                }
            }
        }

        private static void ReadSheetRows(Worksheet3 a, Newtonsoft.Json.JsonTextReader b, RunList<string> c)
        {
            int sd = b.Depth;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    int rowIndex;
                    string name = b.Value.ToString();
                    // Numeric keys are rows, and the row count grows to cover them: row 9 with a
                    // RowCount of 5 sets RowCount to 10. Any other key is ignored unless it is
                    // "isNew".
                    if (int.TryParse(name, out rowIndex))
                    {
                        if (rowIndex >= a.Calculator.RowCount)
                        {
                            a.Calculator.RowCount = rowIndex + 1;
                        }

                        ReadRowCells(a, b, rowIndex, c);
                    }
                    else
                    {
                        if (name.Equals("isNew"))
                        {
                            // IsNew is declared nowhere: taken as SummaryFlag, Worksheet3's only bool? (ReadAsBoolean's type), which nothing else sets or reads.
                            a.SummaryFlag = b.ReadAsBoolean();
                        }
                    }
                }
            }
        }

        private static void ReadRowCells(Worksheet3 a, Newtonsoft.Json.JsonTextReader b, int c, RunList<string> d)
        {
            int sd = b.Depth;
            object cellValue = null;
            int colIndex = -1;
            while (b.Read())
            {
                if (b.TokenType == Newtonsoft.Json.JsonToken.EndObject && sd == b.Depth)
                {
                    break;
                }

                if (b.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    colIndex = Convert.ToInt32(b.Value);
                    // The column count grows the same way: column 3 with a count of 2 sets
                    // ColumnCount to 4.
                    if (colIndex >= a.Calculator.Columns.Count)
                    {
                        a.Calculator.ColumnCount = colIndex + 1;
                    }

                    // Moves onto the value. Objects and arrays go to DeserializeJsonValue with a
                    // flag telling it which one it got, and scalars are taken from the reader's
                    // Value.
                    b.Read();
                    if (b.TokenType == Newtonsoft.Json.JsonToken.StartObject || b.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                    {
                        cellValue = SheetSerializer2.DeserializeJsonValue(b, a, b.TokenType == Newtonsoft.Json.JsonToken.StartArray);
                    }
                    else
                    {
                        cellValue = b.Value;
                    }

                    // A JSON null value is not set, so the cell is left as it was.
                    if (cellValue != null && colIndex >= 0)
                    {
                        // d is the sheet's RunList, which ReadExternalLink later passes to
                        // SetNames.
                        SheetSerializer2.SetCellValue(a, cellValue, d, c, colIndex, false, null);
                    }
                }
            }
        }
    }
}

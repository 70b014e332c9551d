using System.IO;
using System.Net;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// Saves one sheet as an HTML page (FileFormat.Html): the used range, as the CSV export takes it, as a table of
    /// the cells' displayed text (Worksheet.GetText, HTML-encoded), a merged range as one cell spanning its rows and
    /// columns. Cell formats, pictures and charts are not written.
    /// </summary>
    internal sealed class HtmlExporter
    {
        /// <summary>Writes the page to the stream (UTF-8), which is left open; the active sheet when none is given.</summary>
        internal bool Save(ExportContext context, Stream stream, Workbook workbook, Worksheet worksheet)
        {
            var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true);
            Write(writer, worksheet ?? workbook.ActiveSheet);
            writer.Flush();
            return true;
        }

        /// <summary>Writes the page to the file, which is created or replaced.</summary>
        internal bool Save(ExportContext context, string filename, Workbook workbook, Worksheet worksheet)
        {
            using (var stream = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                return Save(context, stream, workbook, worksheet);
            }
        }

        private static void Write(TextWriter writer, Worksheet worksheet)
        {
            writer.Write("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\">\r\n<title>");
            writer.Write(WebUtility.HtmlEncode(worksheet.Name));
            writer.Write("</title>\r\n</head>\r\n<body>\r\n<table>\r\n");
            var dataStorage = worksheet._dataStorage;
            int firstRow = dataStorage.FirstNonEmptyRow();
            int firstColumn = dataStorage.FirstNonEmptyColumn();
            int lastRow = dataStorage.LastNonEmptyRow();
            int lastColumn = dataStorage.LastNonEmptyColumn();
            var mergedCells = worksheet._layoutManager.MergedCells;
            if (firstRow >= 0 && firstColumn >= 0)
            {
                for (int r = firstRow; r <= lastRow; r++)
                {
                    writer.Write("<tr>");
                    for (int c = firstColumn; c <= lastColumn; c++)
                    {
                        Reference merged = default(Reference);
                        bool isMerged = mergedCells != null && mergedCells.Find(r, c, out merged);
                        // A merged range is written once, at its top-left cell (or where the used range cuts it).
                        if (isMerged && (r != System.Math.Max(merged.Row, firstRow) || c != System.Math.Max(merged.Column, firstColumn)))
                            continue;
                        writer.Write("<td");
                        if (isMerged)
                        {
                            int rowSpan = System.Math.Min(merged.Row2, lastRow) - r + 1;
                            int columnSpan = System.Math.Min(merged.Column2, lastColumn) - c + 1;
                            if (rowSpan > 1)
                                writer.Write(" rowspan=\"" + rowSpan.ToString(SpreadsheetHelper.InvariantCultureInfo) + "\"");
                            if (columnSpan > 1)
                                writer.Write(" colspan=\"" + columnSpan.ToString(SpreadsheetHelper.InvariantCultureInfo) + "\"");
                        }
                        writer.Write(">");
                        writer.Write(WebUtility.HtmlEncode(worksheet.GetText(r, c)));
                        writer.Write("</td>");
                    }
                    writer.Write("</tr>\r\n");
                }
            }
            writer.Write("</table>\r\n</body>\r\n</html>\r\n");
        }
    }
}

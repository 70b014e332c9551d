using System.IO;
using System.Net;
using System.Text;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Workbook.SaveAs(..., FileFormat.Html): one worksheet as an HTML table of its used range (as the CSV save
    /// takes it), each cell's shown text (GetText) HTML-encoded, merged cells as one cell with rowspan/colspan.
    /// </summary>
    internal sealed class HtmlExporter
    {
        /// <summary>
        /// Writes the sheet (the active sheet when none is given) to the stream, UTF-8; the stream is left open.
        /// </summary>
        internal bool Save(ExportContext context, Stream stream, Workbook workbook, Worksheet worksheet)
        {
            var writer = new StreamWriter(stream, new UTF8Encoding(false));
            Write(writer, worksheet ?? workbook.ActiveSheet);
            writer.Flush();
            return true;
        }

        internal bool Save(ExportContext context, string filename, Workbook workbook, Worksheet worksheet)
        {
            using (var writer = new StreamWriter(filename, false, new UTF8Encoding(false)))
                Write(writer, worksheet ?? workbook.ActiveSheet);
            return true;
        }

        private static void Write(TextWriter writer, Worksheet worksheet)
        {
            writer.Write("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\">\r\n<title>");
            writer.Write(WebUtility.HtmlEncode(worksheet.Name));
            writer.Write("</title>\r\n</head>\r\n<body>\r\n<table border=\"1\" cellspacing=\"0\">\r\n");
            var dataStorage = worksheet._dataStorage;
            int firstRow = dataStorage.FirstNonEmptyRow();
            int firstColumn = dataStorage.FirstNonEmptyColumn();
            int lastRow = dataStorage.LastNonEmptyRow();
            int lastColumn = dataStorage.LastNonEmptyColumn();
            var mergedCells = worksheet._layoutManager.MergedCells;
            for (int r = firstRow; r >= 0 && r <= lastRow; r++)
            {
                writer.Write("<tr>");
                for (int c = firstColumn; c >= 0 && c <= lastColumn; c++)
                {
                    if (mergedCells.Find(r, c, out Reference merged))
                    {
                        // Only the block's first cell inside the used range is written; it spans the rest of the block there.
                        if (r != System.Math.Max(merged.Row, firstRow) || c != System.Math.Max(merged.Column, firstColumn))
                            continue;
                        int rowSpan = System.Math.Min(merged.Row2, lastRow) - r + 1;
                        int columnSpan = System.Math.Min(merged.Column2, lastColumn) - c + 1;
                        writer.Write("<td");
                        if (rowSpan > 1)
                            writer.Write(" rowspan=\"" + rowSpan + "\"");
                        if (columnSpan > 1)
                            writer.Write(" colspan=\"" + columnSpan + "\"");
                        writer.Write(">");
                        writer.Write(WebUtility.HtmlEncode(worksheet.GetText(merged.Row, merged.Column)));
                        writer.Write("</td>");
                        c += columnSpan - 1;
                        continue;
                    }
                    writer.Write("<td>");
                    writer.Write(WebUtility.HtmlEncode(worksheet.GetText(r, c)));
                    writer.Write("</td>");
                }
                writer.Write("</tr>\r\n");
            }
            writer.Write("</table>\r\n</body>\r\n</html>\r\n");
        }
    }
}

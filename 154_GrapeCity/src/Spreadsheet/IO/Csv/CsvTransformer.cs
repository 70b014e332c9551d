using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.IO.Csv
{
    /// <summary>
    /// Writes a cell range as separated text (the display text of each cell, one line a row) and
    /// reads such text back into cells: ',' for CSV files, '\t' for the clipboard text. A field
    /// holding the separator, a quote or a line break is quoted, quotes doubled.
    /// </summary>
    internal sealed class CsvTransformer
    {
        private readonly char _separator;

        internal CsvTransformer(char separator)
        {
            _separator = separator;
        }

        internal void Save(Worksheet worksheet, int row, int column, int row2, int column2, TextWriter writer)
        {
            for (int r = row; r <= row2; r++)
            {
                for (int c = column; c <= column2; c++)
                {
                    if (c > column)
                        writer.Write(_separator);
                    WriteField(writer, worksheet.GetText(r, c));
                }
                writer.Write("\r\n");
            }
        }

        private void WriteField(TextWriter writer, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            if (text.IndexOf(_separator) < 0 && text.IndexOf('"') < 0 && text.IndexOf('\r') < 0 && text.IndexOf('\n') < 0)
            {
                writer.Write(text);
                return;
            }
            writer.Write('"');
            writer.Write(text.Replace("\"", "\"\""));
            writer.Write('"');
        }

        /// <summary>
        /// Puts the fields of text into the cells from (row, column) on, each parsed as typed input
        /// (formulas, numbers with their number format, else text); empty fields leave the cell
        /// empty. With acceptEqualAsFormulaOnly only a leading '=' makes a formula (the API form of
        /// the parse). pasteSkipHidden and the sixth flag do not change this load: the worksheet is
        /// a new one, and the paste that follows skips hidden target cells itself.
        /// </summary>
        internal bool Load(Worksheet worksheet, int row, int column, bool pasteSkipHidden, string text, bool flag,
            out int rowCount, out int columnCount, bool acceptEqualAsFormulaOnly)
        {
            List<List<string>> records = Split(text);
            rowCount = records.Count;
            columnCount = 0;
            var culture = worksheet._workbookSet.Culture;
            bool autoFormatting = worksheet._workbook.Features.AutoFormatting;
            PrimitiveValue parsedValue = new PrimitiveValue();
            for (int i = 0; i < records.Count; i++)
            {
                List<string> fields = records[i];
                if (fields.Count > columnCount)
                    columnCount = fields.Count;
                for (int j = 0; j < fields.Count; j++)
                {
                    string fieldText = fields[j];
                    if (fieldText.Length == 0)
                        continue;
                    int targetRow = row + i, targetColumn = column + j;
                    if (!UIHelper.ParseInput(worksheet, fieldText, null, targetRow, targetColumn, ref parsedValue, out Expression expression, out int numberFormatId, ParseInputMode.Auto, acceptEqualAsFormulaOnly))
                        worksheet.SetValue(targetRow, targetColumn, fieldText);
                    else if (expression is not null)
                        worksheet.SetExpressionInternal(targetRow, targetColumn, targetRow, targetColumn, ref expression, autoFormatting, false, false);
                    else
                    {
                        worksheet.SetValue(targetRow, targetColumn, parsedValue, false, true);
                        if (numberFormatId > 0)
                        {
                            NumberFormat numberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(numberFormatId, culture);
                            if (worksheet.GetNumberFormat(targetRow, targetColumn).CanBeOverridden(ref numberFormat))
                                worksheet.Cells[targetRow, targetColumn].ApplyNumberFormat(numberFormat);
                        }
                    }
                }
            }
            return rowCount != 0;
        }

        /// <summary>
        /// The records of text: lines end with CR, LF or CR LF (a last line break makes no empty
        /// record); a quoted field may hold separators, line breaks and doubled quotes.
        /// </summary>
        private List<List<string>> Split(string text)
        {
            var records = new List<List<string>>();
            if (string.IsNullOrEmpty(text))
                return records;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int length = text.Length;
            for (int i = 0; i < length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch != '"')
                        field.Append(ch);
                    else if (i + 1 < length && text[i + 1] == '"')
                        field.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (ch == '"' && field.Length == 0)
                    quoted = true;
                else if (ch == _separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && i + 1 < length && text[i + 1] == '\n')
                        i++;
                    fields.Add(field.ToString());
                    field.Clear();
                    records.Add(fields);
                    fields = new List<string>();
                }
                else
                    field.Append(ch);
            }
            if (field.Length != 0 || fields.Count != 0)
            {
                fields.Add(field.ToString());
                records.Add(fields);
            }
            return records;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Reads and writes the formulas of chart data: references in A1 or R1C1 style with an optional sheet
    /// name (Sheet1!$A$1:$C$4, 'My sheet'!R1C1:R4C3, Sheet1!$A:$A), their unions (a,b or (a,b)), constant
    /// arrays ({1;2;3}, columns parted by commas, rows by semicolons), strings ("text") and numbers.
    /// </summary>
    public class Parser
    {
        private string text;
        private int position;
        private bool r1c1;
        private int baseRow, baseColumn;
        private ArrayList models;

        /// <summary>Whether references may reach the larger sheets of Excel 2007 (read as they are; kept for the callers).</summary>
        public bool IsExcel12 { get; set; }

        /// <summary>
        /// Parses a chart data formula. A sheet name is looked up among the data models (DefaultSheetDataModel
        /// of the sheets); a reference with none has no source. Relative R1C1 parts count from baseRow and
        /// baseColumn. Throws a FormatException on a malformed formula or an unknown sheet.
        /// </summary>
        public Expression ParseChartDataSource(string formula, int baseRow, int baseColumn, bool useR1C1, object context, Hashtable customNames, ArrayList dataModels)
        {
            if (formula == null)
                throw new ArgumentNullException(nameof(formula));
            text = formula.Trim();
            if (text.StartsWith("="))
                text = text.Substring(1);
            position = 0;
            r1c1 = useR1C1;
            this.baseRow = baseRow;
            this.baseColumn = baseColumn;
            models = dataModels;
            Expression result = ParseUnion();
            SkipSpaces();
            if (position < text.Length)
                throw Error();
            return result;
        }

        private Expression ParseUnion()
        {
            Expression left = ParseItem();
            SkipSpaces();
            while (position < text.Length && text[position] == ',')
            {
                position++;
                left = new BinaryOperatorExpression(UnionOperatorInfo.Instance, left, ParseItem());
                SkipSpaces();
            }
            return left;
        }

        private Expression ParseItem()
        {
            SkipSpaces();
            if (position >= text.Length)
                throw Error();
            char c = text[position];
            if (c == '(')
            {
                position++;
                Expression inner = ParseUnion();
                Expect(')');
                return inner;
            }
            if (c == '{')
                return ParseArray();
            if (c == '"')
                return new StringExpression(ReadString());
            if (char.IsDigit(c) || c == '-' || c == '.')
            {
                int start = position;
                if (TryReadNumber(out double number))
                    return new DoubleExpression(number);
                position = start;
            }
            return ParseReference();
        }

        private Expression ParseArray()
        {
            Expect('{');
            var rows = new List<List<object>> { new List<object>() };
            while (true)
            {
                SkipSpaces();
                rows[rows.Count - 1].Add(ReadConstant());
                SkipSpaces();
                if (position >= text.Length)
                    throw Error();
                char c = text[position++];
                if (c == '}')
                    break;
                if (c == ';')
                    rows.Add(new List<object>());
                else if (c != ',')
                    throw Error();
            }
            int columns = rows[0].Count;
            var values = new object[rows.Count, columns];
            for (int r = 0; r < rows.Count; r++)
            {
                if (rows[r].Count != columns)
                    throw Error();
                for (int col = 0; col < columns; col++)
                    values[r, col] = rows[r][col];
            }
            return new ArrayExpression(values);
        }

        private object ReadConstant()
        {
            if (position < text.Length && text[position] == '"')
                return ReadString();
            if (TryReadNumber(out double number))
                return number;
            int start = position;
            while (position < text.Length && char.IsLetter(text[position]))
                position++;
            string word = text.Substring(start, position - start);
            if (string.Equals(word, "TRUE", StringComparison.OrdinalIgnoreCase))
                return true;
            if (string.Equals(word, "FALSE", StringComparison.OrdinalIgnoreCase))
                return false;
            throw Error();
        }

        private bool TryReadNumber(out double number)
        {
            int start = position;
            if (position < text.Length && (text[position] == '-' || text[position] == '+'))
                position++;
            while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.'
                || ((text[position] == 'E' || text[position] == 'e') && position > start)
                || ((text[position] == '-' || text[position] == '+') && (text[position - 1] == 'E' || text[position - 1] == 'e'))))
                position++;
            if (double.TryParse(text.Substring(start, position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                && (position >= text.Length || !char.IsLetter(text[position]) && text[position] != ':' && text[position] != '!'))
                return true;
            position = start;
            return false;
        }

        private string ReadString()
        {
            Expect('"');
            var builder = new StringBuilder();
            while (true)
            {
                if (position >= text.Length)
                    throw Error();
                char c = text[position++];
                if (c == '"')
                {
                    if (position < text.Length && text[position] == '"')
                    {
                        builder.Append('"');
                        position++;
                    }
                    else
                        return builder.ToString();
                }
                else
                    builder.Append(c);
            }
        }

        private Expression ParseReference()
        {
            object source = null;
            int start = position;
            string sheetName = null;
            if (text[position] == '\'')
            {
                position++;
                var builder = new StringBuilder();
                while (true)
                {
                    if (position >= text.Length)
                        throw Error();
                    char c = text[position++];
                    if (c == '\'')
                    {
                        if (position < text.Length && text[position] == '\'')
                        {
                            builder.Append('\'');
                            position++;
                        }
                        else
                            break;
                    }
                    else
                        builder.Append(c);
                }
                sheetName = builder.ToString();
                Expect('!');
            }
            else
            {
                int bang = text.IndexOf('!', position);
                int stop = IndexOfAny(text, position, ',', ')', ':');
                if (bang >= 0 && (stop < 0 || bang < stop))
                {
                    sheetName = text.Substring(position, bang - position).Trim();
                    position = bang + 1;
                }
            }
            if (sheetName != null)
                source = FindModel(sheetName) ?? throw Error();
            ReadCell(out int row, out int column);
            int row2 = row, column2 = column;
            if (position < text.Length && text[position] == ':')
            {
                position++;
                ReadCell(out row2, out column2);
            }
            if (row < 0 != row2 < 0 || column < 0 != column2 < 0 || row < 0 && column < 0 || position == start)
                throw Error();
            int top = Math.Min(row, row2), left = Math.Min(column, column2);
            int rowCount = row < 0 ? -1 : Math.Abs(row2 - row) + 1, columnCount = column < 0 ? -1 : Math.Abs(column2 - column) + 1;
            if (rowCount == 1 && columnCount == 1)
                return new ExternalReferenceExpression(source, top, left);
            return new ExternalRangeExpression(source, top, left, rowCount, columnCount);
        }

        /// <summary>Reads A1 ($A$1, A, 1) or R1C1 (R1C1, R[-1]C, C2) cell parts: -1 for a part not given (whole rows or columns).</summary>
        private void ReadCell(out int row, out int column)
        {
            row = column = -1;
            if (r1c1)
            {
                if (position < text.Length && char.ToUpperInvariant(text[position]) == 'R')
                {
                    position++;
                    row = ReadR1C1Part(baseRow);
                }
                if (position < text.Length && char.ToUpperInvariant(text[position]) == 'C')
                {
                    position++;
                    column = ReadR1C1Part(baseColumn);
                }
                return;
            }
            if (position < text.Length && text[position] == '$')
                position++;
            int start = position;
            while (position < text.Length && char.IsLetter(text[position]))
                position++;
            if (position > start)
            {
                column = 0;
                foreach (char c in text.Substring(start, position - start).ToUpperInvariant())
                    column = column * 26 + (c - 'A' + 1);
                column--;
            }
            if (position < text.Length && text[position] == '$')
                position++;
            start = position;
            while (position < text.Length && char.IsDigit(text[position]))
                position++;
            if (position > start)
                row = int.Parse(text.Substring(start, position - start), CultureInfo.InvariantCulture) - 1;
        }

        private int ReadR1C1Part(int origin)
        {
            if (position < text.Length && text[position] == '[')
            {
                int close = text.IndexOf(']', position);
                if (close < 0)
                    throw Error();
                int offset = int.Parse(text.Substring(position + 1, close - position - 1), CultureInfo.InvariantCulture);
                position = close + 1;
                return origin + offset;
            }
            int start = position;
            while (position < text.Length && char.IsDigit(text[position]))
                position++;
            return position > start ? int.Parse(text.Substring(start, position - start), CultureInfo.InvariantCulture) - 1 : origin;
        }

        private object FindModel(string sheetName)
        {
            if (models == null)
                return null;
            foreach (object model in models)
                if (model is DefaultSheetDataModel data && string.Equals(data.Sheet.SheetName, sheetName, StringComparison.OrdinalIgnoreCase))
                    return model;
            return null;
        }

        private static int IndexOfAny(string s, int start, params char[] chars)
        {
            int index = s.IndexOfAny(chars, start);
            return index;
        }

        private void SkipSpaces()
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
        }

        private void Expect(char c)
        {
            SkipSpaces();
            if (position >= text.Length || text[position] != c)
                throw Error();
            position++;
        }

        private Exception Error() => new FormatException("Invalid chart data formula at " + position + ": " + text);

        /// <summary>Writes an expression back as formula text: absolute references ($A$1, or R1C1 when asked), the sheet's name first when the reference has a source.</summary>
        public string Unparse(Expression expression, int baseRow, int baseColumn, bool useR1C1)
        {
            switch (expression)
            {
                case BinaryOperatorExpression binary when binary.Operator is UnionOperatorInfo:
                    return Unparse(binary.Arg0, baseRow, baseColumn, useR1C1) + "," + Unparse(binary.Arg1, baseRow, baseColumn, useR1C1);
                case ExternalRangeExpression range:
                    return SheetPrefix(range.Source) + Cell(range.Row, range.Column, useR1C1) + ":"
                        + Cell(range.RowCount < 0 ? -1 : range.Row + range.RowCount - 1, range.ColumnCount < 0 ? -1 : range.Column + range.ColumnCount - 1, useR1C1);
                case ExternalReferenceExpression cell:
                    return SheetPrefix(cell.Source) + Cell(cell.Row, cell.Column, useR1C1);
                case ArrayExpression array:
                    var builder = new StringBuilder("{");
                    for (int r = 0; r < array.Values.GetLength(0); r++)
                    {
                        if (r > 0)
                            builder.Append(';');
                        for (int c = 0; c < array.Values.GetLength(1); c++)
                        {
                            if (c > 0)
                                builder.Append(',');
                            builder.Append(Constant(array.Values[r, c]));
                        }
                    }
                    return builder.Append('}').ToString();
                case StringExpression s:
                    return Constant(s.Value);
                case DoubleExpression d:
                    return Constant(d.Value);
                default:
                    throw new ArgumentException("The expression is no chart data formula.", nameof(expression));
            }
        }

        private static string Constant(object value)
        {
            switch (value)
            {
                case null:
                    return "\"\"";
                case string s:
                    return "\"" + s.Replace("\"", "\"\"") + "\"";
                case bool b:
                    return b ? "TRUE" : "FALSE";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static string SheetPrefix(object source)
        {
            if (!(source is DefaultSheetDataModel model))
                return string.Empty;
            string name = model.Sheet.SheetName;
            bool plain = name.Length > 0 && !char.IsDigit(name[0]);
            foreach (char c in name)
                plain &= char.IsLetterOrDigit(c) || c == '_' || c == '.';
            return (plain ? name : "'" + name.Replace("'", "''") + "'") + "!";
        }

        private static string Cell(int row, int column, bool useR1C1)
        {
            if (useR1C1)
                return (row >= 0 ? "R" + (row + 1) : string.Empty) + (column >= 0 ? "C" + (column + 1) : string.Empty);
            return (column >= 0 ? "$" + SheetView.ColumnName(column) : string.Empty) + (row >= 0 ? "$" + (row + 1) : string.Empty);
        }
    }
}

using System.Globalization;
using System.Text;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel.FormulaUtilities.Tokens
{
    internal enum FormulaTokenType
    {
        Number,
        String,
        Boolean,
        Error,
        Reference,
        Area,
        Operator,
        Function,
        Parentheses,
    }

    /// <summary>
    /// One token of a formula in evaluation (postfix) order, as both file formats store it: an
    /// operand, an operator, a function call with its argument count, or parentheses around the
    /// operand before it.
    /// </summary>
    internal sealed class FormulaToken
    {
        internal FormulaTokenType Type;
        internal double Number;
        internal string Text;
        internal bool Boolean;
        internal ExcelCalcErrorCode Error;
        internal bool IsUnary;
        internal int ArgumentCount;

        // A reference, or the first corner of an area, and the second corner of an area.
        internal string SheetName;
        internal int Row;
        internal short Column;
        internal bool RowAbsolute;
        internal bool ColumnAbsolute;
        internal int Row2;
        internal short Column2;
        internal bool Row2Absolute;
        internal bool Column2Absolute;

        internal static readonly string[] ErrorTexts = { "#REF!", "#VALUE!", "#DIV/0!", "#N/A", "#NUM!", "#NULL!", "#NAME?" };

        internal static string GetErrorText(ExcelCalcErrorCode code)
        {
            return ErrorTexts[(int)code];
        }

        /// <summary>Writes the operand, or the operator alone, as formula text.</summary>
        internal string ToOperandString()
        {
            switch (this.Type)
            {
                case FormulaTokenType.Number:
                    return this.Number.ToString("R", CultureInfo.InvariantCulture);
                case FormulaTokenType.String:
                    return "\"" + this.Text.Replace("\"", "\"\"") + "\"";
                case FormulaTokenType.Boolean:
                    return this.Boolean ? "TRUE" : "FALSE";
                case FormulaTokenType.Error:
                    return GetErrorText(this.Error);
                case FormulaTokenType.Reference:
                    return this.SheetPrefix() + CellText(this.Row, this.Column, this.RowAbsolute, this.ColumnAbsolute);
                case FormulaTokenType.Area:
                    return this.SheetPrefix() + CellText(this.Row, this.Column, this.RowAbsolute, this.ColumnAbsolute)
                        + ":" + CellText(this.Row2, this.Column2, this.Row2Absolute, this.Column2Absolute);
                default:
                    return this.Text;
            }
        }

        private string SheetPrefix()
        {
            if (this.SheetName == null)
                return string.Empty;

            foreach (char c in this.SheetName)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    return "'" + this.SheetName.Replace("'", "''") + "'!";
            }
            return this.SheetName + "!";
        }

        private static string CellText(int row, short column, bool rowAbsolute, bool columnAbsolute)
        {
            StringBuilder text = new StringBuilder();
            if (columnAbsolute)
                text.Append('$');
            text.Append(Worksheet.GetColumnString(column));
            if (rowAbsolute)
                text.Append('$');
            text.Append((row + 1).ToString(CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }
}

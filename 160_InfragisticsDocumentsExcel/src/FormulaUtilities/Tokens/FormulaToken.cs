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
    internal class FormulaToken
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

        /// <summary>A copy of the token that can be changed without changing this one.</summary>
        internal virtual FormulaToken Clone()
        {
            return (FormulaToken)this.MemberwiseClone();
        }

        /// <summary>
        /// Creates the token of a cell (Reference) or an area (Area) reference: a reference with
        /// a sheet name is a 3D reference.
        /// </summary>
        internal static ReferenceToken CreateReference(FormulaTokenType type, string sheetName)
        {
            ReferenceToken token;
            if (type == FormulaTokenType.Area)
                token = sheetName == null ? new AreaToken() : new Area3DToken();
            else
                token = sheetName == null ? new RefToken() : new Ref3DToken();

            token.Type = type;
            token.SheetName = sheetName;
            return token;
        }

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

        internal string SheetPrefix()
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

        internal static string CellText(int row, short column, bool rowAbsolute, bool columnAbsolute)
        {
            StringBuilder text = new StringBuilder();
            if (columnAbsolute)
                text.Append('$');
            text.Append(FormulaUtilities.CellAddress.GetColumnLetters(column));
            if (rowAbsolute)
                text.Append('$');
            text.Append((row + 1).ToString(CultureInfo.InvariantCulture));
            return text.ToString();
        }
    }
}

namespace Infragistics.Documents.Excel.FormulaUtilities.Tokens
{
    /// <summary>
    /// A token that refers to cells: one cell or an area, on the formula's own sheet or, when it
    /// names a sheet, on that sheet. <see cref="WorksheetReference"/> is the named sheet once the
    /// formula is connected to its workbook.
    /// </summary>
    internal abstract class ReferenceToken : FormulaToken
    {
        private Infragistics.Documents.Excel.FormulaUtilities.WorksheetReference worksheetReference;

        internal Infragistics.Documents.Excel.FormulaUtilities.WorksheetReference WorksheetReference
        {
            get { return this.worksheetReference; }
            set { this.worksheetReference = value; }
        }

        internal bool IsArea { get { return this.Type == FormulaTokenType.Area; } }

        internal int FirstRow { get { return System.Math.Min(this.Row, this.IsArea ? this.Row2 : this.Row); } }
        internal int LastRow { get { return System.Math.Max(this.Row, this.IsArea ? this.Row2 : this.Row); } }
        internal short FirstColumn { get { return System.Math.Min(this.Column, this.IsArea ? this.Column2 : this.Column); } }
        internal short LastColumn { get { return System.Math.Max(this.Column, this.IsArea ? this.Column2 : this.Column); } }

        /// <summary>The cells the token refers to, corner to corner.</summary>
        internal CellAddressRange CellAddressRange
        {
            get
            {
                CellAddress first = new CellAddress(this.Row, this.RowAbsolute == false, this.Column, this.ColumnAbsolute == false);
                CellAddress second = this.IsArea
                    ? new CellAddress(this.Row2, this.Row2Absolute == false, this.Column2, this.Column2Absolute == false)
                    : first;
                return new CellAddressRange(first, second);
            }
        }
    }

    /// <summary>A cell on the formula's own sheet.</summary>
    internal sealed class RefToken : ReferenceToken { }

    /// <summary>An area on the formula's own sheet.</summary>
    internal sealed class AreaToken : ReferenceToken { }

    /// <summary>A cell on a named sheet.</summary>
    internal sealed class Ref3DToken : ReferenceToken { }

    /// <summary>An area on a named sheet.</summary>
    internal sealed class Area3DToken : ReferenceToken { }
}

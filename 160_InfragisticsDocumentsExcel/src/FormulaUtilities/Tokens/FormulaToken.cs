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
        Table,
    }

    /// <summary>
    /// The BIFF8 codes (ptg) of the operand tokens that refer to other sheets or workbooks, in their
    /// reference (R), value (V) and array (A) classes.
    /// </summary>
    internal enum Token : byte
    {
        NameXR = 0x39, Ref3dR = 0x3A, Area3DR = 0x3B, RefErr3dR = 0x3C, AreaErr3dR = 0x3D,
        NameXV = 0x59, Ref3dV = 0x5A, Area3DV = 0x5B, RefErr3dV = 0x5C, AreaErr3dV = 0x5D,
        NameXA = 0x79, Ref3dA = 0x7A, Area3DA = 0x7B, RefErr3dA = 0x7C, AreaErr3dA = 0x7D,
    }

    /// <summary>
    /// What an operand token gives: a reference to cells, their value, or an array of values (the
    /// class bits of the BIFF8 operand codes).
    /// </summary>
    internal enum TokenClass
    {
        Reference,
        Value,
        Array,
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
        /// <summary>The BIFF8 code of a reference to another sheet (ptgRef3d, ptgArea3d in the token's class); 0 for other tokens.</summary>
        internal Token Token
        {
            get
            {
                ReferenceToken reference = this as ReferenceToken;
                if (reference == null || reference.Is3DReference == false)
                    return 0;

                int baseCode = this.Type == FormulaTokenType.Area ? 0x1B : 0x1A;
                return (Token)(baseCode + 0x20 * (1 + (int)reference.TokenClass));
            }
        }

        internal virtual FormulaToken Clone()
        {
            return (FormulaToken)this.MemberwiseClone();
        }

        /// <summary>Calls the visitor's method for the kind of the token.</summary>
        internal virtual TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor)
        {
            return visitor.DefaultVisit(this);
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
    /// formula is connected to its workbook. In the offset forms (the N tokens of shared formulas)
    /// the relative rows and columns are offsets from the cell the formula is in.
    /// </summary>
    internal abstract class ReferenceToken : FormulaToken
    {
        private Infragistics.Documents.Excel.WorksheetReference worksheetReference;

        internal TokenClass TokenClass = TokenClass.Reference;

        protected ReferenceToken()
        {
        }

        protected ReferenceToken(Infragistics.Documents.Excel.WorksheetReference worksheet, CellAddress first, CellAddress second, TokenClass tokenClass)
        {
            this.Type = second == null ? FormulaTokenType.Reference : FormulaTokenType.Area;
            this.worksheetReference = worksheet;
            this.SheetName = worksheet != null ? worksheet.Name : null;
            this.TokenClass = tokenClass;
            this.Row = first.Row;
            this.Column = first.Column;
            this.RowAbsolute = first.RowAddressIsRelative == false;
            this.ColumnAbsolute = first.ColumnAddressIsRelative == false;
            if (second != null)
            {
                this.Row2 = second.Row;
                this.Column2 = second.Column;
                this.Row2Absolute = second.RowAddressIsRelative == false;
                this.Column2Absolute = second.ColumnAddressIsRelative == false;
            }
        }

        internal Infragistics.Documents.Excel.WorksheetReference WorksheetReference
        {
            get { return this.worksheetReference; }
            set { this.worksheetReference = value; }
        }

        /// <summary>True where the reference names its sheet (such as Sheet1!A1).</summary>
        internal bool Is3DReference { get { return this.SheetName != null || this.worksheetReference != null; } }

        /// <summary>Points the reference at the same sheets of another workbook (such as an external name's own workbook).</summary>
        internal void SetWorkbookReference(Infragistics.Documents.Excel.WorkbookReferenceBase workbookReference)
        {
            if (this.worksheetReference == null || workbookReference == null)
                return;

            Infragistics.Documents.Excel.WorksheetReferenceSingle first = workbookReference.GetWorksheetReference(this.worksheetReference.FirstWorksheetIndex);
            this.worksheetReference = this.worksheetReference.LastWorksheetIndex == this.worksheetReference.FirstWorksheetIndex
                ? (Infragistics.Documents.Excel.WorksheetReference)first
                : workbookReference.GetMultiSheetReference(first, workbookReference.GetWorksheetReference(this.worksheetReference.LastWorksheetIndex));
            this.SheetName = this.worksheetReference.Name;
        }

        /// <summary>True in the offset forms: relative parts are offsets from the formula's cell.</summary>
        internal virtual bool AreRelativeAddressesOffsets { get { return false; } }

        internal bool IsArea { get { return this.Type == FormulaTokenType.Area; } }

        internal int FirstRow { get { return System.Math.Min(this.Row, this.IsArea ? this.Row2 : this.Row); } }
        internal int LastRow { get { return System.Math.Max(this.Row, this.IsArea ? this.Row2 : this.Row); } }
        internal short FirstColumn { get { return System.Math.Min(this.Column, this.IsArea ? this.Column2 : this.Column); } }
        internal short LastColumn { get { return System.Math.Max(this.Column, this.IsArea ? this.Column2 : this.Column); } }

        /// <summary>The cell of a cell token, the first corner of an area.</summary>
        internal CellAddress CellAddress
        {
            get { return new CellAddress(this.Row, this.RowAbsolute == false, this.Column, this.ColumnAbsolute == false); }
        }

        /// <summary>The cells the token refers to, corner to corner.</summary>
        internal CellAddressRange CellAddressRange
        {
            get
            {
                CellAddress first = this.CellAddress;
                CellAddress second = this.IsArea
                    ? new CellAddress(this.Row2, this.Row2Absolute == false, this.Column2, this.Column2Absolute == false)
                    : first;
                return new CellAddressRange(first, second);
            }
        }
    }

    /// <summary>A text constant of a formula.</summary>
    internal sealed class StrToken : FormulaToken
    {
        internal StrToken(string value)
        {
            this.Type = FormulaTokenType.String;
            this.Text = value;
        }

        internal string Value { get { return this.Text; } }
    }

    /// <summary>
    /// The ptgTbl token that an object's formula holds for an embedded object (or a data table's
    /// cells): the cell the object's data is tied to.
    /// </summary>
    internal sealed class TblToken : FormulaToken
    {
        internal TblToken()
        {
            this.Type = FormulaTokenType.Table;
        }
    }

    /// <summary>A cell on the formula's own sheet.</summary>
    internal sealed class RefToken : ReferenceToken
    {
        internal RefToken() { }
        internal RefToken(CellAddress address, TokenClass tokenClass) : base(null, address, null, tokenClass) { }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitRefToken(this); }
    }

    /// <summary>An area on the formula's own sheet.</summary>
    internal sealed class AreaToken : ReferenceToken
    {
        internal AreaToken() { }
        internal AreaToken(CellAddressRange range, TokenClass tokenClass) : base(null, range.TopLeftCellAddress, range.BottomRightCellAddress, tokenClass) { }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitAreaToken(this); }
    }

    /// <summary>A cell on a named sheet.</summary>
    internal sealed class Ref3DToken : ReferenceToken
    {
        internal Ref3DToken() { }
        internal Ref3DToken(WorksheetReference worksheet, CellAddress address, TokenClass tokenClass) : base(worksheet, address, null, tokenClass) { }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitRef3DToken(this); }
    }

    /// <summary>An area on a named sheet.</summary>
    internal sealed class Area3DToken : ReferenceToken
    {
        internal Area3DToken() { }
        internal Area3DToken(WorksheetReference worksheet, CellAddressRange range, TokenClass tokenClass) : base(worksheet, range.TopLeftCellAddress, range.BottomRightCellAddress, tokenClass) { }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitArea3DToken(this); }
    }

    /// <summary>A cell of the formula's own sheet, its relative parts as offsets.</summary>
    internal sealed class RefNToken : ReferenceToken
    {
        internal RefNToken(CellAddress address, TokenClass tokenClass) : base(null, address, null, tokenClass) { }
        internal override bool AreRelativeAddressesOffsets { get { return true; } }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitRefNToken(this); }
    }

    /// <summary>An area of the formula's own sheet, its relative parts as offsets.</summary>
    internal sealed class AreaNToken : ReferenceToken
    {
        internal AreaNToken(CellAddressRange range, TokenClass tokenClass) : base(null, range.TopLeftCellAddress, range.BottomRightCellAddress, tokenClass) { }
        internal override bool AreRelativeAddressesOffsets { get { return true; } }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitAreaNToken(this); }
    }

    /// <summary>A cell of a named sheet, its relative parts as offsets.</summary>
    internal sealed class Ref3DNToken : ReferenceToken
    {
        internal Ref3DNToken(WorksheetReference worksheet, CellAddress address, TokenClass tokenClass) : base(worksheet, address, null, tokenClass) { }
        internal override bool AreRelativeAddressesOffsets { get { return true; } }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitRef3DNToken(this); }
    }

    /// <summary>An area of a named sheet, its relative parts as offsets.</summary>
    internal sealed class Area3DNToken : ReferenceToken
    {
        internal Area3DNToken(WorksheetReference worksheet, CellAddressRange range, TokenClass tokenClass) : base(worksheet, range.TopLeftCellAddress, range.BottomRightCellAddress, tokenClass) { }
        internal override bool AreRelativeAddressesOffsets { get { return true; } }
        internal override TResult Accept<TResult>(FormulaTokenVisitor<TResult> visitor) { return visitor.VisitArea3DNToken(this); }
    }

    /// <summary>
    /// Goes over tokens by their kind: each Visit method falls back to <see cref="DefaultVisit"/>.
    /// A visitor works in the context of the formula whose tokens it visits.
    /// </summary>
    internal abstract class FormulaTokenVisitor<TResult>
    {
        internal FormulaContext Context { get; set; }

        /// <summary>Lets go of the formula the visitor worked for.</summary>
        internal void Reset()
        {
            this.Context = null;
        }

        public abstract TResult DefaultVisit(FormulaToken token);

        public virtual TResult VisitRefToken(RefToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitAreaToken(AreaToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitRef3DToken(Ref3DToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitArea3DToken(Area3DToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitRefNToken(RefNToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitAreaNToken(AreaNToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitRef3DNToken(Ref3DNToken token) { return this.DefaultVisit(token); }
        public virtual TResult VisitArea3DNToken(Area3DNToken token) { return this.DefaultVisit(token); }
    }

    /// <summary>Gives a copy of each token, so that a formula built from another shares no token with it.</summary>
    internal sealed class CloneTokenVisitor : FormulaTokenVisitor<FormulaToken>
    {
        internal static readonly CloneTokenVisitor Instance = new CloneTokenVisitor();

        public override FormulaToken DefaultVisit(FormulaToken token)
        {
            return token.Clone();
        }
    }
}

namespace Infragistics.Documents.Excel.FormulaUtilities
{
    /// <summary>
    /// The formula whose tokens are worked on, with its workbook, its worksheet and the cell its
    /// relative references are written for.
    /// </summary>
    internal sealed class FormulaContext
    {
        internal FormulaContext(Workbook workbook, SingleTargetFormula formula)
        {
            this.Workbook = workbook;
            this.Formula = formula;
            this.Worksheet = formula.Sheet as Worksheet;
            this.OriginRowIndex = formula.OriginRowIndex;
            this.OriginColumnIndex = formula.OriginColumnIndex;
        }

        /// <summary>The context of text read for a cell (or, with a negative column, for no cell).</summary>
        internal FormulaContext(Workbook workbook, Worksheet worksheet, int originRowIndex, short originColumnIndex,
            System.Globalization.CultureInfo culture, CellReferenceMode cellReferenceMode, FormulaType formulaType)
        {
            this.Workbook = workbook;
            this.Worksheet = worksheet;
            this.OriginRowIndex = originRowIndex;
            this.OriginColumnIndex = originColumnIndex;
            this.Culture = culture;
            this.CellReferenceMode = cellReferenceMode;
            this.FormulaType = formulaType;
        }

        internal Workbook Workbook { get; private set; }

        internal Formula Formula { get; private set; }

        internal System.Globalization.CultureInfo Culture { get; private set; }

        internal CellReferenceMode CellReferenceMode { get; private set; }

        internal FormulaType FormulaType { get; private set; }

        internal Worksheet Worksheet { get; private set; }

        internal int OriginRowIndex { get; private set; }

        internal short OriginColumnIndex { get; private set; }
    }
}

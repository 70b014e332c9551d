using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.CalcEngine.Internal;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// A parsed formula: its tokens in evaluation (postfix) order. <see cref="Parse(string, CellReferenceMode)"/>
    /// reads the text of a formula; <see cref="ApplyTo(WorksheetCell)"/> puts it in a cell, whose
    /// value is then the formula's calculated result. References without $ are relative to the
    /// cell the formula was written for (its origin), so a formula evaluated for another cell
    /// reads the cells at the same distance from it.
    /// </summary>
    public abstract class Formula
    {
        [ThreadStatic]
        private static HashSet<Formula> formulasInCalculation;

        private FormulaToken[] postfixTokenList;
        private readonly FormulaType type;
        private readonly byte creationCellReferenceMode;
        private object sharedGroupKey;
        private int originRowIndex;
        private short originColumnIndex;

        #region Constructors

        internal Formula(byte creationCellReferenceModeEncoded, FormulaType type)
        {
            this.creationCellReferenceMode = creationCellReferenceModeEncoded;
            this.type = type;
            this.postfixTokenList = new FormulaToken[0];
        }

        /// <summary>A copy of the formula with copies of its tokens.</summary>
        internal Formula(Formula formula, bool keepSharedGroup)
        {
            this.creationCellReferenceMode = formula.creationCellReferenceMode;
            this.type = formula.type;
            this.originRowIndex = formula.originRowIndex;
            this.originColumnIndex = formula.originColumnIndex;
            this.postfixTokenList = CloneTokens(formula.postfixTokenList);
            if (keepSharedGroup)
                this.sharedGroupKey = formula.sharedGroupKey;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>The tokens in evaluation order.</summary>
        internal FormulaToken[] PostfixTokenList
        {
            get { return this.postfixTokenList; }
            set { this.postfixTokenList = value ?? new FormulaToken[0]; }
        }

        internal IList<FormulaToken> Tokens { get { return this.postfixTokenList; } }

        internal FormulaType Type { get { return this.type; } }

        internal virtual Formula FormulaOwningTokensToEvaluate { get { return this; } }

        internal virtual bool IsArrayInteriorFormula { get { return false; } }

        internal virtual bool IsDataTableInteriorFormula { get { return false; } }

        /// <summary>True where the cell the formula is in holds its value (not a part of an array's).</summary>
        public virtual bool IsTargetThePrimaryOwnerOfValue { get { return true; } }

        /// <summary>True while the formula is one of a group of cells that share it.</summary>
        internal bool IsSharedFormula { get { return this.sharedGroupKey != null; } }

        /// <summary>The key of the group of cells sharing the formula; null for a formula of its own.</summary>
        internal object SharedGroupKey
        {
            get { return this.sharedGroupKey; }
            set { this.sharedGroupKey = value; }
        }

        internal int OriginRowIndex { get { return this.originRowIndex; } }

        internal short OriginColumnIndex { get { return this.originColumnIndex; } }

        /// <summary>True where the file marked the formula to be calculated anew on load (its kept value is not used).</summary>
        internal bool IsDirtyOnLoad { get; set; }

        /// <summary>The row of the cell the formula is written for; null for a formula on no worksheet.</summary>
        internal WorksheetRow OwningCellRow
        {
            get
            {
                Worksheet worksheet = this.GetFormulaWorksheet();
                return worksheet != null ? worksheet.Rows[this.originRowIndex] : null;
            }
        }

        internal short OwningCellColumnIndex { get { return this.originColumnIndex; } }

        #endregion // Properties

        #region Parse

        public static Formula Parse(string value, CellReferenceMode cellReferenceMode)
        {
            return Parse(value, cellReferenceMode, CultureInfo.InvariantCulture);
        }

        public static Formula Parse(string value, CellReferenceMode cellReferenceMode, CultureInfo culture)
        {
            return Parse(value, cellReferenceMode, FormulaType.Formula, WorkbookFormat.Excel2007, culture, null);
        }

        internal static Formula Parse(string value, CellReferenceMode cellReferenceMode, FormulaType formulaType,
            WorkbookFormat format, CultureInfo culture, System.Collections.IList indexedReferencesDuringLoad)
        {
            FormulaParseException exception;
            Formula formula = FormulaParser.ParseFormula(value, cellReferenceMode, formulaType, format, culture, indexedReferencesDuringLoad, 0, 0, out exception);
            if (exception != null)
                throw exception;

            return formula;
        }

        /// <summary>Parses the text as written for the cell, the reference mode and the culture of the context.</summary>
        internal static Formula Parse(string value, FormulaType formulaType, FormulaContext context, System.Collections.IList indexedReferencesDuringLoad)
        {
            FormulaParseException exception;
            Formula formula = FormulaParser.ParseFormula(value, context.CellReferenceMode, formulaType, context.Workbook.CurrentFormat, context.Culture,
                indexedReferencesDuringLoad, context.OriginRowIndex, context.OriginColumnIndex, out exception);
            if (exception != null)
                throw exception;

            return formula;
        }

        internal static bool TryParse(string value, CellReferenceMode cellReferenceMode, FormulaType formulaType,
            WorkbookFormat format, CultureInfo culture, System.Collections.IList indexedReferencesDuringLoad, out Formula formula, out FormulaParseException exception)
        {
            formula = FormulaParser.ParseFormula(value, cellReferenceMode, formulaType, format, culture, indexedReferencesDuringLoad, 0, 0, out exception);
            return exception == null;
        }

        public static bool TryParse(string value, CellReferenceMode cellReferenceMode, out Formula formula)
        {
            FormulaParseException exception;
            formula = FormulaParser.ParseFormula(value, cellReferenceMode, FormulaType.Formula, WorkbookFormat.Excel2007, CultureInfo.InvariantCulture, null, 0, 0, out exception);
            return exception == null;
        }

        /// <summary>
        /// Reads formula text that starts with "=" into tokens. Numbers and argument separators
        /// are read the invariant way ("1.5", ","); only A1 references are read.
        /// </summary>
        internal static FormulaToken[] ParseTokens(string value, CellReferenceMode cellReferenceMode)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (cellReferenceMode == CellReferenceMode.R1C1)
                throw new NotSupportedException(Utilities.GetString("LE_NotSupportedException_R1C1Formula"));

            string text = value.Trim();
            if (text.Length < 2 || text[0] != '=')
                throw new FormulaParseException(value, 0, Utilities.GetString("LE_FormulaParseException_NoEquals"));

            Parser parser = new Parser(value, value.IndexOf('=') + 1);
            return parser.ParseFormula().ToArray();
        }

        #endregion // Parse

        #region ApplyTo

        /// <summary>Puts the formula in the cell in place of its value.</summary>
        public virtual void ApplyTo(WorksheetCell cell)
        {
            if (cell == null)
                throw new ArgumentNullException("cell");

            SingleTargetFormula cellFormula = this.CreateFormulaForCell(cell.Row.Index, cell.ColumnIndexInternal, 0, 0);
            cell.Row.SetCellValue(cell.ColumnIndexInternal, cellFormula);
        }

        /// <summary>
        /// Puts the formula in each cell of the region; relative references move with the cell,
        /// as when the formula of the top left cell is filled over the region.
        /// </summary>
        public virtual void ApplyTo(WorksheetRegion region)
        {
            if (region == null)
                throw new ArgumentNullException("region");

            Worksheet worksheet = region.Worksheet;
            for (int rowIndex = region.FirstRow; rowIndex <= region.LastRow; rowIndex++)
            {
                WorksheetRow row = worksheet.Rows[rowIndex];
                for (int columnIndex = region.FirstColumn; columnIndex <= region.LastColumn; columnIndex++)
                {
                    SingleTargetFormula cellFormula = this.CreateFormulaForCell(rowIndex, (short)columnIndex, rowIndex - region.FirstRow, columnIndex - region.FirstColumn);
                    row.SetCellValue((short)columnIndex, cellFormula);
                }
            }
        }

        /// <summary>Puts the formula in the cell of the row, as read for that cell.</summary>
        internal void ApplyTo(WorksheetRow row, short columnIndex, ApplyFormulaFlags flags)
        {
            row.SetCellValue(columnIndex, this.CreateLoadedFormulaForCell(row.Index, columnIndex, 0, 0));
        }

        /// <summary>Puts the formula of the source cell in the cell of the row, its relative references moved as filling does.</summary>
        internal void ApplyTo(WorksheetRow sourceRow, short sourceColumnIndex, WorksheetRow row, short columnIndex, ApplyFormulaFlags flags)
        {
            row.SetCellValue(columnIndex, this.CreateLoadedFormulaForCell(row.Index, columnIndex, row.Index - sourceRow.Index, columnIndex - sourceColumnIndex));
        }

        // A copy for a cell read from a file: it stays in the formula's shared group and keeps its dirty mark.
        private SingleTargetFormula CreateLoadedFormulaForCell(int rowIndex, short columnIndex, int rowOffset, int columnOffset)
        {
            SingleTargetFormula formula = new SingleTargetFormula(this, true);
            if (rowOffset != 0 || columnOffset != 0)
                formula.OffsetRelativeReferences(rowOffset, columnOffset);

            formula.SetOrigin(rowIndex, columnIndex);
            formula.IsDirtyOnLoad = this.IsDirtyOnLoad;
            return formula;
        }

        /// <summary>A copy written for the cell that starts a group of cells sharing the formula.</summary>
        internal Formula ToSharedFormula(int rowIndex, short columnIndex, WorkbookFormat format)
        {
            SingleTargetFormula shared = new SingleTargetFormula(this, false);
            shared.SetOrigin(rowIndex, columnIndex);
            shared.SharedGroupKey = new object();
            shared.IsDirtyOnLoad = this.IsDirtyOnLoad;
            shared.VerifyFormatLimits(format);
            return shared;
        }

        // A copy for the cell, written as if filled from the formula's own cell by the offsets.
        private SingleTargetFormula CreateFormulaForCell(int rowIndex, short columnIndex, int rowOffset, int columnOffset)
        {
            SingleTargetFormula formula = new SingleTargetFormula(this, false);
            if (rowOffset != 0 || columnOffset != 0)
                formula.OffsetRelativeReferences(rowOffset, columnOffset);

            formula.SetOrigin(rowIndex, columnIndex);
            return formula;
        }

        /// <summary>Moves the relative parts of the references, as filling the formula to another cell does.</summary>
        internal void OffsetRelativeReferences(int rowOffset, int columnOffset)
        {
            foreach (FormulaToken token in this.postfixTokenList)
            {
                ReferenceToken reference = token as ReferenceToken;
                if (reference == null)
                    continue;

                if (reference.RowAbsolute == false)
                    reference.Row += rowOffset;
                if (reference.ColumnAbsolute == false)
                    reference.Column = (short)(reference.Column + columnOffset);
                if (reference.IsArea)
                {
                    if (reference.Row2Absolute == false)
                        reference.Row2 += rowOffset;
                    if (reference.Column2Absolute == false)
                        reference.Column2 = (short)(reference.Column2 + columnOffset);
                }
            }
        }

        /// <summary>Sets the cell the relative references were written for.</summary>
        internal void SetOrigin(int rowIndex, short columnIndex)
        {
            this.originRowIndex = rowIndex;
            this.originColumnIndex = columnIndex;
        }

        #endregion // ApplyTo

        #region ToString

        /// <summary>The formula's A1 text, starting with "=".</summary>
        public override string ToString()
        {
            return this.ToString(CellReferenceMode.A1, CultureInfo.InvariantCulture);
        }

        public string ToString(CellReferenceMode cellReferenceMode)
        {
            return this.ToString(cellReferenceMode, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The formula's text; R1C1 text writes relative references as offsets from the cell the
        /// formula is written for.
        /// </summary>
        public string ToString(CellReferenceMode cellReferenceMode, CultureInfo culture)
        {
            Formula owner = this.FormulaOwningTokensToEvaluate;
            Stack<string> operands = new Stack<string>();
            foreach (FormulaToken token in owner.postfixTokenList)
            {
                switch (token.Type)
                {
                    case FormulaTokenType.Operator:
                        if (token.IsUnary)
                        {
                            string operand = operands.Pop();
                            operands.Push(token.Text == "%" ? operand + "%" : token.Text + operand);
                        }
                        else
                        {
                            string right = operands.Pop();
                            operands.Push(operands.Pop() + token.Text + right);
                        }
                        break;

                    case FormulaTokenType.Parentheses:
                        operands.Push("(" + operands.Pop() + ")");
                        break;

                    case FormulaTokenType.Function:
                        string[] arguments = new string[token.ArgumentCount];
                        for (int i = arguments.Length - 1; i >= 0; i--)
                            arguments[i] = operands.Pop();
                        operands.Push(token.Text + "(" + string.Join(",", arguments) + ")");
                        break;

                    case FormulaTokenType.Reference:
                    case FormulaTokenType.Area:
                        operands.Push(owner.GetReferenceText((ReferenceToken)token, cellReferenceMode));
                        break;

                    default:
                        operands.Push(token.ToOperandString());
                        break;
                }
            }
            return "=" + (operands.Count > 0 ? operands.Pop() : string.Empty);
        }

        private string GetReferenceText(ReferenceToken token, CellReferenceMode cellReferenceMode)
        {
            string sheetName = token.WorksheetReference != null ? token.WorksheetReference.Name : token.SheetName;
            string text = CellAddress.GetSheetPrefix(sheetName)
                + CellAddress.GetCellReferenceString(token.Row, token.Column, token.ColumnAbsolute == false, token.RowAbsolute == false,
                    WorkbookFormat.Excel2007, this.originRowIndex, this.originColumnIndex, cellReferenceMode);

            if (token.IsArea)
            {
                text += ":" + CellAddress.GetCellReferenceString(token.Row2, token.Column2, token.Column2Absolute == false, token.Row2Absolute == false,
                    WorkbookFormat.Excel2007, this.originRowIndex, this.originColumnIndex, cellReferenceMode);
            }
            return text;
        }

        #endregion // ToString

        #region Clone

        internal abstract Formula Clone();

        private static FormulaToken[] CloneTokens(FormulaToken[] tokens)
        {
            FormulaToken[] copy = new FormulaToken[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
                copy[i] = tokens[i].Clone();
            return copy;
        }

        #endregion // Clone

        #region References

        /// <summary>
        /// Ties each reference that names a sheet to the workbook's sheet of that name; a name no
        /// sheet has any more gives #REF! when calculated.
        /// </summary>
        internal void ReconnectReferences(Workbook workbook)
        {
            foreach (FormulaToken token in this.postfixTokenList)
            {
                ReferenceToken reference = token as ReferenceToken;
                if (reference == null || reference.SheetName == null)
                    continue;

                string name = reference.WorksheetReference != null ? reference.WorksheetReference.Name : reference.SheetName;
                Worksheet worksheet = workbook != null && workbook.Worksheets.Exists(name) ? workbook.Worksheets[name] : null;

                // A sheet that was removed from the workbook keeps no reference to it.
                if (worksheet == null && reference.WorksheetReference != null && reference.WorksheetReference.Worksheet != null
                    && reference.WorksheetReference.Worksheet.Workbook == workbook)
                    worksheet = reference.WorksheetReference.Worksheet;

                reference.WorksheetReference = worksheet != null
                    ? (WorksheetReference)new WorksheetReferenceLocal(worksheet)
                    : new WorksheetReferenceSingleUnconnected(name);
            }
        }

        /// <summary>Lets go of the sheets the references were tied to; their names stay.</summary>
        internal void DisconnectReferences()
        {
            foreach (FormulaToken token in this.postfixTokenList)
            {
                ReferenceToken reference = token as ReferenceToken;
                if (reference != null && reference.WorksheetReference != null)
                {
                    reference.SheetName = reference.WorksheetReference.Name;
                    reference.WorksheetReference = null;
                }
            }
        }

        /// <summary>References to the renamed sheet take its new name.</summary>
        internal void OnSheetRenamed(Sheet sheet, string oldName)
        {
            foreach (FormulaToken token in this.postfixTokenList)
            {
                ReferenceToken reference = token as ReferenceToken;
                if (reference == null || reference.SheetName == null)
                    continue;

                if (reference.WorksheetReference != null && reference.WorksheetReference.Worksheet == sheet)
                    reference.SheetName = sheet.Name;
                else if (string.Equals(reference.SheetName, oldName, StringComparison.CurrentCultureIgnoreCase))
                    reference.SheetName = sheet.Name;
            }
        }

        /// <summary>The sheet a reference token points to: the one it names, or the formula's own.</summary>
        internal static Worksheet ResolveWorksheet(ReferenceToken reference, Worksheet formulaSheet)
        {
            if (reference.SheetName == null)
                return formulaSheet;

            if (reference.WorksheetReference != null)
                return reference.WorksheetReference.Worksheet;

            Workbook workbook = formulaSheet != null ? formulaSheet.Workbook : null;
            if (workbook != null && workbook.Worksheets.Exists(reference.SheetName))
                return workbook.Worksheets[reference.SheetName];

            return null;
        }

        /// <summary>True where a reference of the formula reads a cell of the region on the worksheet.</summary>
        internal bool IsReferencingAnythingInRegion(Workbook workbook, Worksheet worksheet, WorksheetRegionAddress regionAddress)
        {
            foreach (WorksheetRegionAddress address in this.GetAllReferencedRegions(workbook, worksheet))
            {
                if (address.IntersectsWith(regionAddress))
                    return true;
            }
            return false;
        }

        /// <summary>The regions on the worksheet that the formula's references read, in the order written.</summary>
        internal WorksheetRegionAddress[] GetAllReferencedRegions(Workbook workbook, Worksheet worksheet)
        {
            Worksheet formulaSheet = this.GetFormulaWorksheet();
            List<WorksheetRegionAddress> regions = new List<WorksheetRegionAddress>();
            foreach (FormulaToken token in this.FormulaOwningTokensToEvaluate.postfixTokenList)
            {
                ReferenceToken reference = token as ReferenceToken;
                if (reference == null)
                    continue;

                Worksheet referencedSheet = ResolveWorksheet(reference, formulaSheet);
                if (referencedSheet != worksheet && (reference.SheetName != null || formulaSheet != null))
                    continue;

                regions.Add(new WorksheetRegionAddress(reference.FirstRow, reference.LastRow, reference.FirstColumn, reference.LastColumn));
            }
            return regions.ToArray();
        }

        /// <summary>The worksheet the formula's references without a sheet name read.</summary>
        internal virtual Worksheet GetFormulaWorksheet()
        {
            return null;
        }

        /// <summary>
        /// Moves the references to cells that a shift on the worksheet moved; a reference to cells
        /// that were deleted becomes #REF!. Returns true when a reference changed.
        /// </summary>
        internal bool OnCellsShifted(Sheet formulaSheet, CellShiftOperation shiftOperation, ReferenceShiftType shiftType)
        {
            bool modified = false;
            Worksheet worksheet = formulaSheet as Worksheet;
            FormulaToken[] tokens = this.postfixTokenList;
            for (int i = 0; i < tokens.Length; i++)
            {
                ReferenceToken reference = tokens[i] as ReferenceToken;
                if (reference == null)
                    continue;

                if (ResolveWorksheet(reference, worksheet) != shiftOperation.Worksheet)
                    continue;

                WorksheetRegionAddress address = new WorksheetRegionAddress(reference.FirstRow, reference.LastRow, reference.FirstColumn, reference.LastColumn);
                ShiftAddressResult result = shiftOperation.ShiftRegionAddress(ref address, reference.IsArea == false);
                if (result.DidShift == false)
                    continue;

                modified = true;
                if (result.IsDeleted)
                {
                    tokens[i] = new FormulaToken { Type = FormulaTokenType.Error, Error = ExcelCalcErrorCode.Reference };
                    continue;
                }

                reference.Row = address.FirstRowIndex;
                reference.Column = address.FirstColumnIndex;
                if (reference.IsArea)
                {
                    reference.Row2 = address.LastRowIndex;
                    reference.Column2 = address.LastColumnIndex;
                }
            }

            // The formula's own cell moved with the shift where it lay in the moved block.
            if (worksheet == shiftOperation.Worksheet && shiftOperation.RowInstancesShift == false)
            {
                int originRow = this.originRowIndex;
                short originColumn = this.originColumnIndex;
                if (shiftOperation.ShiftCellAddress(ref originRow, ref originColumn).DidShift)
                    this.SetOrigin(originRow, originColumn);
            }

            return modified;
        }

        /// <summary>The shared formula becomes a formula of its cell alone.</summary>
        internal void ConvertToNonShared(Workbook workbook)
        {
            this.sharedGroupKey = null;
        }

        /// <summary>Refuses a formula that names cells past the limits of the format.</summary>
        internal void VerifyFormatLimits(WorkbookFormat format)
        {
            FormatLimitErrors limitErrors = new FormatLimitErrors();
            this.VerifyFormatLimits(limitErrors, format);
            if (limitErrors.HasErrors)
                throw new InvalidOperationException(limitErrors.GetErrorMessage());
        }

        internal void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat format)
        {
            int maxRow = Workbook.GetMaxRowCount(format) - 1;
            int maxColumn = Workbook.GetMaxColumnCount(format) - 1;
            foreach (FormulaToken token in this.postfixTokenList)
            {
                ReferenceToken reference = token as ReferenceToken;
                if (reference != null && (reference.LastRow > maxRow || reference.LastColumn > maxColumn))
                {
                    limitErrors.AddError(Utilities.GetString("LE_FormatLimitError_FormulaReference", this.ToString()));
                    return;
                }
            }
        }

        #endregion // References

        #region Calculate

        /// <summary>
        /// Calculates the formula for the target cell: references without a sheet name read the
        /// target's sheet, and relative references are read from the target as they were written
        /// from the formula's origin. A reference result is replaced by its value when
        /// resolveReferences is true.
        /// </summary>
        internal ExcelCalcValue Evaluate(Workbook workbook, Worksheet worksheet, int targetRowIndex, short targetColumnIndex, bool resolveReferences)
        {
            if (formulasInCalculation == null)
                formulasInCalculation = new HashSet<Formula>();

            // A formula that reaches itself again through its references gives 0 there, as Excel
            // does for a circular reference.
            if (formulasInCalculation.Add(this) == false)
                return new ExcelCalcValue(0d);

            try
            {
                ExcelCalcValue result = this.FormulaOwningTokensToEvaluate.EvaluateTokens(workbook, worksheet,
                    targetRowIndex - this.originRowIndex, targetColumnIndex - this.originColumnIndex);

                if (resolveReferences)
                    result = ResolveReference(result);

                return result;
            }
            finally
            {
                formulasInCalculation.Remove(this);
            }
        }

        private ExcelCalcValue EvaluateTokens(Workbook workbook, Worksheet worksheet, int rowOffset, int columnOffset)
        {
            ExcelCalcNumberStack stack = new ExcelCalcNumberStack(workbook, workbook != null ? workbook.CultureResolved : CultureInfo.CurrentCulture);

            foreach (FormulaToken token in this.postfixTokenList)
            {
                switch (token.Type)
                {
                    case FormulaTokenType.Number:
                        stack.Push(new ExcelCalcValue(token.Number));
                        break;
                    case FormulaTokenType.String:
                        stack.Push(new ExcelCalcValue(token.Text));
                        break;
                    case FormulaTokenType.Boolean:
                        stack.Push(new ExcelCalcValue(token.Boolean));
                        break;
                    case FormulaTokenType.Error:
                        stack.Push(new ExcelCalcValue(new ExcelCalcErrorValue(token.Error)));
                        break;
                    case FormulaTokenType.Reference:
                    case FormulaTokenType.Area:
                        stack.Push(GetReferenceValue((ReferenceToken)token, worksheet, rowOffset, columnOffset));
                        break;
                    case FormulaTokenType.Parentheses:
                        break;
                    case FormulaTokenType.Operator:
                        if (token.IsUnary)
                            stack.Push(EvaluateUnary(token.Text, ResolveReference(stack.Pop())));
                        else
                        {
                            ExcelCalcValue right = ResolveReference(stack.Pop());
                            stack.Push(EvaluateBinary(token.Text, ResolveReference(stack.Pop()), right));
                        }
                        break;
                    case FormulaTokenType.Function:
                        EvaluateFunction(token, stack);
                        break;
                }
            }
            return stack.Count > 0 ? stack.Pop() : new ExcelCalcValue();
        }

        // The reference to the cell or region a token reads, for the target cell.
        private static ExcelCalcValue GetReferenceValue(ReferenceToken token, Worksheet worksheet, int rowOffset, int columnOffset)
        {
            Worksheet sheet = ResolveWorksheet(token, worksheet);
            if (sheet == null || sheet.Workbook == null)
                return new ExcelCalcValue(ExcelCalcErrorValue.ReferenceError);

            int row = token.RowAbsolute ? token.Row : token.Row + rowOffset;
            int column = token.ColumnAbsolute ? token.Column : token.Column + columnOffset;
            int maxRow = sheet.Rows.MaxCount - 1;
            int maxColumn = sheet.Columns.MaxCount - 1;

            if (token.IsArea == false)
            {
                if (row < 0 || column < 0 || row > maxRow || column > maxColumn)
                    return new ExcelCalcValue(ExcelCalcErrorValue.ReferenceError);

                return new ExcelCalcValue(GetCellReference(sheet, row, (short)column));
            }

            int row2 = token.Row2Absolute ? token.Row2 : token.Row2 + rowOffset;
            int column2 = token.Column2Absolute ? token.Column2 : token.Column2 + columnOffset;
            int firstRow = Math.Min(row, row2), lastRow = Math.Max(row, row2);
            int firstColumn = Math.Min(column, column2), lastColumn = Math.Max(column, column2);
            if (firstRow < 0 || firstColumn < 0 || lastRow > maxRow || lastColumn > maxColumn)
                return new ExcelCalcValue(ExcelCalcErrorValue.ReferenceError);

            return new ExcelCalcValue(new RegionCalcReference(sheet.GetCachedRegion(firstRow, firstColumn, lastRow, lastColumn)));
        }

        /// <summary>The reference of a cell: the one that holds its formula, or a passing one.</summary>
        internal static RefBase GetCellReference(Worksheet sheet, int rowIndex, short columnIndex)
        {
            WorksheetRow row = sheet.Rows.GetIfCreated(rowIndex);
            if (row != null)
            {
                CellCalcReference cellReference = row.TryGetCellCalcReference(columnIndex, false);
                if (cellReference != null)
                    return cellReference;
            }

            return new TempCellCalcReference(true, sheet, new WorksheetCellAddress(rowIndex, columnIndex));
        }

        /// <summary>A cell reference gives the cell's value and a region reference the array of its values.</summary>
        internal static ExcelCalcValue ResolveReference(ExcelCalcValue value)
        {
            if (value.IsReference == false)
                return value;

            IExcelCalcReference reference = value.ToReference();
            ExcelCalcValue resolved = reference.Value;
            return resolved.IsReference ? ResolveReference(resolved) : resolved;
        }

        private static ExcelCalcValue EvaluateUnary(string op, ExcelCalcValue operand)
        {
            if (operand.IsError)
                return operand;

            double number;
            if (operand.IsArray || !operand.ToDouble(out number))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

            switch (op)
            {
                case "-": return new ExcelCalcValue(-number);
                case "%": return new ExcelCalcValue(number / 100);
                default: return new ExcelCalcValue(number);
            }
        }

        /// <summary>Applies a binary operator, such as "+", "&amp;" or "&lt;=", to two values.</summary>
        internal static ExcelCalcValue EvaluateBinary(string op, ExcelCalcValue left, ExcelCalcValue right)
        {
            if (left.IsArray || right.IsArray)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
            if (left.IsError)
                return left;
            if (right.IsError)
                return right;

            if (op == "&")
                return new ExcelCalcValue(TextOf(left) + TextOf(right));

            switch (op)
            {
                case "=": return new ExcelCalcValue(Compare(left, right) == 0);
                case "<>": return new ExcelCalcValue(Compare(left, right) != 0);
                case "<": return new ExcelCalcValue(Compare(left, right) < 0);
                case "<=": return new ExcelCalcValue(Compare(left, right) <= 0);
                case ">": return new ExcelCalcValue(Compare(left, right) > 0);
                case ">=": return new ExcelCalcValue(Compare(left, right) >= 0);
            }

            double x, y;
            if (!left.ToDouble(out x) || !right.ToDouble(out y))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

            double result;
            switch (op)
            {
                case "+": result = x + y; break;
                case "-": result = x - y; break;
                case "*": result = x * y; break;
                case "/":
                    if (y == 0)
                        return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));
                    result = x / y;
                    break;
                default: result = Math.Pow(x, y); break;
            }

            if (double.IsNaN(result) || double.IsInfinity(result))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            return new ExcelCalcValue(result);
        }

        private static string TextOf(ExcelCalcValue value)
        {
            if (value.Value is double)
                return ((double)value.Value).ToString("G15", value.Culture);
            return value.ToString();
        }

        // Excel orders numbers before text before booleans; text compares without case. An empty
        // cell compares as 0, as "" or as FALSE, matching the other side.
        private static int Compare(ExcelCalcValue left, ExcelCalcValue right)
        {
            object x = left.IsNull ? EmptyLike(right.Value) : left.Value;
            object y = right.IsNull ? EmptyLike(left.Value) : right.Value;

            int rankX = Rank(x), rankY = Rank(y);
            if (rankX != rankY)
                return rankX.CompareTo(rankY);

            if (x is string)
                return string.Compare((string)x, (string)y, left.Culture, CompareOptions.IgnoreCase);
            if (x is bool)
                return ((bool)x).CompareTo((bool)y);

            double a, b;
            new ExcelCalcValue(x).ToDouble(out a);
            new ExcelCalcValue(y).ToDouble(out b);
            return a.CompareTo(b);
        }

        private static object EmptyLike(object other)
        {
            if (other is string)
                return string.Empty;
            if (other is bool)
                return false;
            return 0d;
        }

        private static int Rank(object value)
        {
            return value is string ? 1 : value is bool ? 2 : 0;
        }

        private static void EvaluateFunction(FormulaToken token, ExcelCalcNumberStack stack)
        {
            ExcelCalcFunction function = BuiltInFunctions.GetFunction(token.Text);
            if (function == null)
            {
                for (int i = 0; i < token.ArgumentCount; i++)
                    stack.Pop();
                stack.Push(new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Name)));
                return;
            }

            // A cell reference gives the function the cell's value and a region reference the
            // array of its values: a function that reads an argument as one value (such as FACT)
            // gets #VALUE! for an array, one that reads it as a range (such as PROB) its items.
            ExcelCalcValue[] arguments = new ExcelCalcValue[token.ArgumentCount];
            for (int i = arguments.Length - 1; i >= 0; i--)
                arguments[i] = ResolveReference(stack.Pop());
            foreach (ExcelCalcValue argument in arguments)
                stack.Push(argument);

            function.PerformEvaluation(stack, token.ArgumentCount);
        }

        #endregion // Calculate

        #region Parser

        // Reads formula text into postfix tokens by precedence climbing. From loosest to tightest:
        // comparisons, &, + -, * /, ^, %, unary + -, then operands and parentheses.
        private sealed class Parser
        {
            private static readonly string[][] BinaryLevels =
            {
                new[] { "<=", ">=", "<>", "=", "<", ">" },
                new[] { "&" },
                new[] { "+", "-" },
                new[] { "*", "/" },
                new[] { "^" },
            };

            private readonly string text;
            private readonly List<FormulaToken> output = new List<FormulaToken>();
            private int position;

            internal Parser(string text, int position)
            {
                this.text = text;
                this.position = position;
            }

            internal List<FormulaToken> ParseFormula()
            {
                this.ParseBinary(0);
                this.SkipSpaces();
                if (this.position < this.text.Length)
                    throw this.Error("LE_FormulaParseException_UnexpectedCharacter");
                return this.output;
            }

            private void ParseBinary(int level)
            {
                if (level == BinaryLevels.Length)
                {
                    this.ParsePercent();
                    return;
                }

                this.ParseBinary(level + 1);
                while (true)
                {
                    this.SkipSpaces();
                    string op = null;
                    foreach (string candidate in BinaryLevels[level])
                    {
                        if (string.CompareOrdinal(this.text, this.position, candidate, 0, candidate.Length) == 0)
                        {
                            op = candidate;
                            break;
                        }
                    }
                    if (op == null)
                        return;

                    this.position += op.Length;
                    this.ParseBinary(level + 1);
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Operator, Text = op });
                }
            }

            private void ParsePercent()
            {
                this.ParseUnary();
                this.SkipSpaces();
                while (this.Peek() == '%')
                {
                    this.position++;
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Operator, Text = "%", IsUnary = true });
                    this.SkipSpaces();
                }
            }

            private void ParseUnary()
            {
                this.SkipSpaces();
                char c = this.Peek();
                if (c == '-' || c == '+')
                {
                    this.position++;
                    this.ParseUnary();
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Operator, Text = c.ToString(), IsUnary = true });
                    return;
                }
                this.ParseOperand();
            }

            private void ParseOperand()
            {
                this.SkipSpaces();
                char c = this.Peek();
                if (c == '(')
                {
                    this.position++;
                    this.ParseBinary(0);
                    this.Expect(')');
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Parentheses });
                    return;
                }
                if (c == '"')
                {
                    this.output.Add(new StrToken(this.ReadQuoted('"')));
                    return;
                }
                if (char.IsDigit(c) || c == '.')
                {
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Number, Number = this.ReadNumber() });
                    return;
                }
                if (c == '#')
                {
                    for (int i = 0; i < FormulaToken.ErrorTexts.Length; i++)
                    {
                        string error = FormulaToken.ErrorTexts[i];
                        if (string.Compare(this.text, this.position, error, 0, error.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            this.position += error.Length;
                            this.output.Add(new FormulaToken { Type = FormulaTokenType.Error, Error = (ExcelCalcErrorCode)i });
                            return;
                        }
                    }
                    throw this.Error("LE_FormulaParseException_UnknownError");
                }

                string sheetName = null;
                if (c == '\'')
                {
                    sheetName = this.ReadQuoted('\'');
                    this.Expect('!');
                }

                string word = this.ReadWord();
                if (word.Length == 0)
                    throw this.Error("LE_FormulaParseException_MissingOperand");

                if (sheetName == null && this.Peek() == '!')
                {
                    this.position++;
                    sheetName = word;
                    word = this.ReadWord();
                }

                if (sheetName == null && this.Peek() == '(')
                {
                    this.position++;
                    this.ParseArguments(word);
                    return;
                }

                if (sheetName == null && (word.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || word.Equals("FALSE", StringComparison.OrdinalIgnoreCase)))
                {
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Boolean, Boolean = word.Equals("TRUE", StringComparison.OrdinalIgnoreCase) });
                    return;
                }

                int row;
                short column;
                bool rowAbsolute, columnAbsolute;
                if (!ReadCell(word, out row, out column, out rowAbsolute, out columnAbsolute))
                    throw this.Error("LE_FormulaParseException_InvalidReference");

                bool isArea = this.Peek() == ':';
                ReferenceToken reference = FormulaToken.CreateReference(isArea ? FormulaTokenType.Area : FormulaTokenType.Reference, sheetName);
                reference.Row = row;
                reference.Column = column;
                reference.RowAbsolute = rowAbsolute;
                reference.ColumnAbsolute = columnAbsolute;

                if (isArea)
                {
                    this.position++;
                    if (!ReadCell(this.ReadWord(), out reference.Row2, out reference.Column2, out reference.Row2Absolute, out reference.Column2Absolute))
                        throw this.Error("LE_FormulaParseException_InvalidReference");
                }
                this.output.Add(reference);
            }

            private void ParseArguments(string name)
            {
                int count = 0;
                this.SkipSpaces();
                if (this.Peek() == ')')
                {
                    this.position++;
                }
                else
                {
                    while (true)
                    {
                        this.ParseBinary(0);
                        count++;
                        this.SkipSpaces();
                        if (this.Peek() == ',')
                        {
                            this.position++;
                            continue;
                        }
                        this.Expect(')');
                        break;
                    }
                }
                this.output.Add(new FormulaToken { Type = FormulaTokenType.Function, Text = name.ToUpperInvariant(), ArgumentCount = count });
            }

            private static bool ReadCell(string word, out int row, out short column, out bool rowAbsolute, out bool columnAbsolute)
            {
                rowAbsolute = columnAbsolute = false;
                if (!Utilities.TryParseCellAddress(word, out row, out column))
                    return false;

                columnAbsolute = word.StartsWith("$", StringComparison.Ordinal);
                rowAbsolute = word.IndexOf('$', 1) > 0;
                return true;
            }

            private string ReadWord()
            {
                int start = this.position;
                while (this.position < this.text.Length)
                {
                    char c = this.text[this.position];
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '$')
                        break;
                    this.position++;
                }
                return this.text.Substring(start, this.position - start);
            }

            private double ReadNumber()
            {
                int start = this.position;
                while (this.position < this.text.Length && (char.IsDigit(this.text[this.position]) || this.text[this.position] == '.'))
                    this.position++;

                if (this.position < this.text.Length && (this.text[this.position] == 'E' || this.text[this.position] == 'e'))
                {
                    this.position++;
                    if (this.Peek() == '+' || this.Peek() == '-')
                        this.position++;
                    while (this.position < this.text.Length && char.IsDigit(this.text[this.position]))
                        this.position++;
                }

                double number;
                if (!double.TryParse(this.text.Substring(start, this.position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw this.Error("LE_FormulaParseException_InvalidNumber");
                return number;
            }

            // Reads text between quotes, where a doubled quote stands for one.
            private string ReadQuoted(char quote)
            {
                StringBuilder result = new StringBuilder();
                this.position++;
                while (true)
                {
                    if (this.position >= this.text.Length)
                        throw this.Error("LE_FormulaParseException_UnterminatedString");

                    char c = this.text[this.position++];
                    if (c == quote)
                    {
                        if (this.Peek() != quote)
                            return result.ToString();
                        this.position++;
                    }
                    result.Append(c);
                }
            }

            private void Expect(char c)
            {
                this.SkipSpaces();
                if (this.Peek() != c)
                    throw this.Error("LE_FormulaParseException_Expected");
                this.position++;
            }

            private char Peek()
            {
                return this.position < this.text.Length ? this.text[this.position] : '\0';
            }

            private void SkipSpaces()
            {
                while (this.position < this.text.Length && char.IsWhiteSpace(this.text[this.position]))
                    this.position++;
            }

            private FormulaParseException Error(string key)
            {
                return new FormulaParseException(this.text, this.position, Utilities.GetString(key));
            }
        }

        #endregion // Parser
    }

    /// <summary>How the references of a formula follow cells that move.</summary>
    /// <summary>How a formula read from a file is put in a cell.</summary>
    [Flags]
    internal enum ApplyFormulaFlags
    {
        None = 0,
    }

    internal enum ReferenceShiftType
    {
        /// <summary>A reference keeps pointing at the cells it named, wherever they move.</summary>
        MaintainReference,
    }

    /// <summary>Formula text that can't be parsed; tells where the parser stopped.</summary>
    public class FormulaParseException : FormatException
    {
        private readonly string formulaValue;
        private readonly int charIndexOfError;

        public FormulaParseException(string formulaValue, int charIndexOfError, string message)
            : base(message)
        {
            this.formulaValue = formulaValue;
            this.charIndexOfError = charIndexOfError;
        }

        public FormulaParseException(string message)
            : this(null, -1, message)
        {
        }

        public string FormulaValue { get { return this.formulaValue; } }

        public int CharIndexOfError { get { return this.charIndexOfError; } }
    }
}

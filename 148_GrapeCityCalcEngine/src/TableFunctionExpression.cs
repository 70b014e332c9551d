/*
 * Evaluates TABLE(row input, column input) data-table cells. For each result cell it injects the
 * value above that cell's column in the header row and/or the value left of its row in the left
 * column into the input cells. It then evaluates the table's formula cell and hands the injection
 * back with Reject. Evaluation runs from EvaluateCore through the base class into
 * EvaluateAsMultiCells and TryEvaluateDataTable, which does the Inject, GetValue,
 * GetDataTableValue and Reject steps against an ICalcWorksheet. In rebuild mode it also records
 * header, corner and input cells as precedents. Two cached cell references keep an input cell's
 * position after its argument becomes a CalcError, and clones and row/column edits pass them on.
 */
using System;
using System.Linq;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Holds exactly two arguments: the first is the row input cell and the second the column input
    /// cell. Either may be absent, and a present one may have become an error expression.
    /// </summary>
    internal sealed class TableFunctionExpression : TwoArgumentsFunctionExpression
    {
        #region Fields
        /// <summary>
        /// Shared descriptor created once by the static constructor: built-in TABLE, minimum and
        /// maximum argument count both 2, flagged as a single-cell formula.
        /// </summary>
        internal static Function TABLE_FUNCTION;
        /// <summary>
        /// Fallback position of the first input cell. Cell1 returns it only while FirstArgument is
        /// a CalcError, so the input cell is still known after its reference was lost.
        /// </summary>
        private CellReference _cell1;
        private CellReference _cell2;
        #endregion
        #region Constructors
        static TableFunctionExpression()
        {
            TABLE_FUNCTION = new Function(BuiltinFunction.TABLE, "TABLE", 2, 2, ExpressionFlags.IsSingleCellFormula);
        }

        public TableFunctionExpression(Expression[] args)
            : base(TABLE_FUNCTION, args)
        {
            UpdateCells();
        }

        public TableFunctionExpression(Expression firstArg, Expression secondArg)
            : base(TABLE_FUNCTION, firstArg, secondArg)
        {
            UpdateCells();
        }

        /// <summary>
        /// Called from both constructors. A new instance has unset fields, so an argument that is
        /// already a CalcError leaves its field unset; a cell-reference argument is resolved
        /// against origin 0,0. Any other argument yields CellReference.EmptyInternal.
        /// </summary>
        private void UpdateCells()
        {
            _cell1 = Cell1(0, 0);
            _cell2 = Cell2(0, 0);
        }

        /// <summary>
        /// Overwrites a cached cell only when the matching argument is a CalcError. That way a
        /// clone or an adjusted copy keeps the last known input position, while a live reference
        /// stays authoritative.
        /// </summary>
        private void UpdateCells(CellReference cell1, CellReference cell2)
        {
            if (this.FirstArgument._exprType == ExpressionTypes.CalcError)
            {
                _cell1 = cell1;
            }
            if (this.SecondArgument._exprType == ExpressionTypes.CalcError)
            {
                _cell2 = cell2;
            }
        }

        /// <summary>
        /// Reuses the same argument expressions without deep-copying them, then carries the cached
        /// fallback cells over to the new instance.
        /// </summary>
        protected internal override Expression Clone(FormulaEngine engine)
        {
            TableFunctionExpression clone = new TableFunctionExpression(this.FirstArgument, this.SecondArgument);
            clone.UpdateCells(_cell1, _cell2);
            return clone;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            TableFunctionExpression clone = new TableFunctionExpression(this.FirstArgument.CloneDeeply(engine), this.SecondArgument.CloneDeeply(engine));
            clone.UpdateCells(_cell1, _cell2);
            return clone;
        }
        #endregion
        #region Properties
        /// <summary>
        /// True when the first argument's expression type differs from the enum default, which the
        /// class treats as "a row input cell was supplied".
        /// </summary>
        public bool DataTableRow
        {
            get
            {
                return FirstArgument._exprType != default(ExpressionTypes);
            }
        }

        /// <summary>
        /// Same test as DataTableRow, applied to the second argument, meaning a column input cell
        /// was supplied.
        /// </summary>
        public bool DataTableColumn
        {
            get
            {
                return SecondArgument._exprType != default(ExpressionTypes);
            }
        }

        #endregion
        #region Methods
        public CellReference GetCell(EvaluationContext context, Expression expr)
        {
            return GetCell(expr, context._contextRow, context._contextColumn);
        }

        /// <summary>
        /// Reads the fallback field only for an error argument. Otherwise it resolves the reference
        /// against the context's current row and column.
        /// </summary>
        public CellReference Cell1(EvaluationContext context)
        {
            if (this.FirstArgument._exprType == ExpressionTypes.CalcError)
            {
                return _cell1;
            }

            return GetCell(context, this.FirstArgument);
        }

        public CellReference Cell2(EvaluationContext context)
        {
            if (this.SecondArgument._exprType == ExpressionTypes.CalcError)
            {
                return _cell2;
            }

            return GetCell(context, this.SecondArgument);
        }

        /// <summary>
        /// Only a plain cell-reference expression resolves, made relative to the given row and
        /// column. Ranges, names and every other expression give CellReference.EmptyInternal.
        /// </summary>
        public CellReference GetCell(Expression expr, int contextRow, int contextColumn)
        {
            if (expr._exprType == ExpressionTypes.CellReference)
            {
                return ((CellReferenceExpression)expr).ConstantValue.ToRelative(contextRow, contextColumn);
            }

            return CellReference.EmptyInternal;
        }

        public CellReference Cell1(int contextRow, int contextColumn)
        {
            if (this.FirstArgument._exprType == ExpressionTypes.CalcError)
            {
                return _cell1;
            }

            return GetCell(FirstArgument, contextRow, contextColumn);
        }

        public CellReference Cell2(int contextRow, int contextColumn)
        {
            if (this.SecondArgument._exprType == ExpressionTypes.CalcError)
            {
                return _cell2;
            }

            return GetCell(SecondArgument, contextRow, contextColumn);
        }

        /// <summary>
        /// Rebuild pass: evaluates the same way and also registers precedents so the dependency
        /// graph learns which cells this table cell reads.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false, allowSpilling);
        }

        /// <summary>
        /// Here num and num2 are this cell's row and column shifted by the array offsets. Row and
        /// column minus 1 address the header row above and the header column to the left.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild, bool allowSpilling = true)
        {
            int contextRow = context._contextRow;
            int contextColumn = context._contextColumn;
            int num = contextRow + context._arrayRowOffset;
            int num2 = contextColumn + context._arrayColumnOffset;
            IReferenceSource contextRefSource = context._contextRefSource;
            // The flag is set only around the base evaluation and then put back to its saved
            // value. A data-table cell nested inside another evaluation therefore does not leave
            // the flag on for the caller.
            bool isCalculatingDataTableCell = context._isCalculatingDataTableCell;
            context._isCalculatingDataTableCell = true;
            base.EvaluateCore(context, result, allowSpilling);
            context._isCalculatingDataTableCell = isCalculatingDataTableCell;
            if (rebuild)
            {
                // With both inputs present, the DataTable-flagged precedent is the corner cell one
                // row up and one column left of the context cell. For example, context (5,3) gives
                // corner (4,2), plus left header (5+rowOffset,2), top header (4,3+colOffset) and
                // both input cells.
                if (this.DataTableRow)
                {
                    this.AppendInputCellPrecedent(context, _cell1);
                    if (this.DataTableColumn)
                    {
                        context.AppendCellPrecedent(contextRefSource, contextRow - 1, contextColumn - 1, PrecedentFlags.DataTable);
                        context.AppendCellPrecedent(contextRefSource, num, contextColumn - 1);
                        context.AppendCellPrecedent(contextRefSource, contextRow - 1, num2);
                        this.AppendInputCellPrecedent(context, _cell2);
                        return;
                    }
                    // Row input only: the flagged precedent is the left-column cell on this row,
                    // matching the formula cell GetCalculationCell picks for this case. The
                    // top-row cell is appended without that flag.
                    context.AppendCellPrecedent(contextRefSource, num, contextColumn - 1, PrecedentFlags.DataTable);
                    context.AppendCellPrecedent(contextRefSource, contextRow - 1, num2);
                    return;
                }
                else
                {
                    // Column input only: the flagged precedent is the top-row cell above this
                    // column, and the left-column cell is appended as a plain precedent.
                    context.AppendCellPrecedent(contextRefSource, contextRow - 1, num2, PrecedentFlags.DataTable);
                    context.AppendCellPrecedent(contextRefSource, num, contextColumn - 1);
                    this.AppendInputCellPrecedent(context, _cell2);
                }
            }
        }

        /// <summary>
        /// The cached reference is made relative to the current context cell. It is marked
        /// Adjustable and AffectNoData, which separates an input cell from the table's data
        /// precedents.
        /// </summary>
        private void AppendInputCellPrecedent(EvaluationContext context, CellReference cell)
        {
            cell = cell.ToRelative(context._contextRow, context._contextColumn);
            context.AppendCellPrecedent(context._contextRefSource, cell._row, cell._column, PrecedentFlags.Adjustable | PrecedentFlags.AffectNoData);
        }

        /// <summary>
        /// Routes the CellValue overload through the Value overload using a temporary value from
        /// the context, then copies the outcome into result.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            Value value = context.AllocValue();
            this.EvaluateAsMultiCells(context, operand1, operand2, value);
            value.AssignValue(context, ref result);
        }

        /// <summary>
        /// Returns the cell whose formula the table evaluates, or EmptyInternal if a supplied input
        /// argument is an error. Context (5,3) with no offsets gives (4,2) for both inputs, (5,2)
        /// for row input only, and (4,3) for column input only.
        /// </summary>
        internal CellReference GetCalculationCell(EvaluationContext context)
        {
            bool dataTableRow = this.DataTableRow;
            bool dataTableColumn = this.DataTableColumn;
            if (dataTableRow && this.FirstArgument._exprType == ExpressionTypes.CalcError)
            {
                return CellReference.EmptyInternal;
            }
            if (dataTableColumn && this.SecondArgument._exprType == ExpressionTypes.CalcError)
            {
                return CellReference.EmptyInternal;
            }
            int row;
            int column;
            if (dataTableRow)
            {
                if (dataTableColumn)
                {
                    row = context._contextRow - 1;
                    column = context._contextColumn - 1;
                }
                else
                {
                    row = context._contextRow + context._arrayRowOffset;
                    column = context._contextColumn - 1;
                }
            }
            else
            {
                row = context._contextRow - 1;
                column = context._contextColumn + context._arrayColumnOffset;
            }
            return new CellReference(row, column);
        }

        /// <summary>
        /// Only a worksheet context can be evaluated as a data table. Any other source, or a failed
        /// attempt, leaves CalcError.Reference in the context.
        /// </summary>
        protected override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, Value result)
        {
            if (context._contextRefSource is ICalcWorksheet calcWorksheet && this.TryEvaluateDataTable(context, calcWorksheet, operand1, operand2, result))
            {
                return;
            }
            context.Error = CalcError.Reference;
        }

        private bool TryEvaluateDataTable(EvaluationContext context, ICalcWorksheet calcWorksheet, Value operand1, Value operand2, Value result)
        {
            // 表機能は何かのセルを参照している必要がある
            bool dataTableRow = this.DataTableRow;
            bool dataTableColumn = this.DataTableColumn;

            // num3/num4 are this cell shifted by the array offsets, and num/num2 are then moved to
            // the header row above and the header column to the left. With context (5,3) and zero
            // offsets: num=4, num2=2, num3=5, num4=3.
            int num = context._contextRow;
            int num2 = context._contextColumn;
            int num3 = num + context._arrayRowOffset;
            int num4 = num2 + context._arrayColumnOffset;
            num--;
            num2--;
            int row;
            int column;
            // A supplied input argument whose evaluated operand is an error aborts the evaluation.
            // An absent argument is passed to Inject as position -1,-1.
            if (dataTableRow)
            {
                if (operand1._valueType == ValueType.Error)
                {
                    return false;
                }

                row = operand1._row;
                column = operand1._column;
            }
            else
            {
                row = (column = -1);
            }
            int row2;
            int column2;
            if (dataTableColumn)
            {
                if (operand2._valueType == ValueType.Error)
                {
                    return false;
                }

                row2 = operand2._row;
                column2 = operand2._column;
            }
            else
            {
                row2 = (column2 = -1);
            }
            // Inject yields one injected value per input position. If a supplied input produced no
            // injected value, whatever was produced is handed back through Reject before failing.
            calcWorksheet.Inject(row, column, row2, column2, out InjectedValue injectedValue, out InjectedValue injectedValue2);
            if ((dataTableRow && injectedValue == null) || (dataTableColumn && injectedValue2 == null))
            {
                calcWorksheet.Reject(injectedValue, injectedValue2);
                return false;
            }
            // The row input takes the value in the header row above this column (num, num4), and
            // the column input takes the value in the left column on this row (num3, num2).
            if (injectedValue != null)
            {
                context.GetValue(calcWorksheet, num, num4, injectedValue);
            }
            if (injectedValue2 != null)
            {
                context.GetValue(calcWorksheet, num3, num2, injectedValue2);
            }
            // Reuses num3/num4 as the formula cell, mirroring GetCalculationCell: the corner
            // (num,num2) for both inputs, (num3,num2) for row input only, (num,num4) for column
            // input only.
            if (dataTableRow)
            {
                if (dataTableColumn)
                {
                    num3 = num;
                    num4 = num2;
                }
                else
                {
                    num4 = num2;
                }
            }
            else
            {
                num3 = num;
            }
            context.GetDataTableValue(calcWorksheet, num3, num4, result, dataTableRow, dataTableColumn);
            ValueType valueType = result._valueType;
            // Depends on reference kinds lying between SourceReference and RangeReference in the
            // ValueType order. A reference into a worksheet is dereferenced to a single value or a
            // values array, and any other reference becomes #REF.
            if (valueType >= ValueType.SourceReference)
            {
                if (valueType <= ValueType.RangeReference && result.GetReferenceSource(context, 0) is ICalcWorksheet calcWorksheet2)
                {
                    RangeReference accessibleReference = result.GetAccessibleReference(context);
                    if (accessibleReference.IsOneCell())
                    {
                        context.GetValue(calcWorksheet2, accessibleReference.Row, accessibleReference.Column, result);
                    }
                    else
                    {
                        ArrayConstants valuesArray = result.CreateValuesArray(accessibleReference.RowCount, accessibleReference.ColumnCount);
                        context.GetValues(calcWorksheet2, ref accessibleReference, valuesArray);
                        result.SetValue(valuesArray);
                    }
                }
                else
                {
                    result.SetValue(CalcError.Ref);
                }
            }
            // A values array must fit a spill area starting at the formula cell chosen above. For
            // example, a 2x3 array at (4,2) checks (4,2) through (5,4) and otherwise becomes a
            // spill error.
            if (result._valueType == ValueType.ValuesArray)
            {
                ArrayConstants valuesArray2 = result.GetValuesArray();
                if (!calcWorksheet.IsSpillable(num3, num4, num3 + valuesArray2._rowCount - 1, num4 + valuesArray2._columnCount - 1))
                {
                    result.SetValue(CalcError.Spill);
                }
            }
            // The injection is always released on the success path too, so input cells do not keep
            // the substituted header values after this cell.
            calcWorksheet.Reject(injectedValue, injectedValue2);
            return true;
        }

        /// <summary>
        /// Factory override so base-class copies with new arguments stay TableFunctionExpression
        /// and run UpdateCells.
        /// </summary>
        private protected override FunctionExpression Duplicate(FormulaEngine engine, Expression[] arguments)
        {
            return new TableFunctionExpression(arguments);
        }

        private protected override Expression Create(FormulaEngine engine, Expression firstArg, Expression secondArg)
        {
            return new TableFunctionExpression(firstArg, secondArg);
        }

        /// <summary>
        /// Input positions are resolved before the base adjusts arguments. If a returned copy has
        /// an argument that turned into a CalcError, the copy remembers where that input was.
        /// </summary>
        internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
        {
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            CellReference cell = Cell1(contextRow, contextColumn);
            CellReference cell2 = Cell2(contextRow, contextColumn);
            Expression expression = base.RemoveRows(ref adjustData);
            if (expression != this)
            {
                ((TableFunctionExpression)expression).UpdateCells(cell, cell2);
            }

            return expression;
        }

        /// <summary>
        /// Same capture-then-forward pattern as RemoveRows, applied to column deletion.
        /// </summary>
        internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
        {
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            CellReference cell = Cell1(contextRow, contextColumn);
            CellReference cell2 = Cell2(contextRow, contextColumn);
            Expression expression = base.RemoveColumns(ref adjustData);
            if (expression != this)
            {
                ((TableFunctionExpression)expression).UpdateCells(cell, cell2);
            }

            return expression;
        }

        /// <summary>
        /// Same pattern for row insertion, so a copy whose argument became an error still has the
        /// prior input position.
        /// </summary>
        internal override Expression InsertRows(ref AdjustExpressionData adjustData)
        {
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            CellReference cell = Cell1(contextRow, contextColumn);
            CellReference cell2 = Cell2(contextRow, contextColumn);
            Expression expression = base.InsertRows(ref adjustData);
            if (expression != this)
            {
                ((TableFunctionExpression)expression).UpdateCells(cell, cell2);
            }

            return expression;
        }

        /// <summary>
        /// Same pattern for column insertion.
        /// </summary>
        internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
        {
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            CellReference cell = Cell1(contextRow, contextColumn);
            CellReference cell2 = Cell2(contextRow, contextColumn);
            Expression expression = base.InsertColumns(ref adjustData);
            if (expression != this)
            {
                ((TableFunctionExpression)expression).UpdateCells(cell, cell2);
            }

            return expression;
        }

        /// <summary>
        /// On a changed copy, a sheet-qualified input that does not point at the context sheet is
        /// replaced with #REF before the cached cells are forwarded. An unchanged move returns this
        /// instance as is.
        /// </summary>
        internal override Expression Move(ref AdjustExpressionData adjustData)
        {
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            CellReference cell = Cell1(contextRow, contextColumn);
            CellReference cell2 = Cell2(contextRow, contextColumn);
            Expression expression = base.Move(ref adjustData);
            if (expression != this)
            {
                TableFunctionExpression tableFunctionExpression = (TableFunctionExpression)expression;
                IReferenceSource contextSource = adjustData.ContextSource;
                if (!IsValidArgumentExpr(tableFunctionExpression.FirstArgument, contextSource))
                {
                    tableFunctionExpression.SetExpression(0, ErrorExpression.Get(CalcError.Ref));
                }

                if (!IsValidArgumentExpr(tableFunctionExpression.SecondArgument, contextSource))
                {
                    tableFunctionExpression.SetExpression(1, ErrorExpression.Get(CalcError.Ref));
                }

                tableFunctionExpression.UpdateCells(cell, cell2);
                return tableFunctionExpression;
            }

            return this;
        }

        /// <summary>
        /// Only a SourceOperator expression that lacks a reference to the given source is rejected.
        /// Plain cell references, errors and every other kind pass.
        /// </summary>
        private bool IsValidArgumentExpr(Expression expr, IReferenceSource source)
        {
            if (expr._exprType == ExpressionTypes.SourceOperator && !expr.ContainsSheetReference(source))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A1 mode or required full syntax uses the base text. Otherwise the R1C1 text is built by
        /// hand from each argument's absolute position.
        /// </summary>
        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (engine._isA1Reference || engine.IsRequiredFullSyntax)
            {
                base.Unparse(engine, sb);
                return;
            }

            sb.Append("TABLE(");
            UnparseR1C1Cell(engine, sb, FirstArgument);
            sb.Append(engine._listSeparator);
            UnparseR1C1Cell(engine, sb, SecondArgument);
            sb.Append(")");
        }

        /// <summary>
        /// Writes nothing for an argument that is not a plain cell reference, so a missing or error
        /// input leaves its slot empty inside TABLE(...).
        /// </summary>
        private void UnparseR1C1Cell(FormulaEngine engine, StringBuilder sb, Expression expression)
        {
            if (expression._exprType == ExpressionTypes.CellReference)
            {
                CellReference cellReference = ((CellReferenceExpression)expression).ConstantValue.ToAbsolute(engine.ContextRow, engine.ContextColumn);
                FormulaEngine.UnparseR1C1Reference(ref cellReference, sb);
            }
        }
        #endregion
    }
}

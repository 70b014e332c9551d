/*
 * Represents a data table as an array formula whose inner expression is a two-argument table
 * function. The row input cell goes first and the column input cell second; the unused slot holds
 * an empty expression, and a deleted input cell becomes a reference error. The flag-based
 * constructor builds that inner expression from FormulaFlags, and GetFormulaFlags derives flags
 * back from an existing one. Before evaluation the input cells are calculated, and deletion clears
 * the table's cell marks on the worksheet before the base deletion runs.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal sealed class TableFormulaExpression : ArrayFormulaExpression
    {
        internal TableFunctionExpression _tableFuncExpr;

        public TableFormulaExpression(Worksheet worksheet, RangeReference evaluatingRange, CellReference cell1, CellReference cell2, FormulaFlags formulaFlags) :
            base(worksheet, (Reference)evaluatingRange, GenerateExpression(cell1, cell2, formulaFlags), ExpressionTypes.TableFormula)
        {
            // The inner expression must be a TableFunctionExpression; any other type makes the
            // cast throw.
            _tableFuncExpr = (TableFunctionExpression)_expression;
        }

        public TableFormulaExpression(Worksheet worksheet, Reference range, Expression expression) :
            base(worksheet, range, expression, ExpressionTypes.TableFormula)
        {
            _tableFuncExpr = (TableFunctionExpression)_expression;
        }

        public TableFormulaExpression(TableFormulaExpression tableExpr) : base(tableExpr)
        {
            _exprType = ExpressionTypes.TableFormula;
            _tableFuncExpr = (TableFunctionExpression)_expression;
        }

        internal override Expression Duplicate()
        {
            return new TableFormulaExpression(this);
        }
        
        internal override ArrayFormulaExpression Duplicate(ref Reference newRange)
        {
            // Builds a new table formula over newRange from the same inner expression object.
            return new TableFormulaExpression(_worksheet, newRange, _expression);
        }

        /// <summary>
        /// A slot holding an empty or error expression is not a CellReference, so these report
        /// false for an unused or deleted input.
        /// </summary>
        internal bool IsValidDataTableRow =>
            _tableFuncExpr.FirstArgument._exprType == ExpressionTypes.CellReference;

        internal bool IsValidDataTableColumn =>
            _tableFuncExpr.SecondArgument._exprType == ExpressionTypes.CellReference;
          
        private protected override void OnEvaluateInitialization(EvaluationContext context)
        {
            TableFunctionExpression tableFunctioExpr = _tableFuncExpr;
            if (tableFunctioExpr.DataTableRow)
            {
                // The row input cell (r1) is used to replace all the row input cells in the data table.
                CellReference r1 = tableFunctioExpr.Cell1(context);
                // A missing input cell stops initialization with a reference error; when the row
                // input fails, the column input is never checked.
                if (r1.IsEmpty())
                {
                    context.Error = CalcError.Reference;
                    return;
                }
                // Brings the input cell's value up to date before the table substitutes it.
                context._contextRefSource.EnsureCalculated(context, r1.Row, r1.Column, r1.Row, r1.Column);
            }

            if (tableFunctioExpr.DataTableColumn)
            {
                // The column input cell (c1) is used to replace all the column input cells in the data table.
                CellReference c1 = tableFunctioExpr.Cell2(context);
                if (c1.IsEmpty())
                {
                    context.Error = CalcError.Reference;
                    return;
                }
                context._contextRefSource.EnsureCalculated(context, c1.Row, c1.Column, c1.Row, c1.Column);
            }
        }

        private static Expression GenerateExpression(CellReference cell1, CellReference cell2, FormulaFlags formulaFlags)
        {
            // Without DataTable2D, DataTableRow picks the slot. When it is unset, the table is
            // column-only and cell1 goes in the second slot; when it is set, the table is row-only
            // and cell1 goes in the first. In both one-input cases Input1Deleted controls cell1
            // and Input2Deleted is ignored.
            if ((formulaFlags & FormulaFlags.DataTable2D) == 0)
            {
                if ((formulaFlags & FormulaFlags.DataTableRow) == 0)
                {
                    return new TableFunctionExpression(
                        new Expression[2]
                        {
                            EmptyExpression.Instance,
                            (formulaFlags & FormulaFlags.Input1Deleted) != 0 ?
                                ErrorExpression.Get(CalcError.Reference) : CellReferenceExpression.Create(cell1),
                        }
                    );
                }
                return new TableFunctionExpression(
                    new Expression[2]
                    {
                            (formulaFlags & FormulaFlags.Input1Deleted) != 0 ?
                            ErrorExpression.Get(CalcError.Reference) : CellReferenceExpression.Create(cell1),
                            EmptyExpression.Instance,
                    }
                );
            }
            
            // Two-input table: Input1Deleted and Input2Deleted each replace their own cell with a
            // reference error.
            return new TableFunctionExpression(
                new Expression[2]
                {
                    (formulaFlags & FormulaFlags.Input1Deleted) != 0 ? ErrorExpression.Get(CalcError.Reference) : CellReferenceExpression.Create(cell1),
                    (formulaFlags & FormulaFlags.Input2Deleted) != 0 ? ErrorExpression.Get(CalcError.Reference) : CellReferenceExpression.Create(cell2),
                }
            );
        }

        public static FormulaFlags GetFormulaFlags(TableFunctionExpression expr)
        {
            FormulaFlags flags;
            // DataTable2D is always paired with DataTableRow here, matching the checks in
            // GenerateExpression, and a table with no row input gets None; each argument that is
            // an error expression then adds its deleted flag.
            if (expr.DataTableRow)
                flags = expr.DataTableColumn ? FormulaFlags.DataTable2D | FormulaFlags.DataTableRow : FormulaFlags.DataTableRow;
            else
                flags = FormulaFlags.None;
            if ( expr.FirstArgument._exprType == ExpressionTypes.Error)
                flags |= FormulaFlags.Input1Deleted;
            if (expr.SecondArgument._exprType == ExpressionTypes.Error)
                flags |= FormulaFlags.Input2Deleted;
            return flags;
        }

        private protected override ArrayFormulaExpression Create(Worksheet worksheet, Reference evaluatingRange, Expression expr) =>
            new TableFormulaExpression(worksheet, evaluatingRange, expr);

        internal override void Delete()
        {
            // Without a worksheet nothing is done, not even the base deletion.
            if (_worksheet != null)
            {
                Reference range = Range;
                //The row and column fields of the Range are 1-based.
                --range.Row;
                --range.Column;
                FormulaFlags formulaFlags = GetFormulaFlags(_tableFuncExpr);
                _worksheet.MarkTableCalculationFormulaCells(ref range, formulaFlags, null, true, -1);
                base.Delete();
            }
        }
    }
}

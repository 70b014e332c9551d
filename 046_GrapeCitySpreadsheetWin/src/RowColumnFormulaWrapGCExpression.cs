namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The expression a cell holds for a row's or column's formula (not a formula of its own); the
    /// data extensions count such cells as holding no cell formula. The grid has no row or column
    /// formulas (SheetView keeps cell formulas only), so no kind of it is made here.
    /// </summary>
    internal abstract class RowColumnFormulaWrapGCExpression : GrapeCity.CalcEngine.Expression
    {
        protected RowColumnFormulaWrapGCExpression(GrapeCity.CalcEngine.ExpressionTypes exprType, GrapeCity.CalcEngine.ExpressionFlags flags)
            : base(exprType, flags)
        {
        }

        /// <summary>The row's or column's formula the cell's expression stands for.</summary>
        internal abstract GrapeCity.CalcEngine.Expression WrapGCExpression { get; }
    }
}

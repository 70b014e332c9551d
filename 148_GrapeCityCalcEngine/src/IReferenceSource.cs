using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A grid of cells that formulas refer to (a worksheet, a workbook for 3D references, or a
    /// stand-in for a missing sheet). The host implements it; the engine reads cells through it.
    /// </summary>
    public interface IReferenceSource : IComparable
    {
        string Name { get; }
        bool Supports3DReference { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        bool Date1904 { get; }
        WorkbookCompatibility Compatibility { get; }

        bool IsUndefined();
        /// <summary>
        /// The position of this sheet among the workbook's sheets, or -1 when it has none.
        /// </summary>
        int Get3DReferenceIndex();

        void GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue result);
        void GetValue(IEvaluationContext context, int row, int column, ref CellValue result);
        /// <summary>
        /// Reads the range row by row into result, which has the range's size.
        /// </summary>
        void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool keepEmptyValue = false);
        /// <summary>
        /// Reads the range row by row into result from index on.
        /// </summary>
        void GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] result, int index = 0);
        string GetText(IEvaluationContext context, int row, int column);
        /// <summary>
        /// Calculates the formulas of the range before its values are read.
        /// </summary>
        void EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2);

        Expression GetReferenceExpression(FormulaEngine formulaEngine);
        Expression GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2);
        Expression GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, Expression expression);
    }
}

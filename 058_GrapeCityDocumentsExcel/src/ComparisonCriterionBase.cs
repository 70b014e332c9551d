/*
 * Base for criteria that test a cell against an operator and a ValidationCell condition; the
 * default Accept rejects every cell, so subclasses override it.
 */
namespace GrapeCity.Documents.Excel
{
    internal abstract class ComparisonCriterionBase : IRowFilter
    {
        protected CompareOp comparisonOperator;
        protected ValidationCell cell;

        public ComparisonCriterionBase(CompareOp comparisonOperator, ValidationCell cell)
        {
            this.comparisonOperator = comparisonOperator;
            this.cell = cell;
        }

        public virtual bool Accept(CalcContext3 ctx, int row, int column, object cellValue, bool ignoreBlank)
        {
            return false;
        }
    }
}

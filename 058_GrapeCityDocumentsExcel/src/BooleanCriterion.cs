/*
 * Compares a cell with a boolean using the comparison operators, by ranking values on a fixed
 * scale where true is 2, false is 1 and any non-boolean value, including null, is 0.
 */
namespace GrapeCity.Documents.Excel
{
    internal class BooleanCriterion : ComparisonCriterionBase
    {
        private bool _logicalTrue;

        public BooleanCriterion(CompareOp comparisonOperator, bool logicalTrue)
            : base(comparisonOperator, null)
        {
            this.comparisonOperator = comparisonOperator;
            this._logicalTrue = logicalTrue;
        }

        public override bool Accept(CalcContext3 ctx, int row, int column, object cellValue, bool ignoreBlank)
        {
            int compareValue = _logicalTrue ? 2 : 1;
            // Because non-booleans rank lowest, LessThan true accepts both false and non-boolean
            // cells, while GreaterThan false accepts only true.
            int value = (cellValue is bool) ? ((bool)cellValue ? 2 : 1) : 0;

            if (comparisonOperator == CompareOp.EqualsTo)
            {
                return value == compareValue;
            }
            else if (comparisonOperator == CompareOp.NotEqualsTo)
            {
                return value != compareValue;
            }
            else if (comparisonOperator == CompareOp.GreaterThan)
            {
                return value > compareValue;
            }
            else if (comparisonOperator == CompareOp.GreaterThanOrEqualsTo)
            {
                return value >= compareValue;
            }
            else if (comparisonOperator == CompareOp.LessThan)
            {
                return value < compareValue;
            }

            // LessThanOrEqualsTo, and any operator not matched above, ends here.
            return value <= compareValue;
        }
    }
}

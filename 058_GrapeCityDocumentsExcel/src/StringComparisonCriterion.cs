/*
 * Compares a cell with a text condition. Text cells are compared with the evaluated condition's
 * string form through TypeReflection.CompareIgnoreCase; number and boolean cells get fixed answers
 * that place numbers before text and booleans after it.
 */
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class StringComparisonCriterion : ComparisonCriterionBase
    {
        public StringComparisonCriterion(CompareOp comparisonOperator, ValidationCell cell)
            : base(comparisonOperator, cell)
        {

        }

        public override bool Accept(CalcContext3 ctx, int row, int column, object cellValue,
            bool ignoreBlank)
        {
            bool result = false;
            // The condition is evaluated only for text cells and, with ignoreBlank, for number
            // cells, so formula errors surface only on those paths.
            if (cellValue is string)
            {
                string str = (string)cellValue;
                object value;
                try
                {
                    value = this.cell.Evaluate(ctx, row, column, false);
                }
                catch (InvalidFormulaException ex)
                {
                    // The rethrown exception carries the single-cell address of the cell being
                    // tested.
                    throw new InvalidFormulaException(string.Format("The condition's formula in {0} is invalid! [{1}]", new CellRange4(row, column, 1, 1), ex.Message));
                }

                // A null condition result rejects the cell.
                if (value != null)
                {
                    string formula = value.ToString();
                    result = CompareString(str, formula);
                }
            }
            else if (ignoreBlank && cellValue is double)
            {
                // Number cells are checked only when ignoreBlank is set; otherwise they fall
                // through to false.
                object value;
                try
                {
                    value = this.cell.Evaluate(ctx, row, column, false);
                }
                catch (InvalidFormulaException ex)
                {
                    throw new InvalidFormulaException(string.Format("The condition's formula in {0} is invalid! [{1}]", new CellRange4(row, column, 1, 1), ex.Message));
                }
                // A number against a text condition passes for LessThan, LessThanOrEqualsTo and
                // NotEqualsTo, treating every number as smaller than any text; a non-text
                // condition rejects it.
                if (value is string && (comparisonOperator == CompareOp.LessThan
                    || comparisonOperator == CompareOp.LessThanOrEqualsTo
                    || comparisonOperator == CompareOp.NotEqualsTo))
                {
                    result = true;
                }
            }
            else if (cellValue is bool)
            {
                // A boolean passes for NotEqualsTo, GreaterThan and GreaterThanOrEqualsTo without
                // evaluating the condition, ranking booleans above text.
                if (comparisonOperator == CompareOp.NotEqualsTo
                || comparisonOperator == CompareOp.GreaterThan
                || comparisonOperator == CompareOp.GreaterThanOrEqualsTo)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Null operands give false; the sign of CompareIgnoreCase decides each operator, and an
        /// unmatched operator gives false.
        /// </summary>
        private bool CompareString(string value1, string value2)
        {
            bool result = false;
            if (value1 == null || value2 == null)
            {
                return false;
            }
            switch (comparisonOperator)
            {
                case CompareOp.GreaterThan:
                    result = TypeReflection.CompareIgnoreCase(value1, value2) > 0;
                    break;
                case CompareOp.LessThan:
                    result = TypeReflection.CompareIgnoreCase(value1, value2) < 0;
                    break;
                case CompareOp.EqualsTo:
                    result = TypeReflection.CompareIgnoreCase(value1, value2) == 0;
                    break;
                case CompareOp.GreaterThanOrEqualsTo:
                    result = TypeReflection.CompareIgnoreCase(value1, value2) >= 0;
                    break;
                case CompareOp.LessThanOrEqualsTo:
                    result = TypeReflection.CompareIgnoreCase(value1, value2) <= 0;
                    break;
                case CompareOp.NotEqualsTo:
                    result = TypeReflection.CompareIgnoreCase(value1, value2) != 0;
                    break;
            }
            return result;
        }
    }
}

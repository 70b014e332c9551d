/*
 * Compares a cell's number with a numeric condition evaluated at that cell, using the inherited
 * operator.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class NumericCriterion : ComparisonCriterionBase
    {
        /// <summary>
        /// When set, EqualsTo and NotEqualsTo compare the floor of the cell value with the
        /// condition; the ordering operators ignore it.
        /// </summary>
        private bool _useFloor;

        public bool useFloor
        {
            get => _useFloor;
            set => _useFloor = value;
        }

        public NumericCriterion(CompareOp comparisonOperator, ValidationCell cell)
            : base(comparisonOperator, cell)
        {
        }

        public override bool Accept(CalcContext3 ctx, int row, int column, object cellValue, bool ignoreBlank)
        {
            double? value1;
            value1 = ValueConverter.ToNullableDouble(cellValue, ctx.Workbook.Culture);

            // A cell that does not convert to a number passes only a NotEqualsTo test.
            if (!value1.HasValue)
            {
                return comparisonOperator == CompareOp.NotEqualsTo;
            }

            double? value2 = cell.GetNumericCondition(ctx, row, column);
            // A condition that yields no number rejects every cell.
            if (!value2.HasValue)
            {
                return false;
            }
            return Compare(value1.Value, (double)value2);
        }

        private bool Compare(double value1, double value2)
        {
            bool result = false;
            switch (comparisonOperator)
            {
                case CompareOp.EqualsTo:
                    // With floor, 3.7 equals 3 and -3.2 equals -4; all comparisons are exact, with
                    // no tolerance.
                    if (useFloor)
                        return value2 == Math.Floor(value1);
                    return (value1 == value2);
                case CompareOp.NotEqualsTo:
                    if (useFloor)
                        return !(value2 == Math.Floor(value1));
                    return (value1 != value2);
                case CompareOp.GreaterThan:
                    return (value1 > value2);
                case CompareOp.GreaterThanOrEqualsTo:
                    return (value1 >= value2);
                case CompareOp.LessThan:
                    return (value1 < value2);
                case CompareOp.LessThanOrEqualsTo:
                    return (value1 <= value2);
            }
            // An operator outside the six cases rejects the cell.
            return result;
        }
    }
}

/*
 * Returns the sum of x² + y² over paired values from two arrays for SUMX2PY2. Each argument must
 * be a single area, otherwise the Value error is set, and their cell counts must match, otherwise
 * the NA error is set. Single-area references are read pair by pair, and only pairs where both
 * values are numbers add to the sum. Any other argument shape is treated as two scalars converted
 * with TryGetDouble.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class SumX2PY2Function : NumberFunction
    {
        public SumX2PY2Function()
            : base(new string[] { "SUMX2PY2" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value) });
            IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            CalcReferenceBase arrayX = arguments.EvaluateAt(context, 0);
            CalcReferenceBase arrayY = arguments.EvaluateAt(context, 1);
            double sum = 0;
            // A null argument throws ArgumentException instead of producing a calc error.
            if (arrayX == null || arrayY == null)
            {
                throw new ArgumentException("arrayX or arrayY");
            }

            if (arrayX.AreaCount > 1 || arrayY.AreaCount > 1)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            // Arrays are compared only by total cell count, so shapes may differ; a 1x4 pairs with
            // a 2x2, but a 1x4 against a 1x3 gives NA.
            if (arrayX.RowCount * arrayX.ColumnCount != arrayY.RowCount * arrayY.ColumnCount)
            {
                context.Error = CalcError.NA;
                return 0;
            }

            // The single-area test is made on X alone, and Y is walked alongside it.
            if (arrayX.HasSingleArea)
            {
                arrayX.Reset();
                arrayY.Reset();
                // Both cursors advance together, and the loop stops when either side runs out of
                // numeric values.
                while (arrayX.IsNumericValue() && arrayY.IsNumericValue())
                {
                    CalcValue valueX = arrayX.GetValue();
                    CalcValue valueY = arrayY.GetValue();
                    // For example, x = {3, 4} and y = {1, 2} give 9 + 1 + 16 + 4 = 30.
                    if (valueX.RawType == ValueKind2.Number && valueY.RawType == ValueKind2.Number)
                    {
                        double x = valueX.NumberValue;
                        double y = valueY.NumberValue;
                        sum += x * x + y * y;
                    }
                    else
                    {
                        // In a pair that is not all numbers, an Error in X is reported before one
                        // in Y, and an Empty Y gives Div0. Other combinations, such as text beside
                        // a number, are skipped.
                        if (valueX.RawType == ValueKind2.Error)
                        {
                            context.Error = valueX.ErrorValue;
                            return 0;
                        }

                        if (valueY.RawType == ValueKind2.Error)
                        {
                            context.Error = valueY.ErrorValue;
                            return 0;
                        }

                        if (valueY.RawType == ValueKind2.Empty)
                        {
                            context.Error = CalcError.Div0;
                            return 0;
                        }
                    }
                }
            }
            else
            {
                var error = context.Error;
                // In the scalar path, an empty, logical or text value fails with the Value error
                // before any conversion is tried.
                if (arrayX.ValueType == ValueKind2.Empty || arrayX.ValueType == ValueKind2.Logical || arrayX.ValueType == ValueKind2.Text || arrayX.AreaCount > 1)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                if (arrayY.ValueType == ValueKind2.Empty || arrayY.ValueType == ValueKind2.Logical || arrayY.ValueType == ValueKind2.Text || arrayY.AreaCount > 1)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                // Y is converted only if X converts, because of short-circuit evaluation. A
                // failure that names no specific error is reported as Value.
                if (!NumericExtensions.TryGetDouble(ref error, arrayX, out double numberX) || !NumericExtensions.TryGetDouble(ref error, arrayY, out double numberY))
                {
                    if (error == CalcError.None)
                    {
                        error = CalcError.Value;
                    }

                    context.Error = error;
                    return 0;
                }

                // For example, scalars x = 5 and y = 3 give 25 + 9 = 34.
                sum += numberX * numberX + numberY * numberY;
            }

            return sum;
        }
    }
}

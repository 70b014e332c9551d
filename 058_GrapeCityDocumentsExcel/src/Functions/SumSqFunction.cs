/*
 * Sums the squares of all arguments for SUMSQ. Single-area references are walked cell by cell:
 * Number cells are squared and the first Error cell stops the call. Any other argument is
 * converted to one number with TryGetDouble. A non-empty value that fails conversion sets an error
 * and returns 0.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class SumSqFunction : NumberFunction
    {
        public SumSqFunction()
            : base(new string[] { "SUMSQ" })
        {
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader arguments)
        {
            // SliceFrom(0) takes every argument. Having none throws ArgumentException rather than
            // setting a calc error.
            ArgumentReader values = arguments.SliceFrom(0);
            if (values.Count < 1)
            {
                throw new ArgumentException("valueArray");
            }

            double sum = 0;
            for (int i = 0; i < values.Count; i++)
            {
                CalcReferenceBase value = values.EvaluateAt(context, i);
                if (value.HasSingleArea)
                {
                    value.Reset();
                    while (value.IsNumericValue())
                    {
                        CalcValue cell = value.GetValue();
                        // Only Number cells add to the sum, and cells of any other kind except
                        // Error are skipped. For example, 3, "a", 4 gives 9 + 16 = 25.
                        if (cell.RawType == ValueKind2.Number)
                        {
                            sum += cell.NumberValue * cell.NumberValue;
                        }
                        else if (cell.RawType == ValueKind2.Error)
                        {
                            context.Error = cell.ErrorValue;
                            return 0;
                        }
                    }
                }
                else
                {
                    // The context's current error is copied so TryGetDouble can report into it. A
                    // failure that names no error becomes the Value error.
                    var error = context.Error;
                    // An empty argument that is not a single area adds nothing.
                    if (value.ValueType != ValueKind2.Empty)
                    {
                        if (!NumericExtensions.TryGetDouble(ref error, value, out var number))
                        {
                            if (error == CalcError.None)
                            {
                                error = CalcError.Value;
                            }

                            context.Error = error;
                            return 0;
                        }

                        sum += number * number;
                    }
                }
            }

            return sum;
        }
    }
}

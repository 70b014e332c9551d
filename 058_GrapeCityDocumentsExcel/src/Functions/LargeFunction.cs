/*
 * Returns the k-th largest number. KthLargest takes an array of operands and reads all of them
 * only when its last flag is true. LARGE passes one operand with the flag false, so only that
 * operand is read. The numbers are gathered into a list, sorted in ascending order and indexed
 * from the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// LARGE(array,k)
    /// 
    /// The LARGE function syntax has the following arguments:
    ///  Array    Required. The array or range of data for which you want to determine the k-th largest value.
    ///  K        Required. The position (from the largest) in the array or cell range of data to return.
    /// </summary>
    internal class LargeFunction : NumberFunction
    {
        public LargeFunction()
            : base(new string[] { "LARGE" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            CalcReferenceBase[] array = new CalcReferenceBase[]
            {
                b.EvaluateAt(a, 0)
            };
            return KthLargest(a, array, b.GetNumberAt(a, 1), false);
        }

        public static double KthLargest(EvalContext a, CalcReferenceBase[] b, double c, bool d = false)
        {
            int num = 0;
            double result;
            // A null operand makes the result Num.
            if (FunctionHelpers.AnyNull(b))
            {
                a.Error = CalcError.Num;
                result = 0.0;
            }
            else
            {
                foreach (var operand in b)
                {
                    // k is first checked against the count of all cells in every operand, not only
                    // numbers. The check against the numbers actually collected comes after
                    // sorting.
                    num += operand.CountCells(CriteriaTypeFlags.All);
                }
                if (num < c || c <= 0)
                {
                    a.Error = CalcError.Num;
                    result = 0.0;
                }
                else
                {
                    List<double> list = new List<double>();
                    int num2 = d ? b.Length : 1;
                    for (int i = 0; i < num2; i++)
                    {
                        var current = b[i];
                        double item;
                        // A volatile operand contributes one value from EvaluateNumber. Any other
                        // operand is checked for an error once and then scanned with TryGetNumber.
                        if (current.IsVolatile)
                        {
                            item = current.EvaluateNumber(a);
                            if (a.Error != CalcError.None)
                            {
                                return 0.0;
                            }
                            list.Add(item);
                        }
                        else
                        {
                            a.Error = current.GetError(true);
                            if (a.Error != CalcError.None)
                            {
                                return 0.0;
                            }
                            current.Reset();
                            while (current.TryGetNumber(out item))
                            {
                                list.Add(item);
                            }
                        }
                    }
                    list.Sort();
                    // The cast truncates k. For the list 1, 3, 5, 7 and k = 2.9, the index is 4 -
                    // 2 = 2, which returns 5, the second largest.
                    if ((int)c > 0 && list.Count >= c)
                    {
                        result = list[list.Count - (int)c];
                    }
                    else
                    {
                        a.Error = CalcError.Num;
                        result = 0.0;
                    }
                }
            }
            return result;
        }

    }
}

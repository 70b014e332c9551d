/*
 * Computes the mean absolute deviation of all numbers in the arguments, in two passes. The first
 * pass sums the values and counts the numbers to get the mean. The second adds |value − mean| for
 * every number and divides by the same count. Any error in the first pass ends evaluation with 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class AvedevFunction : NumberFunction
    {
        public AvedevFunction()
          : base(new[] { "AVEDEV" })
          => VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value });

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            var values = args.SliceFrom(0);
            if (context.Error != CalcError.None)
                return 0.0;
            var sum = 0.0;
            var count = 0;
            for (var index = 0; index < values.Count; ++index)
            {
                var value = values.EvaluateAt(context, index);
                if (value != null)
                {
                    var numberCount = 0;
                    var e = CalcError.None;
                    // GetNumber returns the sum of the numbers in the argument and reports how
                    // many it counted. For example, a range holding 2, 4 and text adds 6 and a
                    // count of 2.
                    sum += value.GetNumber(ref e, out numberCount, true);
                    context.Error = e;
                    if (context.Error != CalcError.None)
                        return 0.0;
                    count += numberCount;
                }
            }
            var mean = sum / count;
            var deviation = 0.0;
            for (var index = 0; index < values.Count; ++index)
            {
                var value = values.EvaluateAt(context, index);
                if (value != null)
                {
                    // A volatile argument is taken as one number. Other arguments are walked item
                    // by item with TryGetNumber.
                    if (value.IsVolatile)
                    {
                        var add = Math.Abs(value.EvaluateNumber(context) - mean);
                        deviation += add;
                    }
                    else
                    {
                        value.Reset();
                        double d;
                        while (value.TryGetNumber(out d))
                        {
                            var add = Math.Abs(d - mean);
                            deviation += add;
                        }
                    }
                }
            }
            return deviation / count;
        }
    }
}

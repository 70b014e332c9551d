/*
 * Compares two element operands with ValueComparer.CompareValues and yields TRUE when the first is
 * less than or equal to the second. The result is either one logical value or an element-wise
 * array of logical values. Operands are kept as scalars rather than converted to numbers, so a
 * tie, which ValueComparer returns as 0, gives TRUE.
 */
namespace GrapeCity.Documents.Excel
{
    internal class LessThanOrEqualToArrayFunction : LogicalFunction
    {
        public LessThanOrEqualToArrayFunction() : base(new string[] { "LessThanOrEqualTo" }) { FixedArguments = new OperandList(ArgumentValueFlags.Element, 2); IsLazy = true; IsArrayArgument = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            CalcError e = CalcError.None;
            // A comparison error goes into context.Error; the returned boolean is whatever sign
            // the comparison produced.
            bool result = ValueComparer.CompareValues(ref e, args.Settings, args.GetScalarAt(context, 0), args.GetScalarAt(context, 1)) <= 0;
            if (e != CalcError.None)
            {
                context.Error = e;
            }
            return result;
        }

        public override CalcReferenceBase EvaluateReference(EvalContext context, ArgumentReader args)
        {
            var culture = args.Settings;
            var result = ElementwiseOperator.ApplyBroadcast(context, args, true, (arg1, arg2) =>
            {
                CalcError error = CalcError.None;
                bool b = ValueComparer.CompareValues(ref error, culture, arg1, arg2) <= 0;
                // Each pair yields its own error value or logical value, independently of the
                // other pairs.
                CalcValue crv = new CalcValue();
                if (error != CalcError.None)
                {
                    crv.ErrorValue = error;
                }
                else
                {
                    crv.LogicalValue = b;
                }
                return crv;
            }, false);
            return result;
        }
    }
}

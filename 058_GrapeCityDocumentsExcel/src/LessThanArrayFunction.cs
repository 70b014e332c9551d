/*
 * Compares two element operands with ValueComparer.CompareValues and yields TRUE when the first is
 * less than the second. The result is either one logical value or an element-wise array of logical
 * values. The operands are taken as scalars rather than numbers, so the ordering of text and other
 * kinds of value comes from ValueComparer under the argument settings.
 */
namespace GrapeCity.Documents.Excel
{
    internal class LessThanArrayFunction : LogicalFunction
    {
        public LessThanArrayFunction() : base(new string[] { "LessThan" }) { FixedArguments = new OperandList(ArgumentValueFlags.Element, 2); IsLazy = true; IsArrayArgument = true; }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
        {
            CalcError e = CalcError.None;
            // A comparison error is copied into context.Error; the boolean from the comparison's
            // sign is still returned with it.
            bool result = ValueComparer.CompareValues(ref e, args.Settings, args.GetScalarAt(context, 0), 
                args.GetScalarAt(context, 1)) < 0;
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
                bool b = ValueComparer.CompareValues(ref error, culture, arg1, arg2) < 0;
                // Each broadcast pair gets either its own error value or a logical value, so one
                // failing pair leaves the rest intact.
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

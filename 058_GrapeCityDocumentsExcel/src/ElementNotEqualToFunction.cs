/*
 * Tests two operands for inequality by negating ValueComparer.AreEqual. Scalars are compared
 * directly, and arrays are compared cell by cell through ElementwiseOperator.ApplyBroadcast, with
 * cells outside the shared shape set to NA errors.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ElementNotEqualToFunction: LogicalFunction
    {
        public ElementNotEqualToFunction(): base("NotEqualTo") 
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 2);
            IsLazy = true; IsArrayArgument = true;
        }

        public override bool EvaluateLogical(EvalContext context, ArgumentReader reader)
        {
            var error = CalcError.None;
            var settings = reader.Settings;
            var left = reader.GetScalarAt(context, 0);
            var right = reader.GetScalarAt(context, 1);
            // The negation applies only to the boolean. A comparison error is still copied to the
            // context, and the negated value is returned with it.
            var result = !ValueComparer.AreEqual(ref error, settings, left, right);
            if (error != CalcError.None)
            {
                context.Error = error;
            }
            return result;
        }

        public override CalcReferenceBase EvaluateReference(EvalContext context, ArgumentReader reader)
        {
            var settings = reader.Settings;
            return ElementwiseOperator.ApplyBroadcast(context, reader, true, (left, right) =>
            {
                var error = CalcError.None;
                var result = !ValueComparer.AreEqual(ref error, settings, left, right);
                if (error != CalcError.None)
                {
                    // A per-cell error replaces the logical value for that cell only, so the other
                    // pairs in the array still produce TRUE or FALSE.
                    return new CalcValue {ErrorValue = error};
                }
                else
                {
                    return new CalcValue {LogicalValue = result};
                }
            });
        }
    }
}

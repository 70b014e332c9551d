/*
 * Compares two operands with ValueComparer.AreEqual. A scalar call returns a logical, and array
 * arguments produce a range of logicals built cell by cell by ElementwiseOperator.ApplyBroadcast.
 */
namespace GrapeCity.Documents.Excel
{
    internal class EqualToFunction2 : LogicalFunction
    {
        public EqualToFunction2(): base("EqualTo") 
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
            // A comparison error is copied to the context, but the logical result is still
            // returned to the caller.
            var result = ValueComparer.AreEqual(ref error, settings, left, right);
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
                var result = ValueComparer.AreEqual(ref error, settings, left, right);
                if (error != CalcError.None)
                {
                    // In the array path an error is kept per cell, so one bad pair does not affect
                    // its neighbours.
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

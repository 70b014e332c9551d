/*
 * Joins two operands as text. A scalar call converts and concatenates them directly, and an array
 * call runs the same conversion over every cell pair through ElementwiseOperator.ApplyBroadcast.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ConcatFunction: TextFunction
    {
        public ConcatFunction(): base("Concat") 
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 2);
            IsLazy = true; IsArrayArgument = true;
        }

        public override string EvaluateText(EvalContext context, ArgumentReader reader)
        {
            var error = CalcError.None;
            // Both conversions share one error variable, so a failure on either side is reported.
            // The joined text is still returned alongside the context error.
            var result = ValueComparer.ToText(ref error, reader.Settings, reader.GetScalarAt(context, 0)) + ValueComparer.ToText(ref error, reader.Settings, reader.GetScalarAt(context, 1));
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
                var result = ValueComparer.ToText(ref error, settings, left) + ValueComparer.ToText(ref error, settings, right);
                if (error != CalcError.None)
                {
                    // In array mode a failed cell becomes an error value in its own position
                    // instead of failing the whole result, and settings is captured once outside
                    // the lambda.
                    return new CalcValue {ErrorValue = error};
                }
                else
                {
                    return new CalcValue {TextValue = result};
                }
            });
        }
    }
}

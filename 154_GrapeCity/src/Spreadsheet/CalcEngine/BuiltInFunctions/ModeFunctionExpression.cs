/*
 * Computes the number that repeats most often across all arguments. AddExpressionNumbers gathers
 * the numbers into a fresh segment of the context's shared double array, and GetMaxRepeatedValue
 * picks the value with the highest repeat count. The segment is restored afterwards, so other
 * users of that shared array see it as before.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

sealed class ModeFunctionExpression : MultiArgumentsFunctionExpression
{
    public ModeFunctionExpression(Function function, Expression[] args)
        : base(function, args)
    {
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
        this.EvaluateCoreInternal(context, result, false);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
        this.EvaluateCoreInternal(context, result, true);
    }

    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
        var isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
        // The segment state saved here is restored on every path near the end, together with the
        // single-cell flag.
        DoubleArray.State doubleArrayState = context._doubleArray.StartNewSegment();
        var options = GettingNumberOptions.Default;
        // A values array that cannot be accepted gives #N/A. Areas with more than one reference
        // and empty values are not allowed.
        options.UnacceptedValuesArrayError = CalcError.NotAvailable;
        options.AllowMultiReference = false;
        options.AllowEmpty = false;
        options.ProcessSingleCellAsDirectValue = true;
        AggregateArgumentExtensions.AddExpressionNumbers(context, result, _arguments, 0, ref options, rebuild);

        if (context.Error == CalcError.None)
        {
            int num;
            double maxValue = context._doubleArray.GetMaxRepeatedValue(out num);

            // A top count of 1 means no value repeats: {1,2,3} gives #N/A, while {1,2,2} gives 2.
            // A NaN from GetMaxRepeatedValue is also treated as having no mode.
            if ((num == 1) || double.IsNaN(maxValue))
            {
                context.Error = CalcError.NotAvailable;
            }
            else
            {
                result.SetValue(maxValue);
            }
        }

        context._doubleArray.Restore(ref doubleArrayState);
        context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
    }
}

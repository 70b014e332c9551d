/*
 * Evaluates a sheet-count function. With no arguments it returns the count of the current
 * workbook's Sheets collection. With one argument, the evaluated value type decides the result: a
 * single 2-D or 3-D reference counts 1, a 3-D range counts the sheets it spans, and text, numbers,
 * booleans and 2-D cell ranges give errors.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    using CalcEngine;

    internal sealed class SheetsFunctionExpression : MultiArgumentsFunctionExpression
    {
        public SheetsFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override void EvaluateCore(
            EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(
            EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(
            EvaluationContext context, Value result, bool rebuild)
        {
            // A null argument array means the function was called with no arguments, so the whole
            // workbook is counted.
            if (_arguments == null)
            {
                Worksheet worksheet = (Worksheet)context._contextRefSource;
                result.SetValue(worksheet.Workbook.Sheets.Count);
            }
            else
            {
                if (rebuild)
                {
                    _arguments[0].EvaluateRebuild(context, result);
                }
                else
                {
                    _arguments[0].EvaluateCore(context, result, true);
                }
                // Value types with no case here, such as Error, leave the evaluated argument as
                // the result.
                switch (result._valueType)
                {
                    case ValueType.Boolean:
                    case ValueType.Cell2DRange:
                        context.Error = CalcError.NotAvailable;
                        break;
                    // Text and numbers give #VALUE, while booleans and 2-D cell ranges above give
                    // #N/A.
                    case ValueType.Number:
                    case ValueType.Text:
                        context.Error = CalcError.Value;
                        break;
                    // An empty argument is treated like no argument at all and counts every sheet.
                    case ValueType.Empty:
                        {
                            Worksheet worksheet = (Worksheet)context._contextRefSource;
                            Workbook workbook = worksheet.Workbook;
                            result.SetValue(workbook.Sheets.Count);
                        }
                        break;
                    case ValueType.Reference2D:
                    case ValueType.Reference2DOr3D:
                    case ValueType.Reference3D:
                        result.SetValue(1);
                        break;
                    // The range is inclusive at both ends: start index 2 and end index 4 give 3.
                    case ValueType.Reference3DRange:
                        result.SetValue(
                            (result.End3DReferenceIndex - result.Start3DReferenceIndex + 1));
                        break;
                }
            }
        }

    }
}

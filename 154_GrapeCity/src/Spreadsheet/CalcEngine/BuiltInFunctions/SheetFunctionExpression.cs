/*
 * Evaluates a sheet-number function and returns a 1-based position in the workbook's _worksheets
 * list. With no arguments it gives the position of the sheet the formula is evaluated on.
 * Otherwise the single argument is evaluated, and its value type picks how the sheet is found.
 * Results that cannot be resolved become #N/A.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    using CalcEngine;

    internal sealed class SheetFunctionExpression : MultiArgumentsFunctionExpression
    {
        public SheetFunctionExpression(Function function, Expression[] args)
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
            // A null argument array means the function was called with no arguments. For example,
            // a formula on the third worksheet yields 3.
            if (_arguments == null)
            {
                Worksheet worksheet = (Worksheet) context._contextRefSource;
                Workbook workbook = worksheet.Workbook;
                result.SetValue((workbook._worksheets.IndexOf(worksheet) + 1));
            }
            else
            {
                if(rebuild)
                {
                    _arguments[0].EvaluateRebuild(context, result);
                }
                else
                {
                    _arguments[0].EvaluateCore(context, result, true);
                }

                // The result Value now holds the evaluated argument, which is replaced in place by
                // the index or left as is when an error is set.
                switch (result._valueType)
                {
                    // An error in the argument is passed on unchanged.
                    case ValueType.Error:
                        context.Error = result._error;
                        break;
                    // A boolean is read as its text and looked up as a sheet name like any other
                    // text. An IndexOf result of -1 means no sheet has that name.
                    case ValueType.Text:
                    case ValueType.Boolean:
                    {
                        string name = result.GetText(context);
                        Workbook workbook =  ((Worksheet) context._contextRefSource).Workbook;
                        int index = workbook._worksheets.IndexOf(name);
                        if (index != -1)
                        {
                            result.SetValue(index + 1);
                        }
                        else
                        {
                            context.Error = CalcError.NotAvailable;
                        }
                    }
                        break;
                    // A 2-D cell range is not resolved to a sheet and gives #N/A.
                    case ValueType.Cell2DRange:
                        context.Error = CalcError.NotAvailable;
                        break;
                    case ValueType.Reference2D:
                    case ValueType.Reference2DOr3D:
                    case ValueType.Reference3D:
                    {
                        // A reference with no ReferenceSource of its own is taken to point at the
                        // formula's own sheet.
                        Worksheet worksheet = (Worksheet) (result.ReferenceSource ?? context._contextRefSource);
                        Workbook workbook = worksheet.Workbook;
                        result.SetValue(workbook._worksheets.IndexOf(worksheet) + 1);
                    }
                        break;
                    // For a 3-D range, the number of the range's first sheet,
                    // Start3DReferenceIndex, is returned.
                    case ValueType.Reference3DRange:
                    {
                        Worksheet worksheet = (Worksheet) context.GetReferenceSource(result.Start3DReferenceIndex);
                        Workbook workbook = worksheet.Workbook;
                        result.SetValue(workbook._worksheets.IndexOf(worksheet) + 1);
                    }
                        break;
                    default:
                        context.Error = CalcError.NotAvailable;
                        break;
                }
            }
        }
    }
}

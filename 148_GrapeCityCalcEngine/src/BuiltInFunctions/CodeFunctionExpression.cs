/*
 * Returns the code of the first character of a text argument as given by the language package, or
 * #VALUE! for empty text. Only that first character counts, so a and ab give the same code.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CodeFunctionExpression : OneArgumentFunctionExpression
    {
        public CodeFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var text = operand.GetText(context, true);
            if (context.Error == CalcError.None)
            {
                if (string.IsNullOrEmpty(text))
                    context.Error = CalcError.Value;
                else
                    result.SetValue(((_ICalcEngineLanguagePackage)context.LanguagePackage).Code(context, text[0]));
            }
        }

#endregion
    }
}

/*
 * Casts one numeric argument to an int with the context's CastToInt. It then asks the language
 * package, through its internal interface, for the matching character text to store.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CharFunctionExpression : OneArgumentFunctionExpression
    {
        public CharFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var number = context.CastToInt(operand.GetNumber(context));
            result.SetValue(((_ICalcEngineLanguagePackage)context.LanguagePackage).Char(context, number));
        }
    }
}

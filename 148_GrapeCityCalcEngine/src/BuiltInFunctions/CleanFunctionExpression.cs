/*
 * Removes every character for which char.IsControl is true. Text with no such character is
 * returned unchanged without using the builder.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    using System.Text;

    internal sealed class CleanFunctionExpression : OneArgumentFunctionExpression
    {
        public CleanFunctionExpression(Function function, Expression[] args) : base(function, args) { }

#region Private

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            var text = operand.GetText(context, true);
            if (context.Error == CalcError.None)
            {
                var textIndex = 0;
                var textLength = text.Length;
                while (textIndex != textLength && !char.IsControl(text[textIndex]))
                    ++textIndex;
                if (textIndex == textLength)
                {
                    result.SetValue(context, text);
                    return;
                }
                // Copies each run of non-control characters into the context's shared builder. For
                // a, two control characters, then b: the run a is appended, the controls are
                // skipped, and the final append adds b, giving ab.
                int startIndex = 0;
                StringBuilder sb = context._stringBuilder;
                while (textIndex != textLength)
                {
                    sb.Append(text, startIndex, textIndex - startIndex);
                    while (++textIndex != textLength && char.IsControl(text[textIndex]))
                    { }
                    startIndex = textIndex;
                    while (textIndex != textLength && !char.IsControl(text[textIndex]))
                        ++textIndex;
                }
                sb.Append(text, startIndex, textIndex - startIndex);
                result.SetValue(context, sb.ToString());
                // The builder belongs to the context, so it is emptied after use to leave it ready
                // for the next caller.
                sb.Length = 0;
            }
        }

#endregion
    }
}

/*
 * An immutable wrapper around expression text; the private setter fixes it at construction.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _SyntaxExpression : ISyntaxExpression
    {
        public _SyntaxExpression(string syntaxExpression)
        {
            this.syntaxExpression = syntaxExpression;
        }

        public string syntaxExpression { get; private set; }
    }
}

/*
 * One select-list entry: the projected expression and its alias; the analyzer reads Expression as
 * a root when searching for parameters.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class Projection
    {
        public Expression Expression { get; set; }

        public string Alias { get; set; }

        public Projection()
        {
        }

        public Projection(Expression expression, string alias)
        {
            this.Expression = expression;
            this.Alias = alias;
        }
    }
}

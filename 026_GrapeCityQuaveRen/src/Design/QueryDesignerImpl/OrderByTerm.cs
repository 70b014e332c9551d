/*
 * Pairs one sort expression with its direction for a query's ORDER BY list; both are plain
 * settable properties.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class OrderByTerm
    {
        public Expression By { get; set; }

        public OrderByDirection Direction { get; set; }

        public OrderByTerm()
        {
        }

        public OrderByTerm(Expression by, OrderByDirection direction)
        {
            By = by;
            Direction = direction;
        }
    }
}

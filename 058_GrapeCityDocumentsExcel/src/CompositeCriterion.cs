/*
 * Combines two row filters with And or Or, passing the same cell to each.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CompositeCriterion : IRowFilter
    {
        private readonly FilterJoin _andOr;
        private readonly IRowFilter _criterion1;
        private readonly IRowFilter _criterion2;

        public CompositeCriterion(FilterJoin andOr, IRowFilter criterion1, IRowFilter criterion2)
        {
            _andOr = andOr;
            _criterion1 = criterion1;
            _criterion2 = criterion2;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object value, bool ignoreBlank)
        {
            // Any value other than FilterJoin.And is treated as Or. Both branches short-circuit,
            // so the second criterion's Accept, and any lazy loading it does, runs only when the
            // first does not already decide the result.
            if (_andOr == FilterJoin.And)
            {
                return _criterion1.Accept(ctx, row, column, value, ignoreBlank) &&
                       _criterion2.Accept(ctx, row, column, value, ignoreBlank);
            }
            else
            {
                return _criterion1.Accept(ctx, row, column, value, ignoreBlank) ||
                       _criterion2.Accept(ctx, row, column, value, ignoreBlank);
            }
        }
    }
}

/*
 * Style builder for rankflow node views; it hands false and the optional color builder to the
 * parallel point style builder.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RankflowNodeViewStyleBuilder<TPointView> : _ParallelPointStyleBuilder<TPointView>
        where TPointView : IRankflowNodeView
    {
        public _RankflowNodeViewStyleBuilder(IPointColorBuilder pointColorBuilder = null)
            : base(false, pointColorBuilder)
        {
        }
    }
}

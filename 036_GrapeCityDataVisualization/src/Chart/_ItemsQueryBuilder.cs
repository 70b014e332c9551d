/*
 * Supplies the items query: a query is built only for an _ItemsDataSource, and null is returned
 * for any other source.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryBuilder : IQueryBuilder, IQueryInterface
    {
        public static readonly _ItemsQueryBuilder _defaultBuilder = new _ItemsQueryBuilder();

        public IQuery? _buildQuery(IDataSource dataSource, PluginCollection pluginCollection)
        {
            if (dataSource is _ItemsDataSource)
            {
                return new _ItemsQuery(dataSource as _ItemsDataSource, pluginCollection);
            }
            return null;
        }

        public IQueryInterface? queryInterface(string name)
        {
            // Only the exact name "_ItemsQueryBuilder" returns this builder; any other name gives
            // null.
            if (name == "_ItemsQueryBuilder")
            {
                return this;
            }
            return null;
        }
    }
}

/*
 * Keeps a shared, lazily created set of data-source builders, seeded with the default items
 * builder. It asks each builder, in the order the base collection's _objects yields them for the
 * configured plugin options. The first builder that returns a data source wins, and null means
 * none could build one.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>DataSource构造器集合用于</summary>
    public class _BuildInDataSourceBuilderCollection : _BuildInObjectCollection<IDataSourceBuilder>
    {
        private static _BuildInDataSourceBuilderCollection s_collection;
        public const string _pluginType = "DataSource";
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInDataSourceBuilderCollection _defaultBuildInDataSourceBuilders()
        {
            // The set is created on the first call and reused afterwards. The Synchronized
            // attribute stops two threads from both creating it.
            if (s_collection == null) {
                s_collection = new _BuildInDataSourceBuilderCollection(new System.Collections.Generic.List<IDataSourceBuilder>() {
                    (IDataSourceBuilder)_ItemsDataSourceBuilder._defaultDataSourceBuilder
                }, _BuildInDataSourceBuilderCollection._pluginType);
            }
            return s_collection;
        }

        public _BuildInDataSourceBuilderCollection(
            System.Collections.Generic.List<IDataSourceBuilder> objects,
            string type)
            : base(objects, type)
        { }
        protected override IDataSourceBuilder _convert(IPlugin plugin)
        {
            // Plugins that are not data-source builders map to null.
            if ((object)plugin is IDataSourceBuilder) {
                return (object)plugin as IDataSourceBuilder;
            }

            return null;
        }

        public IDataSource _buildDataSource(IDataOption dataOption, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            // A builder returns null when it cannot handle the option, so the loop tries the next
            // one. If every builder declines, the method returns null.
            foreach (var item in _objects(options, pluginCollection)) {
                IDataSource dataSource = item.item._buildDataSource(dataOption, pluginCollection);
                if (dataSource != null) {
                    return dataSource;
                }
            }

            return null;
        }
        public IDataSource _buildDataSourceWithSlices(IDataSlices daraSlices, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var item in _objects(options, pluginCollection)) {
                // This is the same first-non-null search, but builders receive prebuilt slices
                // instead of a data option.
                IDataSource dataSource = item.item._buildDataSourceWithSlices(daraSlices);
                if (dataSource != null) {
                    return dataSource;
                }
            }

            return null;
        }
    }
}

/*
 * Collects cluster key builders for bar plots. One default collection is created lazily and holds
 * a single _DefaultClusterKeyBuilder. _clusterKeyBuilders takes the entries from _objects for the
 * given plugin options and plugin collection, both of which may be omitted, and returns only their
 * builder items in the same order.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BuildInClusterKeyBuilderCollection : _BuildInObjectCollection<IClusterKeyBuilder>
    {
        private static _BuildInClusterKeyBuilderCollection _defaultInstance;
        public const string _pluginType = "ClusterKeyBuilder";
        /// <summary>
        /// Synchronized locks this static method, so concurrent first calls create only one default
        /// instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInClusterKeyBuilderCollection _defaultBuildInClusterKeyBuilders()
        {
            if (_defaultInstance == null) {
                _defaultInstance = new _BuildInClusterKeyBuilderCollection(new System.Collections.Generic.List<IClusterKeyBuilder>(){new _DefaultClusterKeyBuilder()}, cz.j("", 63209));
            }
            return _defaultInstance;
        }
        public _BuildInClusterKeyBuilderCollection(System.Collections.Generic.List<IClusterKeyBuilder> objects, string type) : base(objects, type)
        {
        }
        protected override IClusterKeyBuilder _convert(IPlugin plugin)
        {
            // Plugins that do not implement IClusterKeyBuilder map to null.
            if (plugin is IClusterKeyBuilder) {
                return plugin as IClusterKeyBuilder;
            }
            return null;
        }
        public System.Collections.Generic.List<IClusterKeyBuilder> _clusterKeyBuilders(System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions = null, PluginCollection pluginCollection = null)
        {
            System.Collections.Generic.List<_BuildInObjectInfo<IClusterKeyBuilder>> infos = _objects(pluginOptions, pluginCollection);
            // Each info is unwrapped to info.item, so the result has one builder for each entry.
            return GrapeCity.DataVisualization.TypeScript.ArrayExtension.map<IClusterKeyBuilder, _BuildInObjectInfo<IClusterKeyBuilder>>(infos, info => info.item);
        }
    }
}

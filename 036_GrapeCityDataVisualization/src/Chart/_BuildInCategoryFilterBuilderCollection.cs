using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _one collection of build in category _filter builder objects
    /// </summary>
    public class _BuildInCategoryFilterBuilderCollection : _BuildInObjectCollection<IFilterBuilder>
    {
        private static _BuildInCategoryFilterBuilderCollection _defaultBuildInCategoryFilterBuilders;
        /// <summary>
        /// plugin type id
        /// </summary>
        public const string _pluginType = "CategoryFilter";
        /// <summary>
        /// return default built in category _filter builders, there is one
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInCategoryFilterBuilderCollection _defaultBuildInFilterBuilders()
        {
            if (_defaultBuildInCategoryFilterBuilders == null)
            {
                _defaultBuildInCategoryFilterBuilders = new _BuildInCategoryFilterBuilderCollection(new List<IFilterBuilder>{
                    new _ExcludeNullsFilter()
                }, _pluginType);
            }

            return _defaultBuildInCategoryFilterBuilders;
        }
        /// <summary>
        /// construct with _objects and type _string
        /// </summary>
        /// <param name="objects"></param>
        /// <param name="type"></param>
        public _BuildInCategoryFilterBuilderCollection(List<IFilterBuilder> objects, string type) : base(objects, type)
        {
        }
        /// <summary>
        /// convert _plugin to _filter builders
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        protected override IFilterBuilder _convert(IPlugin plugin) => plugin is IFilterBuilder ? plugin as IFilterBuilder : null;
        /// <summary>
        /// get _filter out of _BuildInCategoryFilterBuilderCollection with largest _priority
        /// </summary>
        /// <param name="options"></param>
        /// <param name="pluginCollection"></param>
        /// <returns></returns>
        public IFilter _filter(List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var o in _objects(options, pluginCollection))
            {
                var _filter = o.item.build();
                if (_filter != null)
                {
                    return _filter;
                }
            }

            throw new RuntimeError(ErrorCode.Unreachable);
        }
    }
}

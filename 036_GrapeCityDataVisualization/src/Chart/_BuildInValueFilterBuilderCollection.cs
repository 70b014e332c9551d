using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// _one collection of build in value _filter builder objects
    /// </summary>
    public class _BuildInValueFilterBuilderCollection : _BuildInObjectCollection<IFilterBuilder>
    {
        /// <summary>
        /// plugin _type string
        /// </summary>
        public const string _pluginType = "ValueFilter";
        private static _BuildInValueFilterBuilderCollection _defaultInValueFilterBuilders;
        /// <summary>
        /// default construction with _objects and type _string
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInValueFilterBuilderCollection _defaultBuildInFilterBuilders()
        {
            if (_defaultInValueFilterBuilders == null)
            {
                _defaultInValueFilterBuilders = new _BuildInValueFilterBuilderCollection(new List<IFilterBuilder>{
                    new _ExcludeNullsFilter(),
                }, _pluginType);
            }

            return _defaultInValueFilterBuilders;
        }
        /// <summary>
        /// constructor with _objects and type _string
        /// </summary>
        /// <param name="objects"></param>
        /// <param name="type"></param>
        public _BuildInValueFilterBuilderCollection(List<IFilterBuilder> objects, string type) : base(objects, type)
        {

        }
        /// <summary>
        /// convert to _filter builders
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        protected override IFilterBuilder _convert(IPlugin plugin) => plugin is IFilterBuilder ? plugin as IFilterBuilder : null;
        /// <summary>
        /// build valid _filter
        /// </summary>
        /// <param name="pluginOptions"></param>
        /// <param name="pluginCollection"></param>
        /// <returns></returns>
        public IFilter _filter(List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            foreach (var o in _objects(pluginOptions, pluginCollection))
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

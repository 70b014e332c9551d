/*
 * Keeps the process-wide collection of builders registered under the "CoordinateSystemLayout"
 * plugin type and uses it to choose a layout policy for a coordinate system view. Candidates come
 * from the base class's _objects, built from the given options and plugin collection. Each one is
 * asked in order, with the view and its own option, and the first policy returned is used.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection : _BuildInObjectCollection<ICoordinateSystemViewLayoutPolicyBuilder>
    {
        private static _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection _buildInCoordinateSystemLayoutBuilders;
        public const string _pluginType = "CoordinateSystemLayout";

        /// <summary>
        /// Lazily creates the shared instance under a type-wide lock, starting with no builders of
        /// its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection _defaultBuildInCoordinateSystemLayoutBuilderCollection()
        {
            if (_buildInCoordinateSystemLayoutBuilders == null)
            {
                _buildInCoordinateSystemLayoutBuilders = new _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection(new List<ICoordinateSystemViewLayoutPolicyBuilder>(), _pluginType);
            }
            return _buildInCoordinateSystemLayoutBuilders;
        }

        public _BuildInCoordinateSystemViewLayoutPolicyBuilderCollection(List<ICoordinateSystemViewLayoutPolicyBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Filters plugins by interface; any other plugin becomes null.
        /// </summary>
        protected override ICoordinateSystemViewLayoutPolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is ICoordinateSystemViewLayoutPolicyBuilder)
            {
                return plugin as ICoordinateSystemViewLayoutPolicyBuilder;
            }
            return null;
        }

        /// <summary>
        /// Unlike the adorner lookup, there is no built-in fallback here: when no builder returns a
        /// policy, the result is null and callers must handle that. Each builder also receives its
        /// matching option, so the same builder can produce different policies per configuration.
        /// </summary>
        public ICoordinateSystemViewLayoutPolicy _coordinateSystemLayoutPolicy(ICoordinateSystemView view, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var objectInfo in this._objects(options, pluginCollection))
            {
                var layoutPolicy = objectInfo.item._buildCoordinateSystemViewLayoutPolicy(view, objectInfo.option);
                if (layoutPolicy != null)
                {
                    return layoutPolicy;
                }
            }
            return null;
        }
    }
}

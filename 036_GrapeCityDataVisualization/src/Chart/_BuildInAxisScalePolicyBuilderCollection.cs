/*
 * Holds the shared collection of axis scale policy builders, created once on first request, and
 * picks a scale policy for an axis. Builders from the plugin options are asked first, in the order
 * _objects yields them, and the first non-null policy wins; otherwise a built-in policy is chosen
 * by scale type.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInAxisScalePolicyBuilderCollection : _BuildInObjectCollection<IAxisScalePolicyBuilder>
    {
        private static _BuildInAxisScalePolicyBuilderCollection _instance;
        /// <summary>
        /// The Synchronized attribute on a static method takes a lock on the type, so concurrent
        /// first calls create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInAxisScalePolicyBuilderCollection _defaultBuildInAxisScalePolicyBuilders()
        {
            if (_instance == null)
            {
                _instance = new _BuildInAxisScalePolicyBuilderCollection(new List<IAxisScalePolicyBuilder>(), "ScalePolicy");
            }
            return _instance;
        }
        public const string _pluginType = "ScalePolicy";
        public _BuildInAxisScalePolicyBuilderCollection(List<IAxisScalePolicyBuilder> objects, string type) : base(objects, type)
        {

        }
        protected override IAxisScalePolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is IAxisScalePolicyBuilder)
            {
                return plugin as IAxisScalePolicyBuilder;
            }
            return null;
        }
        /// <summary>
        /// Fallback: Ordinal, Log and Time each map to one built-in policy. Linear picks the X
        /// policy when the owner is an X axis and the Y policy for any other axis. Any other scale
        /// type returns null.
        /// </summary>
        public IAxisScalePolicy _axisScalePolicy(IAxisModel owner, ValueScaleType scaleType, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            foreach (var info in this._objects(options, pluginCollection))
            {
                IAxisScalePolicy axisScalePolicy = info.item.buildAxisScalePolicy(owner, scaleType);
                if (axisScalePolicy != null)
                {
                    return axisScalePolicy;
                }
            }
            if (scaleType == ValueScaleType.Ordinal)
            {
                return _OrdinalAxisScalePolicy._ordinalAxisScalePolicy;
            }
            else if (scaleType == ValueScaleType.Linear)
            {
                if (owner.axisType == global::GrapeCity.DataVisualization.Options.AxisType.X)
                {
                    return _XLinearAxisScalePolicy._xLinearAxisScalePolicy;
                }
                else
                {
                    return _YLinearAxisScalePolicy._yLinearAxisScalePolicy;
                }
            }
            else if (scaleType == ValueScaleType.Log)
            {
                return _ExcelLogAxisScalePolicy._excelLogAxisScalePolicy;
            }
            else if (scaleType == ValueScaleType.Time)
            {
                return _TimeAxisScalePolicy._timeAxisScalePolicy;
            }
            return null;
        }
    }
}

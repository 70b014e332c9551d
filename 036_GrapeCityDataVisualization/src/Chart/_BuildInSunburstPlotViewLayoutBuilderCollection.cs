/*
 * Keeps one shared, lazily created collection of sunburst layout builders, seeded with the default
 * builder under the plugin type name, and asks its builders for a layout. _convert narrows a
 * generic plugin to a layout builder or null, and _sunburstPlotViewLayout returns the first
 * non-null layout and raises an AssertError when none appears.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/** @internal */
	public class _BuildInSunburstPlotViewLayoutBuilderCollection : _BuildInObjectCollection<ISunburstPlotViewLayoutBuilder>
    {
        static _BuildInSunburstPlotViewLayoutBuilderCollection _instance;
        public const string _pluginType = "SunburstPlotViewLayout";
        public static _BuildInSunburstPlotViewLayoutBuilderCollection _defaultBuildInSunburstPlotViewLayoutBuilderCollection()
        {
            // Creation runs under a lock on the type object, so concurrent first calls cannot
            // build two separate instances.
            lock (typeof(_BuildInSunburstPlotViewLayoutBuilderCollection))
            {
                if (_instance == null)
                {
                    _instance = new _BuildInSunburstPlotViewLayoutBuilderCollection(new List<ISunburstPlotViewLayoutBuilder>()
                    {
                        new _DefaultSunburstPlotViewLayoutBuilder()
                    }, _pluginType);
                }
            }
            return _instance;
        }

		public _BuildInSunburstPlotViewLayoutBuilderCollection(List<ISunburstPlotViewLayoutBuilder> objects, string type)
            : base(objects, type)
		{
		}

		protected override ISunburstPlotViewLayoutBuilder _convert(IPlugin plugin)
		{
			// A plugin that does not implement the builder interface yields null instead of
			// throwing.
			if(plugin is ISunburstPlotViewLayoutBuilder)
			{
				return plugin as ISunburstPlotViewLayoutBuilder;
			}

			return null;
		}

		public ISunburstPlotViewLayout _sunburstPlotViewLayout(ISunburstPlotView plotView, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> options, PluginCollection pluginCollection = null)
		{
			foreach(var objectInfo in _objects(options, pluginCollection))
			{
				// Each builder gets the option paired with it by _objects, not the whole option
				// list.
				var layout = objectInfo.item._buildPlotViewLayout(plotView, objectInfo.option);
				// A null layout means the builder declined, so the loop moves on to the next one.
				if(layout != null)
				{
					return layout;
				}
			}

			// This is reached when _objects yields nothing or when every builder returns null.
			throw new AssertError(ErrorCode.PluginTypeAndDefaultPluginNotFound);
		}
	}
}

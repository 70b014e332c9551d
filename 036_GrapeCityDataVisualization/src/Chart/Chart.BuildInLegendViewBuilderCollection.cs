/*
 * Chooses the legend view for a chart. A single shared collection of legend view builders is
 * created on first request and starts with no built-in builders. When a legend view is requested,
 * the builders are asked in the order `_objects` yields them, and the first non-null view wins. If
 * none answers, the caller's default builder produces the view. `_convert` admits a plugin only
 * when it implements `ILegendViewBuilder`.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
	public class _BuildInLegendViewBuilderCollection : _BuildInObjectCollection<ILegendViewBuilder>
	{
		private static _BuildInLegendViewBuilderCollection defaultCollection;

		public const string _pluginType = "LegendViewBuilder";

		/// <summary>
		/// The synchronized attribute makes the lazy creation run under a lock, so concurrent first
		/// calls share one instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static _BuildInLegendViewBuilderCollection _defaultBuildInLegendViewBuilders()
		{
			if (defaultCollection == null)
			{
				defaultCollection = new _BuildInLegendViewBuilderCollection(new List<ILegendViewBuilder>(), "LegendViewBuilder");
			}
			return defaultCollection;
		}

		public _BuildInLegendViewBuilderCollection(List<ILegendViewBuilder> objects, string type)
			: base(objects, type)
		{
		}

		protected override ILegendViewBuilder _convert(IPlugin plugin)
		{
			if (plugin is ILegendViewBuilder)
			{
				return plugin as ILegendViewBuilder;
			}
			return null;
		}

		public ILegendView _legendView(IPlotAreaView plotAreaView, ILegendDataModel legendDataModel, ILegendViewBuilder defaultLegendViewBuilder, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
		{
			foreach (_BuildInObjectInfo<ILegendViewBuilder> @object in _objects(pluginOptions, pluginCollection))
			{
				ILegendView legendView = @object.item._buildLegendView(plotAreaView, legendDataModel);
				if (legendView != null)
				{
					return legendView;
				}
			}
			// Reached only when every builder returned null or none exist, so
			// `defaultLegendViewBuilder` must not be null here.
			return defaultLegendViewBuilder._buildLegendView(plotAreaView, legendDataModel);
		}
	}
}

/*
 * Builds the legend data model for plot overlays. A shared collection, created on first request
 * and seeded with one `_OverlayColorLegendBuilder`, asks its builders in order and returns the
 * first non-null model, or null. The color builder gathers legend definitions from the overlays
 * that implement `ILegendOverlayDefinition`. It reduces them with `LegendOverlayDefinitionsMerger`
 * and wraps the result in an `_OverlayItemizedLegendDataModel` carrying the color legend option
 * picked for that plot.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
	public class _BuildInOverlayLegendDataModelBuilderCollection : _BuildInObjectCollection<IOverlayLegendDataModelBuilder>
	{
		private static _BuildInOverlayLegendDataModelBuilderCollection defaultCollection;

		public const string _pluginType = "OverlayLegendDataModel";

		/// <summary>
		/// Locked lazy creation, so every caller gets the same default collection.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static _BuildInOverlayLegendDataModelBuilderCollection _defaultBuildInOverlayLegendDataModelBuilders()
		{
			if (defaultCollection == null)
			{
				defaultCollection = new _BuildInOverlayLegendDataModelBuilderCollection(new List<IOverlayLegendDataModelBuilder>
				{
					new _OverlayColorLegendBuilder()
				}, "OverlayLegendDataModel");
			}
			return defaultCollection;
		}

		public _BuildInOverlayLegendDataModelBuilderCollection(List<IOverlayLegendDataModelBuilder> objects, string type)
			: base(objects, type)
		{
		}

		protected override IOverlayLegendDataModelBuilder _convert(IPlugin plugin)
		{
			if (plugin is IOverlayLegendDataModelBuilder)
			{
				return plugin as IOverlayLegendDataModelBuilder;
			}
			return null;
		}

		/// <summary>
		/// Returns null when no builder produces a model; `pluginCollection` may be null.
		/// </summary>
		public ILegendDataModel _overlayLegendDataModel(IPlotDefinition plotDefinition, ILegendOptionPickPolicy legendOptionPickPolicy, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
		{
			foreach (_BuildInObjectInfo<IOverlayLegendDataModelBuilder> @object in _objects(options, pluginCollection))
			{
				ILegendDataModel legendDataModel = @object.item._buildOverlayLegendDataModel(plotDefinition, legendOptionPickPolicy);
				if (legendDataModel != null)
				{
					return legendDataModel;
				}
			}
			return null;
		}
	}
	public class LegendOverlayDefinitionsMerger : ILegendDefinitionsMerger
	{
		public ILegendDefinition _merge(List<ILegendDefinition> definitions)
		{
			// An empty list, such as when no overlay carries a legend, yields null, and the color
			// builder then returns null.
			if (definitions.Count == 0)
			{
				return null;
			}
			// Only the first definition survives; for [a, b] the result is a and b is dropped.
			return definitions.get(0);
		}
	}
	public class _OverlayColorLegendBuilder : IOverlayLegendDataModelBuilder, IQueryInterface
	{
		public ILegendDataModel _buildOverlayLegendDataModel(IPlotDefinition plotDefinition, ILegendOptionPickPolicy legendOptionPickPolicy)
		{
			ILegendDefinition legendDefinition = _getLegendDefinition(plotDefinition._overlayDefinitions());
			if (legendDefinition != null)
			{
				// The option is looked up by the plot option name of the definition's own plot
				// definition, not the `plotDefinition` argument, with the Color legend type.
				return new _OverlayItemizedLegendDataModel(legendDefinition, legendOptionPickPolicy._getOption(legendDefinition._plotDefinition._plotOption.name, LegendType.Color));
			}
			return null;
		}

		protected ILegendDefinition _getLegendDefinition(List<IOverlayDefinition> overlayDefinitions)
		{
			List<ILegendDefinition> list = new List<ILegendDefinition>();
			foreach (IOverlayDefinition overlayDefinition in overlayDefinitions)
			{
				// The `as` cast skips overlays that are not legend overlays instead of throwing.
				ILegendOverlayDefinition legendOverlayDefinition = overlayDefinition as ILegendOverlayDefinition;
				if (legendOverlayDefinition != null)
				{
					// Appends one definition per legend overlay, keeping overlay order, so the
					// merger's first pick is the earliest legend overlay.
					list.push(new ILegendDefinition[] { legendOverlayDefinition._legendOverlayDefinition });
				}
			}
			return new LegendOverlayDefinitionsMerger()._merge(list);
		}

		public IQueryInterface queryInterface(string name)
		{
			// Only the exact name "IOverlayLegendDataModelBuilder" returns this builder; any other
			// name gets null.
			if (name == "IOverlayLegendDataModelBuilder")
			{
				return this;
			}
			return null;
		}
	}
}

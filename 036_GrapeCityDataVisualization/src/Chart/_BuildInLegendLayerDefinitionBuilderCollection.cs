/*
 * Collects legend layer definition builders under the plugin type "LegendViewManagerModel" and
 * picks one legend layer definition from them. One shared instance is created lazily with an empty
 * starting list, so any builders come from what _objects yields. _legendLayerDefinition asks each
 * yielded builder in turn and keeps the first non-null definition. When there are no builders, or
 * every one returns null, it falls back to the built-in definition.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _BuildInLegendLayerDefinitionBuilderCollection : _BuildInObjectCollection<ILegendLayerDefinitionBuilder> {
		private static _BuildInLegendLayerDefinitionBuilderCollection __instance;
		public const string _pluginType = "LegendViewManagerModel"; 
		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first calls cannot
		/// create two instances.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static _BuildInLegendLayerDefinitionBuilderCollection _buildInLegendLayerDefinitionBuilders()
		{
			if (_BuildInLegendLayerDefinitionBuilderCollection.__instance == null)
			{
				_BuildInLegendLayerDefinitionBuilderCollection.__instance = new _BuildInLegendLayerDefinitionBuilderCollection(new List<ILegendLayerDefinitionBuilder>() { }, _pluginType);
			}
			return _BuildInLegendLayerDefinitionBuilderCollection.__instance;
		}

		public _BuildInLegendLayerDefinitionBuilderCollection(List<ILegendLayerDefinitionBuilder> objects, string type) : base(objects, type)
		{
		}

		/// <summary>
		/// Plugins that do not implement ILegendLayerDefinitionBuilder map to null.
		/// </summary>
		protected override ILegendLayerDefinitionBuilder _convert(IPlugin plugin)
		{
			if (plugin is ILegendLayerDefinitionBuilder)
			{
				return plugin as ILegendLayerDefinitionBuilder;
			}
			return null;
		}

		public ILegendLayerDefinition _legendLayerDefinition(List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
		{
			foreach (var objectInfo in _objects(options, pluginCollection))
			{
				// Each builder receives the option paired with it. The first non-null result wins,
				// so the order of _objects sets priority.
				var legendLayerDefinition = objectInfo.item._buildLegendLayerDefinition(objectInfo.option);
				if (legendLayerDefinition != null)
				{
					return legendLayerDefinition;
				}
			}
			return new _BuildInLegendLayerDefinition();
		}
	}
}

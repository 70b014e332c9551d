/*
 * Plugin that builds reference-line overlay definitions for bar, line, scatter and area cartesian
 * plots, returning null for every other plot or option. A shared default instance is exposed, and
 * queryInterface lets callers discover it as a builder or a plugin.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
	public class _CartesianReferenceLineOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
	{
		private string nameValue;
		private string typeValue;
		private double priorityValue;

		public _CartesianReferenceLineOverlayPlugin()
		{
			this.name = "cartesian-reference-line-overlay";
			this.type = "cartesian-reference-line-overlay";
			this.priority = 0;
		}

		/// <summary>
		/// A typed reference-line option is used directly. A generic overlay option with type
		/// "referenceLine" is re-wrapped as a reference-line option, and its strict mode is kept
		/// when present.
		/// </summary>
		public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option, IConfigPluginOption pluginOption)
		{
			IBarCartesianPlotDefinition plotDefinitionBar = plotDefinition as IBarCartesianPlotDefinition;
			ILineCartesianPlotDefinition plotDefinitionLine = plotDefinition as ILineCartesianPlotDefinition;
			IScatterCartesianPlotDefinition plotDefinitionScatter = plotDefinition as IScatterCartesianPlotDefinition;
			IAreaCartesianPlotDefinition plotDefinitionArea = plotDefinition as IAreaCartesianPlotDefinition;

			if (plotDefinitionBar == null && plotDefinitionLine == null && plotDefinitionScatter == null && plotDefinitionArea == null)
				return null;

			if (option is IReferenceLineOverlayOption _option)
				return new _ReferenceLineDefinition(plotDefinition, _option);

			if (option is IOverlayOption)
			{
				var _o = option as IOverlayOption;

				if (_o.type == "referenceLine")
				{
					// Strict mode stays null when the option does not implement IOptionStrictMode.
					bool? strictMode = _o is IOptionStrictMode strictOption ? strictOption._strictMode : null;
					return new _ReferenceLineDefinition(plotDefinition, new _ReferenceLineOverlayOption(option.option(), strictMode));
				}
			}

			return null;
		}

		public string name { get { return this.nameValue; } private set { this.nameValue = value; } }

		public string type { get { return this.typeValue; } private set { this.typeValue = value; } }

		public double priority { get { return this.priorityValue; } private set { this.priorityValue = value; } }

		/// <summary>
		/// Only the builder and plugin interface names return this instance; any other name gives
		/// null.
		/// </summary>
		public IQueryInterface queryInterface(string name)
		{
			if (name == nameof(IOverlayDefinitionBuilder) || name == nameof(IPlugin))
				return this;

			return null;
		}

		public static readonly _CartesianReferenceLineOverlayPlugin _defaultPlugin = new _CartesianReferenceLineOverlayPlugin();
	}
}
